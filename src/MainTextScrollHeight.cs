/*
 * Every Update and LateUpdate, in edit mode as well, sets this RectTransform's top offset to minus
 * the description text's height, so the area starts below the description. For example, a
 * description 120 units tall gives an offsetMax.y of -120.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class MainTextScrollHeight : MonoBehaviour {

    private RectTransform _myRectTransform;
    private RectTransform myRectTransform {
        get {
            if (!_myRectTransform) {
                _myRectTransform = GetComponent<RectTransform>();
            }
            return _myRectTransform;
        }
    }

    // Update is called once per frame
    void Update() {
        myRectTransform.offsetMax = new Vector2(myRectTransform.offsetMax.x, -CanvasManager.Reference.GeneralDescription.rectTransform.sizeDelta.y);
    }

    private void LateUpdate() {
        myRectTransform.offsetMax = new Vector2(myRectTransform.offsetMax.x, -CanvasManager.Reference.GeneralDescription.rectTransform.sizeDelta.y);
    }
}
