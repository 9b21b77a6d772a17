/*
 * Shows a helper message for a limited time. SetText picks which of two helper figures is visible,
 * fills the text and stores a close callback. Show activates the widget, plays the _fadeOut player
 * and starts a timer that calls Close after _hideDelay seconds. Close plays _fadeIn and runs the
 * stored callback, whether the timer or the button reached it.
 */
namespace GameUI
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using TMPro;
    using Utils;
    using UnityEngine.Events;

    public class Helper : BaseWidget
    {
        #region Inspector

        [SerializeField] private float _hideDelay = 3;
        [SerializeField] private CanvasGroup _helper1;
        [SerializeField] private CanvasGroup _helper2;
        [SerializeField] private Image _arm1;
        [SerializeField] private Image _arm2;
        [SerializeField] private TextMeshProUGUI _text;

        [SerializeField] private TweenAnimationPlayer _fadeOut;
        [SerializeField] private TweenAnimationPlayer _fadeIn;

        [SerializeField] private Button _button;

        #endregion Inspector

        private UnityAction _closeAction;

        void Awake()
        {
            _button.onClick.AddListener(OnClick);
        }

        public void Show()
        {
            // Stopping earlier coroutines first means a pending timer from a previous Show cannot
            // close the new message early, and the full delay starts over.
            StopAllCoroutines();
            SetActive(true);
            _fadeIn.Stop();
            _fadeOut.Play();
            StartCoroutine(HideHelper());
        }

        public void SetText(HelperType type, string text, UnityAction action)
        {
            // Each figure is shown only for its own HelperType. Any other type leaves both figures
            // at zero alpha.
            _helper1.alpha = type == HelperType.StartHelperType ? 1 : 0;
            _helper2.alpha = type == HelperType.FinishLevelHelperType ? 1 : 0;
            _text.text = text;
            _closeAction = action;
        }

        private void OnClick()
        {
            Close();
        }

        public void Close()
        {
            StopAllCoroutines();
            _fadeOut.Stop();
            _fadeIn.Play();
            _closeAction?.Invoke();
        }

        IEnumerator HideHelper()
        {
            yield return new WaitForSeconds(_hideDelay);
            Close();
        }

    }
}
