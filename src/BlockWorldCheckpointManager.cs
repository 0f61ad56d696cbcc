/*
 * Sends the player back to the checkpoint nearest their current position. It makes that checkpoint
 * the player's save point, calls LostHealth(100) and locks input. A coroutine then unlocks input
 * one second after Player.Dead turns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockWorldCheckpointManager : MonoBehaviour
{
    public Health Player;
    public List<CheckPoint> Checkpoints = new List<CheckPoint>();

    public void SetPlayerToCheckpoint()
    {
        CheckPoint closest = FindClosestCheckpoint();

        // With an empty list no checkpoint is found and nothing happens.
        if(closest != null)
        {
            Player.SavePoint = closest.transform;
            Player.LostHealth(100);
            InputManager.DeactiveInputs = true;

            StartCoroutine(UnlockInput());
        }
    }

    private CheckPoint FindClosestCheckpoint()
    {
        Transform PlayerTransform = Player.transform;
        CheckPoint ClosestCheckpoint = null;
        // Checkpoints farther away than this starting distance are never chosen. On equal
        // distances the earlier list entry is kept.
        float closestDistance = 1000000000;

        int CheckpointAmount = Checkpoints.Count;
        for(int i = 0; i < CheckpointAmount; i++)
        {
            float dist = Vector3.Distance(PlayerTransform.position, Checkpoints[i].transform.position);
            if(dist < closestDistance)
            {
                ClosestCheckpoint = Checkpoints[i];
                closestDistance = dist;
            }
        }

        return ClosestCheckpoint;
    }

    private IEnumerator UnlockInput()
    {
        while(Player.Dead)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);
        InputManager.DeactiveInputs = false;
    }
}
