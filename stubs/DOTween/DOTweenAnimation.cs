// Stand-in for DOTween Pro's animation component: when it starts it makes a paused fade of its
// object's CanvasGroup, or else of its SpriteRenderers, to endValue, which it then plays, reverses,
// rewinds, pauses and rebuilds. Not the vendor's code; written from what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1;
        public float endValue;
        private List<Tween> _tweens;

        private void Start() => Create();

        private void Create()
        {
            if (_tweens != null)
                return;
            _tweens = new List<Tween>();
            var group = GetComponent<CanvasGroup>();
            if (group != null)
                _tweens.Add(Tweener.Float(group, duration, () => group.alpha, a => group.alpha = a, endValue));
            else
                foreach (var r in GetComponentsInChildren<SpriteRenderer>(true))
                    _tweens.Add(Tweener.Float(r, duration, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), endValue));
            foreach (var t in _tweens)
            {
                t.autoKill = false;
                t.playing = false;
            }
        }

        public List<Tween> GetTweens()
        {
            Create();
            return _tweens;
        }

        public void DOPlay() => GetTweens().ForEach(t => t.Play());

        public void DOPlayForward() => GetTweens().ForEach(t => t.Play(false));

        public void DOPlayBackwards() => GetTweens().ForEach(t => t.Play(true));

        public void DORewind() => GetTweens().ForEach(t => t.Rewind());

        public void DOPause() => GetTweens().ForEach(t => t.Pause());

        /// <summary>Drops the tweens built so far and builds them again from the fields, playing.</summary>
        public void RecreateTweenAndPlay()
        {
            _tweens?.ForEach(t =>
            {
                t.Pause();
                t.killed = true;
            });
            _tweens = null;
            DOPlay();
        }
    }
}
