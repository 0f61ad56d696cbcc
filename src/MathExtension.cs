using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public static class MathExtension
{
    #region Degree To Radian

    /// <summary>
    /// Converts Degrees to Radian.
    /// </summary>
    /// <param name="degrees">Angle in degrees.</param>
    /// <returns>Angle in radian.</returns>
    public static double DegreesToRadian(double degrees)
    {
        // For example, 180 degrees gives pi, about 3.14159.
        return degrees * (Math.PI / 180.0);
    }

    /// <summary>
    /// Converts Degrees to Radian.
    /// </summary>
    /// <param name="degrees">Angle in degrees.</param>
    /// <returns>Angle in radian.</returns>
    public static double DegreesToRadian(float degrees)
    {
        return degrees * (Math.PI / 180.0);
    }

    #endregion

    /// <summary>
    /// Randoms an integer inside of a range an excludes some numbers.
    /// </summary>
    /// <param name="min">Min.</param>
    /// <param name="max">Max.</param>
    /// <param name="exclude">Excude numbers.</param>
    /// <returns>Random, accepted integer.</returns>
    public static int RandomExcluding(int min, int max, List<int> exclude)
    {
        System.Collections.Generic.HashSet<int> exclusion = new System.Collections.Generic.HashSet<int>(exclude);
        // Range takes a start and a count, so max is exclusive: min 5, max 8 yields 5, 6 and 7.
        var range = Enumerable.Range(min, max - min).Where(i => exclude.Contains(i) == false);

        // Seeded from the clock's seconds and milliseconds, so calls in the same millisecond
        // return the same pick.
        System.Random rnd = new System.Random(DateTime.Now.Second + DateTime.Now.Millisecond);

        // Throws if every candidate is excluded, since the range is empty.
        return range.ElementAt(rnd.Next(0, range.Count()));
    }

    /// <summary>
    /// Returns true, if integer in min - max range.
    /// </summary>
    public static bool IsInBetween(int min, int max, int value)
    {
        // Both bounds are inclusive.
        if (value >= min && value <= max)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true, if floating point number in  min - max range
    /// </summary>
    public static bool IsInBetween(float min, float max, float value)
    {
        if (value >= min && value <= max)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets the 2D Vector of a point on a 2D circle
    /// </summary>
    /// <param name="angle">Angle which is our reference</param>
    /// <param name="radius">Distance to the center point</param>
    /// <param name="center">Center position</param>
    /// <returns>Returns the 2D vector, based on the arguments. Convert it to a 3D vector by taking x, 0, y to move your game object in 3D space.</returns>
    public static Vector2 GetPointOnCircle(float angle, float radius, Vector2 center)
    {
        // Angle is in degrees and 0 points along +x: angle 90, radius 2, centre (0,0) gives about
        // (0,2).
        return new Vector2(
            (float)(center.x + (radius * Math.Cos(angle * UnityEngine.Mathf.Deg2Rad))),
            (float)(center.y + (radius * Math.Sin(angle * UnityEngine.Mathf.Deg2Rad))));
    }

    /// <summary>
    /// Rotates a 2D vector by degrees.
    /// </summary>
    /// <param name="v">v.</param>
    /// <param name="degrees">Degrees.</param>
    public static Vector2 RotateVector2Degrees(Vector2 v, double degrees)
    {
        return RotateVector2Radians(v, DegreesToRadian(degrees));
    }

    /// <summary>
    /// Rotates a 2D vector by degrees.
    /// </summary>
    /// <param name="v">v.</param>
    /// <param name="degrees">Degrees.</param>
    public static Vector2 RotateVector2Degrees(Vector2 v, float degrees)
    {
        return RotateVector2Radians(v, DegreesToRadian(degrees));
    }

    /// <summary>
    /// Rotates a 2D vector by radians.
    /// </summary>
    /// <param name="v">v.</param>
    /// <param name="radians">Radians.</param>
    public static Vector2 RotateVector2Radians(Vector2 v, double radians)
    {
        double cosA = Math.Cos(radians);
        double sinA = Math.Sin(radians);

        // Standard counter-clockwise rotation: (1,0) by 90 degrees gives about (0,1).
        return new Vector2((float)(cosA * v.x - sinA * v.y), (float)(sinA * v.x + cosA * v.y));
    }

    /// <summary>
    /// Returns the orientation of vector 2, based on the angle
    /// and vector one.
    /// </summary>
    public static float GetVectorOrientation(Vector2 v1, Vector2 v2)
    {
        // 2D cross product: positive when v2 lies counter-clockwise of v1, negative when
        // clockwise, zero when parallel.
        return v1.x * v2.y - v1.y * v2.x;
    }

    /// <summary>
    /// Calculates the value of a percentage of an integer value.
    /// </summary>
    public static float PercentageOf(float baseValue, float percentage)
    {
        // For example, 25 percent of 200 is 50.
        return ((baseValue * percentage) / 100);
    }

    /// <summary>
    /// Calculates the percentage of a value of a base value.
    /// </summary>
    public static float Percentage(float baseValue, float percentageValue)
    {
        // A baseValue of 0 divides by zero and yields infinity or NaN.
        return ((percentageValue * 100) / baseValue);
    }

    /// <summary>
    /// Calulate the value at X percent of a way.
    /// </summary>
    public static float ValueOfPercentageOfWay(float start, float end, float percentage)
    {
        float valueRange = Math.Abs(start - end);
        float valueFromPercentage = (valueRange * percentage) / 100;

        // Works in either direction: start 10, end 0, 25 percent gives 7.5.
        return start < end ? start + valueFromPercentage : start - valueFromPercentage;
    }

    /// <summary>
    /// Calulate the percentage at X value of a way.
    /// </summary>
    public static float PercentageOfWay(float start, float end, float value)
    {
        float baseValue = value - start;

        // For example, start 0, end 200, value 50 gives 25.
        return (baseValue * 100) / (end - start);
    }
}
