/*
 * Whether to play an animation or change a parameter; Invalid is zero.
 */
namespace TriggerSystem
{
    public enum AnimationClassType
    {
        Invalid,
        PlayAnimation,
        ChangeParameter
    }
}
