/// <summary>
/// Named directions; Invalid is zero, so an unset Direction field reads Invalid.
/// </summary>
public enum Direction
{
    Invalid,
    Left,
    Right,
    Up,
    Down,
    East,
    West,
    FrontFarlInPortal,
    BackFarInPortal
}
