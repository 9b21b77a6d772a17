/*
 * Shows a level's task log as a scrollable strip of task widget slots and keeps one slot selected.
 * InitTasks builds the empty slots, and SetGameLogData hooks the panel into a GameLogData so that
 * it calls AddTask, RefreshTask and ClearTasks. The stored delegates send removals, opens, closes
 * and order changes back to that data. Filling a slot goes to the selected slot and then moves the
 * selection to the next empty one, so the selection index is shared state that most methods read
 * or rewrite. After a reorder the widget list is re-sorted by sibling position so list index,
 * widget index and selection agree.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
    public class BottomLogPanel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _levelName;
        [SerializeField]
        private TextMeshProUGUI _targetDescription;
        [SerializeField]
        private string _targetDescriptionFormat;
        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private TaskWidget _prefab;

        [SerializeField]
        private Sprite _successSprite;

        [SerializeField]
        private Sprite _failSprite;

        [SerializeField]
        private Sprite _inWorkSprite;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private Scrollbar _scrollbar;

        [SerializeField]
        private Button _startWorkTaskPoolButton;

        [SerializeField]
        private Button _stopWorkTaskPoolButton;

        [SerializeField]
        private List<Button> _openTopPanelButtons;

        [SerializeField]
        private ShowDialogBoxEvent _showDialogBoxEvent;

        [SerializeField]
        private OutsideRemoveTaskEvent _outsideRemoveWaterfallTaskEvent;

        [SerializeField]
        private OutsideRemoveTaskEvent _outsideRemoveAgileTaskEvent;

        [SerializeField]
        private UnityEvent _closeTaskPanel;

        /// <summary>
        /// Kept in display order: ReorderTaskWidgets re-sorts it so list position matches each
        /// widget's sibling position.
        /// </summary>
        private List<TaskWidget> _taskWidgets = new List<TaskWidget>();
        /// <summary>
        /// -1 means no slot is selected, and SetSelectedTask and GetSelectedTask treat any value
        /// outside the list range the same way.
        /// </summary>
        private int _selectedTaskIndex = -1;
        /// <summary>
        /// True while the start button is the one shown; flipped by ChangeWorkPoolButtonState.
        /// </summary>
        private bool _startButtonActive = true;

        private MethodologyType _currentMethodologyType;

        /// <summary>
        /// Delegates bound to GameLogData in SetGameLogData; until then each is null and its
        /// null-conditional call does nothing.
        /// </summary>
        private UnityAction<int> _removeTask;
        private UnityAction _reportOrderChanged;
        private UnityAction<int> _openTask;
        private UnityAction _closeTask;

        public void InitTasks(int taskCount)
        {
            // Destroying the old children first keeps a repeated call from stacking slots.
            ClearTasks();

            for (int i = 0; i < taskCount; i++)
            {
                var newTask = Instantiate(_prefab);
                newTask.SetDragEnabled(true);
                AddWidget(newTask.transform as RectTransform);
                // The first slot gets no leading arrow and the last no trailing one, e.g. with
                // three slots the flags are (false, true), (true, true), (true, false).
                newTask.SetArrows(i != 0, i != taskCount - 1);
                newTask.Init(_scrollRect, OnSelectTask, ReportOrderChanged);
                newTask.SetSelect(false);
                newTask.SetIndex(i);
                _taskWidgets.Add(newTask);
            }

            // Selecting slot 0 means the first AddTask fills the top slot.
            SelectTaskByIndex(0);
        }

        private void OnSelectTask(TaskWidget task)
        {
            if (task.IsInited())
            {
                // A valid previous selection means a task may be open in GameLogData, so it is
                // closed before the clicked task is opened.
                if (_selectedTaskIndex > -1 && _selectedTaskIndex < _taskWidgets.Count)
                {
                    _closeTask?.Invoke();
                }

                _openTask?.Invoke(task.TaskId);
            }
            else
            {
                // Clicking an empty slot closes the task panel instead, and that slot still
                // becomes the selection below.
                _closeTaskPanel?.Invoke();
            }

            SelectTaskByIndex(task.Index);
        }

        public void SelectTask(int taskId)
        {
            // An id of 0 that matches no widget falls through to picking the next empty slot;
            // other unknown ids leave the selection as it is.
            var index = _taskWidgets.FindIndex(t => t.TaskId == taskId);
            if (index >= 0 && index < _taskWidgets.Count)
            {
                SelectTaskByIndex(index);
            }
            else if (taskId == 0)
            {
                SelectNewTask();
            }
        }

        public void SelectTaskByIndex(int selectIndex)
        {
            // The old widget is deselected before the index changes; -1 leaves nothing selected
            // because SetSelectedTask skips out-of-range indices.
            SetSelectedTask(false);
            _selectedTaskIndex = selectIndex;
            SetSelectedTask(true);
        }

        private void SetSelectedTask(bool select)
        {
            if (_selectedTaskIndex < 0 || _selectedTaskIndex >= _taskWidgets.Count)
            {
                return;
            }

            _taskWidgets[_selectedTaskIndex]?.SetSelect(select);
        }

        private TaskWidget GetSelectedTask()
        {
            if (_selectedTaskIndex < 0 || _selectedTaskIndex >= _taskWidgets.Count)
            {
                return null;
            }

            return _taskWidgets[_selectedTaskIndex];
        }

        public void SetLevelTitle(string levelName)
        {
            _levelName.text = levelName;
        }

        public void SetTargetDescription(string targetDescription)
        {
            _targetDescription.text = string.Format(_targetDescriptionFormat, targetDescription);
        }

        public void SetGameLogData(GameLogData gameLogData)
        {
            _currentMethodologyType = gameLogData.GetLevelMethodologyType();
            // The same ClearTasks method is passed for both clear callbacks, so either one
            // destroys every slot widget.
            gameLogData.SetAddTaskAction(AddTask, RefreshTask, ClearTasks, ClearTasks);
            gameLogData.AddChangeOrderListener(ReorderWidgets);
            // These delegates route widget actions (order change, remove, open, close) back to the
            // shared log data.
            _reportOrderChanged = gameLogData.ReportOrderChanged;
            _removeTask = gameLogData.RemoveLoggedTask;
            _openTask = gameLogData.OpenLoggedTask;
            _closeTask = gameLogData.CloseLoggedTask;
        }

        public void ReportOrderChanged()
        {
            _reportOrderChanged?.Invoke();
        }

        private void ReorderWidgets(IEnumerable<LoggedTask> tasks)
        {
            // The task list argument is ignored; the order is read from the widgets' sibling
            // positions instead.
            ReorderTaskWidgets();
        }

        public void ClearTasks()
        {
            if (_content == null)
            {
                return;
            }

            // The list is emptied before the children are destroyed so no method keeps using
            // widgets that are going away.
            _taskWidgets.Clear();

            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this loop runs and every child is reached.
            for (int i = 0; i < _content.childCount; i++)
            {
                var child = _content.GetChild(i);
                if (child == null)
                {
                    continue;
                }

                Destroy(child.gameObject);
            }
        }

        public void AddTask(LoggedTask loggedTask)
        {
            // Needs a valid selection: the task goes into the selected slot, its order is recorded
            // as that slot's index, and the selection then moves on to the next empty slot.
            _taskWidgets[_selectedTaskIndex].InitData(loggedTask, GetSpriteResult(loggedTask.result), RemoveTask);
            loggedTask.order = _selectedTaskIndex;
            SelectNewTask();
        }

        private void ReorderTaskWidgets()
        {
            // The selected widget object is remembered so its new position can be found after
            // sorting.
            var selectedTask = GetSelectedTask();
            // Sorting by sibling index makes list order follow the on-screen order, e.g. after a
            // widget is dragged.
            _taskWidgets.Sort(TaskWidgetsComparison);
            for (int i = 0; i < _taskWidgets.Count; i++)
            {
                _taskWidgets[i].SetIndex(i);
                // Re-points the selection at the same widget; if nothing was selected the index is
                // left as it is.
                if (_taskWidgets[i] == selectedTask)
                {
                    _selectedTaskIndex = i;
                }
            }
        }

        private int TaskWidgetsComparison(TaskWidget x, TaskWidget y)
        {

            int iX = x.GetSiblingIndex();
            int iY = y.GetSiblingIndex();
            if (iX < iY)
            {
                return -1;
            }

            else if (iX > iY)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// With the index reset, SelectNewTask picks the first empty slot in the list.
        /// </summary>
        public void SelectTaskAfterClear()
        {
            _selectedTaskIndex = -1;
            SelectNewTask();
        }

        private void SelectNewTask()
        {
            ReorderTaskWidgets();
            // Finds the first empty slot at or after the selection, falling back to the first
            // empty slot above it. Example: flags [empty, filled, filled, empty] with selection 1
            // give slot 3; flags [empty, filled, filled, filled] with selection 3 give slot 0.
            var belowSelected = false;

            var nextTask = -1;
            for (int i = 0; i < _taskWidgets.Count; i++)
            {
                if (i == _selectedTaskIndex)
                {
                    belowSelected = true;
                }

                if (!belowSelected && nextTask < 0 && !_taskWidgets[i].IsInited())
                {
                    nextTask = i;
                }
                else if (belowSelected && !_taskWidgets[i].IsInited())
                {
                    nextTask = i;
                    break;
                }
            }

            // If no slot is empty this passes -1 and nothing stays selected.
            SelectTaskByIndex(nextTask);
        }

        public void SelectAfterRemove()
        {
            // With no filled slot left the selection is reset so the search starts from the top.
            if (!_taskWidgets.Exists(t => t.IsInited()))
            {
                _selectedTaskIndex = -1;
            }

            // Only a cleared selection (-1) or one on slot 0 is moved to an empty slot; any later
            // selection is kept.
            if (_selectedTaskIndex <= 0)
            {
                SelectNewTask();
            }
        }

        private Sprite GetSpriteResult(TaskResultType taskResult)
        {
            // Wrong and WrongSkill share the fail sprite; every other result shows the in-work
            // sprite.
            switch (taskResult)
            {
                case TaskResultType.Success:
                    return _successSprite;
                case TaskResultType.Wrong:
                case TaskResultType.WrongSkill:
                    return _failSprite;
                default:
                    return _inWorkSprite;
            }
        }

        private void AddWidget(RectTransform widget)
        {
            widget.SetParent(_content);
            // Scale is reset because SetParent keeps world position and may alter the local scale
            // to make up for the parent's scale.
            widget.localScale = Vector3.one;
            // Jumps the scrollbar to 1 and raises onValueChanged with that value so listeners
            // follow the new scroll position.
            _scrollbar.value = 1;
            _scrollbar.onValueChanged.Invoke(_scrollbar.value);
        }

        public void RefreshTask(LoggedTask loggedTask)
        {
            // Unknown ids are ignored; the callback handed to the widget shows the dialog box for
            // this task when the widget calls it.
            GetWidgetById(loggedTask.taskId)?.Refresh(loggedTask, GetSpriteResult(loggedTask.result), loggedTask.result == TaskResultType.Success, () =>
            {
                _showDialogBoxEvent?.Invoke(loggedTask);
            });
        }

        public void RemoveTask(int taskId)
        {
            // The data is updated first, and then the methodology stored in SetGameLogData picks
            // the outside event; any type other than Waterfall uses the Agile event.
            _removeTask?.Invoke(taskId);

            if (_currentMethodologyType == MethodologyType.Waterfall)
            {
                _outsideRemoveWaterfallTaskEvent?.Invoke(taskId);
            }
            else
            {
                _outsideRemoveAgileTaskEvent?.Invoke(taskId);
            }
        }

        public void OutsideRemoveTask(int taskId)
        {
            // After the slot is emptied, selection is re-run so it can move to an empty slot.
            GetWidgetById(taskId)?.Clear();
            SelectAfterRemove();
        }

        public void SetInteractable(bool interactable)
        {
        }

        public void ChangeWorkPoolButtonState()
        {
            // Starts true, so the first call shows the stop button and locks the top-panel buttons
            // until the next call.
            _startButtonActive = !_startButtonActive;
            _startWorkTaskPoolButton.gameObject.SetActive(_startButtonActive);
            _stopWorkTaskPoolButton.gameObject.SetActive(!_startButtonActive);
            _openTopPanelButtons.ForEach(b => b.interactable = _startButtonActive);
        }

        private TaskWidget GetWidgetById(int taskId)
        {
            return _taskWidgets.Find(t => t.TaskId == taskId);
        }

        public void OverSelectTask(int taskId, bool select)
        {
            GetWidgetById(taskId)?.SetOverSelect(select);
        }

        /// <summary>
        /// These animation calls expect the id to belong to a listed widget.
        /// </summary>
        public void PlayAnimGoToTask(int taskId)
        {
            GetWidgetById(taskId).PlayAnimGoToTask();
        }

        public void StopAnimGoToTask(int taskId)
        {
            GetWidgetById(taskId).StopAnimGoToTask();
        }

        public void PlayAnimDoTask(int taskId, float time)
        {
            GetWidgetById(taskId).PlayAnimDoTask(time);
        }

        public void EnableStartButtonEvent(bool enable)
        {
            _startWorkTaskPoolButton.interactable = enable;
            _stopWorkTaskPoolButton.interactable = enable;
        }

        public void SetInteractableTasksWidget(bool interactable)
        {
            _taskWidgets.ForEach(tw => tw.SetInteractable(interactable));
        }
    }
}
