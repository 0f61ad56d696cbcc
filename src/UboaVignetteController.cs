/*
 * Plays the UboaVignette clip when enabled, scaled to last InAnimationDuration seconds, and
 * deactivates itself on the first frame InputManager.Mask reads false. OnEnable resets the
 * cancelling flag, so each activation starts the check anew.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UboaVignetteController : MonoBehaviour {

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

        // With the 2-second clip, a duration of 1 gives speed 2 and a duration of 4 gives 0.5.
        anim.speed = OriginalClipDuration / InAnimationDuration;
        anim.Play("UboaVignette");
    }

	// Update is called once per frame
	void Update () {
        if (!finishedInAnimation && !cancelling)
        {
            if (!InputManager.Mask)
            {
                StartOutAnimation();
            }
        }
    }


    void StartOutAnimation()
    {
        // Deactivating stops further Update calls, and cancelling blocks the check, so this runs
        // at most once per activation.
        gameObject.SetActive(false);
        AnimatorStateInfo actual_anim_state = anim.GetCurrentAnimatorStateInfo(0);
        float animTime = actual_anim_state.normalizedTime;
        anim.speed = 2;
        cancelling = true;
    }

    public void FinishPinchInAnimation()
    {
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
