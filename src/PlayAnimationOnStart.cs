/*
 * Plays one animator state on the player as a scripted sequence, then hands control back. The
 * coroutine disables PlayerBehaviour and input, snaps the object to a pose and plays the state
 * with root motion for a fixed time. Afterwards it folds the offset that root motion left on the
 * animator child into the parent transform and resets the child to its rest pose. It then restores
 * input and PlayerBehaviour. Start runs the coroutine with the TargetPosRot pose, and at the end
 * the component removes or disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayAnimationOnStart : MonoBehaviour
{

    /// <summary>
    /// Its world position and rotation are read in Start and applied as the object's local pose.
    /// </summary>
    public Transform TargetPosRot;
    public string AnimatorStateName;
    public float Duration = 5;
    private Animator playerAnimator;
    /// <summary>
    /// Local y and yaw that the object is given at the end of the sequence.
    /// </summary>
    public float DefaultYValue;
    public float DefaultYAngle;
    bool UseCustomAnimators = false;
    /// <summary>
    /// Rest pose of the animator child: the yaw and local y that count as no offset when root
    /// motion is baked in.
    /// </summary>
    public float AnimatorDefaultYAngle = 90;
    public float AnimatorDefaultYValue = -1.146047f;
    public bool DestroyComponentWhenFinished = true;

    // Use this for initialization
    void Start ()
    {
        // No camera, root motion on, and no extra delay before input returns.
        StartCoroutine(StartWithAnimation(AnimatorStateName,TargetPosRot.position, TargetPosRot.rotation
            .eulerAngles, Duration,
            null, true, 0.0f));
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// StartCoroutine runs up to the first yield at once, so the animator lookup happens inside
    /// Start. This setter therefore only takes effect if it is called before Start, or before a
    /// later direct call of StartWithAnimation.
    /// </summary>
    public void SetPlayerAnimator(Animator animator)
    {
        playerAnimator = animator;
    }

    public IEnumerator StartWithAnimation(string animationName, Vector3 playerPosition, Vector3 playerRotation, float duration,
        Camera camera = null, bool enableRootMotion = false, float additionalTimeBeforeInput = 0.0f)
    {
        GameObject playerObj = gameObject;
        playerObj.GetComponent<PlayerBehaviour>().enabled = false;
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;

        if (playerAnimator == null)
        {
            // Without an explicit animator, the Animator on the first child is used. The baking
            // steps below rely on this parent/child split.
            playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();
        }

        playerAnimator.applyRootMotion = enableRootMotion;
        InputManager.DeactiveInputs = true;

        if (camera != null)
            camera.enabled = true;

        float time = 0.0f;
        
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;

        time = 0;
        playerAnimator.Play(animationName);

        while (time < duration)
        {
            time += Time.deltaTime;
            // Set again every frame, so input stays off for the full duration even if other code
            // clears the flag.
            InputManager.DeactiveInputs = true;
            yield return null;
        }

        if (camera != null)
            camera.enabled = false;

        // Root motion has moved the child. Its local offset, with y measured from the rest value,
        // is rotated by the parent yaw and added to the parent. For example, a parent yaw of 90
        // and a child offset of (0, 0, 2) give (2, 0, 0). The y is then overwritten by
        // DefaultYValue.
        Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y,
            Vector3.up);
        Vector3 rotatedTranslation = rotate * new Vector3(playerAnimator.transform.localPosition.x,
            playerAnimator.transform.localPosition.y - AnimatorDefaultYValue, playerAnimator.transform.localPosition.z);

        playerObj.transform.localPosition += rotatedTranslation;
        playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, DefaultYValue,
                playerObj.transform.localPosition.z);

        // The child's yaw beyond its rest angle is added to the parent, along with its x and z
        // angles.
        playerObj.transform.localEulerAngles += new Vector3(playerAnimator.transform.localEulerAngles.x,
             playerAnimator.transform.localEulerAngles.y - AnimatorDefaultYAngle, playerAnimator.transform.localEulerAngles.z);

        playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
        playerAnimator.transform.localEulerAngles = new Vector3(0, AnimatorDefaultYAngle, 0);

        time = 0.0f;

        // With additionalTimeBeforeInput above 0, the bake repeats every frame, so motion the
        // animation still applies keeps moving the parent. Start passes 0, so there the loop is
        // skipped.
        while (time < additionalTimeBeforeInput)
        {
            rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y,
                Vector3.up);
            rotatedTranslation = rotate * new Vector3(playerAnimator.transform.localPosition.x,
                playerAnimator.transform.localPosition.y - AnimatorDefaultYValue, playerAnimator.transform.localPosition.z);

            playerObj.transform.localPosition += rotatedTranslation;
            playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, DefaultYValue,
                playerObj.transform.localPosition.z);

            playerObj.transform.localEulerAngles += new Vector3(playerAnimator.transform.localEulerAngles.x,
                 playerAnimator.transform.localEulerAngles.y - AnimatorDefaultYAngle, playerAnimator.transform.localEulerAngles.z);

            playerAnimator.transform.localPosition = new Vector3(0, AnimatorDefaultYValue, 0);
            playerAnimator.transform.localEulerAngles = new Vector3(0, AnimatorDefaultYAngle, 0);

            time += Time.deltaTime;
            yield return null;
        }

        rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y,
            Vector3.up);
        rotatedTranslation = rotate * new Vector3(playerAnimator.transform.localPosition.x,
            playerAnimator.transform.localPosition.y - AnimatorDefaultYValue, playerAnimator.transform.localPosition.z);

        playerObj.transform.localPosition += rotatedTranslation;
        playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, DefaultYValue,
                playerObj.transform.localPosition.z);

        playerObj.transform.localEulerAngles += new Vector3(playerAnimator.transform.localEulerAngles.x,
            DefaultYAngle, playerAnimator.transform.localEulerAngles.z);

        // The final yaw is set to DefaultYAngle, whatever the sum above produced.
        playerObj.transform.localEulerAngles = new Vector3(playerObj.transform.localEulerAngles.x, DefaultYAngle,
            playerObj.transform.localEulerAngles.z);

        // Root motion is switched off and the child is returned to its rest pose before input and
        // PlayerBehaviour come back.
        playerAnimator.applyRootMotion = false;
        playerAnimator.transform.localPosition = new Vector3(0, AnimatorDefaultYValue, 0);
        playerAnimator.transform.localEulerAngles = new Vector3(0, AnimatorDefaultYAngle, 0);
        InputManager.DeactiveInputs = false;
        playerObj.GetComponent<PlayerBehaviour>().enabled = true;

        // Removes the component, or only disables it when DestroyComponentWhenFinished is false.
        if(DestroyComponentWhenFinished)
        {
            Destroy(this);
        }
        else
        {
            enabled = false;
        }
    }
}
