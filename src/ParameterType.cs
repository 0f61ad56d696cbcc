/// <summary>
/// Parameter kinds Bool, Int, Float and Trigger; Invalid is the zero default.
/// </summary>
public enum ParameterType
{
    Invalid,
    Bool,
    Int,
    Float,
    Trigger
}
