/*
 * Start colour choice, original or target; Invalid is the zero default.
 */
namespace FadeLibrary
{
    public enum StartColor
    {
        Invalid,
        OriginalColor,
        TargetColor
    }
}
