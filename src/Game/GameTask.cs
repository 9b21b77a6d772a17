/*
 * A clickable task object in the scene. Init binds it to a TaskController, and CreateAndActivated
 * or DoStart then marks it activated and registers it with that controller. When a specialist
 * tries the task, TryDo checks the specialist's skill and the required tasks and logs a failure
 * entry if either check stops it. On success it runs a hide, change and show animation on the
 * wrapped object, uses each UsableObject along the way, and logs a success entry. Icon and hover
 * callbacks route back through the controller, and the select sound is gated so it never overlaps
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using Controller;
using DG.Tweening;
using GameSound;
using GameUI;
using GameUtils;
using UnityEngine;
using UnityEngine.Events;
using Utils;
using VisualUtils;

namespace Game
{
    public class GameTask : MonoBehaviour, IIconSetter
    {
        [SerializeField] private TaskInfo            _taskInfo;
        [SerializeField] private List<GameTask>      _requirementsTaskUse;
        [SerializeField] private ObjectWrapper       _objectWrapper;
        [SerializeField] private List<UsableObject>  _usableObjects;
        [SerializeField] private Material            _baseMaterial;
        [SerializeField] private Material            _overSelectMaterial;
        [SerializeField] private AudioModel          _selectSound;
        [SerializeField] private AudioModel          _doTaskSound;
        [SerializeField] private Transform           _initNormalState;
        [SerializeField] private Transform           _initUsedState;

        /// <summary>
        /// Uses the Unity instance id, which is unique per object while it exists but can differ
        /// between runs, so ids should not be kept across sessions.
        /// </summary>
        public int Id => gameObject.GetInstanceID();
        public bool Activated => _activated;

        private bool _activated;
        
        private TaskController _taskController;
        /// <summary>
        /// Callbacks supplied through SetActions: _activeIcon is told when SetActivated changes
        /// state, and _finishIcon when the task is completed.
        /// </summary>
        private UnityAction<bool> _activeIcon;
        private UnityAction<bool> _finishIcon;
        /// <summary>
        /// Set while the select sound plays and cleared by CheckPlyingSound after one clip length,
        /// so PlaySound cannot restart the sound in the meantime.
        /// </summary>
        private bool _playingSound;
        private bool _selected;

        public void SetActions(UnityAction<bool> activeIcon, UnityAction<bool> finishIcon)
        {
            _activeIcon = activeIcon;
            _finishIcon = finishIcon;
        }

        public void CreateAndActivated()
        {
            // Rebuilds the requirement text from scratch on each call. Each required task adds a
            // newline, the controller's prefix and its name, so requirements A and B with prefix P
            // give newline, PA, newline, PB.
            _taskInfo.RequirementDescription = "";
            for (int i = 0; i < _requirementsTaskUse.Count; i++)
            {
                _taskInfo.RequirementDescription = $"{_taskInfo.RequirementDescription}\n";
                _taskInfo.RequirementDescription = $"{_taskInfo.RequirementDescription}{_taskController.GetPrefixRequirement()}{_requirementsTaskUse[i].GetTaskInfo().Name}";
            }

            _activated = true;
            _objectWrapper?.GetControllerWrappaer().gameObject.SetActive(true);
            _objectWrapper?.GetControllerWrappaer()?.SetController(gameObject);
            // Initial states are applied only when assigned; an unassigned one leaves the
            // wrapper's current state in place.
            if (_initNormalState != null)
            {
                _objectWrapper?.SetNormalState(_initNormalState);
            }

            if (_initUsedState != null)
            {
                _objectWrapper?.SetUsedState(_initUsedState);
            }
            // The controller from Init is needed here and, when there are requirements, for the
            // prefix above.
            _taskController.ActivateTask(this);
        }

        public void SetActivated(bool activated)
        {
            _activated = activated;
            _activeIcon?.Invoke(activated);
        }

        public void Init(TaskController taskController)
        {
            _taskController = taskController;
            // Starts inactive: the object is shown, but the task stays unactivated until
            // CreateAndActivated or DoStart runs.
            gameObject.SetActive(true);
            _activated = false;
        }

        public void DoStart()
        {
            _activated = true;
            _taskController.ActivateTask(this);
            _objectWrapper?.GetControllerWrappaer()?.SetController(gameObject);
        }

        public void ResetActivated()
        {
            _activated = false;
            _objectWrapper?.GetControllerWrappaer()?.SetController(null);
        }

        /// <summary>
        /// Falls back from the work point to the wrapper's own position, and to the origin when
        /// there is no wrapper.
        /// </summary>
        public Vector3 GetDoTaskPosition()
        {
            Transform workPointTransform = _objectWrapper?.GetWorkPoint()?.GetTransform();
            if (workPointTransform == null)
            {
                workPointTransform = _objectWrapper?.transform;
            }

            return workPointTransform == null ? Vector3.zero : workPointTransform.position;
        }
        
        public WorkPoint GetWorkPoint()
        {
            return _objectWrapper?.GetWorkPoint();
        }

        public WorkPoint GetUnusedWorkPoint()
        {
            return _objectWrapper?.GetUnusedWorkPoint();
        }
        
        public void UseWorkPoint(JobType jobType)
        {
            _objectWrapper?.GetWorkPoint().Use(jobType);
        }

        /// <summary>
        /// A task without a wrapper or without a work point counts as unused.
        /// </summary>
        public bool IsUsedWorkPoint()
        {
            if (_objectWrapper == null) return false;
            if (_objectWrapper.GetWorkPoint() == null) return false;
            return _objectWrapper.GetWorkPoint().IsUsed();
        }
        
        public JobType GetUsedBySpecialistJobType()
        {
            // Without a wrapper or a work point the answer is AnySpecialist.
            if (_objectWrapper == null) return JobType.AnySpecialist;
            if (_objectWrapper.GetWorkPoint() == null) return JobType.AnySpecialist;
            return _objectWrapper.GetWorkPoint().GetUsedBySpecialistJobType();
        }
        
        public IEnumerator TryDo(SpecialistController characterController)
        {
            // The specialist check comes first, so a specialist lacking the skill is logged as
            // SpecialistFail even when requirements would also stop the task. Failure entries
            // carry the current requirement text.
            if (!characterController.CanDoTask(_taskInfo))
            {
                _taskController.RegisterLoggedTask(new LoggedTask(
                    characterController.Id, 
                    characterController.SpecialistName,
                    characterController.SpecialistSprite,
                    Id, 
                    _taskInfo.Name, 
                    _taskInfo.TaskSprite,
                    TaskResultType.SpecialistFail,
                    _taskInfo.RequirementDescription, 
                    _taskInfo.Skill, 
                    _taskInfo.JobType));
                yield break;
            }

            // A true result from CheckRequirements is logged as RequirementFail and ends the
            // attempt without changing any state.
            if (_taskController.CheckRequirements(_requirementsTaskUse))
            {
                _taskController.RegisterLoggedTask(new LoggedTask(
                    characterController.Id, 
                    characterController.SpecialistName,
                    characterController.SpecialistSprite,
                    Id, 
                    _taskInfo.Name, 
                    _taskInfo.TaskSprite,
                    TaskResultType.RequirementFail,
                    _taskInfo.RequirementDescription, 
                    _taskInfo.Skill, 
                    _taskInfo.JobType));

                yield break;
            }
            // The finish icon is shown and the task deactivated before the animation starts. The
            // success entry is logged only after the animation ends, using the specialist's
            // finished sprite and the success text.
            _finishIcon?.Invoke(true);
            _activated = false;
            yield return PlayAnimationDoTask();
            _taskController?.RegisterLoggedTask(new LoggedTask(
                characterController.Id, 
                characterController.SpecialistName,
                characterController.SpecialistSpriteFinished,
                Id, 
                _taskInfo.Name, 
                _taskInfo.TaskSprite,
                TaskResultType.Success,
                _taskInfo.TextSuccess, 
                _taskInfo.Skill, 
                _taskInfo.JobType));
        }

        private IEnumerator PlayAnimationDoTask()
        {
            DOTweenAnimation anim = _objectWrapper.GetFadeAnimationState();
            float duration = anim.duration;
            // Rescales the fade tween to the controller's hide duration. A tween authored at 2
            // seconds with a 0.5-second hide duration gets a time scale of 4 and finishes in 0.5
            // seconds. The authored duration is saved in duration and restored at the end.
            float timescale = anim.duration / _taskController.HideObjectTaskAnimationDuration;
            anim.duration = _taskController.HideObjectTaskAnimationDuration;
            
            anim.GetTweens().ForEach((t) =>
            {
                // Each tween is rewound so the hide always starts from its beginning.
                t.Rewind(true);
                t.SetEase(_taskController.HideObjectTaskAnimationCurve);
                t.timeScale = timescale;
            });
            
            anim.DOPlayForward();
            
            yield return new WaitForSeconds(anim.duration);
            
            // The object is fully faded out when the sound plays and each usable object is used,
            // so their changes happen out of sight; null entries are skipped.
            _taskController?.GetPlaySoundEvent()?.Invoke(_doTaskSound);
            _usableObjects.ForEach(uO =>
            {
                if(uO != null)
                {
                    uO.Use();
                }
            });
            
            yield return new WaitForSeconds(_taskController.ShowObjectTaskAnimationDelay);
            
            // While the object is hidden, normal-state parts are swapped for used-state parts and
            // the change particles play. The object then fades back in as the tween plays
            // backwards with the show curve.
            _objectWrapper?.GetNormalState()?.ForEach(c => c.SetVisible(false));
            
            var particleSystem = _objectWrapper?.GetChangeStateParticleSystem();
            if (particleSystem != null)
            {
                particleSystem.Play();
            }
            
            _objectWrapper?.GetUsedState()?.ForEach(c => c.SetVisible(true));
            anim.GetTweens().ForEach((t) => { t.SetEase(_taskController.ShowObjectTaskAnimationCurve); });
            anim.DOPlayBackwards();
            
            yield return new WaitForSeconds(anim.duration);
            anim.duration = duration;
        }

        public Vector3 GetIconPosition()
        {
            // Falls back to the task's own position when there is no wrapper or no icon anchor.
            return _objectWrapper != null && _objectWrapper.GetIconAnchor() != null ? _objectWrapper.GetIconAnchor().position : transform.position;
        }

        public TaskInfo GetTaskInfo()
        {
            return _taskInfo;
        }

        public Sprite GetIconTask()
        {
            return _taskInfo.TaskSprite;
        }

        public Transform GetCameraParent()
        {
            return _objectWrapper != null && _objectWrapper.GetCameraPosition() != null ? _objectWrapper.GetCameraPosition() : transform;
        }

        public int GetId()
        {
            return Id;
        }

        public void OnIconClick()
        {
            _taskController?.ActivatedNewTask(this);
        }

        public void OnEnterOver()
        {
            _taskController?.ShowPopup(this);
            SetOverSelect(true);
        }

        public void OnExitOver()
        {
            _taskController?.HidePopup();
            SetOverSelect(false);
        }

        public List<GameTask> GetRequirements()
        {
            return _requirementsTaskUse;
        }

        public void SetOverSelect(bool select)
        {
            // Only a change of state has any effect, so repeated hover events play the over sound
            // once, on the change to selected.
            if (_selected == select)
            {
                return;
            }
            if (select) 
            {
                _taskController?.PlaySoundOver();
            }
            
            _selected = select;
        }

        public void OpenTask()
        {
            // A task without a wrapper does nothing. Otherwise the wrapper is shown, the objects
            // blocking the view are hidden, and the select sound plays unless it is already
            // playing.
            if (_objectWrapper == null)
            {
                return;
            }

            if (!_objectWrapper.gameObject.activeSelf)
            {
                _objectWrapper.gameObject.SetActive(true);
            }

            _objectWrapper.GetHideObjects()?.ForEach(o => { o?.SetVisible(false); });
            if(!_playingSound)
                PlaySound();
        }

        public void CloseTask()
        {
            // Unlike OpenTask there is no wrapper check here, so a wrapper must be assigned.
            _objectWrapper.GetHideObjects()?.ForEach(o => { o?.SetVisible(true); });
        }

        public string GetName()
        {
            return GetTaskInfo().Name;
        }

        public Sprite GetSprite()
        {
            return GetTaskInfo().TaskSprite;
        }

        public IEnumerator PlayAnimFadeInTask(CameraBehaviour cameraBehaviour, float time)
        {
            // Fades the blocking objects out over the same time the camera takes to reach the
            // do-task view; the coroutine ends when the camera move ends.
            _objectWrapper.GetHideObjects().ForEach(o => { o?.Fade(0, time);});
            yield return cameraBehaviour.MoveCameraToTarget(_objectWrapper.GetCameraPositionDoTask(), true, time);
        }

        public IEnumerator PlayAnimFadeOutTask(CameraBehaviour cameraBehaviour,Transform cameraPosition, float time)
        {
            _objectWrapper.GetHideObjects().ForEach(o => { o?.Fade(1, time);});
            yield return cameraBehaviour.MoveCameraToTarget(cameraPosition, false, time);
        }

        public DoTaskDirection GetAnimType()
        {
            return _objectWrapper.GetDoTaskDirection();
        }

        public bool IsFinishedPhase()
        {
            return _taskInfo.IsFinishPhase;
        }

        public string GetPhaseName()
        {
            return _taskInfo.NamePhase;
        }

        public void PlaySound()
        {
            // Without a sound or a clip nothing plays, and _playingSound stays unset.
            if (_selectSound == null || _selectSound.clip == null)
            {
                return;
            }
            
            if (!_playingSound)
            {
                _taskController?.GetPlaySoundEvent()?.Invoke(_selectSound);
                _playingSound = true;
                // Clears the flag after one clip length, which is what blocks overlapping replays.
                StartCoroutine(CheckPlyingSound(_selectSound.clip.length));
            }
        }

        private IEnumerator CheckPlyingSound(float delta)
        {
            yield return new WaitForSeconds(delta);
            _playingSound = false;
        }
    }
}
