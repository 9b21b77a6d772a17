using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// One clickable specialist card in SpecialistPanel. Init binds it to an id, icon, name,
    /// description list and click action. The card tracks two independent flags: selected, meaning
    /// the recorded choice, and active, meaning the currently highlighted card. RefreshState maps
    /// the two flags onto four overlay images and a slight enlargement of the icon.
    /// </summary>
    public class  SpecialistTab : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Image _normalImage;
        [SerializeField]
        private Image _selectImage;
        [SerializeField]
        private Image _selectedImage;
        [SerializeField]
        private Image _selectedGradientImage;
        [SerializeField]
        private TextMeshProUGUI _specialistName;
        /// <summary>
        /// Scale multiplier for the icon while the card is active. At 1.01 a base scale of 1
        /// becomes 1.01.
        /// </summary>
        [SerializeField]
        private float _scaleKoef = 1.01f;

        private int _specialistId;
        private UnityAction _action;
        private List<string> _specDescription;
        private bool _selected;
        private bool _active;
        
        private Vector3 baseScale;
        
        public int SpecialistId => _specialistId;

        private void Awake()
        {
            // The icon's scale is captured once here, so the enlargement in RefreshState never
            // compounds.
            baseScale = _image.transform.localScale;
        }

        public void Init(int specialistId, Sprite icon, string specName, List<string> specDescription, UnityAction action)
        {
            if (_button != null)
            {
                // Removing the listeners first keeps repeated Init calls from stacking handlers on
                // the button.
                _button.onClick.RemoveAllListeners();
                _button.onClick.AddListener(OnClick);
            }

            if (_image != null)
            {
                _image.sprite = icon;
                _image.SetNativeSize();
            }

            _action = action;
            _specialistId = specialistId;
            _specDescription = specDescription;
            _specialistName.text = specName;
        }

        public void OnClick()
        {
            _action?.Invoke();
        }

        public void SetActiveSpesialict(bool active)
        {
            _active = active;
            RefreshState();
        }

        private void RefreshState()
        {
            // The active flag takes precedence: an active card shows the selected and gradient
            // images whether or not it is selected. A selected but inactive card shows the select
            // image, and a card with neither flag shows the normal image.
            _normalImage.enabled = !_selected && !_active;
            _selectImage.enabled = _selected && !_active;
            _selectedImage.enabled = _active;
            _selectedGradientImage.enabled = _active;
            
            _image.transform.localScale = _active ? baseScale * _scaleKoef : baseScale;
        }

        public void SetSelected(bool selected)
        {
            _selected = selected;
            RefreshState();
        }

        public List<string> GetDescription()
        {
            return _specDescription;
        }
    }
}
