using UnityEngine;
using Xunit;

/// <summary>Gaps and slips found by following the jobs (helper g2).</summary>
public class GapTests2 : EngineTest
{
    [Fact]
    public void AFullRightLiftMovesTheSharedWeightFromWhereItStands()
    {
        PuzzleHandler puzzle = new GameObject("LiftPuzzle").AddComponent<PuzzleHandler>();
        puzzle.puzzleAnimator = puzzle.gameObject.AddComponent<Animator>();
        puzzle.puzzleBox = new GameObject("PuzzleBox").transform;
        puzzle.rightLift = new GameObject("LiftRight").AddComponent<Lift>();
        puzzle.rightLift.box = puzzle.rightLift.player = true;
        puzzle.puzzleAnimator.SetFloat("WeightLeft", 1f);
        Frames(1);

        // What Lift calls when the right side holds the box and the player.
        puzzle.StartAdjustingLifts(Side.right, 0f);
        Seconds(2.5f);
        Assert.Equal(0f, puzzle.LiftWeight);
        Assert.False(puzzle.moving);
    }
}
