/*
 * Moves the assigned player transform to one of two marker positions, one for entering and one for
 * leaving; rotation is left unchanged.
 */
using static DreamUnlockables;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BalconyDoor : MonoBehaviour
{
    public Transform enterTargetPos;
    public Transform leaveTargetPos;

    public Transform player;

    public void Enter()
    {
        player.position = enterTargetPos.position;
    }

    public void Leave()
    {
        player.position = leaveTargetPos.position;
    }
}
