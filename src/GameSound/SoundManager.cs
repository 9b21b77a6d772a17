/*
 * Plays sounds through a pool of SoundSource objects made from a prefab and parented under this
 * object. A source's index in _sources is its handle. When a source finishes, it reports that
 * index back through Clear, which marks it free for reuse. Looping sounds return their index so
 * callers can stop them later, and one looping track is tracked as music. The mixer's master
 * volume parameter mutes and unmutes everything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace GameSound
{
    public class SoundManager : MonoBehaviour
    {
        [SerializeField] 
        private int _maxSoundDuplicateCount = 8;
        
        [SerializeField] 
        private int _maxSourceCount = 16;

        [SerializeField] 
        private float _minValue = -80;
        [SerializeField] 
        private AudioMixer _audioMixer;
        private float _maxValue = 20;

        [SerializeField]
        private string _volumeParamName = "MasterVolume";

        /// <summary>
        /// An index into this list stays valid because sources are only ever added to it.
        /// </summary>
        private List<SoundSource> _sources = new List<SoundSource>();

        /// <summary>
        /// Freed indices are reused first-in, first-out.
        /// </summary>
        private List<int> _freeSources = new List<int>();

        [SerializeField] 
        private GameObject _soundPrefab;

        private float _volumeSound = 1f;

        [SerializeField]
        private float _fadeMusicDuration;

        private int _indexMusic = -1;

        private void Awake()
        {
            // Stores the mixer's starting level in _maxValue; nothing else reads it.
            _audioMixer.GetFloat(_volumeParamName, out _maxValue);
        }

        public void PlaySound(AudioModel audioModel)
        {
            // Passing -1 makes the source play for its clip's length.
            PlaySound(audioModel, -1);
        }

        public void PlaySound(AudioModel audioModel, float time)
        {
            var index = InitSource(audioModel);

            // A refused request returns -1 and is skipped here without playing anything.
            if (index >= 0 && index < _sources.Count)
                _sources[index].Play(time);
        }

        public void StopSound(int index)
        {
            if (index >= 0 && index < _sources.Count)
                _sources[index].Stop();
        }
        
        public int PlaySoundLoop(AudioModel audioModel)
        {
            var index = InitSource(audioModel);

            if (index >= 0 && index < _sources.Count)
                _sources[index].PlayLoop();

            // Returns -1 when no source could be provided; StopSound ignores that value.
            return index;
        }

        public int InitSource(AudioModel audioModel)
        {
            if (audioModel == null)
                return -1;

            // New sources are refused once the count reaches the cap, so at most _maxSourceCount
            // exist.
            if (_sources.Count >= _maxSourceCount && _freeSources.Count <= 0)
            {
                Debug.Log("Too much sounds");
                return -1;
            }

            GameObject soundObj;
            SoundSource soundSource;

            int index = -1;

            // A new source is instantiated only when no freed one is waiting; otherwise the oldest
            // freed index is taken.
            if (_freeSources.Count == 0)
            {
                soundObj = Instantiate(_soundPrefab);
                soundSource = soundObj.GetComponent<SoundSource>();
                _sources.Add(soundSource);
                index = _sources.Count - 1;
            }
            else
            {
                soundObj = _sources[_freeSources[0]].gameObject;
                soundSource = soundObj.GetComponent<SoundSource>();
                index = _freeSources[0];
                _freeSources.RemoveAt(0);
            }

            soundObj.transform.parent = transform;
            soundObj.transform.localPosition = Vector3.zero;
            // Clear is handed to the source as its finish callback, which is how the index returns
            // to the free list.
            soundSource.Init(audioModel, index, Clear);

            return index;
        }

        private void Clear(int index)
        {
            // Out-of-range indices, such as the -1 used for no music, are ignored.
            if (index >= 0 && index < _sources.Count)
                _freeSources.Add(index);
        }

        public void SwitchSounds(bool enable)
        {
            if (!enable)
            {
                // Stores the current level so turning sounds back on restores it rather than a
                // fixed value; a level already switched off is not stored over it.
                _audioMixer.GetFloat(_volumeParamName, out var volume);
                if (volume != _minValue)
                    _volumeSound = volume;
                _audioMixer.SetFloat(_volumeParamName, _minValue);
            }
            else
            {
                _audioMixer.SetFloat(_volumeParamName, _volumeSound);
            }
        }

        public void PlayMusic(AudioModel audioModel)
        {
            // The old track is faded to silence and its index freed before the new one starts. The
            // new loop's index becomes the music handle; a refused request leaves the handle at
            // -1.
            if (_indexMusic >= 0)
                _sources[_indexMusic].FadeIn();

            Clear(_indexMusic);
            _indexMusic = PlaySoundLoop(audioModel);
        }
    }
}
