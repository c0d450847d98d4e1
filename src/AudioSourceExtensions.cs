/*
 * Fades an AudioSource's volume between 0 and 1 with a coroutine hosted on AudioManager.Reference,
 * keeping at most one running fade per source. Starting either fade stops that source's previous
 * fade, so a fade-in issued mid fade-out takes over instead of both writing the volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AudioSourceExtensions {

    private static Dictionary<AudioSource, Coroutine> _activeCoroutines;
    private static Dictionary<AudioSource, Coroutine> ActiveCoroutines {
        get {
            if (_activeCoroutines == null) {
                _activeCoroutines = new Dictionary<AudioSource, Coroutine>();
            }
            return _activeCoroutines;
        }
    }

    public static void StartFadeOut(this AudioSource audioSource, float fadeTime) {
        if (ActiveCoroutines.ContainsKey(audioSource)) {
            AudioManager.Reference.StopCoroutine(ActiveCoroutines[audioSource]);
        }

        ActiveCoroutines[audioSource] = AudioManager.Reference.StartCoroutine(FadeAudio(audioSource, fadeTime, true));
    }

    public static void StartFadeIn(this AudioSource audioSource, float fadeTime) {
        if (ActiveCoroutines.ContainsKey(audioSource)) {
            AudioManager.Reference.StopCoroutine(ActiveCoroutines[audioSource]);
        }

        ActiveCoroutines[audioSource] = AudioManager.Reference.StartCoroutine(FadeAudio(audioSource, fadeTime, false));
    }

    private static IEnumerator FadeAudio(AudioSource audioSource, float fadeTime, bool fadingOut) {
        float startVolume = fadingOut ? 1f : 0f;
        float targetVolume = fadingOut ? 0f : 1f;

        float tracker = 0f;

        // Volume jumps to the start level at once, so an interrupted fade restarts from full or
        // silent rather than from its current level.
        audioSource.volume = startVolume;

        if (!fadingOut) {
            audioSource.Play();
        }

        // Mathf.Lerp clamps t, so the step that passes fadeTime lands exactly on the target. With
        // fadeTime 0 the loop runs once, and the infinite ratio clamps to the target.
        while (tracker <= fadeTime) {
            yield return null;

            tracker += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(startVolume, targetVolume, tracker / fadeTime);
        }

        // Once fade in is complete, we do NOT want to call Stop -
        // that would stop the entire track too! Instead, just stop fadeIns.
        if (fadingOut) {
            audioSource.Stop();
        }
    }

}
