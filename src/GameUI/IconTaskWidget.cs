/*
 * Icon button for one task: Init binds it to a GameTask, shows that task's icon and wires a single
 * click action, and SetSelection toggles the highlight image.
 */
namespace GameUI
{
    using Game;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using UnityEngine.Serialization;

    public class IconTaskWidget : MonoBehaviour
    {
        #region Inspector

        [FormerlySerializedAs("image")]
        [SerializeField] private Image _image;
        [FormerlySerializedAs("selection")]
        [SerializeField] private Image _selection;
        [FormerlySerializedAs("button")]
        [SerializeField] private Button _button;

        #endregion Inspector

        private GameTask _gameTask;

        public void Init(GameTask gameTask, UnityAction activateAction)
        {
            _gameTask = gameTask;
            _image.sprite = gameTask.GetIconTask();

            // Clearing old listeners lets a widget be initialized again without earlier click
            // actions still firing. The selection highlight is also reset to off.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(activateAction);
            _selection.enabled = false;
        }

        public void SetSelection(bool select)
        {
            _selection.enabled = select;
        }

        /// <summary>
        /// Needs Init to have run first, because it reads the stored task.
        /// </summary>
        public int GetTaskId()
        {
            return _gameTask.GetId();
        }

    }
}
