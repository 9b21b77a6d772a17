/*
 * Declares two serializable UnityEvent<bool> types, so inspector-wired events can pass one flag.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Random = UnityEngine.Random;

namespace GameUI
{
    [Serializable]
    public class EnableStartButtonEvent : UnityEvent<bool>
    {
    }

    [Serializable]
    public class SetInteractableTaskWidgetsEvent : UnityEvent<bool>
    {
    }
}
