/// <summary>
/// Invalid is 0, so an unset BalloonState field reads Invalid.
/// </summary>
public enum BalloonState
{
    Invalid,
    Waiting,
    GoingUp,
    Flying,
    GoingDown,
    FlyingAway
}
