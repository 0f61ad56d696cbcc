// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T...>, UnityAction): runtime listeners only; a scene-less game has no persistent ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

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

        internal void AddDelegate(Delegate call)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            runtimeListeners.Add(call);
        }

        internal Delegate[] Snapshot()
        {
            return runtimeListeners.ToArray();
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

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
