/*
 * Sets a ScriptableBoolean from an animator state, either once the state's normalized time passes
 * a threshold or whenever the state exits.
 */
using UnityEngine;

public class SetScriptableBooleanAtTimeAnimator : StateMachineBehaviour
{
    public ScriptableBoolean BooleanToSet;
    /// <summary>
    /// Only ever set to true, so the time-based set happens at most once per behaviour instance.
    /// </summary>
    private bool alreadySet;
    public bool SetOnStateExit;
    public float NormalizedTimeToSetBoolean = 0.5f;
    public bool ValueToSet = true;

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // normalizedTime counts loops, so 0.5 is halfway through the first pass and looping states
        // keep growing past 1.
        if(!alreadySet && stateInfo.normalizedTime > NormalizedTimeToSetBoolean){
            BooleanToSet.BoolValue = ValueToSet;
            alreadySet = true;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs regardless of alreadySet, so exit can set the value again.
        if(SetOnStateExit){
            BooleanToSet.BoolValue = ValueToSet;
            alreadySet = true;
        }
    }
}
