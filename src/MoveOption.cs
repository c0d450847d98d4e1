/// <summary>
/// A choice that calls EnterRoom on the room assigned as NextRoom.
/// </summary>
public class MoveOption : BaseOption {
    public Room NextRoom;

    public override void SelectOption() {
        NextRoom.EnterRoom();
    }
}
