/*
 * Relays knife hits to the linked NPC. A trigger collider whose name equals ItemName calls
 * KnifeEnter at most once per InvincibilityTiem seconds, counting from Start.
 */
using UnityEngine;

public class NPCBody : MonoBehaviour {

    public NPC NonPlayerCharater;
    public string ItemName;
    private float m_Timer;
    public float InvincibilityTiem = 0.6f;

	void Start () {
        m_Timer = Time.time;
	}

    public void OnTriggerEnter(Collider other)
    {
        if (other.name == ItemName)
        {
            if (Time.time - m_Timer < InvincibilityTiem)
            {
                return;
            }

            m_Timer = Time.time;
            //SOLO PER DEBUG
            Debug.Log("hit!");
            NonPlayerCharater.KnifeEnter();
        }
    }

}
