// Replacement for DOTween (DG.Tweening) Tween/Tweener/Sequence: linear tweens advanced by the engine's frame loop; written from the callers in src/.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal int completedLoops;
        internal bool isPlaying = true;
        internal bool isActive = true;
        internal bool isComplete;
        internal bool isNested;
        internal TweenCallback onComplete;

        /// <summary>Total time of one loop.</summary>
        internal virtual float LoopDuration
        {
            get { return duration; }
        }

        /// <summary>Whether the target is a destroyed engine object (which compares equal to null).</summary>
        internal bool TargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (target is UnityEngine.Object)
            {
                return unityTarget == null;
            }
            return false;
        }

        /// <summary>Moves the tween to loop position <paramref name="position"/> (0..LoopDuration).</summary>
        internal abstract void GoTo(float position);

        /// <summary>Puts the tween back to its start (before any time has passed) without firing callbacks.</summary>
        internal abstract void Rewind();

        /// <summary>Advances the tween by <paramref name="deltaTime"/>; returns true when it completed now.</summary>
        internal bool Advance(float deltaTime)
        {
            if (!isActive || isComplete)
            {
                return false;
            }
            elapsed += deltaTime;
            while (true)
            {
                float loopDuration = LoopDuration;
                if (elapsed + 1e-5f < loopDuration)
                {
                    GoTo(elapsed);
                    return false;
                }
                GoTo(loopDuration);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    isComplete = true;
                    isPlaying = false;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    return true;
                }
                // Another loop: restart from the beginning, carrying the time left over.
                elapsed = loopDuration <= 0f ? 0f : Math.Max(0f, elapsed - loopDuration);
                Rewind();
                if (loopDuration <= 0f)
                {
                    // An empty infinite loop would spin forever: one loop per frame.
                    return false;
                }
            }
        }

        internal void KillInternal(bool complete)
        {
            if (!isActive)
            {
                return;
            }
            if (complete && !isComplete)
            {
                GoTo(LoopDuration);
                isComplete = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            isActive = false;
            isPlaying = false;
            DOTween.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tween of one float-like value got and set through delegates, with the start value taken when it starts.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private T startValue;
        private bool started;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
        }

        internal override void GoTo(float position)
        {
            if (TargetDestroyed())
            {
                return;
            }
            if (!started)
            {
                startValue = getter();
                started = true;
            }
            float t = duration <= 0f ? 1f : Math.Min(1f, Math.Max(0f, position / duration));
            setter(lerp(startValue, endValue, t));
        }

        internal override void Rewind()
        {
            isComplete = false;
            if (started && !TargetDestroyed())
            {
                setter(startValue);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> startTimes = new List<float>();
        private int nextChild;
        private float totalDuration;

        internal Sequence()
        {
        }

        internal override float LoopDuration
        {
            get { return totalDuration; }
        }

        internal void AppendInternal(Tween tween)
        {
            if (tween == null || tween.isNested || tween == this)
            {
                return;
            }
            DOTween.Remove(tween);
            tween.isNested = true;
            tween.isPlaying = true;
            tween.isActive = true;
            tween.loops = tween.loops < 0 ? 1 : tween.loops;
            startTimes.Add(totalDuration);
            children.Add(tween);
            totalDuration += tween.LoopDuration * Math.Max(1, tween.loops);
            duration = totalDuration;
        }

        internal override void GoTo(float position)
        {
            // Children run one after another; every child whose span has been passed is completed (with its callback).
            while (nextChild < children.Count)
            {
                Tween child = children[nextChild];
                float start = startTimes[nextChild];
                float childLength = child.LoopDuration * Math.Max(1, child.loops);
                if (position + 1e-5f < start)
                {
                    return;
                }
                float local = position - start;
                if (local + 1e-5f >= childLength)
                {
                    child.elapsed = 0f;
                    child.Advance(childLength);
                    // nextChild goes back only in Rewind, so a GoTo to an earlier time leaves
                    // passed children completed, whereas DOTween's sequences can also be moved
                    // backwards.
                    nextChild++;
                    continue;
                }
                child.elapsed = 0f;
                child.completedLoops = 0;
                child.isComplete = false;
                child.Advance(local);
                return;
            }
        }

        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                children[i].Rewind();
                children[i].elapsed = 0f;
                children[i].completedLoops = 0;
                children[i].isComplete = false;
            }
            nextChild = 0;
        }

        internal void RestartInternal()
        {
            Rewind();
            elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
        }
    }
}
