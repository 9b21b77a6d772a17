// The scene's UI: one canvas holding the GUIManager and every widget it and the panels refer to,
// the task log with its drag layer, dialogs, tutorials, the debug panel, plus the event system.
// Later siblings are drawn on top. Widgets that start closed have their CanvasGroup at alpha 0.
using System.Collections.Generic;
using Controller;
using DG.Tweening;
using Game;
using GameUI;
using GameUI.DragDrop;
using Spine.Unity;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using static Example.Make;

namespace Example
{
    public sealed partial class Scene
    {
        /// <summary>
        /// Builds the scene's whole UI the way the editor would leave it: objects are made with the
        /// Make helpers, and their serialized fields, private ones too, are filled by name through
        /// Inspector.Set and Put. BuildUi is the entry point and its order matters. The GUIManager
        /// must exist before BuildIcons stores the icon widget on it. The drag layer and empty
        /// place must exist before the slot template refers to them. The Blocker must exist before
        /// the dialogs store it. The drag layer is moved under the canvas last so that it is drawn
        /// over every widget.
        /// </summary>
        public GUIManager GUIManager;
        public EventSystem EventSystem;
        public GameLogPanel GameLogPanel;
        public BottomLogPanel BottomLogPanel;
        public TopLogPanel TopLogPanel;
        public WaterfallTopLogPanel WaterfallTopLogPanel;
        public WaterfallWidget WaterfallWidget;
        public AgileTopLogPanel AgileTopLogPanel;
        public LevelWidget LevelWidget;
        public TaskPanel TaskPanel;
        public BoxPopup BoxPopup;
        public TaskPopup TaskPopup;
        public Blocker Blocker;
        public ResultDialog ResultDialog;
        public ResultMissionSwitcher ResultMissionSwitcher;
        public ResultMissionAgileDialog ResultMissionAgileDialog;
        public DialogPanel DialogPanel;
        public Comics Comics;
        public ChooseGrade ChooseGrade;
        public ChooseCharacterPanel ChooseCharacterPanel;
        public Helper Helper;
        /// <summary>
        /// Each of these four is built by MakeTutorial in BuildTutorials; only the two overviews
        /// also get the Blocker.
        /// </summary>
        public Tutorial WaterfallOverview, AgileOverview, GameplayTutorial, StartButtonTutorial;
        public FinishGameWindow FinishGameWindow;
        public DebugPanel DebugPanel;
        public Button DebugButton;
        public SoundSwitcher SoundSwitcher;
        /// <summary>
        /// The one slot template. The bottom log, the Waterfall widget and the LevelWidget are all
        /// handed this same instance to copy.
        /// </summary>
        private TaskWidget _taskWidget;
        /// <summary>
        /// The drag layer starts with no parent and only joins the canvas at the end of BuildUi.
        /// The empty place is 200 by 120, the same size as a slot, so it can stand in for the slot
        /// being dragged.
        /// </summary>
        private RectTransform _dragLayer, _emptyPlace;
        /// <summary>
        /// Kept in fields only here; both are built under GameplayTutorial in BuildTutorials.
        /// </summary>
        private ShowObjectByTrigger _logHint;
        private OpenFakeTaskPanelByTrigger _fakeTaskPanel;

