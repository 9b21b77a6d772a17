/*
 * Wraps one AudioSource for the pool in SoundManager. Init copies an AudioModel's settings and
 * starts the source at zero volume. Playing raises the volume to the model's level over its fade
 * time, and ending fades it to zero and reports the source's index through the finish callback.
 * FadeOut raises the volume and FadeIn lowers it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace GameSound {
	public class SoundSource : MonoBehaviour
	{
		[SerializeField]
		private AudioSource _audioSource;
        		
		[SerializeField]
		private string _modelName;
		private UnityAction<int> _finishAction;

		public AudioSource AudioSource {
			get {
				return _audioSource;
			}
			set {
				_audioSource = value;
			}
		}

		public string ModelName {
			get {
				return _modelName;
			}
		}

		private float _fadeDuration = 0.1f;
		private float _volume;
		private int _index = -1;

		public void Init(AudioModel audioModel, int index, UnityAction<int> finishAction)
		{
			// A null model leaves the previous settings in place.
			if (audioModel == null)
				return;

			_modelName = audioModel.name;
			
			_audioSource.volume = 0f;
			_volume = audioModel.volume;
			_audioSource.clip = audioModel.clip;
			_audioSource.ignoreListenerPause = !audioModel.pausable;
			_audioSource.outputAudioMixerGroup = audioModel.output;
			_audioSource.loop = audioModel.isLoop;

			_index = index;
			_finishAction = finishAction;
			_fadeDuration = audioModel.fadeDuration;
		}

		public void PlayLoop()
		{
			_audioSource.Play();
			// Starts no timer, so the source is not reported free until Stop is called.
			FadeOut();
		}

		public void Stop()
		{
			FadeIn();

			if (_finishAction != null)
				_finishAction(_index);
		}

		public void Play(float time)
		{
			_audioSource.Play();
			FadeOut();
			// A negative time means play for the clip's own length.
			StartCoroutine(CheckPlyingSound(time < 0 ? _audioSource.clip.length : time));
		}

		IEnumerator CheckPlyingSound(float delta)
		{
			yield return new WaitForSeconds(delta);
			FadeIn();
			if (_finishAction != null)
				_finishAction(_index);
		}

		public void FadeIn ()
		{
			_audioSource.DOFade(0, _fadeDuration);
		}

		public void FadeOut ()
		{
			_audioSource.DOFade(_volume, _fadeDuration);
		}
	}
}
