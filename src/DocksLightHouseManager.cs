/*
 * Runs the docks lighthouse level. Start shows or hides the debug sections and records the push
 * box's starting pose; when the game manager holds saved spawn info, it also restores player and
 * camera placement and switches audio and lighting to the saved area. During play it tracks
 * registered explosion groups, the box-in-water puzzle and player death. PlayerDied starts a
 * coroutine that shows snakes for water deaths, waits, resets explosion groups and the box, drains
 * health, and restores layers, lights, mask and input once the player is alive again.
 * SavePlayerPosition writes the spawn info that Start reads on the next load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DocksLightHouseManager : LevelManager
{
	public bool invincible;

    /// <summary>
    /// Start sets each section GameObject active only when its ShowState is Yes; any other value
    /// deactivates it.
    /// </summary>
    [Header("Debug_Sections")]
    public GameObject section1;
    public ShowState showSection1 = ShowState.Yes;
    public GameObject section2;
    public ShowState showSection2 = ShowState.Yes;
    public GameObject section3;
    public ShowState showSection3 = ShowState.Yes;
    public GameObject section4;
    public ShowState showSection4 = ShowState.Yes;

    public CameraBehaviour cameraBehviour;
    public WaterSplashHandler waterSplashHandler;
	public bool alwaysResetBox;

	public InstantiateObject swimmingBoxInstantiater;
	public InstantiateObject boxSplashInstantiater;

	public AudioTriggerSystem boxSplashSound;
	public Transform puzzleBox;

	public GameObject snakeBundle;
	public AudioTriggerSystem snakeSound;
	public AudioTriggerSystem playerWaterSound;
	public AudioTriggerSystem explodeWoodSound;

	public LightHouseLight backLight;
	public LightHouseLight frontLight;
	public RotateObject lightSound;

	/// <summary>
	/// Read through the player singleton's animator on every access, so it gives that animator's
	/// GameObject at call time rather than a cached one.
	/// </summary>
	public GameObject playerMeshObj
	{
		get
		{
			return PlayerBehaviour.PlayerBehaviourInstance.Anim.gameObject;
		}
	}

	public Transform PlayerMesh;
	public Transform PlayerEffectsGroup;
	[Header("Direct references to normal madotsuki and mafura version.")]
	public Transform PlayerMeshNormal;
	public Transform PlayerEffectsGroupNormal;
	public Transform PlayerMeshMafura;
	public Transform PlayerEffectsGroupMafura;
	/// <summary>
	/// The box in the scene which gets moved by the player.
	/// </summary>
	[Tooltip("The box in the scene which gets moved by the player.")]
	public GameObject levelBox;
	/// <summary>
	/// Captured in Start; ResetSwimmingBoxRoutine moves the box back to this pose.
	/// </summary>
	private Vector3 levelBoxStartPos;
	private Quaternion levelBoxStartRot;
	private Transform currentRagdoll;
	/// <summary>
	/// Camera target saved by SetCurrentRagdoll and given back to the camera by ResetExploGroups
	/// after a death.
	/// </summary>
	private Transform previousCameraTarget;

    public bool playerSave = false;

    /// <summary>
    /// While set, AddActiveExplosionGroup and RemoveActiveExplosionGroup leave the list untouched
    /// and water deaths skip the snakes; PlayerDiedRoutine clears it after its two-second wait.
    /// </summary>
    [HideInInspector]
    public bool lockExplosionGroups;

	public bool boxinWater;
	private bool playerDead;

	/// <summary>
	/// Groups registered via AddActiveExplosionGroup. ExplodePlanks explodes every entry, and
	/// ResetExploGroups resets them and then empties the list.
	/// </summary>
	private List<ExplosionGroup> currentExploGroups = new List<ExplosionGroup>();

	public override bool PlayerDead
	{
		get 
		{
			return playerDead;
		}
		set 
		{
			playerDead = value;
		}
	}

	private GameObject referencedObj;
	
	public override GameObject ReferencedObj
	{
		get 
		{
			return referencedObj;
		}
		set 
		{
			referencedObj = value;
		}
	}

	[Header("Setup for spawn")]
	public AudioSource snow;
	public AudioSource docks;
	public AudioSource forest;
	public AudioSource river;

	public AudioSource docksToriningenSource;
	public AudioTriggerSystem docksToriningen;
	public TriggerSystem.EventTriggerSystem docksMusicTrigger;
    public Light docksLight;
    public Light forestLight;

	public GameObject hamsaDoor;
	public Collider hamsaTrigger;
	public Collider mansionDoorCollider;
	/// <summary>
	/// Set by NeedsSnowSound and cleared by DelayedMansionSetup. It decides whether
	/// SavePlayerPosition stores "Snow" as an activation entry, which Start turns into the mansion
	/// audio setup on the next load.
	/// </summary>
	private bool needsSnowSound;

	void Start() 
	{
		if(GameManagerScript.Instant != null)
			GameManagerScript.Instant.UnlockEvent<DreamUnlockables.DocksEvent>(DreamUnlockables.DocksEvent.DOCKS_START_LIGHTHOUSE, true);
		
		levelBoxStartPos = levelBox.transform.position;
		levelBoxStartRot = levelBox.transform.rotation;
		
		section1.SetActive(showSection1 == ShowState.Yes ? true : false);
		section2.SetActive(showSection2 == ShowState.Yes ? true : false);
		section3.SetActive(showSection3 == ShowState.Yes ? true : false);
		section4.SetActive(showSection4 == ShowState.Yes ? true : false);

		if(GameManagerScript.Instant != null)
		{
			if(GameManagerScript.Instant.HasUnlockedEvent<DreamUnlockables.DocksEvent>(DreamUnlockables.DocksEvent.DOCKS_HAMSA_DOOR))
			{
				// Invoke delays the door setup by 0.2 seconds, so it runs after this Start has
				// returned.
				Invoke("ShowHiddenDoor", 0.2f);
			}
			if(GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_LIGHTHOUSE) != null)
			{
				PlayerSpawnHandler.SpawnInfo spawnInfo = (PlayerSpawnHandler.SpawnInfo)GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_LIGHTHOUSE);

				//Transforms
				PlayerBehaviour.PlayerBehaviourInstance.transform.position = spawnInfo.PlayerPos;
				PlayerBehaviour.PlayerBehaviourInstance.transform.rotation = spawnInfo.PlayerRot;

				cameraBehviour.transform.position = spawnInfo.CameraPos;
				cameraBehviour.transform.rotation = spawnInfo.CameraRot;

				//Deactivate Objects
				if(spawnInfo.GameObjectsToDeactivate != null)
				{
					for(int i = 0; i < spawnInfo.GameObjectsToDeactivate.Count; i++)
					{
						Debug.Log("Deactivate " + spawnInfo.GameObjectsToDeactivate[i]);
						GameObject deactivateObj = GameObject.Find(spawnInfo.GameObjectsToDeactivate[i]);
						if(deactivateObj != null)
						{
							deactivateObj.SetActive(false);
						}
						else
						{
							Debug.Log("not found");
						}
					}
				}
				
				//Activate Objects
				if(spawnInfo.GameObjectsToActivate != null)
				{
					// set sections
					GetComponent<TriggerSystem.EventTriggerSystem>().ExecuteOnCall();
					// set sound
					for(int i = 0; i < spawnInfo.GameObjectsToActivate.Count; i++)
					{
						Debug.Log("Activate " + spawnInfo.GameObjectsToActivate[i]);
						// Snow and Igloo entries disable the docks music trigger and schedule
						// their audio and light setup 0.2 seconds later. Forest Section hides
						// sections 1 and 2 and shows section 4. Every entry, including these
						// three, is then also passed to GameObject.Find.
						if(spawnInfo.GameObjectsToActivate[i] == "Snow")
						{
							docksMusicTrigger.enabled = false;
							Invoke("DelayedMansionSetup", 0.2f);
						}
						if(spawnInfo.GameObjectsToActivate[i] == "Igloo")
						{
							docksMusicTrigger.enabled = false;
							Invoke("DelayedIglooSetup", 0.2f);
						}
                        if (spawnInfo.GameObjectsToActivate[i] == "Forest Section")
                        {
                            section1.SetActive(false);
                            section2.SetActive(false);
                            section4.SetActive(true);
                        }
						GameObject activateObj = GameObject.Find(spawnInfo.GameObjectsToActivate[i]);
						if(activateObj != null)
						{
							activateObj.SetActive(true);
						}
						else
						{
							Debug.Log("not found: " + spawnInfo.GameObjectsToActivate[i]);
						}
					}
				}
			}
		} else {
			// Without a game manager no spawn info is read, and only the docks ambience starts.
			docks.Play();
		}
	}

	void ShowHiddenDoor()
	{
		hamsaTrigger.enabled = false;
		mansionDoorCollider.enabled = true;
		hamsaDoor.SetActive(true);
	}

	/// <summary>
	/// Switches from docks to the mansion area: it silences docks audio, stops docksToriningen,
	/// sets the snow and river volumes and swaps the docks light for the forest light.
	/// </summary>
	void DelayedMansionSetup()
	{
		Debug.Log("Delayed Mansion setup");
		docks.volume = 0;
		docksToriningenSource.Stop();
		docksToriningen.ForceStop();
		docksToriningen.PlayMute();

		snow.volume = 0.04128021f;
		river.volume = 0.7761593f;

		needsSnowSound = false;
        docksLight.intensity = 0;
        forestLight.intensity = 1;
    }

	/// <summary>
	/// Does the same audio and light swap as DelayedMansionSetup, but mutes the river and uses a
	/// louder snow level. It also turns the player's animator object to 270 degrees around Y and
	/// leaves needsSnowSound unchanged.
	/// </summary>
	void DelayedIglooSetup()
	{
		Debug.Log("Delayed igloo setup");
		docks.volume = 0;
		docksToriningenSource.Stop();
		docksToriningen.ForceStop();
		docksToriningen.PlayMute();

		snow.volume = 0.3f;
		river.volume = 0f;
        docksLight.intensity = 0;
        forestLight.intensity = 1;
        PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles = new Vector3(0,270,0);
	}

    public void ResetSpawnInfo()
    {
        GameManagerScript.Instant.ResetPlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_LIGHTHOUSE);
    }

	public override void SetObjReference(GameObject obj)
	{
		referencedObj = obj;
	}

	public void ResetSwimmingBox()
	{
		// With alwaysResetBox false, a box that is already in water stays where it is.
		if(alwaysResetBox || !boxinWater) //The box resets in water only if alwaysResetBox is enabled.
		{
			StartCoroutine(ResetSwimmingBoxRoutine());		//This is long because we need to wait, after the character is dead, 
		}													//to know if the box should reset or not.
	}

	public override void PuzzleSolved(DockPuzzles puzzle) 
	{
		// Only BoxInWater is handled here; other puzzle values change nothing, and IsPuzzleSolved
		// reports false for them.
		switch(puzzle)
		{
			case DockPuzzles.BoxInWater:
				boxinWater = true;
				break;
		}
	}

	public override bool IsPuzzleSolved(DockPuzzles puzzle) 
	{
		switch(puzzle)
		{
			case DockPuzzles.BoxInWater:
				return boxinWater;
		}
		return false;
	}

	public void ShowSwimmingBox()
	{
		Debug.Log("Instantiate swimming box. Player dead? " + playerDead);
		boxSplashSound.Play();
		// The splash sound plays either way. The box is only marked as in water, and the splash
		// and swimming box only instantiated, while the player is alive.
		if(!playerDead)
		{
			boxinWater = true;
			boxSplashInstantiater.InstantiateObj();
			swimmingBoxInstantiater.InstantiateObj(1);
		}
	}

	public void SetCurrentRagdoll(Transform ragdoll)
	{
		currentRagdoll = ragdoll;

		previousCameraTarget = cameraBehviour.MyTarget;
		// Expects the ragdoll to have a child at index 0 that itself has a child at index 0; that
		// grandchild becomes the camera target.
		cameraBehviour.MyTarget = currentRagdoll.GetChild(0).GetChild(0);
	}

    /// <summary>
    /// Do not reset the player spawn position.
    /// </summary>
    public void PlayerSave()
    {
        playerSave = true;
    }

    /// <summary>
    /// Default, resets the playe spawn position
    /// </summary>
    public void PlayerNotSave()
    {
        playerSave = false;
    }

	public void AddActiveExplosionGroup(ExplosionGroup newExploGroup)
	{
		if(!lockExplosionGroups)
			currentExploGroups.Add(newExploGroup);
	}

	public void RemoveActiveExplosionGroup(ExplosionGroup exploGroup)
	{
		if(!lockExplosionGroups)
			currentExploGroups.Remove(exploGroup);
	}

	public void NeedsSnowSound()
	{
		needsSnowSound = true;
	}

    public override void SavePlayerPosition(bool offset)
    {
        // Without offset, the current transforms are saved with the Forest Section and optional
        // Snow entries. With offset, the position moves 2 units along negative X and Igloo is
        // added, so the next Start runs DelayedIglooSetup.
        if(!offset)
        {
            GameManagerScript.Instant.SavePlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_LIGHTHOUSE,
                                                             PlayerBehaviour.PlayerBehaviourInstance.transform,
                                                             Camera.main.transform,
                                                             new List<string>() { "Forest Section", needsSnowSound ? "Snow" : string.Empty }, null);
        }
        else
        {
            GameManagerScript.Instant.SavePlayerSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_LIGHTHOUSE,
                                                             new Vector3(PlayerBehaviour.PlayerBehaviourInstance.transform.position.x - 2, PlayerBehaviour.PlayerBehaviourInstance.transform.position.y, PlayerBehaviour.PlayerBehaviourInstance.transform.position.z),
                                                             PlayerBehaviour.PlayerBehaviourInstance.transform.rotation,
                                                             Camera.main.transform.position,
                                                             Camera.main.transform.rotation,
                                                             new List<string>() { "Forest Section", needsSnowSound ? "Snow" : string.Empty, "Igloo" }, null);
        }
    }

    public override void PlayerDied(bool water, bool useManagerDead)
	{
		// The playerDead guard turns repeated death reports into no-ops until PlayerDiedRoutine
		// clears the flag after respawn.
		if(!playerDead)
		{
			playerDead = true;
			if(water)
			{
				// Water deaths move the direct children of the player mesh and effect groups to
				// layer 11; RevertPlayerMeshWaterSetup puts them back after respawn.
				SetupPlayerMeshForWater();
			}
			PlayerBehaviour.PlayerBehaviourInstance.MyController.DisableMovements = false;
            PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = false;
			// Input stays off until PlayerDiedRoutine sees Health report the player alive again.
			InputManager.DeactiveInputs = true;
			PlayerBehaviour.PlayerBehaviourInstance.AbleToFall = true;
			StartCoroutine(PlayerDiedRoutine(water));
		}
	}

	void SetupPlayerMeshForWater()
	{
		// Both the normal and the Mafura hierarchies are changed, but only their direct children,
		// not deeper descendants.
		int childCount = PlayerMeshNormal.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerMeshNormal.GetChild(i).gameObject.layer = 11;
		}

		childCount = PlayerEffectsGroupNormal.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerEffectsGroupNormal.GetChild(i).gameObject.layer = 11;
		}
		

		childCount = PlayerMeshMafura.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerMeshMafura.GetChild(i).gameObject.layer = 11;
		}

		childCount = PlayerEffectsGroupMafura.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerEffectsGroupMafura.GetChild(i).gameObject.layer = 11;
		}

	}

	void RevertPlayerMeshWaterSetup()
	{
		// Each direct child takes its parent's current layer.
		int childCount = PlayerMeshNormal.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerMeshNormal.GetChild(i).gameObject.layer = PlayerMeshNormal.gameObject.layer;
		}

		childCount = PlayerEffectsGroupNormal.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerEffectsGroupNormal.GetChild(i).gameObject.layer = PlayerEffectsGroupNormal.gameObject.layer;
		}

		childCount = PlayerMeshMafura.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerMeshMafura.GetChild(i).gameObject.layer = PlayerMeshMafura.gameObject.layer;
		}

		childCount = PlayerEffectsGroupMafura.childCount;
		for(int i = 0; i < childCount; i++)
		{
			PlayerEffectsGroupMafura.GetChild(i).gameObject.layer = PlayerEffectsGroupMafura.gameObject.layer;
		}
	}

	public void ExplodePlanks()
	{
		// The player mesh is hidden, and only the group nearest to it gets true passed to Explode;
		// with an empty list nothing explodes.
		playerMeshObj.SetActive(false);
		explodeWoodSound.Play();
		int closestIndex = GetClosestExplosionIndex();
		for(int i = 0; i < currentExploGroups.Count; i++)
		{
			currentExploGroups[i].Explode(i == closestIndex ? true : false);
		}
	}

    public void ShowSnakes(Vector3 position)
    {
		playerWaterSound.Play();
		snakeSound.Play();
        snakeBundle.SetActive(true);
        // Only X and Z follow the given position; the bundle keeps its own height.
        snakeBundle.transform.position = new Vector3(position.x, snakeBundle.transform.position.y, position.z);
        StartCoroutine(StopSnakes());
    }

    IEnumerator StopSnakes()
    {
		// The snake sound stops after two seconds, but the bundle itself stays active.
		yield return new WaitForSeconds(2f);
        snakeSound.Stop();
    }

	IEnumerator ResetSwimmingBoxRoutine() // needs to wait before player is dead to avoid reseting the box  when player is getting into water..
	{
		// After the one-second wait, velocity is zeroed and the box returns to its start pose, and
		// any object set through SetObjReference is destroyed.
		yield return new WaitForSeconds(1);
		levelBox.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		levelBox.transform.position = levelBoxStartPos;
		levelBox.transform.rotation = levelBoxStartRot;
		if(referencedObj != null)
		{
			Destroy(referencedObj);
		}
	}

	IEnumerator ResetExploGroups()
	{
		// After 0.75 seconds the camera target saved by SetCurrentRagdoll is restored, every
		// registered group is reset and the list is cleared.
		yield return new WaitForSeconds(0.75f);
		cameraBehviour.MyTarget = previousCameraTarget;
		if(currentExploGroups.Count > 0)
		{
			for(int i = 0; i < currentExploGroups.Count; i++)
			{
				currentExploGroups[i].ResetGroup();
			}

			currentExploGroups.Clear();
		}
	}

	IEnumerator PlayerDiedRoutine(bool water)
	{
		// The mask is taken off and blocked for the whole death sequence; wearing it is allowed
		// again only after respawn.
		var UMC = PlayerBehaviour.PlayerBehaviourInstance.GetComponent<UboaMaskController>();
		UMC.MaskIsOn = false;
		UMC.AllowWearingMask = false;
		if(water && !lockExplosionGroups)
		{
			ShowSnakes(new Vector3(playerMeshObj.transform.position.x, 0, playerMeshObj.transform.position.z));
		}
		yield return new WaitForSeconds(2f);
		lockExplosionGroups = false;
		
		StartCoroutine(ResetExploGroups());
		ResetSwimmingBox();
		
		// Dealing 100 damage through Health and then waiting until its Dead flag clears ties the
		// rest of the restore to the respawn.
		PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Health>().LostHealth(100); //CALL A FUNCTION THAT WILL RESET THE GAME... RESPAWN IN START :)
		yield return new WaitUntil(() => !PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Health>().Dead);
		InputManager.DeactiveInputs = false;
		InputManager.DisableMovements = false;
		RevertPlayerMeshWaterSetup();
		waterSplashHandler.ResetValues();
		playerDead = false;
		playerMeshObj.SetActive(true);
		frontLight.ResetLight();
		backLight.ResetLight();
		lightSound.ResetAllEvents();
		UMC.AllowWearingMask = true;
		PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Mafurakontroller>().ForceReinitialize();

	}

	int GetClosestExplosionIndex()
	{
		// Because the search starts at 999, a group 999 units or more away is never chosen, and
		// with no groups the result is -1, which matches no index in ExplodePlanks. Example:
		// distances 5, 3 and 8 yield index 1.
		float lowestDist = 999;
		int targetIndex = -1;
		for(int i = 0; i < currentExploGroups.Count; i++)
		{
	        float distance = Vector3.Distance(playerMeshObj.transform.position, currentExploGroups[i].transform.position);
	        if (distance < lowestDist)
	        {
	            lowestDist = distance;
				targetIndex = i;
	        }
		}
		return targetIndex;
	}

	public void SetPlayerMesh(Transform playerMeshTransform)
	{
		PlayerMesh = playerMeshTransform;
	}

	public void SetPlayerEffectsGroup(Transform PlayerEffectsGroupTransform)
	{
		PlayerEffectsGroup = PlayerEffectsGroupTransform;
	}	
}
