// Stand-in for Unity's audio: AudioSource, AudioClip, and the mixer with its named float
// parameters. No sound is made: a source prints "sound: play <clip>" and "sound: stop <clip>" and
// counts as playing until the clip's length has passed, or for good when it loops. Not Unity's code.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float _length;

        /// <summary>A blank placeholder clip of that length in seconds, made by the host.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            _length = length;
        }

        public float length => _length;
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        public float volume = 1;
        public bool loop;
        public bool ignoreListenerPause;
        public AudioMixerGroup outputAudioMixerGroup;
        private double _endTime;

        public bool isPlaying { get; private set; }

        /// <summary>A new clip stops the one that is playing.</summary>
        public AudioClip clip
        {
            get => m_Clip;
            set
            {
                if (value != m_Clip)
                    Stop();
                m_Clip = value;
            }
        }

        public void Play()
        {
            Stop();
            if (m_Clip == null)
                return;
            isPlaying = true;
            _endTime = Engine.time + m_Clip.length;
            Engine.Output.WriteLine("sound: play " + m_Clip.name);
        }

        public void Stop()
        {
            if (!isPlaying)
                return;
            isPlaying = false;
            Engine.Output.WriteLine("sound: stop " + m_Clip.name);
        }

        private void Update()
        {
            if (isPlaying && !loop && Engine.time >= _endTime - 1e-6)
                Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }

    public sealed class AudioMixerGroup : Object
    {
        private readonly AudioMixer _audioMixer;

        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            _audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer => _audioMixer;
    }
}
