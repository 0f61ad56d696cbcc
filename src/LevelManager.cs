/*
 * Abstract contract for a scene's level logic: player death state and handling, puzzle completion
 * tracking, a referenced object and saving the player position. KillZone calls PlayerDied through
 * it.
 */
using UnityEngine;

public abstract class LevelManager : MonoBehaviour {
    public abstract bool PlayerDead { get; set; }
    public abstract GameObject ReferencedObj { get; set; }
    public abstract void PlayerDied(bool water, bool useManagerDead);
    public abstract void PuzzleSolved(DockPuzzles puzzle);
    public abstract bool IsPuzzleSolved(DockPuzzles puzzle);
    public abstract void SetObjReference(GameObject obj);
    public abstract void SavePlayerPosition(bool offset);
}
