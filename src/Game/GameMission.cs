/*
 * Scene component describing one mission: its goal text, camera anchor, specialist positions by
 * job type, its tasks, its progress value and a finish dialog. The two event classes carry logged
 * task results, one at a time or as a sequence. _used is a run-time flag set from outside;
 * everything else is set in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
    [System.Serializable]
    public class LoggedTasksEvent : UnityEvent<IEnumerable<LoggedTask>>
    {
    }

    [System.Serializable]
    public class LoggedTaskEvent : UnityEvent<LoggedTask>
    {
    }

    [System.Serializable]
    public class GameMission : MonoBehaviour
    {
        [SerializeField]
        private GameMission _baseMission;

        [SerializeField]
        private string _missionTarget;
        [SerializeField]
        private Transform _cameraBasePosition;

        [SerializeField]
        private List<SpecialistPosition> _specialistPositions;
        
        [SerializeField]
        private List<GameTask> _tasks;
        [SerializeField]
        private float _levelProgress;
        [SerializeField]
        private DialogModel _finishDialog;
        [SerializeField]
        private bool _totalSuccess;

        private bool _used;

        public GameMission GetBaseMission()
        {
            return _baseMission;
        }

        public string GetMissionTarget()
        {
            return _missionTarget;
        }

        public Transform GetCameraBasePosition()
        {
            return _cameraBasePosition;
        }

        public Transform GetSpecialistPosition(JobType jobType)
        {
            // Returns the first entry whose job type matches. With no match, Find returns null and
            // reading Position throws, so every job type asked for needs an entry.
            return _specialistPositions.Find(sP => sP.JobType == jobType).Position;
        }

        public float GetLevelProgress()
        {
            return _levelProgress;
        }

        public DialogModel FinishDialog => _finishDialog;

        public bool TotalSuccess => _totalSuccess;

        public bool GetUsed()
        {
            return _used;
        }

        public void SetUsed(bool used)
        {
            _used = used;
        }

        public bool HasTask(int taskId)
        {
            // Task ids are instance ids, so this matches the scene object itself.
            return _tasks.Exists(t => t.Id.Equals(taskId));
        }
        
        public void HideTasks()
        {
            // Clears every task's activated flag and detaches each task from its wrapper's
            // controller.
            _tasks.ForEach(t => t.ResetActivated());
        }

        public List<GameTask> GetTasks()
        {
            return _tasks;
        }

        public void SetCharacter(CharacterModel character)
        {
            _finishDialog?.SetSpeaker(SpeakerType.Left, character);
        }
    }
}
