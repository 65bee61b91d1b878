// Stand-in for DOTween (DG.Tweening): a small working tween engine with the members that the game's
// scripts call. Tweens advance each frame on scaled time, driven by a hidden updater object kept across
// scene loads; they take their start value when their delay has passed and follow the standard curves
// of the eases used. A nested tween's delay counts inside a sequence.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        OutExpo,
        OutBack,
        OutElastic,
        InBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal float Delay;
        internal float CycleDuration;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal TweenCallback Completed;
        internal bool Nested;
        private bool _killed;
        private bool _begun;
        private bool _done;
        private float _position;

        public bool IsActive()
        {
            return !_killed;
        }

        public void Kill(bool complete = false)
        {
            if (complete)
                Complete();
            _killed = true;
        }

        public void Complete()
        {
            if (!_killed && Loops >= 0)
                Goto(Delay + Duration());
        }

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops)
                return CycleDuration;
            return Loops < 0 ? float.PositiveInfinity : CycleDuration * Loops;
        }

        internal void Advance(float deltaTime)
        {
            Goto(_position + deltaTime);
        }

        /// <summary>Sets the tween to a time since it was created, its delay included.</summary>
        internal void Goto(float position)
        {
            if (_killed)
                return;
            _position = position;
            float elapsed = position - Delay;
            if (elapsed < 0)
                return;
            if (!_begun)
            {
                _begun = true;
                Begin();
            }
            bool finished = Loops >= 0 && elapsed >= CycleDuration * Loops;
            int loop = finished ? Loops - 1 : CycleDuration > 0 ? (int)(elapsed / CycleDuration) : 0;
            float fraction = finished || CycleDuration <= 0 ? 1 : (elapsed - loop * CycleDuration) / CycleDuration;
            Apply(LoopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - fraction : fraction);
            if (finished && !_done)
            {
                _done = true;
                _killed = !Nested;
                Completed?.Invoke();
            }
        }

        protected abstract void Begin();

        protected abstract void Apply(float fraction);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2 - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1;
                    return u * u * ((s + 1) * u + s) + 1;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1)
                        return t <= 0 ? 0 : 1;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
                case Ease.InBounce:
                    return 1 - OutBounce(1 - t);
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1 / 2.75f)
                return 7.5625f * t * t;
            if (t < 2 / 2.75f)
                return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f)
                return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action _begin;
        private readonly Action<float> _apply;

        internal Tweener(Action begin, Action<float> apply, float duration)
        {
            _begin = begin;
            _apply = apply;
            CycleDuration = duration;
        }

        protected override void Begin()
        {
            _begin();
        }

        protected override void Apply(float fraction)
        {
            _apply(Evaluate(Ease, fraction));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _children = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            Ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            return Insert(CycleDuration, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.Nested = true;
            DOTween.Tweens.Remove(tween);
            _children.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            CycleDuration = Math.Max(CycleDuration, atPosition + tween.Delay + tween.Duration());
            return this;
        }

        protected override void Begin()
        {
        }

        /// <summary>
        /// The sequence's own ease is never applied, because its children get the raw linear
        /// fraction; in DOTween, a Sequence's SetEase reshapes its whole timeline.
        /// </summary>
        protected override void Apply(float fraction)
        {
            foreach (KeyValuePair<float, Tween> child in _children)
                child.Value.Goto(fraction * CycleDuration - child.Key);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        private static TweenUpdater _updater;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(new Tweener(() => start = getter(), t => setter(start + (endValue - start) * t), duration));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return Add(new Tweener(() => start = getter(), t => setter(Vector3.LerpUnclamped(start, endValue, t)), duration));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = default(Color);
            return Add(new Tweener(() => start = getter(), t => setter(Color.LerpUnclamped(start, endValue, t)), duration));
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            Color start = default(Color);
            return Add(new Tweener(() => start = getter(),
                t => setter(new Color(start.r, start.g, start.b, start.a + (endValue - start.a) * t)), duration));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        private static T Add<T>(T tween) where T : Tween
        {
            if (_updater == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _updater = go.AddComponent<TweenUpdater>();
            }
            Tweens.Add(tween);
            return tween;
        }

        private class TweenUpdater : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween tween in Tweens.ToList())
                    tween.Advance(Time.deltaTime);
                Tweens.RemoveAll(t => !t.IsActive());
            }

            private void OnDestroy()
            {
                Tweens.Clear();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.Loops = loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, value => target.localScale = value, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale.y,
                value => target.localScale = new Vector3(target.localScale.x, value, target.localScale.z), endValue, duration);
        }

        /// <summary>
        /// The snapping argument is ignored, so values are never rounded to whole numbers, as
        /// DOTween rounds them when it is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.x,
                value => target.position = new Vector3(value, target.position.y, target.position.z), endValue, duration);
        }
    }
}
