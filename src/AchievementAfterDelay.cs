/*
 * Unlocks the chosen achievement through the game manager Delay seconds after enabling, in scaled
 * or unscaled time depending on UseRealTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementAfterDelay : MonoBehaviour {

    public bool UseRealTime;
    public SteamManager.Achievements Achievement;
    public float Delay = 1f;
    void OnEnable()
    {
        StartCoroutine(AchieveAfterTime(Delay));
    }

    void OnDisable()
    {
        // Disabling cancels a pending unlock, and re-enabling starts the full wait again.
        StopAllCoroutines();
    }

    IEnumerator AchieveAfterTime(float time)
    {
        if (UseRealTime)
            yield return new WaitForSecondsRealtime(time);
        else
            yield return new WaitForSeconds(time);

        GameManagerScript.Instant.UnlockAchievement(Achievement);
    }
}
