/*
 * While the player touches the collider and Interact is true, it toggles the Animator's OpenLeft
 * or OpenRight bool, chosen by OpenToLeft.
 */
using UnityEngine;

public class Opendoor : MonoBehaviour {
	[SerializeField] private bool OpenToLeft;

	private Animator anim;
	void Awake(){
		anim = GetComponent<Animator> ();
	}

   	void OnCollisionStay(Collision collision)
	{
			if (collision.gameObject.tag == "Player" && InputManager.Interact)
			{
				if(OpenToLeft)
					anim.SetBool("OpenLeft", !anim.GetBool("OpenLeft"));
				else
					anim.SetBool("OpenRight", !anim.GetBool("OpenRight"));
			}
	}
}
