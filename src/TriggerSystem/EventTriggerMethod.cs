/*
 * A UnityEvent paired with an executionDelay, serializable for the inspector.
 */
using System;
using UnityEngine.Events;

namespace TriggerSystem
{
    [Serializable]
    public class EventTriggerMethod
    {
        public float executionDelay;
        public UnityEvent triggerEvent;
    }
}
