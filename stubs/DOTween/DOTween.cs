// Stand-in for DOTween: sequences of intervals and callbacks, image fades and scale tweens that
// change their values over time in the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, elapsed;
        internal Action<float> apply;

        internal void Run()
        {
            // Progress is linear in this stub, unlike DOTween, whose default ease is OutQuad.
            if (duration <= 0f) { apply(1f); return; }
            Engine.AddTicker(() =>
            {
                elapsed += Time.deltaTime;
                float t = Mathf.Clamp01(elapsed / duration);
                apply(t);
                return t < 1f;
            });
        }
    }

    public class Tweener : Tween
    {
        internal Action setFromEnd;

        /// <summary>Runs from the given end value back to the value that the target had.</summary>
        public Tweener From() { setFromEnd(); return this; }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();

        internal Sequence()
        {
            apply = t =>
            {
                float now = t * duration;
                foreach (var c in callbacks.ToArray())
                    if (c.Key <= now + 1e-5f) { callbacks.Remove(c); c.Value(); }
            };
        }

        public Sequence PrependInterval(float interval)
        {
            duration += interval;
            for (int i = 0; i < callbacks.Count; i++)
                callbacks[i] = new KeyValuePair<float, TweenCallback>(callbacks[i].Key + interval, callbacks[i].Value);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add(new KeyValuePair<float, TweenCallback>(duration, callback));
            return this;
        }
    }

    public static class DOTween
    {
        /// <summary>A sequence starts on the next frame, once it has been built.</summary>
        public static Sequence Sequence()
        {
            var s = new Sequence();
            Engine.After(0f, () => s.Run());
            return s;
        }

        /// <summary>
        /// Does nothing in this stub, unlike DOTween, which plays the paused tweens with this
        /// target or id.
        /// </summary>
        public static void Play(object targetOrId) { }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = target.color.a;
            var t = new Tweener { duration = duration };
            t.apply = p => { if (target) target.color = new Color(target.color.r, target.color.g, target.color.b, p >= 1f ? endValue : start + (endValue - start) * p); };
            t.Run();
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = target.localScale, end = Vector3.one * endValue;
            var t = new Tweener { duration = duration };
            t.apply = p => { if (target) target.localScale = Vector3.Lerp(start, end, p); };
            t.setFromEnd = () =>
            {
                Vector3 original = start;
                start = end;
                end = original;
                target.localScale = start;
            };
            t.Run();
            return t;
        }
    }
}
