/*
 * Shows the outcome of one finished task in one of three panels, chosen by TaskResultType:
 * success, requirement failure or specialist failure. Init fills all three texts, hides every
 * panel by alpha, then shows only the matching panel and raises its event. Closing hides the
 * widget and raises _closeEvent. Specialist texts come from an inspector list keyed by JobType.
 */
namespace GameUI
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using UnityEngine.Events;
    using System.Collections.Generic;
    using System;
    using Game;

    /// <summary>
    /// Inspector pair that maps a JobType to the text shown for a specialist failure.
    /// </summary>
    [Serializable]
    class SpecialistDescription
    {
        public JobType JobType => _jobType;
        public string Description => _description;
        
        [SerializeField] private JobType _jobType;
        [SerializeField] private string  _description;
    }

    public class ResultDialog: BaseWidget
    {
        #region Inspector

        [SerializeField] private CanvasGroup _successParent;
        [SerializeField] private CanvasGroup _failOrderParent;
        [SerializeField] private CanvasGroup _failSpecialistParent;

        [SerializeField] private TextMeshProUGUI _successDescription;

        [SerializeField] private TextMeshProUGUI _failOrderDescription;
        [SerializeField] private TextMeshProUGUI _failSpecialistDescription;

        [SerializeField] private TextMeshProUGUI _buttonText;
        [SerializeField] private Button          _closeButton;

        [SerializeField] private string _prefixFailOrderTaskDescription = "Задание:";
        [SerializeField] private string _prefixFailSpecialistDescription = "Исполнитель:";

        [SerializeField] private string _firstButtonText  = "Продолжить";
        [SerializeField] private string _secondButtonText = "Закрыть";

        [SerializeField] private List<SpecialistDescription> _specialistDescription;

        [SerializeField] private UnityEvent _openSuccessEvent;
        [SerializeField] private UnityEvent _openFailEvent;
        [SerializeField] private UnityEvent _openFailSpecialistEvent;
        [SerializeField] private UnityEvent _closeEvent;
        
        #endregion Inspector

        public void Init(TaskResultType taskResultType, string resultDescription
                       , JobType jobType, bool firstTime)
        {
            _successDescription.text = resultDescription;
            // The prefixes are used as format strings, so the description or specialist text
            // appears only where the prefix contains a {0} placeholder.
            _failOrderDescription.text = string.Format(_prefixFailOrderTaskDescription, resultDescription);
            // Runs for every result type, even success, so every JobType passed in needs an entry
            // in the specialist list.
            _failSpecialistDescription.text = string.Format(_prefixFailSpecialistDescription, GetSpecialistDescription(jobType));
            SetActive(true);

            // Listeners are replaced rather than added, so repeated Init calls leave exactly one
            // close handler.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(OnClick);

            // Panels are switched by alpha only. A TaskResultType outside the three cases below
            // leaves all panels hidden and raises no event.
            _successParent.alpha = 0;
            _failOrderParent.alpha = 0;
            _failSpecialistParent.alpha = 0;

            switch(taskResultType)
            {
                case TaskResultType.Success:
                    _successParent.alpha = 1;
                    _openSuccessEvent?.Invoke();
                    break;
                case TaskResultType.RequirementFail:
                    _failOrderParent.alpha = 1;
                    _openFailEvent?.Invoke();
                    break;
                case TaskResultType.SpecialistFail:
                    _failSpecialistParent.alpha = 1;
                    _openFailSpecialistEvent?.Invoke();
                    break;
            }
            
            // The first showing labels the button with _firstButtonText, and later showings use
            // _secondButtonText.
            _buttonText?.SetText(firstTime ? _firstButtonText : _secondButtonText);
        }

        private void OnClick()
        {
            Close();
        }

        public void Close()
        {
            SetActive(false);
            _closeEvent?.Invoke();
        }

        string GetSpecialistDescription(JobType jobType)
        {
            // Returns the text of the first entry with this JobType. Any later entries with the
            // same JobType are ignored.
            return _specialistDescription.Find(s => s.JobType == jobType).Description;
        }
    }
}
