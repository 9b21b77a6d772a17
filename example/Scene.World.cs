// The scene's world: camera, controllers, sound, specialists, characters, dialogs, the grade models
// and the two levels with their missions and tasks, as the Unity scene would hold them.
using System.Collections.Generic;
using Controller;
using DG.Tweening;
using Game;
using GameSound;
using GameUtils;
using Spine.Unity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using Utils;
using VisualUtils;
using static Example.Make;

namespace Example
{
    public sealed partial class Scene
    {
        /// <summary>
        /// Shared by the layer definition in `BuildWorld` and by the task colliders in `Task`, so
        /// the clickable task objects and the named "Interactive" layer stay the same number.
        /// </summary>
        private const int InteractiveLayer = 9;
        /// <summary>
        /// A 90 degree turn about X points an object's forward axis straight down. The main camera,
        /// the `GameController` object, mission camera bases and task camera points all use it to
        /// view the ground from above.
        /// </summary>
        private static readonly Quaternion LookDown = Quaternion.Euler(90, 0, 0);

        public GameController GameController;
        public MissionController MissionController;
        public TaskController TaskController;
        public SoundManager SoundManager;
        public AudioMixer Mixer;
        /// <summary>
        /// One `GameManager` per grade, added by `BuildGameModels` and handed to `GameController`
        /// as `_gameModels` once all three exist.
        /// </summary>
        public readonly List<GameManager> GameModels = new List<GameManager>();
        /// <summary>
        /// Filled by `BuildSpecialists` in the loop's order; `BuildWorld` picks index 1 as the main
        /// specialist, so that order matters.
        /// </summary>
        public readonly List<SpecialistController> Specialists = new List<SpecialistController>();
        /// <summary>
        /// Keyed by task name through the indexer, so a second task with the same name replaces the
        /// first entry.
        /// </summary>
        public readonly Dictionary<string, GameTask> Tasks = new Dictionary<string, GameTask>();
        /// <summary>
        /// Keyed by mission target in `Mission`; as with `Tasks`, a repeated target overwrites the
        /// earlier mission.
        /// </summary>
        public readonly Dictionary<string, GameMission> Missions = new Dictionary<string, GameMission>();
        /// <summary>
        /// Only the playable heroes; the boss is kept in `_boss` and never added here.
        /// </summary>
        public readonly List<CharacterModel> Characters = new List<CharacterModel>();
        public WaterfallLevelData Level1;
        public AgileLevelData Level2;
        /// <summary>
        /// Parent for template objects; the sound source template under it is handed to
        /// `SoundManager` as `_soundPrefab`.
        /// </summary>
        private Transform _templates;
        /// <summary>
        /// Hover sound made in `BuildSound`, later given by `Wire` as the fixed argument of the
        /// task controller's `_overSound` event.
        /// </summary>
        private AudioModel _hover;

