/// <summary>
/// Which light starts, A or B; Invalid is the zero default.
/// </summary>
public enum StartLight
{
    Invalid,
    Light_A,
    Light_B
}
