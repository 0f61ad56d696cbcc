/*
 * Holds one spiral arm's ordered Vector3 positions with its arm index and returns them as new
 * lists, forward, reversed, or starting at an offset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpiralArm
{
    private int armIndex;
    private List<Vector3> positions;

    public SpiralArm(int armIndex, List<Vector3> positions)
    {
        this.armIndex = armIndex;
        // The caller's list is kept as given, not copied, so later changes the caller makes to it
        // show up here.
        this.positions = positions;
    }

    public int ArmIndex
    {
        get { return armIndex; }
    }

    public List<Vector3> Positions
    {
        get { return new List<Vector3>(positions); }
    }

    public List<Vector3> GetPositionsFrom(int index)
    {
        List<Vector3> positions=new List<Vector3>();

        if (index < this.positions.Count)
        {
            for (int i = index; i < this.positions.Count; i++)
            {
                positions.Add(this.positions[i]);
            }
        }

        return positions;
    }

    public List<Vector3> GetPositionsReversedFrom(int index)
    {
        List<Vector3> positions = new List<Vector3>();

        if (index < this.positions.Count)
        {
            // Counts index from the end: with five positions and index 1, i starts at 3 and the
            // result holds elements 3, 2, 1, 0.
            for (int i = this.positions.Count - 1 - index; i >= 0; i--)
            {
                positions.Add(this.positions[i]);
            }
        }

        return positions;
    }

    public List<Vector3> GetPositionsReversed()
    {
        List<Vector3> positions = new List<Vector3>();
        
        for (int i = this.positions.Count-1; i >= 0 ; i--)
        {
            positions.Add(this.positions[i]);
        }

        return positions;
    }

}
