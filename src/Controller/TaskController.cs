/*
 * Acts as a hub between game tasks and scene listeners. Tasks get this controller through their
 * Init call and call its methods, and each method forwards its arguments to a UnityEvent wired in
 * the inspector. A null event makes the call do nothing. The controller also exposes the timing
 * values and curves that tasks use for their show and hide animations, and hands out the sound
 * event so callers can raise it themselves.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game;
using GameSound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Controller
{
    public class TaskController : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField] private string _prefixRequirement; //Variable de Texto que le da el Prefijo Correspondeinte a los Requerimientos
        /// <summary>
        /// Delay, duration and fade time are seconds used by tasks in their show and hide tweens;
        /// the controller itself only exposes them through the properties below.
        /// </summary>
        [SerializeField] private float _showObjectTaskAnimationDelay = .1f;

        [SerializeField] private float _hideObjectTaskAnimationDuration = .3f, _fadeTime;

        [SerializeField] private AnimationCurve _hideObjectTaskAnimationCurve;

        [SerializeField] private AnimationCurve _showObjectTaskAnimationCurve;

        [SerializeField] private LoggedTaskEvent _registerLoggedTask;
        [SerializeField] private ActivatedTaskEvent _activatedTask;
        [SerializeField] private RequirenetnsTaskEvent _checkRequirements;
        [SerializeField] private GameTaskEvent _activatedNewTask;
        [SerializeField] private GameTaskEvent _showPopup;
        [SerializeField] private UnityEvent _hidePopup;
        [SerializeField] DoSoundEvent _playSound;
        [SerializeField] UnityEvent _overSound;

        #endregion

        #region Private Fields

        private bool _playingSound = false;

        #endregion

        #region Properties

        public AnimationCurve HideObjectTaskAnimationCurve => _hideObjectTaskAnimationCurve;

        public AnimationCurve ShowObjectTaskAnimationCurve => _showObjectTaskAnimationCurve;

        public float ShowObjectTaskAnimationDelay => _showObjectTaskAnimationDelay;

        public float HideObjectTaskAnimationDuration => _hideObjectTaskAnimationDuration;

        public float FadeTime => _fadeTime;

        #endregion

        /// <summary>
        /// Gives the event itself rather than raising it, so callers choose the sound arguments.
        /// </summary>
        public DoSoundEvent GetPlaySoundEvent()
        {
            return _playSound;
        }

        public string GetPrefixRequirement()
        {
            return _prefixRequirement;
        }

        public void ActivateTask(GameTask gameTask)
        {
            // Listeners receive the task's name, its sprite, and the task itself.
            _activatedTask?.Invoke(gameTask.GetTaskInfo().Name, gameTask.GetTaskInfo().TaskSprite, gameTask);
        }

        public void RegisterLoggedTask(LoggedTask loggedTask)
        {
            _registerLoggedTask?.Invoke(loggedTask);
        }

        /// <summary>
        /// Listeners get the tester and record their verdict on it. The verdict is read back right
        /// after Invoke, so a listener must set Result before it returns.
        /// </summary>
        public bool CheckRequirements(List<GameTask> requirementsTaskUse)
        {
            RequirementsTester requirementsTester = new RequirementsTester(requirementsTaskUse);

            _checkRequirements?.Invoke(requirementsTester);

            return requirementsTester.Result;
        }

        /// <summary>
        /// Unlike ActivateTask, only the task object is passed on.
        /// </summary>
        public void ActivatedNewTask(GameTask gameTask)
        {
            _activatedNewTask?.Invoke(gameTask);
        }

        public void ShowPopup(GameTask gameTask)
        {
            _showPopup?.Invoke(gameTask);
        }

        public void HidePopup()
        {
            _hidePopup?.Invoke();
        }

        public void PlaySoundOver()
        {
            _overSound?.Invoke();
        }
    }
}
