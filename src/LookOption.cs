/*
 * A choice that appends its description to the main text, then invokes its optional SpecialEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class LookOption : BaseOption {
    [TextArea]
    public string LookDescription;
    public UnityEvent SpecialEvent;

    public override void SelectOption() {
        CanvasManager.Reference.AppendToMainText(LookDescription);
        SpecialEvent?.Invoke();
    }
}
