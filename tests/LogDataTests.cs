/*
 * Exercises the game's log classes directly, without the driver. Each test builds GameObjects with
 * components, fills private fields by name through Set, then drives GameLogData or AgileLevelData
 * and checks what they return and report. The constructor resets the engine before every test, and
 * the assembly attribute turns off parallel runs, since the tests share that engine state. A
 * GameLogData is given its special log data through CreateSpecialLogData before missions are
 * started or entries are added.
 */
using System.Collections.Generic;
using Example;
using Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The rules the task log rests on, through the game's own log classes.</summary>
    public class LogDataTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test and no
        /// objects or state from an earlier test are left.
        /// </summary>
        public LogDataTests() => Engine.Reset();

        /// <summary>
        /// The target string is also the GameObject's name, and the Agile test expects it back as
        /// the loop name.
        /// </summary>
        private static GameMission Mission(string target, float progress) =>
            new GameObject(target).AddComponent<GameMission>().Set("_missionTarget", target).Set("_levelProgress", progress);

        private static GameTask Task(string name) => new GameObject(name).AddComponent<GameTask>();

        /// <summary>
        /// Every entry built here has order 1, worker "Analyst" and JobType.Analyst; only the task
        /// id, task name and result differ between entries.
        /// </summary>
        private static LoggedTask Entry(GameTask task, TaskResultType result) =>
            new LoggedTask(1, "Analyst", null, task.Id, task.name, null, result, "", "", JobType.Analyst);

        /// <summary>
        /// The children are copied into a new list, so a leaf node gets an empty list rather than
        /// null.
        /// </summary>
        private static MissionWrapper Node(GameMission mission, params MissionWrapper[] children) =>
            new MissionWrapper().Set("_gameMission", mission).Set("_missionWrappers", new List<MissionWrapper>(children));

        [Fact]
        public void WaterfallLog_StartAddRefreshRemove()
        {
            var mission = Mission("Launch", 1);
            var level = new GameObject("Level").AddComponent<WaterfallLevelData>().Set("_gameMission", mission);
            var log = new GameLogData();
            GameMission started = null;
            // The callback receives the mission later passed to StartMission, as the Same assert
            // after StartMission checks.
            log.CreateSpecialLogData(MethodologyType.Waterfall, level, m => started = m);
            var added = new List<LoggedTask>();
            var refreshed = new List<LoggedTask>();
            // The callbacks only record what the log reports, so the asserts can check which entry
            // each notification carried.
            log.SetAddTaskAction(added.Add, refreshed.Add, () => { }, () => { });
            var removed = new List<int>();
            log.InitActions(removed.Add, _ => { }, () => { });

            log.StartMission(mission);
            Assert.Same(mission, started);
            Assert.Equal(MethodologyType.Waterfall, log.GetLevelMethodologyType());

            var task = Task("Write the code");
            var entry = Entry(task, TaskResultType.InWork);
            log.AddLoggedTask(entry);
            Assert.Equal(new[] { entry }, added);
            Assert.Same(entry, log.FindLoggedTask(task.Id));
            Assert.False(log.ExistLoggedFinishedTask(task.Id));

            // Refresh is given a new entry object for the same task id, yet the refresh reports
            // the first entry, which now carries Success. That is why the finished check turns
            // true.
            log.RefreshLoggedTask(Entry(task, TaskResultType.Success));
            Assert.Same(entry, Assert.Single(refreshed));
            Assert.Equal(TaskResultType.Success, entry.result);
            Assert.True(log.ExistLoggedFinishedTask(task.Id));

            // Removing reports the task id through the first InitActions callback and leaves the
            // task list empty, not null.
            log.RemoveLoggedTask(task.Id);
            Assert.Empty(log.GetLoggedTasks());
            Assert.Equal(new[] { task.Id }, removed);
        }

        [Fact]
        public void AgileLog_EntriesGoToTheLatestLoopAndProgressSumsOverLoops()
        {
            var menu = Mission("Sprint: menu", 0.4f);
            var levels = Mission("Sprint: levels", 0.3f);
            // Menu is the only root, and levels is its only child.
            var level = new GameObject("Level").AddComponent<AgileLevelData>()
                .Set("_missionWrappers", new List<MissionWrapper> { Node(menu, Node(levels)) })
                .Set("_levelTarget", "Release the game");
            var log = new GameLogData();
            log.CreateSpecialLogData(MethodologyType.Agile, level, _ => { });
            var agile = (AgileLogData)log.GetSpecialLogData();
            var first = Task("Draw the menu");
            var second = Task("Make the levels");

            // With no sprint started there is no loop to hold the entry: it is dropped, the task
            // list is null and the mission index is -1.
            log.AddLoggedTask(Entry(first, TaskResultType.InWork));
            Assert.Null(log.GetLoggedTasks());
            Assert.Equal(-1, log.GetMissionIndex());

            log.StartMission(menu);
            log.AddLoggedTask(Entry(first, TaskResultType.Success));
            // Menu is marked used and finished with its own progress, 0.4. Afterwards no loop is
            // running, and only its child, levels, is offered.
            menu.SetUsed(true);
            log.FinishMission(menu.GetLevelProgress());
            Assert.False(agile.IsLoopStarted());
            Assert.Equal(new[] { levels }, agile.GetAvailableMissions());

            // Starting levels opens the second loop, index 1. The task list now comes from that
            // loop alone, so first, logged in the menu loop, is not found.
            log.StartMission(levels);
            log.AddLoggedTask(Entry(second, TaskResultType.InWork));
            Assert.Equal(1, log.GetMissionIndex());
            Assert.Equal(second.Id, Assert.Single(log.GetLoggedTasks()).taskId);
            Assert.Null(log.FindLoggedTask(first.Id));
            Assert.Equal("Sprint: menu", agile.GetAgileLoopLogData()[0].GetLoopName());
            // Level progress sums the finished loops: 0.4 while levels is still running, then 0.4
            // + 0.3 = 0.7 once it is finished.
            Assert.Equal(0.4f, log.GetLevelProgress(), 3);

            log.FinishMission(levels.GetLevelProgress());
            Assert.Equal(0.7f, log.GetLevelProgress(), 3);

            // ClearAll brings the index back to -1 and the progress to 0.
            log.ClearAll();
            Assert.Equal(-1, log.GetMissionIndex());
            Assert.Equal(0f, log.GetLevelProgress());
        }

        [Fact]
        public void RequirementsTester_MetUnmetAndEmpty()
        {
            var mission = Mission("Launch", 1);
            var level = new GameObject("Level").AddComponent<WaterfallLevelData>().Set("_gameMission", mission);
            var log = new GameLogData();
            log.CreateSpecialLogData(MethodologyType.Waterfall, level, _ => { });
            var done = Task("Collect requirements");
            var failed = Task("Write the code");
            log.AddLoggedTask(Entry(done, TaskResultType.Success));
            log.AddLoggedTask(Entry(failed, TaskResultType.RequirementFail));

            // The log holds done as Success and failed as RequirementFail. Result is false for
            // done alone and true once failed is added. An empty list also gives false.
            var met = new RequirementsTester(new List<GameTask> { done });
            met.Check(log);
            Assert.False(met.Result);

            var unmet = new RequirementsTester(new List<GameTask> { done, failed });
            unmet.Check(log);
            Assert.True(unmet.Result);

            var none = new RequirementsTester(new List<GameTask>());
            none.Check(log);
            Assert.False(none.Result);
        }
    
        [Fact]
        public void AgileLevelData_GetMission_CountsTheRootsThenEachRootsChildren()
        {
            var menu = Mission("Sprint: menu", 0.4f);
            var levels = Mission("Sprint: levels", 0.3f);
            var sounds = Mission("Sprint: sounds", 0.3f);
            var art = Mission("Sprint: art", 0.2f);
            var music = Mission("Sprint: music", 0.2f);
            // Two roots, menu with children levels and sounds, and art with child music.
            var level = new GameObject("Level").AddComponent<AgileLevelData>()
                .Set("_missionWrappers", new List<MissionWrapper> { Node(menu, Node(levels), Node(sounds)), Node(art, Node(music)) });

            // Indexes count roots first in list order (0 menu, 1 art), then each root's children
            // in turn (2 levels, 3 sounds, 4 music). A negative index gives null.
            Assert.Same(menu, level.GetMission(0));
            Assert.Same(art, level.GetMission(1));
            Assert.Same(levels, level.GetMission(2));
            Assert.Same(sounds, level.GetMission(3));
            Assert.Same(music, level.GetMission(4));
            Assert.Null(level.GetMission(-1));
        }
    }
}
