namespace Yumenikki_MiniGame
{
    /// <summary>
    /// Sound effects played through minigame_SoundHandler.PlaySFX. NasuGold and NasuNormal, which
    /// minigame_GameLogic plays on a catch, are the same sounds as GoldenNasuGet and NasuGet.
    /// </summary>
    public enum SFX
    {
        MenuCancel,
        MenuMove,
        MenuSelect,
        Hurt,
        Die,
        GoldenNasuGet,
        NasuGet,
        NasuHitGround,
        Walk,
        Shoot,
        EagleAppears,
        HitEnemy,
        Bounce,
        NasuGold = GoldenNasuGet,
        NasuNormal = NasuGet
    }
}
