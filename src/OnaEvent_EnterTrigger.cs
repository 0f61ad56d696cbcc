/*
 * Stores in a shared ScriptableFloat the time the player entered this trigger. The value is reset
 * to zero when the object wakes.
 */
using UnityEngine;

public class OnaEvent_EnterTrigger : MonoBehaviour
{
    public ScriptableFloat Ona_enter_time;

    void Awake()
    {
        Ona_enter_time.MyValue = 0;
    }

    void OnTriggerEnter(Collider _col)
    {
        if (_col.gameObject.tag == "Player")
        {
            Ona_enter_time.MyValue = Time.time;
        }
    }

}
