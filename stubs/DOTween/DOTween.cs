// Stand-in for DOTween: a small working replacement. Tweens interpolate over the engine stand-in's
// frames (normal ones on Update, fixed ones on the fixed step), ease, call their callbacks and complete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only three of DOTween's ease types exist in this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutBack
    }

    public enum UpdateType
    {
        Normal,
        Fixed
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool killed;
        internal Ease ease = Ease.OutQuad;
        internal UpdateType updateType = UpdateType.Normal;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        internal virtual void Startup() { }
        internal abstract void Apply(float position);

        /// <summary>Moves the tween to a time; true once it has reached its end.</summary>
        internal bool Goto(float position)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = Math.Min(position, duration);
            Apply(elapsed);
            onUpdate?.Invoke();
            if (killed) return true;
            if (elapsed < duration - 1e-5f) return false;
            onComplete?.Invoke();
            return true;
        }

        internal float Eased(float position)
        {
            float t = duration <= 0 ? 1 : Math.Clamp(position / duration, 0, 1);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    return t < 0.5f
                        ? (float)(Math.Pow(2 * t, 2) * ((s + 1) * 2 * t - s)) / 2
                        : (float)(Math.Pow(2 * t - 2, 2) * ((s + 1) * (t * 2 - 2) + s) + 2) / 2;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;
        readonly Action capture;

        internal Tweener(Action capture, Action<float> apply)
        {
            this.capture = capture;
            this.apply = apply;
        }

        internal override void Startup() => capture();
        internal override void Apply(float position) => apply(Eased(position));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            if (tween == null) return this;
            DOTween.tweens.Remove(tween);
            items.Add((duration, tween));
            duration += tween.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        /// <summary>
        /// The sequence's own ease is never applied in this stub; each child plays on the raw
        /// sequence time. DOTween instead eases a whole sequence by the ease set on it.
        /// </summary>
        internal override void Apply(float position)
        {
            foreach (var (start, tween) in items)
            {
                if (position < start - 1e-5f || tween.killed) continue;
                if (tween.started && tween.elapsed >= tween.duration) continue;
                tween.Goto(position - start);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            tweens.Add(tween);
            return tween;
        }

        static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, float duration, Func<T, T, float, T> lerp, T endValue, object target)
        {
            T start = default;
            var tweener = new Tweener(() => start = getter(), t => setter(lerp(start, endValue, t))) { duration = duration };
            return Add(tweener, target);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            To(getter, setter, endValue, duration, null);

        internal static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target) =>
            Make(getter, setter, duration, (a, b, t) => a + (b - a) * t, endValue, target);

        internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target) =>
            Make(getter, setter, duration, Vector3.LerpUnclamped, endValue, target);

        internal static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, object target) =>
            Make(getter, setter, duration, Color.LerpUnclamped, endValue, target);

        public static Sequence Sequence() => Add(new Sequence(), null);

        /// <summary>Kills every tween; with complete, each first jumps to its end and calls its completion.</summary>
        public static void KillAll(bool complete = false)
        {
            foreach (var tween in tweens.ToArray()) tween.Kill(complete);
        }

        internal static void Kill(object target, bool complete)
        {
            foreach (var tween in tweens.Where(t => t.target == target).ToArray()) tween.Kill(complete);
        }

        /// <summary>Advances the tweens of one update type; called by the engine stand-in's frame loop.</summary>
        internal static void Step(UpdateType updateType, float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.killed || tween.updateType != updateType) continue;
                if (tween.target is UnityEngine.Object obj && !obj)
                {
                    tween.Kill();
                    continue;
                }
                if (tween.Goto(tween.elapsed + deltaTime))
                {
                    tween.killed = true;
                    tweens.Remove(tween);
                }
            }
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Fixed tweens run on the fixed step; the stand-in has no time scale to ignore.</summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.updateType = updateType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Play does nothing in this stub: every tween runs from creation and none can be paused.
        /// DOTween's Play resumes a paused tween.
        /// </summary>
        public static void Play(this Tween t)
        {
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete)
            {
                t.Goto(t.duration);
            }
            t.killed = true;
            DOTween.tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>With snapping, the position keeps to whole numbers.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position, v => target.position = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v, endValue, duration, target);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration, target);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration, target);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration, target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration, target);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration, target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration, target);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration, target);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            DOTween.To(() => target.fillAmount, f => target.fillAmount = f, endValue, duration, target);

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            DOTween.To(() => target.GetFloat(property), f => target.SetFloat(property, f), endValue, duration, target);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            DOTween.To(() => target.orthographicSize, f => target.orthographicSize = f, endValue, duration, target);

        /// <summary>Types the text out: the shown part of endValue grows with the tween.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            // This stub always starts from an empty string and reveals endValue from its first
            // character. DOTween instead changes the text's current content into endValue.
            float progress = 0;
            return DOTween.To(() => 0f, p =>
            {
                progress = p;
                target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * Math.Clamp(progress, 0, 1)));
            }, 1f, duration, target).SetEase(Ease.Linear);
        }

        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static void DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
