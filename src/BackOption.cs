public class BackOption : BaseOption {

    /// internal since it will be assigned at run-time
    internal ParentOption parentOption;

    public override void SelectOption() {
        CanvasManager.Reference.ClearChoices();
        // Restores the choices that the parent captured before it opened. Null entries are
        // skipped.
        foreach (BaseOption op in parentOption.previousOptions) {
            if (op != null) {
                CanvasManager.Reference.AppendChoice(op);
            }
        }
    }
}
