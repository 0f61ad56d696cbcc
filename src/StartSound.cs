/// <summary>
/// Which sound starts, A or B; Invalid is the zero default.
/// </summary>
public enum StartSound
{
    Invalid,
    Sound_A,
    Sound_B
}
