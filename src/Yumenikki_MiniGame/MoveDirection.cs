namespace Yumenikki_MiniGame
{
    /// <summary>
    /// Horizontal direction of the player, enemies, the bird and the clouds; Invalid means standing
    /// still or not chosen yet.
    /// </summary>
    public enum MoveDirection
    {
        Invalid,
        Left,
        Right
    }
}
