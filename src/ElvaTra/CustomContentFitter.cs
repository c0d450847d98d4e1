/*
 * Resizes its own RectTransform each frame, in edit mode as well as play mode, to follow either
 * another RectTransform's sizeDelta or the preferred size of a TextMeshProUGUI on the same
 * GameObject, per axis as the four flags select. Update and LateUpdate run the same conflict
 * check. Update prefers the transform over the text, while LateUpdate applies both, so text-driven
 * sizes are refreshed again after every Update of that frame.
 */
using UnityEngine;
using TMPro;

namespace ElvaTra
{
    /// <summary>
    /// This class allows you to drive the size of one RectTransform (usually using TMPro text) off of another RectTransform 
    /// (or off the preferred size of some text.)
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public class CustomContentFitter : MonoBehaviour
    {
        [Tooltip("If true, as the text gets wider, so will this RectTransform")]
        public bool matchTextWidth = false;
        [Tooltip("If true, as the text gets higher (moves to new lines), so will this RectTransform")]
        public bool matchTextHeight = false;
        [Tooltip("If true, will match the width of the specified RectTransform")]
        public bool matchTransformWidth;
        [Tooltip("If true, will match the height of the specified RectTransform")]
        public bool matchTransformHeight = false;

        [Tooltip("The RectTransform to match")]
        public RectTransform rectTransformToMatch;

        /// <summary>
        /// Looked up on this GameObject in Awake; when there is none, the text path is skipped.
        /// </summary>
        private TextMeshProUGUI drivingText;
        private RectTransform myRectTransform;

        private void Awake() {
            drivingText = GetComponent<TextMeshProUGUI>();
            myRectTransform = GetComponent<RectTransform>();
        }

        private void Update() {
            // An axis driven by both text and transform is refused, and nothing is resized that
            // frame, so each axis has at most one source.
            if ((matchTextHeight && matchTransformHeight) || (matchTextWidth && matchTransformWidth)) {
                Debug.LogError("You can't drive the size of a rect transform in the same dimension with text and a RectTransform");
                return;
            }

            // When a transform to match is set, text sizing waits for LateUpdate.
            if (rectTransformToMatch != null) {
                UpdateWithRectTransform();
            }
            else if (drivingText != null) {
                UpdateWithText();
            }
        }

        private void LateUpdate() {
            if ((matchTextHeight && matchTransformHeight) || (matchTextWidth && matchTransformWidth)) {
                Debug.LogError("You can't drive the size of a rect transform in the same dimension with text and a RectTransform");
                return;
            }

            if (rectTransformToMatch != null) {
                UpdateWithRectTransform();
            }

            if (drivingText != null) {
                UpdateWithText();
            }
        }

        private void UpdateWithText() {
            // Resizes only when TextMeshPro reports a property change or a selected axis's
            // sizeDelta differs from the preferred size, so unchanged text causes no resize.
            if (drivingText.havePropertiesChanged
                || ((matchTextWidth && myRectTransform.sizeDelta.x != drivingText.preferredWidth)
                || (matchTextHeight && myRectTransform.sizeDelta.y != drivingText.preferredHeight))) {

                if (matchTextWidth) {
                    myRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, drivingText.preferredWidth);
                }

                if (matchTextHeight) {
                    myRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, drivingText.preferredHeight);
                }
            }
        }

        private void UpdateWithRectTransform() {
            // Copies the other transform's sizeDelta as this one's size along each selected axis,
            // only when that axis differs.
            if ((matchTransformWidth && myRectTransform.sizeDelta.x != rectTransformToMatch.sizeDelta.x)
                || (matchTransformHeight && myRectTransform.sizeDelta.y != rectTransformToMatch.sizeDelta.y)) {

                if (matchTransformWidth) {
                    myRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransformToMatch.sizeDelta.x);
                }

                if (matchTransformHeight) {
                    myRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransformToMatch.sizeDelta.y);
                }
            }
        }
    }
}
