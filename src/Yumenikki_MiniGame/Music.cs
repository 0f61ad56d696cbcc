namespace Yumenikki_MiniGame
{
    /// <summary>
    /// Music tracks played through minigame_SoundHandler.PlayMusic.
    /// </summary>
    public enum Music
    {
        MenuIntro,
        MenuLoop,
        GameIntro,
        GameLoop,
        GameOver
    }
}
