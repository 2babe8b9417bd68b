// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip, UnityEngine.Audio.AudioMixer, AudioMixerGroup):
// plain, written from the game's calls; no engine code. It keeps state and sounds nothing.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A clip is only its length: samples per channel at a frequency.</summary>
    public class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0) throw new System.ArgumentException("lengthSamples must not be negative");
            if (channels < 1) throw new System.ArgumentException("channels must be at least 1");
            if (frequency < 1) throw new System.ArgumentException("frequency must be at least 1");
            var clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }

    /// <summary>Plays silently: it is playing from Play until Stop, Pause, its object being switched off, or
    /// (unless it loops) until its clip's length of game time has passed.</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        float vol = 1f;

        public AudioClip clip { get; set; }

        /// <summary>0 to 1.</summary>
        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }

        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        bool Active
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Starts the clip from its beginning. Without a clip, or on a disabled source, nothing plays.</summary>
        public void Play()
        {
            if (clip == null || !Active)
            {
                playing = false;
                return;
            }
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (clip == null || !Active || (!loop && Time.time - startTime >= clip.length))
                    playing = false;
                return playing;
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values of its parameters.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            if (name == null) return false;
            parameters[name] = value;
            return true;
        }

        /// <summary>False (and 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            if (name != null && parameters.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer mixer)
        {
            audioMixer = mixer;
        }

        public AudioMixer audioMixer { get; private set; }
    }
}
