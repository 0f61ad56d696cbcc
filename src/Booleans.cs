/// <summary>
/// Maps the untyped Value onto BoolValue; setting a non-bool object throws an InvalidCastException.
/// </summary>
public abstract class Booleans : BaseType
{
    public override object Value
    {
        get
        {
            return BoolValue;
        }
        set
        {
            BoolValue = (bool)value;
        }
    }

    public abstract bool BoolValue { get; set; }

}
