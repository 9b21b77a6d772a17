/*
 * Checks the game's second level, where sprints are offered in rows, then played, scored and
 * followed by the end of the game. The resizer test builds its own objects and steps the engine
 * one frame. Every other test builds a Play with Play.Agile and chains steps on it (Sprint, Do,
 * Until, PassDialog, Click). It then asserts on the lines of play.Screen, each a path and a value,
 * and on what play.Printed returns. ThreeSprints is the shared run for both end-of-game tests,
 * which differ only in the URL given to Play.Agile.
 */
using System.Linq;
using Example;
using Game;
using GameUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The second level: sprints picked from a tree, run, and the end of the game.</summary>
    public class AgileTests
    {
        /// <summary>
        /// Path prefix of the top log panel's rows as they appear in the screen text.
        /// </summary>
        private const string Rows = "AgileTopLogPanel/_content/";

        [Fact]
        public void AResizer_GivesItsAxisTheBasesLength_AndScalesTheOtherAlike()
        {
            Engine.Reset();
            // The handle starts at 100 by 50 under a 200 by 400 bar. Horizontal: the width takes
            // the bar's 200 and the height scales by 200/100, 50 to 100, giving 200 by 100.
            // Vertical: the height takes 400 and the width scales by 400/50, 100 to 800, giving
            // 800 by 400.
            foreach (var (axis, size) in new[] { (RectTransform.Axis.Horizontal, new Vector2(200, 100)), (RectTransform.Axis.Vertical, new Vector2(800, 400)) })
            {
                var bar = (RectTransform)new GameObject("Bar", typeof(RectTransform)).transform;
                bar.sizeDelta = new Vector2(200, 400);
                var handle = (RectTransform)new GameObject("Handle", typeof(RectTransform)).transform;
                handle.SetParent(bar, false);
                handle.sizeDelta = new Vector2(100, 50);
                handle.gameObject.AddComponent<ResizerWidget>().Set("baseElement", bar).Set("axis", axis);
                // One frame is stepped so the widget has run before the size is read.
                Engine.Step(Driver.FrameTime);
                Assert.Equal(size, handle.sizeDelta);
            }
        }

        /// <summary>
        /// Plays all three sprints, closing each result and passing the dialog that follows the
        /// first two; the third close leaves the next dialog to the caller.
        /// </summary>
        private static Play ThreeSprints(string url = null) =>
            Play.Agile(url)
                .Sprint("Sprint: menu", ("Design the menu", 1), ("Code the menu", 2))
                .Do("click _agileParent/_closeButton").PassDialog()
                .Sprint("Sprint: levels", ("Plan the levels", 1), ("Build the levels", 2))
                .Do("click _agileParent/_closeButton").PassDialog()
                .Sprint("Sprint: sounds", ("Add the sounds", 2), ("Test the sounds", 3))
                .Do("click _agileParent/_closeButton");

        [Fact]
        public void PickingASprint_StartsItsTasksAndFillsItsRow()
        {
            var play = Play.Agile().Until("missionName: Sprint: menu");
            var screen = play.Screen;
            Assert.Contains(Rows + "Row1/_title: 1.", screen);
            Assert.Contains(Rows + "Row3/_title: 3.", screen);
            Assert.Contains(Rows + "Row1/_position/StartAgilePanel/content/StartAgileTargetWidget(Clone)/missionName: Sprint: menu", screen);
            // Before any sprint is played only the first one is offered, so exactly one line names
            // a mission.
            Assert.Single(screen.Split('\n'), l => l.Contains("missionName"));
            Assert.DoesNotContain("closeTopPanelButton", screen);

            play.Click("StartAgileTargetWidget(Clone)/startTarget");
            screen = play.Screen;
            Assert.DoesNotContain("AgileTopLogPanel", screen);
            Assert.Contains("TaskIcon1/_jobImage: <Design the menu icon>", screen);
            Assert.Contains("BottomLogPanel/_targetDescription: Goal: Sprint: menu", screen);
            Assert.DoesNotContain(Play.Slot(2), screen);
            Assert.True(play.Scene.Missions["Sprint: menu"].gameObject.activeInHierarchy);

            play.Plan("Design the menu", 1).Do("click PlanButton");
            screen = play.Screen;
            Assert.Contains(Rows + "Row1/_title: 1. Sprint: menu", screen);
            Assert.Contains(Rows + "Row1/_result: in work", screen);
            Assert.Contains("LevelWidget/TaskWidget(Clone)#0/_taskName: Design the menu", screen);
            Assert.Contains("LevelWidget/TaskWidget(Clone)#0/_iconSpecialist: <Analyst>", screen);
        }

        [Fact]
        public void ASprintsResult_ShowsItsShare_ThenTheNextSprintsComeUp()
        {
            var play = Play.Agile().Sprint("Sprint: menu", ("Design the menu", 1), ("Code the menu", 2));
            var screen = play.Screen;
            Assert.Contains("_agileParent/_successDescription: Sprint done! The game is a step closer to its release.", screen);
            // The menu sprint alone brings the level to 40%; after the sounds sprint it reaches
            // 70%, so that sprint adds 30%.
            Assert.Contains("_agileParent/_totalProgressText: Level progress: 40%", screen);
            Assert.Contains("_agileParent/_handlerText: +40%", screen);
            // Output so far is read and dropped, so the later check sees only what came after the
            // wait.
            play.Printed();
            // Three seconds pass before the slider is read; the 3 given to Assert.Equal compares
            // to three decimal places.
            play.Driver.Wait(3);
            Assert.Equal(0.4f, play.Scene.ResultMissionAgileDialog.Get<Slider>("_slider").value, 3);
            Assert.Contains("sound: play progress bar", play.Printed());

            play.Do("click _agileParent/_closeButton").Until("DialogPanel/_text: The menu is ready. What comes next?").PassDialog()
                .Until("missionName: Sprint: sounds");
            screen = play.Screen;
            // After the menu sprint the second row offers two sprints, and the test skips levels
            // to play sounds next.
            Assert.Contains(Rows + "Row2/_position/StartAgilePanel/content/StartAgileTargetWidget(Clone)#0/missionName: Sprint: levels", screen);
            Assert.Contains(Rows + "Row2/_position/StartAgilePanel/content/StartAgileTargetWidget(Clone)#1/missionName: Sprint: sounds", screen);
            Assert.Contains(Rows + "Row1/_result: 40%", screen);
            Assert.Contains("AgileTopLogPanel/_percent: 40%", screen);
            Assert.Equal(0.4f, play.Scene.AgileTopLogPanel.Get<Slider>("_slider").value, 3);

            play.Sprint("Sprint: sounds", ("Add the sounds", 2), ("Test the sounds", 3));
            Assert.Contains("_agileParent/_successDescription: Sprint done with total success: the game has all it needs!", play.Screen);
            Assert.Contains("_agileParent/_totalProgressText: Level progress: 70%", play.Screen);
        }

        [Fact]
        public void TheEndOfTheGame_WithoutAGradeInTheUrl_Quits()
        {
            // With no URL there is no grade, so only the no-certificate window shows and its
            // button quits.
            var play = ThreeSprints().Until("DialogPanel/_text: The game is released. Great teamwork!").PassDialog()
                .Until("FinishGameWindow/_withoutCertificateWidget/Text: You finished the game!");
            Assert.DoesNotContain("_withCertificateWidget", play.Screen);
            play.Printed();
            play.Do("click _buttonWithoutCertificate");
            Assert.Contains("quit", play.Printed());
            Assert.True(play.Driver.Ended);
        }

        [Fact]
        public void TheEndOfTheGame_WithAGradeInTheUrl_OffersTheCertificate()
        {
            // A gradeId in the URL brings up the certificate widget, whose button opens the
            // certificate page without ending the run.
            var play = ThreeSprints("https://school.example/game/?gradeId=6").PassDialog()
                .Until("FinishGameWindow/_withCertificateWidget/Text: You finished the game! Your certificate is waiting.");
            play.Printed();
            play.Do("click _buttonWithCertificate");
            Assert.Contains("open URL https://certificates.example/certificate/projects.html", play.Printed());
            Assert.False(play.Driver.Ended);
        }
    }
}
