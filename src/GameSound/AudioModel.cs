/*
 * Stores one sound's playback settings as an asset. SoundSource copies them onto an AudioSource,
 * and the two events carry a model either alone or with a duration.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace GameSound
{
    [CreateAssetMenu(fileName = "SoundModel", menuName = "LessonOfNumber/Sound", order = 1)]
    public class AudioModel : ScriptableObject
    {
        public AudioClip clip;
        public AudioMixerGroup output;
        public bool isLoop;
        [Range(0, 1)] public float volume = 1f;
        public float fadeDuration = 0.1f;
        /// <summary>
        /// When false, SoundSource sets ignoreListenerPause so the sound keeps playing while the
        /// listener is paused.
        /// </summary>
        public bool pausable = true;
    }

    [Serializable]
    public class DoSoundEvent : UnityEvent<AudioModel>
    {
    }
    
    [Serializable]
    public class DoSoundInTimeEvent : UnityEvent<AudioModel, float>
    {
    }
}
