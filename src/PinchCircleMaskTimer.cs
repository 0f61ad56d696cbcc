/*
 * Drives a pinch mask effect alongside the player's animator. Enabling it plays the mask and
 * HalfPinch clips and locks movement; releasing InputManager.Pinch before the in-clip finishes
 * plays both back from the mirrored point and unlocks movement. SetPlayerAnimatorReference must be
 * called before each enable, because OnEnable uses the reference and FinishPinchOutAnimation
 * clears it. FinishPinchInAnimation and FinishPinchOutAnimation are public and are not called in
 * this code.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PinchCircleMaskTimer : MonoBehaviour {

    [Range(1, 4)]
    public float InAnimationDuration = 2;

    float OriginalClipDuration = 2;

    Animator anim;

    bool cancelling;
    bool finishedInAnimation;


    Animator playerAnimRef;
	void Start () {
		
	}

    void OnEnable()
    {
        if (anim == null)
            anim = gameObject.GetComponent<Animator>();

        cancelling = false;
        finishedInAnimation = false;

        // Scales playback so the clip lasts InAnimationDuration seconds: with the 2-second clip
        // and a duration of 4, speed is 0.5.
        anim.speed = OriginalClipDuration / InAnimationDuration;
        anim.Play("PinchCircleMask");
        playerAnimRef.Play("HalfPinch");
        InputManager.DisableMovements = true;
    }

	// Update is called once per frame
	void Update () {
        if (!finishedInAnimation && !cancelling)
        {
            if(!InputManager.Pinch)
            {
                AnimatorStateInfo actual_anim_state = playerAnimRef.GetCurrentAnimatorStateInfo(0);
                float animTime = actual_anim_state.normalizedTime;
                Debug.Log("Cancelling pinch with actual time " + animTime + " and new time " + (1 - animTime));
                playerAnimRef.Play("HalfPinchBackwards", 0, 1 - animTime);
                playerAnimRef.speed = 1;
                StartPinchOutAnimation();
            }
        }
    }


    void StartPinchOutAnimation()
    {
        AnimatorStateInfo actual_anim_state = anim.GetCurrentAnimatorStateInfo(0);
        float animTime = actual_anim_state.normalizedTime;
        // Starts the out clip at the point mirrored from the end of the in clip, so normalized
        // time 0.3 becomes 0.7, then plays it at double speed.
        anim.Play("PinchCircleMaskOut",0, 1 - animTime);
        anim.speed = 2;
        cancelling = true;
        InputManager.DisableMovements = false;
    }

    public void FinishPinchInAnimation()
    {
        finishedInAnimation = true;

        InputManager.DisableMovements = false;
        InputManager.DeactiveInputs = true;
        playerAnimRef.Play("WakeUp");

        if (SceneManager.GetActiveScene().name == "Room")
            StartPinchOutAnimation();
    }

    public void FinishPinchOutAnimation()
    {
        cancelling = false;
        playerAnimRef = null;
        gameObject.SetActive(false);
    }

    public void SetPlayerAnimatorReference(Animator playerAnim)
    {
        playerAnimRef = playerAnim;
    }
}
