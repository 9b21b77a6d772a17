/*
 * Portrait of one dialogue speaker whose selection is shown by scale, outline and name. Init loads
 * the character's sprites at native size and starts the portrait at the unselected scale.
 * SetActive switches between full size with outline and name visible, and the smaller unselected
 * look.
 */
namespace GameUI
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    
    [System.Serializable]
    public class SpeakerWidget : MonoBehaviour
    {
        #region Inspector

        [SerializeField] private Game.SpeakerType _speakerType;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private RectTransform _baseRectTransform;
        [SerializeField] private Image _image;
        [SerializeField] private Image _shadow;
        [SerializeField] private Image _outline;

        #endregion Inspector

        private float _scaleUnselected;

        public void Init(Game.CharacterModel character, float scaleUnselected)
        {
            _name.text = character.GetName();
            _image.sprite = character.GetSprite();
            _image.SetNativeSize();

            _shadow.sprite = character.GetShadow();
            _shadow.SetNativeSize();

            _outline.sprite = character.GetOutline();
            _outline.SetNativeSize();

            // Stored for SetActive. For example, 0.8 draws an unselected speaker at 80 percent of
            // full size.
            _scaleUnselected = scaleUnselected;
            _baseRectTransform.localScale = Vector3.one * _scaleUnselected;
        }

        public Game.SpeakerType GetSpeakerType()
        {
            return _speakerType;
        }

        /// <summary>
        /// Does not activate or deactivate the GameObject. It only changes the outline, the name
        /// and the scale.
        /// </summary>
        public void SetActive(bool active)
        {
            _outline.enabled = active;
            _baseRectTransform.localScale = Vector3.one * (active ? 1 : _scaleUnselected);
            _name.enabled = active;
        }
    }
}
