/*
 * Orders Ascending, Descending, Random and Bounce; Invalid is the zero default.
 */
namespace TriggerSystem
{
    public enum Order
    {
        Invalid,
        Ascending,
        Descending,
        Random,
        Bounce
    }
}
