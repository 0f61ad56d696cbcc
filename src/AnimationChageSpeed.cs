using UnityEngine;

/// <summary>
/// Ramps animator speed from StartingSpeed up to EndingSpeed at Speed per second, then restores the
/// earlier speed on exit.
/// </summary>
public class AnimationChageSpeed : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public float StartingSpeed;
    float m_StartSpeed;
    public float EndingSpeed = 2;
    public float Speed = 1;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Saving the entry speed lets other states keep their own playback speed.
        m_StartSpeed = animator.speed;
        animator.speed = StartingSpeed;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.speed < EndingSpeed)
        {
            // One frame can overshoot EndingSpeed; the next frame clamps it back.
            animator.speed += Speed * Time.deltaTime;
        }
        else
        {
            animator.speed = EndingSpeed;
        }

    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = m_StartSpeed;
    }

}
