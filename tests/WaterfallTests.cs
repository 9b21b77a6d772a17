/*
 * Plays the first level through Play and also calls the level's components directly. It covers
 * planning tasks into the bottom log, the task and specialist panels, removing and reordering
 * entries, running the planned mission, and how failures are shown and must be cleared. The log
 * checked is always that of the second game model. Bottom slots are named by Play.Slot, counted
 * from zero on the left, while the top Waterfall panel names them Slot1 upward. Most tests start
 * with ToWaterfall, which leaves the first level's tutorials passed and no task panel open.
 */
using Example;
using System.Collections.Generic;
using System.Linq;
using Game;
using GameUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The first level: a Waterfall mission planned, ordered and run.</summary>
    public class WaterfallTests
    {
        /// <summary>
        /// A task's icon anchor in screen coordinates, with z set to 0 so it can be compared with
        /// the UI icon's position.
        /// </summary>
        private static Vector3 IconPlace(Play play, string task)
        {
            var t = play.Scene.Tasks[task];
            var p = Camera.main.WorldToScreenPoint(((IIconSetter)t).GetIconPosition());
            return new Vector3(p.x, p.y, 0);
        }

        [Fact]
        public void TasksInTheWorld_IconsFollowAndPopupsShowRequirements()
        {
            var play = new Play().ToWaterfall();
            // TaskIcon2 is the icon of Write the code; its position is checked against that task's
            // anchor before and after the camera moves.
            var icon = Object.FindObjectsOfType<TaskIcon>().Single(i => i.name == "TaskIcon2").transform;
            var before = icon.position;
            Assert.Equal(IconPlace(play, "Write the code"), before);
            Assert.Contains("TaskIcon2/_jobImage: <Write the code icon>", play.Screen);

            // Pointing at Collect requirements for a second shows its box popup, with no
            // requirements. The title shows over Write the code's icon, TaskIcon2, but not over
            // TaskIcon1.
            play.Do("point Collect requirements", "wait 1");
            Assert.Contains("BoxPopup/_title: Collect requirements", play.Screen);
            Assert.Contains("BoxPopup/_description: No requirements", play.Screen);
            Assert.Contains("TaskIcon2/_titlePopup: Write the code", play.Screen);
            Assert.DoesNotContain("TaskIcon1/_titlePopup", play.Screen);

            play.Do("point Test the site", "wait 1");
            Assert.Contains("BoxPopup/_title: Test the site", play.Screen);
            // Test the site lists Write the code as its requirement.
            Assert.Contains("BoxPopup/_description: Needs: • Write the code", play.Screen);
            // Pointing at a specialist hides the box popup and every icon title.
            play.Do("point Analyst", "wait 1");
            Assert.DoesNotContain("BoxPopup", play.Screen);
            Assert.DoesNotContain("_titlePopup", play.Screen);

            // Entering and leaving an icon shows and hides the same box popup as pointing at the
            // task.
            play.Do("enter Icons/TaskIcon2");
            Assert.Contains("BoxPopup/_title: Write the code", play.Screen);
            play.Do("exit Icons/TaskIcon2");
            Assert.DoesNotContain("BoxPopup", play.Screen);

            // Pressing another task moves the camera, so the icon moves on screen but still sits
            // at its anchor's screen point.
            play.Do("press Test the site").Until("TaskPanel/_taskName: Test the site");
            Assert.NotEqual(before, icon.position);
            Assert.Equal(IconPlace(play, "Write the code"), icon.position);
        }
    
        [Fact]
        public void PlanningATask_PutsItIntoBothLogs_AndReopeningKeepsItsSpecialist()
        {
            var play = new Play().ToWaterfall().Do("press Collect requirements");
            var task = play.Scene.Tasks["Collect requirements"];
            // Pressing a task moves the camera to the task's camera parent.
            Assert.Equal(task.GetCameraParent().position, Camera.main.transform.position);
            var screen = play.Screen;
            Assert.Contains("TaskPanel/_taskName: Collect requirements", screen);
            Assert.Contains("TaskPanel/_requirementDescription1: No requirements", screen);
            Assert.Contains("TaskPanel/_requirementDescription2: Skill: Analysis", screen);
            Assert.Contains("SpecialistTab3/_specialistName: Tester", screen);
            // Apply is not clickable until a specialist tab is picked.
            Assert.DoesNotContain("[Canvas/TaskPanel/RightPart/SpecialistPanel/_applyButton]", screen);

            play.Do("click SpecialistTab1/_button");
            Assert.Contains("_descriptionSpesialist: Skills: • Collects requirements • Writes specifications", play.Screen);
            // Applying closes the panel and fills slot 0 with the task, specialist, job and
            // in-work icons, and selects slot 1 as the next to fill. The top panel shows the task
            // in Slot1.
            play.Do("click _applyButton");
            screen = play.Screen;
            Assert.DoesNotContain("TaskPanel/_taskName", screen);
            Assert.Contains(Play.Slot(0) + "/_taskName: Collect requirements", screen);
            Assert.Contains(Play.Slot(0) + "/_iconSpecialist: <Analyst>", screen);
            Assert.Contains(Play.Slot(0) + "/_iconJob: <Collect requirements icon>", screen);
            Assert.Contains(Play.Slot(0) + "/_iconResult: <in work>", screen);
            Assert.Contains(Play.Slot(1) + "/_topImage: <slot selected>", screen);
            play.Do("click PlanButton");
            Assert.Contains("WaterfallWidget/_content/Slot1/TaskWidget(Clone)/_taskName: Collect requirements", play.Screen);
            play.Do("click TopLogPanel/closeTopPanelButton");

            // Reopening from the icon picks the analyst's tab again and labels apply Keep.
            // Switching to the programmer changes the existing entry's specialist rather than
            // adding a second entry.
            play.Do("click Icons/TaskIcon1");
            Assert.Contains("SpecialistTab1/_selectedImage: <tab picked>", play.Screen);
            Assert.Contains("_applyButtonText: Keep", play.Screen);
            play.Do("click SpecialistTab2/_button", "click _applyButton");
            Assert.Contains(Play.Slot(0) + "/_iconSpecialist: <Kate programmer>", play.Screen);
            var entry = play.Scene.GameModels[1].GetGameLogData().FindLoggedTask(task.Id);
            Assert.Equal(play.Scene.Specialists[1].Id, entry.specialistId);
            Assert.Single(play.Scene.GameModels[1].GetGameLogData().GetLoggedTasks());
        }
    
        [Fact]
        public void RemovingATask_ClearsItsSlotsAndEntry_AndItIsUnplannedAgain()
        {
            // A planned task is not activated.
            var play = new Play().ToWaterfall().Plan("Collect requirements", 1).Plan("Write the code", 2);
            var log = play.Scene.GameModels[1].GetGameLogData();
            var task = play.Scene.Tasks["Collect requirements"];
            Assert.False(task.Activated);
            var entry = log.FindLoggedTask(task.Id);

            // Clearing slot 0 removes the entry and activates the task again, while Write the code
            // stays in slot 1 and in the top panel's Slot2.
            play.Do($"click {Play.Slot(0)}/_clearButton");
            Assert.Null(log.FindLoggedTask(task.Id));
            Assert.True(task.Activated);
            Assert.DoesNotContain("_taskName: Collect requirements", play.Screen);
            Assert.Contains(Play.Slot(1) + "/_taskName: Write the code", play.Screen);
            play.Do("click PlanButton");
            Assert.DoesNotContain("Slot1/TaskWidget(Clone)/_taskName", play.Screen);
            Assert.Contains("Slot2/TaskWidget(Clone)/_taskName: Write the code", play.Screen);

            // The removed entry keeps its order when the emptied slot moves.
            play.Do("click TopLogPanel/closeTopPanelButton", $"drag {Play.Slot(1)} > {Play.Slot(0)}");
            // The entry read before removal is the object checked for its order.
            Assert.Contains(Play.Slot(0) + "/_taskName: Write the code", play.Screen);
            Assert.Equal(0, entry.order);
        }

        [Fact]
        public void TheWaterfallPanel_DropsATaskItHasNoSlotFor()
        {
            // The test passes if neither AddTask call throws or logs. The first is given an entry
            // with order -1, which matches no slot, and the second order 0 after ClearTasks.
            var play = new Play().ToWaterfall().Plan("Collect requirements", 1);
            var entry = play.Scene.GameModels[1].GetGameLogData().GetLoggedTasks()[0];
            entry.order = -1;
            play.Scene.WaterfallWidget.AddTask(entry);
            play.Scene.WaterfallWidget.ClearTasks();
            entry.order = 0;
            play.Scene.WaterfallWidget.AddTask(entry);
        }

        [Fact]
        public void ATaskSpot_TakesANewStateWhole_AndWithoutWorkPointsIsWorkedAtItsOwnPlace()
        {
            var play = new Play().ToWaterfall();
            var task = play.Scene.Tasks["Write the code"];
            var wrapper = task.Get<Utils.ObjectWrapper>("_objectWrapper");
            var state = new GameObject("Other state");
            state.transform.SetParent(wrapper.transform, false);
            state.AddComponent<SpriteRenderer>();
            // SetNormalState replaces the whole normal state: only the new child is left in it.
            wrapper.SetNormalState(state.transform);
            Assert.Same(state, Assert.Single(wrapper.GetNormalState()).gameObject);

            // With the work point list emptied, the place where the task is done is the wrapper's
            // own position.
            wrapper.Get<List<Utils.WorkPoint>>("_workPoints").Clear();
            Assert.Equal(wrapper.transform.position, task.GetDoTaskPosition());
        }

        [Fact]
        public void TheTaskPanel_ShowsOnlyTheSpecialistsItIsGivenNow()
        {
            var play = new Play().ToWaterfall().Do("press Write the code");
            var panel = play.Scene.TaskPanel.Get<SpecialistPanel>("_specialistSelectPanel");
            // Before this call the panel shows three tabs. After Init(null) and a single
            // AddSpecialist, only the first tab shows.
            panel.Init(null);
            panel.AddSpecialist(play.Scene.Specialists[0].Id, null, "Analyst", new List<string>(), null);
            Assert.Contains("SpecialistTab1/_specialistName: Analyst", play.Screen);
            Assert.DoesNotContain("SpecialistTab2", play.Screen);
        }

        [Fact]
        public void ATweenPlayer_PlaysForTheTimeItIsGiven()
        {
            // Runs on the engine alone, without a Play. The player's object is inactive while its
            // list is set, then activated. Played for 3 s, the alpha tween from 0 to 1 is near
            // half after 1.5 s, between 0.4 and 0.6.
            Engine.Reset();
            var effect = new GameObject("Effect");
            effect.AddComponent<CanvasGroup>().alpha = 0;
            effect.AddComponent<DG.Tweening.DOTweenAnimation>().endValue = 1;
            var go = new GameObject("Player");
            go.SetActive(false);
            var player = go.AddComponent<Utils.TweenAnimationPlayer>().Set("_animatedObjects", new List<GameObject> { effect });
            go.SetActive(true);
            player.Play(3);
            for (var t = 0f; t < 1.5f; t += Driver.FrameTime)
                Engine.Step(Driver.FrameTime);
            Assert.InRange(effect.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
        }

        [Fact]
        public void ADragThatTheGameStopsMidway_StillEndsInTheRow()
        {
            var play = new Play().ToWaterfall().Plan("Collect requirements", 1).Plan("Write the code", 2);
            var slots = play.Scene.BottomLogPanel.Get<List<TaskWidget>>("_taskWidgets");
            var row = slots[1].transform.parent;
            var steps = 0;
            // The drag moves slot 1 toward slot 0 in five steps, advancing one frame after each,
            // and makes the slot non-interactable at the second step. The slot must still end in
            // its own row with its placeholder hidden.
            play.Scene.EventSystem.Drag(slots[1].gameObject, slots[0].transform.position, 5, () =>
            {
                if (++steps == 2)
                    slots[1].SetInteractable(false);
                Engine.Step(Driver.FrameTime);
            });
            Assert.Same(row, slots[1].transform.parent);
            Assert.False(slots[1].GetComponent<GameUI.DragDrop.DragDropReorder>().emptyPlace.gameObject.activeSelf);
        }
    
        [Fact]
        public void Reordering_ChangesTheRunOrderInBothLogs_AndAMovedFailureGoesBackToUnknown()
        {
            // Collect requirements is given to the programmer, so the run fails on it with
            // SpecialistFail before the result is closed.
            var play = new Play().ToWaterfall()
                .Plan("Collect requirements", 2).Plan("Write the code", 2).Plan("Test the site", 3)
                .Click("StartButtonTutorial/Step1/Next")
                .Do("click _startWorkTaskPoolButton")
                .Click("ResultDialog/_closeButton").Until("[Canvas/GameLogPanel/BottomLogPanel/_startWorkTaskPoolButton]");
            Assert.Contains(Play.Slot(0) + "/_iconResult: <fail>", play.Screen);
            var log = play.Scene.GameModels[1].GetGameLogData();
            var collect = log.FindLoggedTask(play.Scene.Tasks["Collect requirements"].Id);
            Assert.Equal(TaskResultType.SpecialistFail, collect.result);

            // Dragging Test the site to slot 0 pushes Collect requirements to slot 1 and resets
            // its result to Unknown. The log's orders follow the new slots, and the top panel
            // shows the reset entry as in work.
            play.Do($"drag {Play.Slot(2)} > {Play.Slot(0)}");
            Assert.Contains(Play.Slot(0) + "/_taskName: Test the site", play.Screen);
            Assert.Contains(Play.Slot(1) + "/_taskName: Collect requirements", play.Screen);
            Assert.Equal(TaskResultType.Unknown, collect.result);
            Assert.Equal(new[] { "Test the site", "Collect requirements", "Write the code" },
                log.GetLoggedTasks().OrderBy(t => t.order).Select(t => t.taskName));
            play.Do("click PlanButton");
            Assert.Contains("Slot1/TaskWidget(Clone)/_taskName: Test the site", play.Screen);
            Assert.Contains("Slot2/TaskWidget(Clone)/_taskName: Collect requirements", play.Screen);
            Assert.Contains("Slot2/TaskWidget(Clone)/_iconResult: <in work>", play.Screen);
        }
    
        [Fact]
        public void Run_DoesTheTasksInOrder_WithAPhaseHelperAfterTheFirstTwo()
        {
            var play = new Play().ToWaterfall().PlanWaterfall();
            play.Printed();
            // While the run goes on, stop replaces start, and work music replaces construct music.
            play.Do("click _startWorkTaskPoolButton", "wait 0.2");
            Assert.Contains("[Canvas/GameLogPanel/BottomLogPanel/_stopWorkTaskPoolButton]", play.Screen);
            Assert.DoesNotContain("_startWorkTaskPoolButton", play.Screen);
            Assert.Contains("sound: work music", play.Screen);
            Assert.DoesNotContain("sound: construct music", play.Screen);

            var collect = play.Scene.Tasks["Collect requirements"];
            var wrapper = collect.Get<Utils.ObjectWrapper>("_objectWrapper");
            // When the analyst's result shows, the analyst stands at the task's work point. The
            // used-state sprites are on, the normal ones are off, the change particles play and
            // the task's banner is shown.
            play.Until("ResultDialog/_successParent/_successDescription: The analyst wrote down everything the school needs.");
            Assert.Equal(collect.GetWorkPoint().GetTransform().position, play.Scene.Specialists[0].transform.position);
            Assert.True(wrapper.GetUsedState().TrueForAll(c => c.GetComponent<SpriteRenderer>().enabled));
            Assert.False(wrapper.GetNormalState().Exists(c => c.GetComponent<SpriteRenderer>().enabled));
            Assert.True(wrapper.GetChangeStateParticleSystem().isPlaying);
            Assert.True(collect.GetComponentsInChildren<SpriteRenderer>().Single(r => r.sprite.name == "Collect requirements banner").enabled);
            Assert.Contains(Play.Slot(0) + "/_iconResult: <success>", play.Screen);
            Assert.Contains("ResultDialog/_closeButton/_buttonText: Continue", play.Screen);

            // Closing the first and second results each brings a phase helper; the first is gone
            // 3.5 s later. After the third result comes the mission's own result, with slot 2
            // marked success.
            play.Do("click ResultDialog/_closeButton").Until("Helper/Body/_text: Phase finished: Analysis");
            play.Driver.Wait(3.5f);
            Assert.DoesNotContain("Helper/Body", play.Screen);
            play.Until("_successDescription: The programmer built every page of the site.").Do("click ResultDialog/_closeButton")
                .Until("Helper/Body/_text: Phase finished: Development");
            play.Until("_successDescription: The tester checked every page").Do("click ResultDialog/_closeButton");
            play.Until("_waterwallParent/_successDescription: The school website is live");
            Assert.Contains(Play.Slot(2) + "/_iconResult: <success>", play.Screen);
        }

        [Fact]
        public void Run_StartWarnsWhileATaskIsUnplanned_AndStopCancelsTheRun()
        {
            var play = new Play().ToWaterfall().Plan("Collect requirements", 1);
            // Start with a task still unplanned only shows a warning, and start stays clickable.
            play.Do("click _startWorkTaskPoolButton");
            Assert.Contains("Helper/Body/_text: Plan every task before you press Start.", play.Screen);
            Assert.Contains("[Canvas/GameLogPanel/BottomLogPanel/_startWorkTaskPoolButton]", play.Screen);

            play.Plan("Write the code", 2).Plan("Test the site", 3).Click("StartButtonTutorial/Step1/Next")
                .Do("click _startWorkTaskPoolButton", "wait 0.5", "click _stopWorkTaskPoolButton");
            Assert.Contains("[Canvas/GameLogPanel/BottomLogPanel/_startWorkTaskPoolButton]", play.Screen);
            Assert.Contains("sound: construct music", play.Screen);
            var analyst = play.Scene.Specialists[0];
            var place = analyst.transform.position;
            play.Driver.Wait(5);
            Assert.Equal(place, analyst.transform.position);
            Assert.DoesNotContain("ResultDialog", play.Screen);
            play.Do("press Write the code");
            Assert.Contains("TaskPanel/_taskName: Write the code", play.Screen);
        }

        [Fact]
        public void Run_AWrongSpecialistFails_AndARestartNeedsTheFailureCleared()
        {
            // The programmer on Collect requirements ends in Wrong specialist, naming the analyst
            // as needed, and the slot is marked failed.
            var play = new Play().ToWaterfall()
                .Plan("Collect requirements", 2).Plan("Write the code", 2).Plan("Test the site", 3)
                .Click("StartButtonTutorial/Step1/Next").Do("click _startWorkTaskPoolButton")
                .Until("ResultDialog/_failSpecialistParent/Title: Wrong specialist!");
            Assert.Contains("_failSpecialistDescription: This task needs an analyst.", play.Screen);
            Assert.DoesNotContain("_successParent", play.Screen);
            play.Do("click ResultDialog/_closeButton").Until("Helper/Body/_text: Something went wrong.");
            Assert.Contains(Play.Slot(0) + "/_iconResult: <fail>", play.Screen);

            // After the helper's 3.5 s, start is refused with a warning while the failed entry is
            // in the log, and construct music keeps playing.
            play.Until("[Canvas/GameLogPanel/BottomLogPanel/_startWorkTaskPoolButton]").Driver.Wait(3.5f);
            play.Do("click _startWorkTaskPoolButton");
            Assert.Contains("Helper/Body/_text: Clear the failed tasks from the log before you start again.", play.Screen);
            Assert.Contains("sound: construct music", play.Screen);

            // Planned again right, the run goes on: the programmer left on the task steps aside.
            play.Click("Helper/Body/_button").Plan("Collect requirements", 1).RunToMissionResult("_waterwallParent");
        }

        [Fact]
        public void Run_ATaskBeforeTheOneItNeedsFails_NamingIt()
        {
            // Write the code runs before Collect requirements and fails with Wrong order. The
            // dialog names the task still missing, and the entry is logged as RequirementFail.
            var play = new Play().ToWaterfall()
                .Plan("Write the code", 2).Plan("Collect requirements", 1).Plan("Test the site", 3)
                .Click("StartButtonTutorial/Step1/Next").Do("click _startWorkTaskPoolButton")
                .Until("ResultDialog/_failOrderParent/Title: Wrong order!");
            Assert.Contains("_failOrderDescription: First do: • Collect requirements", play.Screen);
            Assert.Equal(TaskResultType.RequirementFail,
                play.Scene.GameModels[1].GetGameLogData().FindLoggedTask(play.Scene.Tasks["Write the code"].Id).result);
        }
    
        [Fact]
        public void EndOfTheMission_ResultThenFinalDialog_ThenTheAgileLevelStarts()
        {
            // After the mission result, the closing dialog and the next level's opening dialog
            // follow. The bottom log then shows the second level's name.
            var play = new Play().ToWaterfall().PlanWaterfall().RunToMissionResult("_waterwallParent");
            Assert.Contains("_waterwallParent/_successDescription: The school website is live: every phase was done in order!", play.Screen);
            play.Do("click _waterwallParent/_closeButton").Until("DialogPanel/_text: The website works. Well done!");
            play.PassDialog().Until("DialogPanel/_text: Now we make a game app").PassDialog();
            play.Until("BottomLogPanel/_levelName: Game app");
        }

        [Fact]
        public void TopPanelAndLogPopups_AndADoneTaskReopensItsResult()
        {
            var play = new Play().ToWaterfall().Plan("Collect requirements", 1).Plan("Write the code", 2);
            // PlanButton opens the top panel with the level name, and its close button hides it.
            play.Do("click PlanButton");
            Assert.Contains("[Canvas/GameLogPanel/TopLogPanel/closeTopPanelButton]", play.Screen);
            Assert.Contains("TopLogPanel/levelName: School website (Grades 5-8)", play.Screen);
            play.Do("click TopLogPanel/closeTopPanelButton");
            Assert.DoesNotContain("TopLogPanel", play.Screen);

            // Hovering a planned slot shows the task's name, the task it needs and the skill it
            // asks for.
            play.Do("enter " + Play.Slot(1));
            Assert.Contains("TaskPopup/_name: Write the code", play.Screen);
            Assert.Contains("TaskPopup/_requirementTask: Needs: • Collect requirements", play.Screen);
            Assert.Contains("TaskPopup/_requirementSpecialist: Skill: Programming", play.Screen);
            play.Do("exit " + Play.Slot(1));
            Assert.DoesNotContain("TaskPopup", play.Screen);

            // The run is stopped after the first success. That slot's popup then says Completed
            // and lists no requirements.
            play.Plan("Test the site", 3).Click("StartButtonTutorial/Step1/Next").Do("click _startWorkTaskPoolButton")
                .Until("_successDescription: The analyst wrote down").Do("click ResultDialog/_closeButton").Click("_stopWorkTaskPoolButton");
            play.Until("[Canvas/GameLogPanel/BottomLogPanel/_startWorkTaskPoolButton]").Driver.Wait(1);
            play.Do("enter " + Play.Slot(0));
            Assert.Contains("TaskPopup/_name: Collect requirements", play.Screen);
            Assert.Contains("TaskPopup/_complete: Completed", play.Screen);
            Assert.DoesNotContain("TaskPopup/_requirementTask", play.Screen);
            // Clicking a done slot reopens its result, with Close instead of Continue. Pressing
            // the done task in the world also shows its result rather than the task panel.
            play.Do("exit " + Play.Slot(0), "click " + Play.Slot(0));
            Assert.Contains("ResultDialog/_successParent/_successDescription: The analyst wrote down", play.Screen);
            Assert.Contains("ResultDialog/_closeButton/_buttonText: Close", play.Screen);
            play.Do("click ResultDialog/_closeButton", "wait 0.5", "press Collect requirements");
            Assert.Contains("ResultDialog/_closeButton/_buttonText: Close", play.Screen);
            Assert.DoesNotContain("TaskPanel/_taskName", play.Screen);
        }
    
        [Fact]
        public void TheLogsSlotSelection_TakesTheNextEmptySlotBelow_ThenTheFirstAbove()
        {
            // Clicking slot 1 selects it and raises its body by 9 units, while slot 0 stays at
            // zero.
            var play = new Play().ToWaterfall().Do("click " + Play.Slot(1));
            Assert.Contains(Play.Slot(1) + "/_topImage: <slot selected>", play.Screen);
            var slots = play.Scene.BottomLogPanel.Get<List<TaskWidget>>("_taskWidgets");
            Assert.Equal(new Vector3(0, 9, 0), slots[1].Get<Image>("_bodyImage").transform.localPosition);
            Assert.Equal(Vector3.zero, slots[0].Get<Image>("_bodyImage").transform.localPosition);
            // Each planned task fills the selected slot. The next empty slot below is then
            // selected (slot 2), and when none is left below, the first empty one above (slot 0).
            // Once every slot is filled, nothing is selected.
            play.Plan("Collect requirements", 1);
            Assert.Contains(Play.Slot(1) + "/_taskName: Collect requirements", play.Screen);
            Assert.Contains(Play.Slot(2) + "/_topImage: <slot selected>", play.Screen);
            play.Plan("Write the code", 2);
            Assert.Contains(Play.Slot(0) + "/_topImage: <slot selected>", play.Screen);
            play.Plan("Test the site", 3);
            Assert.Contains(Play.Slot(0) + "/_taskName: Test the site", play.Screen);
            Assert.DoesNotContain("<slot selected>", play.Screen);
        }
    }
}
