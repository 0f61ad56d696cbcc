namespace Yumenikki_MiniGame
{
    /// <summary>
    /// The player's animation; its int value is written to the Animator int "PlayerAnimation".
    /// </summary>
    public enum PlayerAnimState
    {
        Invalid,
        Idle,
        Walk,
        Shoot
    }
}
