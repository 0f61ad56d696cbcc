/*
 * Hides Ona at wake-up. Ona is shown and the Yuki Onna docks event unlocked when the player
 * reaches this trigger within Ona_max_time seconds of the recorded entry time.
 */
using UnityEngine;

public class OnaEvent_ExitTrigger : MonoBehaviour
{
    public GameObject Ona;
    public ScriptableFloat Ona_enter_time;
    public ScriptableFloat Ona_max_time;
    void Awake()
    {
        Ona.SetActive(false);
    }

    private void OnTriggerEnter(Collider _col)
    {
        if (_col.gameObject.tag == "Player")
        {
            // Zero means no entry has been recorded. Clearing it after a success stops a second
            // touch from firing again.
            if (Ona_enter_time.MyValue > 0 && Time.time < (Ona_enter_time.MyValue + Ona_max_time.MyValue))
            {
                Ona_enter_time.MyValue = 0;
                Ona.SetActive(true);
                GameManagerScript.Instant.UnlockEvent(DreamUnlockables.DocksEvent.DOCKS_YUKI_ONNA, true);
            }
        }
    }
}
