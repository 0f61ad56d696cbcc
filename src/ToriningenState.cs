/// <summary>
/// States of Toriningen; Invalid is zero, the default of an unset field.
/// </summary>
public enum ToriningenState
{
    Invalid,
    Idle,
    Walk,
    Run,
    Scream,
    Looking,
    Rotating
}
