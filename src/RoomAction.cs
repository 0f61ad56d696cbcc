/// <summary>
/// Actions a room can offer; Invalid is the zero default.
/// </summary>
public enum RoomAction
{
    Invalid,
    Famicon,
    Nexus,
    Save,
    Sleep,
    SleepOnsenSan,
    SleepViolent,
    SleepViolentIdle
}