        /// <summary>
        /// Builds the world in a fixed order. `_templates` must exist before `BuildSound` places
        /// the sound template under it. `SoundManager` must be set before `BuildSpecialists` reads
        /// it. `BuildCharacters` must run before `BuildLevels`, whose dialogs read `Characters[0]`
        /// and `_boss`. `BuildLevels` and `BuildSpecialists` must both run before
        /// `BuildGameModels`, which copies `_level1` and reads `_level2` and `Specialists`.
        /// </summary>
        private void BuildWorld()
        {
            // Layer 8 is reused by the specialist wrappers in `BuildSpecialists`; the numbers here
            // must match the ones assigned later.
            LayerMask.DefineLayer(8, "Player");
            LayerMask.DefineLayer(InteractiveLayer, "Interactive");
            LayerMask.DefineLayer(10, "Geometry");

            _templates = new GameObject("Templates").Closed().transform;
            var world = new GameObject("World").transform;

            // The camera sits at 0, 10 under the world and, turned by `LookDown`, looks onto the
            // plane where specialists and missions are placed.
            var camera = Go("Main Camera", world, 0, 10);
            camera.tag = "MainCamera";
            camera.transform.localRotation = LookDown;
            camera.Add<Camera>();
            camera.Add<CameraBehaviour>().Set("_curveIn", Linear()).Set("_curveOut", Linear());

            BuildSound(world);
            // The `GameController` object gets the same place and rotation as the main camera.
            var controllerGo = Go("GameController", world, 0, 10);
            controllerGo.transform.localRotation = LookDown;
            GameController = controllerGo.Add<GameController>();
            MissionController = Go("MissionController", world).Add<MissionController>();
            TaskController = Go("TaskController", world).Add<TaskController>()
                .Set("_prefixRequirement", "• ")
                .Set("_hideObjectTaskAnimationCurve", Linear())
                .Set("_showObjectTaskAnimationCurve", Linear());
            BuildSpecialists(world);
            BuildCharacters();
            BuildLevels(world);
            BuildGameModels(world);

            // Done last, because `_gameModels` and `Specialists[1]` are only filled after the
            // builders above have run.
            GameController.Set("_gameModels", GameModels)
                .Set("_missionController", MissionController)
                .Set("_taskController", TaskController)
                .Set("_mainSpecialist", Specialists[1])
                .Set("_constructMusic", Sound("construct music", 60, true))
                .Set("_doingMusic", Sound("work music", 60, true));
        }

        private void BuildSound(Transform world)
        {
            // The mixer, its `MasterVolume` value and the Master group are made before any sound
            // or the `SoundManager` that plays them.
            Mixer = new AudioMixer { name = "Mixer" };
            Mixer.SetFloat("MasterVolume", 0);
            Master = new AudioMixerGroup(Mixer, "Master");
            var template = Go("SoundSource", _templates);
            // The template's `SoundSource` is pointed at the `AudioSource` on the same object, so
            // every copy made from the prefab has its own source.
            template.Add<SoundSource>().Set("_audioSource", template.Add<AudioSource>());
            SoundManager = Go("SoundManager", world).Add<SoundManager>()
                .Set("_audioMixer", Mixer)
                .Set("_soundPrefab", template);
            _hover = Sound("hover", 0.2f);
        }

        private void BuildSpecialists(Transform world)
        {
            // Each entry below gives a job and the two skill lines shown as that specialist's
            // description.
            var root = Go("Specialists", world).transform;
            var skills = new Dictionary<JobType, List<string>>
            {
                { JobType.Analyst, List("Collects requirements", "Writes specifications") },
                { JobType.Programmer, List("Writes code", "Fixes bugs") },
                { JobType.Tester, List("Tests the product", "Reports bugs") }
            };
            // Each specialist is placed 3 further along than the last, so the three jobs land at
            // -3, 0 and 3, all at -3 on the last axis.
            var x = -3;
            foreach (var pair in skills)
            {
                var job = pair.Key.ToString();
                var go = Go(job, root, x, 0, -3);
                x += 3;
                go.Add<NavMeshAgent>();
                var specialist = go.Add<SpecialistController>();
                // Sprite names are built from the job name, e.g. "Tester", "Tester finished" and
                // "Tester full".
                specialist.SetItem("_specialistInfo", ("_jobType", pair.Key), ("_sprite", Sprite(job)),
                    ("_spriteFinished", Sprite(job + " finished")), ("_spriteFull", Sprite(job + " full")),
                    ("_specName", job), ("_specialistDescription", pair.Value));
                // The renderer shows the plain job sprite, uses its own specialist material and
                // gets a `SpriteRotate`.
                var sprite = specialist.Part<SpriteRenderer>("_spriteRenderer");
                sprite.sprite = Sprite(job);
                sprite.sharedMaterial = new Material("specialist");
                sprite.gameObject.Add<SpriteRotate>();
                // A Skeleton child carries the mesh renderer, animator and `SkeletonMecanim`;
                // `Put` stores each on the specialist's matching field.
                var skeleton = Go("Skeleton", go.transform);
                specialist.Put("_meshRenderer", skeleton.Add<MeshRenderer>()).sharedMaterial = new Material("specialist body");
                specialist.Put("_animator", skeleton.Add<Animator>());
                specialist.Put("_skeletonMecanim", skeleton.Add<SkeletonMecanim>());
                // A character wrapper, as GameController.Init tells task wrappers from character ones.
                var wrapper = Go("Wrapper", go.transform);
                // Uses layer 8, named "Player" in `BuildWorld`, and a box collider, so the wrapper
                // can be hit apart from task objects on the interactive layer.
                wrapper.layer = 8;
                wrapper.Add<BoxCollider>();
                wrapper.Add<ControllerWrapper>().Set("_controller", go);
                specialist.Part<ParticleSystem>("_leftWorkParticles");
                specialist.Part<ParticleSystem>("_rightWorkParticles");
                // Step sound is looped per job ("Programmer steps"), and the specialist shares the
                // one `SoundManager` made in `BuildSound`.
                specialist.Set("_selectMaterial", new Material("selected specialist"))
                    .Set("_moveSound", Sound(job + " steps", 1, true))
                    .Set("_soundManager", SoundManager);
                Specialists.Add(specialist);
            }
        }

