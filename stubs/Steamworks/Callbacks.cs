// Stand-in for Steamworks.NET Callback<T>/CallResult<T> (Steamworks): handlers registered here are run by SteamAPI.RunCallbacks; written from the callers in src/.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>Queues of posted callbacks and finished API calls, drained by SteamAPI.RunCallbacks.</summary>
    internal static class CallbackQueue
    {
        private static readonly List<ICallbackTarget> callbacks = new List<ICallbackTarget>();
        private static readonly List<ICallResultTarget> callResults = new List<ICallResultTarget>();
        private static readonly List<object> posted = new List<object>();
        private static readonly Dictionary<ulong, object> finishedCalls = new Dictionary<ulong, object>();
        private static ulong nextCall = 1;

        static CallbackQueue()
        {
            UnityEngine.EngineHost.Resetting += Clear;
        }

        internal static void Register(ICallbackTarget target)
        {
            if (!callbacks.Contains(target))
            {
                callbacks.Add(target);
            }
        }

        internal static void Unregister(ICallbackTarget target)
        {
            callbacks.Remove(target);
        }

        internal static void Register(ICallResultTarget target)
        {
            if (!callResults.Contains(target))
            {
                callResults.Add(target);
            }
        }

        internal static void Unregister(ICallResultTarget target)
        {
            callResults.Remove(target);
        }

        /// <summary>Queues a callback for every Callback&lt;T&gt; of its type, run on the next RunCallbacks.</summary>
        internal static void Post(object callback)
        {
            posted.Add(callback);
        }

        /// <summary>Starts an API call whose result is handed on the next RunCallbacks to the CallResult set with the handle.</summary>
        internal static SteamAPICall_t Call(object result)
        {
            SteamAPICall_t handle = new SteamAPICall_t(nextCall++);
            finishedCalls[handle.m_SteamAPICall] = result;
            return handle;
        }

        internal static void Run()
        {
            object[] batch = posted.ToArray();
            posted.Clear();
            foreach (object callback in batch)
            {
                if (callback is UserStatsReceived_t)
                {
                    SteamClientState.StatsArrived();
                }
                foreach (ICallbackTarget target in callbacks.ToArray())
                {
                    if (target.CallbackType == callback.GetType() && callbacks.Contains(target))
                    {
                        target.Dispatch(callback);
                    }
                }
            }

            foreach (ICallResultTarget target in callResults.ToArray())
            {
                object result;
                ulong handle = target.PendingCall;
                if (handle != 0 && callResults.Contains(target) && finishedCalls.TryGetValue(handle, out result)
                    && result.GetType() == target.ResultType)
                {
                    finishedCalls.Remove(handle);
                    target.Dispatch(result);
                }
            }
        }

        internal static void Clear()
        {
            callbacks.Clear();
            callResults.Clear();
            posted.Clear();
            finishedCalls.Clear();
            nextCall = 1;
        }

        internal static void ClearPending()
        {
            posted.Clear();
            finishedCalls.Clear();
        }
    }

    internal interface ICallbackTarget
    {
        Type CallbackType { get; }

        void Dispatch(object callback);
    }

    internal interface ICallResultTarget
    {
        Type ResultType { get; }

        ulong PendingCall { get; }

        void Dispatch(object result);
    }

    public sealed class Callback<T> : ICallbackTarget, IDisposable
    {
        public delegate void DispatchDelegate(T param);

        private event DispatchDelegate m_Func;
        private bool registered;

        /// <summary>
        /// bGameServer is ignored and every callback goes into the one queue, whereas
        /// Steamworks.NET uses it to listen to game-server callbacks instead of client ones.
        /// </summary>
        public Callback(DispatchDelegate func, bool bGameServer = false)
        {
            m_Func = func;
            Register(func);
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        public void Register(DispatchDelegate func)
        {
            if (func == null)
            {
                throw new Exception("Callback function must not be null.");
            }
            m_Func = func;
            if (!registered)
            {
                CallbackQueue.Register(this);
                registered = true;
            }
        }

        public void Unregister()
        {
            CallbackQueue.Unregister(this);
            registered = false;
        }

        public void Dispose()
        {
            Unregister();
        }

        Type ICallbackTarget.CallbackType
        {
            get { return typeof(T); }
        }

        void ICallbackTarget.Dispatch(object callback)
        {
            DispatchDelegate func = m_Func;
            if (func != null)
            {
                func((T)callback);
            }
        }
    }

    public sealed class CallResult<T> : ICallResultTarget, IDisposable
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private event APIDispatchDelegate m_Func;
        private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        public CallResult(APIDispatchDelegate func = null)
        {
            m_Func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        /// <summary>Waits for the call <paramref name="hAPICall"/>; a non-null <paramref name="func"/> replaces the handler.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                m_Func = func;
            }
            if (m_Func == null)
            {
                throw new Exception("CallResult function was null, you must either set it in the CallResult Constructor or via Set()");
            }
            m_hAPICall = hAPICall;
            if (hAPICall != SteamAPICall_t.Invalid)
            {
                CallbackQueue.Register(this);
            }
        }

        public void Cancel()
        {
            m_hAPICall = SteamAPICall_t.Invalid;
            CallbackQueue.Unregister(this);
        }

        public void Dispose()
        {
            Cancel();
        }

        Type ICallResultTarget.ResultType
        {
            get { return typeof(T); }
        }

        ulong ICallResultTarget.PendingCall
        {
            get { return m_hAPICall.m_SteamAPICall; }
        }

        void ICallResultTarget.Dispatch(object result)
        {
            m_hAPICall = SteamAPICall_t.Invalid;
            CallbackQueue.Unregister(this);
            APIDispatchDelegate func = m_Func;
            if (func != null)
            {
                // bIOFailure is always false here, whereas Steamworks.NET passes true when the
                // call failed at the I/O level and the result holds no valid data.
                func((T)result, false);
            }
        }
    }
}
