/*
 * Runs a feeding interaction with a creature. Interact opens the collectible selection with
 * babyFish and routes the outcome to CorrectItem or IncorrectItem. A correct item records its use,
 * unlocks the event, locks player input and starts timed coroutines for the receive animation, the
 * splash, the sounds and the player's give animation. EnableInputs then restores input and
 * destroys the object once ShowSplash has set splashDone. A wrong item plays the refuse reaction
 * and then resets the animator flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StroberController : MonoBehaviour {

    public Animator animator;
    public Item babyFish;
    public ShowAndHide showAndHide;
    public InstantiateObject instantiateObj;
    public PlayerBehaviour playerController;
    public GameObject oldItem;
    public GameObject smallSplash;
    public Collider interactionCollider;
    public Collider stroberCollider;
    public Transform splashPosition;
    public bool debug;
    public GameObject CollectibleToEnable;
    /// <summary>
    /// Set last by ShowSplash. EnableInputs waits for it before destroying the object.
    /// </summary>
    private bool splashDone;

    public AudioTriggerSystem idleSound;
    public AudioTriggerSystem receiveSound;
    public AudioTriggerSystem foodDropWaterSound;
    public AudioTriggerSystem stroberSplashSound;
    public AudioTriggerSystem refuseSound;

    public void Interact()
    {
        // Ignored while the creature is still playing a reaction.
        if (!IsReacting())
        {
            // Umbrella jump stays off during the selection. IncorrectItem and ShowSplash turn it
            // back on.
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaJumpOn = false;
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("UmbrellaJump", false);
            // IncorrectItem is passed for two of the outcome callbacks.
            GameManagerScript.Instant.StartCollectibleSelection(babyFish, CorrectItem, IncorrectItem, null, IncorrectItem);
        }
    }

    void CorrectItem()
    {
        if (GameManagerScript.Instant != null)
        {
            // Recorded only when the game manager exists; the steps below run either way.
            GameManagerScript.Instant.SetCollectibleUsed("Baby Fish", true, -1);
            GameManagerScript.Instant.UnlockEvent(DreamUnlockables.DocksEvent.DOCKS_FEED_STROBER_FISH);

            CollectibleToEnable.SetActive(true);
        }

        showAndHide.Hide();
        // Both colliders are switched off so the interaction cannot start again.
        interactionCollider.enabled = false;
        stroberCollider.enabled = false;
        PlayerInput.Instance.forcedInput = 0.49f;
        PlayerInput.Instance.ForceInput = true;
        InputManager.DeactiveInputs = true;
        // Input stays off until EnableInputs restores it.
        StartCoroutine(CorrectItemRoutine());
    }

    IEnumerator CorrectItemRoutine()
    {
        // Timeline from here: at 2 s the receive animation starts, and at 6 s the player's
        // GiveItem plays. At 7.8 s the splash appears with the food drop sound, and at 10.65 s the
        // object is instantiated with the splash sound.
        yield return new WaitForSeconds(2);
        PlayerInput.Instance.ForceInput = false;
        receiveSound.Play();
        animator.SetBool("Receive", true);
        // Both coroutines start at the same moment, so ShowSplash's 5.8 s wait lines up with the
        // delayed food drop sound.
        StartCoroutine(EnableInputs());
        StartCoroutine(ShowSplash());
        foodDropWaterSound.PlayDelayed(5.8f);
        yield return new WaitForSeconds(4);
        PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("GiveItem");
    }

    void IncorrectItem()
    {
        refuseSound.Play();
        animator.SetBool("Refuse", true);
        idleSound.PlayDelayed(2f);
        // Clears the Refuse flag after 1 s, so a later Interact can start again.
        StartCoroutine(ResetState());
        PlayerBehaviour.PlayerBehaviourInstance.UmbrellaJumpOn = true;
    }

    bool IsReacting()
    {
        // True while layer 0 is in a state other than SO_idle whose first play has not finished,
        // that is, with normalized time below 1.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 &&
            !animator.GetCurrentAnimatorStateInfo(0).IsName("SO_idle"))
        {
            return true;
        }
        return false;
    }

    IEnumerator ShowSplash()
    {
        yield return new WaitForSeconds(5.8f);
        Instantiate(smallSplash, splashPosition.position, Quaternion.identity);
        oldItem.SetActive(false);
        yield return new WaitForSeconds(2.85f);
        instantiateObj.InstantiateObj();
        stroberSplashSound.Play();
        PlayerBehaviour.PlayerBehaviourInstance.UmbrellaJumpOn = true;
        splashDone = true;
    }

    IEnumerator ResetState()
    {
        yield return new WaitForSeconds(1);
        animator.SetBool("Receive", false);
        animator.SetBool("Refuse", false);
    }

    IEnumerator EnableInputs()
    {
        // Gives the Receive transition time to leave SO_idle. While the animator is still in
        // SO_idle, the loop below would end at once.
        yield return new WaitForSeconds(.5f);

        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 &&
               !animator.GetCurrentAnimatorStateInfo(0).IsName("SO_idle"))
        {
            yield return null;
        }

        yield return new WaitForSeconds(.5f);
        InputManager.DeactiveInputs = false;
        InputManager.DisableMovements = false;
        playerController.enabled = true;

        yield return new WaitForSeconds(1.5f);
        // The object is destroyed only once ShowSplash has finished, so its final steps always run.
        yield return new WaitUntil(() => splashDone);
        Destroy(transform.gameObject);
    }

    void Start()
    {
        // Once the event is unlocked, the object is deactivated at load so the feeding cannot
        // happen again.
        if (GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_FEED_STROBER_FISH))
        {
            gameObject.SetActive(false);
        }
        else
        {
            idleSound.Play();
        }
    }
}
