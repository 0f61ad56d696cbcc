/*
 * Applies a configurable force to a Rigidbody on demand. It falls back to this object's own
 * Rigidbody when none is assigned. Callers use AddRbForce, either with the inspector values or
 * with explicit ones.
 */
using UnityEngine;

public class AddForce : MonoBehaviour
{

	public Rigidbody targetRigidbody;
	public ForceMode forceMode = ForceMode.Impulse;
	public Vector3 force = new Vector3(0, 0, 0);
	public bool debugMe = false;


	// Use this for initialization
	void Start ()
	{
		// Only fills the target when none was set in the inspector or by an earlier SetRigidbody
		// call, so an explicit assignment wins.
		if (targetRigidbody == null && GetComponent<Rigidbody>() != null)
		{
			targetRigidbody = GetComponent<Rigidbody>();
		}
	}


	// Set targetRigidbody
	public void SetRigidbody (Rigidbody targetRigidbody)
	{
		this.targetRigidbody = targetRigidbody;
	}


	// Add force to targetRigidbody
	public void AddRbForce ()
	{
		AddRbForce(force, forceMode);
	}


	// Add force to targetRigidbody
	public void AddRbForce (Vector3 force, ForceMode forceMode)
	{
		// Without a target the call does nothing, including calls made before Start has looked one
		// up.
		if (targetRigidbody != null)
		{
			if (debugMe)
			{
				Debug.Log("Add " + forceMode + " force (" + force + ") to rb of object: " + targetRigidbody.gameObject.name);
			}
			targetRigidbody.AddForce(force, forceMode);
		}
	}


}
