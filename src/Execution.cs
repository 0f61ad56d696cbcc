/// <summary>
/// Execution points named after Unity callbacks; On_Awake is zero, the default of an unset field.
/// </summary>
public enum Execution
{
    On_Awake,
    On_Start,
    On_Enable,
    On_Disable,
    On_Update,
    On_FixedUpdate,
    On_LateUpdate,
    On_TriggerEnter,
    On_TriggerStay,
    On_TriggerExit,
    On_CollisionEnter,
    On_CollisionStay,
    On_CollisionExit
}
