/*
 * Pairs a dream level with a scene door and pushes that level and the visibility flag onto the
 * door's object.
 */
using UnityEngine;

[System.Serializable]
public class Door
{
    public DreamUnlockables.DreamLevel targetLevel;
    public LevelDoor doorInstance;
    public bool active;

    public void CheckDoorState()
    {
        doorInstance.targetLevel = targetLevel;
        if (active)
        {
            doorInstance.gameObject.SetActive(true);
        }
        else
        {
            doorInstance.gameObject.SetActive(false);
        }
    }
}
