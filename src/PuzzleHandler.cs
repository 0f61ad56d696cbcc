/*
 * Moves the two balance lifts by animating the animator float WeightLeft between 0 and 1. Lifts
 * request moves through StartAdjustingLifts. Each request waits half a second, checks whether the
 * requesting lift is full, then eases WeightLeft toward the target while moving is set.
 * PauseAdjusting reports the lift puzzle solved and freezes any running move until
 * ContinueAdjusting. ResetPuzzle cancels running moves and puts the box back where Start found it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleHandler : MonoBehaviour {

	public LevelManager levelManager;
	public AudioTriggerSystem pulleySound;
	public Animator puzzleAnimator;
	
	public float liftSpeed = 1f;
	
	public float playerWeight;
	
	public Lift leftLift;
	public Lift rightLift;
	
	public Animator boxAnimator;
	public Transform targetBoxLandingPosition;
	public Transform box;
	
	public Transform leftLiftTransform;
	public Transform rightLiftTransform;

	float currentWeight;

	public bool pause = false;
	public bool moving = false;

	/// <summary>
	/// Side recorded when a move reaches an end; ResetPuzzle sets it back to left.
	/// </summary>
	private Side topSide = Side.left;
	public Transform puzzleBox;
	public ToriningenLogic toriningen;

	public float LiftWeight {
		get { return puzzleAnimator.GetFloat("WeightLeft"); }
	}

	public void SetBoxToPosition(bool soundOn) {
		if(soundOn) {
			// The pulley sound starts 0.85 s after the box is placed.
			pulleySound.PlayDelayed(.85f);
		}
		Debug.Log("Set puzzle box on lift");
		box.position = targetBoxLandingPosition.position;
		box.rotation = targetBoxLandingPosition.rotation;
		boxAnimator.gameObject.SetActive(true);
		boxAnimator.Play("BoxFalling");
	}

	private Vector3 boxPos;
	private Vector3 boxRot;
 	void Start() {
	 	boxPos = puzzleBox.position;
		boxRot = puzzleBox.localEulerAngles;
	}

	public void ResetPuzzle() {
		if(!pause) {
			// Stopping every coroutine ends any move part-way, so moving has to be cleared by
			// hand. A paused puzzle is left untouched.
			StopAllCoroutines();
			moving = false;
			topSide = Side.left;
			if(toriningen != null) {
				toriningen.ResetToriningen();
			}
			puzzleBox.position = boxPos;
			puzzleBox.localEulerAngles = boxRot;
		}
	}

	public void WhipLift(Side side) {
		Debug.Log("Whip lift side " + side);
		StartCoroutine(Whip(side));
	}

	IEnumerator Whip(Side side) {
		yield break;
	}

	public void PauseAdjusting() {
		levelManager.PuzzleSolved(DockPuzzles.LiftPuzzle);
		pause = true;
	}

	public void ContinueAdjusting() {
		pause = false;
	}

	public void StartAdjustingLifts(Side side, float targetWeight)
	{
		StartCoroutine(AdjustLifts(side, targetWeight));
	}

	IEnumerator AdjustLifts(Side side, float targetWeight)
	{
		Debug.Log("Adjust lifts coroutine");
		
		yield return new WaitForSeconds(0.5f);

		if(side == Side.left) {
			// A requesting lift that is not full forces the target to 0, whatever the caller
			// passed; the check sees the lift's state half a second after the request.
			if(leftLift.box == false || (leftLift.addedPlayer == false && leftLift.player == false))
				targetWeight = 0f;
		} else {
			if(rightLift.box == false || (rightLift.addedPlayer == false && rightLift.player == false))
				targetWeight = 0f;
		}

		moving = true;
		float weightTimer = 0f;
		float currentAnimatorWeight = puzzleAnimator.GetFloat("WeightLeft");

		if(targetWeight > 1f)
			targetWeight = 1f;

		if(targetWeight < 0f)
			targetWeight = 0f;

		if(currentAnimatorWeight < targetWeight) {
			while(currentAnimatorWeight < targetWeight) {
				while(pause) {
					yield return null;
				}
				// weightTimer grows by liftSpeed per second and serves as the lerp fraction from
				// the freshly read weight, so the move speeds up and finishes once weightTimer
				// reaches 1, at most one unpaused second with liftSpeed 1. Paused frames do not
				// advance it.
				float newWeight = Mathf.Lerp(currentAnimatorWeight, targetWeight, weightTimer);
				if(newWeight >= 1f) {
					// Reaching an end records the requesting side as topSide.
					topSide = side == Side.left ? Side.left : Side.right;
					newWeight = 1f;
				}
				puzzleAnimator.SetFloat("WeightLeft", newWeight);
				weightTimer += Time.deltaTime * liftSpeed;
				currentAnimatorWeight = puzzleAnimator.GetFloat("WeightLeft");
				yield return null;
			}
		}
		else if (currentAnimatorWeight > targetWeight) {
			while(currentAnimatorWeight > targetWeight) {
				while(pause) {
					yield return null;
				}
				float newWeight = Mathf.Lerp(currentAnimatorWeight, targetWeight, weightTimer);
				if(newWeight <= 0f) {
					topSide = side == Side.left ? Side.left : Side.right;
					newWeight = 0f;
				}
				puzzleAnimator.SetFloat("WeightLeft", newWeight);
				weightTimer += Time.deltaTime * liftSpeed;
				currentAnimatorWeight = puzzleAnimator.GetFloat("WeightLeft");
				yield return null;
			}
		}

		moving = false;
	}

	/// <summary>
	/// Keeps input off while a move runs unpaused and restores it afterwards.
	/// </summary>
	IEnumerator BlockInputWhileMoving() {
		while(moving && !pause) {
			InputManager.DeactiveInputs = true;
			yield return null;
		}

		InputManager.DeactiveInputs = false;
	}
}
