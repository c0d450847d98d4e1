using UnityEngine;

public class EuropaRoom : Room
{
    [Header("Fountain")]
    public TextSequence FountainV1StartTextSequence;
    public TextSequence FountainV2StartTextSequence;

    // keep track of completed options for v1
    int counter = 0;

    [Header("Car Contest")]
    public BaseOption AskAboutLottery;
    public BaseOption PlaceTicket;
    public BaseOption UseSword;
    public BaseOption Leave;

    public AtriumRoom Atrium;
    public BaseOption AtriumEuropaMove;

    bool haveSword = false;

    [Header("King and Queen")]
    public BaseOption KingTalk;
    public BaseOption QueenTalk;
    public BaseOption Escalator; // should appear when up is translated
    public BaseOption CheckTrash; // should appear when trash is translated
    public BaseOption LeaveKingQueen;
    public TextSequence KingTalkFirstTime;
    public TextSequence KingTalkNormal;
    bool kingTalkedOnce = false;

    /// <summary>
    /// Version 1 plays until all four version 1 conversations have called their Done method, each
    /// adding one to counter.
    /// </summary>
    public void GoToFountain()
    {
        // should keep track of the counter and decide which text sequence to play dependent around that
        if(counter < 4)
        {
            // play version 1
            FountainV1StartTextSequence.StartSequence();
        }
        else
        {
            // should be triggered after all four people in the first version are complete
            FountainV2StartTextSequence.StartSequence();
        }
    }
    
    // When presenting options for the first version you need to ensure that the countet hasn't be surpassed
    public void OldManDone()
    {
        // counter should start at one
        FountainV1StartTextSequence.FollowupOptions[0] = null;
        // Nothing guards against a repeat call, so calling one Done method twice counts twice and
        // can reach version 2 early.
        counter++;
    }

    public void ArguingAdultsDone()
    {
        // counter should now be two
        FountainV1StartTextSequence.FollowupOptions[1] = null;
        counter++;
    }

    public void ShiniesDone()
    {
        // counter should now be three
        FountainV1StartTextSequence.FollowupOptions[2] = null;
        counter++;
    }

    public void BookstoreDone()
    {
        // counter should now be four
        FountainV1StartTextSequence.FollowupOptions[3] = null;
        counter++;
    }

    /// <summary>
    /// Version 2 removals only null the slot and do not touch counter, so they never change which
    /// fountain version plays.
    /// </summary>
    public void ArguingMenPostersDone()
    {
        // remove the argueing men from the options
        FountainV2StartTextSequence.FollowupOptions[0] = null;
    }

    public void TwoGirlsDone()
    {
        // remove the two girls  from the options
        FountainV2StartTextSequence.FollowupOptions[1] = null;
    }

    public void SadBoyDone()
    {
        // remove the sad boys  from the options
        FountainV2StartTextSequence.FollowupOptions[2] = null;
    }

    public void ResetStandardCarOptions()
    {
        // The list is rebuilt from scratch each time, so the sword choice shows up as soon as
        // GetSword has run. Leave always stays last.
        CanvasManager.Reference.ClearChoices();
        CanvasManager.Reference.AppendChoice(AskAboutLottery);
        CanvasManager.Reference.AppendChoice(PlaceTicket);
        if(haveSword)
        {
            CanvasManager.Reference.AppendChoice(UseSword);
        }
        CanvasManager.Reference.AppendChoice(Leave);
    }

    public void ResetStandardKingQueenOptions()
    {
        CanvasManager.Reference.ClearChoices();
        CanvasManager.Reference.AppendChoice(QueenTalk);
        CanvasManager.Reference.AppendChoice(KingTalk);
        // The escalator and trash choices depend only on the translation state at the moment this
        // runs, so translating a word later takes effect on the next reset.
        if(TranslationDictionary.Reference.LookupDictionary["Up"].Translated)
        {
            CanvasManager.Reference.AppendChoice(Escalator);
        }
        if(TranslationDictionary.Reference.LookupDictionary["Trash"].Translated)
        {
            CanvasManager.Reference.AppendChoice(CheckTrash);
        }
        CanvasManager.Reference.AppendChoice(LeaveKingQueen);
    }

    public void EuropaDone()
    {
        // Removing the atrium move option first means the atrium's choices, built by EnterRoom
        // below, no longer offer a return to this room.
        Destroy(AtriumEuropaMove.gameObject);
        Atrium.FinishEuro();
        Atrium.EnterRoom();
    }

    public void GetSword()
    {
        haveSword = true;
    }

    public void TalkToTheKing()
    {
        // The flag is set before the sequence starts, so the first-time text plays once even if
        // the player leaves partway through it.
        if(!kingTalkedOnce)
        {
            kingTalkedOnce = true;
            KingTalkFirstTime.StartSequence();
        }
        else
        {
            KingTalkNormal.StartSequence();
        }
    }

}
