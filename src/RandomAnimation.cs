/*
 * Keeps writing a random value to a float parameter, once on entry and again each time one clip
 * length of time has passed. Integer Random.Range excludes the maximum, so MaxRandomNumber = 2
 * gives 0 or 1.
 */
using UnityEngine;

public class RandomAnimation : StateMachineBehaviour
{
    public string AnimationToRamdomize;
    private float m_AnimationTime;
    private float m_Timer;

    public int MaxRandomNumber = 2;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat(AnimationToRamdomize, Random.Range(0, MaxRandomNumber));
        m_Timer = Time.time;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Time since the last roll is compared with the state's length, so a looping state gets a
        // new value about once per loop.
        if (Time.time - m_Timer >= stateInfo.length)
        {
            animator.SetFloat(AnimationToRamdomize, Random.Range(0, MaxRandomNumber));
            m_Timer = Time.time;
        }
    }
}
