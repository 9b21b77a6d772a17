using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// Lets the player browse up to as many specialists as there are prefilled SpecialistTab
    /// objects, read the highlighted one's skill description and confirm with the apply button.
    /// Init must run before specialists are added, because it resets the fill counter, stores the
    /// apply callback and disables the button. AddSpecialist fills tabs in order.
    /// SetSpecialistSelected records the already-chosen specialist, so clicking that one again
    /// labels the button with the selected-state text. OnClick refuses to apply until some
    /// specialist has been clicked or marked selected.
    /// </summary>
    public class SpecialistPanel : MonoBehaviour
    {
        [SerializeField]
        private List<SpecialistTab> _specTabs;
        [SerializeField]
        private TextMeshProUGUI _descriptionSpesialist;
        [SerializeField]
        private Button _applyButton;
        [SerializeField]
        private TextMeshProUGUI _applyButtonText;
        [TextArea]
        [SerializeField]
        private string _prefixSpecialistDescription;
        [TextArea]
        [SerializeField]
        private string _prefixSkillDescription;
        [SerializeField]
        private string _didntSelectSpecialist;
        [SerializeField]
        private string _selectSameSpecialist;
        [SerializeField]
        private string _notSelectedState;
        [SerializeField]
        private string _selectedState;
        [SerializeField]
        private string _selectState;
        [SerializeField]
        private ShowHelperEvent _showHelperEvent;

        /// <summary>
        /// Index of the next free tab, and also the number of tabs currently shown.
        /// </summary>
        private int _filledSpecCount;
        /// <summary>
        /// Stays None until a tab is clicked or SetSpecialistSelected runs. OnClick uses it to
        /// block applying.
        /// </summary>
        private SelectType _selectType;
        private UnityAction _apply;
        /// <summary>
        /// Starts at -1, so no specialist counts as already chosen until SetSpecialistSelected sets
        /// it.
        /// </summary>
        private int _initedSelectedSpecialistId = -1;

        private void Start()
        {
            _applyButton.onClick.AddListener(OnClick);
            _filledSpecCount = 0;
            _specTabs.ForEach(chT => chT.gameObject.SetActive(false));
            _selectType = SelectType.None;
        }

        public void AddSpecialist(int specialistId, Sprite specIcon, string specName, List<string> specDescription,
            UnityAction clickSpecialist)
        {
            // Specialists beyond the number of tabs are dropped without notice.
            if (_filledSpecCount >= _specTabs.Count) return;
            _specTabs[_filledSpecCount].Init(specialistId, specIcon, specName, specDescription,
                () => {
                    // Clicking the specialist passed to SetSpecialistSelected counts as
                    // reselecting it, while clicking any other specialist counts as a new choice.
                    // Either way the tab is highlighted before the caller's click action runs.
                    _selectType = _initedSelectedSpecialistId == specialistId
                        ? SelectType.SelectedSameSpecialist
                        : SelectType.SelectSpecialist;
                    SetActiveSpecialist(specialistId);
                    clickSpecialist?.Invoke();
                });
            _specTabs[_filledSpecCount].gameObject.SetActive(true);
            _filledSpecCount++;
        }

        /// <summary>
        /// Highlights every tab whose id matches and clears the highlight on the rest. If no tab
        /// matches, the description and the button stay unchanged.
        /// </summary>
        public void SetActiveSpecialist(int specialistId)
        {
            _specTabs?.ForEach(sT =>
            {
                if (sT.SpecialistId == specialistId)
                {
                    sT?.SetActiveSpesialict(true);
                    var descriptionText = "";
                    var descriptions = sT?.GetDescription();
                    for (int i = 0; i < descriptions.Count; i++)
                    {
                        // Every skill line starts with a newline. Skills "A" and "B" become "\n" +
                        // format(A) + "\n" + format(B), and that string is then placed into the
                        // specialist description format.
                        descriptionText += "\n";
                        descriptionText += string.Format(_prefixSkillDescription, descriptions[i]);
                    }

                    descriptionText = string.Format(_prefixSpecialistDescription, descriptionText);
                    _descriptionSpesialist?.SetText(descriptionText);
                    // The button reads the selected-state text when the highlighted specialist is
                    // the recorded one, and the select-state text otherwise.
                    _applyButtonText?.SetText(_initedSelectedSpecialistId == specialistId
                        ? _selectedState
                        : _selectState);
                    _applyButton.interactable = true;
                }
                else
                    sT?.SetActiveSpesialict(false);
            });
        }

        public void Init(UnityAction apply)
        {
            // Resets the fill count, so tabs are overwritten from index 0 on the next
            // AddSpecialist, and hides the tabs filled before until they are filled again.
            _filledSpecCount = 0;
            _selectType = SelectType.None;
            _apply = apply;
            _specTabs.ForEach(sT => sT.SetActiveSpesialict(false));
            _specTabs.ForEach(chT => chT.gameObject.SetActive(false));
            _descriptionSpesialist.SetText("");
            _applyButton.interactable = false;
            _applyButtonText?.SetText(_notSelectedState);
        }

        public void SetSpecialistSelected(int selectedSpecialistId)
        {
            // Only the tab with the given id keeps the persistent selected look. Every other tab
            // loses it.
            _specTabs?.ForEach(sT => { sT.SetSelected(sT.SpecialistId == selectedSpecialistId); });
            
            // Marking a specialist selected also allows applying without any further click.
            _selectType = SelectType.SelectedSameSpecialist;
            _initedSelectedSpecialistId = selectedSpecialistId;

            SetActiveSpecialist(_initedSelectedSpecialistId);
        }

        public void OnClick()
        {
            if (_selectType == SelectType.None)
            {
                // Shows a helper message instead of applying when no specialist has been clicked
                // or recorded.
                _showHelperEvent?.Invoke(HelperType.DefaultHelperType, _didntSelectSpecialist, null);
                return;
            }

            _apply();
        }

        /// <summary>
        /// Goes through the tab's own click path, so the effect matches a user click. The index
        /// must be inside the tab list.
        /// </summary>
        public void SelectSpecialistByIndex(int index)
        {
            _specTabs[index].OnClick();
        }
    }
}
