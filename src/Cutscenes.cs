/*
 * Plays cutscenes as coroutines that step through a list of TextSequence parts. Each part is
 * started, and the coroutine then waits frame by frame until ContinueSequence is called, for
 * instance by a ContinueOption, before moving on. The one instance registers itself as Reference
 * in Awake and destroys the GameObject of any later duplicate. The named Play methods each run one
 * inspector-assigned list, while PlaySequence runs a list supplied by the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cutscenes : MonoBehaviour {
    public AudioClip HappyMusic;
    public AudioClip ScaryMusic;
    public AudioClip AmbientMall;

    public List<TextSequence> OpeningSequenceParts;
    public List<TextSequence> MallEntranceSequenceParts;
    public List<TextSequence> LostSequenceParts;
    public List<TextSequence> AlienMountainSequence;
    public List<TextSequence> FinaleSequence;

    /// <summary>
    /// Shared by all running sequences. It is reset before each part starts, so a continue that
    /// arrived earlier does not skip the new part.
    /// </summary>
    private bool continueSequence;

    // +-----------------------+
    // | Singleton Boilerplate |
    // +-----------------------+
    internal static Cutscenes Reference;

    private void Awake() {
        if (!Reference) {
            Reference = this;
        }
        else if (Reference != this) {
            Debug.LogError("There can only be one Cutscenes in the scene. One is being destroyed.");
            Destroy(gameObject);
        }

        continueSequence = false;
    }

    public void PlayOpeningSequence() {
        StartCoroutine(PlayingSequence(OpeningSequenceParts));
    }

    public void PlayMallEntranceSequence() {
        StartCoroutine(PlayingSequence(MallEntranceSequenceParts));
    }

    public void PlayLostSequence() {
        StartCoroutine(PlayingSequence(LostSequenceParts));
    }

    public void PlayAlienMountainSequence() {
        StartCoroutine(PlayingSequence(AlienMountainSequence));
    }

    public void PlayFinaleSequence() {
        StartCoroutine(PlayingSequence(FinaleSequence));
    }

    /// <summary>
    /// Plays a sequence given a list of TextSequences that make up the cutscene.
    /// </summary>
    public void PlaySequence(List<TextSequence> sequenceParts) {
        StartCoroutine(PlayingSequence(sequenceParts));
    }

    private IEnumerator PlayingSequence(List<TextSequence> sequenceParts) {
        // The first part starts one frame after the Play call; an empty list ends the coroutine
        // after that frame.
        yield return null;
        foreach (TextSequence sequence in sequenceParts) {
            continueSequence = false;
            sequence.StartSequence();

            while (!continueSequence) {
                yield return null;
            }
        }
    }

    public void ContinueSequence() {
        continueSequence = true;
        CanvasManager.Reference.ClearChoices();
    }
}
