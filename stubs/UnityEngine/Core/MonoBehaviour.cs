// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): coroutines and Invoke timers, run by EngineHost.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Hands coroutine starts and stops to CoroutineRunner and Invoke timers to InvokeScheduler,
    /// keyed by this behaviour; a null routine or an uncallable method name logs an error and
    /// returns null.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started because the routine is null");
                return null;
            }
            return CoroutineRunner.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result;
            if (!EngineMessages.TryCall(this, methodName, value, value != null, out result, true))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
            {
                return null;
            }
            return CoroutineRunner.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            CoroutineRunner.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            CoroutineRunner.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            CoroutineRunner.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            InvokeScheduler.Add(this, methodName, time, -1f);
        }

        public void CancelInvoke()
        {
            InvokeScheduler.Cancel(this, null);
        }
    }
}
