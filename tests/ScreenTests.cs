using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests {
    [Theory]
    [InlineData(true, "He", "he He him Him his His")]
    [InlineData(false, "She", "she She her Her her Her")]
    public void TitleButtonSetsPronounsFadesTheTitleAndPlaysTheOpening(bool isBoy, string pronoun, string pronouns) {
        ExampleScene s = Play.Load();
        // Happy music is already playing before any title button is clicked.
        Assert.Equal(s.Audio.HappyMusic, s.Audio.CurrentMusicAudioClip);

        (isBoy ? s.HeButton : s.SheButton).Click();
        // Half a second after the click the title panel is roughly half faded. With alpha between
        // 0.45 and 0.55, the fade takes about one second.
        Host.Run(0.5f);
        Assert.InRange(s.Canvas.TitlePanel.alpha, 0.45f, 0.55f);
        (isBoy ? s.SheButton : s.HeButton).Click();
        Host.Run(0.6f);
        Assert.False(s.Canvas.TitlePanel.gameObject.activeSelf);
        // The six replacement values must appear in this fixed order. For the boy case that gives
        // "he He him Him his His".
        Assert.Equal(pronouns, string.Join(" ", s.Dictionary.ReplacementVariables.Select(v => v.Value)));
        Assert.Equal($"Bean stands in the atrium of the glorp. {pronoun} sees a zib ahead.", s.MainText().Single());
        Host.Run(2f);
        // Two seconds later, two opening lines have been added after the first line. Skip(1)
        // passes over that first line.
        Assert.Equal(new[] { "Bean wakes up somewhere bright.", "Everyone around speaks in strange sounds." }, s.MainText().Skip(1));
        Assert.Equal(new[] { "1. Continue." }, s.Choices());
    }

    [Fact]
    public void AwakeClearsLeftoverInterface() {
        // The setup runs before the scene loads, so the leftover choice, leftover text,
        // description and visible scrollbar all exist when loading starts.
        ExampleScene s = Play.Load(x => {
            x.Add<TMPro.TextMeshProUGUI>("Old Choice", x.Canvas.ChoicePanel).text = "1. Old";
            x.Add<TMPro.TextMeshProUGUI>("Old Text", x.Canvas.DescriptionScrollContent).text = "Old";
            x.Canvas.GeneralDescription.text = "Old";
            x.Canvas.DescriptionScrollbar.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
        });
        Assert.Empty(s.Choices());
        Assert.Empty(s.MainText());
        // A cleared description is an empty Standard style wrapper, not an empty string.
        Assert.Equal("<style=Standard></style>", s.Canvas.GeneralDescription.text);
        Assert.Equal(0f, s.Canvas.DescriptionScrollbar.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void SecondManagersAreLoggedAndDestroyedAndTheFirstKept() {
        CanvasManager canvas = null;
        AudioManager audio = null;
        TranslationDictionary dictionary = null;
        Cutscenes cutscenes = null;
        ExampleScene s = null;
        // Play.Errors collects everything logged while the duplicate managers load, so one string
        // holds all four messages.
        string errors = Play.Errors(() => s = Play.Load(x => {
            canvas = x.Add<CanvasManager>("Second Canvas");
            (canvas.ChoiceTemplate, canvas.ChoicePanel, canvas.DescriptionScrollbar, canvas.GeneralDescription) =
                (x.Canvas.ChoiceTemplate, x.Canvas.ChoicePanel, x.Canvas.DescriptionScrollbar, x.Canvas.GeneralDescription);
            (canvas.DescriptionScrollContent, canvas.DescriptionScrollViewport) = (x.Canvas.DescriptionScrollContent, x.Canvas.DescriptionScrollViewport);
            audio = x.Add<AudioManager>("Second Audio");
            audio.MainMixer = x.Audio.MainMixer;
            dictionary = x.Add<TranslationDictionary>("Second Dictionary");
            cutscenes = x.Add<Cutscenes>("Second Cutscenes");
        }));
        Assert.Contains("only be one Canvas Manager", errors);
        Assert.Contains("second AudioManager", errors);
        Assert.Contains("two TranslationDictionary's", errors);
        Assert.Contains("only be one Cutscenes", errors);
        // A destroyed UnityEngine.Object converts to false. This line therefore checks that all
        // four duplicates were destroyed.
        Assert.False(canvas || audio || dictionary || cutscenes);
        Assert.Equal((s.Canvas, s.Audio, s.Dictionary), (CanvasManager.Reference, AudioManager.Reference, TranslationDictionary.Reference));

        // A scene with only an empty object has no AudioManager. Reading Reference then logs an
        // error and gives a false value.
        Host.Load(new GameObject("Empty"));
        Assert.Contains("AudioManager is either not present", Play.Errors(() => Assert.False(AudioManager.Reference)));
    }

    [Fact]
    public void MovingEntersTheRoomAndSwitchesItsAmbience() {
        ExampleScene s = Play.InAtrium();
        s.ToShop.SelectOption();
        Host.Step();
        Assert.Equal(new[] { "The zib is full of shiny things." }, s.MainText());
        Assert.Equal(new[] { "1. Back to the atrium." }, s.Choices());
        Assert.Equal(s.Shop.AmbientAudio, s.Audio.CurrentAmbientAudioClip);

        // ResetCanvas leaves the shop's choice in place. The second ambient source still holds the
        // atrium clip afterwards.
        s.Canvas.ResetCanvas();
        Host.Step();
        Assert.Equal(new[] { "1. Back to the atrium." }, s.Choices());
        Assert.Equal(s.Atrium.AmbientAudio, s.Audio.AmbientAudioSources[1].clip);
    }

    [Fact]
    public void RoomSkipsADestroyedStartingOptionAndGoingBackKeepsTheText() {
        ExampleScene s = Play.InAtrium();
        Object.Destroy(s.Talk.gameObject);
        // After InAtrium the main text has one line. "Earlier." makes two, and going back adds a
        // third. The count of 3 below shows that nothing was cleared.
        s.Canvas.AppendToMainText("Earlier.");
        Host.Step();
        // The destroyed Talk option is reported as a null choice and skipped. The other two
        // choices are renumbered 1 and 2.
        Assert.Contains("null choice", Play.Errors(s.Atrium.GoBackToRoomStart));
        Host.Step();
        Assert.Equal(3, s.MainText().Count);
        Assert.Equal(new[] { "1. Look at the sign.", "2. Go somewhere." }, s.Choices());
    }

    /// <summary>
    /// One case for each number key, 1 through 9.
    /// </summary>
    public static TheoryData<int> Keys => new TheoryData<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };

    [Theory]
    [MemberData(nameof(Keys))]
    public void NumberKeyHighlightsOnPressAndChoosesOnRelease(int key) {
        // Each state gets its own colour, so every swap of the button's ColorBlock can be told
        // apart.
        Color normal = new Color(1, 1, 1, 1), highlight = new Color(1, 1, 0, 1), pressed = new Color(0, 1, 0, 1), disabled = new Color(0, 0, 0, 1);
        ColorBlock Block(Color resting, Color down) =>
            new ColorBlock { normalColor = resting, highlightedColor = highlight, pressedColor = down, disabledColor = disabled, colorMultiplier = 2f, fadeDuration = 0.3f };
        // The colours are set on the template before loading, and the appended buttons are then
        // checked for them.
        ExampleScene s = Play.Load(x => x.Canvas.ChoiceTemplate.GetComponent<Button>().colors = Block(normal, pressed));
        for (int i = 1; i <= 9; i++) {
            int chosen = i;
            UnityEventOption option = s.Option("Option " + i);
            option.MyEvent.AddListener(() => s.Canvas.AppendToMainText("Chose " + chosen));
            s.Canvas.AppendChoice(option);
        }
        Button button = s.Canvas.ChoicePanel.GetChild(key - 1).GetComponent<Button>();
        // Pressing the key only highlights the button: its resting colour becomes the highlight.
        // No choice is made yet. For key 3 this is Alpha3 and child index 2.
        Host.Press(KeyCode.Alpha1 + key - 1);
        Host.Step();
        Assert.Equal(Block(highlight, pressed), button.colors);
        Assert.Empty(s.MainText());
        // Releasing the keypad key for the same number still chooses, so the two rows of number
        // keys act as one key. Afterwards both the resting and the pressed colour are the normal
        // colour.
        Host.Release(KeyCode.Keypad1 + key - 1);
        Host.Step();
        Assert.Equal(Block(normal, normal), button.colors);
        Assert.Equal(new[] { "Chose " + key }, s.MainText());
        // The reverse pairing (press on the keypad, release on the top row) chooses again and adds
        // a second line.
        Host.Press(KeyCode.Keypad1 + key - 1);
        Host.Step();
        Assert.Equal(highlight, button.colors.normalColor);
        Host.Release(KeyCode.Alpha1 + key - 1);
        Host.Step();
        Assert.Equal(2, s.MainText().Count);
    }

    [Fact]
    public void KeyPastTheChoiceCountIsIgnored() {
        ExampleScene s = Play.InAtrium();
        // With key running from 3 to 8, the taps cover Alpha4 to Alpha9 and Keypad4 to Keypad9.
        // All of these are past the three atrium choices.
        for (int key = 3; key < 9; key++) {
            Play.Tap(KeyCode.Alpha1 + key);
            Play.Tap(KeyCode.Keypad1 + key);
        }
        Assert.Single(s.MainText());
    }

    [Fact]
    public void ChoicesAreNumberedAndRenumberedOnRemoval() {
        ExampleScene s = Play.InAtrium();
        // Removing index 0 takes away "Look at the sign." and renumbers the rest from 1.
        s.Canvas.RemoveChoice(0);
        Host.Step();
        Assert.Equal(new[] { "1. Hello?", "2. Go somewhere." }, s.Choices());
        s.Canvas.RemoveChoice(s.Talk);
        Host.Step();
        Assert.Equal(new[] { "1. Go somewhere." }, s.Choices());
        s.Canvas.ClearChoices();
        Host.Step();
        Assert.Empty(s.Choices());
        Assert.Equal(0, s.Canvas.CurrentChoiceCount);

        // Eleven choices is more than the nine number keys, yet the numbering below still runs up
        // to 10.
        for (int i = 0; i < 11; i++) s.Canvas.AppendChoice(s.Talk);
        s.Canvas.RemoveChoice(0);
        Host.Step();
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i + ". Hello?"), s.Choices());
        // Only one of the duplicate Talk entries is removed, so the count drops from 10 to 9. The
        // count changes before any frame is stepped.
        s.Canvas.RemoveChoice(s.Talk);
        Assert.Equal(9, s.Canvas.CurrentChoiceCount);
    }

    [Fact]
    public void NullChoicesAndBadIndicesAreLogged() {
        ExampleScene s = Play.InAtrium();
        Assert.Contains("Attempted to append a null choice", Play.Errors(() => s.Canvas.AppendChoice(null)));
        // Index 3 is one past the end of three choices. Each of the three collections reports its
        // own size, and nothing is removed.
        string errors = Play.Errors(() => s.Canvas.RemoveChoice(3));
        Assert.Contains("only [3] child GameObjects", errors);
        Assert.Contains("only [3] items in the CurrentChoiceButtons", errors);
        Assert.Contains("only [3] items in the CurrentChoices", errors);
        Host.Step();
        Assert.Equal(3, s.Choices().Count);
    }

    [Fact]
    public void LookShowsItsDescriptionBeforeItsEvent() {
        ExampleScene s = Play.InAtrium();
        s.Look.SelectOption();
        Host.Step();
        // By the next frame the sign's text is the last line, and the "Mall" entry is marked as
        // translated.
        Assert.Equal("The sign reads Glorp, and now Bean knows the word.", s.MainText().Last());
        Assert.True(s.Dictionary.LookupDictionary["Mall"].Translated);
    }

    [Fact]
    public void ParentOpensItsSubMenuAndBackRestoresTheRestSkippingDestroyed() {
        ExampleScene s = Play.InAtrium();
        // The third choice, "Go somewhere.", swaps the list for its own two sub-options.
        Play.Tap(KeyCode.Alpha3);
        Assert.Equal(new[] { "1. Walk into the zib.", "2. Back." }, s.Choices());
        // Look is destroyed while the sub-menu is showing. "Back." then restores only the siblings
        // that still exist.
        Object.Destroy(s.Look.gameObject);
        Play.Tap(KeyCode.Alpha2);
        Assert.Equal(new[] { "1. Hello?", "2. Go somewhere." }, s.Choices());
    }

    [Fact]
    public void ParentWithNoSubOptionsRemovesItselfWhileShown() {
        ExampleScene s = Play.InAtrium();
        // Two parents with no sub-options are appended. After two frames both are gone and the
        // original three choices are left.
        s.Canvas.AppendChoice(s.Option<ParentOption>("Nowhere."));
        s.Canvas.AppendChoice(s.Option<ParentOption>("Elsewhere."));
        Host.Step();
        Host.Step();
        Assert.Equal(new[] { "1. Look at the sign.", "2. Hello?", "3. Go somewhere." }, s.Choices());
    }

    [Fact]
    public void DialogueResponseIsSpokenOrActedThenRunsItsEvents() {
        ExampleScene s = Play.Load();
        s.Talk.PostResponseEvents.AddListener(() => s.Canvas.AppendToMainText("After."));
        // The first selection uses the default response type, which shows the line spoken as
        // "Bean: Hello?". The later selection is shown as an action with the override text.
        s.Talk.SelectOption();
        s.Talk.TypeOfResponse = DialogueResponseOption.ResponseType.Action;
        s.Talk.ResponseOverride = "Bean waves.";
        s.Talk.SelectOption();
        Host.Step();
        // A single frame after both selections, the four lines appear in order. Each response is
        // followed by its "After." event line.
        Assert.Equal(new[] { "Bean: Hello?", "After.", "Bean waves.", "After." }, s.MainText());
        // The action line is stored in italics. Plain strips the tags in MainText, so the raw text
        // is read here.
        Assert.Contains("<i>Bean waves.</i>", s.Canvas.DescriptionScrollContent.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void EscapeTogglesThePauseMenuAndQuitEndsTheGame() {
        ExampleScene s = Play.Load();
        Play.Tap(KeyCode.Escape);
        Assert.True(s.Canvas.PauseMenu.activeSelf);
        Play.Tap(KeyCode.Escape);
        Assert.False(s.Canvas.PauseMenu.activeSelf);
        // A third Escape opens the menu again so that its Quit button can be clicked.
        Play.Tap(KeyCode.Escape);
        s.QuitButton.Click();
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void AppendedTextIsParsedFadesInAndScrollsToTheNewest() {
        ExampleScene s = Play.Load();
        s.Canvas.AppendToMainText("A [shop].");
        CanvasGroup entry = s.Canvas.DescriptionScrollContent.GetChild(0).GetComponent<CanvasGroup>();
        // "[shop]" becomes "zib" in the MinorBeanish style, and the whole entry is wrapped in
        // Standard.
        Assert.Equal("<style=Standard>A <style=MinorBeanish>zib</style>.</style>", entry.GetComponent<TMPro.TextMeshProUGUI>().text);
        // After 0.26 s the entry is about half visible, and after 0.52 s it is fully visible.
        Host.Run(0.26f);
        Assert.InRange(entry.alpha, 0.45f, 0.6f);
        Host.Run(0.26f);
        Assert.Equal(1f, entry.alpha);
        CanvasGroup scrollbar = s.Canvas.DescriptionScrollbar.GetComponent<CanvasGroup>();
        Assert.Equal(0f, scrollbar.alpha);

        // Content that is 400 tall overflows the view. Appending then moves the scrollbar value
        // from 0.7 to 0 and shows the scrollbar.
        s.Canvas.DescriptionScrollbar.value = 0.7f;
        s.Canvas.DescriptionScrollContent.sizeDelta = new Vector2(600f, 400f);
        s.Canvas.AppendToMainText("More.");
        Host.Run(0.1f);
        Assert.Equal(0f, s.Canvas.DescriptionScrollbar.value);
        Assert.Equal(1f, scrollbar.alpha);
        // Shrinking the content and clearing the text hides the scrollbar again.
        s.Canvas.DescriptionScrollContent.sizeDelta = new Vector2(600f, 100f);
        s.Canvas.ClearMainText();
        Host.Run(0.1f);
        Assert.Equal(0f, scrollbar.alpha);

        // Empty text is logged and not added. The text was cleared just before, so nothing
        // remains.
        Assert.Contains("empty text", Play.Errors(() => s.Canvas.AppendToMainText("")));
        Assert.Empty(s.MainText());
    }

    [Fact]
    public void RoomDescriptionIsParsedAndTheTextPanelStaysBelowIt() {
        ExampleScene s = Play.Load();
        RectTransform panel = s.Add<MainTextScrollHeight>("Main Text", s.Canvas.TitlePanel).GetComponent<RectTransform>();
        s.Canvas.GeneralDescription.gameObject.AddComponent<ElvaTra.CustomContentFitter>().matchTextHeight = true;
        // "[Mall]" becomes "Glorp" in the MajorBeanish style, and the newline is kept inside the
        // wrapper.
        s.Canvas.UpdateRoomDescription("The [Mall].\nIt is big.");
        Assert.Equal("<style=Standard>The <style=MajorBeanish>Glorp</style>.\nIt is big.</style>", s.Canvas.GeneralDescription.text);
        Host.Step();
        // After one frame the panel's top edge is pulled 40 units below its parent's top.
        Assert.Equal(-40f, panel.offsetMax.y);
        s.Canvas.ClearRoomDescription();
        Assert.Equal("<style=Standard></style>", s.Canvas.GeneralDescription.text);
    }

    [Fact]
    public void EndTitleWaitsThenFadesInAndOnlyThenIsClickable() {
        ExampleScene s = Play.Load();
        s.Canvas.FadeInEndTitle();
        // The end title stays inactive for 1.9 s.
        Host.Run(1.9f);
        Assert.False(s.Canvas.EndTitlePanel.gameObject.activeSelf);
        // By 2.5 s it is active and part way through its fade, but it cannot be clicked yet.
        Host.Run(0.6f);
        Assert.True(s.Canvas.EndTitlePanel.gameObject.activeSelf);
        Assert.InRange(s.Canvas.EndTitlePanel.alpha, 0.3f, 0.7f);
        Assert.False(s.Canvas.EndTitlePanel.interactable);
        // By 3.1 s it is fully opaque, and only now is it interactable.
        Host.Run(0.6f);
        Assert.Equal(1f, s.Canvas.EndTitlePanel.alpha);
        Assert.True(s.Canvas.EndTitlePanel.interactable);
    }
}
