/// <summary>
/// Two lantern states; OnStateEnter is zero, the default of an unset field.
/// </summary>
public enum Lantern_States
{
    OnStateEnter,
    OnStateExit
}
