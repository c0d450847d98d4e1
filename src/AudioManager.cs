/*
 * Plays music and ambient tracks by cross-fading between pooled AudioSources, plays sound effects
 * round-robin over a pool, and links UI sliders to exposed AudioMixer parameters. The single
 * instance registers itself as Reference in Awake and hooks each slider's onValueChanged there.
 * Start then pushes the mixer's current levels into the sliders. Fades are carried out by the
 * AudioSourceExtensions methods, which run their coroutines on Reference, so this component must
 * be alive before any track switch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {
    [Header("Audio Playback Objects")]
    [Tooltip("A list of audio sources to be used for playing music tracks. We use a list of audio sources to support dynamic "
        + "cross-fading between multiple tracks. There should be two or three here.")]
    public List<AudioSource> MusicAudioSources;
    /// <summary>
    /// Index of the source now playing music. SwitchMusicTracks fades this one out and then
    /// advances it, so the first switch fades in source 1, or source 0 again when the list has a
    /// single entry.
    /// </summary>
    private int currentMusicSourceIndex;

    [Tooltip("A list of audio sources to be used for playing ambient tracks. We use a list of audio sources to support dynamic "
        + "cross-fading between multiple tracks. There should be two or three here.")]
    public List<AudioSource> AmbientAudioSources;
    private int currentAmbientSourceIndex;

    [Tooltip("A list of audio sources to be used for playing sfx. We use a list of audio sources to support multiple sfx playing to "
        + "completion. There should be two or three here.")]
    public List<AudioSource> SFXAudioSources;
    /// <summary>
    /// Advanced before each play, so with three sources successive effects go to indices 1, 2, 0, 1
    /// and so on.
    /// </summary>
    private int currentSFXSourceIndex;

    [Header("Volume Control")]
    [Tooltip("The audio mixer that all audio is ultimately routed through.")]
    public AudioMixer MainMixer;

    [Tooltip("All of the sliders that control master volume (possible since we only have one scene)")]
    public List<Slider> MasterVolumeSliders;
    [Tooltip("All of the sliders that control music volume (possible since we only have one scene)")]
    public List<Slider> MusicVolumeSliders;
    [Tooltip("All of the sliders that control ambient volume (possible since we only have one scene)")]
    public List<Slider> AmbientVolumeSliders;
    [Tooltip("All of the sliders that control sfx volume (possible since we only have one scene)")]
    public List<Slider> SFXVolumeSliders;

    // +----------+
    // | Tracks!! |
    // +----------+
    [Header("Music Tracks")]
    public AudioClip HappyMusic;
    public AudioClip ScaryMusic;

    // Custom getter. Returns the clip being played by the active AudioSource
    public AudioClip CurrentMusicAudioClip { get { return MusicAudioSources[currentMusicSourceIndex].clip; } }
    /// <summary>
    /// Like the music getter, this reads whichever ambient source the index points at, even while
    /// its fade-in is still running.
    /// </summary>
    public AudioClip CurrentAmbientAudioClip { get { return AmbientAudioSources[currentAmbientSourceIndex].clip; } }

    // +-----------------------+
    // | Singleton Boilerplate |
    // +-----------------------+
    private static AudioManager _reference;
    /// <summary>
    /// Logs an error but still returns null when no instance has registered yet, so callers that
    /// run before Awake get null.
    /// </summary>
    public static AudioManager Reference
    {
        get
        {
            if (!_reference)
            {
                Debug.LogError("The AudioManager is either not present in the scene, or has not been initialized yet. Returning null.");
            }
            return _reference;
        }
        // The first instance assigned wins; a different one assigned later has its whole
        // GameObject destroyed, so only one manager survives.
        private set
        {
            if (!_reference)
            {
                _reference = value;
            }
            else if (_reference != value)
            {
                Debug.LogError("There was a second AudioManager in the scene. It has been destroyed.");
                Destroy(value.gameObject);
            }
        }
    }

    // +-----------------------+
    // | Engine Event Handlers |
    // +-----------------------+
    private void Awake() {
        Reference = this;

        // All sliders in a group share one handler, which copies the new value to the other
        // sliders of that group so they stay in step.
        foreach (Slider s in MasterVolumeSliders) {
            s.onValueChanged.AddListener(MasterVolumeChanged);
        }
        foreach (Slider s in MusicVolumeSliders) {
            s.onValueChanged.AddListener(MusicVolumeChanged);
        }
        foreach (Slider s in AmbientVolumeSliders) {
            s.onValueChanged.AddListener(AmbientVolumeChanged);
        }
        foreach (Slider s in SFXVolumeSliders) {
            s.onValueChanged.AddListener(SFXVolumeChanged);
        }
    }

    private void Start() {
        // Start runs after every Awake. Because a Unity Slider raises onValueChanged when its
        // value is set to something new, the listeners hooked in Awake also fire here and write
        // the level back to the mixer through ChangeVolume.
        SetVolumeSlidersFromMixer();
    }

    // +--------------------+
    // | Playback Functions |
    // +--------------------+
    public void SwitchAmbientTracks(AudioClip newClip, float fadeTime = 1f) {
        AudioSource oldSource = AmbientAudioSources[currentAmbientSourceIndex];
        // Wraps around the pool, so with two sources the active index alternates 0, 1, 0. The old
        // and new sources differ only when the pool holds more than one.
        currentAmbientSourceIndex = (currentAmbientSourceIndex + 1) % AmbientAudioSources.Count;
        AudioSource newSource = AmbientAudioSources[currentAmbientSourceIndex];

        SwitchTrack(newClip, oldSource, newSource, fadeTime);
    }

    public void SwitchMusicTracks(AudioClip newClip) {
        SwitchMusicTracks(newClip, 1f);
    }

    /// <summary>
    /// With a single-source pool, old and new are the same source, so the fade-in started by
    /// SwitchTrack replaces the fade-out coroutine and the track restarts and fades in.
    /// </summary>
    public void SwitchMusicTracks(AudioClip newClip, float fadeTime) {
        AudioSource oldSource = MusicAudioSources[currentMusicSourceIndex];
        currentMusicSourceIndex = (currentMusicSourceIndex + 1) % MusicAudioSources.Count;
        AudioSource newSource = MusicAudioSources[currentMusicSourceIndex];

        SwitchTrack(newClip, oldSource, newSource, fadeTime);
    }

    private void SwitchTrack(AudioClip newClip, AudioSource oldSource, AudioSource newSource, float fadeTime) {
        // Both fades use the same fadeTime, so the two tracks cross-fade. The clip is assigned
        // before the fade-in because that fade calls Play on the source.
        oldSource.StartFadeOut(fadeTime);
        newSource.clip = newClip;
        newSource.StartFadeIn(fadeTime);
    }

    public void PlaySFX(AudioClip clipToPlay) {
        currentSFXSourceIndex = (currentSFXSourceIndex + 1) % SFXAudioSources.Count;
        SFXAudioSources[currentSFXSourceIndex].PlayOneShot(clipToPlay);
    }

    public void StopMusic() {
        // Fades the current track out while the next source in the pool gets a null clip, so its
        // fade-in has nothing to play.
        SwitchMusicTracks(null);
    }

    public void SwitchToCreepyMusic() {
        // A 5 second cross-fade into ScaryMusic instead of the 1 second default.
        SwitchMusicTracks(ScaryMusic, 5f);
    }

    // +---------------------+
    // | Volume Control Code |
    // +---------------------+
    /// <summary>
    /// Slider values from 0 to 1 control the volume from -40dB to 0dB (amplitude ratio 0 - 1).
    /// Slider values from 1 to 1.5 control the volume from 0dB to 20dB (amplitude ratio 1 - 10).
    /// </summary>
    private void SetVolumeSlidersFromMixer() {
        // Each of the four blocks below reads one mixer parameter in dB and converts it back to
        // slider units, the inverse of ChangeVolume. For example, -20 dB gives (-20 + 40) / 40 =
        // 0.5, 10 dB gives Lerp(1, 1.5, 0.5) = 1.25, and anything below -40 dB, such as
        // ChangeVolume's -80 dB mute, gives 0.
        float value = 0f;

        MainMixer.GetFloat("MasterVolume", out value);

        foreach (Slider s in MasterVolumeSliders) {
            if (value < -40f) {
                s.value = 0f;
            }
            else if (value <= 0f) {
                s.value = Mathf.Lerp(0f, 1f, (value + 40f) / 40f);
            }
            else {
                // Mathf.Lerp clamps its t to 0..1, so levels above 20 dB still map to the slider
                // maximum of 1.5.
                s.value = Mathf.Lerp(1f, 1.5f, value / 20f);
            }
        }

        MainMixer.GetFloat("MusicVolume", out value);

        foreach (Slider s in MusicVolumeSliders) {
            if (value < -40f) {
                s.value = 0f;
            }
            else if (value <= 0f) {
                s.value = Mathf.Lerp(0f, 1f, (value + 40f) / 40f);
            }
            else {
                s.value = Mathf.Lerp(1f, 1.5f, value / 20f);
            }
        }

        MainMixer.GetFloat("AmbientVolume", out value);

        foreach (Slider s in AmbientVolumeSliders) {
            if (value < -40f) {
                s.value = 0f;
            }
            else if (value <= 0f) {
                s.value = Mathf.Lerp(0f, 1f, (value + 40f) / 40f);
            }
            else {
                s.value = Mathf.Lerp(1f, 1.5f, value / 20f);
            }
        }

        MainMixer.GetFloat("SFXVolume", out value);

        foreach (Slider s in SFXVolumeSliders) {
            if (value < -40f) {
                s.value = 0f;
            }
            else if (value <= 0f) {
                s.value = Mathf.Lerp(0f, 1f, (value + 40f) / 40f);
            }
            else {
                s.value = Mathf.Lerp(1f, 1.5f, value / 20f);
            }
        }
    }

    private void MasterVolumeChanged(float newVolume) {
        // Clamped to the slider range before being copied to the sibling sliders. A Slider only
        // raises onValueChanged when its value actually changes, so each sibling re-enters this
        // handler at most once with the same value, and the chain ends.
        newVolume = Mathf.Clamp(newVolume, 0f, 1.5f);

        foreach (Slider s in MasterVolumeSliders) {
            s.value = newVolume;
        }
        ChangeVolume("MasterVolume", newVolume);
    }

    private void MusicVolumeChanged(float newVolume) {
        newVolume = Mathf.Clamp(newVolume, 0f, 1.5f);

        foreach (Slider s in MusicVolumeSliders) {
            s.value = newVolume;
        }
        ChangeVolume("MusicVolume", newVolume);
    }

    private void AmbientVolumeChanged(float newVolume) {
        newVolume = Mathf.Clamp(newVolume, 0f, 1.5f);

        foreach (Slider s in AmbientVolumeSliders) {
            s.value = newVolume;
        }
        ChangeVolume("AmbientVolume", newVolume);
    }

    private void SFXVolumeChanged(float newVolume) {
        newVolume = Mathf.Clamp(newVolume, 0f, 1.5f);

        foreach (Slider s in SFXVolumeSliders) {
            s.value = newVolume;
        }
        ChangeVolume("SFXVolume", newVolume);
    }

    private void ChangeVolume(string paramName, float newVolume) {
        // Positions under 0.05 mute the group at -80 dB rather than the -38 dB the linear mapping
        // would give at 0.05.
        if (newVolume < 0.05f) {
            MainMixer.SetFloat(paramName, -80f);
        }
        else if (newVolume <= 1f) {
            // For example, a slider at 0.5 sets -20 dB, and 1 sets 0 dB.
            MainMixer.SetFloat(paramName, Mathf.Lerp(-40f, 0f, newVolume));
        }
        else {
            // The 1 to 1.5 band is rescaled to 0..1 and spread over 0 to 20 dB: a slider at 1.25
            // gives 0.25 / 0.5 = 0.5, so 10 dB.
            MainMixer.SetFloat(paramName, Mathf.Lerp(0f, 20f, (newVolume - 1f) / 0.5f));
        }
    }
}
