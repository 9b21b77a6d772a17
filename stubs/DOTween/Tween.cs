// Stand-in for DOTween's tweens: each eases a value from where it was when it first played to its
// end value over its duration, advanced by the frame loop. Not the vendor's code; written from
// what the game's scripts call.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        public float timeScale = 1;
        internal float duration;
        internal float position;
        internal bool playing = true;
        internal bool backwards;
        internal bool started;
        internal bool autoKill = true;
        internal bool killed;
        internal AnimationCurve ease;
        internal Object target;

        protected abstract void Startup();
        protected abstract void Apply(float t);

        /// <summary>Back to the start value, paused.</summary>
        public void Rewind(bool includeDelay = true)
        {
            playing = false;
            if (!started)
                return;
            position = 0;
            Apply(Eased());
        }

        internal void Play(bool? backwards = null)
        {
            if (backwards != null)
                this.backwards = backwards.Value;
            playing = true;
            TweenManager.Add(this);
        }

        internal void Pause() => playing = false;

        private float Eased()
        {
            var t = duration > 0 ? position / duration : backwards ? 0 : 1;
            return ease != null ? ease.Evaluate(t) : t;
        }

        /// <summary>Advances a playing tween; at its end it stops, and is dropped when auto-killed.</summary>
        internal void Tick(float dt)
        {
            if (!ReferenceEquals(target, null) && !target)
            {
                killed = true;
                return;
            }
            if (!playing)
                return;
            if (!started)
            {
                started = true;
                Startup();
            }
            position = Mathf.Clamp(position + dt * timeScale * (backwards ? -1 : 1), 0, duration);
            Apply(Eased());
            if (backwards ? position <= 0 : position >= duration)
            {
                playing = false;
                killed = autoKill;
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _apply;

        /// <summary>Startup reads the start value and gives back what writes the value at eased time t.</summary>
        internal Tweener(Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
        }

        internal static Tweener Float(Object target, float duration, Func<float> get, Action<float> set, float endValue) =>
            new Tweener(target, duration, () =>
            {
                var from = get();
                return t => set(from + (endValue - from) * t);
            });

        protected override void Startup() => _apply = _startup();

        protected override void Apply(float t) => _apply(t);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = animCurve;
            return t;
        }
    }
}
