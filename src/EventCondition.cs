/// <summary>
/// Conditions for an event; Invalid, the zero default, names none of them.
/// </summary>
public enum EventCondition
{
    Invalid,
    Awake,
    Start,
    OnEnable,
    OnTriggerEnter,
    OnTriggerExit,
    OnCollisionEnter,
    OnCollisionExit,
    PlayerInput,
    OnCall
}
