/*
 * Briefly takes this object out of its layer after the collider named ColliderName passes fully
 * through it. Entry records the side the collider came from. Only an exit on the far side moves
 * the object to layer 0 and shifts it by OffSet, added for left-to-right and subtracted for
 * right-to-left. It then starts a coroutine that sets layer 14 after TimeToWaitBeforeReactivate
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeactiveClamps : MonoBehaviour 
{

	public string ColliderName;
	public float TimeToWaitBeforeReactivate = 0.5f;
	private Direction m_ColliderDirection;
    public enum Direction { LeftToRight, RightToLeft };
	private	Vector3 EntriPosition;
    public Vector3 OffSet;
	private float m_Timer;
	private WaitForSeconds m_WaitTime;
	// Use this for initialization
	void Start () 
	{
		// The wait is built once here, so changing the delay later has no effect.
		m_WaitTime = new WaitForSeconds(TimeToWaitBeforeReactivate);
	}

	void OnTriggerEnter (Collider other) 
	{
		if(other.name == ColliderName) 
		{
			EntriPosition = other.transform.position;
			if(EntriPosition.x < transform.position.x)
			{
				m_ColliderDirection = Direction.LeftToRight;
			}
			else
			{
				m_ColliderDirection = Direction.RightToLeft;
			}
		}
	}
    void OnTriggerExit(Collider other)
    {
        if (other.name == ColliderName)
        {
            if(m_ColliderDirection == Direction.LeftToRight)
            {
                // Leaving on the same side it entered changes nothing.
                if(other.transform.position.x > transform.position.x)
                {
                    gameObject.layer = 0;
                    // The shift stays after the layer returns.
                    transform.localPosition += OffSet;
                    StartCoroutine(ReSetClamp());
                }
            }
            else
            {
                if (other.transform.position.x < transform.position.x)
                {
                    gameObject.layer = 0;
                    transform.localPosition -= OffSet;
                    StartCoroutine(ReSetClamp());
                }
            }
		}

	}

	IEnumerator ReSetClamp() 
	{
		yield return m_WaitTime;
		gameObject.layer = 14;
	}
}
