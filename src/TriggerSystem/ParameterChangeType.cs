/*
 * How a parameter changes: increase, decrease or not; Invalid is zero.
 */
namespace TriggerSystem
{
    public enum ParameterChangeType
    {
        Invalid,
        Increase,
        Decrease,
        NoChange
    }
}
