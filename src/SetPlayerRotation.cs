/*
 * Sets or adds to the local yaw of TargetPlayerObject, or of the player's animator transform when
 * none is assigned; both methods zero pitch and roll.
 */
using UnityEngine;

public class SetPlayerRotation : MonoBehaviour
{
    public GameObject TargetPlayerObject;

    public void SetRotation(float yRotation)
    {
        if (TargetPlayerObject != null)
        {
            TargetPlayerObject.transform.localEulerAngles = new Vector3(0, yRotation, 0);
        }
        else
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles = new Vector3(0, yRotation, 0);
        }
    }

    public void ApplyRotation(float yRotation)
    {
        if (TargetPlayerObject != null)
        {
            // This adds to the stored yaw; for example, 350 plus 20 gives 370, which Unity reads
            // back as 10.
            TargetPlayerObject.transform.localEulerAngles = new Vector3(0, TargetPlayerObject.transform.localEulerAngles.y + yRotation, 0);
        }
        else
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles = new Vector3(0, PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles.y + yRotation, 0);
        }
    }
}
