/*
 * Shows one task's details and lets the player pick a specialist before the task is logged. Open
 * stores the task and the caller's two callbacks, fills the texts, fills the specialist panel with
 * one entry per specialist, and preselects one entry. Each entry's action goes through Select,
 * which keeps the current choice in a field. When the specialist panel fires its apply action, the
 * task and the chosen specialist go to the log callback and the panel closes. A click outside the
 * tagged right part closes the panel without logging.
 */
using System.Collections.Generic;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace GameUI
{
    public class TaskPanel : BaseWidget, IPointerClickHandler
    {
        [SerializeField] SpecialistPanel _specialistSelectPanel;
        [SerializeField] private TextMeshProUGUI _taskName;
        [SerializeField] private TextMeshProUGUI _requirementDescription1;
        [SerializeField] private TextMeshProUGUI _requirementDescription2;

        [TextArea] [SerializeField] private string _hasRequirementFormat;
        [TextArea] [SerializeField] private string _hasNotRequirementDescription;
        [TextArea] [SerializeField] private string _specialistPrefixDescription;

        private GameLogData _gameLogData;
        private UnityAction _closeTask;
        private UnityAction<GameTask, SpecialistController> _addTaskToLog;

        private SpecialistController _selectedSpecialist;
        private GameTask _task;

        private void Awake()
        {
        }

        public void Open(GameTask task, int selectedSpecialistId, List<SpecialistController> specialists,
            UnityAction closeTask, UnityAction<GameTask, SpecialistController> addTaskToLog)
        {
            _task = task;

            SetActive(true);
            _taskName.text = task.GetTaskInfo().Name;

            // A null or empty requirement falls back to the fixed no-requirement text; any other
            // requirement is inserted into the requirement format string.
            _requirementDescription1.text = task.GetTaskInfo()  .RequirementDescription != null &&
                                            task.GetTaskInfo().RequirementDescription != "" ?
                string.Format(_hasRequirementFormat, task.GetTaskInfo().RequirementDescription) :
                _hasNotRequirementDescription;

            _requirementDescription2.text = string.Format(_specialistPrefixDescription, task.GetTaskInfo().Skill);

            _closeTask = closeTask;
            _addTaskToLog = addTaskToLog;

            _specialistSelectPanel.Init(Apply);
            specialists.ForEach(spec =>
            {
                _specialistSelectPanel.AddSpecialist(spec.Id, spec.SpecialistInfo.SpecialistSpriteFull,
                    spec.SpecialistName, spec.SpecialistDescription, () => { Select(spec); });
            });

            _specialistSelectPanel.SetSpecialistSelected(selectedSpecialistId);
            // If no specialist has the given id, Find yields null, and the selection stays null
            // until the player picks an entry.
            Select(specialists.Find(s => s.Id == selectedSpecialistId));
        }


        public void Close()
        {
            // The early return stops the close callback from firing again when the panel is
            // already hidden.
            if (!GetActive())
            {
                return;
            }

            SetActive(false);
            _closeTask?.Invoke();
        }


        public void Select(SpecialistController specialist)
        {
            _selectedSpecialist = specialist;
        }

        private void Apply()
        {
            AddTaskToLog(_selectedSpecialist);
        }

        private void AddTaskToLog(SpecialistController spec)
        {
            _addTaskToLog?.Invoke(_task, spec);
            SetActive(false);
            _closeTask?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks whose entered object carries the RightPart tag are ignored, so only clicks on
            // the rest of the panel close it.
            if (eventData.pointerEnter.CompareTag("RightPart"))
            {
                return;
            }

            Close();
        }
    }
}
