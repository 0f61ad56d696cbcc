using UnityEngine;
/// <summary>
/// Input control para Game Controller 3D
/// </summary>

public class DisableInputCharCont3DAnimator : StateMachineBehaviour
{
    /// <summary>
    /// Enum with Executions States for the Animator
    /// </summary>
    public enum OnState
    {
        _Enter,
        _Update,
        _Exit
    }

    #region ===== Variables =====

    public OnState On_State_;

    /// <summary>
    /// Condition to enable or not movements
    /// </summary>
    public bool AllowInput = true;
    #endregion

    #region ===== Methods =====

    /// <summary>
    /// Each method writes allowInput only at the phase chosen in On_State_, so one instance acts
    /// once per phase.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(On_State_ == OnState._Enter)
            CharacterController3D.Instance.allowInput = AllowInput;

    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (On_State_ == OnState._Update)
            CharacterController3D.Instance.allowInput = AllowInput;

    }

    /// <summary>
    /// A separate instance with AllowInput true on exit is needed to give input back.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (On_State_ == OnState._Exit)
            CharacterController3D.Instance.allowInput = AllowInput;
    }

    #endregion
}
