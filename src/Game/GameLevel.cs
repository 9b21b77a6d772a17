/*
 * Defines one level: its methodology type, its level data, and the dialogs shown at its start and
 * end. Most calls pass straight through to LevelData, which owns the missions. GameLevel adds null
 * guards to some of them and fans a character change out to both dialogs and to the level data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
    /// <summary>
    /// These concrete subclasses of the generic UnityEvent let fields of each signature be
    /// serialized and wired up in the Inspector.
    /// </summary>
    [System.Serializable]
    public class TaskByIdEvent : UnityEvent<int>
    {
    }
    
    [System.Serializable]
    public class TaskByIdFloatEvent : UnityEvent<int, float>
    {
    }

    [System.Serializable]
    public class ShowDialogPanelEvent : UnityEvent<DialogModel>
    {
    }

    [System.Serializable]
    public class OpenChooseCharacterPanelEvent : UnityEvent<List<CharacterModel>>
    {
    }

    [System.Serializable]
    public class OpenChooseClassPanelEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class OpenComicsEvent : UnityEvent
    {
    }
    
    [System.Serializable]
    public class ChooseCharacterEvent : UnityEvent<CharacterModel>
    {
    }

    [System.Serializable]
    public class GameLevel
    {
        [SerializeField]
        private MethodologyType _methodologyType;

        [SerializeField]
        private LevelData _levelData;

        [SerializeField]
        private DialogModel _startDialog;

        [SerializeField]
        private DialogModel _finalDialog;

        [SerializeField]
        private string _levelName;

        private int _currentMissionIndex;

        public DialogModel StartDialog
        {
            get => _startDialog;
        }

        public DialogModel GetFinalDialog()
        {
            return _finalDialog;
        }

        public string GetLevelName()
        {
            return _levelName;
        }

        public GameMission GetCurrentMission()
        {
            return _levelData.GetCurrentMission();
        }

        public GameMission GetMission(int index)
        {
            return _levelData.GetMission(index);
        }

        public MethodologyType GetMethodologyType()
        {
            return _methodologyType;
        }

        public LevelData GetLevelData()
        {
            return _levelData;
        }

        public bool HasNextMission()
        {
            // A level without level data reports no next mission instead of throwing.
            return _levelData != null && _levelData.HasNextMission();
        }
        
        public void SetCharacter(CharacterModel character)
        {
            // The chosen character becomes the left speaker; either dialog may be unassigned,
            // hence the null checks.
            _startDialog?.SetSpeaker(SpeakerType.Left, character);
            _finalDialog?.SetSpeaker(SpeakerType.Left, character);
            _levelData?.SetCharacter(character);
        }

        public UnityEvent GetOverviewMetodologyEvent()
        {
            // This and CheckPhaseMission return null when no level data is assigned.
            return _levelData?.GetOverviewMetodologyEvent();
        }

        public string CheckPhaseMission(int count)
        {
            return _levelData?.CheckPhaseMission(count);
        }
    }
}
