/*
 * Top panel of the waterfall log: it shows a mission name and a formatted target, and hosts the
 * waterfall widget of task slots. SetGameLogData stores the log data and forwards it to the
 * widget. InitStartPanel depends on that data being set first.
 */
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    public class WaterfallTopLogPanel : BaseWidget, ILogPanel
    {
        [SerializeField] private WaterfallWidget _missionWidget;
        [SerializeField] private Scrollbar _scrollbar;
        [SerializeField] private TextMeshProUGUI _missionName;
        [SerializeField] private TextMeshProUGUI _missionTarget;
        [SerializeField] private string _missionTargetFormat;

        private GameLogData _gameLogData;

        public void InitStartPanel()
        {
            // Stops quietly when no log data is set or its special data is not WaterfallLogData,
            // because the as cast then yields null.
            var logData = _gameLogData?.GetSpecialLogData() as WaterfallLogData;
            if (logData == null)
            {
                return;
            }

            // Asks the log data for an available mission and hands it to the start-mission action;
            // each null-conditional step skips the call if that piece is missing.
            _gameLogData?.GetStartMissionAction()?.Invoke(logData._getAvailableMission?.Invoke());
        }

        public void InitTasks(int taskCount)
        {
            if (_missionWidget == null)
            {
                return;
            }

            _missionWidget.transform.localScale = Vector3.one;
            _missionWidget.Init();
            _missionWidget.InitTasks(taskCount);
            // The scrollbar is moved to its maximum, and onValueChanged is invoked by hand so
            // listeners update even if the value was already 1.
            _scrollbar.value = 1f;
            _scrollbar.onValueChanged.Invoke(_scrollbar.value);
        }

        public void SetMissionName(string missionName)
        {
            _missionName.text = missionName;
        }

        public void SetMissionTarget(string missionTarget)
        {
            _missionTarget.text = string.Format(_missionTargetFormat, missionTarget);
        }

        public void SetGameLogData(GameLogData gameLogData)
        {
            _gameLogData = gameLogData;
            _missionWidget?.SetGameLogData(gameLogData);
        }

        public void Open()
        {
            SetActive(true);
        }

        public void Close()
        {
            SetActive(false);
        }
    }
}
