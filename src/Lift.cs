/*
 * Tracks what stands on one lift of the balance puzzle and tells PuzzleHandler when to move it.
 * Trigger entries and exits set the box and player flags and reparent the player, box or
 * Toriningen to the lift's parent so they ride along. Exits restore the earlier parents. PuzzleBox
 * reports a player standing on the box through AddPlayerViaBox and RemovePlayerViaBox. The lift
 * counts as full only with the box and a player together, and a full lift asks for WeightLeft 1
 * when it is the left lift and 0 when it is the right one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lift : MonoBehaviour {

	public PuzzleHandler puzzleHandler;
	public PushableObject boxPushable;
	public LedgeClimb playerLedgeLogic;
	
	public Side side;
	/// <summary>
	/// Set when the player stands on the box rather than on the lift itself.
	/// </summary>
	public bool addedPlayer = false;

	public bool box = false;
	public bool player = false;

	/// <summary>
	/// Toriningen's transform mapped to the grandparent it had on entry, so the exit can restore
	/// it.
	/// </summary>
	private Dictionary<Transform, Transform> previousParents = new Dictionary<Transform, Transform>();

	private void OnTriggerEnter(Collider other) 
	{
		if(other.tag == "Player")
		{
			player = true;
			PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(this.transform.parent);
			// A lift that is not yet full only calls WhipLift.
			if(!LiftFull())
			puzzleHandler.WhipLift(side);
			else
			puzzleHandler.StartAdjustingLifts(side, side == Side.left ? 1f : 0f);
		}
		else if(other.tag == "PuzzleBox")
		{
			box = true;
			other.transform.parent.SetParent(this.transform.parent);
			boxPushable.UpdateParent();
			if(!LiftFull())
			puzzleHandler.WhipLift(side);
			else
			puzzleHandler.StartAdjustingLifts(side, side == Side.left ? 1f : 0f);
		}
		else if (other.tag == "AI" && other.gameObject.name == "Toriningen")
		{
			Debug.Log("Tori entered lift");
			// The guard keeps a second entry from overwriting the stored parent; the collider's
			// parent is what gets moved, and that parent's own parent is what gets saved.
			if(!previousParents.ContainsKey(other.transform)) {
				Debug.Log("Tori's previous parent: " + other.transform.parent.parent.name);
				previousParents.Add(other.transform, other.transform.parent.parent);
				other.transform.parent.SetParent(this.transform.parent);
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player" && playerLedgeLogic.UseIK && !puzzleHandler.moving)
		{
			// Runs every physics step while the player is inside with ledge IK on and the lifts
			// still, scheduling PlayerClimbs two seconds later.
			Invoke("PlayerClimbs", 2f);
		}
	}

	void PlayerClimbs()
	{
		player = false;
		PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(null);
		// With only the box left, the target flips: 0 for the left lift, 1 for the right.
		if(box)
		puzzleHandler.StartAdjustingLifts(side, side == Side.left ? 0f : 1f);
	}

	private void OnTriggerExit(Collider other) 
	{
		if(other.tag == "Player")
		{
			player = false;
			PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(null);
			if(box)
			puzzleHandler.StartAdjustingLifts(side, side == Side.left ? 0f : 1f);
		}
		else if(other.tag == "PuzzleBox")
		{
			Debug.Log("Box left the lift");
			box = false;
			other.transform.parent.SetParent(puzzleHandler.transform);
			boxPushable.UpdateParent();
			// Once the box leaves while the player stays, the lift no longer holds both, so it is
			// sent back.
			if(player)
			puzzleHandler.StartAdjustingLifts(side, side == Side.left ? 0f : 1f);
		}
		else if (other.tag == "AI" && other.gameObject.name == "Toriningen")
		{
			Debug.Log("Set Tori's previous parent: " + previousParents[other.transform].name);
			// Relies on the entry OnTriggerEnter stored for this transform.
			Transform previousParent = previousParents[other.transform];
			other.transform.parent.SetParent(previousParent);
			previousParents.Remove(other.transform);
		}
	}
	
	public void AddPlayerViaBox() 
	{
		Debug.Log("Add player via box");
		addedPlayer = true;
		PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(this.transform.parent);
		// Check if lift is full
		if(LiftFull()) {
			puzzleHandler.StartAdjustingLifts(side, side == Side.left ? 1f : 0f);
		}
	}
	
	public void RemovePlayerViaBox() 
	{
		Debug.Log("Remove player via box");
		// Ignored while the player stands on the lift directly, since the lift stays loaded.
		if(!player)
		{
			addedPlayer = false;
			PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(null);
			StartCoroutine(DelayedCheck());
		}
	}
	
	IEnumerator DelayedCheck() 
	{
		// After one second the lift is sent back only if it is still not full, so a quick return
		// onto the box leaves it in place.
		yield return new WaitForSeconds(1);
		if(!LiftFull()) {
			puzzleHandler.StartAdjustingLifts(side, side == Side.left ? 0f : 1f);
		}
	}

	bool LiftFull() {
		if(box) {
			if(player || addedPlayer) {
				return true;
			}
		}
		return false;
	}
}
