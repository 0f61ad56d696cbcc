/*
 * Gates a mall warehouse door behind a collectible key, and restores the player and camera when
 * the mall scene loads again. OpenChains starts a collectible selection in the game manager, and
 * Update polls it until it finishes. A match unlocks the chains and swaps the chain trigger for
 * the door trigger; anything else plays the fail sound. EnterWareHouse saves the player and camera
 * pose, tagged "Warehouse", before loading the warehouse scene. Start reads that saved info back
 * on the next mall load and places the cameras according to its tags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WareHouseEntrance : MonoBehaviour 
{
	public bool debug;
	public Collectable requiredItem;
	public CharacterController3D player;
	public FadeImageColor fadeImage;
	public Animator doorAnimator;
	public AudioTrigger successAudio, failAudio, chainSound;
	public EventTrigger chainTrigger, doorTrigger;
	public Collider triggerZone;
	public ShowAndHide chainPrompt;
	public GameObject lockObj, chains;
	public Animator chainAnimator;

	public Transform CinematicMallCamera;
	public Transform WareHouseSpawnPos;
	public Transform RoofTopSpawnPos;
	public ApplyCameraSetup RoofTopCameraSetup;

	public Cinemachine.CinemachineBrain CameraBrain;

	/// <summary>
	/// True only from OpenChains until the frame in which Update sees the selection finish, so each
	/// selection is resolved exactly once.
	/// </summary>
	private bool selectingItem;

	private void Start()
	{
		Debug.Log("Has obtained warehouse key? " + GameManagerScript.Instant.HasObtainedCollectible(requiredItem.ThisItem.ItemName));
		Debug.Log("Has used key? " + GameManagerScript.Instant.GetCollectibleUsed(requiredItem.ThisItem.ItemName));

		selectingItem = false;

		// Because && binds tighter than ||, this reads: first mall part completed, or the key both
		// obtained and used. The collider is switched off before the triggers are swapped and back
		// on after, the same order Update uses on unlock.
		if (GameManagerScript.Instant.HasUnlockedEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_COMPLETE_FIRST_PART) || GameManagerScript.Instant.HasObtainedCollectible(requiredItem.ThisItem.ItemName) && GameManagerScript.Instant.GetCollectibleUsed(requiredItem.ThisItem.ItemName))
		{
			triggerZone.enabled = false;
			chains.SetActive(false);
			lockObj.SetActive(false);
			doorTrigger.enabled = true;
			chainTrigger.enabled = false;
			triggerZone.enabled = true;
		}


		if(GameManagerScript.Instant != null)
		{
			if(GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamUnlockables.DreamSubLevel.MALL_MAIN) != null)
			{
				Debug.Log("<b>Had saved spawn information!</b>");

				PlayerSpawnHandler.SpawnInfo info = GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamUnlockables.DreamSubLevel.MALL_MAIN).Value;

				//Player position
				player.transform.position = info.PlayerPos;
				player.transform.rotation = info.PlayerRot;

				//Camera position
				Camera.main.transform.position = info.CameraPos;
				Camera.main.transform.rotation = info.CameraRot;

				player.transform.Rotate(Vector3.up, 180f);

				if (info.GameObjectsToActivate != null)
				{
					for (int i = 0; i < info.GameObjectsToActivate.Count; i++)
					{
						// Tags come from the saved spawn info; EnterWareHouse stores "Warehouse",
						// so coming back from the warehouse puts both cameras at
						// WareHouseSpawnPos.
						if (info.GameObjectsToActivate[i] == "Warehouse")
						{
							CinematicMallCamera.position = WareHouseSpawnPos.position;
							CinematicMallCamera.rotation = WareHouseSpawnPos.rotation;

							Camera.main.transform.position = WareHouseSpawnPos.position;
							Camera.main.transform.rotation = WareHouseSpawnPos.rotation;
						}

						else if (info.GameObjectsToActivate[i] == "RoofTop")
						{
							StartCoroutine(DelayRooftopCameraSetup());
						}
					}
				}
			}
			else
			{
				Debug.Log("<b>No saved spawn information</b>");
			}
		}
	}

	private IEnumerator DelayRooftopCameraSetup()
	{
		// Waits to the end of the frame, then turns off the Cinemachine brain so it no longer
		// drives the main camera before the transforms are set by hand.
		yield return new WaitForEndOfFrame();
		CameraBrain.enabled = false;

		CinematicMallCamera.position = RoofTopSpawnPos.position;
		CinematicMallCamera.rotation = RoofTopSpawnPos.rotation;

		Camera.main.transform.position = RoofTopSpawnPos.position;
		Camera.main.transform.rotation = RoofTopSpawnPos.rotation;
		RoofTopCameraSetup.ApplySetupToCamera();
	}

	public void SetCameraPosition(Transform transform)
	{
		StartCoroutine(DelayCameraSetup(transform));
	}

	/// <summary>
	/// Same pattern as the rooftop setup, but with a caller-given target and no ApplyCameraSetup;
	/// the parameter hides the component's own transform.
	/// </summary>
	private IEnumerator DelayCameraSetup(Transform transform)
	{
		yield return new WaitForEndOfFrame();
		CameraBrain.enabled = false;
		CinematicMallCamera.position = transform.position;
		CinematicMallCamera.rotation = transform.rotation;

		Camera.main.transform.position = transform.position;
		Camera.main.transform.rotation = transform.rotation;
	}

	void Update()
	{
		
		if(selectingItem && GameManagerScript.Instant.HasCollectibleSelectionFinished())
		{
			// Matches by item name, and debug forces success. Marking the key used here is what
			// lets Start skip the chains on later loads.
			if (GameManagerScript.Instant.GetFinalSelectedCollectible() != null && GameManagerScript.Instant.GetFinalSelectedCollectible().ItemName == requiredItem.ThisItem.ItemName || debug)
			{
				GameManagerScript.Instant.SetCollectibleUsed(requiredItem.ThisItem.ItemName, true);
				triggerZone.enabled = false;
				chainSound.Play();
				chainAnimator.SetBool("Unlocked", true);
				doorTrigger.enabled = true;
				chainTrigger.enabled = false;
				triggerZone.enabled = true;
				chainPrompt.Hide();
				// Real-time wait, so the 2 seconds still pass when the time scale is zero.
				StartCoroutine(ReactivateInputAfterDelay(2.0f));
			}
			else
			{
				failAudio.Play();
			}

			selectingItem = false;
		}
	}

	private IEnumerator ReactivateInputAfterDelay(float delay)
	{
		yield return new WaitForSecondsRealtime(delay);
		InputManager.DeactiveInputs = false;
	}

	public void OpenChains()
	{
		selectingItem = true;
		GameManagerScript.Instant.StartCollectibleSelection(requiredItem.ThisItem);
	}

	public void EnterWareHouse()
	{
		// Unlike Update, this looks for the item itself in the obtained list rather than comparing
		// names.
		if(GameManagerScript.Instant.CollectiblesObtained.ObtainedItemList.Contains(requiredItem.ThisItem) || debug)
		{
			player.LockInput();
			GameManagerScript.Instant.UnlockEvent(DreamUnlockables.MallEvent.MALL_COMPLETE_FIRST_PART, true);

			//Save current player position
			GameObject camera = GameObject.Find("Main Camera");
			Debug.Log("<b>Save spawn position</b>");
			// The pose is saved before the scene load so that Start in the mall can restore it.
			GameManagerScript.Instant.SavePlayerSpawnInfo(DreamUnlockables.DreamSubLevel.MALL_MAIN, player.transform.position, player.transform.rotation, camera.transform.position, camera.transform.rotation, new List<string>() { "Warehouse" });

			StartCoroutine(EnterRoutine());
		}
		else
		{
			failAudio.Play();
		}
	}

	private IEnumerator EnterRoutine()
	{
		OpenDoor();
		// Scaled time: the 1.2 s door delay stretches or stops with Time.timeScale, before the
		// fade and the load of "Mall_WareHouse".
		yield return new WaitForSeconds(1.2f);
		fadeImage.FadeIn();
		GameManagerScript.Instant.LoadNewScene("Mall_WareHouse", 0f, 0f);
	}

	public void OpenDoor()
	{
		// Repeats the key check, so calling OpenDoor directly without the item does nothing.
		if (GameManagerScript.Instant.CollectiblesObtained.ObtainedItemList.Contains(requiredItem.ThisItem) || debug)
		{
			doorAnimator.SetBool("Open", true);
			successAudio.Play();
		}
	}

	public void CloseDoor()
	{
		doorAnimator.SetBool("Open", false);
	}
}
