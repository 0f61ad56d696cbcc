using UnityEngine;

namespace TriggerSystem
{
    /// <summary>
    /// EventTrigger that lets other scripts read the object that last entered or touched it.
    /// </summary>
    public class EventTriggerSystem : EventTrigger
    {
        public GameObject CurrentTriggerObj
        {
            get { return currentTriggerObj; }
        }
    }
}
