/// <summary>
/// Invalid is 0, so an unset BlendMode field reads Invalid.
/// </summary>
public enum BlendMode
{
    Invalid,
    Random,
    Continuous
}
