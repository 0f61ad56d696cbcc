namespace Yumenikki_MiniGame
{
    /// <summary>
    /// What an active bonus does.
    /// </summary>
    public enum BonusType
    {
        FasterRun,
        FasterShoot,
        Invincibility,
        Points
    }
}