        /// <summary>
        /// A character asset whose sprites are all named from `name`; the specialist sprites always
        /// use the programmer set, e.g. "Kate programmer full".
        /// </summary>
        private CharacterModel Character(string name, CharacterType type) =>
            Asset<CharacterModel>(name)
                .Set("_image", Sprite(name)).Set("_shadow", Sprite(name + " shadow")).Set("_outline", Sprite(name + " outline"))
                .Set("_name", name).Set("_characterType", type)
                .Set("_specialist", Sprite(name + " programmer"))
                .Set("_specialistFinished", Sprite(name + " programmer finished"))
                .Set("_specialistFull", Sprite(name + " programmer full"));

        private CharacterModel _boss;

        private void BuildCharacters()
        {
            // `Characters[0]`, Alex, is the left speaker in every dialog, so it must be added
            // before `BuildLevels` calls `Dialog`.
            Characters.Add(Character("Alex", CharacterType.Boy));
            Characters.Add(Character("Kate", CharacterType.Girl));
            _boss = Character("Boss", CharacterType.Boy);
        }

        /// <summary>The hero speaks on the left and the boss on the right; phrases alternate, boss first.</summary>
        private DialogModel Dialog(string name, params string[] phrases)
        {
            var dialog = Asset<DialogModel>(name);
            dialog.AddItem("_speakers", ("_speakerType", SpeakerType.Left), ("_characterModel", Characters[0]));
            dialog.AddItem("_speakers", ("_speakerType", SpeakerType.Right), ("_characterModel", _boss));
            // Even indexes go to the right speaker: with three phrases the boss speaks first and
            // last and the hero in between.
            for (int i = 0; i < phrases.Length; i++)
                dialog.AddItem("_phrases", ("_speakerType", i % 2 == 0 ? SpeakerType.Right : SpeakerType.Left), ("_text", phrases[i]));
            return dialog;
        }

        private GameLevel _level1, _level2;

