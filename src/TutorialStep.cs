/*
 * A tutorial overlay that frames a highlighted rectangle with four panels. It shows or hides
 * itself through a CanvasGroup and fires a configured event each time it is shown.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialStep : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _canvasGroup;

    [Space]
    [SerializeField]
    private RectTransform _mask;

    [Space]
    [SerializeField]
    private RectTransform _top;

    [SerializeField]
    private RectTransform _left;

    [SerializeField]
    private RectTransform _right;

    [SerializeField]
    private RectTransform _bottom;

    [Space]
    [SerializeField]
    private UnityEvent _initEvent;

    private void Awake()
    {
        // The panels are laid out from the mask's anchors. With mask anchors (0.3,0.4)-(0.7,0.6),
        // left covers x 0-0.3 and right covers x 0.7-1, both within y 0.4-0.6. Top starts at y 0.6
        // and bottom ends at y 0.4.
        var yMin = _mask.anchorMin.y;
        var xMax = _mask.anchorMax.x;
        var xMin = _mask.anchorMin.x;
        var yMax = _mask.anchorMax.y;

        // Only the top's lower edge and the bottom's upper edge are set; their other anchors keep
        // their serialized values.
        _top.anchorMin = new Vector2(0, yMax);

        _left.anchorMin = new Vector2(0, yMin);
        _left.anchorMax = new Vector2(xMin, yMax);
        _left.offsetMax = Vector2.zero;
        _left.offsetMin = Vector2.zero;

        _right.anchorMin = new Vector2(xMax, yMin);
        _right.anchorMax = new Vector2(1, yMax);
        _right.offsetMin = Vector2.zero;
        _right.offsetMax = Vector2.zero;
        _right.anchoredPosition = Vector2.zero;
        
        _bottom.anchorMax = new Vector2(1, yMin);
    }

    public void SetEnable(bool enable)
    {
        _canvasGroup.alpha = enable ? 1 : 0;
        _canvasGroup.interactable = enable;
        _canvasGroup.blocksRaycasts = enable;

        if(enable)
        {
            _initEvent?.Invoke();
        }
    }
}
