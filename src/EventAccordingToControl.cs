/*
 * Invokes the event that is configured for the active controller type, once in Awake and again in
 * any frame where InputManager reports a different controller type.
 */
using UnityEngine;

public class EventAccordingToControl : MonoBehaviour {

    public ControlEvent[] platforms;
    private InputManager.ControllerTypes LastControllerType;

    private void Awake()
    {
        ExecuteControlEvent();
    }

    public void ExecuteControlEvent()
    {
        // The first entry whose controller matches wins. LastControllerType is updated only on a
        // match, so while no entry matches, Update repeats this search and the error every frame.
        for (int i = 0; i < platforms.Length; ++i)
        {
            if(platforms[i].Controller == InputManager.CurrentControllerType)
            {
                platforms[i].EventToExecute.Invoke();
                LastControllerType = InputManager.CurrentControllerType;
                return;
            }
        }

        Debug.LogError("No event assigned for current controller type");
    }

    public void Update()
    {
        if(LastControllerType != InputManager.CurrentControllerType)
        {
            ExecuteControlEvent();
        }
    }
}
