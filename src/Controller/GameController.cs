/*
 * Runs the game flow of a Unity scene: Start reads a grade from the page URL, then the StartGame
 * coroutine steps through class choice, comics, character choice and StartLevel, each step waiting
 * in WaitCloseDialog until _blockingGameplay is cleared by CloseWindow or ChooseClass. While the
 * player plans, Update raycasts clicks and periodic hover checks onto task objects to open tasks
 * or show their popups, and AddTaskLogPanel records in the model's game log which specialist takes
 * each task. StartWorkPool checks the plan and runs DoWorkPool, which walks specialists through
 * the logged tasks in order and stops at the first failure. A successful run leads to
 * LevelFinishedMission, which moves on to the next mission, the next level or the finish window.
 * Most visible effects go out through serialized UnityEvents, and the flags _blockingGameplay,
 * _startWorkPoolTask and _canRaycastTask decide, through IsNotInteractive, when the player may
 * click.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game;
using GameUI;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Controller
{
    public partial class GameController : UnityEngine.MonoBehaviour
    {
        // Часть класса отвечает за запуск и выполнение самих задач (создания и удаления рабочикх групп)
        
        // Слои для raycast-ов
        private int pushButtonLayerMask;
        private int overInteractiveObjectLayerMask;

        /// <summary>
        /// When true, StartLevel skips the tutorial, IsNotInteractive stops waiting for it, and
        /// AddTaskLogPanel never turns on the animated start button.
        /// </summary>
        [UnityEngine.SerializeField] private bool _skipTutorial;
        /// <summary>
        /// When true, StartLevel skips the methodology overview and the extra InitStartPanel call
        /// that follows it.
        /// </summary>
        [UnityEngine.SerializeField] private bool _skipMetodology;
        /// <summary>
        /// Level index given to the chosen model once in StartGame; later levels are reached
        /// through the model's own SetCurrnetNextLevel.
        /// </summary>
        [UnityEngine.SerializeField] private int _currentLevelIndex;
        /// <summary>
        /// One model per grade; StartGame takes the entry at _gradeId, and ParseGradeIdFromParams
        /// only produces indexes 0 to 2.
        /// </summary>
        [UnityEngine.SerializeField] private System.Collections.Generic.List<Game.GameManager> _gameModels;
        [UnityEngine.SerializeField] private GameUI.GUIManager _guiManager;
        [UnityEngine.SerializeField] private MissionController _missionController;
        [UnityEngine.SerializeField] private TaskController _taskController;
        /// <summary>
        /// Specialist that OnChooseCharacter reconfigures from the chosen character.
        /// </summary>
        [UnityEngine.SerializeField] private Game.SpecialistController _mainSpecialist;
        
        [UnityEngine.SerializeField] private UnityEngine.Events.UnityEvent _closeTask;
        [UnityEngine.SerializeField] private GameUI.TaskByIndexEvent _removeTask;
        [UnityEngine.SerializeField] private UnityEngine.Events.UnityEvent _selectAfterRemoveTask;
        [UnityEngine.SerializeField] private UnityEngine.Events.UnityEvent _selectTaskAfterClear;
        [UnityEngine.SerializeField] private GameUI.OverSelectEvent _overSelectEvent;
        [UnityEngine.SerializeField] private Game.ShowDialogPanelEvent _showDialogPanelEvent;
        [UnityEngine.SerializeField] private Game.OpenChooseClassPanelEvent _chooseClassEvent;
        [UnityEngine.SerializeField] private Game.OpenComicsEvent _openConicsEvent;
        [UnityEngine.SerializeField] private Game.OpenChooseCharacterPanelEvent _chooseCharacterEvent;
        /// <summary>
        /// Invoked both when a run starts and when it stops, so its listeners toggle the work
        /// button between two states.
        /// </summary>
        [UnityEngine.SerializeField] private UnityEngine.Events.UnityEvent _changeWorkButtonStateEvent;

        [UnityEngine.SerializeField] private Game.TaskByIdEvent _playAnimGoToTask;
        [UnityEngine.SerializeField] private Game.TaskByIdEvent _stopAnimGoToTask;
        [UnityEngine.SerializeField] private Game.TaskByIdFloatEvent _playAnimDoTask;
        [UnityEngine.SerializeField] private GameUI.EnableStartButtonEvent _enableStartButtonEvent;
        [UnityEngine.SerializeField] private GameUI.SetInteractableTaskWidgetsEvent _setInteractableTaskWidgetsEvent;
        [UnityEngine.SerializeField] private UnityEngine.Events.UnityEvent _startTutorialEvent;
        [UnityEngine.SerializeField] private UnityEngine.Events.UnityEvent _startTutorialStartButtonEvent;
        [UnityEngine.SerializeField] private GameUI.EnableAnimationStartButtonEvent _enableAnimationStartButtonEvent;
        [UnityEngine.SerializeField] private GameUI.OutsideRemoveTaskEvent _outsideRemoveTaskEvent;
        
        [UnityEngine.SerializeField] private GameSound.AudioModel _constructMusic;
        [UnityEngine.SerializeField] private GameSound.AudioModel _doingMusic;
        [UnityEngine.SerializeField] private GameSound.DoSoundEvent _playMusic;

        // Основная камера
        private UnityEngine.Camera _mainCamera;

        // Камера игры перемещением по сцене
        private CameraBehaviour _cameraBehaviour;
        /// <summary>
        /// Model for the chosen grade; it stays null until StartGame picks it, and StartLevel and
        /// SetCameraToBasePosition return early while it is null.
        /// </summary>
        private Game.GameManager _gameModel;

        // флаг блокирует систему кликов
        private bool _blockingGameplay;

        // активный попап с информацией о задаче
        private int _openedPopupTaskId;
        
        // Активный специалист
        private Game.SpecialistController _activeSpecControl;

        // были ли мы активировали попап через raycast
        private bool _showByRaycast;

        // идет выполнение задач (в т.ч. и анимция)
        private bool _startWorkPoolTask;
        
        // проигрывается обучение
        private bool _tutorialShowing;

        // обучениение проиграно хотя бы раз
        // глобальная переменная
        private bool _tutorialShown;

        // сообщение, которое просит нажать на кнопку Старт
        private bool _tutorialStartButtonShown;
        
        /// <summary>
        /// Set only when the page URL carries a grade parameter that parses as an int; read through
        /// CanGoToCertificate.
        /// </summary>
        private bool _canGoToCertificate;

        /// <summary>
        /// Task opened last by SetActiveNewTask; CloseOpenedTask closes it once and then clears the
        /// reference.
        /// </summary>
        private Game.GameTask _lastOpenedTask;

        // получает номер грейда из параметров URL и запускает соответствующую модель
        private void Start()
        {
            Physics.autoSimulation = false; // особенность, не ждем отрисовки физики, все делаем вручную

            // Each term sets the bit of one named layer, so the sum is the mask that both the
            // click and the hover raycast in Update use.
            pushButtonLayerMask = (1 << LayerMask.NameToLayer("Player")) +
                                  (1 << LayerMask.NameToLayer("Interactive")) +
                                  (1 << LayerMask.NameToLayer("Geometry")) +
                                  (1 << LayerMask.NameToLayer("UI"));
            // Meant for hover tests, but nothing reads it: the hover raycast in Update uses
            // pushButtonLayerMask, as clicks do.
            overInteractiveObjectLayerMask = 1 << LayerMask.NameToLayer("Interactive");

            // Camera.main is cached once and reused for every raycast; the CameraBehaviour on it
            // makes all later camera moves, and every call on it is null-conditional.
            _mainCamera = UnityEngine.Camera.main;
            _cameraBehaviour = _mainCamera.GetComponent<CameraBehaviour>();
            _blockingGameplay = false;

            // Init runs before the game starts, so non-character colliders and active task objects
            // are switched off from the beginning.
            Init();

            // Parsing has to come before StartGame: a grade found in the URL moves _gradeId off
            // -1, and that skips the class choice dialog.
            ParseGradeIdFromParams();

            // StartGame yields on its first statement, so control comes back here while _gameModel
            // is still null.
            StartCoroutine(StartGame());
            
            // With no model yet this returns at its first check; StartMission calls it again once
            // a mission exists.
            SetCameraToBasePosition();
        }

        /// <summary>
        /// Switches off the colliders of every wrapper except characters, so those objects stop
        /// taking physics raycast hits, and then deactivates every task object.
        /// </summary>
        private void Init()
        {
            // заранее выключаем ненужные объекты
            foreach (UnityEngine.Object o in FindObjectsOfType(typeof(Utils.ControllerWrapper)))
            {
                Utils.ControllerWrapper wrapper = o as Utils.ControllerWrapper;
                // The null check is on the object before the cast, so an object that fails the
                // cast would throw here; FindObjectsOfType with this type returns only wrappers.
                if (o != null && wrapper.GetControllerType() != Utils.ControllerType.Character)
                {
                    UnityEngine.Collider collider = wrapper.gameObject.GetComponent<UnityEngine.Collider>();
                    if (collider != null)
                    {
                        collider.enabled = false;
                    }
                }
            }

            // FindObjectsOfType returns only active objects, so tasks that are already inactive
            // are left as they are.
            foreach (UnityEngine.Object o in FindObjectsOfType(typeof(Game.GameTask)))
            {
                Game.GameTask task = o as Game.GameTask;
                if (task != null)
                {
                    task.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Polls _blockingGameplay every 0.1 s and ends once the flag is false; if the flag is
        /// already false it ends without waiting, so a caller that needs a real wait either sets
        /// the flag itself or relies on a listener calling OpenWindow.
        /// </summary>
        private IEnumerator WaitCloseDialog()
        {
            while (_blockingGameplay)
            {
                yield return new WaitForSeconds(0.1f); // ждем закрытия окна
            }
        }

        /// <summary>
        /// Main start-up sequence; each dialog step waits in WaitCloseDialog before the next one
        /// begins.
        /// </summary>
        private IEnumerator StartGame()
        {
            // Waiting one frame gives other components a frame to finish their own start-up before
            // the first events go out.
            yield return null;

            // пока бездействием
            _playMusic?.Invoke(_constructMusic);
            
            // -1 means neither the inspector nor the URL set a grade, so the player picks one;
            // ChooseClass stores it and clears the flag, which ends this wait.
            if (_gradeId == -1)
            {
                _blockingGameplay = true;
                _chooseClassEvent?.Invoke();
                yield return WaitCloseDialog();
            }
            
            // Проигрываем комиксы
            if (_gradeId >= 0 && _gradeId < _gameModels.Count)
            {
                _gameModel = _gameModels[_gradeId];
                _gameModel.SetCurrentLevel(_currentLevelIndex);
            }
            else
            {
                // A grade outside the model list ends the coroutine here and no level starts; a
                // grade set by ChooseClass is used as an index directly, without the URL mapping.
                yield break;
            }
            
            // Comics and character choice do not set _blockingGameplay here, so each waits only if
            // its listener blocks gameplay.
            if (_openConicsEvent != null)
            {
                _openConicsEvent.Invoke();
                yield return WaitCloseDialog();
            }

            // Выбор типа специалиста
            if (_chooseCharacterEvent != null)
            {
                // The listener receives the model's list of characters to choose from.
                _chooseCharacterEvent.Invoke(_gameModel.GetCharacters());
                yield return WaitCloseDialog();
            }

            yield return StartLevel();
        }

        /// <summary>
        /// Prepares the current level: the start dialog, the level name, the log data bound to
        /// StartMission, the start panel, then the optional methodology overview and the one-time
        /// tutorial.
        /// </summary>
        private IEnumerator StartLevel()
        {
            GameLevel gameLevel = _gameModel?.GetCurrentLevel();
            if(gameLevel == null)
            {
                yield break;
            }

            if (_showDialogPanelEvent != null)
            {
                _showDialogPanelEvent.Invoke(gameLevel.StartDialog);
                yield return WaitCloseDialog();
            }

            _guiManager.SetLevelName(gameLevel.GetLevelName());
            // Init runs first so the log is set up before the level's methodology data and the
            // StartMission callback are added to it.
            _gameModel.GetGameLogData().Init();
            _gameModel.GetGameLogData().CreateSpecialLogData(gameLevel.GetMethodologyType(), gameLevel.GetLevelData(), StartMission);
            _guiManager.SetGameLogData(_gameModel.GetGameLogData());
            InitStartPanel();

            // Registers this controller's handlers for removing, opening and closing tasks with
            // the log.
            _gameModel.GetGameLogData().InitActions(RemoveTask, OpenTask, CloseTask);

            //  обзор методологии
            if (!_skipMetodology)
            {
                var metodologyEvent = _gameModel.GetCurrentLevel().GetOverviewMetodologyEvent();
                if (metodologyEvent != null)
                {
                    metodologyEvent.Invoke();
                    // The flag is set after the event fires, so the wait holds until CloseWindow
                    // is called after this point.
                    _blockingGameplay = true;
                    yield return WaitCloseDialog();
                }
                // Runs whether or not an overview event exists, and leaves the current mission
                // null again.
                InitStartPanel();
            }

            // обучение, только в первый раз
            if (!_skipTutorial && !_tutorialShown && _startTutorialEvent != null)
            {
                // _tutorialShown stays true for the life of this component, so later levels skip
                // the tutorial and IsNotInteractive stops blocking input for it.
                _startTutorialEvent.Invoke();
                // _tutorialShowing keeps Update from hiding the task popup while input is blocked,
                // until FinishTutorial clears it.
                _tutorialShowing = true;
                _tutorialShown = true;
                _blockingGameplay = true;
                yield return WaitCloseDialog();
            }
        }

        /// <summary>
        /// Runs after a successful work run: it marks the mission as used, records the mission's
        /// progress in the log, and then either offers the next mission or closes the level.
        /// </summary>
        private IEnumerator LevelFinishedMission()
        {
            // activates next mission in waterfall
            _gameModel.GetGameLogData().GetLevelProgress();
            _gameModel.GetCurrentMission().GetLevelProgress();
            _gameModel?.GetCurrentMission()?.SetUsed(true);
            // FinishMission receives the mission's progress value; the check below reads the level
            // progress from the log afterwards.
            _gameModel.GetGameLogData().FinishMission(_gameModel.GetCurrentMission().GetLevelProgress());

            // Another mission is offered only while level progress is below 1.0; a level at full
            // progress ends even when missions remain.
            if (_gameModel.GetCurrentLevel().HasNextMission() && _gameModel.GetGameLogData().GetLevelProgress() < 1.0f)
            {
                if (_showDialogPanelEvent != null)
                {
                    _showDialogPanelEvent.Invoke(_gameModel?.GetCurrentMission()?.FinishDialog);
                    yield return WaitCloseDialog();
                }

                // Only Agile goes back to the start panel here; for other methodologies this
                // branch sets up no new mission.
                if (_gameModel.GetGameLogData().GetLevelMethodologyType() == MethodologyType.Agile)
                {
                    InitStartPanel();
                }
            }
            else
            {
                if (_showDialogPanelEvent != null)
                {
                    _showDialogPanelEvent.Invoke(_gameModel?.GetCurrentLevel()?.GetFinalDialog());
                    yield return WaitCloseDialog();
                }
                //не зависимо от состояния до конца уровня все равно, так что закрываем и идем дальше
                if (_gameModel.IsLastCurrnetLevel())
                {
                    // The last level ends the game with the finish window.
                    _guiManager.ShowFinishGameWindow();
                }
                else
                {
                    // Otherwise the model steps to the next level, and StartLevel runs nested
                    // inside this coroutine.
                    _gameModel.SetCurrnetNextLevel();
                    yield return StartLevel();
                }
            }
        }

        // Запуск новой миссии
        private void StartMission(GameMission gameMission)
        {
            // Before the mission switch, the start button animation is turned off and the camera
            // is parented back to this controller.
            _enableAnimationStartButtonEvent?.Invoke(false);
            _cameraBehaviour?.SetCameraParent(transform);

            // FinishMission receives the old current mission, which may be null after
            // InitStartPanel, before the new mission is set and started.
            _missionController?.FinishMission(_gameModel.GetCurrentMission());
            _gameModel.SetCurrentMission(gameMission);
            _missionController?.StartMission(_gameModel.GetCurrentMission());
            _missionController?.Init(_taskController, _gameModel.GetCurrentMission(), _gameModel.GetGameLogData(), _gameModel.GetSpecialists());

            _guiManager.SetMissionTarget(_gameModel.GetCurrentMission().GetMissionTarget());
            
            // Moves the camera to the new mission's base position and re-enables task raycasts.
            SetCameraToBasePosition();
        }

        // обязательно вызывается нужная позиция камеры для миссии и для пересчета raycast даже при тригерах
        private void SetCameraToBasePosition()
        {
            // Returns before touching the camera or _canRaycastTask when no mission is current,
            // for example during Start or after InitStartPanel.
            if(_gameModel == null || _gameModel.GetCurrentMission() == null) { return; }
            
            Transform camPos = _gameModel.GetCurrentMission()?.GetCameraBasePosition();
            if (camPos != null)
            {
                _cameraBehaviour?.SetCameraParent(camPos);
            }
            else
            {
                Debug.LogError("Error: GameController. Need to set CameraPosition for mission " +
                               _gameModel.GetCurrentMission().GetMissionTarget());
            }

            // Re-enables the task raycasts that SetActiveNewTaskInGame turned off; this also
            // happens when the mission has no camera position.
            _canRaycastTask = true;
        }
        
        /// <summary>
        /// True while a dialog blocks play, a work run is going, a task view is open, or the
        /// tutorial is required but has not started yet; clicks, hovers and OpenTask all stop while
        /// it holds.
        /// </summary>
        private bool IsNotInteractive()
        {
            return _blockingGameplay || _startWorkPoolTask || !_canRaycastTask ||
                   (!_skipTutorial && !_tutorialShown);
        }

        /// <summary>
        /// Handles clicks every frame but hover only every _refreshPopupTimeout seconds, both
        /// through the same camera raycast onto task wrappers.
        /// </summary>
        private void Update()
        {
            if (IsNotInteractive())
            {
                // While input is blocked, any open popup is closed each frame, except while the
                // tutorial plays.
                if (!_tutorialShowing)
                {
                    HideTaskPopup();
                }

                return;
            }

            // The countdown runs only while input is allowed; with the default 1.0 a hover check
            // happens about once per second, and never in a frame that has a click.
            _popupTimeout -= Time.deltaTime;

            if (UnityEngine.Input.GetMouseButtonDown(0)) // Клик мыши.
            {
                // When HasRaycastTarget is true, no scene raycast is made for this click.
                if (_guiManager.HasRaycastTarget()) // Если мы уже сделали какое-то раньше
                {
                    // ничего не делаем, иначе может возникнуть бесконечная цепочка сообщений
                    return;
                }
 
                RaycastHit hit;
                if (UnityEngine.Physics.Raycast(_mainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition), out hit,
                        Mathf.Infinity, pushButtonLayerMask) && hit.collider != null)
                {
                    var wrapper = hit.collider.GetComponent<Utils.ControllerWrapper>();
                    // Character wrappers are ignored; only Task wrappers act, by closing the popup
                    // and opening the task.
                    if (wrapper != null && wrapper.GetControllerType() != Utils.ControllerType.Character)
                    {
                        GameObject controller = wrapper.GetController();
                        var controllerType = wrapper.GetControllerType();

                        if (controllerType == Utils.ControllerType.Task)
                        {
                            // The hover popup is closed before OpenTask, which can move the camera
                            // into the task view.
                            _guiManager.CloseTaskPopup();
                            
                            Game.GameTask task = controller.GetComponent<Game.GameTask>();
                            OpenTask(task);
                        }
                    }
                }
            }
            else if (_popupTimeout < 0)
            {
                // The timer is reset before any check, so the hover test stays at one per interval
                // even when the code returns early.
                _popupTimeout = _refreshPopupTimeout;

                // With the pointer over the GUI, a popup opened by hover is closed, while one
                // opened another way stays open.
                if (_guiManager.HasRaycastTarget())
                {
                    HideTaskPopupByRaycast();
                    return;
                }

                RaycastHit hit;
                if (UnityEngine.Physics.Raycast(_mainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition), out hit,
                        Mathf.Infinity, pushButtonLayerMask) && hit.collider != null)
                {
                    var wrapper = hit.collider.GetComponent<Utils.ControllerWrapper>();
                    if (wrapper != null && wrapper.GetControllerType() != Utils.ControllerType.Character)
                    {
                        GameObject controller = wrapper.GetController();
                        var controllerType = wrapper.GetControllerType();

                        if (controllerType == Utils.ControllerType.Task)
                        {
                            // A task under the pointer shows its popup and marks it as opened by
                            // hover, so a later miss can close it.
                            ShowTaskPopupByRaycast(controller.GetComponent<Game.GameTask>());
                            return;
                        }
                    }
                }

                // Reached when the ray misses, or hits anything other than a task wrapper.
                HideTaskPopupByRaycast();
            }
        }

        /// <summary>
        /// The flag is set after ShowTaskPopup, which clears it, so only popups opened by hover are
        /// marked.
        /// </summary>
        public void ShowTaskPopupByRaycast(Game.GameTask gTask)
        {
            ShowTaskPopup(gTask);
            _showByRaycast = true;
        }

        /// <summary>
        /// Highlights the task, opens its popup with a success mark taken from the log, notifies
        /// listeners and remembers the id for HideTaskPopup.
        /// </summary>
        public void ShowTaskPopup(Game.GameTask gTask)
        {
            if (gTask == null)
            {
                return;
            }

            _showByRaycast = false;

            SetOverSelect(gTask.Id, true);

            Game.LoggedTask task = _gameModel.GetGameLogData().FindLoggedTask(gTask.Id);
            // A task counts as done only when its log entry exists and has Success; missing or
            // failed entries show as not done.
            bool success = task != null && task.result == Game.TaskResultType.Success;
            _guiManager.OpenTaskPopup(gTask, gTask.GetIconPosition(), success);

            _overSelectEvent?.Invoke(gTask.Id, true);
            _openedPopupTaskId = gTask.Id;
        }

        private void HideTaskPopupByRaycast()
        {
            if (!_showByRaycast)
            {
                return;
            }

            HideTaskPopup();
        }

        /// <summary>
        /// Id 0 stands for no open popup, so calls after the first one do nothing.
        /// </summary>
        public void HideTaskPopup()
        {
            if (_openedPopupTaskId == 0)
            {
                return;
            }

            // Removes the highlight and listener state for the stored id before the id is reset.
            SetOverSelect(_openedPopupTaskId, false);
            _guiManager.CloseTaskPopup();

            _overSelectEvent?.Invoke(_openedPopupTaskId, false);
            _openedPopupTaskId = 0;
            _showByRaycast = false;
        }

        /// <summary>
        /// Switches to a task's close-up: it hides the specialists, opens the task, moves the
        /// camera and blocks raycasts, then passes the GUI the task's current specialist id, or -1
        /// when the task has no log entry, together with a close callback and AddTaskLogPanel as
        /// the callback for assigning a specialist.
        /// </summary>
        public void SetActiveNewTask(Game.GameTask gameTask)
        {
            HideSpecialists();
            gameTask.OpenTask();
            SetActiveNewTaskInGame(gameTask);

            var task = _gameModel.GetGameLogData()?.GetLoggedTasks()?.Find(t => t.taskId == gameTask.Id);
            _guiManager?.SetAcvieNewTask(gameTask, task != null ? task.specialistId : -1, _gameModel.GetSpecialists(),
                () =>
                {
                    // Closing first calls CloseTask, which shows the specialists, resets the
                    // camera and closes _lastOpenedTask, and then closes this task object.
                    CloseTask();
                    gameTask.CloseTask();
                },
                    AddTaskLogPanel);

            // Stored so CloseOpenedTask can close this task when the view is left another way.
            _lastOpenedTask = gameTask;
        }


        /// <summary>
        /// Looks up a task by id in the current mission's list and returns null if the id is
        /// absent.
        /// </summary>
        private Game.GameTask GetTaskFromCurrentMission(int taskId)
        {
            return _gameModel.GetCurrentMission().GetTasks().Find(t => t.Id == taskId);
        }
        
        /// <summary>
        /// Marks the task Activated again, the state in which StartWorkPool refuses to start, and
        /// removes its highlight.
        /// </summary>
        private void RemoveTask(int taskId)
        {
            _enableAnimationStartButtonEvent?.Invoke(false);
            var gTask = GetTaskFromCurrentMission(taskId);
            gTask?.SetActivated(true);
            gTask?.SetOverSelect(false);

            // Fires when the log holds exactly one entry fewer than the mission has tasks; for a
            // mission of 5 tasks, that is 4 entries.
            if (_gameModel.GetGameLogData().GetLoggedTasks().Count == _gameModel.GetCurrentMission().GetTasks().Count - 1 )
            {
                _selectAfterRemoveTask?.Invoke();
            }
        }

        /// <summary>
        /// Id-based entry point; forwards the mission's task with that id to OpenTask.
        /// </summary>
        private void OpenTask(int taskId)
        {
            var task = GetTaskFromCurrentMission(taskId);
            OpenTask(task);
        }

        /// <summary>
        /// Ignores the id and closes whichever task was opened last.
        /// </summary>
        private void CloseTask(int taskId)
        {
            CloseOpenedTask();
        }

        /// <summary>
        /// Does nothing while input is blocked; a task already finished with Success opens its
        /// result box with the flag false, where RegisterFinishTask passes true after a run,
        /// instead of the assignment view.
        /// </summary>
        public void OpenTask(Game.GameTask task)
        {
            if (IsNotInteractive())
            {
                return;
            }

            Game.LoggedTask loggedTask = _gameModel.GetGameLogData().FindLoggedTask(task.Id);
            if (loggedTask != null && loggedTask.result == Game.TaskResultType.Success)
            {
                _guiManager.OpenResultBox(loggedTask, false);
            }
            else
            {
                SetActiveNewTask(task);
            }
        }

        private void CloseOpenedTask()
        {
            if (_lastOpenedTask != null)
            {
                _lastOpenedTask.CloseTask();
                _lastOpenedTask = null;
            }
        }

        /// <summary>
        /// Leaves the task view: it shows the specialists, returns the camera and re-enables
        /// raycasts, then closes the last opened task.
        /// </summary>
        private void CloseTask()
        {
            ShowSpecialists();
            SetCameraToBasePosition();

            CloseOpenedTask();
        }

        // ---------- для общения со специалистами ---------
        #region For Specs

        private void HideSpecialists()
        {
            _gameModel.GetSpecialists().ForEach(s => { s.SetVisible(false); });
        }

        private void ShowSpecialists()
        {
            _gameModel.GetSpecialists().ForEach(s => { s.SetVisible(true); });
        }

        /// <summary>
        /// Moves the camera to the task's own parent transform and disables task raycasts until
        /// SetCameraToBasePosition runs.
        /// </summary>
        private void SetActiveNewTaskInGame(Game.GameTask gameTask)
        {
            _cameraBehaviour?.SetCameraParent(gameTask?.GetCameraParent());
            _canRaycastTask = false;
        }

        private void SetActiveNewSpecialist(Game.SpecialistController specControl)
        {
            // Switching to the same specialist, including null to null, changes nothing.
            if (specControl == _activeSpecControl)
            {
                return;
            }

            SetActiveNewSpecialistInGame(specControl);
        }

        private void SetActiveNewSpecialistInGame(Game.SpecialistController specControl)
        {
            if (specControl == _activeSpecControl)
            {
                return;
            }

            // The old specialist is switched off before the new one is switched on; a null on
            // either side is skipped.
            _activeSpecControl?.SetActive(false);
            specControl?.SetActive(true);
            _activeSpecControl = specControl;
        }

        #endregion


        // ---------------- для классов actions --------------------
        #region GameLogActions

        public void RegisterFinishTask(Game.LoggedTask loggedTask)
        {
            // Updates the task's log entry with the run result and opens its result box with the
            // flag true.
            _gameModel.GetGameLogData().RefreshLoggedTask(loggedTask);
            _guiManager.OpenResultBox(loggedTask, true);
        }

        /// <summary>
        /// OpenWindow and CloseWindow set the flag that WaitCloseDialog and IsNotInteractive read;
        /// CloseWindow is what releases a waiting coroutine.
        /// </summary>
        public void OpenWindow()
        {
            _blockingGameplay = true;
        }

        public void CloseWindow()
        {
            _blockingGameplay = false;
        }

        /// <summary>
        /// Clears only _tutorialShowing; _tutorialShown stays set.
        /// </summary>
        public void FinishTutorial()
        {
            _tutorialShowing = false;
        }

        public void ActivatedTask(string name, UnityEngine.Sprite sprite, IIconSetter iconSetter)
        {
            _guiManager.InitTaskIcon(iconSetter);
        }
        
        // Активировать (открыть) задачу
        public void ActivateTask(Game.GameTask task)
        {
            SetActiveNewTask(task);
        }
        
        // Вызывается в момент выбора исполнителя задачи и отображается на панели исполнителя
        // Добавляет возможные задачи в лог событий, изот пометка, что задача вскрыта
        public void AddTaskLogPanel(Game.GameTask task, Game.SpecialistController specialist)
        {
            // Creates or updates the task's log entry so that it reads InWork with this
            // specialist, then checks whether the plan is complete.
            List<LoggedTask> loggedTasks = _gameModel.GetGameLogData().GetLoggedTasks();
            Game.LoggedTask loggedTask = null;
            if (loggedTasks != null)
            {
                loggedTask = _gameModel.GetGameLogData().GetLoggedTasks().Find(t => t.taskId == task.Id);
            }
            if (loggedTask == null)
            {
                // A new entry also clears the task's Activated mark, so StartWorkPool and
                // RightFillTasks treat the task as assigned.
                _gameModel.GetGameLogData().AddLoggedTask(new Game.LoggedTask(specialist, task, Game.TaskResultType.InWork));
                task.SetActivated(false);
            }
            else
            {
                // Reassigning copies id, sprite and name from the new specialist and resets the
                // result to InWork, so a failed task can be planned again.
                loggedTask.specialistId = specialist.Id;
                loggedTask.specialistSprite = specialist.SpecialistSprite;
                loggedTask.workerName = specialist.SpecialistName;
                loggedTask.result = Game.TaskResultType.InWork;

                _gameModel.GetGameLogData().RefreshLoggedTask(loggedTask);
            }

            // When the log count equals the mission's task count and the tutorial has been played,
            // the animated start button turns on; the start-button tutorial shows only once per
            // component and blocks play until a window closes.
            if (loggedTasks.Count == _gameModel.GetCurrentMission().GetTasks().Count && !_skipTutorial && _tutorialShown)
            {
                _enableAnimationStartButtonEvent?.Invoke(true);
                if (!_tutorialStartButtonShown)
                {
                    _tutorialStartButtonShown = true;
                    _blockingGameplay = true;
                    _startTutorialStartButtonEvent.Invoke();
                }
            }
        }

        // Вызывается, когда нажимается кнопка ЗАПУСТИТЬ
        public void StartWorkPool()
        {
            // Closes any open task view first, whatever the checks below decide.
            _closeTask?.Invoke();

            // Find returns a UnityEngine.Object, and its implicit bool conversion is true for a
            // live object, so any task still Activated, that is without a log entry, stops the
            // start with a warning.
            if (_gameModel.GetCurrentMission().GetTasks()?.Find(t => t.Activated))
            {
                _guiManager.ShowHelper(HelperType.DefaultHelperType, _gameModel.GetStartWarning());
                return;
            }
            
            // A plan with any RequirementFail or SpecialistFail entry has to be changed first; the
            // restart warning shows and nothing runs.
            if (_gameModel.GetGameLogData().GetLoggedTasks()
                .Exists(t => t.result == Game.TaskResultType.RequirementFail ||
                            t.result == Game.TaskResultType.SpecialistFail))
            {
                _guiManager.ShowHelper(HelperType.DefaultHelperType, _gameModel.GetRestartWarning());
                return;
            }

            // From here the run is committed: _startWorkPoolTask blocks input through
            // IsNotInteractive until StopWorkPool clears it.
            _changeWorkButtonStateEvent?.Invoke();
            _guiManager.CloseTaskPopup();
            _startWorkPoolTask = true;
            _setInteractableTaskWidgetsEvent?.Invoke(false);

            _playMusic?.Invoke(_doingMusic);

            // запуск сценария
            StartCoroutine(DoWorkPool());
        }

        // Вызывается, когда нажимается кнопка ОТМЕНА
        public void StopWorkPool()
        {
            // Reverts what StartWorkPool changed and deactivates the active specialist.
            _playMusic?.Invoke(_constructMusic);
            _changeWorkButtonStateEvent?.Invoke();
            SetActiveNewSpecialist(null);
            _startWorkPoolTask = false;
            _setInteractableTaskWidgetsEvent?.Invoke(true);

            // StopAllCoroutines stops every coroutine on this component, including DoWorkPool and
            // its fade coroutines; when it is called from inside DoWorkPool, that coroutine ends
            // at its next yield.
            StopAllCoroutines();

            foreach (Game.SpecialistController spec in _gameModel.GetSpecialists())
            {
                // Freezes the movement of every specialist.
                spec.EnableMove(false);
            }
        }

        // вся основная логика игры, выполняемой на клиенте
        private IEnumerator DoWorkPool()
        {
            // Entries run in ascending order value, and the loop works on a sorted copy of the log
            // list.
            List<LoggedTask> loggedTasks = _gameModel.GetGameLogData()?.GetLoggedTasks().OrderBy(lT => lT.order).ToList();
            if (loggedTasks == null || loggedTasks.Count <= 0)
            {
                yield break;
            }
            
            // All specialists are frozen, and each one moves only while EnableMove is on around
            // its own walk.
            _gameModel.GetSpecialists().ForEach(s => { s.EnableMove(false); });

            // Ends up holding the result of the last entry actually run; if every entry was
            // already Success, it stays false and the run simply stops.
            bool success = false;

            foreach (LoggedTask loggedTask in loggedTasks)
            {
                // Tasks finished in an earlier run are skipped, so a retry only redoes the rest.
                if (loggedTask.result == Game.TaskResultType.Success)
                {
                    continue;
                }
                
                Game.GameTask task = _gameModel.GetCurrentMission().GetTasks().Find(t => t.Id == loggedTask.taskId);
                // A logged task or specialist that cannot be found ends the coroutine at once.
                if(task == null)
                {
                    yield break;
                }

                Game.SpecialistController specialist = _gameModel.GetSpecialists().Find(s => s.Id == loggedTask.specialistId);
                if(specialist == null)
                {
                    yield break;
                }

                // Marks the current worker as the active specialist for the length of its step.
                SetActiveNewSpecialist(specialist);

                Game.JobType jobType = task.GetUsedBySpecialistJobType();
                // If the task's work point is held by a specialist of another job type, that
                // specialist first walks to a free work point, and the worker waits for it.
                if (task.IsUsedWorkPoint() && jobType != specialist.JobType)
                {
                    Game.SpecialistController occupyingSpecialist = _gameModel.GetSpecialists().Find(s => s.JobType == jobType);
                    occupyingSpecialist.EnableMove(true);
                    yield return occupyingSpecialist.SetTargetTask(task.GetUnusedWorkPoint());
                    occupyingSpecialist.EnableMove(false);
                }

                specialist.EnableMove(true);
                // The walk animation runs from here until the specialist reaches the work point.
                PlayAnimGoToTask(loggedTask);
                yield return specialist.SetTargetTask(task.GetWorkPoint());

                StopAnimGoToTask(loggedTask);
                specialist.EnableMove(false);
                _enableStartButtonEvent?.Invoke(false);
                // The fade-in runs as its own coroutine while this one waits the same
                // DoTaskDuration, so both end together; with a duration of 2, that gives 2 s of
                // work animation before TryDo.
                StartCoroutine(PlayAnimFadeInTask(specialist, task, loggedTask, _gameModel.DoTaskDuration));
                yield return new WaitForSeconds(_gameModel.DoTaskDuration);
                
                // The outcome is read from loggedTask further down, after TryDo and any dialog it
                // opened have finished.
                yield return task.TryDo(specialist);
                yield return WaitCloseDialog();

                SetActiveNewSpecialist(null);
                // The fade-out starts after the active specialist is cleared, and this coroutine
                // again waits for its full length.
                StartCoroutine(PlayAnimFadeOutTask(specialist, task, loggedTask, _gameModel.DoTaskDuration));
                yield return new WaitForSeconds(_gameModel.DoTaskDuration);
                
                if (loggedTask.result == Game.TaskResultType.Success)
                {
                    // Counts Success entries over the whole log, not just this run; for example 3
                    // earlier plus this one gives 4, which CheckPhaseMission turns into a phase
                    // name or null.
                    int countFinishedTasks = 0;
                    _gameModel.GetGameLogData()?.GetLoggedTasks().ForEach(t =>
                    {
                        if (t.result == Game.TaskResultType.Success)
                        {
                            countFinishedTasks++;
                        }
                    });

                    string currentPhase = _gameModel.GetCurrentLevel().CheckPhaseMission(countFinishedTasks);
                    if (currentPhase != null)
                    {
                        _blockingGameplay = true;
                        // The helper gets CloseWindow as its close action, which clears the flag
                        // set just above.
                        _guiManager.ShowHelper(HelperType.FinishLevelHelperType, 
                            string.Format(_gameModel.GetHelperLevelFinishFormat(), currentPhase), CloseWindow);
                        yield return WaitCloseDialog();
                    }
                }

                _enableStartButtonEvent?.Invoke(true);

                success = loggedTask.result == Game.TaskResultType.Success;
                // The first result other than Success shows a warning and ends the loop, so later
                // entries are never run.
                if (loggedTask.result != Game.TaskResultType.Success)
                {
                    _enableAnimationStartButtonEvent?.Invoke(false);
                    _guiManager.ShowHelper(HelperType.DefaultHelperType, _gameModel.GetWrongFinishedMissionWarning());

                    yield return WaitCloseDialog();
                    break;
                }
            }

            if (success)
            {
                // The dialog receives the methodology, the description text, and both the level
                // and the mission progress.
                _guiManager.OpenResultMissionDialog(_gameModel.GetCurrentLevel().GetMethodologyType(), GetResultSuccessDescription(), _gameModel.GetGameLogData().GetLevelProgress(), _gameModel.GetCurrentMission().GetLevelProgress());
                yield return WaitCloseDialog();
                // StopWorkPool comes before LevelFinishedMission starts, because its
                // StopAllCoroutines would cancel that coroutine if it were started earlier.
                StopWorkPool();
                StartCoroutine(LevelFinishedMission());
            }
            else
            {
                StopWorkPool();
            }
        }

        /// <summary>
        /// Waterfall always uses its single text; otherwise the mission's TotalSuccess picks the
        /// total or the partial success text.
        /// </summary>
        private string GetResultSuccessDescription()
        {
            if (_gameModel.GetCurrentLevel().GetMethodologyType() == MethodologyType.Waterfall)
            {
                return _gameModel.GetMissionWaterfallSuccessDescription();
            }

            if (_gameModel.GetCurrentMission().TotalSuccess)
            {
                return _gameModel.GetMissionAgileTotalSuccessDescription();
            }

            return _gameModel.GetMissionAgileSuccessDescription();
        }

        #endregion

        #region GUI Buttons

        /// <summary>
        /// Ignores the click when there is no current mission or task list; otherwise fills the
        /// plan and closes the top panel.
        /// </summary>
        public void OnClickRightFillTasks()
        {
            if (_gameModel?.GetCurrentMission()?.GetTasks() == null)
            {
                return;
            }

            RightFillTasks();
            _guiManager?.CloseTopPanel();
        }

        /// <summary>
        /// Rebuilds the plan: after clearing unfinished entries, each pass picks the first
        /// Activated task whose requirements all have log entries and gives it the first specialist
        /// that CanDoTask accepts.
        /// </summary>
        public void RightFillTasks()
        {
            List<Game.GameTask> tasks = _gameModel.GetCurrentMission()?.GetTasks();
            if (tasks == null)
            {
                return;
            }

            ClearTasks();
            // One pass per task; because AddTaskLogPanel clears Activated on new entries, a later
            // pass does not pick the same task again, so with A and B where B requires A, pass one
            // takes A and pass two takes B.
            for (int i = 0; i < tasks.Count; i++)
            {
                Game.GameTask task = tasks.Find(t =>
                {
                    if (!t.Activated)
                    {
                        return false;
                    }

                    // A requirement counts as met once it has any log entry, whatever its result.
                    if (t.GetRequirements().Exists(rT =>
                    {
                        if (_gameModel.GetGameLogData().FindLoggedTask(rT.Id) == null)
                        {
                            return true;
                        }

                        return false;
                    }))
                    {
                        return false;
                    }

                    return true;
                });
                // A pass with no eligible task adds nothing.
                if (task != null)
                {
                    AddTaskLogPanel(task, _gameModel.GetSpecialists()
                        .Find(spec => spec.CanDoTask(task.GetTaskInfo())));
                }
            }
        }

        /// <summary>
        /// Plans two missions in a row with random assignments, finishing them in the log with the
        /// fixed progress values 0.1 and 0.3, then returns to the start panel and blocks play.
        /// </summary>
        public void AgileRandomFillTasks()
        {
            _gameModel.GetGameLogData().StartMission(_gameModel.GetCurrentLevel().GetMission(0));
            RandomFillTasks();
            _gameModel.GetGameLogData().FinishMission(0.1f);

            _gameModel.GetGameLogData().StartMission(_gameModel.GetCurrentLevel().GetMission(1));
            RandomFillTasks();

            _gameModel.GetGameLogData().FinishMission(0.3f);

            InitStartPanel();
            _blockingGameplay = true;
        }

        /// <summary>
        /// Clearing the current mission makes SetCameraToBasePosition return early until
        /// StartMission sets a new one.
        /// </summary>
        private void InitStartPanel()
        {
            _gameModel.SetCurrentMission(null);
            _guiManager.InitStartPanel();
        }

        /// <summary>
        /// Clears the whole log, finished entries included, unlike ClearTasks.
        /// </summary>
        public void AgileClearTasks()
        {
            _gameModel.GetGameLogData().ClearAll();
        }

        /// <summary>
        /// Assigns every task, in random order, to a random specialist and blocks play.
        /// </summary>
        public void RandomFillTasks()
        {
            List<Game.GameTask> tasks = _gameModel.GetCurrentMission()?.GetTasks();
            if (tasks == null)
            {
                return;
            }

            ClearTasks();
            _blockingGameplay = true;

            List<RandomOrderTask> orderTasks = new List<RandomOrderTask>();
            
            for (int i = 0; i < tasks.Count; i++)
            {
                // The weight is a random int in [0, task count × 100) and the specialist index a
                // random int in [0, specialist count), because Unity's int Random.Range excludes
                // the upper bound.
                orderTasks.Add(new RandomOrderTask(i, Random.Range(0, tasks.Count*100), Random.Range(0, _gameModel.GetSpecialists().Count)));
            }

            // Sorting by weight shuffles the tasks; weights 250, 17 and 120 for tasks 0, 1 and 2
            // give the order 1, 2, 0, and equal weights keep list order because OrderBy is stable.
            orderTasks = orderTasks.OrderBy(i => i.GetWeight()).ToList();

            for (int i = 0; i < tasks.Count; i++)
            {
                // Each task is logged once, in shuffled order, and two tasks can share a
                // specialist.
                AddTaskLogPanel(tasks[orderTasks[i].GetIndex()], _gameModel.GetSpecialists()[orderTasks[i].GetIndexSpecialist()]);
            }
            
        }

        /// <summary>
        /// Removes every unfinished log entry of the current mission and sends both removal events
        /// for it; Success entries stay, so finished work survives a reset.
        /// </summary>
        public void ClearTasks()
        {
            List<Game.GameTask> tasks = _gameModel.GetCurrentMission()?.GetTasks();
            if (tasks == null)
            {
                return;
            }

            tasks.ForEach(t =>
            {
                var lT = _gameModel.GetGameLogData().FindLoggedTask(t.Id);
                if (lT != null && lT.result != Game.TaskResultType.Success)
                {
                    _gameModel.GetGameLogData().RemoveLoggedTask(t.Id);
                    _outsideRemoveTaskEvent?.Invoke(t.Id);
                    _removeTask?.Invoke(t.Id);
                }
            });

            // Fires once after the loop, even when nothing was removed.
            _selectTaskAfterClear?.Invoke();
        }

        public void SetOverSelect(int taskId, bool select)
        {
            // An unknown id is ignored through the null-conditional call.
            _gameModel.GetCurrentMission().GetTasks().Find(t => t.Id == taskId)?.SetOverSelect(select);
        }

        #endregion

        // передаем специалиста, указанного в материалах
        public void OnChooseCharacter(Game.CharacterModel character)
        {
            // The character is stored in the model, and the main specialist takes its type and the
            // three specialist values it provides.
            _gameModel.SetCharacter(character);  
            _mainSpecialist.SetSpecialistByCharacter(character.GetCharacterType(), character.GetSpecialist(), character.GetSpecialistFinished(), character.GetSpecialistFull());
        }

        public void PlayAnimGoToTask(Game.LoggedTask task)
        {
            _playAnimGoToTask?.Invoke(task.taskId);
        }
        
        public void StopAnimGoToTask(Game.LoggedTask task)
        {
            _stopAnimGoToTask?.Invoke(task.taskId);
        }

        /// <summary>
        /// Starts the work animation, hides icons, signals listeners, and starts the task's camera
        /// fade and the fade of every other specialist; after doTaskDuration the work animation
        /// stops.
        /// </summary>
        public IEnumerator PlayAnimFadeInTask(Game.SpecialistController specialist, Game.GameTask gtask, Game.LoggedTask task, float doTaskDuration)
        {
            specialist.PlayWorkAnim(gtask.GetAnimType());
            _guiManager.SetIconsActive(false);
            _playAnimDoTask?.Invoke(task.taskId, doTaskDuration);
            // Started as a separate coroutine so the camera fade runs alongside the wait below.
            StartCoroutine(gtask.PlayAnimFadeInTask(_cameraBehaviour, doTaskDuration));
            PlayAnimFadeInSpecialists(specialist.Id, doTaskDuration);
            yield return new WaitForSeconds(doTaskDuration);

            specialist.StopWorkAnim();
        }

        /// <summary>
        /// Reverses the fade-in: the other specialists fade back and the task fade runs toward the
        /// mission's base camera position; icons come back after doTaskDuration.
        /// </summary>
        public IEnumerator PlayAnimFadeOutTask(Game.SpecialistController specialist, Game.GameTask gtask, Game.LoggedTask task, float doTaskDuration)
        {
            PlayAnimFadeOutSpecialists(specialist.Id, doTaskDuration);
            StartCoroutine(gtask.PlayAnimFadeOutTask(_cameraBehaviour, _gameModel.GetCurrentMission()?.GetCameraBasePosition(), doTaskDuration));
            
            yield return new WaitForSeconds(doTaskDuration);
            _guiManager.SetIconsActive(true);
        }

        /// <summary>
        /// The working specialist is left out, so only the others fade.
        /// </summary>
        private void PlayAnimFadeInSpecialists(int id, float doTaskDuration)
        {
            _gameModel.GetSpecialists().ForEach(s =>
            {
                if (s.Id != id)
                {
                    s.FadeIn(doTaskDuration);
                }
            });
        }

        private void PlayAnimFadeOutSpecialists(int id, float doTaskDuration)
        {
            _gameModel.GetSpecialists().ForEach(s =>
            {
                if (s.Id != id)
                {
                    s.FadeOut(doTaskDuration);
                }
            });
        }

        /// <summary>
        /// Stores the picked grade and clears the block, which ends the wait in StartGame.
        /// </summary>
        public void ChooseClass(int classId)
        {
            _gradeId = classId;
            _blockingGameplay = false;
        }

        /// <summary>
        /// Reads the query string of the page URL; if it holds a grade parameter that parses, the
        /// certificate is enabled and the grade is mapped to a model index.
        /// </summary>
        private void ParseGradeIdFromParams()
        {
            string url = Application.absoluteURL;
            // With no URL, or no '?' in it, the grade stays as set in the inspector.
            if(url == null)
            {
                return;
            }

            int qIndex = url.IndexOf('?');
            if(qIndex < 0)
            {
                return;
            }

            // A '?' as the last character leaves an empty query, so no parameter is found.
            url = qIndex < (url.Length-1) ? url.Substring(qIndex + 1) : string.Empty;
            System.Collections.Specialized.NameValueCollection urlParamsCollection = System.Web.HttpUtility.ParseQueryString(url);

            int resGradeId = 0;
            if (ParseParamInt(urlParamsCollection, _gradeIdParamName, out resGradeId))
            {
                _canGoToCertificate = true;
                // Grades 1 to 4 map to index 0, 5 to 8 map to index 1, and anything else,
                // including 0 and negatives, maps to 2; for example 6 gives 1 and 11 gives 2.
                _gradeId = resGradeId > 0 && resGradeId <= 4 ? 0 : (resGradeId > 4 && resGradeId <= 8 ? 1 : 2);
            }
        }

        private string ParseParamString(System.Collections.Specialized.NameValueCollection collection, string paramName)
        {
            return collection.Get(paramName);
        }

        /// <summary>
        /// Returns false when the parameter is missing or is not an int, and int.TryParse then
        /// leaves resInt at 0.
        /// </summary>
        private bool ParseParamInt(System.Collections.Specialized.NameValueCollection collection, string paramName, out int resInt)
        {
            if (int.TryParse(ParseParamString(collection, paramName), out resInt))
            {
                return true;
            }

            return false;
        }

        //Вызывается при отображении попапа с задачей
        public void HaveRequirements(RequirementsTester requirementsTester)
        {
            // Lets the tester check its requirements against the current log.
            requirementsTester.Check(_gameModel.GetGameLogData());
        }

        // Список спецов
        public List<Game.SpecialistController> GetSpecialists()
        {
            return _gameModel.GetSpecialists();
        }

        public string GetCertificateUrl()
        {
            return _certificateUrl;
        }

        public bool CanGoToCertificate()
        {
            return _canGoToCertificate;
        }
    }
}