        private void BuildLevels(Transform world)
        {
            var levels = Go("Levels", world).transform;

            Level1 = Go("Level 1", levels).Add<WaterfallLevelData>();
            // Waterfall level: one mission with progress 1 at x 0, whose three tasks are chained
            // analyst, then programmer, then tester.
            var site = Mission(Level1.transform, "Launch the school website", 1, 0,
                ("Collect requirements", JobType.Analyst, "Analysis", "The analyst wrote down everything the school needs."),
                ("Write the code", JobType.Programmer, "Programming", "The programmer built every page of the site."),
                ("Test the site", JobType.Tester, "Testing", "The tester checked every page: the site is ready."));
            Level1.Set("_gameMission", site);
            site.Set("_finishDialog", Dialog("Website done", "The website is done.", "Every phase in its turn!"));
            // The phase counts, 1 and 2, add up to the three tasks of the mission above.
            Level1.AddItem("_missionPhases", ("_countTask", 1), ("_phaseName", "Analysis"));
            Level1.AddItem("_missionPhases", ("_countTask", 2), ("_phaseName", "Development"));

            // Agile level: three sprints at x 30, 60 and 90, with progress 0.4, 0.3 and 0.3 adding
            // up to 1.
            Level2 = Go("Level 2", levels).Add<AgileLevelData>().Set("_levelTarget", "Release the game");
            var menu = Mission(Level2.transform, "Sprint: menu", 0.4f, 30,
                ("Design the menu", JobType.Analyst, "Analysis", "The analyst drew the menu the players need."),
                ("Code the menu", JobType.Programmer, "Programming", "The programmer made the menu work."));
            var stages = Mission(Level2.transform, "Sprint: levels", 0.3f, 60,
                ("Plan the levels", JobType.Analyst, "Analysis", "The analyst planned every level of the game."),
                ("Build the levels", JobType.Programmer, "Programming", "The programmer built the levels."));
            var sounds = Mission(Level2.transform, "Sprint: sounds", 0.3f, 90,
                ("Add the sounds", JobType.Programmer, "Programming", "The programmer added music and sounds."),
                ("Test the sounds", JobType.Tester, "Testing", "The tester listened to every sound."));
            // Only the sounds sprint is marked for total success.
            sounds.Set("_totalSuccess", true);
            menu.Set("_finishDialog", Dialog("Menu done", "The menu is ready. What comes next?", "The levels or the sounds: let's pick a sprint!"));
            stages.Set("_finishDialog", Dialog("Levels done", "The levels are playable!", "On to the next sprint."));
            sounds.Set("_finishDialog", Dialog("Sounds done", "The game sounds great!", "On to the next sprint."));
            // `AddItem` returns the new wrapper, so levels and sounds are nested under the menu
            // wrapper rather than placed beside it. Each wrapper gets its own empty list for
            // children.
            var root = Level2.AddItem("_missionWrappers", ("_gameMission", menu), ("_missionWrappers", new List<MissionWrapper>()));
            root.AddItem("_missionWrappers", ("_gameMission", stages), ("_missionWrappers", new List<MissionWrapper>()));
            root.AddItem("_missionWrappers", ("_gameMission", sounds), ("_missionWrappers", new List<MissionWrapper>()));

            // Kept as a template with no `_levelName`; `BuildGameModels` copies it per grade and
            // names each copy.
            _level1 = new GameLevel().Set("_methodologyType", MethodologyType.Waterfall).Set("_levelData", Level1)
                .Set("_startDialog", Dialog("School website start",
                    "Our school needs a website, and you will lead the project.",
                    "Where do we start?",
                    "With Waterfall: finish each phase before the next one begins.",
                    "Requirements first, then the code, then the tests. Got it!"))
                .Set("_finalDialog", Dialog("School website final",
                    "The website works. Well done!",
                    "Thanks! What is next?",
                    "A game app. This time we work in sprints.",
                    "Let's go!"));
            // Unlike `_level1`, this one instance is put into every game model.
            _level2 = new GameLevel().Set("_methodologyType", MethodologyType.Agile).Set("_levelData", Level2)
                .Set("_levelName", "Game app")
                .Set("_startDialog", Dialog("Game app start",
                    "Now we make a game app, sprint by sprint.",
                    "We pick a sprint, finish it, then pick the next one."))
                .Set("_finalDialog", Dialog("Game app final",
                    "The game is released. Great teamwork!",
                    "We did it!"));
        }

