/*
 * Acts as the front for the game's screen widgets: game code calls it to open and close result
 * dialogs, the task popup, the task panel, the helper and the finish window, and it forwards log
 * updates to the log panel. Opening a result dialog raises openDialogAction, and CloseDialogBox
 * raises closeDialogAction. Task icons found in the scene are kept in a list, and each new icon
 * setter goes to the first one not yet used. At start, every registered widget whose object is
 * inactive is switched on once and then hidden through its own SetActive.
 */
namespace GameUI
{
    using DG.Tweening;
    using Game;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// Concrete subclasses of the generic UnityEvent types, marked serializable so that fields of
    /// these types can be set in the inspector.
    /// </summary>
    [System.Serializable]
    public class ShowDialogBoxEvent : UnityEvent<LoggedTask> { }
    [System.Serializable]
    public class OutsideRemoveTaskEvent : UnityEvent<int> { }
    [System.Serializable]
    public class ShowHelperEvent : UnityEvent<HelperType, string, UnityAction> { }
    public class GUIManager : MonoBehaviour
    {
        [SerializeField] private BaseWidget icons;
        [SerializeField] private ResultDialog resultDialog;
        [SerializeField] private ResultMissionSwitcher resultMissionDialog;
        [SerializeField] private BoxPopup taskPopup;
        [SerializeField] private TaskPanel taskPanel;
        [SerializeField] private GameLogPanel logPanel;
        [SerializeField] private DebugPanel debugPanel;
        [SerializeField] private FinishGameWindow _finishGameWindow;
        [SerializeField] private Helper _helper;

        [SerializeField] private Color activeColor;
        [SerializeField] private Color usedColor;

        private GraphicRaycaster raycaster;
        private PointerEventData pointerEventData;
        [SerializeField] private EventSystem eventSystem;
        [SerializeField] private UnityEvent openDialogAction;
        [SerializeField] private UnityEvent closeDialogAction;

        /// <summary>
        /// Holds the inspector entries plus the five widgets appended in Awake. Start walks this
        /// list to prepare hidden widgets.
        /// </summary>
        [SerializeField] private List<BaseWidget> baseWidgets = new List<BaseWidget>();

        private List<TaskIcon> taskIcons = new List<TaskIcon>();

        /// <summary>
        /// The caller's close callback, kept from OpenTaskPanel and run by CloseTaskPanel. A later
        /// OpenTaskPanel replaces it.
        /// </summary>
        private UnityAction closeTask;

        void Awake()
        {
            raycaster = GetComponent<GraphicRaycaster>();
            // Registering here, before Start runs, lets Start prepare these widgets together with
            // the inspector entries.
            baseWidgets.Add(resultDialog);
            baseWidgets.Add(taskPopup);
            baseWidgets.Add(taskPanel);
            baseWidgets.Add(debugPanel);
            baseWidgets.Add(_finishGameWindow);
        }

        void Start()
        {
            // Collected in Start, so only TaskIcon objects active in the scene at that moment are
            // found. Icons created later are not tracked.
            taskIcons.AddRange(FindObjectsOfType<TaskIcon>());

            baseWidgets.ForEach(w =>
            {
                // A widget whose GameObject starts inactive is switched on so its scripts get
                // their Awake. It is then hidden again through the widget's own SetActive, which
                // leaves it initialized but not visible.
                if (!w.gameObject.activeSelf)
                {
                    w.gameObject.SetActive(true);
                    w.SetActive(false);
                }
            });
            // The debug panel is hidden even if it started active, because the loop above only
            // touches inactive widgets.
            debugPanel.SetActive(false);
        }

        public void ClearTaskIconsEvent()
        {
            taskIcons.ForEach(tIc => tIc.Clear());
        }

        public void OpenResultMissionDialog(MethodologyType methodologyType, string body, float fullLevelProgress, float lastMissiolLevelProgress)
        {
            resultMissionDialog?.Init(methodologyType, body, fullLevelProgress, lastMissiolLevelProgress);
            openDialogAction?.Invoke();
        }


        public void OpenResultBox(LoggedTask loggedTask)
        {
            OpenResultBox(loggedTask, false);
        }

