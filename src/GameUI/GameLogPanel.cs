/*
 * Ties the log UI together. It passes the level name, mission target, task counts and GameLogData
 * to the bottom strip and to whichever top panel suits the level's methodology. It also opens and
 * closes that top panel, shows the task popup and drives the start-button animation.
 * SetGameLogData has to run before the popup or the methodology panel is used, since both rely on
 * what it stores.
 */
using DG.Tweening;
using Game;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// These event classes are marked Serializable so the events and their listeners can be set in
    /// the Unity inspector.
    /// </summary>
    [Serializable]
    public class OpenPopupTaskEvent : UnityEvent<RectTransform, int> { }

    [Serializable]
    public class OpenTopPanelEvent : UnityEvent<bool> { }
    [Serializable]
    public class EnableAnimationStartButtonEvent : UnityEvent<bool> { }
    public class GameLogPanel : BaseWidget
    {
        [SerializeField]
        private TopLogPanel topLogPanel;

        [SerializeField]
        private AgileTopLogPanel agileTopLogPanel;

        [SerializeField]
        private WaterfallTopLogPanel waterfallTopLogPanel;

        [SerializeField]
        private BottomLogPanel bottomLogPanel;

        [SerializeField]
        private TaskPopup taskPopup;

        [SerializeField]
        private Button closeTopPanelButton;

        [SerializeField]
        private UnityEvent closeOtherPanels;

        [SerializeField]
        private DOTweenAnimation _buttonStartAnimation;

        private GameLogData gameLogData;
        private ILogPanel logPanel;
        private void Awake()
        {
            base.Awake();
            // Removing existing listeners first leaves CloseTopPanel as the button's only click
            // handler.
            closeTopPanelButton.onClick.RemoveAllListeners();
            closeTopPanelButton.onClick.AddListener(CloseTopPanel);
        }

        public void OpenTopPanel()
        {
            // The parameterless overload always shows the close button.
            OpenTopPanel(true);
        }

        public void OpenTopPanel(bool showCloseButton)
        {
            closeTopPanelButton.gameObject.SetActive(showCloseButton);

            topLogPanel?.SetActive(true);
            logPanel?.Open();
            // Other panels are told to close after this one opens.
            closeOtherPanels?.Invoke();
        }

        public void CloseTopPanel()
        {
            topLogPanel?.SetActive(false);
            logPanel?.Close();
        }

        public void SetLevelName(string levelName)
        {
            bottomLogPanel?.SetLevelTitle(levelName);
            topLogPanel?.SetLevelTitle(levelName);
        }

        public void SetMissionTarget(string missionTarget)
        {
            bottomLogPanel?.SetTargetDescription(missionTarget);
            logPanel?.SetMissionTarget(missionTarget);
        }

        public void SetGameLogData(GameLogData gameLogData)
        {
            // Stored so OpenTaskPopup can look up tasks by id later.
            this.gameLogData = gameLogData;
            bottomLogPanel?.SetGameLogData(gameLogData);
            InitLogPanel(gameLogData);
        }

        private void InitLogPanel(GameLogData gameLogData)
        {
            // Agile levels use the agile panel and every other methodology the waterfall panel;
            // the chosen reference is used without a null check, so it must be assigned.
            logPanel = gameLogData.GetLevelMethodologyType() == MethodologyType.Agile
                ? (ILogPanel)agileTopLogPanel
                : waterfallTopLogPanel;
            logPanel.SetGameLogData(gameLogData);
        }

        public void InitStartPanel()
        {
            logPanel?.InitStartPanel();
        }

        public void InitTasks(int taskCount)
        {
            bottomLogPanel?.InitTasks(taskCount);
            logPanel?.InitTasks(taskCount);
        }

        public void SelectTask(int taskId)
        {
            bottomLogPanel.SelectTask(taskId);
        }

        /// <summary>
        /// Tasks that did not succeed show their requirements. Succeeded tasks show only the name
        /// and a completed mark.
        /// </summary>
        public void OpenTaskPopup(RectTransform rectTransform, int taskId)
        {
            // An id not found in the log data leaves the popup untouched.
            var loggedTask = gameLogData.FindLoggedTask(taskId);
            if (loggedTask == null)
            {
                return;
            }

            taskPopup.SetActive(true);

            if (loggedTask.result != TaskResultType.Success)
            {
                taskPopup.Fill(rectTransform, loggedTask.taskName, loggedTask.description, loggedTask.requirementSpecialist);
            }
            else
            {
                taskPopup.Fill(rectTransform, loggedTask.taskName);
            }
        }

        public void CloseTaskPopup()
        {
            taskPopup.SetActive(false);
        }

        public void EnableStartButtonAnimation(bool enable)
        {
            if (enable)
            {
                _buttonStartAnimation?.DOPlay();
            }
            else
            {
                // Rewinding before pausing returns the button to the tween's starting state
                // instead of freezing it mid-animation.
                _buttonStartAnimation?.DORewind();
                _buttonStartAnimation?.DOPause();
            }
        }




    }
}
