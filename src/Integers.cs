/// <summary>
/// Maps Value onto IntValue; setting a boxed value that is not an int, such as a long, throws an
/// InvalidCastException.
/// </summary>
public abstract class Integers : BaseType
{
    public override object Value
    {
        get
        {
            return IntValue;
        }
        set
        {
            IntValue = (int)value;
        }

    }

    public abstract int IntValue { get; set; }

}