        public void OpenResultBox(LoggedTask loggedTask, bool firstTime)
        {
            resultDialog?.Init(loggedTask.result, loggedTask.description, loggedTask.jobType, firstTime);
            openDialogAction?.Invoke();
        }

        public void CloseDialogBox()
        {
            closeDialogAction?.Invoke();
        }

        public void InitTaskIcon(IIconSetter iconSetter)
        {
            // Gives the setter to the first icon not yet marked Used. When every icon is used, the
            // call does nothing.
            taskIcons.Find(t => !t.Used)?.Init(iconSetter, activeColor, usedColor);
        }

        public void OpenTaskPopup(GameTask task, Vector3 position, bool finished)
        {
            taskPopup?.Init(task.GetTaskInfo(), position, finished);
            // Every icon except the chosen task's own shows its popup state, and the task's own
            // icon hides it. Icons are matched by task id.
            taskIcons?.ForEach(tI =>
            {
                if (tI.GetId() != task.GetId())
                {
                    tI.ShowPopup();
                }
                else
                {
                    tI.HidePopup();
                }
            });
        }

        public void CloseTaskPopup()
        {
            taskPopup?.Close();
            taskIcons?.ForEach(tI => tI.HidePopup());
        }

        public void OpenTaskPanel(GameTask task, int selectedSpecialist, List<SpecialistController> specialists, UnityAction closeTask, UnityAction<GameTask, SpecialistController> addTaskToLog)
        {
            this.closeTask = closeTask;

            // The panel receives the private CloseTaskPanel rather than the caller's callback. On
            // close, the icons come back first, then the caller's callback runs, and then the log
            // selection is reset.
            taskPanel?.Open(task, selectedSpecialist, specialists, CloseTaskPanel, addTaskToLog);
            logPanel?.SelectTask(task.Id);

            SetIconsActive(false);
            
        }

        public void SetIconsActive(bool active)
        {
            icons?.SetActive(active);
        }

        private void CloseTaskPanel()
        {
            SetIconsActive(true);
            closeTask?.Invoke();

            // Selecting 0 moves the log's selection to an empty slot.
            logPanel?.SelectTask(0);
        }

        public void SetLevelName(string levelName)
        {
            logPanel?.SetLevelName(levelName);
        }

        public void SetMissionTarget(string missionTarget)
        {
            logPanel?.SetMissionTarget(missionTarget);
        }

        public void SetGameLogData(GameLogData gameLogData)
        {
            logPanel?.SetGameLogData(gameLogData);
        }

        public void InitStartPanel()
        {
            logPanel?.InitStartPanel();
        }

        public void CloseTopPanel()
        {
            logPanel?.CloseTopPanel();
        }

        /// <returns>false if there is not RaycastTarget under mouse position</returns>
        public bool HasRaycastTarget()
        {
            // A fresh pointer event at the current mouse position is cast against this object's
            // GraphicRaycaster. With no raycaster, the result list stays empty and the method
            // returns false.
            pointerEventData = new PointerEventData(eventSystem);
            pointerEventData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();

            raycaster?.Raycast(pointerEventData, results);

            return results.Count > 0;
        }

        public void SetAcvieNewTask(GameTask gameTask, int selectedSpecialist, List<SpecialistController> specialists, UnityAction closeTask, UnityAction<GameTask, SpecialistController> addTaskToLog)
        {
            // Behaves exactly like OpenTaskPanel with the same arguments.
            OpenTaskPanel(gameTask, selectedSpecialist, specialists, closeTask, addTaskToLog);
        }

        public void InitTaskLogPanel(int taskCount)
        {
            logPanel?.InitTasks(taskCount);
        }


        public void SetInteractableUI(bool interactable)
        {
            logPanel.SetInteractable(interactable);
        }

        public void SwitchDebugPanel()
        {
            // Toggles the panel by reading its current state, so repeated calls alternate between
            // shown and hidden.
            debugPanel.SetActive(!debugPanel.GetActive());
        }

        public void ShowHelper(HelperType type, string text, UnityAction action = null)
        {
            _helper.SetText(type, text, action);
            _helper.Show();
        }

        public void ShowFinishGameWindow()
        {
            _finishGameWindow.SetActive(true);
        }
    }
}
