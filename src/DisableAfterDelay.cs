/*
 * Deactivates this object Delay seconds after each enable, counting real or scaled time as
 * UseRealTime chooses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableAfterDelay : MonoBehaviour
{
    public float Delay = 1f;
    public bool UseRealTime = true;

    private void OnEnable()
    {
        StartCoroutine(DisableAfterTime(Delay));
    }
    private void OnDisable()
    {
        // Disabling early drops the pending wait, so a re-enable starts a fresh full delay.
        StopAllCoroutines();
    }
    private IEnumerator DisableAfterTime(float time)
    {
        if(UseRealTime == true)
        {
            yield return new WaitForSecondsRealtime(time);
        }
        else
        {
            yield return new WaitForSeconds(time);
        }
        gameObject.SetActive(false);
    }
}
