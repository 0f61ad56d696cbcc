/// <summary>
/// Controller input; Invalid is zero and Triangle the one named button.
/// </summary>
public enum PS4PlayerInput
{
    Invalid,
    Triangle
}
