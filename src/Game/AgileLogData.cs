/*
 * Records agile play as a list of loops, each with its own task entries, name and stored progress.
 * StartMission appends a new AgileLoopLogData and sets the started flag. After that, every
 * per-task call on AgileLogData goes to the last loop in the list, so earlier loops get no more
 * entries through this class. FinishMission stores progress on that last loop and clears the flag,
 * and GetLevelProgress adds up the progress of all loops. Before the first StartMission the list
 * is empty, so those calls return early.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
    /// <summary>
    /// The log of one agile loop. Its entries are matched by task id.
    /// </summary>
    public class AgileLoopLogData
    {
        /// <summary>
        /// Add accepts a second entry with the same task id. FindIndex and Find then use the first
        /// one in insertion order, while Remove drops them all.
        /// </summary>
        private List<LoggedTask> _loggedTasks = new List<LoggedTask>();
        private string _loopName;
        private float _levelProgress;
        
        public List<LoggedTask> GetLoggedTasks()
        {
            return _loggedTasks;
        }

        public void Add(LoggedTask loggedTask)
        {
            _loggedTasks.Add(loggedTask);
        }
        
        /// <summary>
        /// Removes every entry for that task id, not just the first one.
        /// </summary>
        public void Remove(int taskId)
        {
            _loggedTasks.RemoveAll((t) => t.taskId == taskId);
        }

        public void RefreshLoggedTask(LoggedTask loggedTask, UnityEvent<LoggedTask> refreshTaskAction)
        {
            // Only the first entry with a matching id is refreshed.
            int index = _loggedTasks.FindIndex((t) => t.taskId == loggedTask.taskId);
            // Assumes an entry for the task id exists.
            _loggedTasks[index].Refresh(loggedTask);
            // The event receives the stored entry after its Refresh, not the argument that was
            // passed in.
            refreshTaskAction?.Invoke(_loggedTasks[index]);
        }
        
        /// <summary>
        /// Only successes count. Failures for the same task are ignored.
        /// </summary>
        public bool ExistLoggedFinishedTask(int taskId)
        {
            // For task 7 logged as SpecialistFail and then as Success, this is true. If task 7 is
            // logged only as RequirementFail, it is false.
            return _loggedTasks.Exists(ft => ft.taskId == taskId && ft.result == TaskResultType.Success);
        }
        
        public LoggedTask FindLoggedTask(int taskId)
        {
            // Gives the first entry with that id, whatever its result.
            return _loggedTasks.Find(ft => ft.taskId == taskId);
        }

        public void Clear()
        {
            _loggedTasks.Clear();
        }

        public void SetLoopName(string loopName)
        {
            _loopName = loopName;
        }

        public string GetLoopName()
        {
            return _loopName;
        }

        /// <summary>
        /// Only stores the value, so a second call replaces the first.
        /// </summary>
        public void FinishMission (float levelProgress) {
            _levelProgress = levelProgress;
        }

        public float GetLevelProgress() {
            return _levelProgress;
        }
    }
    /// <summary>
    /// Keeps one log per started loop. Every per-task call acts on the latest loop only, and does
    /// nothing or returns null/false before the first StartMission.
    /// </summary>
    public class AgileLogData : SpecialLogData
    {
        /// <summary>
        /// True from StartMission until a FinishMission that finds at least one loop.
        /// </summary>
        private bool _isLoopStarted;
        private string _levelTarget;
        /// <summary>
        /// Called on every GetAvailableMissions, so each call reflects the caller's current
        /// missions; nothing is cached here.
        /// </summary>
        private System.Func<List<GameMission>> _getAvailableMissions;
        private List<AgileLoopLogData> _loopLogData = new List<AgileLoopLogData>();
        public AgileLogData(System.Func<List<GameMission>> getAvailableMissions, string levelTarget)
        {
            // The methodology type is set on the inherited field so shared code can tell this log
            // apart from others.
            _methodologyType = MethodologyType.Agile;
            _getAvailableMissions = getAvailableMissions;
            _levelTarget = levelTarget;
        }

        public bool IsLoopStarted()
        {
            return _isLoopStarted;
        }

        public List<GameMission> GetAvailableMissions()
        {
            return _getAvailableMissions();
        }

        public override void AddLoggedTask(LoggedTask loggedTask)
        {
            if (_loopLogData.Count == 0)
            {
                return;
            }
            
            _loopLogData[_loopLogData.Count - 1].Add(loggedTask);
        }
        
        public override void RemoveLoggedTask(int loggedTaskId)
        {
            if (_loopLogData.Count == 0)
            {
                return;
            }
            
            _loopLogData[_loopLogData.Count - 1].Remove(loggedTaskId);
        }

        public override void RefreshLoggedTask(LoggedTask loggedTask, UnityEvent<LoggedTask> refreshTaskAction)
        {
            if (_loopLogData.Count == 0)
            {
                return;
            }
            
            _loopLogData[_loopLogData.Count - 1].RefreshLoggedTask(loggedTask, refreshTaskAction);
        }
        
        public override bool ExistLoggedFinishedTask(int taskId)
        {
            if (_loopLogData.Count == 0)
            {
                return false;
            }
            
            return _loopLogData[_loopLogData.Count - 1].ExistLoggedFinishedTask(taskId);
        }

        /// <summary>
        /// Returns the last loop's own list, so changes the caller makes to it show up in the log.
        /// </summary>
        public override List<LoggedTask> GetLoggedTasks()
        {
            if (_loopLogData.Count == 0)
            {
                return null;
            }
            
            return _loopLogData[_loopLogData.Count - 1].GetLoggedTasks();
        }
        
        public List<AgileLoopLogData> GetAgileLoopLogData()
        {
            return _loopLogData;
        }

        /// <summary>
        /// Empties only the latest loop's entries. Its name, its progress and the number of loops
        /// stay as they were.
        /// </summary>
        public override void Clear()
        {
            if (_loopLogData.Count == 0)
            {
                return;
            }
            
            _loopLogData[_loopLogData.Count - 1].Clear();
        }

        public override void ClearAll()
        {
            if (_loopLogData.Count == 0)
            {
                return;
            }
            
            // Drops all loops, including their recorded progress.
            _loopLogData.Clear();
        }

        /// <summary>
        /// Each mission start opens a new loop. The mission index therefore equals the loop count
        /// minus one, and is -1 before any start.
        /// </summary>
        public override void StartMission(string missionName)
        {
            _isLoopStarted = true;
            // A new loop is added even when the previous one was never finished; that one keeps a
            // progress of 0.
            _loopLogData.Add(new AgileLoopLogData());
            _loopLogData[_loopLogData.Count - 1].SetLoopName(missionName);
        }

        public override void FinishMission (float missionProgress) {
            if (_loopLogData.Count == 0)
            {
                return;
            }
            _loopLogData[_loopLogData.Count - 1].FinishMission(missionProgress);
            // The flag is reset only when there is a loop to finish.
            _isLoopStarted = false;
        }

        public string GetLevelTarget()
        {
            return _levelTarget;
        }

        public override LoggedTask FindLoggedTask(int taskId)
        {
            if (_loopLogData.Count == 0)
            {
                return null;
            }

            return _loopLogData[_loopLogData.Count - 1].FindLoggedTask(taskId);
        }

        public override int GetMissionIndex()
        {
            return _loopLogData.Count - 1;
        }

        /// <summary>
        /// The sum of the progress recorded by every finished loop.
        /// </summary>
        public override float GetLevelProgress() {
            // With loops finished at 0.25 and 0.5 and a third still open, the sum is 0.75.
            float levelProgress = 0;
            _loopLogData.ForEach((ld) => {
                levelProgress += ld.GetLevelProgress();
            });
            return levelProgress;
        }
    }
}
