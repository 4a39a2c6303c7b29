// Stand-in for DOTween (DG.Tweening): linear tweens of position, scale, rotation and colour, run from
// a hidden behaviour's Update; sequences play their tweens one after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal float duration, delay, elapsed;
        internal Action begin;
        internal Action<float> apply;
        TweenCallback complete;
        bool begun;
        internal bool killed;

        internal Tween(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        public Tween OnComplete(TweenCallback action) { complete = action; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public void Kill() { killed = true; }

        /// <summary>Moves the tween on by dt; true once it is finished or killed.</summary>
        internal virtual bool Advance(float dt)
        {
            if (killed) return true;
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!begun) { begun = true; begin?.Invoke(); }
            // Progress is linear here, whereas DOTween's default ease is OutQuad, which moves
            // faster at the start.
            float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / duration);
            apply?.Invoke(t);
            if (t < 1f) return false;
            complete?.Invoke();
            return true;
        }
    }

    public class Sequence : Tween
    {
        readonly Queue<Tween> tweens = new Queue<Tween>();

        internal Sequence() : base(0f, null, null) { }

        public Sequence Append(Tween tween)
        {
            TweenRunner.Remove(tween);
            tweens.Enqueue(tween);
            return this;
        }

        internal override bool Advance(float dt)
        {
            if (killed) return true;
            // Leftover time is not passed on, so each appended tween starts a frame after the
            // previous one ends; DOTween plays them back to back on one timeline.
            if (tweens.Count > 0 && tweens.Peek().Advance(dt)) tweens.Dequeue();
            return tweens.Count == 0 && base.Advance(0f);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored; DOTween rounds the values to whole numbers when it is true.
            Vector3 from = default;
            return new Tween(duration, () => from = target.position, t => target.position = Vector3.Lerp(from, endValue, t));
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tween(duration, () => from = target.localScale, t => target.localScale = Vector3.Lerp(from, endValue, t));
        }

        /// <summary>WorldAxisAdd: each step adds its share of the rotation about the world axes.</summary>
        public static Tween DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored, and the turn is always about world axes whatever mode is passed.
            float done = 0f;
            return new Tween(duration, null, t =>
            {
                target.rotation = Quaternion.Euler(byValue * (t - done)) * target.rotation;
                done = t;
            });
        }

        public static Tween DOColor(this Material target, Color endValue, float duration)
        {
            Color from = default;
            return new Tween(duration, () => from = target.color, t => target.color = Color.Lerp(from, endValue, t));
        }
    }

    /// <summary>The hidden behaviour whose Update runs every tween.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        static TweenRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave }.AddComponent<TweenRunner>();
                }
                return instance;
            }
        }

        internal static void Add(Tween tween) => Instance.tweens.Add(tween);
        internal static void Remove(Tween tween) => Instance.tweens.Remove(tween);

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Advance(Time.deltaTime)) tweens.Remove(tween);
            }
        }
    }
}
