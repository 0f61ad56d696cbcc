namespace Yumenikki_MiniGame
{
    /// <summary>
    /// The title menu entries. The value indexes minigame_MenuHandler.selectorStations, and Quit
    /// must stay last because the selector wraps on it.
    /// </summary>
    public enum MenuEntry
    {
        Start = 0,
        Instructions = 1,
        Quit = 2
    }
}
