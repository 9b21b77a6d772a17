/*
 * Plays the game through Play to check the sounds shown on screen, the sound switch and the mixer
 * volume it sets, a walk cut short by another, and the debug panel's fill and clear buttons in
 * both levels. Each test starts from a new Play. Planned reads the task list of the second game
 * model, sorted by each entry's order, as "task by worker" strings, so fills and clears can be
 * compared as plain arrays.
 */
using System.Linq;
using Example;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>What can be heard, the sound switch, and the debug panel's calls.</summary>
    public class SoundAndDebugTests
    {
        [Fact]
        public void Sound_MusicSelectDoAndSteps_AndTheSwitchMutesAndRestores()
        {
            var play = new Play().ToWaterfall();
            Assert.Contains("sound: construct music", play.Screen);
            // This drops what was printed so far, so the next check sees only what the following
            // press printed.
            play.Printed();
            play.Do("press Write the code");
            Assert.Contains("sound: play select task", play.Printed());
            play.Do("click TaskPanel", "wait 0.3");

            // Switching off hides every sound line and sets MasterVolume to -80; switching on
            // brings the construct music back with the volume at 0.
            play.Do("click _switchButton");
            Assert.DoesNotContain("sound:", play.Screen);
            Assert.Contains("_switchButton: <sound off>", play.Screen);
            play.Scene.Mixer.GetFloat("MasterVolume", out var muted);
            Assert.Equal(-80, muted);
            play.Do("click _switchButton");
            Assert.Contains("sound: construct music", play.Screen);
            play.Scene.Mixer.GetFloat("MasterVolume", out var restored);
            Assert.Equal(0, restored);
            // Two offs in a row followed by a single on still leave the volume at 0.
            play.Scene.SoundManager.SwitchSounds(false);
            play.Scene.SoundManager.SwitchSounds(false);
            play.Scene.SoundManager.SwitchSounds(true);
            play.Scene.Mixer.GetFloat("MasterVolume", out var restoredOnce);
            Assert.Equal(0, restoredOnce);

            play.Plan("Collect requirements", 1).Plan("Write the code", 2).Plan("Test the site", 3)
                .Click("StartButtonTutorial/Step1/Next").Do("click _startWorkTaskPoolButton", "wait 0.5");
            // Once the run starts, work music replaces construct music and the analyst's steps are
            // heard while walking. The steps have stopped by the time the analyst's result shows.
            Assert.Contains("sound: work music", play.Screen);
            Assert.Contains("sound: Analyst steps", play.Screen);
            Assert.DoesNotContain("sound: construct music", play.Screen);
            play.Until("_successDescription: The analyst wrote down");
            Assert.DoesNotContain("sound: Analyst steps", play.Screen);
            Assert.Contains("sound: play task done", play.Printed());
        }
    
        [Fact]
        public void AWalkThatReplacesAnother_StopsTheEarlierSteps()
        {
            var play = new Play().ToWaterfall();
            var analyst = play.Scene.Specialists[0];
            var point = play.Scene.Tasks["Collect requirements"].GetWorkPoint();
            analyst.EnableMove(true);
            // The first walk heads for Write the code. 0.2 s later, a second walk toward Collect
            // requirements starts on the same specialist, and half a second after it arrives no
            // steps may still sound.
            analyst.StartCoroutine(analyst.SetTargetTask(play.Scene.Tasks["Write the code"].GetWorkPoint()));
            play.Do("wait 0.2");
            analyst.StartCoroutine(analyst.SetTargetTask(point));
            while (analyst.transform.position != point.GetTransform().position)
                play.Do("wait 0.1");
            play.Do("wait 0.5");
            Assert.DoesNotContain("sound: Analyst steps", play.Screen);
        }

        /// <summary>
        /// Entries are sorted by order so the array follows the run order, not the order the
        /// entries were added in.
        /// </summary>
        private static string[] Planned(Play play) =>
            play.Scene.GameModels[1].GetGameLogData().GetLoggedTasks().OrderBy(t => t.order)
                .Select(t => t.taskName + " by " + t.workerName).ToArray();

        [Fact]
        public void DebugPanel_BlocksPlayWhileOpen_AndRightFillPlansInTheOrderNeeded()
        {
            var play = new Play().ToWaterfall().Do("click DebugButton");
            Assert.Contains("[Canvas/DebugPanel/_rightFillTasksButton]", play.Screen);
            // While the debug panel is open, pressing a task opens no task panel.
            play.Do("press Write the code");
            Assert.DoesNotContain("TaskPanel/_taskName", play.Screen);

            play.Do("click _rightFillTasksButton");
            // Right fill plans all three tasks in the order they need, each with its matching
            // specialist, filling slots 0 to 2.
            Assert.Equal(new[] { "Collect requirements by Analyst", "Write the code by Programmer", "Test the site by Tester" }, Planned(play));
            Assert.Contains(Play.Slot(2) + "/_taskName: Test the site", play.Screen);
            play.Do("click DebugPanel/Close");
            Assert.DoesNotContain("DebugPanel", play.Screen);
            // After the panel is closed, the start button's tutorial still shows and is passed.
            // Only then is pressing a task tried again, and it opens the panel.
            play.Click("StartButtonTutorial/Step1/Next").Do("wait 0.3", "press Write the code");
            Assert.Contains("TaskPanel/_taskName: Write the code", play.Screen);
        }

        [Fact]
        public void DebugPanel_RandomFillPlansEveryTask_AndClearKeepsOnlySuccesses()
        {
            var play = new Play().ToWaterfall().Do("click DebugButton");
            // Seeding Unity's generator with 7 makes the fill repeatable: a second game seeded the
            // same way must plan the same tasks with the same workers. Each fill uses orders 0, 1
            // and 2 on three different tasks.
            Random.InitState(7);
            play.Do("click _randomFillTasksButton");
            var log = play.Scene.GameModels[1].GetGameLogData();
            Assert.Equal(3, Planned(play).Length);
            Assert.Equal(new[] { 0, 1, 2 }, log.GetLoggedTasks().Select(t => t.order).OrderBy(o => o));
            Assert.Equal(3, log.GetLoggedTasks().Select(t => t.taskId).Distinct().Count());
            Random.InitState(7);
            var again = new Play().ToWaterfall().Do("click DebugButton", "click _randomFillTasksButton");
            Assert.Equal(Planned(play), Planned(again));

            // A right fill runs until the first result and is then stopped. Clear keeps only the
            // successful Collect requirements entry, empties the other slots and activates Write
            // the code again. The top panel then shows one filled slot.
            play = new Play().ToWaterfall().Do("click DebugButton", "click _rightFillTasksButton", "click DebugPanel/Close")
                .Click("StartButtonTutorial/Step1/Next").Do("click _startWorkTaskPoolButton")
                .Click("ResultDialog/_closeButton").Click("_stopWorkTaskPoolButton")
                .Click("DebugButton").Do("click DebugPanel/Clear");
            Assert.Equal(new[] { "Collect requirements by Analyst" }, Planned(play));
            Assert.DoesNotContain("_taskName: Write the code", play.Screen);
            Assert.True(play.Scene.Tasks["Write the code"].Activated);
            play.Do("click DebugPanel/Close").Click("PlanButton");
            Assert.Contains("Slot1/TaskWidget(Clone)/_taskName: Collect requirements", play.Screen);
            Assert.DoesNotContain("Slot2/TaskWidget(Clone)/_taskName", play.Screen);
        }

        [Fact]
        public void AgileDebug_RandomFillRecordsTwoSprints_AndClearDropsThem()
        {
            // Agile random fill records two sprints, with progress 0.1 and 0.3. The start panel
            // shows them as rows at 10% and 30%, and the top panel shows their sum, 40%.
            var play = Play.Agile().Until("missionName: Sprint: menu").Do("click DebugButton", "click DebugPanel/AgileRandomFill", "click DebugPanel/Close");
            var agile = (AgileLogData)play.Scene.GameModels[1].GetGameLogData().GetSpecialLogData();
            Assert.Equal(new[] { 0.1f, 0.3f }, agile.GetAgileLoopLogData().Select(l => l.GetLevelProgress()));
            Assert.Equal(new[] { "Sprint: menu", "Sprint: levels" }, agile.GetAgileLoopLogData().Select(l => l.GetLoopName()));
            var screen = play.Until("Row3/_position/StartAgilePanel").Screen;
            Assert.Contains("Row1/_result: 10%", screen);
            Assert.Contains("Row2/_result: 30%", screen);
            Assert.Contains("AgileTopLogPanel/_percent: 40%", screen);

            // AgileClear removes every recorded loop and brings level progress back to 0.
            play.Click("DebugButton").Do("click DebugPanel/AgileClear");
            Assert.Empty(agile.GetAgileLoopLogData());
            Assert.Equal(0f, play.Scene.GameModels[1].GetGameLogData().GetLevelProgress());
        }
    }
}
