/*
 * Tweens the slider from its current value to end over duration seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace VisualUtils
{
	public class DOTweenAnimationSlider : MonoBehaviour
	{
		[SerializeField]
		private Slider _slider;

		public void Play(float end, float duration)
		{
			_slider.DOValue(end, duration);
		}
	}
}