        private void BuildGameModels(Transform world)
        {
            var root = Go("GameModels", world).transform;
            // One game model per grade; each gets its own level-1 copy but shares `_level2`,
            // `Specialists` and `Characters`.
            foreach (var grades in new[] { "Grades 1-4", "Grades 5-8", "Grades 9-11" })
            {
                var level1 = new GameLevel();
                // Only these four fields are carried over from `_level1`; the name is set just
                // after, e.g. "School website (Grades 5-8)".
                foreach (var field in new[] { "_methodologyType", "_levelData", "_startDialog", "_finalDialog" })
                    level1.Set(field, _level1.Get(field));
                level1.Set("_levelName", $"School website ({grades})");
                var model = Go(grades, root).Add<GameManager>()
                    .Set("_levels", List(level1, _level2))
                    .Set("_specialists", Specialists)
                    .Set("_characters", Characters)
                    .Set("_missionFailDescription", "The mission failed.")
                    .Set("_missionWaterfallSuccessDescription", "The school website is live: every phase was done in order!")
                    .Set("_missionAgileSuccessDescription", "Sprint done! The game is a step closer to its release.")
                    .Set("_missionAgileTotalSuccessDescription", "Sprint done with total success: the game has all it needs!")
                    .Set("_startWarning", "Plan every task before you press Start.")
                    .Set("_restartWarning", "Clear the failed tasks from the log before you start again.")
                    .Set("_wrongFinishedMissionWarning", "Something went wrong. Check the specialists and the order of the tasks.")
                    .Set("_helperLevelFinishFormat", "Phase finished: {0}");
                GameModels.Add(model);
            }
        }

        /// <summary>
        /// A mission at x along the world: its camera point, a place per job and its tasks in a row,
        /// each needing the one before it. It starts hidden, as missions wait for their turn.
        /// </summary>
        private GameMission Mission(Transform parent, string target, float progress, float x,
            params (string name, JobType job, string skill, string success)[] tasks)
        {
            // The mission object is placed at x under its level and given its target text and its
            // share of the level's progress.
            var go = Go(target, parent, x);
            var mission = go.Add<GameMission>().Set("_missionTarget", target).Set("_levelProgress", progress);
            // The camera base is 10 above the mission, looking down like the main camera.
            var cameraBase = mission.Part<Transform>("_cameraBasePosition");
            cameraBase.localPosition = new Vector3(0, 10, 0);
            cameraBase.localRotation = LookDown;
            var places = Go("Positions", go.transform).transform;
            // A place for every job, whatever the mission's tasks, at -3, 0 and 3 as in
            // `BuildSpecialists`.
            var px = -3;
            foreach (var job in new[] { JobType.Analyst, JobType.Programmer, JobType.Tester })
            {
                mission.AddItem("_specialistPositions", ("_jobType", job), ("_position", Go(job.ToString(), places, px, 0, -3).transform));
                px += 3;
            }
            GameTask previous = null;
            for (int i = 0; i < tasks.Length; i++)
            {
                // Tasks are spread 4 apart around the mission's centre: three tasks give (i - 1) *
                // 4 = -4, 0, 4; two give (i - 0.5) * 4 = -2, 2.
                var task = Task(go.transform, (i - (tasks.Length - 1) / 2f) * 4, tasks[i], i);
                // The first task has no requirement; each later one requires the task built just
                // before it, which gives the strict order.
                if (previous != null)
                    task.Get<List<GameTask>>("_requirementsTaskUse").Add(previous);
                mission.Get<List<GameTask>>("_tasks").Add(task);
                previous = task;
            }
            Missions[target] = mission;
            // Deactivated only after all tasks and places are under it.
            go.SetActive(false);
            return mission;
        }

