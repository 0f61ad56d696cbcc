/// <summary>
/// Maps Value onto StringValue; setting a non-string object throws, while null passes through as a
/// null string.
/// </summary>
public abstract class Strings : BaseType
{
    public override object Value
    {
        get
        {
            return StringValue;
        }
        set
        {
            StringValue = (string)value;
        }
    }

    public abstract string StringValue { get; set; }

}
