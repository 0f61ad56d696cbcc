/// <summary>
/// Floating, Boolean, Integer and Trigger take the values 0 to 3 in order.
/// </summary>
public enum AnimatorParameters
{
    Floating,
    Boolean,
    Integer,
    Trigger
}
