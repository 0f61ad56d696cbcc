/// <summary>
/// Enemy animations; Idle is zero, so an unset field means Idle.
/// </summary>
public enum EnemyAnimation
{
    Idle,
    Run,
    Stab
}
