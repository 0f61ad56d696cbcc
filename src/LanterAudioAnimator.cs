/*
 * Plays or stops the CandleLight sound through the AudioManager on state entry or on exit,
 * whichever LanterExecutionState selects. Play decides between starting and stopping the sound.
 */
using UnityEngine;

public class LanterAudioAnimator : StateMachineBehaviour
{
    public Lantern_States LanterExecutionState;
    public bool Play;
    private float m_Timer;

    #region ===== Methods =====

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // If LanterExecutionState is neither OnStateEnter nor OnStateExit, neither callback does
        // anything.
        if (LanterExecutionState == Lantern_States.OnStateEnter)
        {
            if (Play)
                AudioManager.AudioManagerInstant.Play("CandleLight");
            else
                AudioManager.AudioManagerInstant.Stop("CandleLight");
        }
    }
        
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LanterExecutionState == Lantern_States.OnStateExit)
        {
            if (Play)
                AudioManager.AudioManagerInstant.Play("CandleLight");
            else
                AudioManager.AudioManagerInstant.Stop("CandleLight");
        }
    }
    #endregion
}
