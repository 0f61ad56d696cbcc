/*
 * Float asset that returns a fresh random number between Min and Max on every read and ignores
 * writes.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/Types/DerivedScripts/RandomNumberAndPercentage")]
public class RandomNumberFloat : Floats
{
    public float Min;
    public float Max;
    public float Percentage;
    public float RandomNumber;

    public override float FloatValue
    {
        get
        {
            // Each draw is also saved in RandomNumber.
            return RandomNumber = GetRandomNumber();
        }
        set
        { return; }
    }

    public float GetRandomNumber()
    {
        return Random.Range(Min, Max);
    }

    public bool CheckPercentage(float? percentage = null)
    {
        // Example: with Min 0, Max 100 and Percentage 30, a draw of 100 returns true. Otherwise
        // another draw is compared, so 25 gives true and 40 false.
        if (FloatValue == 100)
        {
            return true;
        }

        else
        {
            return percentage == null ? FloatValue < Percentage : percentage != null && FloatValue < percentage;
        }
    }
}
