/*
 * Opens the end-of-mission dialog that matches the level's methodology. It passes its own Close as
 * that dialog's callback, so the switcher hides when the child dialog is dismissed.
 */
namespace GameUI
{
    using Game;
    using UnityEngine;
    using UnityEngine.Events;

    public class ResultMissionSwitcher : BaseWidget
    {
        #region Inspector
        [SerializeField] private ResultMissionWaterfallDialog _waterwallParent;
        [SerializeField] private ResultMissionAgileDialog _agileParent;
        [SerializeField] private UnityEvent _openResultWindow;
        #endregion Inspector

        public void Init(MethodologyType methodologyType, string body, float fullLevelProgress, float lastMissiolLevelProgress)
        {
            SetActive(true);

            // Any other methodology value initializes no child dialog, yet the switcher is still
            // shown and the open event is still raised.
            switch (methodologyType)
            {
                case MethodologyType.Waterfall:
                    _waterwallParent.Init(body, Close);
                    break;

                case MethodologyType.Agile:
                    _agileParent.Init(body, fullLevelProgress, lastMissiolLevelProgress, Close);
                    break;
            }

            _openResultWindow?.Invoke();
        }

        private void Close()
        {
            SetActive(false);
        }
    }
}
