/*
 * Watches the puzzle box's trigger to learn which lift it sits on and whether the player stands on
 * top, and forwards that to the matching Lift. The player's arrival and an AI's exit both return
 * the box's Rigidbody to normal physics.
 */
using UnityEngine;

public class PuzzleBox : MonoBehaviour {

	public PuzzleHandler puzzleHandler;
	public Rigidbody boxRb;
	public Lift leftLift;
	public Lift rightLift;

	private bool playerOnBox = false;
	private bool boxOnLift = false;
	private Side liftSide = Side.Invalid;
	
	private void OnTriggerEnter(Collider other) {
		if(other.tag == "LiftLeft") {
			liftSide = Side.left;
			boxOnLift = true;
		}
		if(other.tag == "LiftRight") {
			liftSide = Side.right;
			boxOnLift = true;
		}
		if(other.tag == "Player") {
			{
				// When the player is in the trigger, make sure physics are set normal
				boxRb.isKinematic = false;
				boxRb.useGravity = true;
			}
			if(liftSide != Side.Invalid) {
				// The player counts as on the box when their y is more than 0.5 above the box's,
				// the box sits on a lift and this has not been reported already.
				if(other.transform.position.y - 0.5f > this.transform.position.y && !playerOnBox && boxOnLift) {
					playerOnBox = true;
					
					if(liftSide == Side.left) {
						leftLift.AddPlayerViaBox();
					}
					if(liftSide == Side.right) {
						rightLift.AddPlayerViaBox();
					}
				}
			}
		}
	}

	private void OnTriggerExit(Collider other) {
		if(other.tag == "Player" && liftSide != Side.Invalid && playerOnBox) {
			playerOnBox = false;
			if(liftSide == Side.left) {
				leftLift.RemovePlayerViaBox();
			}
			if(liftSide == Side.right) {
				rightLift.RemovePlayerViaBox();
			}
		}
		// Leaving any collider tagged Lift clears the side, so later player arrivals are not
		// forwarded.
		if(other.tag == "Lift") {
			Debug.Log("(Box) left the lift");
			liftSide = Side.Invalid;
			boxOnLift = false;
		}
		if(other.tag == "AI") {
			boxRb.isKinematic = false;
			boxRb.useGravity = true;
		}
	}
}
