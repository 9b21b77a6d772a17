/*
 * Base for coroutine animations: subclasses prepare in Init and animate in PlayAnimation. The
 * timed Play stops every coroutine on this behaviour after the given seconds.
 */
using System.Collections;
using UnityEngine;

namespace Utils
{
	public abstract class TweenAnimation : MonoBehaviour
	{
		protected abstract void Init();
		protected abstract IEnumerator PlayAnimation();

		protected virtual IEnumerator PlayAnimation(float time)
		{
			StartCoroutine(PlayAnimation());
			yield return new WaitForSeconds(time);
			StopAllCoroutines();
		}

		public void Play()
		{
			Init();
			StartCoroutine(PlayAnimation());
		}

		public void Play(float time)
		{
			Init();
			StartCoroutine(PlayAnimation(time));
		}

		public void Stop()
		{
			StopAllCoroutines();
		}
	}

}
