/*
 * Sets a float parameter to a random value from 1 to NumberOfAnimations, leaving out its current
 * value, so the same animation is not picked twice in a row.
 */
using UnityEngine;

public class RandomExcludingLast : StateMachineBehaviour
{
    public int NumberOfAnimations;
    public string FloatToConsider;

    float[] AnimationNumberArray;

    private void Awake()
    {
        // Holds the candidates; one fewer than the count, because the current value is left out.
        AnimationNumberArray = new float[NumberOfAnimations - 1];
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int ArrayCounter = 0;
        for (int i = 1; i <= NumberOfAnimations; i++)
        {
            // Example with 4 animations and current value 2: the array becomes {1,3,4}. If the
            // current value is outside 1..4, the length check stops at {1,2,3}.
            if (animator.GetFloat(FloatToConsider) != i && ArrayCounter < AnimationNumberArray.Length)
            {
                AnimationNumberArray[ArrayCounter] = i;
                ArrayCounter++;
            }
        }

        // With fewer than two animations there are no candidates, and the parameter is left
        // unchanged.
        if (ArrayCounter > 0)
            animator.SetFloat(FloatToConsider, AnimationNumberArray[Random.Range(0, ArrayCounter)]);
    }
}
