/// <summary>
/// Invalid is 0, so an unset BlockType field reads Invalid.
/// </summary>
public enum BlockType
{
    Invalid,
    Inputs,
    Movement
}
