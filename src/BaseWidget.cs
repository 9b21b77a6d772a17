/*
 * Shows and hides a UI object through a CanvasGroup instead of deactivating it, so the object
 * stays active after SetActive. Awake adds a CanvasGroup if none exists, and SetActive forwards
 * the state to an optional Blocker placed just below this widget.
 */
using UnityEngine;

public class BaseWidget : MonoBehaviour
{
    [SerializeField]
    private Blocker _blocker;

    private CanvasGroup _canvasGroup;
    private bool _active;

    protected virtual void Awake()
    {
        CheckConvasGroup();
    }

    private void CheckConvasGroup()
    {
        _canvasGroup = GetComponent<CanvasGroup>();

        if (_canvasGroup == null)
        {
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    public virtual void SetActive(bool active)
    {        
        // An inactive object is switched on first, and SetActive then drives visibility only
        // through the CanvasGroup.
        if(!gameObject.activeSelf)
            gameObject.SetActive(true);

        if (_canvasGroup == null)
            CheckConvasGroup();

        _active = active;
        _canvasGroup.alpha = active ? 1 : 0;
        _canvasGroup.interactable = active;
        _canvasGroup.blocksRaycasts = active;
        _blocker?.SetActive(active);
        _blocker?.transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
    }

    public bool GetActive()
    {
        return _active;
    }
    /// <summary>
    /// Changes only interactivity, so GetActive still reports the last SetActive value.
    /// </summary>
    public virtual void SetInteractable(bool interactable)
    {
        _canvasGroup.interactable = interactable;
    }

    public virtual void SetBlocksRaycasts(bool blocksRaycasts)
    {
        _canvasGroup.blocksRaycasts = blocksRaycasts;
    }
}
