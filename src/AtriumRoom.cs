/// <summary>
/// Triggers the finale when the room is entered and either no entry in MoveOption's SubOptions is
/// non-null (an empty list counts) or FinishEuro, FinishFood and FinishSpace have all been called.
/// It then clears the main text, room description and choices before starting the Cutscenes finale
/// sequence.
/// </summary>
public class AtriumRoom : Room {
 
    public ParentOption MoveOption;
    private bool foodDone;
    private bool euroDone;
    private bool spaceDone;

    private void Awake() {
        foodDone = false;
        euroDone = false;
        spaceDone = false;
    }

	public override void EnterRoom()
	{
        base.EnterRoom();
        bool finaleCheck = true;

        foreach (BaseOption op in MoveOption.SubOptions) {
            if(op != null) {
                finaleCheck = false;
            }
        }

        if (finaleCheck || (spaceDone && euroDone && foodDone)) {
            CanvasManager.Reference.ClearMainText();
            CanvasManager.Reference.ClearRoomDescription();
            CanvasManager.Reference.ClearChoices();
            Cutscenes.Reference.PlayFinaleSequence();
        }
	}

    public void FinishEuro() {
        euroDone = true;
    }

    public void FinishFood() {
        foodDone = true;
    }

    public void FinishSpace() {
        spaceDone = true;
    }
}
