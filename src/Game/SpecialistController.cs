/*
 * Drives one worker character on a NavMesh. It walks to a work point with a looping move sound and
 * uses the point once it arrives. SpecialistInfo holds the serialized job type, sprites, name and
 * description, which the controller exposes as read-only properties. Each frame, Update turns the
 * agent's velocity into one of four direction codes for the Animator and holds each new code for
 * _timeDirection seconds. Awake must run first, since it caches the NavMeshAgent and the default
 * material. Work animations, skin choice, visibility and fades act on the Animator, the Spine
 * skeleton and the mesh renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameSound;
using Spine.Unity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Utils;

namespace Game
{
    [Serializable]
    public class SpecialistInfo
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old field name jobType when assets
        /// load.
        /// </summary>
        [FormerlySerializedAs("jobType")] [SerializeField]
        private JobType _jobType;

        [SerializeField] private Sprite _sprite;

        [SerializeField] private Sprite _spriteFinished;

        [SerializeField] private Sprite _spriteFull;

        [SerializeField] private string _specName;

        [SerializeField] private List<string> _specialistDescription;

        public JobType JobType => _jobType;
        public Sprite SpecialistSprite => _sprite;
        public Sprite SpecialistSpriteFinished => _spriteFinished;
        public Sprite SpecialistSpriteFull => _spriteFull;
        public string SpecialistName => _specName;
        public List<string> SpecialistDescription => _specialistDescription;

        public void SetSpecialistSprites(Sprite sprite, Sprite spriteFinished, Sprite spriteFull)
        {
            _sprite = sprite;
            _spriteFinished = spriteFinished;
            _spriteFull = spriteFull;
        }
    }

    public class SpecialistController : MonoBehaviour
    {
        /// <summary>
        /// Arrival threshold in world units, compared on the horizontal plane by
        /// CheckArrivedPosition.
        /// </summary>
        private const float MIN_DISTANCE_TO_TARGET = 0.001f;

        private const string DIRECTION_ANIMATOR_PARAMETR = "direction";
        private const string NEW_DIRECTION_ANIMATOR_PARAMETR = "newDirection";
        private const string SPEED_ANIMATOR_PARAMETR = "speed";
        private const string ACTION_ANIMATOR_PARAMETR = "action";

        [SerializeField] private SpecialistInfo _specialistInfo;
        private bool _isActive = false;
        private NavMeshAgent _agent;

        [SerializeField] private Material _selectMaterial;

        private Material _defaultMaterial;

        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private MeshRenderer _meshRenderer;
        [SerializeField] private Animator _animator;
        [SerializeField] private SkeletonMecanim _skeletonMecanim;
        [SerializeField] private ParticleSystem _leftWorkParticles;
        [SerializeField] private ParticleSystem _rightWorkParticles;
        [SerializeField] private bool _leftAnimationFlipFromRight = false;
        [SerializeField] private float _timeDirection = 2f;

        [SerializeField] private AudioModel _moveSound;
        [SerializeField] private SoundManager _soundManager;
        /// <summary>
        /// -1 means no move loop is playing; StopSoundMove checks this before stopping anything.
        /// </summary>
        private int _soundId = -1;

        /// <summary>
        /// _timeDirLast counts down the seconds before the direction may change again; _dirLast is
        /// the last code sent, reset to 0 when movement or work stops.
        /// </summary>
        private float _timeDirLast = 0;
        private int _dirLast = 0;

        /// <summary>
        /// Kept so the next SetTargetTask can Clear the previous point before taking a new one.
        /// </summary>
        private WorkPoint _lastPoint;

        public SpecialistInfo SpecialistInfo => _specialistInfo;
        public JobType JobType => _specialistInfo.JobType;
        public Sprite SpecialistSprite => _specialistInfo.SpecialistSprite;
        public Sprite SpecialistSpriteFinished => _specialistInfo.SpecialistSpriteFinished;
        public string SpecialistName => _specialistInfo.SpecialistName;
        public List<string> SpecialistDescription => _specialistInfo.SpecialistDescription;
        /// <summary>
        /// Unity's instance ID, unique among loaded objects during a session.
        /// </summary>
        public int Id => GetInstanceID();

        private void Awake()
        {
            _agent = GetComponent<NavMeshAgent>();
            // Rotation stays off because facing comes from Animator direction codes and the
            // skeleton flip, not from the transform.
            _agent.updateRotation = false;
            _agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            // Cached so SetActive can restore the material after showing the select material.
            if (_spriteRenderer != null)
                _defaultMaterial = _spriteRenderer.material;
        }

        public void EnableMove(bool enable)
        {
            // Stops coroutines started on this component, so an arrival wait started here ends and
            // its callback never uses the point.
            StopAllCoroutines();
            _agent.enabled = enable;
            // Disabling resets the direction code to 0 so the Animator goes back to its default
            // facing.
            if (_animator != null && !enable)
            {
                _dirLast = 0;
                _animator?.SetTrigger(NEW_DIRECTION_ANIMATOR_PARAMETR);
                _animator?.SetInteger(DIRECTION_ANIMATOR_PARAMETR, _dirLast);
            }
            
            StopSoundMove();
        }

        public void StopSoundMove()
        {
            if (_soundId >= 0)
            {
                _soundManager.StopSound(_soundId);
                _soundId = -1;
            }
        }

        public void SetDestination(Vector3 target)
        {
            _agent?.SetDestination(target);
        }

        public void SetActive(bool active)
        {
            _isActive = active;
            _spriteRenderer.material = active ? _selectMaterial : _defaultMaterial;
        }

        public IEnumerator SetTargetTask(WorkPoint point)
        {
            // The previous work point is released before the new one is stored.
            _lastPoint?.Clear();

            _lastPoint = point;
            var position = point.GetTransform().position;

            _agent?.SetDestination(position);

            // The loop id is kept so StopSoundMove can stop it on arrival or when movement is
            // disabled; a loop still playing from an earlier walk is stopped first.
            StopSoundMove();
            _soundId = _soundManager.PlaySoundLoop(_moveSound);

            // The callback runs only on arrival. It uses the point with this specialist's job type
            // and stops the move loop.
            yield return CheckArrivedPosition(position, () =>
            {
                point.Use(_specialistInfo.JobType);
                StopSoundMove();
            });
        }

        /// <summary>
        /// Checks, that specialist reach position
        /// </summary>
        private IEnumerator CheckArrivedPosition(Vector3 position, UnityAction unityAction)
        {
            var arrivedTask = false;

            while (!arrivedTask)
            {
                // calculate distance without height differences
                var distance = Vector3.Distance(
                    new Vector3(transform.position.x, position.y, transform.position.z), position);

                if (distance < MIN_DISTANCE_TO_TARGET)
                {
                    unityAction?.Invoke();
                    arrivedTask = true;
                    yield break;
                }

                // Polls every 0.3 seconds rather than every frame, so arrival can be noticed up to
                // 0.3 seconds late.
                yield return new WaitForSeconds(0.3f);
            }
        }

        public bool CanDoTask(TaskInfo taskInfo)
        {
            // The job types are combined as bits. For example, flags 0b011 can do a task needing
            // 0b010 because the AND gives 0b010, which is non-zero.
            return (JobType & taskInfo.JobType) != 0;
        }

        private void Update()
        {
            if (_animator == null)
                return;

            // Speed is sent every frame, even when stopped, so the Animator can switch between
            // idle and walking.
            _animator?.SetFloat(SPEED_ANIMATOR_PARAMETR, _agent.velocity.magnitude);

            var dir = 0;
            var velocity = _agent.velocity;

            // Below 0.01 the direction is not recomputed, so an idle character keeps its last
            // facing.
            if (_agent.velocity.magnitude < 0.01f)
            {
                return;
            }

            if (_timeDirLast > 0f)
                _timeDirLast -= Time.deltaTime;

            if (_timeDirLast <= 0f)
            {
                // The larger horizontal axis wins: velocity (2, 0, -1) gives 3, and (-0.5, 0, -1)
                // gives 0.
                if (Mathf.Abs(velocity.x) > Mathf.Abs(velocity.z))
                {
                    dir = velocity.x > 0f ? 3 : 1;
                }
                else
                {
                    dir = velocity.z > 0f ? 2 : 0;
                }

                // The hold timer restarts only on a real change, and while it runs no new
                // direction is computed, so turns shorter than _timeDirection are not shown.
                if (_dirLast != dir)
                {
                    _timeDirLast = _timeDirection;
                    SetFlip(dir);
                    _animator?.SetTrigger(NEW_DIRECTION_ANIMATOR_PARAMETR);
                    _animator?.SetInteger(DIRECTION_ANIMATOR_PARAMETR, dir);
                }

                _dirLast = dir;
            }
        }

        private void SetFlip(int dir)
        {
            if (_skeletonMecanim == null)
                return;

            // Only code 1 flips, and only when the left pose is drawn by mirroring the right; any
            // other code sets FlipX back to false.
            _skeletonMecanim.skeleton.FlipX = dir == 1 && _leftAnimationFlipFromRight;
        }

        public void PlayWorkAnim(DoTaskDirection doTaskDirection)
        {
            if (_animator == null)
                return;

            // The trigger fires before the direction is set, matching the order Update uses.
            _animator?.SetTrigger(NEW_DIRECTION_ANIMATOR_PARAMETR);

            switch (doTaskDirection)
            {
                case DoTaskDirection.Left:
                    // Left uses code 1 with the flip, matching the walking codes, so the same
                    // Animator states serve work and movement.
                    SetFlip(1);
                    _animator?.SetInteger(DIRECTION_ANIMATOR_PARAMETR, 1);
                    _leftWorkParticles?.Play();
                    break;
                case DoTaskDirection.Right:
                    _animator?.SetInteger(DIRECTION_ANIMATOR_PARAMETR, 3);
                    _rightWorkParticles?.Play();
                    break;
            }

            // The action flag stays true until StopWorkAnim clears it.
            _animator?.SetBool(ACTION_ANIMATOR_PARAMETR, true);
        }

        public void StopWorkAnim()
        {
            if (_animator == null)
                return;

            // StopEmittingAndClear removes live particles at once instead of letting them fade
            // out.
            _leftWorkParticles?.Stop(withChildren: true, stopBehavior: ParticleSystemStopBehavior.StopEmittingAndClear);
            _rightWorkParticles?.Stop(withChildren: true, stopBehavior: ParticleSystemStopBehavior.StopEmittingAndClear);

            _dirLast = 0;
            _animator?.SetInteger(DIRECTION_ANIMATOR_PARAMETR, _dirLast);
            _animator?.SetTrigger(NEW_DIRECTION_ANIMATOR_PARAMETR);
            _animator?.SetBool(ACTION_ANIMATOR_PARAMETR, false);
        }

        /// <summary>
        /// Sets male spine model for male specialist and female model for female character
        /// </summary>
        public void SetSpecialistByCharacter(CharacterType characterType, Sprite sprite, Sprite spriteFinished,
            Sprite spriteFull)
        {
            // Any CharacterType other than Boy gets the Girl skin.
            _skeletonMecanim.skeleton.SetSkin(characterType == CharacterType.Boy ? "Boy" : "Girl");
            // Overwrites the serialized sprites, so SpecialistSprite and SpecialistSpriteFinished
            // return the new ones from now on.
            _specialistInfo.SetSpecialistSprites(sprite, spriteFinished, spriteFull);
        }

        public void SetVisible(bool enable)
        {
            _meshRenderer.enabled = enable;
            // Turning the Animator off with the mesh stops it from updating while the character is
            // hidden.
            _animator.enabled = enable;
        }

        public void FadeIn(float duration)
        {
            // Fades the material alpha to 0 over duration and stops the Animator at once, leaving
            // the character frozen while it disappears.
            _meshRenderer.material.DOFade(0f, duration);
            _animator.enabled = false;
        }

        public void FadeOut(float duration)
        {
            // The Animator is turned back on first, so the character animates while its alpha
            // rises to 1.
            _animator.enabled = true;
            _meshRenderer.material.DOFade(1f, duration);
        }
    }
}
