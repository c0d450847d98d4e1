/*
 * Runs three areas of one room: a coaster attendant, an arcade with a whack-a-mole game and prize
 * counter, and a door that needs a keycard. The arcade game is a coroutine that loops through
 * rounds. Each round shows an alien or an astronaut plus choices, then waits on the nextRound
 * flag, which GoToNextRound or LeavingGame sets. The hit and leave methods move ticketTotal up or
 * down. The Buy methods spend it, and the finger trap sets hasFingerTrap, which ApproachAttendant
 * checks. KeycardGet sets hasKeycard, which EnteringDoor checks, and LeaveSpaceSpaceForever hands
 * control back to the atrium.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceSpaceRoom : Room
{
    // coaster entrance
    [Header("Coaster")]
    public BaseOption CoasterEntranceOption;
    public TextSequence FingerTrapAttendant;
    public TextSequence NoFingerAttendant;
    bool hasFingerTrap = false;
    bool hasKeycard = false;

    // arcade
    [Header("Arcade")]
        // leaving options
    public BaseOption HitAlien;
    public TextSequence HitAlienSequence;
    public BaseOption HitAstronaut;
    public TextSequence HitAstronautSequence;
    public BaseOption LeaveAlien;
    public TextSequence LeaveAlienSequence;
    public BaseOption LeaveAstronaut;
    public TextSequence LeaveAstronautSequence;
    public BaseOption LeaveGame;

    public BaseOption SpeakWithGirl;
    public BaseOption WaveAtGirl;
    public BaseOption PlayGameOption;
    public BaseOption LeaveArcade;

        // item sequences
    public TextSequence GetFingerTrap;
    public TextSequence NotEnoughFingerTrap;
    public TextSequence GetMiniBear;
    public TextSequence NotEnoughMiniBear;
    public TextSequence GetSlinky;
    public TextSequence NotEnoughSlinky;
    public TextSequence GetPurpleHat;
    public TextSequence NotEnoughPurpleHat;
    public TextSequence GetMysteryPrize;
    public TextSequence NotEnoughMysteryPrize;
    /// <summary>
    /// leavingGame and nextRound are shared between the game coroutine and the choice callbacks.
    /// ticketTotal carries over between games and purchases.
    /// </summary>
    bool leavingGame = false;
    bool nextRound = false;
    int ticketTotal = 0;
    /// <summary>
    /// This is never reset, so the remark about the alien's speech appears only for the first alien
    /// this component shows.
    /// </summary>
    bool didThis = false;

    // alien mountain
    [Header("Alien Mountain")]
    public TextSequence HasKeycardOpenDoor;
    public TextSequence NoKeycardOpenDoor;

    public AtriumRoom Atrium;
    public BaseOption GoToSpaceSpaceOption;

    // actions
    public void SpaceSpaceTranslate()
    {
        TranslationDictionary.Reference.TranslateTerm("Space");
    }

    // coaster
    public void ApproachAttendant()
    {
        CanvasManager.Reference.ClearChoices();
        if(hasFingerTrap)
        {
            FingerTrapAttendant.StartSequence();
        }
        else
        {
            NoFingerAttendant.StartSequence();
        }
    }

    public void KeycardGet()
    {
        hasKeycard = true;
        // Destroying the entrance option removes it from any later menu that would list it.
        Destroy(CoasterEntranceOption.gameObject);
    }
    
    // arcade
    public void BuyFingerTrap()
    {
        // Each purchase checks the price, then deducts it. For example, 7 tickets buys the finger
        // trap and leaves 2, while 4 tickets plays the refusal and leaves the total unchanged.
        if(ticketTotal >= 5)
        {
            hasFingerTrap = true;
            GetFingerTrap.StartSequence();
            ticketTotal -= 5;
        }
        else
        {
            NotEnoughFingerTrap.StartSequence();
        }
    }

    public void BuyMiniMoonBear()
    {
        if(ticketTotal >= 15)
        {
            GetMiniBear.StartSequence();
            ticketTotal -= 15;
        }
        else
        {
            NotEnoughMiniBear.StartSequence();
        }
    }

    public void BuySlinky()
    {
        if(ticketTotal >= 20)
        {
            GetSlinky.StartSequence();
            ticketTotal -= 20;
        }
        else
        {
            NotEnoughSlinky.StartSequence();
        }
    }

    public void BuyPurpleHat()
    {
        if(ticketTotal >= 30)
        {
            GetPurpleHat.StartSequence();
            ticketTotal -= 30;
        }
        else
        {
            NotEnoughPurpleHat.StartSequence();
        }
    }

    public void BuyMysteryPrize()
    {
        // Each round adds at most one ticket, so this prize needs at least 999 rounds.
        if(ticketTotal >= 999)
        {
            GetMysteryPrize.StartSequence();
            ticketTotal -= 999;
        }
        else
        {
            NotEnoughMysteryPrize.StartSequence();
        }
    }

    public void GoToArcade()
    {
        CanvasManager.Reference.ClearChoices();
        CanvasManager.Reference.AppendChoice(SpeakWithGirl);
        CanvasManager.Reference.AppendChoice(WaveAtGirl);
        CanvasManager.Reference.AppendChoice(PlayGameOption);
        CanvasManager.Reference.AppendChoice(LeaveArcade);
    }

    public void PlayGame()
    {
        // The coroutine runs on this component, so it stops if the component is destroyed or its
        // GameObject is deactivated.
        StartCoroutine(PlayingGame());
    }

    IEnumerator PlayingGame()
    {
        CanvasManager.Reference.ClearChoices();
        CanvasManager.Reference.AppendToMainText("Bean wanders around the cabinets, looking for a game that <BeanHeSheLower> can understand and play. <BeanHeSheUpper> finds a moon-shaped game cabinet filled with holes and a space-grey mallet on the side. There is also a flashing point tracker in the middle that lists a high score of 998. The sides the machine are covered in a design with an astronaut slamming a mallet onto the ground. Different coloured aliens are running away from the astronaut.");
        yield return new WaitForSeconds(3);

        // Clearing both flags stops an earlier LeavingGame from ending this new session at once.
        leavingGame = false;
        nextRound = false;
        while(!leavingGame)
        {
            // The integer overload of Random.Range excludes its maximum, so this yields 0 or 1
            // with equal chance.
            int rnGesus = Random.Range(0, 2);
            if(rnGesus == 0)
            {
                // trigger from an alien
                List<string> alienColours = new List<string>();
                alienColours.Add("Blue");
                alienColours.Add("Red");
                alienColours.Add("Green");
                alienColours.Add("Yellow");
                alienColours.Add("Orange");
                alienColours.Add("Purple");
                alienColours.Add("Pink");
                // The index runs from 0 to Count minus one, picking one of the seven colours.
                CanvasManager.Reference.AppendToMainText("The machine rumbles and a " + alienColours[Random.Range(0, alienColours.Count)] + " alien pops out.");
                yield return new WaitForSeconds(2);
                CanvasManager.Reference.AppendToMainText("Alien: Grrlrrglrllwrrr");
                yield return new WaitForSeconds(1);
                if(!didThis)                {
                    didThis = true;
                    CanvasManager.Reference.AppendToMainText("Bean doesn’t think the creature is speaking the same language as everyone else but they can both sound like gibberish to her.");
                    yield return new WaitForSeconds(2);
                    
                }
                CanvasManager.Reference.AppendChoice(HitAlien);
                CanvasManager.Reference.AppendChoice(LeaveAlien);
                CanvasManager.Reference.AppendChoice(LeaveGame);
            }
            else if(rnGesus == 1)
            {
                // trigger from astronaut
                CanvasManager.Reference.AppendToMainText("The machine shakes violently and an astronaut pops out of one of the holes.");
                yield return new WaitForSeconds(1);
                CanvasManager.Reference.AppendToMainText("Astronaut: [A] [small] [step] [for] [one]...");
                yield return new WaitForSeconds(1);
                CanvasManager.Reference.AppendChoice(HitAstronaut);
                CanvasManager.Reference.AppendChoice(LeaveAstronaut);
                CanvasManager.Reference.AppendChoice(LeaveGame);
            }

            // Waits a frame at a time until GoToNextRound or LeavingGame sets nextRound.
            while(!nextRound)
            {
                yield return null;
            }
            // Reset so that the next round waits for a fresh choice.
            nextRound = false;
            CanvasManager.Reference.ClearChoices();
            yield return new WaitForSeconds(1);
        }
        // Keeps the final message from ever reporting a negative count.
        if(ticketTotal < 0) ticketTotal = 0;
        CanvasManager.Reference.AppendToMainText("The machine spits out some tickets for Bean. <BeanHeSheUpper> now has " + ticketTotal + " tickets.");
        GoToArcade();
    }

    public void HittingAlien()
    {
        // Hitting an alien earns a ticket, and letting one go costs a ticket but never goes below
        // zero. Astronauts work the other way round. At 0 tickets, hitting an astronaut leaves the
        // total at 0.
        ticketTotal++;
        HitAlienSequence.StartSequence();
    }

    public void LeavingAlien()
    {
        if(ticketTotal > 0) ticketTotal--;
        LeaveAlienSequence.StartSequence();
    }

    public void HittingAstronaut()
    {
        if(ticketTotal > 0) ticketTotal--;
        HitAstronautSequence.StartSequence();
    }

    public void LeavingAstronaut()
    {
        ticketTotal++;
        LeaveAstronautSequence.StartSequence();
    }

    public void GoToNextRound()
    {
        nextRound = true;
    }

    public void LeavingGame()
    {
        leavingGame = true;
        // nextRound must also be set, or the inner wait loop would never end and the outer loop
        // would never see leavingGame.
        nextRound = true;
    }

    public void EnteringDoor()
    {
        if(hasKeycard)
        {
            HasKeycardOpenDoor.StartSequence();
        }
        else
        {
            NoKeycardOpenDoor.StartSequence();
        }
    }

    public void LeaveSpaceSpaceForever()
    {
        // Removes the way back here, marks this area finished on the atrium, then enters the
        // atrium to rebuild its text and choices.
        Destroy(GoToSpaceSpaceOption.gameObject);
        Atrium.FinishSpace();
        Atrium.EnterRoom();
    }
}
