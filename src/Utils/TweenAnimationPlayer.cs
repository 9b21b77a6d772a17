using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Utils
{
	/// <summary>
	/// Drives every DOTweenAnimation on the listed objects together.
	/// </summary>
	public class TweenAnimationPlayer : MonoBehaviour
	{
		[SerializeField] private List<GameObject> _animatedObjects;
		private List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();

		private void Awake()
		{
			_animatedObjects.ForEach((o) =>
			{
				foreach (var component in o.GetComponents(typeof(DOTweenAnimation)))
				{
					_tweenAnimations.Add(component as DOTweenAnimation);
				}
			});
		}

		public void Play()
		{
			foreach (var anim in _tweenAnimations)
			{
				// Rewinding before playing makes each call start from the beginning rather than
				// continue.
				anim.DORewind();
				anim.DOPlay();
			}
		}

		public void Stop()
		{
			foreach (var anim in _tweenAnimations)
			{
				anim.DOPause();
			}
		}

		public void Play(float time)
		{
			foreach (var anim in _tweenAnimations)
			{
				anim.DORewind();
				// The tween is built again so the new duration takes effect; later calls to Play()
				// keep it as well.
				anim.duration = time;
				anim.RecreateTweenAndPlay();
			}
		}
	}
}
