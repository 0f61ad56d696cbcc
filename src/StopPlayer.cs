using UnityEngine;

/// <summary>
/// Keeps player input off while the state runs unless CanvasShow.Interaction is true, checked every
/// frame, and turns input back on when the state ends.
/// </summary>
public class StopPlayer : StateMachineBehaviour
{
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (CanvasShow.Interaction == false)
        {
            InputManager.DeactiveInputs = true;
            // Clears inputs as well as blocking them, so held values are not kept.
            InputManager.ResetInputs();
        }
        else
        {
            InputManager.DeactiveInputs = false;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.DeactiveInputs = false;
    }
}
