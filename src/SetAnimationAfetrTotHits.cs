/*
 * Counts knife contacts. Each contact before the Hits-th fires OnGetHitEvent, the Hits-th fires
 * LastHitEvent, and each one unlocks the KILL_NPC achievement. After a counted hit, the Wait
 * coroutine keeps wait set for DeleayBetwenHits seconds, and contacts in that window are ignored.
 * GetKilled jumps straight to the final hit, and OnEnable resets the count and the lock.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SetAnimationAfetrTotHits : MonoBehaviour
{
    public UnityEvent OnGetHitEvent;
    public UnityEvent LastHitEvent;
    int HitCount;

    [Range(0, 20)]
    public int Hits = 3;

    public float DeleayBetwenHits = 0.5f;

    void OnTriggerEnter(Collider other)
    {
        if (other.name != "v03MA_assets_joint_Knife")
            return;

        // Once HitCount equals Hits, contacts are ignored until OnEnable runs; with Hits at 0,
        // every contact is ignored.
        if (HitCount == Hits)
            return;

        if (wait)
            return;

        HitCount++;

        if (HitCount == Hits)
        {
            LastHitEvent.Invoke();
            GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.KILL_NPC);
        }
        else
        {
            GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.KILL_NPC);
            OnGetHitEvent.Invoke();
        }

        StartCoroutine(Wait());
    }

    public void GetKilled()
    {
        if (wait)
            return;

        HitCount = Hits;
        GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.KILL_NPC);
        LastHitEvent.Invoke();
        StartCoroutine(Wait());
    }

    public void OnEnable()
    {
        HitCount = 0;
        wait = false;
    }

    bool wait;

    IEnumerator Wait()
    {
        wait = true;
        float timer = Time.time;

        while (Time.time - timer < DeleayBetwenHits)
        {
            yield return null;
        }

        wait = false;
    }
}
