/// <summary>
/// Controller input; Invalid is zero and Y the one named button.
/// </summary>
public enum XboxPlayerInput
{
    Invalid,
    Y
}
