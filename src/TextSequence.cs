using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextSequence : MonoBehaviour
{
    [System.Serializable]
    public class SequenceItem
    {
        public float DelayAdjustment = 0;
        public AudioClip Audio;
        [TextArea]
        public string Text;

        public SequenceItem(float delayAdjustment, AudioClip audio, string text)
        {
            DelayAdjustment = delayAdjustment;
            Audio = audio;
            Text = text;
        }
    }

    public List<SequenceItem> TheSequence;

    // separate from the main text sequence, this is meant to add choices that are to follow the message
    public List<BaseOption> FollowupOptions;

    public const float DelayPerChar = 0.03f;
    public void StartSequence()
    {
        // The old choices are cleared now, but FollowupOptions appear only after every line has
        // been shown.
        CanvasManager.Reference.ClearChoices();
        StartCoroutine(TextSequencing());
    }

    IEnumerator TextSequencing()
    {
        if(TheSequence != null)
        {
            for(int i = 0; i < TheSequence.Count; i++)
            {
                // Figurue out time to delay and play based on the length of content in the string
                float baseDelay = 0;
                if(i > 0)
                {
                    // The wait before a line is set by the previous line's length. For example,
                    // 100 characters × 0.03 gives 3 s, and the clamp raises a short line's wait to
                    // at least the fade-in time. The first line waits only its DelayAdjustment.
                    baseDelay = DelayPerChar * TheSequence[i-1].Text.Length;
                    baseDelay = Mathf.Clamp(baseDelay, CanvasManager.Reference.TextFadeInTime, Mathf.Infinity);
                }
                // A negative adjustment can cancel the base delay. If totalTime is zero or less,
                // the line shows at once.
                float totalTime = TheSequence[i].DelayAdjustment + baseDelay;
                float timer = 0;
                while(timer < totalTime)
                {
                    // A right click or Space skips only the current wait. Later lines still wait
                    // their own time.
                    if(Input.GetKeyDown(KeyCode.Mouse1) || Input.GetKeyDown(KeyCode.Space))
                    {
                        // forward press, stop waiting!
                        break;
                    }
                    // yield before checking condition, to ensure we allowt he setup to trigger
                    yield return null;
                    timer += Time.deltaTime;
                }

                AudioManager.Reference.PlaySFX(TheSequence[i].Audio);
                CanvasManager.Reference.AppendToMainText(TheSequence[i].Text);
                // This yield moves to a new frame before the next line's check, so one key press
                // cannot skip two waits.
                yield return null;
            }
        }

        if(FollowupOptions != null)
        {
            // Entries nulled by room scripts are still passed to AppendChoice one by one, in list
            // order.
            foreach (BaseOption option in FollowupOptions)
            {
                CanvasManager.Reference.AppendChoice(option);
            }
        }
    }

}
