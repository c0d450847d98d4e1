// The scene the example plays, as the engine would load it from a scene file: built in code, with made-up text
// and blank placeholder clips.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds a whole game tree in code. Each object comes from Add and is nested under the given
/// component's object, or else under Root. The constructor then fills the public fields of the
/// game's components and wires listeners and cross-references, such as buttons to the canvas and
/// options to the rooms they lead to. The readonly fields give Program the pieces it clicks and
/// reads back. Root is not a loaded root while this runs, so the host's AddComponent wakes nothing;
/// Awake and OnEnable come only with Host.Load(Root).
/// </summary>
public class ExampleScene {
    public readonly GameObject Root = new GameObject("Scene");
    public readonly CanvasManager Canvas;
    public readonly Button HeButton, SheButton, QuitButton;
    public readonly TranslationNotification Notice;
    public readonly AudioManager Audio;
    public readonly TranslationDictionary Dictionary;
    public readonly Cutscenes Cutscenes;
    public readonly TextSequence Arrival, Doors;
    public readonly AtriumRoom Atrium;
    public readonly Room Shop;
    public readonly LookOption Look;
    public readonly DialogueResponseOption Talk;
    public readonly ParentOption Parent;
    public readonly MoveOption ToShop, ToAtrium;

    public ExampleScene() {
        Canvas = Add<CanvasManager>("Canvas");
        Canvas.TitleFadeOutTime = 1f;
        Canvas.TextFadeInTime = 0.5f;
        Canvas.TitlePanel = Add<CanvasGroup>("Title", Canvas);
        // He and She sit under TitlePanel's CanvasGroup, so the host's Click ignores them once
        // that group's interactable is false or the panel is inactive.
        HeButton = Add<Button>("He", Canvas.TitlePanel);
        HeButton.onClick.AddListener(() => Canvas.StartGame(true));
        SheButton = Add<Button>("She", Canvas.TitlePanel);
        SheButton.onClick.AddListener(() => Canvas.StartGame(false));
        Canvas.DescriptionScrollViewport = Add<RectTransform>("Viewport", Canvas);
        Canvas.DescriptionScrollViewport.sizeDelta = new Vector2(600f, 300f);
        Canvas.DescriptionScrollContent = Add<RectTransform>("Content", Canvas.DescriptionScrollViewport);
        Canvas.DescriptionScrollbar = Add<Scrollbar>("Scrollbar", Canvas);
        Canvas.DescriptionScrollbar.gameObject.AddComponent<CanvasGroup>();
        Canvas.GeneralDescription = Add<TextMeshProUGUI>("Room Description", Canvas);
        Canvas.ChoicePanel = Add<RectTransform>("Choices", Canvas);
        // Templates stay out of the scene, as prefabs do.
        Canvas.ChoiceTemplate = new GameObject("Choice");
        // Program prints every child of ChoicePanel and DescriptionScrollContent through its
        // TextMeshProUGUI, so anything placed there needs one, as both templates carry.
        Canvas.ChoiceTemplate.AddComponent<TextMeshProUGUI>();
        Canvas.ChoiceTemplate.AddComponent<Button>();
        Canvas.DescriptionTemplate = new GameObject("Text");
        Canvas.DescriptionTemplate.AddComponent<TextMeshProUGUI>();
        Canvas.DescriptionTemplate.AddComponent<CanvasGroup>();

        Notice = Canvas.TranslationNotifier = Add<TranslationNotification>("Notice", Canvas);
        Notice.NotificationDelay = 0.5f;
        Notice.SlideInTime = 0.5f;
        Notice.BeanishWaitTime = 1f;
        Notice.TextFadeTime = 0.5f;
        Notice.EnglishWaitTime = 4f;
        Notice.SlideOutTime = 0.5f;
        Notice.NotificationSound = new AudioClip("notice chime");
        // Program's Show judges the notice by this background's anchorMin.x and prints one of the
        // two texts, picked by the English text's alpha.
        Notice.TranslationNotificationBackground = Add<Image>("Notice Background", Notice);
        Notice.EnglishText = Add<TextMeshProUGUI>("English", Notice.TranslationNotificationBackground);
        Notice.BeanishText = Add<TextMeshProUGUI>("Beanish", Notice.TranslationNotificationBackground);

        ExitGame exit = Add<ExitGame>("Pause Menu", Canvas);
        Canvas.PauseMenu = exit.gameObject;
        QuitButton = Add<Button>("Quit", exit);
        QuitButton.onClick.AddListener(exit.QuitGame);
        // The menu is hidden before loading, so SetActive collects no scripts and ExitGame gets no
        // OnDisable. Host.Load skips the inactive subtree, so ExitGame gets Awake only when the
        // menu is first shown. While it is hidden, QuitButton.Click does nothing, since the button
        // is not active in the hierarchy.
        Canvas.PauseMenu.SetActive(false);
        Canvas.EndTitlePanel = Add<CanvasGroup>("End Title", Canvas);
        Canvas.EndTitlePanel.gameObject.SetActive(false);

        Audio = Add<AudioManager>("Audio");
        // Gives six AudioSources, two per list, all named Source under Audio; the lists are not
        // null only because the host's AddComponent fills each null public List field with an
        // empty one.
        foreach (List<AudioSource> sources in new[] { Audio.MusicAudioSources, Audio.AmbientAudioSources, Audio.SFXAudioSources }) {
            sources.Add(Add<AudioSource>("Source", Audio));
            sources.Add(Add<AudioSource>("Source", Audio));
        }
        // The host's mixer answers SetFloat and GetFloat only for these four names; any other name
        // gives false and changes nothing.
        Audio.MainMixer = new AudioMixer("MasterVolume", "MusicVolume", "AmbientVolume", "SFXVolume");
        Audio.HappyMusic = new AudioClip("happy music");
        Audio.ScaryMusic = new AudioClip("scary music");

        Dictionary = Add<TranslationDictionary>("Dictionary");
        // The texts below write these variables in angle brackets, as <BeanHeSheUpper>, and terms
        // in square brackets, as [mall]. Program's Plain strips anything in angle brackets, so a
        // variable left unreplaced prints as nothing.
        foreach (string variable in new[] { "BeanHeSheLower", "BeanHeSheUpper", "BeanHimHerLower", "BeanHimHerUpper", "BeanHisHerLower", "BeanHisHerUpper" }) {
            Dictionary.ReplacementVariables.Add(new ParseableVar { InlineVarName = variable });
        }
        Dictionary.LanguageTerms.Add(new TranslationTerm { English = "Mall", EnglishLower = "mall", Beanish = "Glorp", BeanishLower = "glorp", KeyTerm = true });
        Dictionary.LanguageTerms.Add(new TranslationTerm { English = "Shop", EnglishLower = "shop", Beanish = "Zib", BeanishLower = "zib" });

        Cutscenes = Add<Cutscenes>("Cutscenes");
        Arrival = Add<TextSequence>("Arrival", Cutscenes);
        Arrival.TheSequence.Add(new TextSequence.SequenceItem(0.5f, new AudioClip("whoosh"), "Bean wakes up somewhere bright."));
        Arrival.TheSequence.Add(new TextSequence.SequenceItem(0f, new AudioClip("murmur"), "Everyone around speaks in strange sounds."));
        ContinueOption next = Add<ContinueOption>("Continue", Arrival);
        next.OptionText = "Continue.";
        Arrival.FollowupOptions.Add(next);
        Doors = Add<TextSequence>("Doors", Cutscenes);
        Doors.TheSequence.Add(new TextSequence.SequenceItem(0f, new AudioClip("doors"), "<BeanHeSheUpper> walks through the doors of the [mall]."));
        UnityEventOption begin = Add<UnityEventOption>("Begin", Doors);
        begin.OptionText = "Look around.";
        begin.MyEvent.AddListener(Canvas.ResetCanvas);
        Doors.FollowupOptions.Add(begin);
        // Arrival plays before Doors; Arrival's only followup is Continue, and Doors' Begin option
        // calls Canvas.ResetCanvas.
        Cutscenes.OpeningSequenceParts.AddRange(new[] { Arrival, Doors });

        Atrium = Add<AtriumRoom>("Atrium");
        Atrium.AmbientAudio = new AudioClip("atrium hum");
        Atrium.GeneralDescription = "Bean stands in the atrium of the [mall]. <BeanHeSheUpper> sees a [shop] ahead.";
        Look = Add<LookOption>("Look", Atrium);
        Look.OptionText = "Look at the sign.";
        Look.LookDescription = "The sign reads [Mall], and now Bean knows the word.";
        Look.SpecialEvent.AddListener(() => Dictionary.TranslateTerm("Mall"));
        Talk = Add<DialogueResponseOption>("Talk", Atrium);
        Talk.OptionText = "Hello?";
        Parent = Atrium.MoveOption = Add<ParentOption>("Move", Atrium);
        Parent.OptionText = "Go somewhere.";
        Parent.BackOption = Add<BackOption>("Back", Parent);
        Parent.BackOption.OptionText = "Back.";
        Atrium.StartingOptions.AddRange(new BaseOption[] { Look, Talk, Parent });

        Shop = Add<Room>("Shop");
        Shop.AmbientAudio = new AudioClip("shop tune");
        Shop.GeneralDescription = "The [shop] is full of shiny things.";
        ToShop = Add<MoveOption>("To Shop", Parent);
        ToShop.OptionText = "Walk into the [shop].";
        ToShop.NextRoom = Shop;
        Parent.SubOptions.Add(ToShop);
        // ToAtrium lives under Shop and points at Atrium, so the rooms link both ways: ToShop
        // through Parent's SubOptions, ToAtrium through Shop's StartingOptions.
        ToAtrium = Add<MoveOption>("To Atrium", Shop);
        ToAtrium.OptionText = "Back to the atrium.";
        ToAtrium.NextRoom = Atrium;
        Shop.StartingOptions.Add(ToAtrium);
        Canvas.FirstRoom = Atrium;
    }

    /// <summary>A new object in the scene, under parent (or the root), holding a T.</summary>
    public T Add<T>(string name, Component parent = null) where T : Component, new() {
        GameObject go = new GameObject(name);
        // The host Object's implicit bool counts a null or destroyed parent as none, so the new
        // object lands under Root.
        go.transform.SetParent(parent ? parent.transform : Root.transform);
        // Every GameObject already holds a RectTransform, so Add<RectTransform> returns that one
        // rather than adding a second; for any other type nothing is found and AddComponent runs.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
