/*
 * A choice that invokes the UnityEvent assigned to MyEvent when selected.
 */
using UnityEngine.Events;

public class UnityEventOption : BaseOption {
    public UnityEvent MyEvent;

    public override void SelectOption() {
        MyEvent.Invoke();
    }
}
