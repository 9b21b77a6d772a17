/*
 * A comic panel whose close button stays hidden after Open for a set delay, two seconds by
 * default, and then appears; Close hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{

	public class Comics : BaseWidget
	{
		[SerializeField]
		private float _delayShowCloseButton = 2f;

		[SerializeField]
		private Button _closeButton; 

		public void Open()
		{
			SetActive(true);
			_closeButton.gameObject.SetActive(false);
			StartCoroutine(ShowCloseButton(_delayShowCloseButton));
		}

		private IEnumerator ShowCloseButton(float delay)
		{
			yield return new WaitForSeconds(delay);
			_closeButton.gameObject.SetActive(true);

		}

		public void Close()
		{
			SetActive(false);
		}
	}
}
