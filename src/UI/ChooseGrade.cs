/*
 * Lets the player pick a class tab and confirm it. Awake wires every tab to OnSelect with its
 * index, and the apply button to OnApply. Selecting resets all tabs, then darkens the chosen one
 * and makes it unclickable. Applying raises the event with the chosen index and hides the widget.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using TMPro;

namespace UI
{
	/// <summary>
	/// Subclassed so a UnityEvent carrying an int can be serialized and set in the Inspector.
	/// </summary>
	[System.Serializable]
	public class SelectClassEvent : UnityEvent<int>
	{

	}

	[System.Serializable]
	internal class ClassTab
	{
		[SerializeField] private Button _button;
		[SerializeField] private TextMeshProUGUI _text;

		public Button Button => _button;
		public TextMeshProUGUI Text => _text;
	}

	public class ChooseGrade : BaseWidget
	{
		[SerializeField] private List<ClassTab> _tabs;
		[SerializeField] private Color _selectedTextColor;
		[SerializeField] private Color _unselectedTextColor;
		[SerializeField] private string _selectedText;
		[SerializeField] private TextMeshProUGUI _buttonApplyText;
		[SerializeField] private Button _buttonApply;

		[SerializeField] private SelectClassEvent _selectClassEvent;

		private int _selectedGrade;

		private void Awake()
		{
			for (int i = 0; i < _tabs.Count; i++)
			{
				// The copy is needed because a lambda would otherwise capture the shared loop
				// variable, and every tab would pass the final count.
				int index = i;
				_tabs[i].Button.onClick.AddListener(() => OnSelect(index));
			}

			_buttonApply.onClick.AddListener(OnApply);
		}

		public void Init()
		{
			SetActive(true);
		}

		private void OnSelect(int i)
		{
			_buttonApplyText.text = _selectedText;
			_tabs.ForEach((t) =>
			{
				t.Text.color = UnityEngine.Color.white;
				t.Button.interactable = true;
			});
			_tabs[i].Text.color = UnityEngine.Color.black;
			_tabs[i].Button.interactable = false;

			_buttonApply.interactable = true;

			_selectedGrade = i;
		}

		private void OnApply()
		{
			_selectClassEvent?.Invoke(_selectedGrade);
			SetActive(false);
		}
	}
}
