/*
 * Prepares a mission. It clears the log data and task icons, binds each mission task to the shared
 * task controller and activates it, sizes the log panel to the task count, and moves each
 * specialist to the mission's spot for its job type.
 */
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace Controller
{
    [Serializable]
    public class StartMissionEvent : UnityEvent<string> { }

    [Serializable]
    public class InitTaskLogPanelEvent : UnityEvent<int> { }

    public class MissionController : MonoBehaviour
    {
        private GameMission _mission = null;

        [SerializeField] private UnityEvent _clearTaskIconsEvent;

        /// <summary>
        /// Receives the task count, or zero when no mission is set.
        /// </summary>
        [SerializeField] private InitTaskLogPanelEvent _initTaskLogPanelEvent;

        public void Init(TaskController taskConroller, GameMission mission, GameLogData gameLogData,
            List<SpecialistController> specialists)
        {
            _mission = mission;

            gameLogData?.Clear();
            _clearTaskIconsEvent?.Invoke();

        
            // A null mission skips the whole loop; each task is bound to the controller before it
            // is activated.
            _mission?.GetTasks()
                .ForEach(t =>
                {
                    t?.Init(taskConroller);  
                    t?.CreateAndActivated();    
                });

            _initTaskLogPanelEvent?.Invoke(_mission != null ? _mission.GetTasks().Count : 0);

            specialists.ForEach(s =>
            {
                // The agent is disabled during the teleport so it does not hold the specialist to
                // its old place on the mesh, then re-enabled at the new pose.
                var agent = s.GetComponent<NavMeshAgent>();
                if (agent) agent.enabled = false;

                var destiny = _mission?.GetSpecialistPosition(s.JobType);
                // With no mission or no spot for this job type, the specialist stays put.
                if (destiny) s.transform.SetPositionAndRotation(destiny.position, destiny.rotation);

                if (agent) agent.enabled = true;
            });
        }

        public void StartMission(GameMission mission)
        {
            // The base mission is shown before the mission itself, and FinishMission hides them in
            // the reverse order.
            mission?.GetBaseMission()?.gameObject?.SetActive(true);
            mission?.gameObject?.SetActive(true);
        }

        public void FinishMission(GameMission mission)
        {
            mission?.gameObject?.SetActive(false);
            mission?.GetBaseMission()?.gameObject?.SetActive(false);
        }
    }
}
