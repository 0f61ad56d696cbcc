/*
 * Enables the knife's BoxCollider when the state starts. It disables the collider once, after 40%
 * of the state's normalized time, so the hitbox is live only early in the slash.
 */
using UnityEngine;

public class KnifeThirdSlashBehaviour : StateMachineBehaviour {

	bool colliderDisabled = false;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        colliderDisabled = false;

        animator.transform.GetComponentInChildren<Knife>().GetComponent<BoxCollider>().enabled = true;
    }

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if(!colliderDisabled && stateInfo.normalizedTime > 0.4) {
			colliderDisabled = true;

            animator.transform.GetComponentInChildren<Knife>().GetComponent<BoxCollider>().enabled = false;
        }
	}
}
