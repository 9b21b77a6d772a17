/*
 * Defines level configuration components for the two methodologies. Agile levels hold a tree of
 * MissionWrapper nodes: while a node's mission is unused, that mission is offered, and once it is
 * used, the node's children are searched instead. Waterfall levels hold one mission plus named
 * phases keyed by a task count. The base LevelData returns null, false or nothing from each query,
 * and each subclass overrides only what it supports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
    /// <summary>
    /// Tree node that pairs a mission with child wrappers, serialized recursively by Unity.
    /// </summary>
    [Serializable]
    public class MissionWrapper
    {
        [SerializeField] private GameMission _gameMission;
        [SerializeField] private List<MissionWrapper> _missionWrappers;

        public GameMission GetMission()
        {
            return _gameMission;
        }
        
        public List<MissionWrapper> GetMissionWrappers()
        {
            return _missionWrappers;
        }
    }
    public class AgileLevelData : LevelData
    {
        [SerializeField] private List<MissionWrapper> _missionWrappers;
        [SerializeField] private string _levelTarget;
        [SerializeField] private UnityEvent _overviewMetodologyEvent;

        /// <summary>
        /// Builds a new list on every call, from the current used state of the missions.
        /// </summary>
        public List<GameMission> GetAvailableMissions()
        {
            var availableMissions = new List<GameMission>();
            FillAvailableMissions(_missionWrappers, availableMissions);
            return availableMissions;
        }
        
        public override GameMission GetMission(int index)
        {
            return GetMission(_missionWrappers, ref index);
        }

        /// <summary>
        /// Indexes the top-level list first; past its end, subtracts the list count and searches
        /// each wrapper's children in order, carrying the reduced index by ref. Example: with 3
        /// top-level wrappers and index 4, index becomes 1, and if wrapper 0 has 2 children the
        /// result is the mission of its child at position 1. A negative index returns null.
        /// </summary>
        public GameMission GetMission(List<MissionWrapper> missionWrappers, ref int index)
        {
            if (index < 0)
            {
                return null;
            }
            if (index >= missionWrappers.Count)
            {
                index = index - missionWrappers.Count;
                GameMission gameMission = null;
                // Stops at the first non-null result; a null mission at the target slot lets the
                // search continue with the next wrapper.
                for (int i = 0; i < missionWrappers.Count && gameMission == null; i++)
                {
                    gameMission = GetMission(missionWrappers[i].GetMissionWrappers(), ref index);
                }

                return gameMission;
            }
            return missionWrappers[index].GetMission();
        }

        public override bool HasNextMission()
        {
            // True while any unused mission is reachable through used ancestors.
            return GetAvailableMissions().Count > 0;
        }

        public string GetLevelTarget()
        {
            return _levelTarget;
        }

        public override void SetCharacter(CharacterModel character)
        {
            SetCharacter(_missionWrappers, character);
        }

        /// <summary>
        /// A null wrapper or null mission is skipped, and its children are not visited either.
        /// </summary>
        private void SetCharacter(List<MissionWrapper> missionWrappers, CharacterModel character)
        {
            missionWrappers.ForEach((mw) =>
            {
                if (mw == null || mw.GetMission() == null)
                {
                    return;
                }
                mw.GetMission().SetCharacter(character);
                SetCharacter(mw.GetMissionWrappers(), character);
            });
        }

        /// <summary>
        /// An unused mission is added and its children are not visited; a used mission is skipped
        /// and its children are searched. Example: root A is used, with children B (unused) and C
        /// (used, with child D unused); the result is B then D.
        /// </summary>
        public void FillAvailableMissions(List<MissionWrapper> missionWrappers, List<GameMission> gameMissions)
        {
            missionWrappers.ForEach((mw) =>
            {
                var gMission = mw.GetMission();
                if (gMission == null)
                {
                    return;
                }
                
                if (gMission.GetUsed())
                {
                    FillAvailableMissions(mw.GetMissionWrappers(), gameMissions);
                }
                else
                {
                    // Compares by GetInstanceID, so one mission object referenced from several
                    // wrappers is added only once.
                    if (gameMissions.Find(gm => gm.GetInstanceID() == gMission.GetInstanceID()) == null)
                    {
                        gameMissions.Add(gMission);
                    }
                }
            });
        }

        public override UnityEvent GetOverviewMetodologyEvent()
        {
            return _overviewMetodologyEvent;
        }
    }
    /// <summary>
    /// Base for both methodologies. These base methods return null, false or nothing; each level
    /// type overrides the ones it supports.
    /// </summary>
    public class LevelData : MonoBehaviour
    {
        public virtual GameMission GetCurrentMission()
        {
            return null;
        }
        public virtual GameMission GetMission(int index)
        {
            return null;
        }

        public virtual bool HasNextMission()
        {
            return false;
        }

        public virtual void SetCharacter(CharacterModel character)
        {
            
        }

        public virtual UnityEvent GetOverviewMetodologyEvent()
        {
            return null;
        }
        
        public virtual string CheckPhaseMission(int count)
        {
            return null;
        }
    }
    
    [Serializable]
    public class MissionPhase
    {
        /// <summary>
        /// The exact task count at which CheckPhaseMission reports this phase's name.
        /// </summary>
        [SerializeField] private int _countTask;
        [SerializeField] private string _phaseName;

        public int GetCountTask()
        {
            return _countTask;
        }

        public string GetPhaseName()
        {
            return _phaseName;
        }
    }
    
    public class WaterfallLevelData : LevelData
    {
        [SerializeField] private GameMission _gameMission;
        [SerializeField] private List<MissionPhase> _missionPhases;
        [SerializeField] private UnityEvent _overviewMetodologyEvent;

        /// <summary>
        /// GetMission(int) and HasNextMission are not overridden, so for Waterfall they return null
        /// and false.
        /// </summary>
        public override GameMission GetCurrentMission()
        {
            return _gameMission;
        }

        public override void SetCharacter(CharacterModel character)
        {
            _gameMission.SetCharacter(character);
        }

        public override UnityEvent GetOverviewMetodologyEvent()
        {
            return _overviewMetodologyEvent;
        }

        public override string CheckPhaseMission(int count)
        {
            // Returns the name of the first phase whose count equals count exactly, or null when
            // no phase matches.
            return _missionPhases.Find((mP) => mP.GetCountTask() == count)?.GetPhaseName();
        }
    }
}
