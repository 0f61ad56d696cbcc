namespace Yumenikki_MiniGame
{
    /// <summary>
    /// The events that may start a bonus (minigame_GameLogic.activateBonusWhen).
    /// </summary>
    public enum BonusTrigger
    {
        CatchNasu5,
        CatchGoldenNasu,
        KilledEnemies_10
    }
}
