/*
 * Forwards open and close sound calls to the assigned MallDoor.
 */
using UnityEngine;

public class StaffDoorSound : MonoBehaviour
{
    public MallDoor DoorSound;

    public void PlayOpenSound()
    {
        DoorSound.PlayOpenSound();
    }

    public void PlayCloseSound()
    {
        DoorSound.PlayCloseSound();
    }
}
