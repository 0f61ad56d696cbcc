/*
 * Holds a spiral's centre and its arms. Arms returns a fresh copy of the list on every read, so
 * adding to or removing from it leaves the stored list unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Spiral
{
    private Vector3 position;
    private List<SpiralArm> spiralArms;

    public Spiral(Vector3 position, List<SpiralArm> spiralArms)
    {
        this.position = position;
        this.spiralArms = spiralArms;
    }

    public Vector3 Position { get { return position; } }
    public List<SpiralArm> Arms { get { return new List<SpiralArm>(spiralArms); } }
}
