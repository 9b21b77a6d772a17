using UnityEngine;
using UnityEngine.Events;

namespace GameUI
{
    /// <summary>
    /// A world object that a TaskIcon follows on screen and reports pointer events to.
    /// </summary>
    public interface IIconSetter
    {
        Vector3 GetIconPosition();
        string GetName();
        Sprite GetSprite();
        int GetId();
        void SetActions(UnityAction<bool> activeIcon, UnityAction<bool> finishIcon);
        void OnEnterOver();
        void OnExitOver();
        void OnIconClick();
    }
}
