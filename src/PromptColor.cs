/// <summary>
/// Two prompt colours; ColorA is zero, the default of an unset field.
/// </summary>
public enum PromptColor
{
    ColorA,
    ColorB
}
