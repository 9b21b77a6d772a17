/*
 * Holds a row of IconTaskWidget copies under _content, one per added task. Clicking an icon first
 * highlights the icons whose task id matches, then runs the caller's action. Removal and selection
 * both look up widgets among the children by task id.
 */
namespace GameUI
{
    using Game;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Serialization;

    public class MissionTaskPanel : MonoBehaviour
    {
        #region Inspector

        [FormerlySerializedAs("content")]
        [SerializeField] private RectTransform _content;
        [FormerlySerializedAs("taskWidget")]
        [SerializeField] private IconTaskWidget _taskWidget;

        #endregion Inspector

        private UnityAction _selectIconAction;

        private RectTransform _rectTransform;
        
        void Start()
        {
            _rectTransform = transform as RectTransform;
        }

        public void Clear()
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during the
            // loop and every child is reached. Destroyed children stay listed until then.
            for(int i = 0; i < _content.childCount; i++)
            {
                Destroy(_content.GetChild(i).gameObject);
            }
        }

        public void AddTask(GameTask task, UnityAction activateAction)
        {
            // The widget copy is made from the template and only then parented. The scale reset
            // below undoes any scale change caused by reparenting with the world position kept.
            IconTaskWidget item = Instantiate(_taskWidget);
            
            item.Init(task, () => 
            {
                SetSelectTask(task);
                activateAction.Invoke();
            });

            item.transform.SetParent(_content);
            item.transform.localScale = Vector3.one;
        }

        public void RemoveTask(GameTask task)
        {
            for(int i = 0; i < _content.childCount; i++)
            {
                IconTaskWidget curent = _content?.GetChild(i)?.GetComponent<IconTaskWidget>();

                // Only the first child with a matching id is removed.
                if(curent != null && curent.GetTaskId() == task.GetId())
                {
                    Destroy(curent.gameObject);
                    break;
                }
            }
        }

        public void SetSelectTask(GameTask gameTask)
        {
            for(int i = 0; i < _content.childCount; i++)
            {
                Transform transformWidget = _content.GetChild(i);

                if(transformWidget == null)
                {
                    continue;
                }

                IconTaskWidget iconTaskWidget = transformWidget.GetComponent<IconTaskWidget>();

                if(iconTaskWidget == null)
                {
                    continue;
                }

                // Each widget is highlighted exactly when its id matches, so this call also clears
                // the highlight on every other icon.
                iconTaskWidget.SetSelection(iconTaskWidget.GetTaskId() == gameTask.GetId());
            }
        }
    }
}
