/*
 * Walks the player to a target point by writing stick values into InputManager while normal input
 * is switched off, then restores input and runs Events. Move and MoveInverted each start one
 * coroutine. The Moving flag is set on the coroutine's first line, before it yields, so a second
 * start is blocked until the walk ends. The target point takes the player's height at the start of
 * the walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TriggerSystem;

public class MovePlayerToPosition : MonoBehaviour
{
    public Transform TargetPosition;
    public float DistanceOffset;
    public EventTriggerSystem Events;

    private bool Moving = false;

    public float RotationSpeed = 1f;
    public float MovementSpeed = 1f;

    #region Public Methods
    public void Move()
    {
        if (!Moving)
        {
            // Both flags are restored only when the routine gets within DistanceOffset, so
            // stopping the coroutine earlier leaves input switched off.
            InputManager.AllowReactivatingEffects = false;
            InputManager.DeactiveInputs = true;
            StartCoroutine(MoveRoutine());
        }
    }

    public void MoveInverted()
    {
        if (!Moving)
        {
            InputManager.AllowReactivatingEffects = false;
            InputManager.DeactiveInputs = true;
            StartCoroutine(MoveInvertedRoutine());
        }
    }
    #endregion

    #region Coroutines
    IEnumerator MoveRoutine()
    {
        Moving = true;

        // Waits for any jump, and then any effect in use, to finish before steering begins.
        if (PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.isJumping)
        {
            while (PlayerBehaviour.PlayerBehaviourInstance.isJumping)
            {
                yield return null;
            }
        }

        if (PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect(string.Empty))
        {
            while (PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect(string.Empty))
            {
                yield return null;
            }
        }

        Transform player = PlayerBehaviour.PlayerBehaviourInstance.transform;
        Vector3 targetPos = new Vector3(TargetPosition.position.x, player.position.y, TargetPosition.position.z);

        // The large starting value makes sure the loop body runs at least once.
        float distance = 999999f;

        while (distance > DistanceOffset)
        {
            // This vector points from the target to the player, so it is negated below to steer
            // toward the target.
            Vector3 directionToTarget = player.position - targetPos;

            // Stick values scale with distance and are not clamped here. With the player 4 units
            // past the target on x and MovementSpeed 0.5, LeftX is -2.
            InputManager.LeftX = directionToTarget.x * -1f * MovementSpeed;
            InputManager.LeftY = directionToTarget.z * -1f * MovementSpeed;
            
            distance = Vector3.Distance(player.position, targetPos);

            
            yield return null;
        }

        Moving = false;

        InputManager.AllowReactivatingEffects = true;
        InputManager.DeactiveInputs = false;

        if (Events != null)
        {
            Events.ExecuteOnCall();
        }
    }

    /// <summary>
    /// Works like MoveRoutine with three differences: it does not wait for a jump, it reapplies the
    /// input flags every frame, and it writes the offset without negating it, so the stick points
    /// from the target toward the player.
    /// </summary>
    IEnumerator MoveInvertedRoutine ()
    {
        Moving = true;

        if (PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect(string.Empty))
        {
            while (PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect(string.Empty))
            {
                yield return null;
            }
        }

        Transform player = PlayerBehaviour.PlayerBehaviourInstance.transform;
        Vector3 targetPos = new Vector3(TargetPosition.position.x, player.position.y, TargetPosition.position.z);

        float distance = 999999f;

        while (distance > DistanceOffset)
        {
            InputManager.AllowReactivatingEffects = false;
            InputManager.DeactiveInputs = true;

            Vector3 directionToTarget = player.position - targetPos;
            
            InputManager.LeftX = directionToTarget.x * MovementSpeed;
            InputManager.LeftY = directionToTarget.z * MovementSpeed;
            
            distance = Vector3.Distance(player.position, targetPos);
            

            yield return null;
        }

        Moving = false;

        InputManager.AllowReactivatingEffects = true;
        InputManager.DeactiveInputs = false;

        if (Events != null)
        {
            Events.ExecuteOnCall();
        }
    }
    #endregion

    private void OnDrawGizmos()
    {
        if (Moving)
        {
            Transform player = PlayerBehaviour.PlayerBehaviourInstance.transform;
            Vector3 targetPos = new Vector3(TargetPosition.position.x, player.position.y, TargetPosition.position.z);
            Vector3 directionToTarget = player.position - targetPos;

            Gizmos.color = Color.yellow;
            // While a walk runs, this draws the player-minus-target vector starting at the player,
            // which is a line pointing away from the target.
            Gizmos.DrawLine(PlayerBehaviour.PlayerBehaviourInstance.transform.position, PlayerBehaviour.PlayerBehaviourInstance.transform.position + directionToTarget);
        }
    }
}
