/*
 * Exercises the atrium finale and the Space, Europa and food court rooms on a shared test scene.
 * Each test loads the atrium with extra dictionary terms and a one-line finale. It then wires
 * fresh options and sequences into a room, calls the room's methods directly and checks the text,
 * choices and options that result. Last steps the host once before reading the newest main-text
 * line, so each check sees what the call just before it produced. Every room builder passes
 * s.ToShop as the atrium's move option into that room, which lets tests check that finishing a
 * room removes it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AreaTests {
    /// <summary>
    /// Adds five terms whose Beanish form is "B" plus the English word, so TranslateTerm accepts
    /// Space, Up, Trash, Help and I. The finale gets a single "The end." part, which the finale
    /// checks look for.
    /// </summary>
    static ExampleScene Load() => Play.InAtrium(x => {
        foreach (string term in new[] { "Space", "Up", "Trash", "Help", "I" }) {
            x.Dictionary.LanguageTerms.Add(new TranslationTerm { English = term, EnglishLower = term.ToLower(), Beanish = "B" + term });
        }
        x.Cutscenes.FinaleSequence.Add(x.Sequence("The end."));
    });

    /// <summary>
    /// Returns the newest main-text line after one host step. Enumerable.Last throws if the main
    /// text is empty, so the test fails there.
    /// </summary>
    static string Last(ExampleScene s) {
        Host.Step();
        return s.MainText().Last();
    }

    [Fact]
    public void FinaleFollowsAllThreeFinishCalls() {
        ExampleScene s = Load();
        s.Atrium.FinishEuro();
        s.Atrium.FinishFood();
        s.Atrium.EnterRoom();
        Host.Run(0.1f);
        // With two of the three finish calls made, entering still offers three choices rather than
        // playing the finale.
        Assert.Equal(3, s.Choices().Count);
        s.Atrium.FinishSpace();
        s.Canvas.UpdateRoomDescription("Atrium");
        s.Atrium.EnterRoom();
        Host.Run(0.1f);
        Assert.Equal(new[] { "The end." }, s.MainText());
        Assert.Empty(s.Choices());
        // After the finale, the general description holds only an empty Standard style wrapper.
        Assert.Equal("<style=Standard></style>", s.Canvas.GeneralDescription.text);
    }

    [Fact]
    public void FinaleFollowsTheLossOfEveryMoveSubOption() {
        ExampleScene s = Load();
        // No finish call is made here, so removing s.ToShop alone must be enough for the finale.
        // Unity defers Destroy to the end of the frame, which is why the host steps before
        // EnterRoom.
        UnityEngine.Object.Destroy(s.ToShop.gameObject);
        Host.Step();
        s.Atrium.EnterRoom();
        Host.Run(0.1f);
        Assert.Equal(new[] { "The end." }, s.MainText());
    }

    /// <summary>
    /// The hit and leave sequences read "+" for hitting the alien or leaving the astronaut and "-"
    /// for the other two. The arcade test uses these to tell a won round from a lost one.
    /// </summary>
    static SpaceSpaceRoom Space(ExampleScene s) {
        SpaceSpaceRoom r = s.Add<SpaceSpaceRoom>("Space");
        r.CoasterEntranceOption = s.Option("Coaster");
        (r.FingerTrapAttendant, r.NoFingerAttendant) = (s.Sequence("Trap accepted."), s.Sequence("No trap, no ride."));
        (r.HitAlien, r.LeaveAlien, r.HitAstronaut, r.LeaveAstronaut, r.LeaveGame) = (s.Option("Hit alien"),
            s.Option("Leave alien"), s.Option("Hit astronaut"), s.Option("Leave astronaut"), s.Option("Stop"));
        (r.HitAlienSequence, r.LeaveAlienSequence, r.HitAstronautSequence, r.LeaveAstronautSequence) = (s.Sequence("+"), s.Sequence("-"), s.Sequence("-"), s.Sequence("+"));
        (r.SpeakWithGirl, r.WaveAtGirl, r.PlayGameOption, r.LeaveArcade) = (s.Option("Speak"), s.Option("Wave"),
            s.Option("Play"), s.Option("Leave arcade"));
        (r.GetFingerTrap, r.NotEnoughFingerTrap, r.GetMiniBear, r.NotEnoughMiniBear) = (s.Sequence("Got trap"), s.Sequence("No trap"), s.Sequence("Got bear"), s.Sequence("No bear"));
        (r.GetSlinky, r.NotEnoughSlinky, r.GetPurpleHat, r.NotEnoughPurpleHat) = (s.Sequence("Got slinky"), s.Sequence("No slinky"), s.Sequence("Got hat"), s.Sequence("No hat"));
        (r.GetMysteryPrize, r.NotEnoughMysteryPrize) = (s.Sequence("Got prize"), s.Sequence("No prize"));
        (r.HasKeycardOpenDoor, r.NoKeycardOpenDoor) = (s.Sequence("The door opens."), s.Sequence("The door stays shut."));
        (r.Atrium, r.GoToSpaceSpaceOption) = (s.Atrium, s.ToShop);
        return r;
    }

    [Fact]
    public void SpaceAttendantDoorAndLeavingDependOnTheTrapAndKeycard() {
        ExampleScene s = Load();
        SpaceSpaceRoom r = Space(s);
        // Translating through the room marks the dictionary's Space term as translated.
        r.SpaceSpaceTranslate();
        Assert.True(s.Dictionary.LookupDictionary["Space"].Translated);
        // Without a trap the attendant refuses, and without a keycard the door stays shut.
        r.ApproachAttendant();
        Assert.Equal("No trap, no ride.", Last(s));
        r.EnteringDoor();
        Assert.Equal("The door stays shut.", Last(s));
        // Leaving the astronaut is a won round, so five calls earn the five tickets the finger
        // trap costs.
        for (int i = 0; i < 5; i++) r.LeavingAstronaut();
        r.BuyFingerTrap();
        r.ApproachAttendant();
        Assert.Equal("Trap accepted.", Last(s));
        r.KeycardGet();
        r.EnteringDoor();
        Assert.Equal("The door opens.", Last(s));
        // Opening the door destroys the coaster entrance option; a destroyed Unity object converts
        // to false.
        Assert.False(r.CoasterEntranceOption);

        // Leaving for good removes the move option and returns to the atrium's three choices, so
        // food and Euro are the only finish calls still needed for the finale.
        r.LeaveSpaceSpaceForever();
        Host.Step();
        Assert.False(s.ToShop);
        Assert.Equal("Bean stands in the atrium of the glorp.  sees a zib ahead.", s.MainText().Single());
        Assert.Equal(3, s.Choices().Count);
        s.Atrium.FinishFood();
        s.Atrium.FinishEuro();
        s.Atrium.EnterRoom();
        Assert.Equal("The end.", Last(s));
    }

    /// <summary>
    /// Both patterns match the round's new lines joined by "|". The alien pattern allows an
    /// optional third line starting "Bean doesn"; the astronaut pattern allows exactly two lines.
    /// </summary>
    const string Alien = @"^The machine rumbles and a \w+ alien pops out\.\|Alien: Grrlrrglrllwrrr(\|Bean doesn.+)?$";
    const string Astronaut = @"^The machine shakes violently and an astronaut pops out of one of the holes\.\|Astronaut: \[A\] \[small\] \[step\] \[for\] \[one\]\.\.\.$";

    [Fact]
    public void ArcadeRoundsAddOrTakeATicketNeverBelowZeroThenShowTheTotal() {
        ExampleScene s = Load();
        SpaceSpaceRoom r = Space(s);
        // The fixed seed makes the alien or astronaut draw repeatable, but each round still reads
        // which one appeared from its first choice.
        UnityEngine.Random.InitState(7);
        int aliens = 0;
        // Four games alternate losing and winning all three rounds. Each won round adds a ticket
        // and each lost round takes one, never below zero. Traced: 0 stays 0, then 3, then back to
        // 0, then 3.
        foreach (bool win in new[] { false, true, false, true }) {
            r.PlayGame();
            Assert.StartsWith("Bean wanders around the cabinets", Last(s));
            for (int round = 0; round < 3; round++) {
                // Counting the lines first means only this round's own lines are matched.
                int before = s.MainText().Count;
                // The first of the three choices is HitAlien exactly when an alien came out.
                Play.Until(() => s.Canvas.CurrentChoiceCount == 3);
                bool alien = s.Canvas.CurrentChoices[0] == r.HitAlien;
                aliens += alien ? 1 : 0;
                Assert.Matches(alien ? Alien : Astronaut, string.Join("|", s.MainText().Skip(before)));
                ((Action)(alien ? (win ? r.HittingAlien : r.LeavingAlien) : (win ? r.LeavingAstronaut : r.HittingAstronaut)))();
                // A winning action (hit alien, leave astronaut) ends on "+", a losing one on "-".
                Assert.Equal(win ? "+" : "-", Last(s));
                r.GoToNextRound();
            }
            Play.Until(() => s.Canvas.CurrentChoiceCount == 3);
            r.LeavingGame();
            // Leaving the game returns to the four arcade choices, and the last line reports the
            // ticket total.
            Play.Until(() => s.Canvas.CurrentChoiceCount == 4);
            Assert.EndsWith($"now has {(win ? 3 : 0)} tickets.", Last(s));
            Assert.Equal(new[] { "1. Speak", "2. Wave", "3. Play", "4. Leave arcade" }, s.Choices());
            // With at most three tickets, neither the slinky nor the trap can be bought.
            r.BuySlinky();
            r.BuyFingerTrap();
            Assert.Equal("No trap", Last(s));
        }
        // At least two of the twelve rounds showed an alien, yet exactly one line in the whole
        // main text starts with "Bean doesn".
        Assert.True(aliens >= 2);
        Assert.Single(s.MainText(), t => t.StartsWith("Bean doesn"));
    }

    [Fact]
    public void PrizesCostTheirPriceOrAreNotEnough() {
        ExampleScene s = Load();
        SpaceSpaceRoom r = Space(s);
        var prizes = new (int price, Action buy, string name)[] {
            (5, r.BuyFingerTrap, "trap"), (15, r.BuyMiniMoonBear, "bear"), (20, r.BuySlinky, "slinky"), (30, r.BuyPurpleHat, "hat"), (999, r.BuyMysteryPrize, "prize"),
        };
        foreach (var prize in prizes) {
            // Trace for the trap: four hits give 4 tickets and the buy fails. A fifth hit gives 5
            // and the buy succeeds. A repeat buy fails. Since the next prize's price minus one
            // hits must again fail, each purchase leaves zero tickets.
            for (int i = 1; i < prize.price; i++) r.HittingAlien();
            prize.buy();
            Assert.Equal("No " + prize.name, Last(s));
            r.HittingAlien();
            prize.buy();
            Assert.Equal("Got " + prize.name, Last(s));
            prize.buy();
            Assert.Equal("No " + prize.name, Last(s));
        }
    }

    /// <summary>
    /// Fountain one carries four follow-up options and fountain two carries three. Their order
    /// matches the order of the done calls in the fountain test.
    /// </summary>
    static EuropaRoom Europa(ExampleScene s) {
        EuropaRoom e = s.Add<EuropaRoom>("Europa");
        e.FountainV1StartTextSequence = s.Sequence("Fountain one.", s.Option("Old man"), s.Option("Adults"),
            s.Option("Shinies"), s.Option("Books"));
        e.FountainV2StartTextSequence = s.Sequence("Fountain two.", s.Option("Posters"), s.Option("Girls"), s.Option("Boy"));
        (e.AskAboutLottery, e.PlaceTicket, e.UseSword, e.Leave) = (s.Option("Ask"), s.Option("Place"),
            s.Option("Sword"), s.Option("Leave"));
        (e.KingTalk, e.QueenTalk, e.Escalator, e.CheckTrash, e.LeaveKingQueen) = (s.Option("King"), s.Option("Queen"),
            s.Option("Escalator"), s.Option("Trash"), s.Option("Bye"));
        (e.KingTalkFirstTime, e.KingTalkNormal) = (s.Sequence("Who are you?"), s.Sequence("You again."));
        (e.Atrium, e.AtriumEuropaMove) = (s.Atrium, s.ToShop);
        return e;
    }

    [Fact]
    public void FountainPlaysVersionOneWithoutDoneOnesUntilAllFourThenVersionTwo() {
        ExampleScene s = Load();
        EuropaRoom e = Europa(s);
        Action[] done = { e.OldManDone, e.ArguingAdultsDone, e.ShiniesDone, e.BookstoreDone };
        // Each pass marks one more topic done. The fountain then offers 4 - i choices and logs one
        // "null choice" error per cleared slot, so the pass with i = 2 shows 2 choices and 2
        // errors.
        for (int i = 0; i < 4; i++) {
            string errors = Play.Errors(() => {
                e.GoToFountain();
                Host.Step();
            });
            Assert.Equal("Fountain one.", Last(s));
            Assert.Equal(4 - i, s.Canvas.CurrentChoiceCount);
            Assert.Equal(i, errors.Split("null choice").Length - 1);
            done[i]();
        }
        // Once all four topics are done, every follow-up slot of version one is null and the
        // fountain switches to version two.
        Assert.All(e.FountainV1StartTextSequence.FollowupOptions, Assert.Null);
        // Clearing posters and girls leaves Boy as the only choice; SadBoyDone then nulls the last
        // of the three slots.
        e.ArguingMenPostersDone();
        e.TwoGirlsDone();
        Play.Errors(() => {
            e.GoToFountain();
            Host.Step();
        });
        Assert.Equal("Fountain two.", Last(s));
        Assert.Equal(new[] { "1. Boy" }, s.Choices());
        e.SadBoyDone();
        Assert.Equal(3, e.FountainV2StartTextSequence.FollowupOptions.Count(o => o == null));
    }

    [Fact]
    public void CarAndRoyalOptionsFollowTheSwordAndTranslations() {
        ExampleScene s = Load();
        EuropaRoom e = Europa(s);
        // The Sword choice sits before Leave, and only after GetSword.
        e.ResetStandardCarOptions();
        Host.Step();
        Assert.Equal(new[] { "1. Ask", "2. Place", "3. Leave" }, s.Choices());
        e.GetSword();
        e.ResetStandardCarOptions();
        Host.Step();
        Assert.Equal(new[] { "1. Ask", "2. Place", "3. Sword", "4. Leave" }, s.Choices());

        // Escalator appears only once Up is translated, and Trash only once Trash is; both come
        // before Bye.
        e.ResetStandardKingQueenOptions();
        Host.Step();
        Assert.Equal(new[] { "1. Queen", "2. King", "3. Bye" }, s.Choices());
        s.Dictionary.TranslateTerm("Up");
        e.ResetStandardKingQueenOptions();
        Host.Step();
        Assert.Equal(new[] { "1. Queen", "2. King", "3. Escalator", "4. Bye" }, s.Choices());
        s.Dictionary.TranslateTerm("Trash");
        e.ResetStandardKingQueenOptions();
        Host.Step();
        Assert.Equal("4. Trash", s.Choices()[3]);

        // The first talk with the king plays a different sequence from every later one.
        e.TalkToTheKing();
        Assert.Equal("Who are you?", Last(s));
        e.TalkToTheKing();
        Assert.Equal("You again.", Last(s));

        // Finishing Europa removes the move option and shows a single atrium line; the finale then
        // needs only food and space.
        e.EuropaDone();
        Host.Step();
        Assert.False(s.ToShop);
        Assert.Single(s.MainText());
        Assert.Equal(3, s.Choices().Count);
        s.Atrium.FinishFood();
        s.Atrium.FinishSpace();
        s.Atrium.EnterRoom();
        Assert.Equal("The end.", Last(s));
    }

    /// <summary>
    /// The move list is s.Parent with three placeholder sub-options, so the alternate leave option
    /// appended at the ending lands at index 3.
    /// </summary>
    static FoodCourtRoom FoodCourt(ExampleScene s) {
        FoodCourtRoom f = s.Add<FoodCourtRoom>("Food Court");
        (f.MoveToFoodCourtOption, f.FoodCourtMoveOptions, f.AlternateLeaveFoodCourt) = (s.ToShop, s.Parent, s.Option<MoveOption>("Leave with Kip"));
        s.Parent.SubOptions.AddRange(new[] { s.Option<MoveOption>("A"), s.Option<MoveOption>("B"), s.Option<MoveOption>("C") });
        (f.YoungBoyInteractOption, f.ChocolateFountainInteractOption, f.ApproachKipOption) = (s.Option("Boy"),
            s.Option("Fountain"), s.Option("Approach the boy."));
        (f.LookNorth, f.LookWest) = (s.Option<LookOption>("North"), s.Option<LookOption>("West"));
        (f.BaseKipStart, f.IKipStart, f.HotDogHelpKipStart) = (s.Sequence("Kip stares."), s.Sequence("Kip talks."), s.Sequence("Kip follows."));
        (f.NoKipStart, f.EndingSequence) = (s.Sequence("No hot dogs for you."), s.Sequence("Ending."));
        (f.NoIStart, f.BusyStage, f.IStart) = (s.Sequence("Chocolate."), s.Sequence("Busy stage."), s.Sequence("The lady smiles."));
        return f;
    }

    [Fact]
    public void KipAndTheStallsAnswerByTranslationsAndDeeds() {
        ExampleScene s = Load();
        FoodCourtRoom f = FoodCourt(s);
        // Before any translation or deed, each stall gives its default reply.
        f.InteractWithKip();
        Assert.Equal("Kip stares.", Last(s));
        f.InteractWithChocolateFountain();
        Assert.Equal("Chocolate.", Last(s));
        f.InteractWithHotDogVendor();
        Assert.Equal("No hot dogs for you.", Last(s));

        s.Dictionary.TranslateTerm("Help");
        f.InteractWithKip();
        Assert.Equal("Kip stares.", Last(s));
        s.Dictionary.TranslateTerm("I");
        f.InteractWithKip();
        Assert.Equal("Kip talks.", Last(s));
        f.InteractWithChocolateFountain();
        Assert.Equal("Busy stage.", Last(s));

        // Learning Kip's name rewrites the approach option and the west look text; the fountain
        // then shows the lady.
        f.LearnKipName();
        Assert.Equal("Approach Kip to the north.", f.ApproachKipOption.OptionText);
        Assert.Contains("old lady at a white table", f.LookWest.LookDescription);
        f.InteractWithChocolateFountain();
        Assert.Equal("The lady smiles.", Last(s));
        f.HotDogGet();
        f.InteractWithKip();
        Assert.Equal("Kip follows.", Last(s));

        // With Kip following and the lady helped, the vendor plays the ending. It adds the
        // alternate leave option, removes the move, boy and fountain options, and rewrites the
        // north look.
        f.KipFollow();
        f.HelpedLady();
        f.InteractWithHotDogVendor();
        Assert.Equal("Ending.", Last(s));
        Assert.Equal(f.AlternateLeaveFoodCourt, s.Parent.SubOptions[3]);
        Assert.False(s.ToShop || f.YoungBoyInteractOption || f.ChocolateFountainInteractOption);
        Assert.Contains("no longer present", f.LookNorth.LookDescription);
    }
}
