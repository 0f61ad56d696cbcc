/*
 * Reports in IsTriggerStay whether a Player-tagged collider is inside this trigger; with two such
 * colliders, the first exit clears it.
 */
using UnityEngine;

public class DirectionalTrigger : MonoBehaviour 
{
	public bool IsTriggerStay;
	void Start () {
		IsTriggerStay = false;
	}

	void OnTriggerEnter (Collider other) 
	{
		if(other.tag == "Player")
		{
			IsTriggerStay = true;
		}
	}
	void OnTriggerExit (Collider other) 
	{
		if(other.tag == "Player")
		{
			IsTriggerStay = false;
		}
	}
}
