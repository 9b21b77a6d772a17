/*
 * Drives the top log panel for levels run under the Agile methodology. SetGameLogData stores the
 * level's GameLogData and must come first, because InitTasks reads that data without a null check.
 * RefreshInfo redraws every mission-loop slot from the AgileLogData: loops before a given index
 * are shown as completed, the loop at that index is shown as in work, and later loops show only
 * their title. It also sums the progress of all loops into a percent label and a slider. When no
 * loop has started, InitStartPanel places a StartAgilePanel in the next loop's slot, and choosing
 * a mission there runs the game log's start-mission action.
 */
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GameUI
{
    /// <summary>
    /// Serializable so the event can be shown and wired in the inspector. It carries an int and a
    /// bool.
    /// </summary>
    [Serializable]
    public class OverSelectEvent : UnityEvent<int, bool>
    {
    }
    
    public class AgileTopLogPanel : BaseWidget, ILogPanel
    {
        [SerializeField]
        private RectTransform _content;
        [SerializeField]
        private LevelWidget _levelWidget;
        [SerializeField]
        private Scrollbar _scrollbar;
        [SerializeField]
        private StartAgilePanel _startAgilePanel;
        [SerializeField]
        private Transform _competePanel;

        [SerializeField]
        private List<AgileMissionComponentsWidget> _missionWidgets;
        
        [SerializeField]
        private TextMeshProUGUI _levelProgressDescriptionText;
        [SerializeField]
        private TextMeshProUGUI _percent;
        [SerializeField]
        private Slider _slider;
        
        [SerializeField, TextArea]
        private string _prefixLoopNameFormat;
        [SerializeField, TextArea]
        private string _percentFormat;
        [SerializeField, TextArea]
        private string _resultCompleteFormat;
        [SerializeField, TextArea]
        private string _resultInWork;
        
        [SerializeField]
        private OpenTopPanelEvent _openTopPanelEvent;
        [SerializeField]
        private UnityEvent _closeTopPanelEvent;
        
        private UnityAction _closeTopPanel;
        private GameLogData _gameLogData;

        /// <summary>
        /// This treats GetMissionIndex() itself as the loop in work, while InitStartPanel passes
        /// GetMissionIndex() + 1.
        /// </summary>
        public void InitTasks(int taskCount)
        {
            _levelWidget.InitTasks(taskCount);
            
            var agileLogData = _gameLogData.GetSpecialLogData() as AgileLogData;
            RefreshInfo(agileLogData, _gameLogData.GetMissionIndex());
        }
        
        /// <summary>
        /// First resets every slot, then fills only min(slot count, loop count) slots. Example:
        /// loop progress values 0.2, 0.15 and 0 with index 1 give slot 0 marked complete with 20
        /// passed to the format, slot 1 marked in work, and slot 2 given its name only. The total
        /// is 0.35, so the percent format receives 35 and the slider gets 0.35.
        /// </summary>
        private void RefreshInfo(AgileLogData agileLogData, int index)
        {
            for (int i = 0; i < _missionWidgets.Count; i++)
            {
                _missionWidgets[i].ResultBackground.enabled = false;
                _missionWidgets[i].Result.enabled = false;
                _missionWidgets[i].Completed.alpha = 0;
                _missionWidgets[i].ArrowGray.enabled = false;
                // Slots with no matching loop keep this title with an empty loop name.
                _missionWidgets[i].Title.text = string.Format(_prefixLoopNameFormat, i + 1, "");
            }

            float progress = 0;
            for (int i = 0; i < _missionWidgets.Count && i < agileLogData.GetAgileLoopLogData().Count; i++)
            {
                float loopProg = agileLogData.GetAgileLoopLogData()[i].GetLevelProgress();
                if (i < index)
                {
                    _missionWidgets[i].Result.text = string.Format(_resultCompleteFormat, loopProg * 100);
                    _missionWidgets[i].ResultBackground.enabled = true;
                    _missionWidgets[i].Result.enabled = true;
                    _missionWidgets[i].Completed.alpha = 1;
                    _missionWidgets[i].ArrowGray.enabled = true;
                }
                else if (i == index)
                {
                    _missionWidgets[i].Result.text = _resultInWork;
                    _missionWidgets[i].ResultBackground.enabled = true;
                    _missionWidgets[i].Result.enabled = true;
                }

                _missionWidgets[i].Title.text = string.Format(_prefixLoopNameFormat, i + 1, 
                    agileLogData.GetAgileLoopLogData()[i].GetLoopName());
                
                // Every covered loop adds to the total, not only the completed ones, so the slider
                // value is the raw sum of loop progress values.
                progress += loopProg;
            }

            _levelProgressDescriptionText.text = agileLogData.GetLevelTarget();
            _percent.text = string.Format(_percentFormat, progress * 100);
            _slider.value = progress;
        }

        private void StartMission(GameMission gameMission)
        {
            // Hides the picker before the start-mission action runs.
            _startAgilePanel.SetActive(false);
            _closeTopPanel?.Invoke();

            _gameLogData.GetStartMissionAction()?.Invoke(gameMission);
        }
        
        public void SetGameLogData(GameLogData gameLogData)
        {
            _gameLogData = gameLogData;
            if (_levelWidget != null)
                _levelWidget.SetGameLogData(gameLogData);
            // Registers for task reorders on the new data.
            _gameLogData.AddChangeOrderListener(ChangeOrderListener);
        }

        private void ChangeOrderListener(IEnumerable<LoggedTask> tasks)
        {
            // Reorders the level widget's task widgets only while the level's special data is
            // AgileLogData.
            if (!(_gameLogData.GetSpecialLogData() is AgileLogData))
                return;
            
            if (_levelWidget != null)
                _levelWidget.ReorderTaskWidgets(tasks);
        }

        /// <summary>
        /// Does nothing until SetGameLogData has run, and does nothing for non-Agile levels. It
        /// expects a slot at GetMissionIndex() + 1.
        /// </summary>
        public void InitStartPanel()
        {
            if (_gameLogData == null)
                return;

            if (_gameLogData.GetLevelMethodologyType() != MethodologyType.Agile)
                return;
            
            var agileLogData = _gameLogData.GetSpecialLogData() as AgileLogData;
            for (int i = 0; i < _missionWidgets.Count; i++)
            {
                // Target info shows only on slots past the next loop. With mission index 0, slots
                // 2 and later show it.
                _missionWidgets[i].TargetInfo.enabled = i > _gameLogData.GetMissionIndex() + 1;
            }
            if (!agileLogData.IsLoopStarted())
            {
                _startAgilePanel.SetActive(true);
                // The callback first starts the mission and hides the picker, then raises the
                // close event.
                _startAgilePanel.Init(agileLogData.GetAvailableMissions(), (gm => {
                    StartMission(gm);
                    _closeTopPanelEvent?.Invoke();
                }));
                // Reparenting under the next slot's anchor and zeroing the local position makes
                // the picker sit exactly in that slot.
                _startAgilePanel.transform.SetParent(_missionWidgets[_gameLogData.GetMissionIndex() + 1].Position);
                _startAgilePanel.transform.localPosition = Vector3.zero;
                _openTopPanelEvent?.Invoke(false);
                // That slot's target info is hidden because the picker now occupies it.
                _missionWidgets[_gameLogData.GetMissionIndex() + 1].TargetInfo.enabled = false;
            }
            else
                _startAgilePanel.SetActive(false);

            RefreshInfo(agileLogData, _gameLogData.GetMissionIndex() + 1);
        }

        public void Open()
        {
            SetActive(true);
        }

        public void Close()
        {
            SetActive(false);
        }
        
        public void SetMissionTarget(string missionTarget)
        {
        }
    }
}
