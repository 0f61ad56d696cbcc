/*
 * Starts and stops two AudioTriggerSystem themes on request; starting the shop theme also records
 * the flute-room entry event with the game manager.
 */
using UnityEngine;
using static DreamUnlockables;

public class BackgroundMusicHandler : MonoBehaviour
{
    public AudioTriggerSystem mallTheme;
    public AudioTriggerSystem shopTheme;

    public void PlayMallTheme()
    {
        mallTheme.Play();
    }
    public void StopMallTheme()
    {
        mallTheme.Stop();
    }

    public void PlayShopTheme()
    {
        // Unlock this upon entering
        GameManagerScript.Instant.UnlockEvent(MallEvent.MALL_ENTER_FLUTE_ROOM, true);

        shopTheme.Play();
    }
    public void StopShopTheme()
    {
        shopTheme.Stop();
    }
}
