// Plain stand-in of the Unity engine's audio classes, so that the scripts in src/ run here. No sound is played.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    /// <summary>A blank placeholder with a name.</summary>
    public class AudioClip : Object {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Component {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The host's side: each clip handed to PlayOneShot, in order.</summary>
        public List<AudioClip> OneShots { get; } = new List<AudioClip>();

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
    }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>The host's side: a mixer exposing these parameters, each at 0 dB.</summary>
        public AudioMixer(params string[] exposedParameters) {
            foreach (string p in exposedParameters) exposed[p] = 0f;
        }

        /// <summary>False for a name the mixer doesn't expose, leaving value as it was.</summary>
        public bool GetFloat(string name, out float value) {
            Unsafe.SkipInit(out value);
            if (!exposed.TryGetValue(name, out float found)) return false;
            value = found;
            return true;
        }

        public bool SetFloat(string name, float value) {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }
    }
}
