/*
 * Lets the player pick one of two characters and confirm the choice. Init shows the panel and
 * disables the apply button with the unselected label. It also wires each tab so a click stores
 * that tab's character, highlights it, dims the other tab and enables apply. Apply raises the
 * choice event with the stored character, raises the close event and hides the panel.
 */
using System;
using System.Collections.Generic;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
	/// <summary>
	/// One selectable portrait: a button that runs the given action on click, and an outline shown
	/// only while the tab is selected.
	/// </summary>
	[Serializable]
	internal class CharacterTab
	{
		[SerializeField] private Button _button;
		[SerializeField] private Image _face;
		[SerializeField] private Image _outline;

		private float _scaleUnselected;

		public void Init(Sprite shadow, 
						Sprite face, 
						Sprite outline, 
						float scaleUnselected, 
						UnityEngine.Events.UnityAction action)
		{
			_button.onClick.AddListener(action);
			_scaleUnselected = scaleUnselected;
			Select(false);
		}

		/// <summary>
		/// A selected tab gets scale 1 and its outline; an unselected one shrinks to the unselected
		/// scale, so 0.8 gives a button at 80% size.
		/// </summary>
		public void Select(bool select)
		{
			_outline.enabled = select;
			_button.transform.localScale = Vector3.one * (select ? 1f : _scaleUnselected);
		}
	}

	public class ChooseCharacterPanel : BaseWidget
	{
		[SerializeField] private CharacterTab _char1;
		[SerializeField] private CharacterTab _char2;
		[SerializeField] private Button _apply;
		[SerializeField] private TextMeshProUGUI _applyText;
		[SerializeField] private string _unselectText;
		[SerializeField] private string _selectText;
		[SerializeField] private float _scaleUnselected;
		[SerializeField] private ChooseCharacterEvent _chooseCharacterEvent;
		[SerializeField] private UnityEvent _openWindow;
		[SerializeField] private UnityEvent _closeWindow;

		private CharacterModel _selectedCharacter;

		/// <summary>
		/// Only the first two entries of characters are read, so the list needs at least two.
		/// </summary>
		public void Init(List<CharacterModel> characters)
		{
			SetActive(true);
			_applyText.text = _unselectText;
			_apply.interactable = false;
			_char1.Init(
				characters[0].GetShadow(),
				characters[0].GetSprite(),
				characters[0].GetOutline(),
				_scaleUnselected,
				() =>
				{
					_selectedCharacter = characters[0];
					_char1.Select(true);
					_char2.Select(false);
					_apply.interactable = true;
					_applyText.text = _selectText;
				}
			);
			_char2.Init(
				characters[1].GetShadow(),
				characters[1].GetSprite(),
				characters[1].GetOutline(),
				_scaleUnselected,
				() =>
				{
					_selectedCharacter = characters[1];
					_char1.Select(false);
					_char2.Select(true);
					_apply.interactable = true;
					_applyText.text = _selectText;
				}
			);

			// The listener is removed first, so a further call does not add it twice.
			_apply.onClick.RemoveListener(OnApply);
			_apply.onClick.AddListener(OnApply);
			_openWindow?.Invoke();
		}

		/// <summary>
		/// Apply becomes interactable only inside the tab actions, so a character has been chosen
		/// by the time this runs.
		/// </summary>
		private void OnApply()
		{
			_chooseCharacterEvent?.Invoke(_selectedCharacter);
			_closeWindow?.Invoke();
			SetActive(false);
		}
	}
}
