/*
 * Writes the DisableMovements setting to the PlayerBehaviour instance at one point of an animator
 * state, chosen by On_State_: entry, every update, or exit. Nothing is written at the other two
 * points, so the value stays until other code changes it.
 */
using UnityEngine;
/// <summary>
/// Player Behaviour controller
/// </summary>

public class DisablePlayerMovementsAnimator : StateMachineBehaviour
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
    public bool DisableMovements = true;
    #endregion

    #region ===== Methods =====

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(On_State_ == OnState._Enter)
            PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = DisableMovements;
    }

    /// <summary>
    /// With _Update the value is written again on every frame, which overrides changes made
    /// elsewhere while the state runs.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (On_State_ == OnState._Update)
            PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = DisableMovements;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (On_State_ == OnState._Exit)
            PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = DisableMovements;
    }

    #endregion
}
