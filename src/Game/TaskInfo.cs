/*
 * Declares the per-task data that is shown in the UI and copied into logs, plus three serializable
 * event types for activation, task and requirement notifications. Most fields are set in the
 * Inspector and are read-only. The requirement description is not serialized and is rebuilt by
 * GameTask each time the task is created.
 */
using GameUI;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game
{
    [System.Serializable]
    public class ActivatedTaskEvent : UnityEngine.Events.UnityEvent<string, Sprite, IIconSetter>
    {
        
    }
    
    [System.Serializable]
    public class GameTaskEvent : UnityEngine.Events.UnityEvent<GameTask>
    {
        
    }
    
    [System.Serializable]
    public class RequirenetnsTaskEvent : UnityEngine.Events.UnityEvent<RequirementsTester>
    {
        
    }

    [System.Serializable]
    public class TaskInfo
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private string _titleDialogSuccess;
        [SerializeField, TextArea]
        private string _textSuccess;
        private string _requirementDescription;
        [SerializeField]
        private Sprite _iconSprite;
        [SerializeField]
        private JobType _jobType;
        /// <summary>
        /// Serialized but hidden from the Inspector; code can still change it through the Skill
        /// setter.
        /// </summary>
        [SerializeField, HideInInspector]
        private string _skill;
        /// <summary>
        /// Marks a task that ends a phase; NamePhase holds that phase's name.
        /// </summary>
        [SerializeField]
        private bool _isFinishPhase;
        [SerializeField]
        private string _namePhase;

        public string Name => _name;

        public string TitleDialogSuccess => _titleDialogSuccess;

        public string TextSuccess => _textSuccess;

        public string RequirementDescription
        {
            get
            {
                return _requirementDescription;
            }
            set
            {
                _requirementDescription = value;
            }
        }

        public Sprite TaskSprite => _iconSprite;

        public JobType JobType => _jobType;

        public string Skill
        {
            get => _skill;
            set => _skill = value;
        }
        
        public bool IsFinishPhase => _isFinishPhase;

        public string NamePhase => _namePhase;
    }
}
