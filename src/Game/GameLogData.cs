/*
 * Routes game-log operations to a methodology-specific SpecialLogData and passes the outcome on to
 * UI listeners through UnityEvents and stored UnityActions. CreateSpecialLogData has to run first,
 * because most forwarding methods use _specialLogData without a null check. Listeners arrive
 * through SetAddTaskAction, AddChangeOrderListener and InitActions. A typical mutation updates the
 * special log data first and then raises the matching event or action, so listeners fire after the
 * data has changed.
 */
using System.Collections.Generic;
using GameUI;
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
    public class GameLogData
    {
        /// <summary>
        /// Events raised after the data changes. _refreshTaskEvent is not raised here; it is handed
        /// to SpecialLogData, which decides whether to fire it.
        /// </summary>
        private LoggedTaskEvent _addTaskEvent = new LoggedTaskEvent();
        private LoggedTaskEvent _refreshTaskEvent = new LoggedTaskEvent();
        private LoggedTasksEvent _changeOrder = new LoggedTasksEvent();
        private UnityEvent _clearTasksEvent = new UnityEvent();
        private UnityEvent _clearAllTasksEvent = new UnityEvent();
        private UnityAction<GameMission>  _startMissionAction;
        private UnityAction<int>          _removeLoggedTaskAction;
        private UnityAction<int>          _openLoggedTaskAction;
        private UnityAction               _closeLoggedTaskAction;

        private SpecialLogData _specialLogData;
        
        /// <summary>
        /// Removes listeners from four of the five events. _clearAllTasksEvent is not reset, so its
        /// listeners stay registered across calls to Init.
        /// </summary>
        public void Init()
        {
            _changeOrder?.RemoveAllListeners();
            _addTaskEvent?.RemoveAllListeners();
            _refreshTaskEvent?.RemoveAllListeners();
            _clearTasksEvent?.RemoveAllListeners();
        }
        
        public void Clear()
        {
            // The data is cleared before clear listeners are told. The null check lets this run
            // before CreateSpecialLogData has set any data.
            _specialLogData?.Clear();
            _clearTasksEvent?.Invoke();
        }
        
        public void ClearAll()
        {
            _specialLogData?.ClearAll();
            _clearAllTasksEvent?.Invoke();
        }

        public void AddChangeOrderListener(UnityAction<IEnumerable<LoggedTask>> listener)
        {
            _changeOrder.AddListener(listener);
        }

        public void SetAddTaskAction(UnityAction<LoggedTask> addTaskAction, UnityAction<LoggedTask> refreshTaskAction, UnityAction clearTasksAction, UnityAction clearAllTasksAction)
        {
            _addTaskEvent.AddListener(addTaskAction);
            _refreshTaskEvent.AddListener(refreshTaskAction);
            _clearTasksEvent.AddListener(clearTasksAction);
            _clearAllTasksEvent.AddListener(clearAllTasksAction);
        }

        /// <summary>
        /// If the Agile cast fails, _specialLogData keeps its previous value, which may be null.
        /// The Waterfall branch assigns even when the cast yields null.
        /// </summary>
        public void CreateSpecialLogData(MethodologyType methodologyType,
            LevelData levelData,
            UnityAction<GameMission> startMissionAction)
        {
            if (methodologyType == MethodologyType.Agile)
            {
                var agileLevelData = levelData as AgileLevelData;
                // Uses UnityEngine.Object's implicit bool conversion, which is false for null or
                // destroyed objects.
                if (agileLevelData)
                {
                    // AgileLogData is given GetAvailableMissions as a delegate rather than a list,
                    // so it can query the level for missions itself.
                    _specialLogData = new AgileLogData(agileLevelData.GetAvailableMissions, agileLevelData.GetLevelTarget());
                }
            }
            else
            {
                _specialLogData = new WaterfallLogData(levelData as WaterfallLevelData);
            }

            // Stored on either branch, even when no special data was created.
            _startMissionAction = startMissionAction;
        }

        public void AddLoggedTask(LoggedTask loggedTask)
        {
            _specialLogData.AddLoggedTask(loggedTask);
            _addTaskEvent?.Invoke(loggedTask);
        }
        
        public void RefreshLoggedTask(LoggedTask loggedTask)
        {
            // Firing of the refresh event is left to the special data, which receives the event
            // itself.
            _specialLogData.RefreshLoggedTask(loggedTask, _refreshTaskEvent);
        }

        public void ReportOrderChanged()
        {
            // Order listeners receive the full current list from the special data, not just the
            // changed entries.
            _changeOrder?.Invoke(GetLoggedTasks());
        }

        public void RemoveLoggedTask(int loggedTaskId)
        {
            _specialLogData.RemoveLoggedTask(loggedTaskId);
            _removeLoggedTaskAction?.Invoke(loggedTaskId);
        }
        
        /// <summary>
        /// Open and Close only forward to the actions set by InitActions, and do nothing if those
        /// were never set.
        /// </summary>
        public void OpenLoggedTask(int loggedTaskId)
        {
            _openLoggedTaskAction?.Invoke(loggedTaskId);
        }
        
        public void  CloseLoggedTask()
        {
            _closeLoggedTaskAction?.Invoke();
        }

        public bool ExistLoggedFinishedTask(int taskId)
        {
            return _specialLogData.ExistLoggedFinishedTask(taskId);
        }
        
        public List<LoggedTask> GetLoggedTasks()
        {
            return _specialLogData.GetLoggedTasks();
        }

        public MethodologyType GetLevelMethodologyType()
        {
            return _specialLogData.GetMethodologyType();
        }
        
        public SpecialLogData GetSpecialLogData()
        {
            return _specialLogData;
        }

        /// <summary>
        /// Returns the StartMission wrapper rather than the stored action, so every start updates
        /// the special data before reaching _startMissionAction.
        /// </summary>
        public UnityAction<GameMission> GetStartMissionAction()
        {
            return StartMission;
        }

        public void StartMission(GameMission gameMission)
        {
            _specialLogData.StartMission(gameMission.GetMissionTarget());
            _startMissionAction?.Invoke(gameMission);
        }

        public void FinishMission (float levelProgress) {
            // Does nothing if no special data exists yet.
            _specialLogData?.FinishMission(levelProgress);
        }

        public void InitActions(UnityAction<int> removeLoggedTaskAction, UnityAction<int> openLoggedTaskAction, UnityAction closeLoggedTaskAction)
        {
            _removeLoggedTaskAction = removeLoggedTaskAction;
            _openLoggedTaskAction = openLoggedTaskAction;
            _closeLoggedTaskAction = closeLoggedTaskAction;
        }

        public LoggedTask FindLoggedTask(int taskId)
        {
            // Returns null when no special data exists.
            return _specialLogData?.FindLoggedTask(taskId);
        }

        public int GetMissionIndex()
        {
            return _specialLogData.GetMissionIndex();
        }

        public float GetLevelProgress() {
            return _specialLogData.GetLevelProgress();
        }
    }
}
