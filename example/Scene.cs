// The scene as the Unity editor would have saved it: built in code, then woken the way Unity
// loads a scene. The wiring below is the scene's persistent listeners (event -> method).
using UnityEngine;

namespace Example
{
    public sealed partial class Scene
    {
        /// <summary>
        /// `Wire` runs only after both `BuildWorld` and `BuildUi`, since it reads controllers,
        /// sounds and panels made by both. All three run between `Engine.BeginLoad` and
        /// `Engine.EndLoad`.
        /// </summary>
        public static Scene Load()
        {
            var scene = new Scene();
            Engine.BeginLoad();
            scene.BuildWorld();
            scene.BuildUi();
            scene.Wire();
            Engine.EndLoad();
            return scene;
        }

        /// <summary>
        /// Looks only at direct children and returns the first one whose name matches. It returns
        /// null when none matches; `GetComponent` yields the `Button` on that child.
        /// </summary>
        private static UnityEngine.UI.Button ChildButton(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
                if (parent.GetChild(i).name == name)
                    return parent.GetChild(i).GetComponent<UnityEngine.UI.Button>();
            return null;
        }

        private void Wire()
        {
            var gc = GameController;
            gc.Wire("_closeTask", TaskPanel, "Close");
            // `WireAll` sends one event to several targets: removing a task reaches both the
            // waterfall and the agile widget.
            gc.WireAll("_removeTask", (WaterfallWidget, "OutsideRemoveTask"), (LevelWidget, "OutsideRemoveTask"));
            gc.Wire("_outsideRemoveTaskEvent", BottomLogPanel, "OutsideRemoveTask");
            gc.Wire("_selectAfterRemoveTask", BottomLogPanel, "SelectAfterRemove");
            gc.Wire("_selectTaskAfterClear", BottomLogPanel, "SelectTaskAfterClear");
            gc.Wire("_overSelectEvent", BottomLogPanel, "OverSelectTask");
            gc.Wire("_showDialogPanelEvent", DialogPanel, "StartDialog");
            gc.Wire("_chooseClassEvent", ChooseGrade, "Init");
            // Opening the comics also calls `OpenWindow`; the comics close button calls
            // `CloseWindow`, so the two calls come in pairs.
            gc.WireAll("_openConicsEvent", (Comics, "Open"), (gc, "OpenWindow"));
            gc.Wire("_chooseCharacterEvent", ChooseCharacterPanel, "Init");
            gc.Wire("_changeWorkButtonStateEvent", BottomLogPanel, "ChangeWorkPoolButtonState");
            gc.Wire("_playAnimGoToTask", BottomLogPanel, "PlayAnimGoToTask");
            gc.Wire("_stopAnimGoToTask", BottomLogPanel, "StopAnimGoToTask");
            gc.Wire("_playAnimDoTask", BottomLogPanel, "PlayAnimDoTask");
            gc.Wire("_enableStartButtonEvent", BottomLogPanel, "EnableStartButtonEvent");
            gc.Wire("_setInteractableTaskWidgetsEvent", BottomLogPanel, "SetInteractableTasksWidget");
            gc.Wire("_startTutorialEvent", GameplayTutorial, "StartOverview");
            gc.Wire("_startTutorialStartButtonEvent", StartButtonTutorial, "StartOverview");
            gc.Wire("_enableAnimationStartButtonEvent", GameLogPanel, "EnableStartButtonAnimation");
            gc.Wire("_playMusic", SoundManager, "PlayMusic");

            // Windows that block play while they are open.
            foreach (var window in new Object[] { DialogPanel, ChooseCharacterPanel })
                window.WireAll("_openWindow", (gc, "OpenWindow"));
            foreach (var window in new Object[] { DialogPanel, ChooseCharacterPanel, WaterfallOverview, AgileOverview })
                window.WireAll("_closeWindow", (gc, "CloseWindow"));
            // Closing a tutorial also ends the tutorial in the controller.
            foreach (var tutorial in new Object[] { GameplayTutorial, StartButtonTutorial })
                tutorial.WireAll("_closeWindow", (gc, "CloseWindow"), (gc, "FinishTutorial"));
            // The GUI manager's dialog actions call the same open/close pair as the windows above.
            GUIManager.Wire("openDialogAction", gc, "OpenWindow");
            GUIManager.Wire("closeDialogAction", gc, "CloseWindow");
            Comics.Get<UnityEngine.UI.Button>("_closeButton").WireAll("onClick", (Comics, "Close"), (gc, "CloseWindow"));
            ChooseGrade.Wire("_selectClassEvent", gc, "ChooseClass");
            ChooseCharacterPanel.Wire("_chooseCharacterEvent", gc, "OnChooseCharacter");
            Level1.Wire("_overviewMetodologyEvent", WaterfallOverview, "StartOverview");
            Level2.Wire("_overviewMetodologyEvent", AgileOverview, "StartOverview");
            // Reads steps 0 and 1, so the tutorial must hold at least two steps.
            GameplayTutorial.Get<System.Collections.Generic.List<TutorialStep>>("_steps")[0].Wire("_initEvent", _logHint, "OnTriggered");
            GameplayTutorial.Get<System.Collections.Generic.List<TutorialStep>>("_steps")[1].Wire("_initEvent", _fakeTaskPanel, "OpenTaskPanel");

            var tc = TaskController;
            // Task controller events go to the game controller, which answers requirement checks
            // and opens tasks.
            tc.Wire("_registerLoggedTask", gc, "RegisterFinishTask");
            tc.Wire("_activatedTask", gc, "ActivatedTask");
            tc.Wire("_checkRequirements", gc, "HaveRequirements");
            tc.Wire("_activatedNewTask", gc, "OpenTask");
            tc.Wire("_showPopup", gc, "ShowTaskPopup");
            tc.Wire("_hidePopup", gc, "HideTaskPopup");
            tc.Wire("_playSound", SoundManager, "PlaySound");
            // Both events call `PlaySound`; the hover event passes the fixed `_hover` sound made
            // in `BuildSound`.
            tc.Wire("_overSound", SoundManager, "PlaySound", _hover);

            MissionController.Wire("_clearTaskIconsEvent", GUIManager, "ClearTaskIconsEvent");
            MissionController.Wire("_initTaskLogPanelEvent", GUIManager, "InitTaskLogPanel");

            var bottom = BottomLogPanel;
            bottom.Get<UnityEngine.UI.Button>("_startWorkTaskPoolButton").Wire("onClick", gc, "StartWorkPool");
            bottom.Get<UnityEngine.UI.Button>("_stopWorkTaskPoolButton").Wire("onClick", gc, "StopWorkPool");
            // Every button in the bottom panel's list opens the top panel.
            foreach (var button in bottom.Get<System.Collections.Generic.List<UnityEngine.UI.Button>>("_openTopPanelButtons"))
                button.Wire("onClick", GameLogPanel, "OpenTopPanel");
            // Three owners, whose field names differ only in the underscore, all open the result
            // box through the GUI manager.
            foreach (var (owner, field) in new (object, string)[]
                     {
                         (bottom, "_showDialogBoxEvent"), (LevelWidget, "showDialogBoxEvent"), (WaterfallWidget, "_showDialogBoxEvent")
                     })
                owner.Wire(field, GUIManager, "OpenResultBox");
            // The bottom panel sends task removal to the widget for each method, and both widgets
            // send removal back to the bottom panel.
            bottom.Wire("_outsideRemoveWaterfallTaskEvent", WaterfallWidget, "OutsideRemoveTask");
            bottom.Wire("_outsideRemoveAgileTaskEvent", LevelWidget, "OutsideRemoveTask");
            bottom.Wire("_closeTaskPanel", TaskPanel, "Close");
            GameLogPanel.Wire("closeOtherPanels", TaskPanel, "Close");
            LevelWidget.Wire("outsideRemoveTaskEvent", bottom, "OutsideRemoveTask");
            LevelWidget.Wire("closePanel", GameLogPanel, "CloseTopPanel");
            LevelWidget.Wire("selectTaskByIndex", bottom, "SelectTaskByIndex");
            WaterfallWidget.Wire("_outsideRemoveTaskEvent", bottom, "OutsideRemoveTask");
            WaterfallWidget.Wire("_closePanel", GameLogPanel, "CloseTopPanel");
            WaterfallWidget.Wire("_selectTaskByIndex", bottom, "SelectTaskByIndex");
            AgileTopLogPanel.Wire("_openTopPanelEvent", GameLogPanel, "OpenTopPanel");
            AgileTopLogPanel.Wire("_closeTopPanelEvent", GameLogPanel, "CloseTopPanel");
            _taskWidget.Wire("_openPopupTaskEvent", GameLogPanel, "OpenTaskPopup");
            _taskWidget.Wire("_closePopupTaskEvent", GameLogPanel, "CloseTaskPopup");
            _taskWidget.Wire("_overSelectEvent", gc, "SetOverSelect");
            _taskWidget.Wire("_startPlayAnimation", SoundManager, "PlaySound");

            ResultDialog.Wire("_closeEvent", GUIManager, "CloseDialogBox");
            // Each result event plays a fixed sound; both fail events use the same "fail" sound.
            ResultDialog.Wire("_openSuccessEvent", SoundManager, "PlaySound", Make.Sound("success", 1));
            ResultDialog.Wire("_openFailEvent", SoundManager, "PlaySound", Make.Sound("fail", 1));
            ResultDialog.Wire("_openFailSpecialistEvent", SoundManager, "PlaySound", Make.Sound("fail", 1));
            // The close event belongs to the `_waterwallParent` object inside the switcher, not to
            // the switcher itself.
            ResultMissionSwitcher.Get("_waterwallParent").Wire("_closeEvent", GUIManager, "CloseDialogBox");
            ResultMissionAgileDialog.Wire("_closeEvent", GUIManager, "CloseDialogBox");
            ResultMissionAgileDialog.Wire("_playSoundProgressbarAnimation", SoundManager, "PlaySound");
            ResultMissionSwitcher.Wire("_openResultWindow", SoundManager, "PlaySound", Make.Sound("mission complete", 2));
            FinishGameWindow.Wire("_openWindowEvent", SoundManager, "PlaySound", Make.Sound("fanfare", 3));
            TaskPanel.Get("_specialistSelectPanel").Wire("_showHelperEvent", GUIManager, "ShowHelper");

            // The debug button toggles the panel and opens a window; its Close child toggles it
            // again and closes the window.
            DebugButton.WireAll("onClick", (GUIManager, "SwitchDebugPanel"), (gc, "OpenWindow"));
            var debug = DebugPanel.transform;
            ChildButton(debug, "Close").WireAll("onClick", (GUIManager, "SwitchDebugPanel"), (gc, "CloseWindow"));
            // Two debug buttons come from panel fields; the rest are found by child name through
            // `ChildButton`.
            DebugPanel.Get("_rightFillTasksButton").Wire("onClick", gc, "OnClickRightFillTasks");
            DebugPanel.Get("_randomFillTasksButton").Wire("onClick", gc, "RandomFillTasks");
            ChildButton(debug, "AgileRandomFill").Wire("onClick", gc, "AgileRandomFillTasks");
            ChildButton(debug, "Clear").Wire("onClick", gc, "ClearTasks");
            ChildButton(debug, "AgileClear").Wire("onClick", gc, "AgileClearTasks");
        }
    }
}
