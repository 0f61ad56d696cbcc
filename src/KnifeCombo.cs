/*
 * Handles a knife attack state. After 0.1 seconds it sets the KnifeCombo bool when knife input is
 * seen, and it keeps movements disabled. It also hides the Knife object during the transition from
 * Knife1 or Knife2 to MovingLocomotion.
 */
using UnityEngine;

public class KnifeCombo : StateMachineBehaviour
{
    private GameObject Knife;
    private float m_ComboTimer;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cleared on entry so every visit starts with no combo queued.
        animator.SetBool("KnifeCombo", false);
        Knife = System.Array.Find(animator.GetComponent<AnimationEvents>().MyGameObjects, delegate (GameObject obj) { return obj.name == "Knife"; });
        m_ComboTimer = Time.time;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // All update work is skipped for the first 0.1 seconds. For example, a state entered at
        // 5.00 starts acting once Time.time passes 5.10.
        if (Time.time - m_ComboTimer <= 0.1) return;

        if (InputManager.Knife)
        {
            animator.SetBool("KnifeCombo", true);
        }

        InputManager.DisableMovements = true;

        if (animator.GetAnimatorTransitionInfo(0).IsName("Knife1 -> MovingLocomotion") || animator.GetAnimatorTransitionInfo(0).IsName("Knife2 -> MovingLocomotion"))
        {
            Knife.SetActive(false);
        }

    }

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.DisableMovements = false;
    }
}
