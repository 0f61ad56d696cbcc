// Part of the engine stand-in's message loop (UnityEngine): runs coroutines and resumes them at the right point of the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        internal static FramePhase s_Phase = FramePhase.Outside;
        internal static int s_FixedStepCount;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.m_Wait = CoroutineWait.None;
            while (!co.m_Finished)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Finished)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                if (SetWait(co, top.Current))
                {
                    return;
                }
            }
        }

        // Answers true when the coroutine must wait; false to continue at once.
        static bool SetWait(Coroutine co, object yielded)
        {
            co.m_WaitFrame = Time.frameCount;
            if (yielded == null)
            {
                co.m_Wait = CoroutineWait.NextFrame;
                return true;
            }
            WaitForSeconds ws = yielded as WaitForSeconds;
            if (ws != null)
            {
                co.m_Wait = CoroutineWait.Seconds;
                co.m_WaitUntilTime = Time.time + ws.m_Seconds;
                return true;
            }
            if (yielded is WaitForEndOfFrame)
            {
                co.m_Wait = CoroutineWait.EndOfFrame;
                co.m_EndOfThisFrame = s_Phase != FramePhase.Outside && s_Phase < FramePhase.EndOfFrame;
                return true;
            }
            if (yielded is WaitForFixedUpdate)
            {
                co.m_Wait = CoroutineWait.FixedUpdate;
                co.m_WaitFixedStep = s_FixedStepCount;
                return true;
            }
            Coroutine other = yielded as Coroutine;
            if (other != null)
            {
                if (other.m_Finished)
                {
                    return false;
                }
                if (other.m_Waiters == null)
                {
                    other.m_Waiters = new List<Coroutine>();
                }
                other.m_Waiters.Add(co);
                co.m_Wait = CoroutineWait.Coroutine;
                co.m_WaitCoroutine = other;
                return true;
            }
            AsyncOperation op = yielded as AsyncOperation;
            if (op != null)
            {
                co.m_Wait = CoroutineWait.Operation;
                co.m_WaitOperation = op;
                return true;
            }
            IEnumerator nested = yielded as IEnumerator;
            if (nested != null)
            {
                co.m_Stack.Push(nested);
                return false;
            }
            co.m_Wait = CoroutineWait.NextFrame;
            return true;
        }

        static void Finish(Coroutine co)
        {
            if (co.m_Finished)
            {
                return;
            }
            co.m_Finished = true;
            s_Running.Remove(co);
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters == null)
            {
                return;
            }
            foreach (Coroutine w in waiters)
            {
                if (!w.m_Finished && w.m_Wait == CoroutineWait.Coroutine && w.m_WaitCoroutine == co)
                {
                    w.m_WaitCoroutine = null;
                    Advance(w);
                }
            }
        }

        static void Kill(Coroutine co)
        {
            co.m_Finished = true;
            s_Running.Remove(co);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Finished)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed)
                {
                    Kill(co);
                    continue;
                }
                if (ready(co))
                {
                    Advance(co);
                }
            }
        }

        internal static void ResumeAfterUpdate()
        {
            int frame = Time.frameCount;
            float time = Time.time;
            Resume(co =>
            {
                switch (co.m_Wait)
                {
                    case CoroutineWait.NextFrame:
                        return frame > co.m_WaitFrame;
                    case CoroutineWait.Seconds:
                        return frame > co.m_WaitFrame && time >= co.m_WaitUntilTime - 1e-5f;
                    case CoroutineWait.Operation:
                        return co.m_WaitOperation.isDone && frame > co.m_WaitFrame;
                    default:
                        return false;
                }
            });
        }

        internal static void ResumeEndOfFrame()
        {
            int frame = Time.frameCount;
            Resume(co => co.m_Wait == CoroutineWait.EndOfFrame && (co.m_EndOfThisFrame || frame > co.m_WaitFrame));
        }

        internal static void ResumeAfterFixedStep()
        {
            int step = s_FixedStepCount;
            Resume(co => co.m_Wait == CoroutineWait.FixedUpdate && step > co.m_WaitFixedStep);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Owner == owner && co.m_Routine == routine)
                {
                    Kill(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            // The owner is ignored, so any running coroutine is stopped; Unity stops it only when
            // called on the MonoBehaviour that started it.
            if (routine != null)
            {
                Kill(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Owner == owner && co.m_MethodName == methodName)
                {
                    Kill(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if ((object)co.m_Owner == owner)
                {
                    Kill(co);
                }
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine co in s_Running)
            {
                co.m_Finished = true;
            }
            s_Running.Clear();
            s_Phase = FramePhase.Outside;
            s_FixedStepCount = 0;
        }
    }

    internal static class InvokeScheduler
    {
        sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
            public bool Cancelled;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (!EngineMessages.HasMethod(owner.GetType(), method))
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, delay), Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
            {
                if ((object)e.Owner == owner && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Run()
        {
            float now = Time.time;
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Cancelled)
                {
                    continue;
                }
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (now + 1e-5f < e.Due)
                {
                    continue;
                }
                if (e.Rate > 0f)
                {
                    e.Due += e.Rate;
                }
                else
                {
                    e.Cancelled = true;
                }
                object ignored;
                EngineMessages.TryCall(e.Owner, e.Method, null, false, out ignored, true);
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Reset()
        {
            s_Entries.Clear();
        }
    }
}
