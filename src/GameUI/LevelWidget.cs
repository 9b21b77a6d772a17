/*
 * Lays out a fixed grid of task slots, one row per mission with maxTaskCount slots each, and shows
 * the current mission's tasks in its row. Awake sizes the rows and makes sure enough slot children
 * exist. After SetGameLogData registers its callbacks, the mission index from GameLogData picks
 * the row that InitTasks, AddTask, ReorderTaskWidgets, ClearTasks and id lookups work on. A slot's
 * child index is missionIndex * maxTaskCount + position, e.g. mission 2 with 5 slots per row puts
 * position 3 at child 13. Removals and opens go back to GameLogData through stored delegates.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
    public class LevelWidget : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private TaskWidget taskWidget;

        [SerializeField]
        private RectTransform content;

        [SerializeField]
        private GridLayoutGroup grid;

        [SerializeField]
        private Sprite successSprite;

        [SerializeField]
        private Sprite failSprite;

        [SerializeField]
        private Sprite inWorkSprite;

        /// <summary>
        /// Number of rows, one per mission; also divides the widget's height into row heights.
        /// </summary>
        [SerializeField]
        private int lineCount;

        /// <summary>
        /// Slots per row, and also the stride between rows in the child list.
        /// </summary>
        [SerializeField]
        private int maxTaskCount;

        private RectTransform rectTransform;

        [SerializeField]
        private ShowDialogBoxEvent showDialogBoxEvent;

        [SerializeField]
        private OutsideRemoveTaskEvent outsideRemoveTaskEvent;

        [SerializeField]
        private UnityEvent closePanel;

        [SerializeField]
        private TaskByIndexEvent selectTaskByIndex;

        private UnityAction<int> removeTask;
        private UnityAction<int> openTask;
        private GameLogData _gameLogData;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            var layoutGroup = GetComponent<GridLayoutGroup>();
            // Each row gets an equal share of the height, e.g. 600 units over 3 lines gives cells
            // 200 high; the cell width is kept.
            layoutGroup.cellSize = new Vector2(layoutGroup.cellSize.x, rectTransform.rect.height / lineCount);
            // Every existing slot is hidden before the grid is topped up.
            for (int i = 0; i < content.childCount; i++)
            {
                content.GetChild(i).GetComponent<TaskWidget>()?.SetActive(false);
            }


            for (int line = 0; line < lineCount; line++)
            {
                for (int i = 0; i < maxTaskCount; i++)
                {
                    TaskWidget newWidget = null;
                    // Children already present are reused and only missing slots are created, so
                    // the content ends with at least lineCount * maxTaskCount children.
                    if (line * maxTaskCount + i >= content.childCount)
                    {
                        newWidget = Instantiate(taskWidget);
                        newWidget.transform.SetParent(content);
                        newWidget.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        newWidget = content.GetChild(line * maxTaskCount + i).GetComponent<TaskWidget>();
                    }
                    if (newWidget == null)
                    {
                        continue;
                    }
                    newWidget.SetActive(false);
                }
            }
        }

        public void InitTasks(int taskCount)
        {
            for (int i = 0; i < maxTaskCount; i++)
            {
                // Needs SetGameLogData first; only the current mission's row is touched.
                var taskObj = content.GetChild(_gameLogData.GetMissionIndex() * maxTaskCount + i);
                var taskWidget = taskObj?.GetComponent<TaskWidget>();

                if (taskWidget == null)
                {
                    continue;
                }

                if (i < taskCount)
                {
                    taskWidget.SetActive(true);
                    // The first visible slot has no leading arrow and the last no trailing one.
                    taskWidget.SetArrows(i != 0, i != taskCount - 1);
                    taskWidget.Init(_scrollRect, OnSelectTask, null);
                    taskWidget.SetIndex(i);
                    taskWidget.SetSelect(false);
                }
                else
                {
                    // Slots beyond taskCount in this row are hidden.
                    taskWidget.SetActive(false);
                }
            }
        }

        public void ReorderTaskWidgets(IEnumerable<LoggedTask> tasks)
        {
            // All slots of the row are collected and cleared first, then each task is written into
            // the slot named by its order, so a slot without a task ends up empty.
            var widgets = new List<TaskWidget>();
            for (int slot = 0; slot < maxTaskCount; slot++)
            {
                var taskObj = content.GetChild(_gameLogData.GetMissionIndex() * maxTaskCount + slot);
                if (taskObj == null)
                {
                    continue;
                }

                var taskWidget = taskObj.GetComponent<TaskWidget>();
                if (taskWidget == null)
                {
                    continue;
                }

                widgets.Add(taskWidget);

                taskWidget.Clear();
            }

            foreach (var task in tasks)
            {
                // task.order is a position inside the row and must be below the number of
                // collected slots.
                var widget = widgets[task.order];
                if (widget == null)
                {
                    continue;
                }

                // InitData and Refresh both run so the slot shows the task and its current result;
                // Refresh gets a callback that opens the dialog box for that task.
                widget.InitData(task, GetResultSprite(task.result), RemoveTask);

                widget.Refresh(task, GetResultSprite(task.result), task.result == TaskResultType.Success, () =>
                {
                    showDialogBoxEvent?.Invoke(task);
                });
            }

            // Indices are reset to slot positions because the tasks may have moved.
            for (int i = 0; i < widgets.Count; i++)
            {
                widgets[i].SetIndex(i);
            }
        }

        private Sprite GetResultSprite(TaskResultType result)
        {
            switch (result)
            {
                case TaskResultType.Wrong:
                case TaskResultType.WrongSkill:
                    return failSprite;
                case TaskResultType.Success:
                    return successSprite;
                default:
                    return inWorkSprite;
            }
        }

        public void SetGameLogData(GameLogData gameLogData)
        {
            _gameLogData = gameLogData;
            // The fourth callback is ClearAllTasks, which clears and hides every row, while
            // ClearTasks empties only the current one.
            _gameLogData.SetAddTaskAction(AddTask, RefreshTask, ClearTasks, ClearAllTasks);
            removeTask = _gameLogData.RemoveLoggedTask;
            openTask = _gameLogData.OpenLoggedTask;
        }

        public void AddTask(LoggedTask loggedTask)
        {
            // Uses the order already stored on the task to find its slot in the current row.
            var taskWidget = content?.GetChild(_gameLogData.GetMissionIndex() * maxTaskCount + loggedTask.order)?.GetComponent<TaskWidget>();
            if (taskWidget == null)
            {
                return;
            }
            taskWidget.InitData(loggedTask, GetResultSprite(loggedTask.result), RemoveTask);
        }

        public void RefreshTask(LoggedTask loggedTask)
        {
            GetWidgetById(loggedTask.taskId)?.Refresh(loggedTask, GetResultSprite(loggedTask.result), loggedTask.result == TaskResultType.Success, () =>
            {
                showDialogBoxEvent?.Invoke(loggedTask);
            });
        }

        public void ClearTasks()
        {
            // Clears the current row only, e.g. mission 1 with 4 slots clears children 4 to 7; the
            // i >= 0 check means a negative mission index clears nothing.
            for (int i = _gameLogData.GetMissionIndex() * maxTaskCount; i >= 0 && i < (_gameLogData.GetMissionIndex() + 1) * maxTaskCount; i++)
            {
                content.GetChild(i).GetComponent<TaskWidget>()?.Clear();
            }
        }

        public void ClearAllTasks()
        {
            // Walks every slot of every row, clearing and hiding each one that has a TaskWidget.
            for (int i = 0; i < maxTaskCount * lineCount; i++)
            {
                var taskWidget = content.GetChild(i).GetComponent<TaskWidget>();
                taskWidget?.Clear();
                if (taskWidget == null)
                {
                    continue;
                }
                taskWidget.SetActive(false);
            }
        }

        public void RemoveTask(int taskId)
        {
            // The data is updated first, then the single outside event is raised whatever the
            // methodology.
            removeTask?.Invoke(taskId);
            outsideRemoveTaskEvent?.Invoke(taskId);
        }

        public void OutsideRemoveTask(int taskId)
        {
            GetWidgetById(taskId)?.Clear();
        }

        private void OnSelectTask(TaskWidget task)
        {
            // Filled slots open their task, and empty ones report their index through
            // selectTaskByIndex; in both cases closePanel is raised afterwards.
            if (task.IsInited())
            {
                openTask?.Invoke(task.TaskId);
            }
            else
            {
                selectTaskByIndex?.Invoke(task.Index);
            }

            closePanel?.Invoke();

        }

        private TaskWidget GetWidgetById(int id)
        {
            // Without log data there is no mission row to search.
            if (_gameLogData == null)
            {
                return null;
            }
            // Searches the current mission's row only, skipping positions past the end of the
            // content.
            for (int i = _gameLogData.GetMissionIndex() * maxTaskCount; i < (_gameLogData.GetMissionIndex() + 1) * maxTaskCount; i++)
            {
                if (i >= 0 && i < content?.childCount)
                {
                    var child = content?.GetChild(i)?.GetComponent<TaskWidget>();
                    if (child != null && child.TaskId == id)
                    {
                        return child;
                    }
                }
            }

            return null;
        }
    }
}
