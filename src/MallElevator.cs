/*
 * Runs one end of a linked elevator pair. It tracks what stands in its trigger, teleports those
 * objects to the connected elevator, closes the door once the current animation has finished, and
 * steps a floor indicator light through marker positions. Door state comes in through DoorIsOpen
 * and DoorIsClosed, and CancelElevator acts only while the door is marked open. The floor light
 * sequence depends on direction, and an Invalid direction moves nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MallElevator : MonoBehaviour
{
    public Transform portPosition;
    public Vector3 offset;
    public Vector3 rotation;
    public MallElevator connectedElevator;
    public GameObject elevatorControlLight;
    public GameObject elevatorFloorLight;
    public List<Transform> elevatorFloorLightPositions = new List<Transform>();
    public GameObject elevatorDirectionLightUp;
    public GameObject elevatorDirectionLightDown;
    public Animator elevatorAnimator;
    public EscalatorVerticalDirection direction = EscalatorVerticalDirection.Invalid;
    public AudioTrigger elevatorCloseSound;
    /// <summary>
    /// Cached waits reused by the coroutines.
    /// </summary>
    WaitForSeconds waitHalfSecond = new WaitForSeconds(0.5f);
    WaitForSeconds waitSecond = new WaitForSeconds(1f);

    /// <summary>
    /// Holds one entry per trigger enter. List.Remove drops only the first match, so an object that
    /// entered twice stays listed until it has exited twice.
    /// </summary>
    private List<GameObject> enteredObjects = new List<GameObject>();
    bool doorOpen;

    public void DoorIsOpen()
    {
        doorOpen = true;
    }

    public void DoorIsClosed()
    {
        doorOpen = false;
    }

    public void CancelElevator()
    {
        if (doorOpen)
        {
            StartCoroutine(CloseElevatorRoutine());
        }
    }

    IEnumerator CloseElevatorRoutine()
    {
        // Waits until the current state on layer 0 has played through once, that is, until its
        // normalized time reaches 1.
        while (elevatorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return null;
        }
        elevatorAnimator.Play("Elevator_Close");
        elevatorCloseSound.Play();

        DoorIsClosed();
    }

    void OnTriggerEnter(Collider other)
    {
        enteredObjects.Add(other.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        enteredObjects.Remove(other.gameObject);
    }

    public void PortObj()
    {
        for (int i = 0; i < enteredObjects.Count; i++)
        {
            // Every listed object moves to the connected elevator's portPosition plus this
            // elevator's offset, and takes the connected elevator's rotation as its local Euler
            // angles.
            enteredObjects[i].transform.position =
                new Vector3(connectedElevator.portPosition.transform.position.x + offset.x,
                connectedElevator.portPosition.transform.position.y + offset.y,
                connectedElevator.portPosition.transform.position.z + offset.z);
            enteredObjects[i].transform.localEulerAngles = connectedElevator.rotation;
        }
    }

    public void MoveFloorLight(bool arrival)
    {
        StartCoroutine(MoveFloorLightRoutine(arrival));
    }

    /// <summary>
    /// For a Down elevator, moving up counts as an arrival; for any other direction it counts as a
    /// departure. MoveFloorLightDown uses the reverse mapping.
    /// </summary>
    public void MoveFloorLightUp()
    {
        if (direction == EscalatorVerticalDirection.Down)
        {
            MoveFloorLight(true);
        }
        else
        {
            MoveFloorLight(false);
        }
    }

    public void MoveFloorLightDown()
    {
        if (direction == EscalatorVerticalDirection.Down)
        {
            MoveFloorLight(false);
        }
        else
        {
            MoveFloorLight(true);
        }
    }

    /// <summary>
    /// Each step waits one second. Up needs at least four positions: a departure shows 1, 2, 3 and
    /// an arrival shows 2, 1, 0. Down uses the last three positions: a departure goes from last to
    /// third-to-last, and an arrival goes in reverse. For example, with four positions and
    /// direction Up, MoveFloorLightUp lights 1, then 2, then 3 over two seconds.
    /// </summary>
    IEnumerator MoveFloorLightRoutine(bool arrival)
    {
        Debug.Log("Move floor light");
        switch (direction)
        {
            case EscalatorVerticalDirection.Up:
                {
                    if (arrival == false)
                    {
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[1].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[2].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[3].position;
                    }
                    else
                    {
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[2].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[1].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[0].position;
                    }

                    break;
                }
            case EscalatorVerticalDirection.Down:
                {
                    if (arrival == false)
                    {
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[elevatorFloorLightPositions.Count - 1].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[elevatorFloorLightPositions.Count - 2].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[elevatorFloorLightPositions.Count - 3].position;
                        yield return waitSecond;
                    }
                    else
                    {
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[elevatorFloorLightPositions.Count - 3].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[elevatorFloorLightPositions.Count - 2].position;
                        yield return waitSecond;
                        elevatorFloorLight.transform.position = elevatorFloorLightPositions[elevatorFloorLightPositions.Count - 1].position;
                        yield return waitSecond;
                    }

                    break;
                }
        }
    }
}
