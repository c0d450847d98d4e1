/// <summary>
/// A choice that lets a running cutscene advance to its next part.
/// </summary>
public class ContinueOption : BaseOption {
    public override void SelectOption() {
        Cutscenes.Reference.ContinueSequence();
    }
}
