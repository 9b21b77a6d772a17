/*
 * Serializable UnityEvent carrying an AudioModel and a float, so listeners can be wired in the
 * inspector.
 */
using System;
using UnityEngine.Events;
using GameSound;
namespace GameUI
{
    [Serializable]
    public class PlayAnimationEvent : UnityEvent<AudioModel, float> { }
}
