/*
 * Snaps the player onto a target pose when triggered, zeroes the animator's Direction and Speed
 * parameters and then switches on an action trigger object.
 */
using static DreamUnlockables;
using UnityEngine;

public class BedAnimHandler : MonoBehaviour
{
    public Transform player;
    public Animator playerAnimator;
    public Transform targetPosition;
    public float rotationSpeed = 10f;
    public float moveSpeed = 5f;

    public GameObject actionTrigger;

    private bool isAnimating;

    /// <summary>
    /// Starts the active animation.
    /// </summary>
    public void StartAnimation()
    {
        // isAnimating is never cleared here, so only the first call starts the coroutine and later
        // calls do nothing.
        if (!isAnimating)
        {
            isAnimating = true;
            StartCoroutine(GoToFinalPosition());
        }
    }

    /// <summary>
    /// Just a coroutine to set the position and rotation
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator GoToFinalPosition()
    {
        player.rotation = targetPosition.rotation;
        player.position = targetPosition.position;
        playerAnimator.SetFloat("Direction", 0.0f);
        playerAnimator.SetFloat("Speed", 0.0f);
        actionTrigger.SetActive(true);
        // All the work happens before this single yield, in the same frame that StartAnimation
        // runs.
        yield return null;
    }
}
