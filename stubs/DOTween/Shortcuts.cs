// Stand-in for DOTween's shortcut methods and its tween manager, which a hidden scene object
// advances every frame. Not the vendor's code; written from what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Start(Tweener t)
        {
            t.Play();
            return t;
        }

        private static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            Start(Tweener.Float(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue));

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Start(Tweener.Float(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue));

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Start(Tweener.Float(target, duration, () => target.volume, v => target.volume = v, endValue));

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, where true rounds the
        /// tweened value to whole numbers.
        /// </summary>
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) =>
            Start(Tweener.Float(target, duration, () => target.value, v => target.value = v, endValue));

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, where true snaps each
        /// coordinate to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Start(new Tweener(target, duration, () =>
            {
                var from = target.localPosition;
                return t => target.localPosition = Vector3.Lerp(from, endValue, t);
            }));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Start(new Tweener(target, duration, () =>
            {
                var from = target.localRotation;
                var to = Quaternion.Euler(endValue);
                return t => target.localRotation = Quaternion.Lerp(from, to, t);
            }));
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();
        private static DOTweenComponent s_driver;

        internal static void Add(Tween tween)
        {
            if (!s_driver)
            {
                s_tweens.Clear();
                s_driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            if (!s_tweens.Contains(tween))
                s_tweens.Add(tween);
        }

        internal static void Update(float dt)
        {
            foreach (var t in s_tweens.ToArray())
                t.Tick(dt);
            s_tweens.RemoveAll(t => t.killed);
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => TweenManager.Update(Time.deltaTime);
    }
}
