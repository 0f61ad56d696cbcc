/*
 * While enabled, lets the animator on child 0 of the object named Player move it through root
 * motion and locks input. OnDisable folds the child's accumulated local offset and yaw into the
 * player root, forces the root's local Y to BasePlayerY, and resets the child to its base local
 * pose. It then fires EventOnDisable and unlocks input, either at once or after HoldPosRot has
 * pinned the final pose for HoldingTime seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class ApplyRootMotionWhileEnabled : MonoBehaviour
{
    public bool UseFinalRotation;
    public bool UseFinalPosition;

    public Vector3 FinalRotation;
    public Vector3 FinalPosition;

    public float BaseAnimatorY;

    public float BaseAnimatorYRotation;

    public float BasePlayerY;
    public float BasePlayerYRotation;

    public UnityEvent EventOnDisable;

    private bool EnableInputsWhenDone = true;

    public bool HoldFinalPositionAndRotation;

    public float HoldingTime;

    void Start()
    {

    }

    void OnEnable()
    {
        GameObject playerObj = GameObject.Find("Player");
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();
        playerAnimator.applyRootMotion = true;
        InputManager.DeactiveInputs = true;
    }

    void OnDisable()
    {

        // Movements are allowed again, but input stays locked until the end of the method or the
        // hold.
        InputManager.DisableMovements = false;
        InputManager.DeactiveInputs = true;

        GameObject playerObj = GameObject.Find("Player");
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();

        Quaternion quat = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        Vector3 diff = (quat * playerAnimator.transform.localPosition);

        quat = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        // The child's local position plus BaseAnimatorY is rotated by the player's yaw into the
        // parent's space and added to the root, so the place reached by the animation is kept when
        // the child is reset.
        diff = (quat * (playerAnimator.transform.localPosition + new Vector3(0, BaseAnimatorY, 0)));


        playerObj.transform.localPosition += diff;
        playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, BasePlayerY, playerObj.transform.localPosition.z);
        // Rotation adds the child's local angles minus its base yaw; UseFinalRotation then
        // replaces it completely.
        playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles - new Vector3(0, BaseAnimatorYRotation, 0);

        if (UseFinalRotation)
        {
            playerObj.transform.localEulerAngles = FinalRotation;
        }

        playerAnimator.applyRootMotion = false;
        playerAnimator.transform.localPosition = new Vector3(0, BaseAnimatorY, 0);
        playerAnimator.transform.localEulerAngles = new Vector3(0, BaseAnimatorYRotation, 0);

        EventOnDisable.Invoke();

        if (HoldFinalPositionAndRotation)
        {
            // Runs on GameManagerScript.Instant, so the hold does not depend on this component's
            // object.
            GameManagerScript.Instant.StartCoroutine(HoldPosRot(playerObj.transform.localPosition, playerObj.transform.localEulerAngles, playerAnimator.transform.localPosition, playerAnimator.transform.localEulerAngles));
        }
        else if (EnableInputsWhenDone)
        {
            InputManager.DeactiveInputs = false;
        }
    }
    IEnumerator HoldPosRot(Vector3 playerPos, Vector3 playerRot, Vector3 animatorPos, Vector3 animatorRot)
    {
        GameObject playerObj = GameObject.Find("Player");
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();

        float time = 0;
        // Re-applies the captured poses every frame for HoldingTime seconds, counted in scaled
        // deltaTime.
        while (time < HoldingTime)
        {
            playerObj.transform.localPosition = playerPos;
            playerObj.transform.localEulerAngles = playerRot;
            playerAnimator.transform.localPosition = animatorPos;
            playerAnimator.transform.localEulerAngles = animatorRot;
            time += Time.deltaTime;
            yield return null;
        }
        if(EnableInputsWhenDone)
        {
            InputManager.DeactiveInputs = false;
        }
    }
    void Update()
    {

    }
}
