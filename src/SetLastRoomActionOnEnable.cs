/*
 * Hands LastActionToSet to StartHandler.SetLastAction each time this object is enabled.
 */
using UnityEngine;

public class SetLastRoomActionOnEnable : MonoBehaviour
{

    public RoomAction LastActionToSet;

    void Start()
    {

    }

    void Update()
    {

    }

    private void OnEnable()
    {
        StartHandler.SetLastAction(LastActionToSet);
    }
}
