/*
 * Shows the end-of-mission result for the Waterfall methodology. Init shows the widget, restarts
 * its Spine animation, sets the text and stores a close callback that runs when the button is
 * clicked.
 */
namespace GameUI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Spine;
    using Spine.Unity;

    public class ResultMissionWaterfallDialog : BaseWidget
    {
        #region Inspector
        [SerializeField] private TextMeshProUGUI _successDescription;
        [SerializeField] private SkeletonGraphic _skeletonGraphic;
        [SerializeField] private string _animationName;
        [SerializeField] private Button _closeButton;
        [SerializeField] private UnityEvent _closeEvent;
        #endregion Inspector

        private UnityAction _closeAction;

        public void Init(string body, UnityAction action)
        {
            SetActive(true);
            _skeletonGraphic.AnimationState.ClearTracks();
            _skeletonGraphic.AnimationState.SetAnimation(0, _animationName, false);
            _successDescription.text = body;
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(OnClick);
            _closeAction = action;
        }

        private void OnClick()
        {
            // On click, the caller's callback runs first, then _closeEvent, and only after that is
            // this widget hidden.
            _closeAction?.Invoke();
            _closeEvent?.Invoke();
            SetActive(false);
        }
    }
}
