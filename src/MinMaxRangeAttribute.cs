/*
 * Attribute that records a minimum and maximum, fixed at construction, such as 0 and 2 on pitch.
 */
using System;
using UnityEngine;

public class MinMaxRangeAttribute : Attribute
{

    public MinMaxRangeAttribute(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public float Min { get; private set; }
    public float Max { get; private set; }
}
