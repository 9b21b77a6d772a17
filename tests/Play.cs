using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A game loaded through the example's driver and played with its typed commands, on simulated
    /// time. Commands that name nothing reachable fail the test.
    /// </summary>
    public sealed class Play
    {
        private readonly StringWriter _out = new StringWriter();
        private int _read;

        public Driver Driver { get; }
        public Scene Scene => Driver.Scene;

        public Play(string url = null, Action<Scene> inspector = null)
        {
            Driver = new Driver(_out, url, inspector);
        }

        public string Screen => Driver.Screen();

        /// <summary>What the game printed since the last call.</summary>
        public string Printed()
        {
            var all = _out.ToString();
            var text = all.Substring(_read);
            _read = all.Length;
            return text;
        }

        public Play Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                var before = _out.ToString().Length;
                Driver.Run(command);
                var said = _out.ToString().Substring(before);
                Assert.False(said.Contains("nothing reachable") || said.Contains(" names ") || said.Contains("usage"), command + ": " + said);
                Assert.Empty(Engine.Errors);
            }
            return this;
        }

        /// <summary>Runs frames until the screen shows the text.</summary>
        public Play Until(string text, float seconds = 60)
        {
            for (var t = 0f; t < seconds; t += Driver.FrameTime)
            {
                if (Screen.Contains(text))
                    return this;
                Driver.Wait(Driver.FrameTime);
            }
            Assert.Fail($"after {seconds} s the screen does not show \"{text}\":\n{Screen}\n{string.Join("\n", Engine.Errors)}");
            return this;
        }

        /// <summary>Waits for the button to be clickable, then clicks it.</summary>
        public Play Click(string path, float seconds = 60) => Until(path + "]", seconds).Do("click " + path);

        public Play ChooseGrade(string tab = "5-8") => Click("Tab " + tab).Do("click _buttonApply");

        public Play CloseComics() => Click("Comics/_closeButton");

        public Play ChooseHero(string hero = "Kate") => Click("ChooseCharacterPanel/" + hero).Do("click ChooseCharacterPanel/_apply");

        /// <summary>Clicks through the open dialog to its end.</summary>
        public Play PassDialog()
        {
            Until("DialogPanel/_nextButton]");
            while (Screen.Contains("DialogPanel/_nextButton]"))
                Do("click DialogPanel/_nextButton");
            return this;
        }

        /// <summary>Clicks through every step of the tutorial.</summary>
        public Play PassTutorial(GameUI.Tutorial tutorial)
        {
            var steps = tutorial.Get<System.Collections.Generic.List<TutorialStep>>("_steps").Count;
            for (int step = 1; step <= steps; step++)
                Click($"{tutorial.name}/Step{step}/Next");
            return this;
        }

        /// <summary>
        /// From the start to the first level's gameplay tutorial being done and the task panel it
        /// opened closed again.
        /// </summary>
        public Play ToWaterfall(string hero = "Kate")
        {
            ChooseGrade().CloseComics().ChooseHero(hero).PassDialog().PassTutorial(Scene.WaterfallOverview).PassTutorial(Scene.GameplayTutorial);
            Driver.Wait(0.3f);
            return Do("click TaskPanel");
        }

        /// <summary>
        /// Straight to the second level, as the scene's level index and tutorial switch allow, up to
        /// its start panel.
        /// </summary>
        public static Play Agile(string url = null)
        {
            var play = new Play(url, scene => scene.GameController.Set("_currentLevelIndex", 1).Set("_skipTutorial", true));
            if (url == null)
                play.ChooseGrade();
            return play.CloseComics().ChooseHero().PassDialog().PassTutorial(play.Scene.AgileOverview);
        }

        /// <summary>Opens the task in the world, picks the specialist's tab (1 analyst, 2 programmer, 3 tester) and applies.</summary>
        public Play Plan(string task, int tab)
        {
            Do("wait 0.3", "press " + task).Until("TaskPanel/_taskName: " + task);
            return Do($"click SpecialistTab{tab}/_button", "click _applyButton");
        }

        /// <summary>Plans the first level right, and passes the start button's tutorial that follows.</summary>
        public Play PlanWaterfall() =>
            Plan("Collect requirements", 1).Plan("Write the code", 2).Plan("Test the site", 3).Click("StartButtonTutorial/Step1/Next");

        /// <summary>Runs the planned mission, closing each task's result, up to the mission's result.</summary>
        public Play RunToMissionResult(string resultDialog)
        {
            Do("click _startWorkTaskPoolButton");
            while (!Screen.Contains(resultDialog + "/_successDescription"))
            {
                if (Screen.Contains("[Canvas/ResultDialog/_closeButton]"))
                    Do("click ResultDialog/_closeButton");
                Driver.Wait(Driver.FrameTime);
                Assert.True(Time.time < 3600, "the run does not end");
            }
            return this;
        }

        /// <summary>Starts the sprint from the start panel, plans its tasks and runs it up to its result.</summary>
        public Play Sprint(string sprint, params (string task, int tab)[] plan)
        {
            var line = Until("missionName: " + sprint).Screen.Split('\n').First(l => l.EndsWith("missionName: " + sprint));
            Click(line.Substring(0, line.IndexOf("/missionName")) + "/startTarget");
            foreach (var (task, tab) in plan)
                Plan(task, tab);
            return RunToMissionResult("_agileParent");
        }

        /// <summary>The bottom log's slot at that place, counted from the left.</summary>
        public static string Slot(int place) => $"BottomLogPanel/_content/TaskWidget(Clone)#{place}";
    }
}
