/*
 * Plays the opening of the game through Play. It covers choosing a grade or taking it from the
 * URL, the comics page and its delayed close button, choosing a hero, the first dialog, the
 * Waterfall overview and the gameplay tutorial. The checks read the screen text the driver prints,
 * where a bracketed path marks a clickable element. The chosen group is checked by comparing the
 * controller's _gameModel field with the scene's game models.
 */
using Example;
using Game;
using Spine.Unity;
using Xunit;

namespace Tests
{
    /// <summary>Starting the game: grade, comics, hero, dialogs, overview and the gameplay tutorial.</summary>
    public class StartTests
    {
        [Fact]
        public void StartAndGradeChoice()
        {
            var play = new Play();
            // Construct music starts as soon as the game loads.
            Assert.Contains("sound: play construct music", play.Printed());
            var screen = play.Screen;
            Assert.Contains("[Canvas/ChooseGrade/Tab 1-4]", screen);
            Assert.Contains("[Canvas/ChooseGrade/Tab 9-11]", screen);
            // Apply is clickable only after a tab is picked, and the picked tab itself then stops
            // being clickable.
            Assert.DoesNotContain("[Canvas/ChooseGrade/_buttonApply]", screen);

            play.Do("click Tab 5-8");
            Assert.Contains("[Canvas/ChooseGrade/_buttonApply]", play.Screen);
            Assert.DoesNotContain("[Canvas/ChooseGrade/Tab 5-8]", play.Screen);
            play.Do("click _buttonApply").CloseComics().ChooseHero().PassDialog();
            play.Until("_levelName: School website (Grades 5-8)");
            // Grades 5-8 select the second of the scene's game models.
            Assert.Same(play.Scene.GameModels[1], play.Scene.GameController.Get("_gameModel"));
        }

        [Fact]
        public void GradeFromUrl_SkipsTheGradePanel_AndMapsTheGradeToItsGroup()
        {
            // Each pair is a grade and the expected model index: 6 gives 1, 2 gives 0, 11 gives 2,
            // and 0 also gives 2. With the grade in the URL, no grade tabs are shown.
            foreach (var (grade, model) in new[] { (6, 1), (2, 0), (11, 2), (0, 2) })
            {
                var play = new Play($"https://school.example/game/?gradeId={grade}");
                Assert.DoesNotContain("Tab 5-8", play.Screen);
                play.CloseComics();
                Assert.Same(play.Scene.GameModels[model], play.Scene.GameController.Get("_gameModel"));
            }
        }

        [Fact]
        public void Comics_CloseButtonAfterTwoSeconds()
        {
            var play = new Play().ChooseGrade().Until("Comics/Page: <comics>");
            // The close button appears about two seconds after the page: it is absent at 1.8 s and
            // clickable at 2.1 s.
            play.Driver.Wait(1.8f);
            Assert.DoesNotContain("Comics/_closeButton", play.Screen);
            play.Driver.Wait(0.3f);
            play.Do("click Comics/_closeButton");
            Assert.DoesNotContain("Comics/Page", play.Screen);
            play.Until("[Canvas/ChooseCharacterPanel/Kate]");
        }

        [Fact]
        public void HeroChoice_DialogsShowTheHero_AndTheProgrammerTakesTheHeroLooks()
        {
            var play = new Play().ChooseGrade().CloseComics().Until("[Canvas/ChooseCharacterPanel/Kate]");
            Assert.Contains("ChooseCharacterPanel/Alex/Text: Alex", play.Screen);
            Assert.DoesNotContain("[Canvas/ChooseCharacterPanel/_apply]", play.Screen);
            // Picking a hero outlines it and makes apply clickable.
            play.Do("click Kate");
            Assert.Contains("ChooseCharacterPanel/Kate/_outline: <picked>", play.Screen);
            play.Do("click ChooseCharacterPanel/_apply").Until("LeftSpeaker/_baseRectTransform/_image: <Kate>");

            // Specialists[1] is the programmer. With Kate chosen, its skeleton uses the Girl skin
            // and both its sprites carry Kate's name.
            var programmer = play.Scene.Specialists[1];
            Assert.Equal("Girl", programmer.GetComponentsInChildren<SkeletonMecanim>()[0].skeleton.Skin.Name);
            Assert.Equal("Kate programmer", programmer.SpecialistSprite.name);
            Assert.Equal("Kate programmer finished", programmer.SpecialistSpriteFinished.name);
        }

        [Fact]
        public void Dialogs_ShowPhrasesOneByOne_AndTheGameGoesOnOnlyAfterTheLast()
        {
            var play = new Play().ChooseGrade().CloseComics().ChooseHero("Alex")
                .Until("DialogPanel/_text: Our school needs a website");
            Assert.Contains("RightSpeaker/_name: Boss", play.Screen);
            Assert.DoesNotContain("LeftSpeaker/_name", play.Screen);
            // Each click on next shows the following phrase; the hero appears on the left only
            // from the second phrase on.
            play.Do("click DialogPanel/_nextButton");
            Assert.Contains("DialogPanel/_text: Where do we start?", play.Screen);
            Assert.Contains("LeftSpeaker/_name: Alex", play.Screen);
            play.Do("click DialogPanel/_nextButton", "click DialogPanel/_nextButton");
            // After three of the four phrases, waiting does not bring the overview. Only the last
            // click ends the dialog and lets it come.
            play.Driver.Wait(1);
            Assert.DoesNotContain("WaterfallOverview", play.Screen);
            play.Do("click DialogPanel/_nextButton");
            Assert.DoesNotContain("DialogPanel/_text", play.Screen);
            play.Until("WaterfallOverview/Step1/Text");
        }

        [Fact]
        public void OverviewAndGameplayTutorial_ThenTasksCanBeOpened()
        {
            var play = new Play().ChooseGrade().CloseComics().ChooseHero().PassDialog()
                .Until("WaterfallOverview/Step1/Text: Waterfall");
            // Overview steps show one at a time, each replacing the one before.
            Assert.DoesNotContain("WaterfallOverview/Step2/Text", play.Screen);
            play.Do("click WaterfallOverview/Step1/Next");
            Assert.Contains("WaterfallOverview/Step2/Text: Analysis comes first", play.Screen);
            Assert.DoesNotContain("WaterfallOverview/Step1/Text", play.Screen);
            play.Do("click WaterfallOverview/Step2/Next", "click WaterfallOverview/Step3/Next");
            Assert.DoesNotContain("WaterfallOverview", play.Screen);

            play.Until("GameplayTutorial/Step1/Text");
            Assert.Contains("GameplayTutorial/LogHint/Arrow: <hint arrow>", play.Screen);
            // While the gameplay tutorial's first step is open, pressing a task opens nothing. Its
            // Next opens the panel for Collect requirements.
            play.Do("press Write the code");
            Assert.DoesNotContain("TaskPanel/_taskName", play.Screen);
            play.Do("click GameplayTutorial/Step1/Next");
            Assert.Contains("TaskPanel/_taskName: Collect requirements", play.Screen);
            play.Do("click GameplayTutorial/Step2/Next", "click GameplayTutorial/Step3/Next", "click GameplayTutorial/Step4/Next");
            Assert.DoesNotContain("GameplayTutorial", play.Screen);

            // With the tutorial done, clicking the panel closes it, and a press then opens the
            // pressed task.
            play.Do("click TaskPanel", "press Write the code");
            Assert.Contains("TaskPanel/_taskName: Write the code", play.Screen);
        }
    }
}