        /// <summary>A task and its object: the collider to press, camera points, normal and used looks, two work points.</summary>
        private GameTask Task(Transform mission, float x, (string name, JobType job, string skill, string success) info, int index)
        {
            // The task object is placed at x and 1 on the last axis inside its mission.
            var go = Go(info.name, mission, x, 0, 1);
            var task = go.Add<GameTask>();
            task.SetItem("_taskInfo", ("_name", info.name), ("_titleDialogSuccess", info.name + ": done"),
                ("_textSuccess", info.success), ("_iconSprite", Sprite(info.name + " icon")), ("_jobType", info.job),
                ("_skill", info.skill));
            task.Set("_selectSound", Sound("select task", 0.5f)).Set("_doTaskSound", Sound("task done", 1));

            var obj = Go("Object", go.transform);
            var wrapper = obj.Add<ObjectWrapper>();
            task.Set("_objectWrapper", wrapper);
            // The controller wrapper is put on `InteractiveLayer` and given a 2 by 1 by 2 collider
            // to press.
            var controller = wrapper.Part<ControllerWrapper>("_controllerWrappaer");
            controller.gameObject.layer = InteractiveLayer;
            controller.gameObject.Add<BoxCollider>().size = new Vector3(2, 1, 2);
            // Two camera points above the task: 10 up for viewing it and 8 up, closer, while the
            // task is done; both are 1 back and look down.
            var cameraPoint = wrapper.Part<Transform>("_cameraPosition");
            cameraPoint.localPosition = new Vector3(0, 10, -1);
            cameraPoint.localRotation = LookDown;
            var doTaskPoint = wrapper.Part<Transform>("_cameraPositionDoTask");
            doTaskPoint.localPosition = new Vector3(0, 8, -1);
            doTaskPoint.localRotation = LookDown;
            // The normal look stays visible; the used look, named with " done", starts hidden.
            Look(wrapper.Part<Transform>("_normalState"), info.name);
            Look(wrapper.Part<Transform>("_usedState"), info.name + " done").gameObject.SetActive(false);
            wrapper.Set("_fadeAnimationState", obj.Add<DOTweenAnimation>());
            // A main work point 1.5 in front of the object and a spare one 1.5 to its side.
            wrapper.AddItem("_workPoints", ("_transform", Go("WorkPoint", obj.transform, 0, 0, -1.5f).transform));
            wrapper.AddItem("_workPoints", ("_transform", Go("SpareWorkPoint", obj.transform, 1.5f, 0, -1.5f).transform));
            wrapper.Part<Transform>("_iconAnchor").localPosition = new Vector3(0, 1, 1.2f);
            wrapper.Part<ParticleSystem>("_changeStateParticleSystem");
            // A wall sprite is added to the objects the wrapper hides.
            wrapper.Get<List<SpriteRendererControl>>("_hideObjects").Add(Look(Go("Wall", obj.transform, 0, 1, -0.8f).transform, "wall"));

            // Each kind of usable object is used by some task: a banner shown, an obstacle moved, an animation played.
            var usable = Go("Usable", go.transform);
            UsableObject used;
            // The kind follows the task's index: 0 a banner, 1 an obstacle, 2 a Spine animation.
            // Two-task missions get only the banner and the obstacle.
            switch (index % 3)
            {
                case 0:
                    var banner = usable.Add<SpriteRenderer>();
                    banner.sprite = Sprite(info.name + " banner");
                    // The banner starts disabled.
                    banner.enabled = false;
                    used = usable.Add<RendererObject>().Set("_renderer", banner);
                    break;
                case 1:
                    usable.Add<NavMeshObstacle>();
                    used = usable.Add<ObstacleObject>();
                    break;
                default:
                    var skeleton = usable.Add<SkeletonAnimation>();
                    // The skeleton starts disabled; the object plays its "work" animation.
                    skeleton.enabled = false;
                    used = usable.Add<SpineAnimationObject>().Set("_skeletonAnimation", skeleton).Set("_animation", "work")
                        .Set("_rendererMesh", usable.Add<MeshRenderer>());
                    break;
            }
            task.Get<List<UsableObject>>("_usableObjects").Add(used);
            // The task is recorded under its name, overwriting any task with the same name.
            Tasks[info.name] = task;
            return task;
        }

        /// <summary>A look of a task object: a sprite under a fade control.</summary>
        private static SpriteRendererControl Look(Transform state, string sprite)
        {
            // The sprite renderer is added before the control on the same object, and the control
            // is what callers keep.
            state.gameObject.Add<SpriteRenderer>().sprite = Sprite(sprite);
            return state.gameObject.Add<SpriteRendererControl>();
        }
    }
}
