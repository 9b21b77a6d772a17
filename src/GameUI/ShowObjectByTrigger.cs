/*
 * Makes a canvas group fully visible and able to take clicks and raycasts when its trigger method
 * is called.
 */
using UnityEngine;

namespace GameUI
{
    public class ShowObjectByTrigger : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup;

        public void OnTriggered()
        {
            canvasGroup.alpha = 1f;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
    }
}
