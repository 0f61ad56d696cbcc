namespace Yumenikki_MiniGame
{
    /// <summary>
    /// The enemy kinds that minigame_EnemyFactory pools and spawns.
    /// </summary>
    public enum EnemyType
    {
        Mochi_Big,
        Mochi_Middle,
        Mochi_Small,
        Mandarine,
        SmallMandarine
    }
}
