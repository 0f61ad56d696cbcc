/// <summary>
/// Door state; Invalid is the zero default, apart from Open and Close.
/// </summary>
public enum DoorState
{
    Invalid,
    Open,
    Close
}
