/*
 * Steps through a list of tutorial steps one at a time, enabling only the current step.
 * StartOverview shows the widget and resets the index to -1, so the first ShowNextStep call
 * enables step 0. After the last step, the close event fires and the widget hides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
namespace GameUI
{
    public class Tutorial : BaseWidget
    {
        [SerializeField] private List<TutorialStep> _steps;
        private int _currentStep = -1;
        [SerializeField] private UnityEvent _closeWindow;

        public void StartOverview()
        {
            SetActive(true);
            _currentStep = -1;
            ShowNextStep();
        }

        private void FinishOverview()
        {
            _closeWindow?.Invoke();
            SetActive(false);
        }

        public void ShowNextStep()
        {
            if (_currentStep >= 0 && _currentStep < _steps.Count)
            {
                _steps[_currentStep].SetEnable(false);
            }

            _currentStep++;
            // An empty step list finishes at once.
            if (_currentStep >= _steps.Count)
            {
                FinishOverview();
                return;
            }
            _steps[_currentStep].SetEnable(true);
        }
    }
}
