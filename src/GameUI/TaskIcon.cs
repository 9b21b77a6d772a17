/*
 * Screen-space marker that follows a world position supplied by an IIconSetter. Init takes the
 * main camera, registers TransformUpdate with its CameraBehaviour, fills in the name and sprite,
 * and gives the setter callbacks that recolor the background and toggle the finished mark. Pointer
 * events go back to the setter. Clear unregisters the camera listener and moves the icon back to
 * where it was at Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
    public class TaskIcon : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// The position at Awake. Clear moves the icon back here.
        /// </summary>
        private UnityEngine.Vector3 _hidePosition;
        private IIconSetter _iconSetter;
        private Camera _camera;
        private CameraBehaviour _cameraBehaviour;

        [SerializeField] private UnityEngine.UI.Image _background;
        [SerializeField] private UnityEngine.UI.Image _jobImage;
        [SerializeField] private UnityEngine.UI.Image _finished;
        [SerializeField] private TextMeshProUGUI _titlePopup;
        [SerializeField] private UnityEngine.UI.Image _titlePopupBackground;

        /// <summary>
        /// Colors chosen through SetActive, which the setter calls via the callback handed over in
        /// Init.
        /// </summary>
        private UnityEngine.Color _activeColor;
        private UnityEngine.Color _usedColor;

        private bool _selected;
        private bool _used;

        public bool Used => _used;

        private void Awake()
        {
            _used = false;
            // Recorded before any Init, so this is the icon's resting place while it is unused.
            _hidePosition = transform.position;
        }

        private void Start()
        {
            _finished.enabled = false;
        }

        private void TransformUpdate()
        {
            // Skips repositioning until Init has run, and again after Clear.
            if (_iconSetter == null || !_used)
                return;

            Vector3 screenPoint = _camera.WorldToScreenPoint(_iconSetter.GetIconPosition());
            // Z is zeroed so the icon keeps a flat screen-space depth and does not take the camera
            // distance.
            screenPoint.Set(screenPoint.x, screenPoint.y, 0f);
            transform.SetPositionAndRotation(screenPoint, Quaternion.identity);
        }

        private void SetActive(bool active)
        {
            _background.color = active ? _activeColor : _usedColor;
        }

        private void SetFinished(bool finished)
        {
            _finished.enabled = finished;
        }

        public void Init(IIconSetter iconSetter, Color activeColor, Color usedColor)
        {
            // Requires Camera.main to exist and to carry a CameraBehaviour component.
            _camera = Camera.main;
            _cameraBehaviour = _camera.GetComponent<CameraBehaviour>();
            _cameraBehaviour.AddListenerTransformCamera(TransformUpdate);

            _titlePopup.text = iconSetter.GetName();
            _jobImage.sprite = iconSetter.GetSprite();
            _jobImage.SetNativeSize();
            
            _iconSetter = iconSetter;
            // The setter now controls the background color and the finished mark through these two
            // methods.
            iconSetter.SetActions(SetActive, SetFinished);
            _used = true;
            _activeColor = activeColor;
            _usedColor = usedColor;
            // Starts in the active color, with the title popup hidden.
            _background.color = activeColor;
            HidePopup();
        }

        public void ShowPopup()
        {
            SetVisiblePopup(true);
        }

        public void HidePopup()
        {
            SetVisiblePopup(false);
        }

        public void SetVisiblePopup(bool visible)
        {
            _titlePopup.enabled = visible;
            _titlePopupBackground.enabled = visible;
        }

        public void Clear()
        {
            // Clear removes the camera listener, which Init adds again, but does not drop the setter,
            // so pointer events still reach the old setter.
            _cameraBehaviour?.RemoveListenerTransformCamera(TransformUpdate);
            _used = false;
            // Resets the look to the active color with no finished mark, matching a fresh Init.
            _background.color = _activeColor;
            _finished.enabled = false;
            transform.SetPositionAndRotation(_hidePosition, Quaternion.identity);
        }

        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            // Hover is forwarded to the setter, which decides what to show.
            _iconSetter.OnEnterOver();
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            _iconSetter.OnExitOver();        
        }

        public void OnPointerClick(PointerEventData pointerEventData)
        {
            _iconSetter?.OnIconClick();     
        }

        public int GetId()
        {
            // Returns 0 before any setter has been assigned.
            return _iconSetter == null ? 0 : _iconSetter.GetId();
        }
    }
}
