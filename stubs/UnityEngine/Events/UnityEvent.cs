// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T...>, UnityAction): runtime listeners only; a scene-less game has no persistent ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode
    {
        EventDefined,
        Void,
        Object,
        Int,
        Float,
        String,
        Bool
    }

    public enum UnityEventCallState
    {
        Off,
        EditorAndRuntime,
        RuntimeOnly
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added at run time, in the order they were added (a delegate may appear more than once).
        // Not serialized: a copy made by Instantiate starts without them, as in Unity.
        [NonSerialized]
        private List<Delegate> listeners;

        internal List<Delegate> runtimeListeners
        {
            get
            {
                if (listeners == null)
                {
                    listeners = new List<Delegate>();
                }
                return listeners;
            }
        }

        public int GetPersistentEventCount()
        {
            return 0;
        }

        public string GetPersistentMethodName(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "No persistent listeners without a scene.");
        }

        public Object GetPersistentTarget(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "No persistent listeners without a scene.");
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "No persistent listeners without a scene.");
        }

        public void RemoveAllListeners()
        {
            runtimeListeners.Clear();
        }

        internal void AddDelegate(Delegate call)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            runtimeListeners.Add(call);
        }

        internal void RemoveDelegate(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            // Unity removes every registration of the same target+method.
            runtimeListeners.RemoveAll(d => d.Method == call.Method && Equals(d.Target, call.Target));
        }

        internal Delegate[] Snapshot()
        {
            return runtimeListeners.ToArray();
        }

        internal int ListenerCount
        {
            get { return runtimeListeners.Count; }
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
            }
        }
    }
}
