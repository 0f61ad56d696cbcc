/// <summary>
/// Axis to rotate about, X, Y or Z; Invalid is zero.
/// </summary>
public enum RotationAxis
{
    Invalid,
    X,
    Y,
    Z
}
