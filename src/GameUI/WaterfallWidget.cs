/*
 * Manages a fixed pool of slot containers, each holding at most one TaskWidget as its first child,
 * and maps logged tasks onto them by their order value. InitTasks creates a widget in every empty
 * container, and SetGameLogData registers add, refresh, clear and reorder callbacks with the log
 * data. A task's order picks its container, while refreshes and outside removals find the widget
 * by task id. A click on a filled slot opens its task, a click on an empty slot reports the slot's
 * index, and in both cases the panel-close event fires.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// Serializable so the inspector can wire listeners that receive a slot index.
    /// </summary>
    [System.Serializable]
    public class TaskByIndexEvent : UnityEvent<int>
    {
    }

    public class WaterfallWidget : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scrollRect;
        [FormerlySerializedAs("taskWidget")] [SerializeField] private TaskWidget _taskWidget;
        [FormerlySerializedAs("content")] [SerializeField] private RectTransform _content;
        [FormerlySerializedAs("successSprite")] [SerializeField] private Sprite _successSprite;
        [FormerlySerializedAs("failSprite")] [SerializeField] private Sprite _failSprite;
        [FormerlySerializedAs("inWorkSprite")] [SerializeField] private Sprite _inWorkSprite;
        /// <summary>
        /// Containers in display order: a task with order n is placed in container n.
        /// </summary>
        [SerializeField] private List<RectTransform> _pool;
        [FormerlySerializedAs("closePanel")] [SerializeField] private UnityEvent _closePanel;
        [FormerlySerializedAs("selectTaskByIndex")] [SerializeField] private TaskByIndexEvent _selectTaskByIndex;

        private RectTransform _rectTransform;
        private UnityAction<int> _removeTask;
        private UnityAction<int> _openTask;

        [FormerlySerializedAs("showDialogBoxEvent")] [SerializeField] private ShowDialogBoxEvent _showDialogBoxEvent;

        [FormerlySerializedAs("outsideRemoveTaskEvent")] [SerializeField] private OutsideRemoveTaskEvent _outsideRemoveTaskEvent ;

        public void Init()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Runs when the log data reports an order change. Every widget is cleared, each task is
        /// placed again in the container matching its order, and indices are renumbered by position
        /// among non-empty containers only.
        /// </summary>
        private void ReorderTaskWidgets(IEnumerable<LoggedTask> tasks)
        {
            List<TaskWidget> currentWidgets = new List<TaskWidget>();
            foreach (var item in _pool)
            {
                if (item.childCount == 0)
                {
                    continue;
                }

                var taskWidget = item.GetChild(0).GetComponent<TaskWidget>();
                if (taskWidget == null)
                {
                    continue;
                }

                currentWidgets.Add(taskWidget);
                taskWidget.Clear();
            }

            foreach (var task in tasks)
            {
                var taskWidget = GetWidgetByOrder(task.order);
                if (taskWidget == null)
                {
                    continue;
                }

                // InitData sets the name and icons and Refresh then applies the finished state, so
                // both calls are needed after Clear. The click on a successful task raises the
                // dialog box event with that task.
                taskWidget.InitData(task, GetResultSprite(task.result), RemoveTask);
                taskWidget.Refresh(task, GetResultSprite(task.result),
                    task.result ==  TaskResultType.Success, () =>
                    {
                        _showDialogBoxEvent?.Invoke(task);
                    });
            }

            for (int i = 0; i < currentWidgets.Count; i++)
            {
                currentWidgets[i].SetIndex(i);
            }
        }

        public void InitTasks(int taskCount
        )
        {
            // Containers that already hold a child keep their widget, so a repeated call only
            // resets arrows and selection.
            for (int i = 0; i < _pool.Count; i++)
            {
                TaskWidget taskWidget;
                if (_pool[i].childCount <= 0)
                {
                    taskWidget = Instantiate(_taskWidget);
                    taskWidget.transform.SetParent(_pool[i]);
                    taskWidget.transform.localPosition = Vector3.zero;
                    taskWidget.transform.localScale = Vector3.one;
                    // Each new widget is parented, zeroed, sized to its container and given the
                    // container's position as its index.
                    taskWidget.Init(_scrollRect, OnSelectTask, null);
                    taskWidget.SetIndex(i);
                    var t = taskWidget.transform as RectTransform;
                    if (t != null)
                    {
                        t.sizeDelta = _pool[i].sizeDelta;
                    }
                }
                else
                {
                    taskWidget = _pool[i].GetChild(0).GetComponent<TaskWidget>();
                }

                if (taskWidget == null)
                {
                    continue;
                }

                taskWidget.SetArrows(false, false);

                taskWidget.SetSelect(false);

            }
        }

        /// <summary>
        /// Unknown, error, in-progress and cool-down results share the in-work sprite, success has
        /// its own sprite, and every other value gets the fail sprite.
        /// </summary>
        private Sprite GetResultSprite(TaskResultType result)
        {
            switch (result)
            {
                case TaskResultType.Unknown:
                case TaskResultType.ErrorTask:
                case TaskResultType.InProgress:
                case TaskResultType.CoolDown:
                {
                    return _inWorkSprite;
                }
                case TaskResultType.Success:
                {
                    return _successSprite;
                }
                default:
                    {
                        return _failSprite;
                }
            }
        }

        public void SetGameLogData(GameLogData gameLogData)
        {

            // ClearTasks serves as both of the last two callbacks.
            gameLogData.SetAddTaskAction(AddTask, RefreshTask, ClearTasks, ClearTasks);
            gameLogData.AddChangeOrderListener(ReorderTaskWidgets);
            _removeTask = gameLogData.RemoveLoggedTask;
            _openTask = gameLogData.OpenLoggedTask;
        }

        public void AddTask(LoggedTask loggedTask)
        {
            // A task whose order is outside the pool, or whose container is empty, is dropped.
            var w = GetWidgetByOrder(loggedTask.order);
            if (w == null)
            {
                return;
            }


            w.InitData(loggedTask, GetResultSprite(loggedTask.result), RemoveTask);
        }

        /// <summary>
        /// Looks the widget up by task id rather than by order, so a refresh for a task not shown
        /// on any slot does nothing.
        /// </summary>
        public void RefreshTask(LoggedTask loggedTask)
        {
            var taskWidget = GetWidgetById(loggedTask.taskId);
            taskWidget?.Refresh(loggedTask, GetResultSprite(loggedTask.result),
                loggedTask.result == TaskResultType.Success, () =>
                {
                    _showDialogBoxEvent?.Invoke(loggedTask);
                });
        }


        /// <summary>
        /// Destroys the widgets themselves, not just their data, so InitTasks must run again before
        /// AddTask can place anything.
        /// </summary>
        public void ClearTasks()
        {
            if (_pool == null)
            {
                return;
            }

            foreach (var item in _pool)
            {
                for (int i = 0; i < item.childCount; i++)
                {
                    var t = item.GetChild(i);
                    if (t == null)
                    {
                        continue;
                    }

                    DestroyImmediate(t.gameObject);
                }
            }
        }


        /// <summary>
        /// Wired to each widget's clear button: it asks the log data to remove the task, then
        /// raises the outside-remove event with the same id.
        /// </summary>
        public void RemoveTask(int taskId)
        {
            _removeTask?.Invoke(taskId);
            _outsideRemoveTaskEvent ?.Invoke(taskId);
        }

        /// <summary>
        /// Only the widget showing this task is emptied; nothing happens if no slot shows it.
        /// </summary>
        public void OutsideRemoveTask(int taskId)
        {
            var taskWidget = GetWidgetById(taskId);
            taskWidget?.Clear();
        }

        /// <summary>
        /// A filled slot opens its task by id, while an empty slot raises the index event instead.
        /// </summary>
        private void OnSelectTask(TaskWidget task)
        {
            if (task.IsInited())
            {
                _openTask?.Invoke(task.TaskId);
            }
            else
            {
                _selectTaskByIndex?.Invoke(task.Index);
            }

            _closePanel?.Invoke();
        }

        /// <summary>
        /// Negative orders, including the -1 of an empty slot, and orders past the end of the pool
        /// give null.
        /// </summary>
        private TaskWidget GetWidgetByOrder(int order)
        {
            if (order < 0)
            {
                return null;
            }

            if (order >= _pool.Count)
            {
                return null;
            }

            var cont = _pool[order];

            if (cont.childCount == 0)
            {
                return null;
            }

            return cont.GetChild(0).GetComponent<TaskWidget>();
        }

        /// <summary>
        /// Returns the widget of the first matching container. Empty widgets carry id -1, so a
        /// lookup for -1 can match an empty slot.
        /// </summary>
        private TaskWidget GetWidgetById(int id)
        {
            foreach (var item in _pool)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.childCount == 0)
                {
                    continue;
                }

                var taskItem = item?.GetChild(0);
                if (taskItem == null)
                {
                    continue;
                }


                var taskWidget = taskItem.GetComponent<TaskWidget>();
                if (taskWidget != null && taskWidget.TaskId == id)
                {
                    return taskWidget;
                }
            }

            return null;
        }
    }
}
