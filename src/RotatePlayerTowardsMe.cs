/*
 * Turns the player's first child to face this object on the horizontal plane, then runs the Events
 * trigger system. RotateObj ignores calls while a turn is in progress. The coroutine waits out any
 * jump, lerps from the start rotation to the goal while setting animator parameters, then zeroes
 * them and clears the flag.
 */
using UnityEngine;
using System.Collections;
using TriggerSystem;

public class RotatePlayerTowardsMe : MonoBehaviour
{
    [Tooltip("Events triggered after the rotation is done")]
    public EventTriggerSystem Events;

    private bool rotating;
    public float RotationSpeed = 120.0f;

    public void RotateObj()
    {
        if(!rotating)
        {
            rotating = true;
            StartCoroutine(Rotate());
        }
    }

    private IEnumerator Rotate()
    {
        if(PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            while(PlayerBehaviour.PlayerBehaviourInstance.isJumping)
            {
                yield return null;
            }
        }

        Transform player = PlayerBehaviour.PlayerBehaviourInstance.transform.GetChild(0);

        Quaternion originalRotation = player.rotation;
        // Using the player's own height means LookAt changes only yaw; the original rotation is
        // restored right after, so this step only computes the goal.
        player.LookAt(new Vector3(transform.position.x, player.position.y, transform.position.z));
        Quaternion targetRotation = player.rotation;
        player.rotation = originalRotation;

        float progress = 0;
        while(progress < 1)
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat("Direction", targetRotation.y < originalRotation.y ? -1 : 1f);
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat("isMoving", 0.2f);
            player.rotation = Quaternion.Lerp(originalRotation, targetRotation, progress);
            // Progress grows by deltaTime times RotationSpeed each frame; at the default 120 and
            // 60 fps that is 2, so the loop ends after one frame and the final assignment snaps to
            // the goal.
            progress += Time.deltaTime * RotationSpeed;
            yield return null;
        }
        player.rotation = targetRotation;

        PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat("Direction", 0);
        PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat("isMoving", 0);

        if(Events != null)
        {
            Events.ExecuteOnCall();
        }

        rotating = false;
    }
}
