/*
 * Shows the end-of-mission result for the Agile methodology, with a progress bar that grows from
 * the level's earlier progress to its new total. Init sets the texts, puts both sliders at the
 * earlier value and restarts the Spine animation. It then starts a coroutine that, after a delay,
 * plays a sound and tweens the main slider to the total, while the second slider stays at the
 * earlier value. Closing runs the caller's callback, raises _closeEvent and hides the widget.
 */
namespace GameUI
{
    using System.Collections;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using GameSound;
    using Spine;
    using Spine.Unity;

    public class ResultMissionAgileDialog : BaseWidget
    {
        #region Inspector
        [SerializeField] private TextMeshProUGUI _successDescription;
        [SerializeField] private TextMeshProUGUI _totalProgressText;
        [SerializeField] private Slider _slider;
        [SerializeField] private Slider _previusValueSlider;
        [SerializeField] private TextMeshProUGUI _handlerText;
        [SerializeField] private Button _closeButton;
        [SerializeField] private string _totalProgressFormat;
        [SerializeField] private string _handlerProgressFormat;
        [SerializeField] private SkeletonGraphic _skeletonGraphic;
        [SerializeField] private string _animationName;
        [SerializeField] private float _delayProgressbarAnimaitionAnimation = 1.5f;
        [SerializeField] private float _fillSpeed;
        [SerializeField] private AnimationCurve _curve;
        [SerializeField] private AudioModel _soundProgressbarAnimation;
        [SerializeField] private UnityEvent _closeEvent;
        [SerializeField] private DoSoundEvent _playSoundProgressbarAnimation;
        #endregion Inspector

        private UnityAction _closeAction;

        public void Init(string body, float fullLevelProgress, float lastMissiolLevelProgress, UnityAction action)
        {
            SetActive(true);
            _skeletonGraphic.AnimationState.ClearTracks();
            _skeletonGraphic.AnimationState.SetAnimation(0, _animationName, false);
            // The total is the earlier level progress plus this mission's share. For example, 0.4
            // and 0.3 give 0.7, shown as 70 in the total text and 30 in the handler text.
            float progress = fullLevelProgress + lastMissiolLevelProgress;

            _successDescription.text = body;
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(OnClick);

            // Clamping to 0..1 keeps the displayed percentages between 0 and 100, even when the
            // sum exceeds 1.
            _totalProgressText.text = string.Format(_totalProgressFormat, Mathf.RoundToInt(Mathf.Clamp(progress, 0, 1) * 100));
            _handlerText.text = string.Format(_handlerProgressFormat, Mathf.RoundToInt(Mathf.Clamp(lastMissiolLevelProgress, 0, 1) * 100));

            _previusValueSlider.value = fullLevelProgress;
            _slider.value = fullLevelProgress;

            StartCoroutine(WaitProgressbarAnimation(progress));
            _closeAction = action;
        }

        private void OnClick()
        {
            _closeAction?.Invoke();
            _closeEvent?.Invoke();
            SetActive(false);
            // Stopping coroutines here keeps a pending delayed animation from starting after the
            // dialog has closed.
            StopAllCoroutines();
        }

        private IEnumerator WaitProgressbarAnimation(float progress)
        {
            yield return new WaitForSeconds(_delayProgressbarAnimaitionAnimation);
            PlayProgressBarAnimation(progress);
        }

        private void PlayProgressBarAnimation(float progress)
        {
            // Duration is the target value divided by _fillSpeed. For example, progress 0.7 with
            // _fillSpeed 0.5 gives a 1.4 second tween, eased by _curve.
            float duration = progress / _fillSpeed;
            _playSoundProgressbarAnimation?.Invoke(_soundProgressbarAnimation);
            _slider.DOValue(progress, duration).SetEase(_curve);
        }
    }
}
