using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Used for when someone says something and Bean responds. Not quite looking but not quite like a choice either.
/// </summary>
public class DialogueResponseOption : BaseOption {
    public enum ResponseType { Spoken, Action };

    public ResponseType TypeOfResponse;
    public string ResponseOverride;
    public UnityEvent PostResponseEvents;

    public override void SelectOption() {
        // Falls back to OptionText when the override is null or empty.
        string responseToUse = string.IsNullOrEmpty(ResponseOverride) ? OptionText : ResponseOverride;
        switch (TypeOfResponse) {
            case ResponseType.Spoken: {
                CanvasManager.Reference.AppendToMainText(string.Format("Bean: {0}", responseToUse));
                break;
            }
            case ResponseType.Action: {
                CanvasManager.Reference.AppendToMainText(string.Format("<i>{0}</i>", responseToUse));
                break;
            }
        }

        // Runs after the response text has been appended.
        PostResponseEvents.Invoke();
    }
}