        private void BuildUi()
        {
            // Created before the canvas; it is handed to the GUIManager's eventSystem field at the
            // end of BuildUi.
            EventSystem = new GameObject("EventSystem").Add<EventSystem>();
            // A null parent puts the canvas at the scene root. It is centred on the screen at
            // screen size; for example, 1920 by 1080 puts it at (960, 540).
            var canvas = Ui("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            canvas.Add<Canvas>();
            canvas.Add<GraphicRaycaster>();
            // Must come before BuildIcons, which sets this component's icons field.
            GUIManager = canvas.Add<GUIManager>();
            var c = canvas.transform;

            // Built first, so the icons are the canvas's first child and drawn under everything
            // added later.
            BuildIcons(c);
            _dragLayer = (RectTransform)Ui("DragLayer", null).transform;
            _emptyPlace = (RectTransform)Ui("EmptyPlace", _dragLayer, 0, 0, 200, 120).transform;
            // Needs _dragLayer and _emptyPlace to exist already. BuildLog then uses the template
            // as the bottom log's prefab and sets its dragContentRoot.
            BuildTaskWidgetTemplate();
            BuildLog(c);
            BuildTaskPanel(c);
            // The box popup uses the same requirement format strings as the TaskPopup. The
            // GUIManager gets this popup, not the TaskPopup, as its taskPopup.
            BoxPopup = Widget<BoxPopup>(c, "BoxPopup");
            BoxPopup.Text("_title");
            BoxPopup.Text("_description");
            BoxPopup.Text("_complete", "Completed");
            BoxPopup.Set("_hasRequirementFormat", "Needs:{0}").Set("_hasNotRequirementDescription", "No requirements");

            // A full-screen sibling made after the task panel and box popup but before the
            // dialogs. Many dialogs below store it in their _blocker fields, so it must exist
            // first.
            Blocker = Ui("Blocker", c, 0, 0, Screen.width, Screen.height).Add<Blocker>();
            // The shade is the Blocker's own Image. It starts disabled and is no raycast target,
            // so in the built scene it neither draws nor takes presses.
            var shade = Blocker.Put("_blocker", Blocker.gameObject.Add<Image>());
            shade.enabled = false;
            shade.raycastTarget = false;

            BuildResultDialogs(c);
            BuildDialogPanel(c);
            BuildGradeComicsAndHero(c);
            BuildHelper(c);
            BuildTutorials(c);
            BuildFinishWindow(c);
            BuildDebug(c);
            // Sits at (900, 500) on the canvas, above the debug button at (900, 400).
            SoundSwitcher = Ui("SoundSwitcher", c, 900, 500).Add<SoundSwitcher>();
            // The button starts with the same sprite that goes into _switchOffSprite below.
            SoundSwitcher.Button("_switchButton").image.sprite = Sprite("sound on");
            SoundSwitcher.Set("_soundManager", SoundManager)
                .Set("_switchOffSprite", Sprite("sound on"))
                .Set("_switchOnSprite", Sprite("sound off"));
            // Passing false keeps the local position at zero. As the canvas's last child, the drag
            // layer draws a dragged slot over every widget.
            _dragLayer.SetParent(c, false);

            // Runs after every build step, so each referenced widget already exists. The
            // GUIManager's taskPopup is the BoxPopup, while the TaskPopup goes to GameLogPanel.
            GUIManager.Set("logPanel", GameLogPanel).Set("taskPanel", TaskPanel).Set("taskPopup", BoxPopup)
                .Set("resultDialog", ResultDialog).Set("resultMissionDialog", ResultMissionSwitcher)
                .Set("debugPanel", DebugPanel).Set("_finishGameWindow", FinishGameWindow).Set("_helper", Helper)
                .Set("activeColor", Color.white).Set("usedColor", Color.gray).Set("eventSystem", EventSystem);
            // The controller is handed the GUIManager only after all of its fields are set.
            GameController.Set("_guiManager", GUIManager);
        }

        private void BuildIcons(Transform c)
        {
            // Made open, unlike most widgets; its three TaskIcon children start at x = -2000.
            var icons = Widget<BaseWidget>(c, "Icons", true);
            GUIManager.Set("icons", icons);
            for (int i = 1; i <= 3; i++)
            {
                // Unused icons wait off screen.
                var icon = Ui("TaskIcon" + i, icons.transform, -2000, 0).Add<TaskIcon>();
                // Each part is a child of the icon named after its field; only _finished gets a
                // sprite.
                icon.Image("_background");
                icon.Image("_jobImage");
                icon.Image("_finished", "finished");
                icon.Image("_titlePopupBackground");
                icon.Text("_titlePopup");
            }
        }

        /// <summary>The log slot that the bottom log, the level grid and the Waterfall panel copy.</summary>
        private void BuildTaskWidgetTemplate()
        {
            // Parented under _templates and sized 200 by 120, the same as _emptyPlace and the
            // Waterfall pool slots.
            var go = Ui("TaskWidget", _templates, 0, 0, 200, 120);
            go.Add<CanvasGroup>();
            go.Add<Button>();
            // dragDropParent and emptyPlace are set at the end of this method. dragContentRoot
            // waits for BuildLog, because the bottom log's content is made there.
            var reorder = go.Add<DragDropReorder>();
            go.Add<DragDropAnmator>();
            _taskWidget = go.Add<TaskWidget>();
            var w = _taskWidget;
            w.Image("_topImage");
            w.Image("_bodyImage");
            w.Image("_iconSpecialist");
            w.Text("_taskName");
            w.Image("_iconJob");
            w.Image("_iconResult");
            w.Button("_clearButton", "Clear");
            // Part with a Transform type stores the new object's own transform. Because the
            // template's transform is a RectTransform, each arrow is a UI object.
            foreach (var arrow in new[] { "_arrowUp", "_arrowDown", "_arrowLeft", "_arrowRight" })
                w.Part<RectTransform>(arrow);
            w.Set("_normalTop", Sprite("slot")).Set("_highlightTop", Sprite("slot selected")).Set("_finishedTop", Sprite("slot done"))
                .Set("_scaleArrowAnimationCurve", Linear())
                .Set("_animationSound", Sound("log work", 1));
            // Both players are children of the template. The go-to-target player fades toward 0.5,
            // and the do-task player fades toward 1 and starts inactive.
            Player(w.Part<TweenAnimationPlayer>("_goToTargetTweenPlayer"), 0.5f);
            Player(w.Part<TweenAnimationPlayer>("_doTaskTweenPlayer"), 1).gameObject.SetActive(false);
            reorder.dragDropParent = _dragLayer;
            reorder.emptyPlace = _emptyPlace;
        }

        /// <summary>A tween player that fades its own object.</summary>
        private static TweenAnimationPlayer Player(TweenAnimationPlayer player, float endValue)
        {
            // The CanvasGroup, the DOTweenAnimation and the _animatedObjects entry all sit on the
            // player's own object. Only endValue differs between callers.
            player.gameObject.Add<CanvasGroup>();
            player.gameObject.Add<DOTweenAnimation>().endValue = endValue;
            player.Get<List<GameObject>>("_animatedObjects").Add(player.gameObject);
            return player;
        }

        private void BuildLog(Transform c)
        {
            // Open from the start; the bottom log, top log and task popup are its children.
            GameLogPanel = Widget<GameLogPanel>(c, "GameLogPanel", true);
            var log = GameLogPanel.transform;

            // Sits low on the canvas at y = -440.
            BottomLogPanel = Ui("BottomLogPanel", log, 0, -440).Add<BottomLogPanel>();
            var bottom = BottomLogPanel;
            bottom.Text("_levelName");
            bottom.Text("_targetDescription");
            bottom.Set("_targetDescriptionFormat", "Goal: {0}");
            // A 900-wide row with 10 spacing holds four 200-wide slots (4 × 200 + 3 × 10 = 830),
            // but not five (1040).
            var content = bottom.Part<RectTransform>("_content");
            content.sizeDelta = new Vector2(900, 120);
            content.gameObject.Add<HorizontalLayoutGroup>().spacing = 10;
            bottom.Part<ScrollRect>("_scrollRect");
            bottom.Part<Scrollbar>("_scrollbar");
            var start = bottom.Button("_startWorkTaskPoolButton", "Start");
            start.gameObject.Add<CanvasGroup>();
            var pulse = start.gameObject.Add<DOTweenAnimation>();
            pulse.endValue = 0.6f;
            pulse.duration = 0.5f;
            // The Stop button exists but starts inactive.
            bottom.Button("_stopWorkTaskPoolButton", "Stop").gameObject.SetActive(false);
            // PlanButton is not a field; it only enters the _openTopPanelButtons list.
            bottom.Get<List<Button>>("_openTopPanelButtons").Add(Button(bottom.transform, "PlanButton", "Plan"));
            bottom.Set("_prefab", _taskWidget);
            Results(bottom);
            // Dragging a slot reorders it within the bottom log's content row.
            _taskWidget.GetComponent<DragDropReorder>().dragContentRoot = content;

            // Closed at first, at y = 100; the Waterfall and Agile top panels both live inside it.
            TopLogPanel = Widget<TopLogPanel>(log, "TopLogPanel", false, 0, 100);
            // The open panel covers the world, so that presses do not reach the tasks under it.
            Image(TopLogPanel.transform, "Background", null, 0, 0, 1600, 700).raycastTarget = true;
            TopLogPanel.Text("levelName");
            // The field belongs to GameLogPanel, but the button is a child of TopLogPanel, so its
            // CanvasGroup hides the button along with the panel.
            GameLogPanel.Button("closeTopPanelButton", "Close", TopLogPanel.transform);
            BuildWaterfallTopPanel(TopLogPanel.transform);
            BuildAgileTopPanel(TopLogPanel.transform);

            // Closed at first, at y = -250.
            TaskPopup = Widget<TaskPopup>(log, "TaskPopup", false, 0, -250);
            TaskPopup.Text("_name");
            TaskPopup.Text("_requirementTask");
            TaskPopup.Text("_requirementSpecialist");
            TaskPopup.Text("_complete", "Completed");
            TaskPopup.Set("_hasRequirementFormat", "Needs:{0}").Set("_hasNotRequirementDescription", "No requirements")
                .Set("_skillFormat", "Skill: {0}");

            GameLogPanel.Set("topLogPanel", TopLogPanel).Set("bottomLogPanel", BottomLogPanel).Set("taskPopup", TaskPopup)
                .Set("waterfallTopLogPanel", WaterfallTopLogPanel).Set("agileTopLogPanel", AgileTopLogPanel)
                .Set("_buttonStartAnimation", pulse);
        }

        /// <summary>The result icons of a log panel's slots.</summary>
        private static void Results(object owner)
        {
            // BottomLogPanel and WaterfallWidget share these three field names. The LevelWidget
            // uses unprefixed names, so it is set separately.
            owner.Set("_successSprite", Sprite("success")).Set("_failSprite", Sprite("fail")).Set("_inWorkSprite", Sprite("in work"));
        }

        private void BuildWaterfallTopPanel(Transform top)
        {
            // A closed widget inside the top log panel; the Waterfall widget and its pool are its
            // children.
            WaterfallTopLogPanel = Widget<WaterfallTopLogPanel>(top, "WaterfallTopLogPanel");
            WaterfallTopLogPanel.Text("_missionName");
            WaterfallTopLogPanel.Text("_missionTarget");
            WaterfallTopLogPanel.Part<Scrollbar>("_scrollbar");
            WaterfallTopLogPanel.Set("_missionTargetFormat", "Goal: {0}");
            WaterfallWidget = Ui("WaterfallWidget", WaterfallTopLogPanel.transform).Add<WaterfallWidget>();
            WaterfallTopLogPanel.Set("_missionWidget", WaterfallWidget);
            WaterfallWidget.Part<ScrollRect>("_scrollRect");
            var content = WaterfallWidget.Part<RectTransform>("_content");
            // Three 200-wide slots at x = i * 210 - 210, that is -210, 0 and 210, leaving a 10 gap
            // between them.
            for (int i = 0; i < 3; i++)
                WaterfallWidget.Get<List<RectTransform>>("_pool").Add((RectTransform)Ui("Slot" + (i + 1), content, i * 210 - 210, 0, 200, 120).transform);
            WaterfallWidget.Set("_taskWidget", _taskWidget);
            Results(WaterfallWidget);
        }

        private void BuildAgileTopPanel(Transform top)
        {
            AgileTopLogPanel = Widget<AgileTopLogPanel>(top, "AgileTopLogPanel");
            var agile = AgileTopLogPanel;
            var content = agile.Part<RectTransform>("_content");
            agile.Part<Scrollbar>("_scrollbar");
            agile.Part<Transform>("_competePanel");
            agile.Text("_levelProgressDescriptionText");
            agile.Text("_percent");
            var slider = agile.Part<Slider>("_slider");
            ((RectTransform)slider.transform).sizeDelta = new Vector2(400, 20);
            var handle = Image(slider.transform, "Handle", null, 0, 0, 20, 20);
            handle.gameObject.Add<ResizerWidget>().Set("baseElement", slider.transform).Set("axis", RectTransform.Axis.Vertical);
            // "{0:0}%" rounds to a whole number: 37.6 becomes "38%".
            agile.Set("_prefixLoopNameFormat", "{0}. {1}").Set("_percentFormat", "{0:0}%")
                .Set("_resultCompleteFormat", "{0:0}%").Set("_resultInWork", "in work");
            // Three rows at y = 200 - i * 100, that is 100, 0 and -100. AddItem makes each element
            // of _missionWidgets' own element type and fills these fields.
            for (int i = 1; i <= 3; i++)
            {
                var row = Ui("Row" + i, content, 0, 200 - i * 100).transform;
                // Group is open by default, so each row's completed mark starts visible with its
                // sprite.
                var done = Group(row, "_completed");
                Image(done.transform, "Done", "sprint done");
                agile.AddItem("_missionWidgets",
                    ("_title", Text(row, "_title")),
                    ("_result", Text(row, "_result")),
                    ("_resultBackground", Image(row, "_resultBackground")),
                    ("_position", Ui("_position", row).transform),
                    ("_targetInfo", Text(row, "_targetInfo", "Pick it when its turn comes")),
                    ("_completed", done),
                    ("_arrowGray", Image(row, "_arrowGray")));
            }

            // Closed at first; its content row lays out children horizontally with spacing 10.
            var startPanel = Widget<StartAgilePanel>(agile.transform, "StartAgilePanel");
            agile.Set("_startAgilePanel", startPanel);
            startPanel.Part<RectTransform>("content").gameObject.Add<HorizontalLayoutGroup>().spacing = 10;
            // Made under _templates, like the slot template, and stored on the start panel for it
            // to copy.
            var target = Ui("StartAgileTargetWidget", _templates, 0, 0, 200, 60).Add<StartAgileTargetWidget>();
            target.Button("startTarget", "Start sprint");
            target.Text("missionName");
            startPanel.Set("startAgileTargetWidget", target);

            LevelWidget = Ui("LevelWidget", agile.transform, 0, -250, 600, 300).Add<LevelWidget>();
            // The grid is the slots' own parent: two slots a row, a row a sprint.
            LevelWidget.gameObject.Add<GridLayoutGroup>().cellSize = new Vector2(300, 100);
            // The LevelWidget's own transform is its content, so the grid lays the slots out
            // directly.
            LevelWidget.Set("content", LevelWidget.transform);
            LevelWidget.Put("_scrollRect", LevelWidget.gameObject.Add<ScrollRect>());
            // lineCount 3 and maxTaskCount 2 give six cells. Cells of 300 by 100 fill the 600 by
            // 300 widget as two columns and three rows.
            LevelWidget.Set("grid", LevelWidget.GetComponent<GridLayoutGroup>()).Set("taskWidget", _taskWidget)
                .Set("lineCount", 3).Set("maxTaskCount", 2)
                .Set("successSprite", Sprite("success")).Set("failSprite", Sprite("fail")).Set("inWorkSprite", Sprite("in work"));
            agile.Set("_levelWidget", LevelWidget);
        }

        private void BuildTaskPanel(Transform c)
        {
            // Closed at first; the right part holds the specialist panel.
            TaskPanel = Widget<TaskPanel>(c, "TaskPanel");
            TaskPanel.Text("_taskName");
            TaskPanel.Text("_requirementDescription1");
            TaskPanel.Text("_requirementDescription2");
            TaskPanel.Set("_hasRequirementFormat", "Needs:{0}").Set("_hasNotRequirementDescription", "No requirements")
                .Set("_specialistPrefixDescription", "Skill: {0}");
            var right = Image(TaskPanel.transform, "RightPart");
            right.gameObject.tag = "RightPart";
            var panel = Ui("SpecialistPanel", right.transform).Add<SpecialistPanel>();
            TaskPanel.Set("_specialistSelectPanel", panel);
            for (int i = 1; i <= 3; i++)
            {
                // Three tabs at x = i * 150 - 300, that is -150, 0 and 150, all at y = 100.
                var tab = Ui("SpecialistTab" + i, panel.transform, i * 150 - 300, 100).Add<SpecialistTab>();
                tab.Button("_button");
                tab.Image("_image");
                tab.Image("_normalImage", "tab");
                tab.Image("_selectImage", "tab planned");
                tab.Image("_selectedImage", "tab picked");
                tab.Image("_selectedGradientImage");
                tab.Text("_specialistName");
                // The tabs enter _specTabs in build order, tab 1 first.
                panel.Get<List<SpecialistTab>>("_specTabs").Add(tab);
            }
            panel.Text("_descriptionSpesialist");
            // The apply button is made without a caption, so its only text is the _applyButtonText
            // child added here.
            panel.Text("_applyButtonText", "", panel.Button("_applyButton").transform);
            panel.Set("_prefixSpecialistDescription", "Skills:{0}").Set("_prefixSkillDescription", "• {0}")
                .Set("_didntSelectSpecialist", "Pick a specialist first.").Set("_notSelectedState", "Pick a specialist")
                .Set("_selectedState", "Keep").Set("_selectState", "Apply");
        }

        private void BuildResultDialogs(Transform c)
        {
            ResultDialog = Widget<ResultDialog>(c, "ResultDialog");
            var d = ResultDialog;
            foreach (var (group, text, title) in new[]
                     {
                         ("_successParent", "_successDescription", "Task done!"),
                         ("_failOrderParent", "_failOrderDescription", "Wrong order!"),
                         ("_failSpecialistParent", "_failSpecialistDescription", "Wrong specialist!")
                     })
            {
                // Each result variant is a closed group stored in its own field. Its title is a
                // plain child, and its description is the field-named text inside it.
                var parent = d.Put(group, Group(d.transform, group, false));
                Text(parent.transform, "Title", title);
                d.Text(text, "", parent.transform);
            }
            // The close button is captionless; _buttonText is its only text child.
            d.Text("_buttonText", "", d.Button("_closeButton").transform);
            d.Set("_prefixFailOrderTaskDescription", "First do:{0}").Set("_prefixFailSpecialistDescription", "This task needs {0}.")
                .Set("_firstButtonText", "Continue").Set("_secondButtonText", "Close").Set("_blocker", Blocker);
            // One entry per JobType. The phrases fit the _prefixFailSpecialistDescription format:
            // "This task needs a tester."
            d.AddItem("_specialistDescription", ("_jobType", JobType.Analyst), ("_description", "an analyst"));
            d.AddItem("_specialistDescription", ("_jobType", JobType.Programmer), ("_description", "a programmer"));
            d.AddItem("_specialistDescription", ("_jobType", JobType.Tester), ("_description", "a tester"));

            // The switcher holds both mission dialogs as closed child widgets; the field name
            // _waterwallParent is used as it stands.
            ResultMissionSwitcher = Widget<ResultMissionSwitcher>(c, "ResultMissionSwitcher").Set("_blocker", Blocker);
            var waterfall = Widget<ResultMissionWaterfallDialog>(ResultMissionSwitcher.transform, "_waterwallParent");
            ResultMissionSwitcher.Set("_waterwallParent", waterfall);
            Text(waterfall.transform, "Title", "Mission complete!");
            waterfall.Text("_successDescription");
            waterfall.Part<SkeletonGraphic>("_skeletonGraphic");
            waterfall.Button("_closeButton", "Continue");
            // The skeleton animation name; the Agile dialog uses the same value.
            waterfall.Set("_animationName", "win");

            ResultMissionAgileDialog = Widget<ResultMissionAgileDialog>(ResultMissionSwitcher.transform, "_agileParent");
            var agile = ResultMissionAgileDialog;
            ResultMissionSwitcher.Set("_agileParent", agile);
            Text(agile.transform, "Title", "Sprint complete!");
            agile.Text("_successDescription");
            agile.Text("_totalProgressText");
            agile.Part<Slider>("_slider");
            agile.Part<Slider>("_previusValueSlider");
            agile.Text("_handlerText");
            agile.Part<SkeletonGraphic>("_skeletonGraphic");
            agile.Button("_closeButton", "Continue");
            // The progress formats put a plain number before the percent sign, so 25 gives "Level
            // progress: 25%" and "+25%".
            agile.Set("_totalProgressFormat", "Level progress: {0}%").Set("_handlerProgressFormat", "+{0}%")
                .Set("_animationName", "win").Set("_fillSpeed", 0.5f).Set("_curve", Linear())
                .Set("_soundProgressbarAnimation", Sound("progress bar", 1));
        }

        private void BuildDialogPanel(Transform c)
        {
            DialogPanel = Widget<DialogPanel>(c, "DialogPanel");
            foreach (var side in new[] { SpeakerType.Left, SpeakerType.Right })
            {
                // The left and right speakers sit at x = -600 and 600; each side value is also
                // stored on its speaker.
                var speaker = Ui(side + "Speaker", DialogPanel.transform, side == SpeakerType.Left ? -600 : 600, 0).Add<SpeakerWidget>();
                speaker.Set("_speakerType", side);
                // Shadow, image and outline are children of the body in that order, so the outline
                // draws on top. The name text sits directly under the speaker.
                var body = speaker.Part<RectTransform>("_baseRectTransform");
                speaker.Image("_shadow", null, body);
                speaker.Image("_image", null, body);
                speaker.Image("_outline", null, body);
                speaker.Text("_name");
                DialogPanel.Get<List<SpeakerWidget>>("_speakers").Add(speaker);
            }
            DialogPanel.Text("_text");
            DialogPanel.Button("_nextButton", "Next");
            DialogPanel.Set("_scaleUnselected", 0.8f).Set("_blocker", Blocker);
        }

        private void BuildGradeComicsAndHero(Transform c)
        {
            // Comics, ChooseGrade and ChooseCharacterPanel are closed widgets that each store the
            // Blocker.
            Comics = Widget<Comics>(c, "Comics").Set("_blocker", Blocker);
            Image(Comics.transform, "Page", "comics");
            Comics.Button("_closeButton", "Close");

            ChooseGrade = Widget<ChooseGrade>(c, "ChooseGrade").Set("_blocker", Blocker);
            Text(ChooseGrade.transform, "Title", "Choose your grade");
            // Each grade tab is a plain button whose caption child is stored as the tab entry's
            // _text.
            foreach (var grades in new[] { "1-4", "5-8", "9-11" })
            {
                var tab = Button(ChooseGrade.transform, "Tab " + grades);
                ChooseGrade.AddItem("_tabs", ("_button", tab), ("_text", Text(tab.transform, "_text", grades)));
            }
            ChooseGrade.Text("_buttonApplyText", "Pick a grade", ChooseGrade.Button("_buttonApply").transform);
            // The apply button starts unusable, with "Pick a grade" on it.
            ChooseGrade.Get<Button>("_buttonApply").interactable = false;
            ChooseGrade.Set("_selectedText", "Apply").Set("_selectedTextColor", Color.black).Set("_unselectedTextColor", Color.white);

            ChooseCharacterPanel = Widget<ChooseCharacterPanel>(c, "ChooseCharacterPanel").Set("_blocker", Blocker);
            var hero = ChooseCharacterPanel;
            Text(hero.transform, "Title", "Choose your hero");
            // Only the first two characters get tabs. Each tab is named and captioned with the
            // character's name, and its face sprite uses that same name.
            foreach (var (field, character) in new[] { ("_char1", Characters[0]), ("_char2", Characters[1]) })
            {
                var name = character.GetName();
                var tab = Button(hero.transform, name, name);
                hero.SetItem(field, ("_button", tab), ("_face", Image(tab.transform, "_face", name)),
                    ("_outline", Image(tab.transform, "_outline", "picked")));
            }
            hero.Text("_applyText", "", hero.Button("_apply").transform);
            hero.Set("_unselectText", "Pick a hero").Set("_selectText", "Apply").Set("_scaleUnselected", 0.8f);
        }

        /// <summary>
        /// The helper fades its own group out to close (the _fadeIn player) and its body in to show
        /// (the _fadeOut player), so that showing again after a close is seen.
        /// </summary>
        private void BuildHelper(Transform c)
        {
            // Closed at first, at y = 300. Its own object and its Body group each get a 0.3-second
            // DOTweenAnimation.
            Helper = Widget<Helper>(c, "Helper", false, 0, 300);
            var hide = Helper.gameObject.Add<DOTweenAnimation>();
            hide.duration = 0.3f;
            var body = Group(Helper.transform, "Body");
            var show = body.gameObject.Add<DOTweenAnimation>();
            show.duration = 0.3f;
            show.endValue = 1;
            Helper.Part<TweenAnimationPlayer>("_fadeIn").Get<List<GameObject>>("_animatedObjects").Add(Helper.gameObject);
            Helper.Part<TweenAnimationPlayer>("_fadeOut").Get<List<GameObject>>("_animatedObjects").Add(body.gameObject);
            // Both helper groups sit under the body and start open; each holds one arm image.
            Helper.Put("_helper1", Group(body.transform, "_helper1"));
            Helper.Image("_arm1", "helper arm", Helper.Get<CanvasGroup>("_helper1").transform);
            Helper.Put("_helper2", Group(body.transform, "_helper2"));
            Helper.Image("_arm2", "helper arm finish", Helper.Get<CanvasGroup>("_helper2").transform);
            Helper.Text("_text", "", body.transform);
            Helper.Button("_button", "OK", body.transform);
        }

        private Tutorial MakeTutorial(Transform c, string name, params string[] steps)
        {
            // Each step is a StepN child whose own CanvasGroup starts closed.
            var tutorial = Widget<Tutorial>(c, name);
            for (int i = 0; i < steps.Length; i++)
            {
                var stepGo = Ui("Step" + (i + 1), tutorial.transform);
                var step = stepGo.Add<TutorialStep>();
                step.Put("_canvasGroup", stepGo.Add<CanvasGroup>().Show(false));
                foreach (var part in new[] { "_mask", "_top", "_left", "_right", "_bottom" })
                    step.Part<RectTransform>(part);
                Text(stepGo.transform, "Text", steps[i]);
                // Every step's Next button calls ShowNextStep on the same tutorial through a
                // persistent listener.
                Button(stepGo.transform, "Next", "Next").onClick.Wire(tutorial, nameof(GameUI.Tutorial.ShowNextStep));
                // Steps enter _steps in the order given, so step 1 is first.
                tutorial.Get<List<TutorialStep>>("_steps").Add(step);
            }
            return tutorial;
        }

        private void BuildTutorials(Transform c)
        {
            WaterfallOverview = MakeTutorial(c, "WaterfallOverview",
                "Waterfall: the project goes phase after phase.",
                "Analysis comes first: collect the requirements.",
                "Then the code is written, and then it is tested. No step can be skipped.");
            AgileOverview = MakeTutorial(c, "AgileOverview",
                "Agile: the product grows sprint by sprint.",
                "Pick a sprint, plan its tasks and run them.",
                "Every sprint brings the release closer.");
            GameplayTutorial = MakeTutorial(c, "GameplayTutorial",
                "These are the tasks of the mission. Point at one to see what it needs.",
                "Press a task to plan it: pick the specialist who can do it.",
                "Planned tasks go to the log at the bottom. Drag them to change their order.",
                "When every task is planned, press Start.");
            // The hint group starts closed and hands its own CanvasGroup to the trigger component.
            _logHint = Group(GameplayTutorial.transform, "LogHint", false).gameObject.Add<ShowObjectByTrigger>();
            _logHint.Set("canvasGroup", _logHint.GetComponent<CanvasGroup>());
            Image(_logHint.transform, "Arrow", "hint arrow");
            // Needs Tasks to hold the key "Collect requirements"; otherwise the dictionary lookup
            // throws.
            _fakeTaskPanel = Ui("FakeTaskPanel", GameplayTutorial.transform).Add<OpenFakeTaskPanelByTrigger>()
                .Set("_guiManager", GUIManager).Set("_gameTask", Tasks["Collect requirements"]).Set("_gameController", GameController);
            StartButtonTutorial = MakeTutorial(c, "StartButtonTutorial", "Every task is planned. Press Start to run them!");
            // Only the two overview tutorials store the Blocker; GameplayTutorial and
            // StartButtonTutorial do not.
            foreach (var t in new[] { WaterfallOverview, AgileOverview })
                t.Set("_blocker", Blocker);
        }

        private void BuildFinishWindow(Transform c)
        {
            FinishGameWindow = Widget<FinishGameWindow>(c, "FinishGameWindow").Set("_gameController", GameController).Set("_blocker", Blocker);
            var w = FinishGameWindow;
            foreach (var (widget, button, skeleton, text, caption) in new[]
                     {
                         ("_withCertificateWidget", "_buttonWithCertificate", "_skeletonGraphicWithCertificate",
                             "You finished the game! Your certificate is waiting.", "Get the certificate"),
                         ("_withoutCertificateWidget", "_buttonWithoutCertificate", "_skeletonGraphicWithoutCertificate",
                             "You finished the game!", "Exit")
                     })
            {
                // Two closed sub-widgets, one with a certificate and one without. Each holds its
                // text, its button and its skeleton graphic.
                var part = w.Put(widget, Widget<BaseWidget>(w.transform, widget));
                Text(part.transform, "Text", text);
                w.Button(button, caption, part.transform);
                w.Part<SkeletonGraphic>(skeleton, part.transform);
            }
        }

        private void BuildDebug(Transform c)
        {
            // A plain canvas button at (900, 400), outside the DebugPanel.
            DebugButton = Button(c, "DebugButton", "Debug", 900, 400);
            DebugPanel = Widget<DebugPanel>(c, "DebugPanel").Set("_blocker", Blocker);
            DebugPanel.Button("_rightFillTasksButton", "Right fill");
            DebugPanel.Button("_randomFillTasksButton", "Random fill");
            // These four buttons are not stored in any field; only their names and captions are
            // set.
            foreach (var (name, caption) in new[] { ("AgileRandomFill", "Agile random fill"), ("Clear", "Clear"), ("AgileClear", "Agile clear"), ("Close", "Close") })
                Button(DebugPanel.transform, name, caption);
        }
    }
}
