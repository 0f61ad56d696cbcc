/*
 * Component that raises MyGameEvent and then invokes EventualEvent from one Unity callback, chosen
 * by the name of the MyCallback asset. Each callback compares that name with its own string and
 * acts only on a match, so a given trigger fires from a single callback. RaiseAndInvoke does both
 * with no name check.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEventTrigger : MonoBehaviour
{
    public CallbackType MyCallback;

    public GameEvent MyGameEvent;

    public UnityEvent EventualEvent;

    /// <summary>
    /// When true, trigger and collision callbacks ignore objects whose name differs from
    /// TriggerAgentName; Start, OnEnable and OnDisable are not filtered.
    /// </summary>
    public bool CheckName;
    public string TriggerAgentName = "Player";

    void Start()
    {
        // Example: a CallbackType asset named "OnStart" makes this fire once when the component
        // starts; any other name does nothing here.
        if (MyCallback.name == "OnStart")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }
    }

    void OnEnable()
    {
        if (MyCallback.name == "OnEnable")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (CheckName && other.name != TriggerAgentName)
        {
            return;
        }

        if (MyCallback.name == "OnTriggerEnter")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }

    }

    void OnTriggerExit(Collider other)
    {
        if (CheckName && other.name != TriggerAgentName)
        {
            return;
        }

        if (MyCallback.name == "OnTriggerExit")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (CheckName && collision.gameObject.name != TriggerAgentName)
        {
            return;
        }

        if (MyCallback.name == "OnCollisionEnter")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (CheckName && collision.gameObject.name != TriggerAgentName)
        {
            return;
        }

        if (MyCallback.name == "OnCollisionExit")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }
    }

    void OnDisable()
    {
        if (MyCallback.name == "OnDisable")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }
    }

    void CustomCall()
    {
        if (MyCallback.name == "CustomCall")
        {
            MyGameEvent.Raise();
            EventualEvent.Invoke();
        }
    }

    public void RaiseAndInvoke()
    {
        // This raises before invoking, the same order every callback above uses.
        MyGameEvent.Raise();
        EventualEvent.Invoke();
    }
}
