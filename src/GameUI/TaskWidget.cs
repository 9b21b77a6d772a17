/*
 * Displays one slot of a task log, either empty or holding a logged task with its name,
 * specialist, job and result icons, and a clear button. A parent wires callbacks through Init,
 * fills the slot with InitData and later Refresh, and empties it with Clear. Clicks go to the
 * parent's click callback, or to a separate callback once the task is finished. Finished, selected
 * and hovered states decide which top and body sprites are shown, and selection also stretches and
 * lifts the body. Drag-and-drop components reorder slots through the task's order value, and a
 * changed order resets a non-successful result to Unknown.
 */
using System.Collections;
using System.Collections.Generic;
using Game;
using GameSound;
using GameUI.DragDrop;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace GameUI
{
    public class TaskWidget : BaseWidget, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler,
        IDragDropItemClient, IDragDropReorderClient, IDragDropTarget
    {
        [SerializeField] private int _charNameMaxCount = 20;
        [SerializeField] private Image _iconSpecialist;
        [SerializeField] private TextMeshProUGUI _taskName;
        [SerializeField] private Image _iconJob;
        [SerializeField] private Image _iconResult;
        [SerializeField] private Button _clearButton;
        [SerializeField] private float _selectScale = 1.1f;
        [SerializeField] private float _selectUpOffsetPosition = 9f;
        [SerializeField] private Image _topImage;
        [SerializeField] private Image _bodyImage;
        [SerializeField] private Sprite _normalTop;
        [SerializeField] private Sprite _highlightTop;
        [SerializeField] private Sprite _finishedTop;
        [SerializeField] private Sprite _normalBody;
        [SerializeField] private Sprite _highlightBody;
        [SerializeField] private Sprite _finishedBody;
        [SerializeField] private Transform _arrowUp;
        [SerializeField] private Transform _arrowDown;
        [SerializeField] private Transform _arrowLeft;
        [SerializeField] private Transform _arrowRight;

        [SerializeField] private TweenAnimationPlayer _goToTargetTweenPlayer;
        [SerializeField] private TweenAnimationPlayer _doTaskTweenPlayer;
        [SerializeField] private AnimationCurve _scaleArrowAnimationCurve;

        [SerializeField] private AudioModel _animationSound;
        [SerializeField] private PlayAnimationEvent _startPlayAnimation;

        [SerializeField] private OpenPopupTaskEvent _openPopupTaskEvent;
        [SerializeField] private UnityEvent _closePopupTaskEvent;
        [SerializeField] private OverSelectEvent _overSelectEvent;

        private UnityAction<TaskWidget> _onClick;
        private UnityAction _orderChanged;

        private UnityAction<int> _onClearClick;
        private UnityAction _clickFinished;

        private Button _button;
        private ScrollRect _scrollRect;
        private int _specialistId;
        private int _taskId;
        /// <summary>
        /// Stays -1 until SetIndex is called; the waterfall widget sets it to the slot's position.
        /// </summary>
        private int _index = -1;
        private bool _inited;
        private bool _finished;
        private bool _select;
        private Vector3 _baseScale = Vector3.one;
        private Vector3 _basePosition = Vector3.one;

        private Transform _transform;
        public int SpecialistId => _specialistId;
        public int TaskId => _taskId;

        public int Index => _index;

        public int GetSiblingIndex() => _transform.GetSiblingIndex();
        public LoggedTask model => _model;

        /// <summary>
        /// Holds only the arrow objects that are assigned, so drag start and drag end can hide and
        /// show them together.
        /// </summary>
        private readonly List<GameObject> _arrows = new List<GameObject>(4);

        private LoggedTask _model;
        private DragDropItem _dragDropItem;
        private DragDropReorder _dragDropReorder;

        protected override void Awake()
        {
            base.Awake();

            _transform = transform;

            _button = GetComponent<Button>();
            _dragDropReorder = GetComponent<DragDropReorder>();
            _dragDropItem = GetComponent<DragDropItem>();
            // Dragging stays off until SetDragEnabled(true) is called, so a fresh slot cannot be
            // dragged.
            _dragDropItem.enabled = false;

            // Drag start hides the arrows, drops the button listeners and closes the popup, so a
            // drag does not also count as a click; drag end restores the arrows and the listeners.
            _dragDropItem.onBeginDrag += DragDropItemOnBeginDrag;
            _dragDropItem.onEndDrag += DragDropItemOnEndDrag;

            // Clear runs first, so the slot starts empty with ids of -1.
            Clear();
            // The body's layout scale and position become the reference values that selection
            // scales and offsets from, before SetSelect(false) puts the body there.
            _baseScale = _bodyImage.transform.localScale;
            _basePosition = _bodyImage.transform.localPosition;
            SetSelect(false);
            SetOverSelect(false);

            // Arrow fields left empty in the inspector are skipped by AddArrow.
            _arrows.Clear();
            AddArrow(_arrowLeft);
            AddArrow(_arrowRight);
            AddArrow(_arrowDown);
            AddArrow(_arrowUp);
        }

        private void AddArrow(Transform arrow)
        {
            if (arrow == null)
            {
                return;
            }

            _arrows.Add(arrow.gameObject);
        }

        private void SetArrowsActive(bool value)
        {
            foreach (var arrow in _arrows)
            {
                arrow.SetActive(value);
            }
        }

        public void SetDragEnabled(bool value)
        {
            _dragDropItem.enabled = value;
        }

        private void DragDropItemOnBeginDrag(PointerEventData obj)
        {
            SetArrowsActive(false);
            ClearButtonsListeners();
            ClosePopup();
        }

        private void DragDropItemOnEndDrag(PointerEventData obj)
        {
            SetArrowsActive(true);
            SetupButtonsListeners();
        }

        private void Start()
        {
            SetupButtonsListeners();
        }

        private void ClearButtonsListeners()
        {
            _button.onClick.RemoveAllListeners();
            _clearButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Existing listeners are removed first, so calling this in Start and again after every
        /// drag never attaches a handler twice.
        /// </summary>
        private void SetupButtonsListeners()
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(OnClick);

            _clearButton.onClick.RemoveAllListeners();
            _clearButton.onClick.AddListener(OnClearClick);
        }

        /// <summary>
        /// Returns the slot to its empty state: ids become -1, the task and its finished flag are
        /// dropped, the icons are hidden, and the clear button stays visible but cannot be clicked.
        /// </summary>
        public void Clear()
        {
            _taskId = -1;
            _specialistId = -1;
            _taskName.text = "";
            _iconSpecialist.enabled = false;
            _iconJob.enabled = false;
            _iconResult.enabled = false;

            _clearButton.gameObject.SetActive(true);
            _clearButton.interactable = false;

            _inited = false;
            _model = null;
            _finished = false;
        }

        /// <summary>
        /// Fills the slot for a newly placed task and marks it as inited, which makes the waterfall
        /// widget open the task on click instead of reporting an empty slot. The removeTask
        /// callback receives the task id when the clear button is pressed.
        /// </summary>
        public void InitData(LoggedTask model, Sprite iconResult, UnityAction<int> removeTask)
        {
            _model = model;

            _taskId = model.taskId;
            _specialistId = model.specialistId;
            var tName = model.taskName;
            // For example, with the default limit of 20, a 25-character name shows its first 20
            // characters followed by "...", while a name of exactly 20 characters is shown whole.
            var clampName = tName.Length > _charNameMaxCount ? $"{tName.Substring(0, _charNameMaxCount)}..." : tName;
            _taskName.text = clampName;

            _iconSpecialist.sprite = model.specialistSprite;
            // SetNativeSize resizes the image to the sprite's own pixel size, so icons of
            // different sizes keep their proportions.
            _iconSpecialist.SetNativeSize();
            _iconSpecialist.enabled = true;

            _iconJob.sprite = model.jobSprite;
            _iconJob.SetNativeSize();
            _iconJob.enabled = true;

            // A null result sprite hides the result icon instead of showing an empty image.
            if (iconResult == null)
                _iconResult.enabled = false;
            else
            {
                _iconResult.enabled = true;
                _iconResult.sprite = iconResult;
            }

            _clearButton.interactable = true;

            _inited = true;

            _onClearClick = removeTask;
        }

        /// <summary>
        /// Only the left and right arrows are set here; the up and down arrows keep whatever state
        /// they already have.
        /// </summary>
        public void SetArrows(bool left, bool right)
        {
            if (_arrowLeft != null)
                _arrowLeft.gameObject.SetActive(left);

            if (_arrowRight != null)
                _arrowRight.gameObject.SetActive(right);
        }

        /// <summary>
        /// Updates the specialist and result, and applies the finished sprites only for finished
        /// tasks. The clear button is hidden only for finished tasks.
        /// </summary>
        public void Refresh(LoggedTask model, Sprite iconResult, bool finished,
            UnityAction clickFinished)
        {
            // Unlike InitData, this leaves the name, job icon, task id and inited flag unchanged.
            _model = model;

            _finished = finished;
            _specialistId = model.specialistId;
            _iconSpecialist.sprite = model.specialistSprite;
            _iconSpecialist.SetNativeSize();

            if (iconResult == null)
            {
                _iconResult.enabled = false;
            } else {
                _iconResult.enabled = true;
                _iconResult.sprite = iconResult;
            }

            _clickFinished = clickFinished;
            _clearButton.gameObject.SetActive(!finished);
            _topImage.sprite = _finished ? _finishedTop : (_select ? _highlightTop : _normalTop);
            _bodyImage.sprite = _finished ? _finishedBody : (_select ? _highlightBody : _normalBody);
        }

        /// <summary>
        /// A finished slot sends the click to the callback from Refresh; any other slot, empty or
        /// filled, reports itself to the parent's click callback.
        /// </summary>
        private void OnClick()
        {
            if (_finished)
            {
                _clickFinished?.Invoke();
                return;
            }

            _onClick?.Invoke(this);
        }

        /// <summary>
        /// The remove callback must run before Clear, because Clear resets the task id to -1.
        /// </summary>
        private void OnClearClick()
        {
            _inited = false;
            _onClearClick?.Invoke(_taskId);
            Clear();
            ClosePopup();
        }


        /// <summary>
        /// Example: with a base scale of (1,1,1), the default factor of 1.1 and an offset of 9, a
        /// selected unfinished body becomes (1,1.1,1) and moves 9 units up. Finished slots and
        /// deselected slots return to the base values read in Awake.
        /// </summary>
        public void SetSelect(bool select)
        {
            _select = select;

            _topImage.sprite = _finished ? _finishedTop : (select ? _highlightTop : _normalTop);
            _bodyImage.sprite = _finished ? _finishedBody : (select ? _highlightBody : _normalBody);

            _bodyImage.transform.localScale =
                !_finished && select
                    ? new Vector3(_baseScale.x, _baseScale.y * _selectScale, _baseScale.z)
                    : _baseScale;
            _bodyImage.transform.localPosition = !_finished && select
                ? new Vector3(_basePosition.x, _basePosition.y + _selectUpOffsetPosition, _basePosition.z)
                : _basePosition;
        }

        /// <summary>
        /// Changes only the sprites: it does not store the flag or move the body, so a later
        /// pointer exit or Refresh falls back to the stored selection.
        /// </summary>
        public void SetOverSelect(bool select)
        {
            _topImage.sprite = _finished ? _finishedTop : (select ? _highlightTop : _normalTop);
            _bodyImage.sprite = _finished ? _finishedBody : (select ? _highlightBody : _normalBody);
        }

        public void SetIndex(int index)
        {
            _index = index;
        }

        public void Init(ScrollRect scrollRect, UnityAction<TaskWidget> onClick, UnityAction orderChanged)
        {
            _onClick = onClick;
            _scrollRect = scrollRect;
            _orderChanged = orderChanged;
        }

        public bool IsInited()
        {
            return _inited;
        }

        public bool IsFinished()
        {
            return _finished;
        }

        /// <summary>
        /// No popup opens while this item is being dragged. The popup event gets this slot's rect
        /// and task id, and the over-select event fires only while the button is interactable.
        /// </summary>
        public void OpenPopup()
        {
            if (_dragDropItem.drag)
            {
                return;
            }

            _openPopupTaskEvent?.Invoke(transform as RectTransform, _taskId);

            if (_button.interactable)
            {
                _overSelectEvent?.Invoke(_taskId, true);
            }
        }

        /// <summary>
        /// Both close events fire even when no popup was opened.
        /// </summary>
        public void ClosePopup()
        {
            _closePopupTaskEvent?.Invoke();
            _overSelectEvent?.Invoke(_taskId, false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OpenPopup();

            // Hovering shows the highlight sprites whatever the selection is, except on finished
            // slots.
            _topImage.sprite = _finished ? _finishedTop : _highlightTop;
            _bodyImage.sprite = _finished ? _finishedBody : _highlightBody;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ClosePopup();

            // On exit the sprites return to the stored selection state, undoing the hover
            // highlight.
            _topImage.sprite = _finished ? _finishedTop : (_select ? _highlightTop : _normalTop);
            _bodyImage.sprite = _finished ? _finishedBody : (_select ? _highlightBody : _normalBody);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void PlayAnimGoToTask()
        {
            _goToTargetTweenPlayer?.Play();
        }

        public void StopAnimGoToTask()
        {
            _goToTargetTweenPlayer?.Stop();
        }

        public void PlayAnimDoTask(float time)
        {
            StartCoroutine(PlayDoTask(time));
        }

        /// <summary>
        /// Raises the sound event with the duration, shows the task tween object and plays it over
        /// the given number of seconds, then hides the object once that time has passed.
        /// </summary>
        IEnumerator PlayDoTask(float time)
        {
            _startPlayAnimation?.Invoke(_animationSound, time);

            _doTaskTweenPlayer.gameObject.SetActive(true);
            _doTaskTweenPlayer?.Play(time);

            yield return new WaitForSeconds(time);

            _doTaskTweenPlayer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Turning interaction off also blocks dragging, since allowDragDrop requires the button to
        /// be interactable.
        /// </summary>
        public void SetInteractable(bool interactable)
        {
            _button.interactable = interactable;
            _clearButton.interactable = interactable;
        }

        /// <summary>
        /// Finished tasks and non-interactable slots cannot be picked up for dragging.
        /// </summary>
        bool IDragDropItemClient.allowDragDrop => !_finished && _button.interactable;

        /// <summary>
        /// Empty slots report order -1.
        /// </summary>
        public int order => _model == null ? -1 : _model.order;

        /// <summary>
        /// Empty slots and unchanged orders are ignored. A moved task that has not succeeded has
        /// its result reset to Unknown, while a successful result is kept.
        /// </summary>
        void IDragDropReorderClient.SetOrder(int newOrder)
        {
            if (_model == null)
            {
                return;
            }

            if (_model.order == newOrder)
            {
                return;
            }
            
            _model.order = newOrder;

            if (_model.result != TaskResultType.Success)
            {
                _model.result = TaskResultType.Unknown;
            }
        }

        void IDragDropReorderClient.ReportOrderChanged() => _orderChanged?.Invoke();

        /// <summary>
        /// Empty slots accept drops, and so does any task whose result is not Success; a slot
        /// holding a successful task refuses them.
        /// </summary>
        bool IDragDropTarget.dragTargetEnabled
        {
            get
            {
                if (_model == null)
                {
                    return true;
                }
                
                if (_model.result == TaskResultType.Success)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
