/// <summary>
/// Three values, with Eman as 0 and so the default.
/// </summary>
public enum Character
{
    Eman,
    Oman,
    Toriningen
}
