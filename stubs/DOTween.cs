// Stand-in for DOTween (DG.Tweening): real tweens and sequences run each frame on scaled time.
// A tween starts on the next frame and takes its start value then; one put into a sequence is run
// by the sequence only; killing a sequence kills what it holds, and its callbacks never run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal object id;
        internal TweenCallback onUpdate, onComplete;
        internal bool killed, began, completed, nested;

        internal virtual void Begin() { }
        internal abstract void Apply(float time);

        /// <summary>Moves to the given time since the tween's start, delay included.</summary>
        internal void Goto(float t)
        {
            if (killed || completed) return;
            elapsed = t;
            if (t < delay) return;
            if (!began) { began = true; Begin(); }
            Apply(Math.Min(t - delay, duration));
            if (killed) return;
            if (onUpdate != null) onUpdate();
            if (t - delay >= duration)
            {
                completed = true;
                if (onComplete != null) onComplete();
            }
        }

        internal float Span { get { return delay + duration; } }
        internal virtual void Kill() { killed = true; }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;
        internal Tweener(float duration, Action begin, Action<float> apply) { this.duration = duration; this.begin = begin; this.apply = apply; }
        internal override void Begin() { begin(); }
        internal override void Apply(float time)
        {
            float k = duration <= 0 ? 1f : Mathf.Clamp01(time / duration);
            apply(ease == Ease.Linear ? k : -k * (k - 2));
        }
    }

    public class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        internal readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        int fired;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float at, Tween t)
        {
            if (t == null || t.killed) return;
            t.nested = true;
            items.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.Span);
        }

        internal override void Apply(float time)
        {
            foreach (var item in items.ToList())
            {
                if (killed) return;
                if (time >= item.Key) item.Value.Goto(time >= duration ? item.Value.Span : time - item.Key);
            }
            while (!killed && fired < callbacks.Count && time >= callbacks[fired].Key) callbacks[fired++].Value();
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (var item in items) item.Value.Kill();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(new Tweener(duration, () => start = getter(), k => setter(start + (endValue - start) * k)));
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToList())
                if (!t.killed && !t.completed && !t.nested) t.Goto(t.elapsed + deltaTime);
            tweens.RemoveAll(t => t.killed || t.completed || t.nested);
        }

        internal static void KillAll()
        {
            foreach (var t in tweens) t.Kill();
            tweens.Clear();
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            // Runs on the same scaled time as other tweens here, unlike DOTween's DelayedCall,
            // whose timer by default ignores Time.timeScale.
            return DOTween.Sequence().AppendInterval(delay).AppendCallback(callback);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static void Kill(this Tween t) { if (t != null) t.Kill(); }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.callbacks.Add(new KeyValuePair<float, TweenCallback>(s.duration, callback));
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            var start = Vector3.zero;
            return DOTween.Add(new Tweener(duration, () => start = get(), k => set(start + (end - start) * k)));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(duration, () => t.position, v => { if (t != null) t.position = v; }, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return Vector(duration, () => t.localScale, v => { if (t != null) t.localScale = v; }, Vector3.one * endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(() => t.localPosition.y, y => { if (t != null) t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z); }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup cg, float endValue, float duration)
        {
            return DOTween.To(() => cg.alpha, a => { if (cg != null) cg.alpha = a; }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            return DOTween.To(() => image.fillAmount, a => { if (image != null) image.fillAmount = a; }, endValue, duration);
        }
    }
}
