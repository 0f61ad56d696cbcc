/*
 * Switches a TV on or off by swapping the renderer's second material between a random screen and
 * an off material, with a light and sounds. In the dream room scene, turning it on offers
 * cartridge selection if either cartridge has been collected. A chosen cartridge starts PlayAoOni,
 * which moves to the TV camera, locks input, pins the player in front of the console, and plays
 * animations for 3 seconds. It then records the last action, sets the time scale to zero and loads
 * that cartridge's scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomTV : MonoBehaviour 
{
	public int materialIndex;
	[Space]
	public Material offMaterial;
	public Renderer tvRenderer;
	public GameObject TVLight;
	public RelativePlayerCamera TvCamera;
	public RelativePlayerCamera RoomCamera;
	public ShowAndHide TvPrompt;
	public List<Material> randomShownScreens = new List<Material>();
	[Header("Sounds")]
	public AudioTrigger onSound;
	public AudioTrigger offSound;
	public AudioTrigger activeSound;
	bool on = false;

	// Use this for initialization
	void Start () 
	{
		if (tvRenderer == null) 
		{
			tvRenderer = this.GetComponent<Renderer> ();
		}
	}

	public void Interact()
	{
		// PlayAoOni disables the RoomTV it finds, so further interactions are ignored once a
		// cartridge sequence starts.
		if (!this.enabled)
			return;

		if (!on)
		{
			TurnOn ();
		}
		else
		{
			TurnOff ();
		}
	}

	public void TurnOn()
	{
		on = true;
		// The integer Random.Range excludes its upper bound, giving an index from 0 to Count - 1.
		// The list must not be empty.
		Material randomScreen = randomShownScreens[Random.Range(0, randomShownScreens.Count)];
		Material[] mats = new Material[]{ tvRenderer.materials [0], randomScreen};
		// Renderer.materials returns a copy, so the whole array has to be assigned back. Slot 0 is
		// kept and slot 1 becomes the screen.
		tvRenderer.materials = mats;
		onSound.Play ();
		if (TVLight != null) 
			TVLight.SetActive (true);
		activeSound.PlayDelayed (0.25f);
			
		if (GameManagerScript.Instant != null && GameManagerScript.Instant.CurrentSceneName == "Room Dream Version")
		{
			if (GameManagerScript.Instant.HasObtainedCollectible ("Ao Oni Cartridge") || GameManagerScript.Instant.HasObtainedCollectible ("Witch Cartridge")) {
				// StartDreamCartridge is the callback for the chosen item. A null selection does
				// nothing.
				GameManagerScript.Instant.StartCartridgeSelection(StartDreamCartridge, null);
			}
		}
	}

	public void TurnOff()
	{
		on = false;
		Material[] mats = new Material[] {tvRenderer.materials [0], offMaterial};
		tvRenderer.materials = mats;
		activeSound.Stop ();
		RoomCamera.SetCameraActive();		
		if (TVLight != null) 
			TVLight.SetActive (false);
		offSound.PlayDelayed (0.2f);

	}

	public void StartDreamCartridge(Item selectedItem)
	{
		if (selectedItem == null)
			return;

		// Names are matched exactly, and any other item is ignored. Both cases reuse the same
		// coroutine with a different scene name.
		switch (selectedItem.ItemName) {
		case "Ao Oni Cartridge":
			StartCoroutine(PlayAoOni("AoOniMainGame"));
			break;
		
		case "Witch Cartridge":
			StartCoroutine(PlayAoOni("WitchGame"));
			break;
		}
	}

	IEnumerator PlayAoOni(string SceneToLoad)
	{
		TvCamera.SetCameraActive ();
		TvPrompt.Hide ();
		// This finds the first RoomTV in the scene, which is not necessarily this component.
		RoomTV TvTrigger = GameObject.FindObjectOfType<RoomTV> ();
		if (TvTrigger != null) {
			TvTrigger.enabled = false;
		}
		InputManager.AllowReenablingInputs = false;
		InputManager.DeactiveInputs = true;
		InputManager.DisableMovements = true;
		GameObject playerObj = GameObject.Find ("Player");
		GameObject famicomAnimatedObj = GameObject.Find ("FamicomAnimatedObjects");

		Vector3 FamiconPosition = new Vector3 (-3.141f, -0.999f, 2.949f);
		playerObj.transform.localPosition = FamiconPosition;
		playerObj.transform.localEulerAngles = new Vector3 (0, 205.77f, 0);

		Animator playerAnim = playerObj.transform.GetChild(0).GetComponent<Animator>();
		Animator famicomAnim = famicomAnimatedObj.GetComponent<Animator>();

		playerAnim.transform.localPosition = new Vector3 (0, 0, 0);
		playerAnim.transform.localEulerAngles = new Vector3 (0, 0, 0);
		playerAnim.applyRootMotion = true;
		GameObject.Find ("Virtual_Camera_Room_Trigger").SetActive(false);
		float time = 0;

		// Position, rotation and the input lock are re-applied every frame for 0.3 s, pinning the
		// player in place before the animations start.
		while (time < 0.3f) {
			time += Time.deltaTime;
			InputManager.DeactiveInputs = true;
			playerObj.transform.localPosition = FamiconPosition;
			playerObj.transform.localEulerAngles = new Vector3 (0, 205.77f, 0);
			playerAnim.transform.localPosition = new Vector3 (0, 0, 0);
			playerAnim.transform.localEulerAngles = new Vector3 (0, 0, 0);
			yield return null;
		}
		time = 0;

		playerAnim.Play("PlayFamicom");
		famicomAnim.Play("Famicom_Objects");
		while (time < 3f) 
		{
			time += Time.deltaTime;
			yield return null;
		}
		string sceneName = SceneToLoad;
		StartHandler.SetLastAction (RoomAction.Famicon);
		// Time is frozen before the scene load, and nothing in this method restores the time
		// scale.
		Time.timeScale= 0;
		GameManagerScript.Instant.LoadNewScene(sceneName);
	}
}
