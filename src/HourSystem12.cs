/// <summary>
/// AM or PM of a twelve-hour clock; Invalid is the zero default.
/// </summary>
public enum HourSystem12
{
    Invalid,
    AM,
    PM
}
