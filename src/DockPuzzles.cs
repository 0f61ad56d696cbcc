/// <summary>
/// Three dock puzzles; LiftPuzzle is zero, the default of an unset field.
/// </summary>
public enum DockPuzzles
{
    LiftPuzzle,
    BoxInWater,
    FirstBox
}
