/*
 * When the collider named TriggerName enters, starts the Painblob's falling animation and stops
 * forcing player input.
 */
using UnityEngine;

public class PainblobTrigger : MonoBehaviour
{
	public Painblob MyPainblob;

	public string TriggerName;

	private void OnTriggerEnter(Collider other)
	{
		if(other.name == TriggerName)
        {
			MyPainblob.PlayAnimatio("FallingFace");
			PlayerInput.Instance.ForceInput = false;
		}
	}
}
