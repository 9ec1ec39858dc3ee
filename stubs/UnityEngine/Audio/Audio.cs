// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener, UnityEngine.Audio mixer): no sound output, the settings are kept.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
    // Placeholder clips have no samples, so their length is 0.
    public class AudioClip : Object {
        AudioClip() { }
        public float length => 0f;
    }

    // Play starts the clip, as enabling does when playOnAwake is set: a looped source plays until Stop; a
    // clip without samples ends after the frame it started in. PlayOneShot does not touch clip or
    // isPlaying; the last one-shot is kept.
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public bool loop, playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;
        [System.NonSerialized] public AudioClip lastOneShot;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] int startFrame;

        void OnEnable() { if (playOnAwake) Play(); }
        public bool isPlaying => playing && clip != null && (loop || Time.frameCount <= startFrame);
        public void Play() { playing = true; startFrame = Time.frameCount; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }

    public class AudioListener : Behaviour {
        static AudioListener() { StandIn.Engine.OnReset += () => volume = 1f; }
        public static float volume = 1f;
    }
}

namespace UnityEngine.Audio {
    // Exposed parameters are kept by name; groups are made on first request and named as asked.
    public class AudioMixer : Object {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();
        AudioMixer() { }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) {
            if (!groups.TryGetValue(subPath, out var g)) groups[subPath] = g = new AudioMixerGroup(this, subPath);
            return new[] { g };
        }
    }

    public class AudioMixerGroup : Object {
        internal AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; }
    }
}
