/*
 * Shows the end-of-game window in one of two variants, with or without a certificate, chosen from
 * the game controller each time it opens. SetActive(true) decides the variant, shows only that
 * variant's widget, restarts its Spine animation and raises the open event. Both buttons share one
 * click handler, and that handler reads the stored choice, so what a click does follows the last
 * opening.
 */
namespace GameUI
{
    using UnityEngine;
    using UnityEngine.UI;
    using Spine;
    using Spine.Unity;
    using UnityEngine.Events;
    using Controller;

    public class FinishGameWindow : BaseWidget
    {
        #region Inspector
        [SerializeField] private GameController _gameController;
        [SerializeField] private Button _buttonWithCertificate;
        [SerializeField] private Button _buttonWithoutCertificate;
        [SerializeField] private BaseWidget _withCertificateWidget;
        [SerializeField] private BaseWidget _withoutCertificateWidget;
        [SerializeField] private SkeletonGraphic _skeletonGraphicWithCertificate;
        [SerializeField] private SkeletonGraphic _skeletonGraphicWithoutCertificate;
        [SerializeField] private string _animationName = "animation";
        [SerializeField] private UnityEvent _openWindowEvent;
        #endregion Inspector

        /// <summary>
        /// Starts true, so a click before the first SetActive(true) takes the quit branch. It is
        /// set again on every opening.
        /// </summary>
        private bool _finishWithoutCertificate = true;

        void Awake()
        {
            
            base.Awake();

            _buttonWithCertificate.onClick.AddListener(OnClick);
            _buttonWithoutCertificate.onClick.AddListener(OnClick);
        }

        public override void SetActive(bool active)
        {
            // With no controller assigned, the call returns before base.SetActive, so neither
            // opening nor closing changes the window.
            if(_gameController == null)
            {
                return;
            }

            base.SetActive(active);
            if(active)
            {
                _finishWithoutCertificate = !_gameController.CanGoToCertificate();

                _withCertificateWidget.SetActive(!_finishWithoutCertificate);
                _withoutCertificateWidget.SetActive(_finishWithoutCertificate);

                if(_finishWithoutCertificate)
                {
                    // ClearTracks stops whatever was playing, so the non-looping animation on
                    // track 0 begins afresh each time the window opens.
                    _skeletonGraphicWithoutCertificate.AnimationState.ClearTracks();
                    _skeletonGraphicWithoutCertificate.AnimationState.SetAnimation(0, _animationName, false);
                }
                else
                {
                    _skeletonGraphicWithCertificate.AnimationState.ClearTracks();
                    _skeletonGraphicWithCertificate.AnimationState.SetAnimation(0, _animationName, false);
                }

                _openWindowEvent?.Invoke();
            }
            else
            {
                _withCertificateWidget.SetActive(active);
                _withoutCertificateWidget.SetActive(active);
            }
        }

        private void OnClick()
        {
            // Either button opens the certificate URL from the controller when the certificate
            // variant was shown. Otherwise it quits the application.
            if(!_finishWithoutCertificate)
            {
                Application.OpenURL(_gameController.GetCertificateUrl());
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
