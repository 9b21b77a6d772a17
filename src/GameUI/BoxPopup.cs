/*
 * Shows a task popup at the screen point of a world position, with the task's name and either its
 * requirement text or a completion label. SetInfo replaces only the two texts, and Close hides the
 * popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace GameUI
{
	public class BoxPopup : BaseWidget
	{
		[SerializeField] private TextMeshProUGUI _title;
		[SerializeField] private TextMeshProUGUI _description;
		[SerializeField] private TextMeshProUGUI _complete;

		[TextArea, SerializeField]
		private string _hasRequirementFormat;

		[TextArea, SerializeField]
		private string _hasNotRequirementDescription;

		private Camera _camera;

		private void Start()
		{
			_camera = Camera.main;
		}

		/// <summary>
		/// Init relies on Start having cached the main camera. The world point is projected to
		/// screen space with its depth dropped, and the layout is rebuilt at once so the panel fits
		/// the new text in this frame.
		/// </summary>
		public void Init(Game.TaskInfo taskInfo, Vector3 position, bool finished)
		{
			_title.text = taskInfo.Name;
			// A null or empty requirement gets the fixed text; any other requirement fills the
			// format string's single argument.
			_description.text = taskInfo.RequirementDescription != null && taskInfo.RequirementDescription != "" ?
									string.Format(_hasRequirementFormat, taskInfo.RequirementDescription) :
									_hasNotRequirementDescription;
			_description.enabled = !finished;
			_complete.enabled = finished;

			var screenPosition = _camera.WorldToScreenPoint(position);
			transform.position = new Vector3(screenPosition.x, screenPosition.y, 0);
			SetActive(true);
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
		}

		public void SetInfo(string title, string description)
		{
			_title.text = title;
			_description.text = description;
		}

		public void Close()
		{
			SetActive(false);
		}
	}
}
