/*
 * Runs the fisherman's blood-bag-for-fish exchange. An interaction is ignored while the
 * fisherman's animator is still playing a reaction. Otherwise it asks the game manager for a
 * collectible selection of the blood bag, passing callbacks for a correct, incorrect or cancelled
 * choice. A correct choice locks the static InputManager flags, grants Baby Fish at once, and
 * starts two coroutines that run side by side: GiveFish plays the timed catch scene, and
 * EnableInputs restores input once the animation settles. A wrong choice plays a refusal and,
 * after a second, restores input and the prompt. Start closes the trigger zone for good once Baby
 * Fish is owned.
 */
using System.Collections;
using UnityEngine;

public class FishermanController : MonoBehaviour
{
    public Animator animator;
    public Animator bloodWaterAnimator;
    public Item babyFish;
    public Item bloodBag;
    public PlayerBehaviour playerController;
    public GameObject smallSplash;
    public Transform splashPosition;
    public ShowAndHide e_promptShowHide;
    public BoxCollider TriggerZone;
    public ChangeMaterial[] WaterMatChanger;
    public TriggerSystem.EventTriggerSystem trigger;
    public bool debug;

    [Header("Audio")]
    public AudioTriggerSystem fishingSound;
    public AudioTriggerSystem catchSound;
    public AudioTriggerSystem bloodBagSound;

    public void Interact()
    {
        // A debug build skips the selection entirely and runs the correct-item path directly.
        // Without a game manager and without debug, nothing happens.
        if (!IsReacting())
        {
            if (GameManagerScript.Instant != null && !debug && !GameManagerScript.Instant.HasObtainedCollectible("Baby Fish"))
            {
                GameManagerScript.Instant.StartCollectibleSelection(bloodBag, CorrectItem, IncorrectItem, null, CancelItem);
            }

            if (debug)
            {
                CorrectItem();
            }
        }
    }

    private void CorrectItem()
    {
        e_promptShowHide.Hide();
        // Disabling the trigger zone keeps the exchange from starting a second time while the
        // scene plays.
        TriggerZone.enabled = false;

        if(GameManagerScript.Instant != null)
        {
            GameManagerScript.Instant.SetCollectibleUsed("Blood Bag", true);
        }
        Debug.Log("Deactivate inputs");
        InputManager.DeactiveInputs = true;
        InputManager.DisableMovements = true;

        // The fish is recorded here, before any of the animation runs, so Interact and Start
        // already treat it as obtained.
        GameManagerScript.Instant.AddCollectible("Baby Fish", true);

        // Both coroutines clear the same input flags. EnableInputs can unlock as early as 11.5 s,
        // and GiveFish unlocks at 12.4 s (3.5 + 0.4 + 8.5), so the earlier of the two wins.
        StartCoroutine(EnableInputs());

        StartCoroutine(GiveFish());
    }

    private void IncorrectItem()
    {
        animator.SetBool("Refuse", true);
        // The Refuse flag stays set until ResetState clears it a second later.
        StartCoroutine(ResetState());
    }

    private void CancelItem()
    {
        Debug.Log("Enable inputs");

        // Only the flags are cleared here. The prompt and the trigger zone are left as they are.
        InputManager.DeactiveInputs = false;
        InputManager.DisableMovements = false;
    }

    private bool IsReacting()
    {
        // This is true while layer 0 is in any state other than FS_idle and has not yet played
        // through once (normalizedTime below 1).
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && !animator.GetCurrentAnimatorStateInfo(0).IsName("FS_idle"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private IEnumerator GiveFish()
    {
        Debug.Log("Play blood bag sound");
        bloodBagSound.Play();
        bloodWaterAnimator.Play("BloodWater_Show");
        yield return new WaitForSeconds(3.5f);

        Debug.Log("Play fishing sound");
        fishingSound.Play();
        // The splash is spawned at splashPosition with no rotation and is never destroyed here.
        Instantiate(smallSplash, splashPosition.position, Quaternion.identity);
        yield return new WaitForSeconds(0.4f);

        Debug.Log("Play catch sound");
        catchSound.Play();
        animator.SetBool("Catch", true);
        yield return new WaitForSeconds(8.5f);

        Debug.Log("Activate inputs");
        InputManager.DeactiveInputs = false;
        InputManager.DisableMovements = false;

        yield return new WaitForSeconds(0.2f);

        Debug.Log("Set abd Show baby fish");
        // The fish card appears 0.2 s after input returns.
        CanvasShow.SetAndShow(babyFish, Camera.main.GetComponent<CameraBehaviour>(), GameManagerScript.Instant.CollectiblesObtained);

        animator.SetBool("Catch", false);
        animator.Play("FS_idle");

        for (int i = 0; i < this.WaterMatChanger.Length; i++) {
			// The water materials fade back, and the blood-water object is then hidden one second
			// later.
			this.WaterMatChanger[i].FadeToTargetColor();
		}
        yield return new WaitForSeconds(1f);
        this.bloodWaterAnimator.gameObject.SetActive(false);
    }

    private IEnumerator ResetState()
    {
        // This waits one second so the Refuse animation can start before the flags are reset.
        yield return new WaitForSeconds(1);

        InputManager.DeactiveInputs = false;
        InputManager.DisableMovements = false;
        playerController.enabled = true;

        animator.SetBool("Catch", false);
        animator.SetBool("Refuse", false);

        // The prompt comes back only if the trigger still reports the player as its current
        // object.
        if(trigger.CurrentTriggerObj == playerController.gameObject)
        {
            e_promptShowHide.Show();
        }
    }

    private IEnumerator EnableInputs()
    {
        yield return new WaitForSeconds(11.5f);

        // This applies the same condition as IsReacting, polled once per frame after the fixed
        // 11.5 s wait.
        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && !animator.GetCurrentAnimatorStateInfo(0).IsName("FS_idle"))
        {
            yield return null;
        }

        Debug.Log("Enable inputs");

        InputManager.DeactiveInputs = false;
        InputManager.DisableMovements = false;
        playerController.enabled = true;
    }

	private void Start()
	{
		// The zone is enabled only while Baby Fish is missing, so the exchange can't be repeated
		// after the fish has been obtained.
		if (GameManagerScript.Instant.HasObtainedCollectible("Baby Fish"))
		{
			TriggerZone.enabled = false;
		}
		else {
			TriggerZone.enabled = true;
		}
	}
}
