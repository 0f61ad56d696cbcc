/*
 * Level manager for the pink sea, which has no puzzles. On Start it zeroes the camera's orbit
 * angle and unlocks the sea's start event. When a spawn was saved for this sub-level, it also
 * restores the player and camera pose and toggles the saved objects by name. PlayerDied blocks
 * repeats with playerDead and, when asked, drains health and waits for a respawn before
 * re-enabling input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PinkseaManager : LevelManager {

	public CameraFollow3D cameraFollow;

	private bool playerDead;
	public override bool PlayerDead
	{
		get { return playerDead; }

		set { playerDead = value; }
	}

	void Start() {
		cameraFollow.rotateAroundAngle = 0f;
		
		// Without a GameManagerScript instance nothing is unlocked or restored.
		if(GameManagerScript.Instant != null) {
			// Make sure it's possible to go here
			GameManagerScript.Instant.UnlockEvent(DreamUnlockables.DocksEvent.DOCKS_START_PINK_SEA, true);
			
			if(GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_PINKSEA).HasValue) {
				PlayerSpawnHandler.SpawnInfo spawnInfo = GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_PINKSEA).Value;

				PlayerBehaviour.PlayerBehaviourInstance.transform.position = spawnInfo.PlayerPos;
				PlayerBehaviour.PlayerBehaviourInstance.transform.rotation = spawnInfo.PlayerRot;
				Camera.main.transform.position = spawnInfo.CameraPos;
				Camera.main.transform.rotation = spawnInfo.CameraRot;
				
				// Objects are deactivated first and activated second; names that Find cannot
				// resolve are skipped.
				if(spawnInfo.GameObjectsToDeactivate != null) {
					for (int i = 0; i < spawnInfo.GameObjectsToDeactivate.Count; i++) {
						GameObject go = GameObject.Find(spawnInfo.GameObjectsToDeactivate[i]);
						if(go != null) {
							go.SetActive(false);
						}
					}
				}
				
				if(spawnInfo.GameObjectsToActivate != null) {
					for (int i = 0; i < spawnInfo.GameObjectsToActivate.Count; i++) {
						GameObject go = GameObject.Find(spawnInfo.GameObjectsToActivate[i]);
						if(go != null) {
							go.SetActive(true);
						}
					}
				}
			}
		}
	}

	// The pink sea has no puzzles and keeps no object reference of its own.
	public override GameObject ReferencedObj { get; set; }

	public override void SetObjReference(GameObject obj) { ReferencedObj = obj; }

	public override void PuzzleSolved(DockPuzzles puzzle) { }

	public override bool IsPuzzleSolved(DockPuzzles puzzle) { return false; }

	public override void SavePlayerPosition(bool offset) {
		// Stores the player and camera transforms with null for both object lists, which Start
		// reads as nothing to toggle.
		GameManagerScript.Instant.SavePlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_PINKSEA, PlayerBehaviour.PlayerBehaviourInstance.transform, Camera.main.transform, null, null);
	}

	public override void PlayerDied(bool water, bool useManagerDead)
	{
		// Repeated calls are ignored until playerDead is cleared.
		if(playerDead == false)
		{
			playerDead = true;
			PlayerBehaviour.PlayerBehaviourInstance.MyController.DisableMovements = false;
			PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = false;
			
			// Without useManagerDead, playerDead stays true until it is reset through PlayerDead.
			if(useManagerDead)
			{
				StartCoroutine(PlayerDiedRoutine(water));
			}
		}
	}

	IEnumerator PlayerDiedRoutine(bool water)
	{
		PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Health>().LostHealth(100);
		
		// Waits until Health reports the player alive again after LostHealth(100), then gives
		// input back.
		yield return new WaitUntil(()=> PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Health>().Dead == false);
		InputManager.DeactiveInputs = false;
		InputManager.DisableMovements = false;
		playerDead = false;
	}
}
