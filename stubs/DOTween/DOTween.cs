// Replacement for DOTween (DG.Tweening) DOTween manager and extension methods: runs the live tweens once per engine frame; written from the callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> activeTweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.FrameTick += Update;
            EngineHost.Resetting += Clear;
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        /// <summary>Kills every live tween whose target is <paramref name="target"/>; returns how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int killed = 0;
            foreach (Tween tween in activeTweens.ToArray())
            {
                // Only the target is compared here; DOTween.Kill also matches a tween's id, which
                // this stub does not keep.
                if (tween.isActive && ReferenceEquals(tween.target, target))
                {
                    tween.KillInternal(complete);
                    killed++;
                }
            }
            return killed;
        }

        internal static void Add(Tween tween)
        {
            activeTweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            activeTweens.Remove(tween);
        }

        private static void Clear()
        {
            foreach (Tween tween in activeTweens)
            {
                tween.isActive = false;
                tween.isPlaying = false;
            }
            activeTweens.Clear();
        }

        private static void Update(float deltaTime)
        {
            // Tweens created while this runs (e.g. in OnComplete) start on the next frame.
            Tween[] snapshot = activeTweens.ToArray();
            foreach (Tween tween in snapshot)
            {
                if (!tween.isActive)
                {
                    continue;
                }
                if (tween.TargetDestroyed())
                {
                    tween.KillInternal(false);
                    continue;
                }
                if (!tween.isPlaying)
                {
                    continue;
                }
                if (tween.Advance(deltaTime))
                {
                    // Auto-kill on completion, as DOTween does by default.
                    tween.isActive = false;
                    Remove(tween);
                }
            }
        }

        internal static Tweener To(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            // The lerp is linear, whereas DOTween eases new tweens with OutQuad by default, so
            // values part-way through a tween differ, though the start and end values agree.
            ValueTweener<float> tween = new ValueTweener<float>(target, getter, setter, (a, b, t) => a + (b - a) * t, endValue, duration);
            Add(tween);
            return tween;
        }
    }

    /// <summary>Shortcuts on engine objects (DOFade, DOLocalMoveX/Y, DOFloat, DOKill).</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = snapping ? (float)Math.Round(x) : x;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? (float)Math.Round(y) : y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.To(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    /// <summary>Settings chained on a tween (SetLoops, OnComplete, Append).</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Number of loops; -1 loops forever. Ignored once the tween is inside a sequence.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.isNested)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.isActive)
            {
                s.AppendInternal(t);
            }
            return s;
        }
    }

    /// <summary>Control calls on a tween (Play, Pause, Restart, Kill, IsPlaying).</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.isActive && !t.isNested)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.isActive && !t.isNested)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            // includeDelay is ignored, since tweens in this stub have no delay.
            if (t == null || !t.isActive || t.isNested)
            {
                return;
            }
            Sequence sequence = t as Sequence;
            if (sequence != null)
            {
                sequence.RestartInternal();
            }
            else
            {
                t.Rewind();
                t.elapsed = 0f;
                t.completedLoops = 0;
                t.isComplete = false;
            }
            t.isPlaying = true;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.isActive && t.isPlaying && !t.isComplete;
        }
    }
}
