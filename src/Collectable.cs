/*
 * Handles a collectable the player picks up by walking into its trigger. Awake hides the object
 * and fires OnAlreadyObtainedEvent when CheckItem returns null. OnTriggerEnter spawns a button
 * prompt under the object or under its first child. While the player stays inside, the Interact
 * input either calls GetItem directly or first turns the player model toward the object through
 * LookAtObjectCR. GetItem records the item with GameManagerScript according to the name of
 * InventoryList, then shows it through CanvasShow; for the "Jellyfish" list it plays a timeline
 * cutscene instead. The prompt instance in clone is shared by the trigger callbacks, GetItem and
 * DestroyPrompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Linq;
using UnityEngine.Timeline;
using UnityEngine.Playables;

public class Collectable : MonoBehaviour
{
    /// <summary>
    /// When false, OnTriggerEnter spawns no prompt unless the player's controller reports a
    /// collision below, that is, the player is grounded.
    /// </summary>
    public bool AllowTriggeringInAir = true;
    
    public MonoBehaviour[] ScriptsToActivateWhenCollected;
    public Item ThisItem;
    public GameObject Button;
    public GameObject TemariArc;
    public InventoryItemList InventoryList;
    public Vector3 PromptOffSet;
    public bool UsePromptRotation;
    /// <summary>
    /// The same ground gate, applied to the interact check in OnTriggerStay; by default, pressing
    /// interact in the air does nothing.
    /// </summary>
    public bool AllowInteractInAir = false;
    /// <summary>
    /// When set, GetItem plays PickUpAnimation on the animator captured in OnTriggerEnter and
    /// blocks input before the delayed item display.
    /// </summary>
    public bool PickUp = false;
    public bool LookAtObject = false;
    public string PickUpAnimation = "PickUp";
    public float SecondsToWait = 1f;
    /// <summary>
    /// Selects the delayed CanvasShow.WaitToShowItem path in GetItem; combined with LookAtObject it
    /// also blocks input before the player turns.
    /// </summary>
    public bool WaitToShow = false;

    [SerializeField] int secondTextSize = 10;
    [SerializeField] int SpaceBetween = 10;
    public UnityEvent MyEventOnCollect;
    public UnityEvent OnAlreadyObtainedEvent;

    private GameObject Player;
    /// <summary>
    /// The prompt spawned in OnTriggerEnter; OnTriggerExit, the jellyfish branch of GetItem and
    /// DestroyPrompt destroy it through this reference.
    /// </summary>
    private GameObject clone;
    /// <summary>
    /// Assigned only in OnTriggerEnter from the player's first child; GetItem uses it when PickUp
    /// is set.
    /// </summary>
    private Animator m_PlayerAnimator;

    public GameObject CameraForJellyfishFade;
    /// <summary>
    /// Found under the JellyfishCutscene child in GetItem, attached to the camera for the cutscene,
    /// and put back under JellyfishCutscene by DisableAfterDelay.
    /// </summary>
    private Transform FadeCircle;
    private Transform FadeFull;
    /// <summary>
    /// Lets the jellyfish branch of GetItem start the cutscene once, even if interact is pressed
    /// again on later frames.
    /// </summary>
    private bool jellyFishEventStarted;

    public bool SetCustomColor = false;
    public Color CustomItemTextColor = Color.white;

    void Awake()
    {
        jellyFishEventStarted = false;
        // CheckItem returns null when InventoryList is unset, when the item is already in
        // ObtainedItemList, or when ThisItem is itself null; each case fires the event and
        // deactivates the object.
        if (CheckItem(ThisItem) == null)
        {
            OnAlreadyObtainedEvent.Invoke();
            gameObject.SetActive(false);
        }

        if (ThisItem == null)
        {
            Debug.LogError("ThisItem has not been set!");
            return;
        }

        Debug.Log("Result from checkItem with item " + ThisItem.ItemName + ": " + CheckItem(ThisItem));
    }

    private void OnTriggerEnter(Collider other)
    {   
        // Matching is by the GameObject name "Player", not by tag.
        if (other.name == "Player")
        {
            m_PlayerAnimator = other.transform.GetChild(0).GetComponent<Animator>();

            if (PlayerBehaviour.PlayerBehaviourInstance != null)
            {
                // When no PlayerBehaviour instance exists, the grounded check is skipped after
                // logging, and the prompt still appears.
                if (!AllowTriggeringInAir && !PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
                {
                    return;
                }
            }
            else
            {
                Debug.LogError("Tried to check for collision with ground to show prompt, but there is no player behaviour instance.");
            }

            // Refreshes ThisItem through CheckItem, which yields null if the item has since
            // entered the obtained list or the list is unset.
            ThisItem = CheckItem(ThisItem);

            bool hasChild = true;
            
            // GetChild(0) throws when there are no children; the catch turns that into hasChild =
            // false, so the prompt goes under the object itself instead of under its first child.
            try
            {
                Transform child = transform.GetChild(0);
            }
            catch (Exception)
            {
                hasChild = false;
            }
            
            if (!hasChild)
            {
                clone = Instantiate (Button, transform.position, Quaternion.identity);
                clone.transform.SetParent(transform);
                // The offset is added to the world position after parenting, so PromptOffSet acts
                // as a world-space displacement from the parent's position.
                clone.transform.position += PromptOffSet;
            }
            else
            {
                clone = Instantiate(Button, transform.GetChild(0).position, Quaternion.identity);
                clone.transform.SetParent(transform.GetChild(0));
                clone.transform.position += PromptOffSet;
            }

            // The Button prefab must carry a LookAtObj component; its target is set to the main
            // camera.
            clone.GetComponent<LookAtObj> ().target = Camera.main.gameObject.transform;
            // Exactly one icon child is switched on: ShowBtmKeyboard for the KeyBoard controller
            // type, ShowBtmPS4 for any other type.
            if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard) {
				clone.transform.Find ("ShowBtmKeyboard").gameObject.SetActive (true);
			} else {
				clone.transform.Find ("ShowBtmPS4").gameObject.SetActive (true);
			}
		}
	}
		
	private void OnTriggerExit(Collider other)
	{
		if (other.name == "Player") {
			Destroy (clone);
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.name == "Player")
		{
			if (PlayerBehaviour.PlayerBehaviourInstance != null)
			{
				if (!AllowInteractInAir && !PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
				{
					return;
				}
			}
			// Checked on every stay callback; with LookAtObject set, each call that sees Interact
			// starts another LookAtObjectCR, which ends by calling GetItem.
			if (InputManager.Interact)
			{
                if (LookAtObject)
                {
                    if (WaitToShow)
                    {
                        // Input is blocked before turning only when WaitToShow is set; otherwise
                        // input stays live during the turn.
                        InputManager.DeactiveInputs = true;
                    }
                    StartCoroutine(LookAtObjectCR());
                }
                else
                {
                    GetItem();
                }
            }
		}
	}

    public void GetItem()
    {
        // A non-accumulating item that GameManagerScript already lists by name is ignored, so
        // repeated calls do nothing; accumulating items pass this check every time.
        if (!ThisItem.canBeAccumulated && GameManagerScript.Instant.HasObtainedCollectible(ThisItem.ItemName))
        {
            return;
        }

        // The collect event and script activation run before the inventory-list branches, so they
        // also run on jellyfish calls that the jellyFishEventStarted guard then stops.
        MyEventOnCollect.Invoke();
        SetActiveObjects();
        string ItemName = ThisItem.ItemName;

        // The branch depends on the name of the InventoryList object. "Jellyfish" plays a cutscene
        // and returns early. "ArtRewards" and "Collectibles" only record the item. Any other name
        // may grant a player effect.
        if (InventoryList.name == "Jellyfish")
        {
            if (jellyFishEventStarted)
            {
                return;
            }

            if (clone != null)
            {
                Destroy(clone);
            }
            

            jellyFishEventStarted = true;

            GameManagerScript.Instant.AddCollectible(ThisItem.ItemName, true);
            FadeCircle = transform.Find("JellyfishCutscene").Find("FadeCircle");
            FadeFull = transform.Find("JellyfishCutscene").Find("FadeFull");

            if (FadeCircle == null || FadeFull == null)
            {
                Debug.LogError("Fade objects for jellyfish not found.");
            }

            // Parenting the fade objects to the main camera and placing them 3 units in front of
            // it, facing it, makes them move with the camera during the cutscene.
            FadeCircle.parent = Camera.main.transform;
            FadeFull.parent = Camera.main.transform;

            FadeCircle.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 3f;
            FadeFull.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 3f;

            FadeCircle.LookAt(Camera.main.transform);
            FadeFull.LookAt(Camera.main.transform);

            // Output track 0 of the director's timeline is bound to the first child of the object
            // named "Player", so the timeline drives that child.
            var timeline = (TimelineAsset)transform.Find("JellyfishCutscene").GetComponent<PlayableDirector>().playableAsset;
            TrackAsset outputTrack = timeline.GetOutputTrack(0);
            transform.Find("JellyfishCutscene").GetComponent<PlayableDirector>().SetGenericBinding(outputTrack, GameObject.Find("Player").transform.GetChild(0).gameObject);
            transform.Find("JellyfishCutscene").GetComponent<PlayableDirector>().enabled = true;
            // The wait is the timeline duration minus 0.1 s; for example, a 5 s timeline gives 4.9
            // s. The return skips the CanvasShow display below.
            StartCoroutine(DisableAfterDelay((float)timeline.duration - 0.1f));
            return;
        }

        if (InventoryList.name == "ArtRewards") 
        {
            // ArtRewards entries are recorded as Item objects; Collectibles are recorded as Item
            // objects when accumulating and by name otherwise.
            GameManagerScript.Instant.AddCollectible(ThisItem, true);
        }
        else if (InventoryList.name == "Collectibles")
        {
            if (ThisItem.canBeAccumulated)
            {
                GameManagerScript.Instant.AddCollectible(ThisItem, true);
            }
            else
            {
                GameManagerScript.Instant.AddCollectible(ThisItem.ItemName, true);
            }
        }
        else {
            if (SetCustomColor)
            {
                // Set here so the colour is in place before the CanvasShow display at the end of
                // GetItem.
                GameManagerScript.Instant.SetItemGetTextColor(CustomItemTextColor);
            }

            // Each recognised name records an effect and sets the matching PlayerBehaviour flag.
            // Temari also enables TemariArc, and Lantern also unlocks SCHOOL_GET_LANTERN. An
            // unrecognised name records nothing but still reaches the display below.
            switch (ItemName)    
            {
                case "Umbrella":
                    GameManagerScript.Instant.AddEffect (ItemName, true);
                    PlayerBehaviour.PlayerBehaviourInstance.UmbrellaOn = true;
                    break;
                case "Knife":
                    GameManagerScript.Instant.AddEffect (ItemName, true);
					PlayerBehaviour.PlayerBehaviourInstance.KnifeOn = true;
                    break;
                case "Hamsa":
                    GameManagerScript.Instant.AddEffect (ItemName, true);
					PlayerBehaviour.PlayerBehaviourInstance.HamsaOn = true;
                    break;
                case "Flute":
                    GameManagerScript.Instant.AddEffect (ItemName, true);
					PlayerBehaviour.PlayerBehaviourInstance.FluteOn = true;
                    break;
                case "Kobito":
                    GameManagerScript.Instant.AddEffect (ItemName, true);
					PlayerBehaviour.PlayerBehaviourInstance.KobitoOn = true;
                    break;
                case "Temari":
                    GameManagerScript.Instant.AddEffect (ItemName, true);
                    TemariArc.SetActive(true);
					PlayerBehaviour.PlayerBehaviourInstance.TemariOn = true;
                    break;
                case "Lantern":
                    GameManagerScript.Instant.UnlockEvent<DreamUnlockables.SchoolEvent>(DreamUnlockables.SchoolEvent.SCHOOL_GET_LANTERN, true);
                    GameManagerScript.Instant.AddEffect(ItemName, true);
                    PlayerBehaviour.PlayerBehaviourInstance.LanternOn = true;
					break;
                case "Mafura":
                    GameManagerScript.Instant.AddEffect(ItemName, true);
                    PlayerBehaviour.PlayerBehaviourInstance.MafuraOn = true;
                    break;
                case "UboaMask":
                    GameManagerScript.Instant.AddEffect(ItemName, true);
                    PlayerBehaviour.PlayerBehaviourInstance.MaskOn = true;
                    break;
            }
        }

        // There are three display paths. PickUp animates, locks input and waits SecondsToWait.
        // WaitToShow waits without animating or locking. Otherwise the item shows at once and the
        // object is deactivated here.
        if (PickUp) {
			m_PlayerAnimator.Play(PickUpAnimation);
            InputManager.DeactiveInputs = true;

            StartCoroutine(CanvasShow.WaitToShowItem(this.gameObject, SecondsToWait, ThisItem, Camera.main.GetComponent<CameraBehaviour>(), InventoryList));
        }
        else if (WaitToShow)
        {
            StartCoroutine(CanvasShow.WaitToShowItem(this.gameObject, SecondsToWait, ThisItem, Camera.main.GetComponent<CameraBehaviour>(), InventoryList));
        }
        else
        {
            CanvasShow.SetAndShow(ThisItem, Camera.main.GetComponent<CameraBehaviour>(), InventoryList);
            this.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Checks if the item has already been picked up
    /// </summary>
    /// <param name="i">This item</param>
    private Item CheckItem (Item i)
    {
        // Both a missing list and an already-obtained item return null, so callers cannot tell the
        // two apart.
        if (InventoryList == null)
        {
            Debug.LogError("Inventory List hasn't been set!");
            return null;
        }

        // The match uses == against each entry of ObtainedItemList.
        if (InventoryList.ObtainedItemList.Exists(x => x == i))
        {
            return null;
        }

        return i;
    }

    private void SetActiveObjects()
    {
        // A null array is skipped; each listed behaviour is enabled, and none are ever disabled
        // here.
        if (ScriptsToActivateWhenCollected != null)
        {
            for (int i=0; i<ScriptsToActivateWhenCollected.Length; i++)
            {
                ScriptsToActivateWhenCollected[i].enabled = true;
            }
        }
    }

    private IEnumerator DisableAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The fade objects go back under JellyfishCutscene before deactivation, so they do not
        // stay attached to the camera.
        FadeCircle.parent = transform.Find("JellyfishCutscene");
        FadeFull.parent = transform.Find("JellyfishCutscene");
        gameObject.SetActive(false);
    }

    IEnumerator LookAtObjectCR()
    {
        Transform model = null;
        Animator anim = null;
        // The model comes from PlayerBehaviour's Anim transform; the fallback uses the parent of
        // the Animator on the first child of the first CharacterController3D found.
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            model = PlayerBehaviour.PlayerBehaviourInstance.Anim.transform;
            anim = PlayerBehaviour.PlayerBehaviourInstance.Anim;
        }
        else
        {
            CharacterController3D character = FindObjectOfType<CharacterController3D>();
            if (character != null)
            {
                anim = character.transform.GetChild(0).GetComponent<Animator>();
                model = anim.transform.parent;
            }
        }

        // The target rotation is found by turning the model with LookAt, reading the result and
        // restoring originalRotation, so nothing visibly snaps.
        Quaternion originalRotation = model.rotation;
        Vector3 originalLocalEulerAngles = model.localEulerAngles;

        // Get the rotation of the player when looking at the item
        if (transform.childCount > 0)
        {  
            model.LookAt(new Vector3(transform.GetChild(0).position.x, model.position.y, transform.GetChild(0).position.z));
        }
        else
        {
            model.LookAt(new Vector3(transform.position.x, model.position.y, transform.position.z));
        }
        model.LookAt(new Vector3(transform.position.x, model.position.y, transform.position.z));
        Quaternion targetRotation = model.rotation;
        // After this, originalLocalEulerAngles holds the target's local yaw in y, while x and z
        // keep their original values.
        originalLocalEulerAngles = new Vector3(originalLocalEulerAngles.x, model.localEulerAngles.y, originalLocalEulerAngles.z);
        // Go back to the orinal rotation and save local euler angles. 
        model.rotation = originalRotation;

        // DeltaAngle gives the signed shortest difference in -180..180. For example, current 350
        // and target 10 give 20 degrees, which exceeds 5, so the turn runs; within ±5 degrees the
        // model is not turned.
        float DeltaLookAtAngle = Mathf.DeltaAngle(model.localEulerAngles.y, originalLocalEulerAngles.y);
        Debug.Log("Delta angle " + DeltaLookAtAngle + " Original y: " + model.localEulerAngles.y + "target y: " + originalLocalEulerAngles.y);

        if (DeltaLookAtAngle > 5 || DeltaLookAtAngle < -5)
        {
            Debug.Log("Starting to rotate player towards item.");
            float progress = 0;
            while (progress < 1)
            {
                // The sign compares the y components of the two quaternions, not the yaw angles.
                anim.SetFloat("Direction", targetRotation.y < originalRotation.y ? -1f : 1f);
                anim.SetFloat("isMoving", 0.2f);

                model.rotation = Quaternion.Lerp(originalRotation, targetRotation, progress);

                // Progress grows by twice deltaTime, so the turn takes about half a second,
                // roughly 30 frames at 60 fps.
                progress += Time.deltaTime * 2f;

                yield return null;
            }
            
            Debug.Log("Finished rotating player towards item.");
            anim.SetFloat("Direction", 0f);
            anim.SetFloat("isMoving", 0f);
        }

        // GetItem runs whether or not a turn happened.
        GetItem();
    }

    /// <summary>
    /// Destroys the instantiated prompt.
    /// </summary>
    public void DestroyPrompt()
    {
        if (clone != null)
        {
            Destroy(clone);
        }
    }
}
