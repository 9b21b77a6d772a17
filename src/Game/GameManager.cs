/*
 * Central scene object holding the level list, the specialists, the selectable characters, the
 * task duration and the texts used for warnings and mission results. It tracks the current level
 * by index and the current mission by reference; callers set each one, and the two are independent
 * of each other. SetCharacter pushes the chosen character into each level, which in turn updates
 * its dialogs and level data.
 */
using System.Collections.Generic;
using GameUI;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField]
        private List<GameLevel> _levels = new List<GameLevel>();

        [SerializeField]
        private List<SpecialistController> _specialists;

        /// <summary>
        /// Index into _levels. It starts at 0 and changes only through SetCurrentLevel and
        /// SetCurrnetNextLevel, neither of which checks bounds.
        /// </summary>
        private int _currentLevelIndex;
        
        [SerializeField]
        private float _doTaskDuration = 3;

        [TextArea]
        [SerializeField]
        private string _missionFailDescription;

        [TextArea]
        [SerializeField]
        private string _missionWaterfallSuccessDescription;

        [TextArea]
        [SerializeField]
        private string _missionAgileSuccessDescription;
        
        [TextArea]
        [SerializeField]
        private string _missionAgileTotalSuccessDescription;
        
        [TextArea]
        [SerializeField]
        private string _startWarning;
        [TextArea]
        [SerializeField]
        private string _restartWarning;

        [TextArea] [SerializeField] private string _wrongFinishedMissionWarning;
        [TextArea]
        [SerializeField]
        private string _helperLevelFinishFormat;
        
        
        private GameLogData _gameLogData = new GameLogData();

        [SerializeField]
        private List<CharacterModel> _characters;

        private GameMission _currentGameMission;
        
        public float DoTaskDuration => _doTaskDuration;

        public string GetHelperLevelFinishFormat()
        {
            return _helperLevelFinishFormat;
        }

        public void SetCurrentLevel(int currentLevelIndex)
        {
            _currentLevelIndex = currentLevelIndex;
        }

        public void SetCurrnetNextLevel()
        {
            // Increments without a bound; once the index passes the last level, GetCurrentLevel
            // returns null.
            _currentLevelIndex++;
        }

        public GameLevel GetCurrentLevel()
        {
            // Returns null once the index reaches the count: with three levels, index 3 gives
            // null. Only the upper bound is checked.
            return _currentLevelIndex < _levels.Count ? _levels[_currentLevelIndex] : null;
        }

        public void SetCurrentMission(GameMission mission)
        {
            // The mission is stored as given and is not checked against the current level.
            _currentGameMission = mission;
        }

        public GameMission GetCurrentMission()
        {
            return _currentGameMission;
        }

        private List<GameTask> GetGameTasksForCurrentMission()
        {
            return GetCurrentMission()?.GetTasks();
        }

        public List<CharacterModel> GetCharacters()
        {
            return _characters;
        }

        public GameLogData GetGameLogData()
        {
            return _gameLogData;
        }

        public List<SpecialistController> GetSpecialists()
        {
            return _specialists;
        }

        public string GetStartWarning()
        {
            return _startWarning;
        }

        public string GetRestartWarning()
        {
            return _restartWarning;
        }

        public string GetWrongFinishedMissionWarning() => _wrongFinishedMissionWarning;

        public string GetMissionFailDescription()
        {
            return _missionFailDescription;
        }

        public string GetMissionWaterfallSuccessDescription()
        {
            return _missionWaterfallSuccessDescription;
        }

        public string GetMissionAgileSuccessDescription()
        {
            return _missionAgileSuccessDescription;
        }
        
        public string GetMissionAgileTotalSuccessDescription()
        {
            return _missionAgileTotalSuccessDescription;
        }
        
        public void SetCharacter(CharacterModel character)
        {
            _levels.ForEach(l => l.SetCharacter(character));
        }

        public bool IsLastCurrnetLevel()
        {
            // True at or past the last index: with three levels, indices 2 and up give true. With
            // no levels, Count - 1 is -1, so index 0 already counts as last.
            return _currentLevelIndex >= _levels.Count - 1;
        }
    }
}
