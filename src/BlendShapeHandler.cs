/*
 * Drives blend shape 0 of the attached SkinnedMeshRenderer between minBlendValue and
 * maxBlendValue. Update decides when a blend starts: Random mode waits a random time between
 * randomTimeMin and randomTimeMax before each run, and Continuous starts a new run as soon as the
 * last one ends. Test mode instead writes a fixed index and weight every frame. Blend sets
 * isBlending and starts BlendRoutine, which clears the flag when a one-way or there-and-back run
 * ends; the Endless directions never end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// SkinnedMeshRenderer & BlendShape-Handling based on examples from the internet
// Information about SkinnedMeshRenderer & BlendShape:
// https://docs.unity3d.com/ScriptReference/SkinnedMeshRenderer.html
// BlendShape animation sample:
// http://answers.unity.com/answers/1186481/view.html

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class BlendShapeHandler : MonoBehaviour
{
    /// <summary>
    /// Invalid, like any mode other than Random or Continuous, leaves Update idle, so a blend then
    /// runs only when Blend is called from outside.
    /// </summary>
    public BlendMode blendMode = BlendMode.Invalid;
    public BlendDirection blendDirection = BlendDirection.Invalid;

    private SkinnedMeshRenderer skinnedMeshRenderer;

    private float blendTimer;
    public float minBlendValue;
    public float maxBlendValue = 100.0f;
    public float blendSpeed = 1.0f;
    public float randomTimeMin;
    public float randomTimeMax;
    private float currentBlendValue;

    public bool testInUpdate;
    public int testBlendShapeIndex;
    public float testBlendShapeWeight;

    bool isBlending = false;

    // Accessors
    public float CurrentBlendValue { get { return currentBlendValue; } }
    public bool IsBlending { get { return isBlending; } }

    // Start is called before the first frame update
    void Start()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        // Sets the delay before the first Random-mode blend.
        blendTimer = Random.Range(randomTimeMin, randomTimeMax);
        Mesh sharedmesh = skinnedMeshRenderer.sharedMesh;
    }

    // Update is called once per frame
    void Update()
    {
        if (testInUpdate == false)
        {
            switch (blendMode)
            {
                case BlendMode.Random:
                    // The countdown pauses while a blend runs, so each random wait begins only
                    // after the previous blend has finished.
                    if (isBlending == false)
                    {
                        if (blendTimer > 0)
                        {
                            blendTimer -= Time.deltaTime;
                        }
                        else
                        {
                            blendTimer = Random.Range(randomTimeMin, randomTimeMax);
                            Blend();
                        }
                    }
                    break;
                case BlendMode.Continuous:
                    if (isBlending == false)
                    {
                        Blend();
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Writes the inspector index and weight every frame; no timer or blend is started in
            // this mode.
            skinnedMeshRenderer.SetBlendShapeWeight(testBlendShapeIndex, testBlendShapeWeight);
        }
    }

    /// <summary>
    /// begins blending based on blend direction using a weighted value between min and max
    /// </summary>
    public void Blend()
    {
        isBlending = true;
        StartCoroutine(BlendRoutine());
    }

    private void SwapBlending()
    {
        // once min or max value is reached reverse the direction
        blendDirection = blendDirection == BlendDirection.Endless
            ? BlendDirection.EndlessReversed
            : BlendDirection.Endless;
    }

    private IEnumerator BlendRoutine()
    {
        // If blendDirection matches no case, such as Invalid, the target stays -1 and
        // currentBlendValue keeps its last value.
        float targetBlendValue = -1;

        // start and end blend values are different based on direction of blending
        switch (blendDirection)
        {
            case BlendDirection.Forward:
            case BlendDirection.Endless:
            case BlendDirection.ForthAndBack:
                currentBlendValue = minBlendValue;
                targetBlendValue = maxBlendValue;
                break;
            case BlendDirection.Backwards:
            case BlendDirection.EndlessReversed:
            case BlendDirection.BackAndForth:
                currentBlendValue = maxBlendValue;
                targetBlendValue = minBlendValue;
                break;
        }
        
        float lerpTimer = 0.0f;
        bool returnLeg = false;

        // allow blending back and forth between values
        while (currentBlendValue != targetBlendValue ||
            blendDirection == BlendDirection.Endless || blendDirection == BlendDirection.EndlessReversed)
        {
            skinnedMeshRenderer.SetBlendShapeWeight(0, currentBlendValue);

            // linearly interpolate between values
            lerpTimer += Time.deltaTime/blendSpeed;
            // t grows by deltaTime/blendSpeed each frame while the start point moves to the last
            // result, so the motion eases out. At 60 fps with min 0, max 100 and speed 1, frame
            // one gives about 1.7 and frame two about 1.7 + 98.3 × 0.033 ≈ 5.0. Once t reaches 1,
            // the value equals the target.
            float newBlendValue = Mathf.Lerp(currentBlendValue, targetBlendValue, lerpTimer);

            switch (blendDirection)
            {
                case BlendDirection.Forward:
                case BlendDirection.Endless:
                case BlendDirection.ForthAndBack:
                    // Snaps to the target once within 0.05 of it; otherwise the eased approach
                    // only arrives when t reaches 1. returnLeg flips which side of the target
                    // counts as arrived.
                    if (returnLeg ? newBlendValue < targetBlendValue + 0.050 : newBlendValue > targetBlendValue - 0.050)
                    {
                        newBlendValue = targetBlendValue;
                    }
                    break;
                case BlendDirection.Backwards:
                case BlendDirection.EndlessReversed:
                case BlendDirection.BackAndForth:
                    if (returnLeg ? newBlendValue > targetBlendValue - 0.050 : newBlendValue < targetBlendValue + 0.050)
                    {
                        newBlendValue = targetBlendValue;
                    }
                    break;
            }

            currentBlendValue = newBlendValue;

            if (currentBlendValue == targetBlendValue)
            {
                // The Endless directions reset the timer, toggle between Endless and
                // EndlessReversed, and aim at the opposite bound, so the loop condition keeps the
                // routine running indefinitely.
                if (blendDirection == BlendDirection.Endless || blendDirection == BlendDirection.EndlessReversed)
                {
                    lerpTimer = 0.0f;
                    SwapBlending();
                    if (currentBlendValue == maxBlendValue)
                    {
                        targetBlendValue = minBlendValue;
                    }
                    if (currentBlendValue == minBlendValue)
                    {
                        targetBlendValue = maxBlendValue;
                    }
                }
                else if (!returnLeg && (blendDirection == BlendDirection.ForthAndBack || blendDirection == BlendDirection.BackAndForth))
                {
                    // ForthAndBack and BackAndForth turn around once at the first bound; on the
                    // return leg, reaching the starting bound ends the loop.
                    lerpTimer = 0.0f;
                    returnLeg = true;
                    targetBlendValue = blendDirection == BlendDirection.ForthAndBack ? minBlendValue : maxBlendValue;
                }
            }

            yield return null;
        }

        // Reached only by non-endless runs; clearing the flag lets Update start the next blend.
        isBlending = false;
    }
}
