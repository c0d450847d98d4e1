/*
 * While enabled, moves the top and bottom panels to the open-dictionary horizontal anchors and
 * pivot, shifts the translation notifier, swaps the open and close buttons, and fills the term and
 * definition texts from TranslationDictionary. Disabling restores the normal anchors, pivot,
 * notifier position and buttons, but leaves the texts as they are. Only x values change; each y
 * value is read back from the panel and kept. Because of ExecuteInEditMode, toggling the component
 * in the editor also moves the panels and calls CanvasManager.Reference.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DictionaryShift : MonoBehaviour {

    [Tooltip("The text that will show all Beanish terms the player has seen.")]
    public TextMeshProUGUI TermsText;
    [Tooltip("The text that will show all definitions for Beanish terms that Bean knows")]
    public TextMeshProUGUI DefinitionsText;

    [Header("Panels to Move")]
    public RectTransform TopPanel;
    public RectTransform BottomPanel;

    [Header("Buttons to Swap")]
    public GameObject OpenDictButton;
    public GameObject CloseDictButton;

    [Header("Open Dictionary Positions")]
    public float ShuffledAnchorMinX;
    public float ShuffledAnchorMaxX;
    public float ShuffledPivotX;

    [Header("Normal Positions")]
    public float NormalAnchorMinX;
    public float NormalAnchorMaxX;
    public float NormalPivotX;

    private void OnEnable() {
        TopPanel.anchorMin = new Vector2(ShuffledAnchorMinX, TopPanel.anchorMin.y);
        TopPanel.anchorMax = new Vector2(ShuffledAnchorMaxX, TopPanel.anchorMax.y);
        TopPanel.pivot = new Vector2(ShuffledPivotX, TopPanel.pivot.y);
        BottomPanel.anchorMin = new Vector2(ShuffledAnchorMinX, BottomPanel.anchorMin.y);
        BottomPanel.anchorMax = new Vector2(ShuffledAnchorMaxX, BottomPanel.anchorMax.y);
        BottomPanel.pivot = new Vector2(ShuffledPivotX, BottomPanel.pivot.y);
        // The notifier's anchors sit at x 0.66 while the dictionary is open and at 0.83 when it is
        // closed, with the same offset and y in both cases.
        CanvasManager.Reference.TranslationNotifier.ChangeVisiblePosition(new Vector3(0, -15, 0), new Vector2(.66f, .35f), new Vector2(.66f, .35f));
        OpenDictButton.SetActive(false);
        CloseDictButton.SetActive(true);
        // Both strings are rebuilt on every enable, so terms learned since the last opening
        // appear.
        TermsText.text = TranslationDictionary.Reference.GetSortedTermString(true);
        DefinitionsText.text = TranslationDictionary.Reference.GetSortedTermDefinitionString(true);
    }

    private void OnDisable() {
        TopPanel.anchorMin = new Vector2(NormalAnchorMinX, TopPanel.anchorMin.y);
        TopPanel.anchorMax = new Vector2(NormalAnchorMaxX, TopPanel.anchorMax.y);
        TopPanel.pivot = new Vector2(NormalPivotX, TopPanel.pivot.y);
        BottomPanel.anchorMin = new Vector2(NormalAnchorMinX, BottomPanel.anchorMin.y);
        BottomPanel.anchorMax = new Vector2(NormalAnchorMaxX, BottomPanel.anchorMax.y);
        BottomPanel.pivot = new Vector2(NormalPivotX, BottomPanel.pivot.y);
        CanvasManager.Reference.TranslationNotifier.ChangeVisiblePosition(new Vector3(0, -15, 0), new Vector2(.83f, .35f), new Vector2(.83f, .35f));
        OpenDictButton.SetActive(true);
        CloseDictButton.SetActive(false);
    }

}
