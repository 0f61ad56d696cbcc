/// <summary>
/// Maps Value onto FloatValue; the setter unboxes, so a boxed int such as 1 throws rather than
/// converting.
/// </summary>
public abstract class Floats : BaseType
{

    public override object Value
    {
        get
        {
            return FloatValue;
        }
        set
        {
            FloatValue = (float)value;
        }
    }

    public abstract float FloatValue { get; set; }

}
