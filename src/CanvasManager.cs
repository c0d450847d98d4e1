/*
 * Drives the game's on-screen interface from one scene instance reached through Reference. It
 * fades the title away and enters the first room. It shows room descriptions and fading paragraphs
 * in a scrolling text area, and it builds numbered choice buttons. Choices live in two parallel
 * lists, CurrentChoices and CurrentChoiceButtons: index i in one matches index i in the other, the
 * label number i+1 and number key i+1, and each add or remove touches both lists and then
 * renumbers the labels. Awake must run before any other call, since it creates those lists and the
 * colour blocks used for keyboard highlighting. Text passes through
 * TranslationDictionary.ParseString before display, so inline variables such as the pronouns set
 * in StartGame are filled in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CanvasManager : MonoBehaviour {

    /// <summary>
    /// TitleFadeOutTime also sets how long the end title takes to fade in, in FadingInEndTitle.
    /// </summary>
    [Header("Configuration Stuff")]
    [Tooltip("The time, in seconds, for the title screen to fade out")]
    public float TitleFadeOutTime;
    /// <summary>
    /// If this is zero, FadeInText's loop never runs, and new text keeps whatever alpha its
    /// template's CanvasGroup starts with.
    /// </summary>
    [Tooltip("Time, in seconds, for all new main area text to fade in")]
    public float TextFadeInTime;

    [Header("References to UI Elements")]
    [Tooltip("The panel that the player first sees on load")]
    public CanvasGroup TitlePanel;
    [Tooltip("An optional image that can be displayed in various room (possibly also when looking at characters/items).")]
    public Image DisplayImage;
    [Tooltip("The panel that contains the majority of text during the game.")]
    public RectTransform DescriptionScrollContent;
    /// <summary>
    /// Its height is compared with the content height to decide whether the scrollbar is shown.
    /// </summary>
    public RectTransform DescriptionScrollViewport;
    [Tooltip("The scrollbar used for the main text area")]
    public Scrollbar DescriptionScrollbar;
    [Tooltip("The text component that will be updated with appropriate descriptions of rooms.")]
    public TextMeshProUGUI GeneralDescription;
    [Tooltip("The panel that will provide the automatic layout for player choice buttons.")]
    public RectTransform ChoicePanel;
    [Tooltip("A prefab that will serve as the template for player choice buttons. (Probably a text component converted to a button with colour change on hover.)")]
    public GameObject ChoiceTemplate;
    [Tooltip("A prefab that will serve as the template for any parts of description or chunks of dialogue.")]
    public GameObject DescriptionTemplate;

    [Tooltip("The panel that will be used to notify players of a new translation")]
    public TranslationNotification TranslationNotifier;
    [Tooltip("The pause menu panel")]
    public GameObject PauseMenu;

    /// <summary>
    /// Stays inactive until FadeInEndTitle activates it and fades it in.
    /// </summary>
    public CanvasGroup EndTitlePanel;

    [Header("Other Stuff")]
    public Room FirstRoom;

    /// <summary>
    /// Set through UpdateCurrentRoom. ResetCanvas re-enters this room, so it must be set before
    /// ResetCanvas is called.
    /// </summary>
    internal Room currentRoom;
    /// <summary>
    /// Returns 0 while the button list has not been created yet, that is, before Awake.
    /// </summary>
    public int CurrentChoiceCount {
        get {
            if (CurrentChoiceButtons == null) {
                return 0;
            } else {
                return CurrentChoiceButtons.Count;
            }
        }
    }
    /// <summary>
    /// Parallel to CurrentChoiceButtons: each method here adds or removes entries at the same index
    /// in both lists.
    /// </summary>
    public List<BaseOption> CurrentChoices { get; private set; }
    private List<Button> CurrentChoiceButtons;

    //For tracking highlighted buttons
    ColorBlock normalBlock;
    /// <summary>
    /// Both blocks are copied from the choice template in Awake. highlightBlock uses the template's
    /// highlighted colour as its normal colour, so a button held down by a number key looks
    /// hovered.
    /// </summary>
    ColorBlock highlightBlock;

    private static CanvasManager _reference;
    /// <summary>
    /// Falls back to FindObjectOfType when the field is unset, or when the stored object has been
    /// destroyed, since a destroyed Unity object tests false.
    /// </summary>
    public static CanvasManager Reference {
        get {
            if (!_reference) {
                _reference = FindObjectOfType<CanvasManager>();
            }
            return _reference;
        }
        set {
            _reference = value;
        }
    }

    /// <summary>
    /// The first instance registers itself. A second one logs an error and destroys its own game
    /// object, which takes effect later in the frame.
    /// </summary>
    private void Awake() {
        if (!Reference) {
            Reference = this;
        } else if (Reference != this) {
            Debug.LogError("There should only be one Canvas Manager in the scene. One of them is being destroyed.");
            Destroy(gameObject);
        }

        CurrentChoiceButtons = new List<Button>();
        CurrentChoices = new List<BaseOption>();
        normalBlock = new ColorBlock();
        highlightBlock = new ColorBlock();
        // The blocks start from a default ColorBlock, so each needed field is copied from the
        // template button, and normalBlock also uses the normal colour as its pressed colour.
        // ChoiceTemplate must carry a Button component.
        ColorBlock foundBlock = ChoiceTemplate.GetComponent<Button>().colors;
        normalBlock.normalColor = foundBlock.normalColor;
        normalBlock.pressedColor = foundBlock.normalColor;
        normalBlock.disabledColor = foundBlock.disabledColor;
        normalBlock.highlightedColor = foundBlock.highlightedColor;
        normalBlock.colorMultiplier = foundBlock.colorMultiplier;
        normalBlock.fadeDuration = foundBlock.fadeDuration;
        highlightBlock.normalColor = foundBlock.highlightedColor;
        highlightBlock.pressedColor = foundBlock.pressedColor;
        highlightBlock.disabledColor = foundBlock.disabledColor;
        highlightBlock.highlightedColor = foundBlock.highlightedColor;
        highlightBlock.colorMultiplier = foundBlock.colorMultiplier;
        highlightBlock.fadeDuration = foundBlock.fadeDuration;

        //Clear any leftover pieces of the interface
        ClearRoomDescription();
        ClearMainText();
        //Destroy any pre-placed choices
        for (int i = ChoicePanel.childCount - 1; i >= 0; i--) {
            Destroy(ChoicePanel.GetChild(i).gameObject);
        }
        // The scrollbar starts hidden, and UpdateDescriptionScroll shows it only once the content
        // overflows; it needs a CanvasGroup component.
        DescriptionScrollbar.GetComponent<CanvasGroup>().alpha = 0;
    }

    void Start() {
        AudioManager.Reference.SwitchMusicTracks(AudioManager.Reference.HappyMusic);
    }
    
    /// <summary>
    /// Number keys 1 to 9, on the top row or the keypad, pick choices by position. Pressing key n
    /// tints button n-1 with highlightBlock; releasing it restores normalBlock and invokes onClick,
    /// so the choice fires on key up. Keys above the current count are ignored, and choices past
    /// the ninth can only be clicked. Each block re-reads Count, so if an invoked choice rebuilds
    /// the list, later keys in the same frame see the new buttons. Escape toggles the pause menu
    /// whether or not any choices exist.
    /// </summary>
    private void Update() {
        if (CurrentChoiceButtons != null && CurrentChoiceButtons.Count > 0) {
            if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)) {
                if (CurrentChoiceButtons.Count >= 1) {
                    CurrentChoiceButtons[0].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1)) {
                if (CurrentChoiceButtons.Count >= 1) {
                    CurrentChoiceButtons[0].colors = normalBlock;
                    CurrentChoiceButtons[0].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)) {
                if (CurrentChoiceButtons.Count >= 2) {
                    CurrentChoiceButtons[1].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2)) {
                if (CurrentChoiceButtons.Count >= 2) {
                    CurrentChoiceButtons[1].colors = normalBlock;
                    CurrentChoiceButtons[1].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)) {
                if (CurrentChoiceButtons.Count >= 3) {
                    CurrentChoiceButtons[2].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha3) || Input.GetKeyUp(KeyCode.Keypad3)) {
                if (CurrentChoiceButtons.Count >= 3) {
                    CurrentChoiceButtons[2].colors = normalBlock;
                    CurrentChoiceButtons[2].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)) {
                if (CurrentChoiceButtons.Count >= 4) {
                    CurrentChoiceButtons[3].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha4) || Input.GetKeyUp(KeyCode.Keypad4)) {
                if (CurrentChoiceButtons.Count >= 4) {
                    CurrentChoiceButtons[3].colors = normalBlock;
                    CurrentChoiceButtons[3].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5)) {
                if (CurrentChoiceButtons.Count >= 5) {
                    CurrentChoiceButtons[4].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha5) || Input.GetKeyUp(KeyCode.Keypad5)) {
                if (CurrentChoiceButtons.Count >= 5) {
                    CurrentChoiceButtons[4].colors = normalBlock;
                    CurrentChoiceButtons[4].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6)) {
                if (CurrentChoiceButtons.Count >= 6) {
                    CurrentChoiceButtons[5].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha6) || Input.GetKeyUp(KeyCode.Keypad6)) {
                if (CurrentChoiceButtons.Count >= 6) {
                    CurrentChoiceButtons[5].colors = normalBlock;
                    CurrentChoiceButtons[5].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7)) {
                if (CurrentChoiceButtons.Count >= 7) {
                    CurrentChoiceButtons[6].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha7) || Input.GetKeyUp(KeyCode.Keypad7)) {
                if (CurrentChoiceButtons.Count >= 7) {
                    CurrentChoiceButtons[6].colors = normalBlock;
                    CurrentChoiceButtons[6].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8)) {
                if (CurrentChoiceButtons.Count >= 8) {
                    CurrentChoiceButtons[7].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha8) || Input.GetKeyUp(KeyCode.Keypad8)) {
                if (CurrentChoiceButtons.Count >= 8) {
                    CurrentChoiceButtons[7].colors = normalBlock;
                    CurrentChoiceButtons[7].onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9)) {
                if (CurrentChoiceButtons.Count >= 9) {
                    CurrentChoiceButtons[8].colors = highlightBlock;
                }
            } else if (Input.GetKeyUp(KeyCode.Alpha9) || Input.GetKeyUp(KeyCode.Keypad9)) {
                if (CurrentChoiceButtons.Count >= 9) {
                    CurrentChoiceButtons[8].colors = normalBlock;
                    CurrentChoiceButtons[8].onClick.Invoke();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            PauseMenu.SetActive(!PauseMenu.activeSelf);
        }
    }

    /// <summary>
    /// Fills six pronoun replacement variables, found by InlineVarName, with lower and upper case
    /// forms. For example, isBoy false sets both the HimHer and HisHer pairs to "her" and "Her". If
    /// a name is missing from ReplacementVariables, Find returns null and setting Value throws.
    /// </summary>
    public void StartGame(bool isBoy = true) {
        if (isBoy) {
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHeSheLower")).Value = "he";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHeSheUpper")).Value = "He";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHimHerLower")).Value = "him";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHimHerUpper")).Value = "Him";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHisHerLower")).Value = "his";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHisHerUpper")).Value = "His";
        } else {
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHeSheLower")).Value = "she";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHeSheUpper")).Value = "She";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHimHerLower")).Value = "her";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHimHerUpper")).Value = "Her";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHisHerLower")).Value = "her";
            TranslationDictionary.Reference.ReplacementVariables.Find(x => x.InlineVarName.Equals("BeanHisHerUpper")).Value = "Her";
        }
        // The pronouns are set before the fade starts, so the first room's text is parsed with
        // them.
        StartCoroutine(StartingGame());
    }

    /// <summary>
    /// Interaction is turned off first, so the title cannot be clicked again during the fade. Alpha
    /// runs from 1 to 0 as Lerp(1, 0, elapsed / TitleFadeOutTime); Lerp clamps t, so the last
    /// frame, where elapsed passes the total, gives exactly 0. A time of 2 seconds at 60 frames per
    /// second takes about 120 frames.
    /// </summary>
    IEnumerator StartingGame() {
        TitlePanel.interactable = false;
        float tracker = 0;
        while (tracker < TitleFadeOutTime) {
            tracker += Time.deltaTime;
            TitlePanel.alpha = Mathf.Lerp(1, 0, tracker / TitleFadeOutTime);
            yield return null;
        }
        TitlePanel.gameObject.SetActive(false);
        // The first room is entered before the opening cutscene starts.
        FirstRoom.EnterRoom();
        Cutscenes.Reference.PlayOpeningSequence();
    }

    public void ResetCanvas() {
        currentRoom.EnterRoom();
    }

    public void UpdateCurrentRoom(Room newRoom) {
        currentRoom = newRoom;
    }

    public void UpdateRoomDescription(string newDescription) {
        // An empty string clears the description; ClearRoomDescription relies on this.
        GeneralDescription.text = TranslationDictionary.Reference.ParseString(newDescription);
    }

    /// <summary>
    /// Each call adds a new DescriptionTemplate instance as the last child of the scroll content,
    /// so paragraphs stack in call order. The template needs a TextMeshProUGUI and, for the fade, a
    /// CanvasGroup. Null or empty text is logged and dropped.
    /// </summary>
    public void AppendToMainText(string textToAppend) {
        if (string.IsNullOrEmpty(textToAppend)) {
            Debug.LogError("Attempted to append null or empty text. Returning.");
            return;
        }

        GameObject newDesc = Instantiate(DescriptionTemplate, Vector3.zero, Quaternion.identity, DescriptionScrollContent);
        TextMeshProUGUI newText = newDesc.GetComponent<TextMeshProUGUI>();
        newText.text = TranslationDictionary.Reference.ParseString(textToAppend);
        StartCoroutine(FadeInText(newDesc.GetComponent<CanvasGroup>()));
        StartCoroutine(UpdateDescriptionScroll());
    }

    /// <summary>
    /// Raises alpha from 0 to 1 over TextFadeInTime. The check after each yield ends the fade if
    /// the paragraph has been destroyed in the meantime, for example by ClearMainText.
    /// </summary>
    private IEnumerator FadeInText(CanvasGroup fader) {
        if (!fader) {
            yield break;
        }
        float tracker = 0;
        while (tracker < TextFadeInTime) {
            tracker += Time.deltaTime;
            fader.alpha = Mathf.Lerp(0, 1, tracker / TextFadeInTime);
            
            yield return null;
            if (!fader) {
                yield break;
            }
        }
    }

    private IEnumerator UpdateDescriptionScroll() {
        // Waits one frame and then until the end of the next, so the layout has measured new or
        // destroyed children before the heights are compared. The scrollbar then goes back to
        // value 0 and is shown only while the content is taller than the viewport.
        yield return null;
        yield return new WaitForEndOfFrame();
        DescriptionScrollbar.value = 0;

        if (DescriptionScrollContent.rect.height > DescriptionScrollViewport.rect.height) {
            DescriptionScrollbar.GetComponent<CanvasGroup>().alpha = 1;
        } else {
            DescriptionScrollbar.GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    public void ClearMainText() {
        for (int i = DescriptionScrollContent.childCount - 1; i >= 0; i--) {
            Destroy(DescriptionScrollContent.GetChild(i).gameObject);
        }
        // Destroyed children are only removed at the end of the frame, which the delayed scroll
        // update allows for.
        StartCoroutine(UpdateDescriptionScroll());
    }

    public void ClearRoomDescription() {
        UpdateRoomDescription(string.Empty);
    }

    public void AppendChoice(BaseOption choice) {
        if (choice == null) {
            Debug.LogError("Attempted to append a null choice. Returning.");
            return;
        }

        // Labels take the form "n. text", where n is one more than the current button count, so
        // the third choice added starts with "3. " and then the parsed option text. The template
        // needs TextMeshProUGUI and Button on the same object, and a click calls
        // choice.SelectOption.
        GameObject newChoice = Instantiate(ChoiceTemplate, Vector3.zero, Quaternion.identity, ChoicePanel);
        TextMeshProUGUI newChoiceText = newChoice.GetComponent<TextMeshProUGUI>();
        Button newChoiceButton = newChoice.GetComponent<Button>();
        newChoiceText.text = string.Format("{0}. {1}", (CurrentChoiceButtons.Count + 1), TranslationDictionary.Reference.ParseString(choice.OptionText));
        newChoiceButton.onClick.AddListener(choice.SelectOption);

        CurrentChoiceButtons.Add(newChoiceButton);
        CurrentChoices.Add(choice);

        UpdateChoiceNumbers();
    }

    public void RemoveChoice(int index) {
        // Removes by position from the child hierarchy and from both lists, checking each bound
        // separately and logging each miss. The index must not be negative, and child order must
        // match list order.
        if (index < ChoicePanel.childCount) {
            Destroy(ChoicePanel.GetChild(index).gameObject);
        } else {
            Debug.LogError(string.Format("RemoveChoice was passed an index [{0}], and there were only [{1}] child GameObjects.", index, ChoicePanel.childCount));
        }

        if (index < CurrentChoiceButtons.Count) {
            CurrentChoiceButtons.RemoveAt(index);
        } else {
            Debug.LogError(string.Format("RemoveChoice was passed an index [{0}], and there were only [{1}] items in the CurrentChoiceButtons list.", index, CurrentChoiceButtons.Count));
        }

        if (index < CurrentChoices.Count) {
            CurrentChoices.RemoveAt(index);
        } else {
            Debug.LogError(string.Format("RemoveChoice was passed an index [{0}], and there were only [{1}] items in the CurrentChoices list.", index, CurrentChoices.Count));
        }

        UpdateChoiceNumbers();
    }

    public void RemoveChoice(BaseOption choice) {
        // Compares with ==. If no entry matches, nothing is removed and nothing is logged.
        bool foundChoice = false;
        // Removes only the first match, with the button listed beside it.
        for (int i = 0; i < CurrentChoices.Count && !foundChoice; i++) {
            if (CurrentChoices[i] == choice) {
                foundChoice = true;
                Destroy(CurrentChoiceButtons[i].gameObject);
                CurrentChoiceButtons.RemoveAt(i);
                CurrentChoices.RemoveAt(i);
                UpdateChoiceNumbers();
            }
        }
    }

    public void ClearChoices() {
        if (ChoicePanel.childCount > 0) {
            // Counting down from the last child means each call names a different child, even
            // though destroyed children stay counted until the end of the frame. Removing from the
            // end of each list never shifts the entries still waiting to be removed.
            for (int i = ChoicePanel.childCount - 1; i >= 0; i--) {
                RemoveChoice(i);
            }
        }
    }

    /// <summary>
    /// Renumbers labels after a removal by swapping the leading number, whatever its length, up to
    /// the first '.'.
    /// </summary>
    private void UpdateChoiceNumbers() {
        // For example, after the first of "1. Look" and "2. Leave" is removed, the remaining label
        // becomes "1. Leave". Every label needs a '.', which AppendChoice's prefix supplies; the
        // first '.' is always that one, because the number itself contains none.
        for (int i = 0; i < CurrentChoiceButtons.Count; i++) {
            TextMeshProUGUI trackerText = CurrentChoiceButtons[i].GetComponent<TextMeshProUGUI>();
            trackerText.text = (i+1).ToString() + trackerText.text.Substring(trackerText.text.IndexOf('.'));
        }
    }

    public void FadeInEndTitle() {
        StartCoroutine(FadingInEndTitle());
    }

    IEnumerator FadingInEndTitle() {
        // Waits two seconds of scaled time, then shows the panel at alpha 0 with interaction off
        // and fades it in over TitleFadeOutTime. Because the loop uses <=, it runs at least once
        // even for a zero time. Alpha is forced to 1 before interaction is turned on.
        yield return new WaitForSeconds(2f);
        EndTitlePanel.interactable = false;
        EndTitlePanel.alpha = 0;
        EndTitlePanel.gameObject.SetActive(true);
        float tracker = 0;
        while (tracker <= TitleFadeOutTime) {
            tracker += Time.deltaTime;
            EndTitlePanel.alpha = Mathf.Lerp(0, 1, tracker / TitleFadeOutTime);
            yield return null;
        }
        EndTitlePanel.alpha = 1f;
        EndTitlePanel.interactable = true;
    }

}
