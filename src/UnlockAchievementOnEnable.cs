/*
 * Asks the game manager to unlock AchievementToUnlock every time this object is enabled.
 */
using UnityEngine;

public class UnlockAchievementOnEnable : MonoBehaviour
{
    public SteamManager.Achievements AchievementToUnlock;

    void OnEnable()
    {
        GameManagerScript.Instant.UnlockAchievement( AchievementToUnlock );
    }
}
