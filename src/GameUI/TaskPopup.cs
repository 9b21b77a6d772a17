/*
 * Fills a popup with a task's name and either its requirements or a completed mark, then places it
 * next to a target rect once layout has caught up. Start records the popup's resting position.
 * Each Fill moves the popup back there, stops it blocking raycasts and starts a coroutine. The
 * coroutine measures the rebuilt layout, keeps the popup on screen horizontally and puts it above
 * or below the target.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace GameUI
{
    public class TaskPopup : BaseWidget
    {
        [SerializeField]
        private TextMeshProUGUI _name;
        [SerializeField]
        private TextMeshProUGUI _requirementTask;
        [SerializeField]
        private TextMeshProUGUI _requirementSpecialist;
        [SerializeField]
        private TextMeshProUGUI _complete;
        [SerializeField, TextArea]
        private string _hasRequirementFormat;
        [SerializeField, TextArea]
        private string _hasNotRequirementDescription;

        [SerializeField, TextArea]
        private string _skillFormat;
        private RectTransform _rectTransform;
        private Vector3 _hidePosition;

        private void Start()
        {
            _rectTransform = transform as RectTransform;
            // Fill parks the popup here before each placement, so Start must have run before the
            // first Fill.
            _hidePosition = _rectTransform.position;
        }

        public void Fill(RectTransform rectTransformTarget, string name, string requirementTask, string requirementSpecialist)
        {
            _name.text = name;
            // Null or empty requirement text shows the fixed no-requirement description instead.
            _requirementTask.text = requirementTask != null && requirementTask != ""
                ? string.Format(_hasRequirementFormat, requirementTask)
                : _hasNotRequirementDescription;
            _requirementSpecialist.text = string.Format(_skillFormat, requirementSpecialist);
            _requirementTask.gameObject.SetActive(true);
            _requirementSpecialist.gameObject.SetActive(true);
            _complete.gameObject.SetActive(false);
            transform.SetPositionAndRotation(_hidePosition, Quaternion.identity);
            SetBlocksRaycasts(false);
            StartCoroutine(CalculatePosition(rectTransformTarget));
        }

        public void Fill(RectTransform rectTransformTarget, string name)
        {
            _name.text = name;
            _complete.gameObject.SetActive(true);
            _requirementTask.gameObject.SetActive(false);
            _requirementSpecialist.gameObject.SetActive(false);
            transform.SetPositionAndRotation(_hidePosition, Quaternion.identity);
            SetBlocksRaycasts(false);
            StartCoroutine(CalculatePosition(rectTransformTarget));
        }

        private IEnumerator CalculatePosition(RectTransform rectTransformTarget)
        {
            // Waiting one frame and then until the end of the frame lets the new text settle
            // before the size is read.
            yield return null;
            yield return new WaitForEndOfFrame();
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransform);
            // Sizes are multiplied by lossyScale so they can be compared with the target's world
            // position and the screen size.
            var width = _rectTransform.rect.width * _rectTransform.lossyScale.x;
            var height = _rectTransform.rect.height * _rectTransform.lossyScale.y;
            var heightTarger = rectTransformTarget.rect.height * rectTransformTarget.lossyScale.y;
            // Clamps horizontally so the popup stays on screen: with a screen 1920 wide and a
            // popup 400 wide, a target at x 100 gives 200 and one at x 1850 gives 1720.
            float xPosition = rectTransformTarget.position.x < width / 2 ? width / 2 :
              Screen.width - rectTransformTarget.position.x < width / 2 ? Screen.width - width / 2 :
               rectTransformTarget.position.x;
            // A target in the upper half puts the popup below it, otherwise above, with centres
            // half the summed heights apart; e.g. screen height 1080, target y 800 and heights 300
            // and 100 give y 600.
            float yPosition = rectTransformTarget.position.y +
                (rectTransformTarget.position.y > Screen.height / 2f ? -(height + heightTarger) / 2 : (height + heightTarger) / 2);
            _rectTransform.position = new Vector3(xPosition, yPosition, _rectTransform.position.z);
        }
    }
}
