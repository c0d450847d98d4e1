/*
 * Routes each food court interaction to one of several text sequences, choosing by which terms
 * TranslationDictionary marks as translated and by three flags that this room's own methods set as
 * the story moves on. LearnKipName sets knowKip, KipFollow sets withKip and HotDogGet sets
 * hasHotDog; later interactions read them to pick their branch. Some steps also change what the
 * room shows afterwards by rewriting option text or look descriptions, or by destroying option
 * objects.
 */
using UnityEngine;

public class FoodCourtRoom : Room
{
    public MoveOption MoveToFoodCourtOption;
    public ParentOption FoodCourtMoveOptions;
    public BaseOption AlternateLeaveFoodCourt;

    public BaseOption YoungBoyInteractOption;
    public BaseOption ChocolateFountainInteractOption;

    public LookOption LookNorth;
    public LookOption LookWest;

    // northern kip
    [Header("Kip (North)")]
    public TextSequence BaseKipStart;
    public TextSequence IKipStart;
    public TextSequence HotDogHelpKipStart;
    public BaseOption ApproachKipOption;
    bool knowKip = false;
    bool withKip = false;

    // hot dog vendor
    [Header("Hot Dog Vendor (South)")]
    public TextSequence NoKipStart;
    public TextSequence EndingSequence;
    bool hasHotDog = false;

    // chocolate
    [Header("Chocolate Fountain (West)")]
    public TextSequence NoIStart;
    public TextSequence BusyStage;
    public TextSequence IStart;

    public void InteractWithKip()
    {
        CanvasManager.Reference.ClearChoices();

        // figure out what should happen depending on terms translated and subsequent actions
        if(TranslationDictionary.Reference.LookupDictionary["Help"].Translated && hasHotDog)
        {
            HotDogHelpKipStart.StartSequence();
        }
        else if(TranslationDictionary.Reference.LookupDictionary["I"].Translated)
        {
            IKipStart.StartSequence();
        }
        else
        {
            BaseKipStart.StartSequence();
        }
    }

    public void LearnKipName()
    {
        knowKip = true;
        ApproachKipOption.OptionText = "Approach Kip to the north.";

        LookWest.LookDescription = "A consistent splashing sound leads Bean’s eyes towards a grand chocolate fountain. It reminds Bean of the time <BeanHisHerLower> family rented a chocolate fountain for <BeanHisHerLower> birthday. The stage from before is gone, instead there’s an old lady at a white table.";
    }

    public void KipFollow()
    {
        withKip = true;

        // This puts the alternate leave option in the fourth slot of the move menu, so SubOptions
        // must hold at least four entries or this line throws.
        FoodCourtMoveOptions.SubOptions[3] = AlternateLeaveFoodCourt;
        Destroy(MoveToFoodCourtOption.gameObject);
        Destroy(YoungBoyInteractOption.gameObject);

        LookNorth.LookDescription = "Families and groups of teens fill the marble tables of the food court and not a single table is left empty. Kip, the boy who was there at the back corner is no longer present.";
    }

    public void InteractWithHotDogVendor()
    {
        CanvasManager.Reference.ClearChoices();

        // withKip is set only by KipFollow, so the ending plays only after Kip has joined.
        if(withKip)
        {
            EndingSequence.StartSequence();
        }
        else
        {
            // Not moving on to stage
            NoKipStart.StartSequence();
        }
    }

    public void HotDogGet()
    {
        hasHotDog = true;
    }

    public void InteractWithChocolateFountain()
    {
        CanvasManager.Reference.ClearChoices();
        // With "I" translated and knowKip false, the busy stage plays. Without "I", NoIStart plays
        // whether or not Kip's name is known.
        if(TranslationDictionary.Reference.LookupDictionary["I"].Translated && knowKip)
        {
            IStart.StartSequence();
        }
        else if (TranslationDictionary.Reference.LookupDictionary["I"].Translated)
        {
            BusyStage.StartSequence();
        }
        else
        {
            NoIStart.StartSequence();
        }
    }

    public void HelpedLady()
    {
        Destroy(ChocolateFountainInteractOption.gameObject);
    }
}
