/*
 * Turns an Image that blocks input on or off. Enabling is immediate, while SetActive(false) waits
 * 0.2 seconds in a coroutine before disabling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Blocker : MonoBehaviour
{
    [SerializeField]
    private Image _blocker;

    public void SetActiveImmediately(bool active)
    {
        // Cancels any pending delayed close, so a quick reopen is not undone by it.
        StopAllCoroutines();

        if (_blocker != null)
            SetActiveBlocker(active);
    }

    public void SetActive(bool active)
    {
        StopAllCoroutines();

        if (_blocker == null)
            return;

        if (active)
        {
            SetActiveBlocker(active);
        }
        else
        {
            StartCoroutine(WaitCloseBlocker());
        }
    }

    private IEnumerator WaitCloseBlocker()
    {
        yield return new WaitForSeconds(0.2f);
        SetActiveBlocker(false);
    }

    private void SetActiveBlocker(bool active)
    {
        _blocker.enabled = active;
        _blocker.raycastTarget = active;
    }
}
