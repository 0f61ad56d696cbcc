/*
 * Component that is registered with its GameEvent only while enabled, and runs Response each time
 * that event is raised.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEventListener : MonoBehaviour
{
    public GameEvent Event;
    public UnityEvent Response;

    void OnEnable()
    {
        Event.ResgisterListener(this);
    }

    void OnDisable()
    {
        Event.UnresgisterListener(this);
    }

    public void OnEventRaised()
    {
        Response.Invoke();
    }
}
