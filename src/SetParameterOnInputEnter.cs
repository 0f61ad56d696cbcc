/*
 * Sets an animator parameter once the player presses any button or moves any axis, but only after
 * StartReadInputsDelay seconds in the state. The parameter kind uses Unity's
 * AnimatorControllerParameterType, and only the matching value field is written.
 */
using UnityEngine;

public class SetParameterOnInputEnter : StateMachineBehaviour
{
    public AnimatorControllerParameterType ParameterType;
    public string ParameterName;

    public bool BoolToSet;
    public float FloatToSet;
    public int IntegerToSet;
    public float StartReadInputsDelay;

    private float m_Timer;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Entry time; restarts on each entry into the state.
        m_Timer = Time.time;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Example: entered at t = 10 with a delay of 0.5, so input is ignored until t = 10.5.
        if (Time.time - m_Timer < StartReadInputsDelay)
            return;

        // Checked every frame after the delay, so the parameter is written again on each frame
        // that input is held.
        if (InputManager.Any || InputManager.AnyAxis)
        {
            switch (ParameterType)
            {
                case AnimatorControllerParameterType.Float:
                    animator.SetFloat(ParameterName, FloatToSet);
                    break;
                case AnimatorControllerParameterType.Int:
                    animator.SetInteger(ParameterName, IntegerToSet);
                    break;
                case AnimatorControllerParameterType.Bool:
                    animator.SetBool(ParameterName, BoolToSet);
                    break;
                case AnimatorControllerParameterType.Trigger:
                    animator.SetTrigger(ParameterName);
                    break;
                default:
                    break;
            }
        }
    }
}
