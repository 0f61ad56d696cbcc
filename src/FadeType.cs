/// <summary>
/// Fade kinds; Invalid is zero, so an unset field selects none.
/// </summary>
public enum FadeType
{
    Invalid,
    FadeTo,
    InOut,
    OutIn,
    FadeBetweenImages
}
