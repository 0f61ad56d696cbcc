using UnityEngine;
/// <summary>
/// Makes the animator run on unscaled time while this state is active, so it keeps playing when
/// timeScale is zero.
/// </summary>
public class ChangeAnimationUpdateToUnscaleTime : StateMachineBehaviour {

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    private AnimatorUpdateMode m_UpdateMode;
    /// <summary>
    /// m_UpdateMode is stored only outside "Room", before the mode is set, so exit restores it.
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (GameManagerScript.Instant.CurrentSceneName == "Room")
        {
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
        else
        {
			m_UpdateMode = animator.updateMode;
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (GameManagerScript.Instant.CurrentSceneName == "Room")
        {
            // In "Room" the animator always leaves this state in AnimatePhysics mode.
            animator.updateMode = AnimatorUpdateMode.AnimatePhysics;
        }
        else
        {
            animator.updateMode = m_UpdateMode;

        }
    }
}
