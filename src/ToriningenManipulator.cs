/*
 * A trigger zone that overwrites the tuning fields of ToriningenLogic components on colliders
 * tagged "AI". The enter, stay and exit phases are each switched on separately. On entry it copies
 * only the fields whose overwrite flag is set, and only when the optional puzzle condition holds.
 * During stay it copies the full stay set every physics step, reading components from a cache
 * keyed by collider instance ID. On exit it removes the cache entry and copies the full exit set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToriningenManipulator : MonoBehaviour {

	[Header("ScriptReferences")]
	public PuzzleHandler puzzleHandler;
	public LevelManager levelManager;

	/// <summary>
	/// These are master switches, one per trigger phase. A phase whose switch is off leaves AI
	/// untouched even while they are inside the zone.
	/// </summary>
	public bool onTriggerEnter;
	public bool onTriggerStay;
	public bool onTriggerExit;

	[Header("Conditions")]
	public bool useCondition;
	public bool liftPuzzleSolved;
	public bool boxInWater;

	[Space]
	[Header("OnTriggerEnter")]
	public bool overwriteDistance_OnEnter;
	public bool overwriteRotationSpeed_OnEnter;
	public float rotationSpeed_Enter;
	public bool overwriteChasingSpeed_OnEnter;
	public float chasingSpeed_Enter;
	public bool overwritePatrolSpeed_OnEnter;
	public float patrolSpeed_Enter;
	public bool overwriteStopUntilPatrole_OnEnter;
	public bool overwritePatrolePointDistance_OnEnter;
	public float patrolePointDistance_Enter;
	public bool overwriteDynamicPatrol_OnEnter;
	public bool dynamicPatrol_Enter;
	public bool overwriteListenDistance_OnEnter;
	public bool overwriteWaitFromBeginning_OnEnter ;
	public bool waitFromBeginning_Enter;
	public bool overwriteAltIdle_OnEnter;
	public bool altIdle_Enter;
	public bool overwriteChase_OnEnter;
	public bool chase_Enter;
	public bool overwriteWait_OnEnter;
	public bool wait_Enter;
	public bool overwriteResetMe_OnEnter;
	public bool overwriteObjToChase_OnEnter;
	public GameObject objToChase_Enter;
	public bool overwriteRespawnPoint_OnEnter;
	public Transform respawnPoint_Enter;
	public float distanceView_Enter = 20;
	public float stopUntilPatrole_Enter = 1;
	public float listenDistance_Enter = 3;
	public bool resetMe_Enter = true;

	[Space]
	[Header("OnTriggerStay")]
	public float distanceView_Stay = 20;
	public float stopUntilPatrole_Stay = 1;
	public float listenDistance_Stay = 3;
	public bool resetMe_Stay = true;
	public float rotationSpeed_Stay;
	public float chasingSpeed_Stay;
	public float patrolSpeed_Stay;
	public float patrolePointDistance_Stay;
	public bool dynamicPatrol_Stay;
	public bool waitFromBeginning_Stay;
	public bool chase_Stay;
	public bool wait_Stay;
	public GameObject objToChase_Stay;

	[Space]
	[Header("OnTriggerExit")]
	public float distanceView_Exit = 20;
	public float stopUntilPatrole_Exit = 1;
	public float listenDistance_Exit = 3;
	public bool resetMe_Exit = true;
	public float rotationSpeed_Exit;
	public float chasingSpeed_Exit;
	public float patrolSpeed_Exit;
	public float patrolePointDistance_Exit;
	public bool dynamicPatrol_Exit;
	public bool waitFromBeginning_Exit;
	public bool chase_Exit;
	public bool wait_Exit;
	public GameObject objToChase_Exit;

	/// <summary>
	/// Caches ToriningenLogic by collider instance ID, so OnTriggerStay, which runs every physics
	/// step, avoids a GetComponent lookup on each call.
	/// </summary>
	private Dictionary<int, ToriningenLogic> toriningens = new Dictionary<int, ToriningenLogic> ();

	void OnTriggerEnter(Collider other) {
		if (onTriggerEnter) {
			if (other.tag == "AI") {
				// Passes when no condition is used, or when ConditionsMet returns true.
				if ((useCondition && ConditionsMet()) || !useCondition) {
					ToriningenLogic toriningen = other.GetComponent<ToriningenLogic> ();
					if (toriningen != null) {
						if (overwriteDistance_OnEnter) {
							toriningen.distanceView = distanceView_Enter;
						}
						if (overwriteRotationSpeed_OnEnter) {
							toriningen.rotationSpeed = rotationSpeed_Enter;
						}
						if (overwriteChasingSpeed_OnEnter) {
							toriningen.chasingSpeed = chasingSpeed_Enter;
						}
						if (overwritePatrolSpeed_OnEnter) {
							toriningen.patrolSpeed = patrolSpeed_Enter;
						}
						if (overwriteStopUntilPatrole_OnEnter) {
							toriningen.stopUntilPatrole = stopUntilPatrole_Enter;
						}
						if (overwritePatrolePointDistance_OnEnter) {
							toriningen.patrolePointDistance = patrolePointDistance_Enter;
						}

						if (overwriteListenDistance_OnEnter) {
							toriningen.listenDistance = listenDistance_Enter;
						}
						if (overwriteWaitFromBeginning_OnEnter) {
							toriningen._waitFromBeginnnig = waitFromBeginning_Enter;
						}

						if (overwriteAltIdle_OnEnter) {
							toriningen.altIdle = altIdle_Enter;
						}
						if (overwriteChase_OnEnter) {
							toriningen.Chase = chase_Enter;
						}
						if (overwriteWait_OnEnter) {
							toriningen.wait = wait_Enter;
						}
						if (overwriteResetMe_OnEnter) {
							toriningen.resetMe = resetMe_Enter;
						}
						if (overwriteObjToChase_OnEnter) {
							toriningen.objToChase = objToChase_Enter;
						}
						if (overwriteRespawnPoint_OnEnter) {
							toriningen.respawnPoint = respawnPoint_Enter;
						}
					}
				}
			}
		}
	}

	void OnTriggerStay(Collider other) {
		if (onTriggerStay) {
			if (other.tag == "AI") {

				// Colliders without the component are never cached. For them the lookup repeats
				// every step, and the TryGetValue below returns early.
				if (!toriningens.ContainsKey (other.GetInstanceID ())) {
					ToriningenLogic toriningen = other.GetComponent<ToriningenLogic> ();
					if (toriningen != null) {
						toriningens.Add (other.GetInstanceID (), toriningen);
					}
				}

				ToriningenLogic toriningen2;
				if (!toriningens.TryGetValue (other.GetInstanceID (), out toriningen2)) {
					return;
				}
				// These are written on every stay call, so any other change to these fields while
				// the AI remains in the zone is replaced at the next step.
				toriningen2.distanceView = distanceView_Stay;
				toriningen2.rotationSpeed = rotationSpeed_Stay;
				toriningen2.chasingSpeed = chasingSpeed_Stay;
				toriningen2.patrolSpeed = patrolSpeed_Stay;
				toriningen2.stopUntilPatrole = stopUntilPatrole_Stay;
				toriningen2.patrolePointDistance = patrolePointDistance_Stay;
				toriningen2.listenDistance = listenDistance_Stay;
				toriningen2.Chase = chase_Stay;
				toriningen2.wait = wait_Stay;
				toriningen2.resetMe = resetMe_Stay;
				toriningen2.objToChase = objToChase_Stay;
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (onTriggerExit) {
			if (other.tag == "AI") {
				// Exit reads the component directly rather than from the cache, so it works even
				// if stay was off and nothing was cached.
				ToriningenLogic toriningen = other.GetComponent<ToriningenLogic> ();
				if (toriningen != null) {

					// Dropping the entry keeps the cache limited to AI currently inside; re-entry
					// caches them afresh.
					if (toriningens.ContainsKey (other.GetInstanceID ())) {
						toriningens.Remove (other.GetInstanceID ());
					}

					toriningen.distanceView = distanceView_Exit;
					toriningen.rotationSpeed = rotationSpeed_Exit;
					toriningen.chasingSpeed = chasingSpeed_Exit;
					toriningen.patrolSpeed = patrolSpeed_Exit;
					toriningen.stopUntilPatrole = stopUntilPatrole_Exit;
					toriningen.patrolePointDistance = patrolePointDistance_Exit;
					toriningen.listenDistance = listenDistance_Exit;
					toriningen.Chase = chase_Exit;
					toriningen.wait = wait_Exit;
					toriningen.resetMe = resetMe_Exit;
					toriningen.objToChase = objToChase_Exit;
				}
			}
		}
	}

	/// <summary>
	/// Returns false when neither puzzle flag is set, so useCondition on its own blocks the enter
	/// overrides. levelManager must be assigned once a flag is set.
	/// </summary>
	private bool ConditionsMet() {
		if (liftPuzzleSolved) {
			return levelManager.IsPuzzleSolved (DockPuzzles.LiftPuzzle);
		} else if (boxInWater) {
			return levelManager.IsPuzzleSolved (DockPuzzles.BoxInWater);
		}
		return false;
	}
}
