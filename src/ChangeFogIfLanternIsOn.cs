/*
 * Each frame, checks whether the player's Lantern effect has changed. On each change it sets the
 * fog's scale to 0.76 when on and 1 when off, and fires the matching event.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChangeFogIfLanternIsOn : MonoBehaviour
{
    public SphericalFog FogToCheck;
    public PlayerBehaviour Player;
    public UnityEvent EventWhenOn;
    public UnityEvent EventWhenOff;

    /// <summary>
    /// This is the last seen lantern state. Because it starts false, a lantern that is already on
    /// runs the on branch in the first Update.
    /// </summary>
    bool previousIsOn = false;


    private void Start()
    {
    }

    private void Update()
    {
        if (Player.IsUsingEffect("Lantern") != previousIsOn)
        {
            previousIsOn = !previousIsOn;

            if (previousIsOn)
            {
                FogToCheck.scaleFactor = 0.76f;
                EventWhenOn.Invoke();
            }
            else
            {
                FogToCheck.scaleFactor = 1f;
                EventWhenOff.Invoke();
            }
        }
    }
}
