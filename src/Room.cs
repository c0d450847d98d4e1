using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The parent room, which handles much of the basic logic of how entering a room works.
/// </summary>
[System.Serializable]
public class Room : MonoBehaviour
{
    [Tooltip("The ambient audio we should transition to when entering this room. No clip represents silence.")]
    public AudioClip AmbientAudio;
    [Tooltip("The time, in seconds, that it should take to transition to this room's ambient audio.")]
    public float AmbientAudioTransitionTime = 1f;

    [TextArea]
    public string GeneralDescription;

    // First thing we see appended in the choices
    public List<BaseOption> StartingOptions;

    // This is the "landing" function. It should be triggered when movement options are triggered, but then we also need a parent/child structure
    // that allows us to record the movements back and forth, which should always make this an ancestor room.
    public virtual void EnterRoom()
    {
        // The current room must be set before the starting options are appended below.
        CanvasManager.Reference.UpdateCurrentRoom(this);
        //appendechoice requires current room to be set
        CanvasManager.Reference.ClearMainText();
        if(!string.IsNullOrEmpty(GeneralDescription))
        {
            CanvasManager.Reference.AppendToMainText(GeneralDescription);
        }

        // now check if we need to switch music
        if(AudioManager.Reference.CurrentAmbientAudioClip != AmbientAudio)
        {
            AudioManager.Reference.SwitchAmbientTracks(AmbientAudio, AmbientAudioTransitionTime);
        }

        CanvasManager.Reference.ClearChoices();
        foreach (BaseOption startingOption in StartingOptions)
        {
            CanvasManager.Reference.AppendChoice(startingOption);
        }
    }

    // This helper function centralizes the logic for what should go off when we bring the player back to the beginning.
    // This is meant to be inherited by children classes that transition to partially completed rooms.
    public void GoBackToRoomStart()
    {
        // Unlike EnterRoom, this does not clear the main text or set the room, so the description
        // is appended after whatever is already shown.
        if(!string.IsNullOrEmpty(GeneralDescription))
        {
            CanvasManager.Reference.AppendToMainText(GeneralDescription);
        }

        CanvasManager.Reference.ClearChoices();
        foreach(BaseOption startingOption in StartingOptions)
        {
            CanvasManager.Reference.AppendChoice(startingOption);
        }
    }
}
