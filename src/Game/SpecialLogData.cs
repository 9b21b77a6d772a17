/*
 * Defines a base log store and a waterfall subclass that keeps logged tasks in a list matched by
 * taskId. The base members do nothing or return defaults (null, false, 0), so callers can use any
 * SpecialLogData without checking its subtype. Results of GetLoggedTasks and FindLoggedTask still
 * need a null check. The subclass takes its mission lookup from the level data passed to its
 * constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Game
{
    public class SpecialLogData
    {
        protected MethodologyType _methodologyType;

        public MethodologyType GetMethodologyType() => _methodologyType;

        public virtual void StartMission(string loopName)
        {
        }

        public virtual void FinishMission(float levelProgress)
        {
        }

        public virtual void AddLoggedTask(LoggedTask loggedTask)
        {
        }

        public virtual LoggedTask FindLoggedTask(int taskId)
        {
            return null;
        }

        public virtual void RemoveLoggedTask(int loggedTaskId)
        {
        }

        public virtual void RefreshLoggedTask(LoggedTask loggedTask, UnityEvent<LoggedTask> refreshTaskAction)
        {
        }

        public virtual bool ExistLoggedFinishedTask(int taskId)
        {
            return false;
        }

        public virtual List<LoggedTask> GetLoggedTasks()
        {
            return null;
        }

        public virtual void Clear()
        {
        }

        public virtual void ClearAll()
        {
        }

        public virtual int GetMissionIndex() => 0;

        public virtual float GetLevelProgress() => 0;
    }

    public class WaterfallLogData : SpecialLogData
    {
        /// <summary>
        /// Duplicates by taskId are allowed: AddLoggedTask does not check, and RemoveLoggedTask
        /// removes every match.
        /// </summary>
        private List<LoggedTask> _loggedTasks = new List<LoggedTask>();

        public Func<GameMission> _getAvailableMission;

        public WaterfallLogData(WaterfallLevelData levelData)
        {
            _getAvailableMission = levelData.GetCurrentMission;
            _methodologyType = MethodologyType.Waterfall;
        }

        public override void AddLoggedTask(LoggedTask loggedTask)
        {
            _loggedTasks.Add(loggedTask);
        }

        public override void RemoveLoggedTask(int loggedTaskId)
        {
            _loggedTasks.RemoveAll(t => t.taskId == loggedTaskId);
        }

        public override void RefreshLoggedTask(LoggedTask loggedTask, UnityEvent<LoggedTask> refreshTaskAction)
        {
            // The task must already be logged, because FindIndex gives -1 when no entry has this
            // taskId and indexing with -1 throws.
            var index = _loggedTasks.FindIndex(t => t.taskId == loggedTask.taskId);
            _loggedTasks[index].Refresh(loggedTask);
            // Listeners receive the stored entry after Refresh, not the argument.
            refreshTaskAction?.Invoke(_loggedTasks[index]);
        }

        public override bool ExistLoggedFinishedTask(int taskId)
        {
            // Only an entry whose result is Success counts; a task logged with any other result
            // gives false.
            return _loggedTasks.Exists(ft => ft.taskId == taskId && ft.result == TaskResultType.Success);
        }

        public override LoggedTask FindLoggedTask(int taskId)
        {
            return _loggedTasks.Find(ft => ft.taskId == taskId);
        }

        /// <summary>
        /// Returns the live list, so changes made by callers show up in this log.
        /// </summary>
        public override List<LoggedTask> GetLoggedTasks() => _loggedTasks;

        /// <summary>
        /// Only the task list is emptied, and ClearAll is not overridden, so it does nothing for
        /// this type.
        /// </summary>
        public override void Clear()
        {
            _loggedTasks.Clear();
        }
    }
}
