/// <summary>
/// Invalid is 0, so an unset BlendDirection field reads Invalid.
/// </summary>
public enum BlendDirection
{
    Invalid,
    Forward,
    Backwards,
    Endless,
    EndlessReversed,
    ForthAndBack,
    BackAndForth
}
