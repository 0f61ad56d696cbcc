using UnityEngine;
using System.Collections;
 
public class RotateTowards : MonoBehaviour 
{
	public bool LockX;
	public bool LockY;
	public bool LockZ;
	private Vector3 CurrentTarget;
	public float RotationSpeed = 1;
	
	private float Progress;
	private bool Rotating;
	
	/// <summary>
	/// Turns this object towards a target with RotateTowards, keeping the locked quaternion
	/// components unchanged.
	/// </summary>
	public void Rotate(Transform targetTransform)
	{
		Rotate(targetTransform.position);
	}
	
	public void Rotate(Vector3 targetPosition)
	{
		CurrentTarget = targetPosition;
		
		// A new target during a running turn only resets Progress. The running coroutine picks up
		// the new target.
		Progress = 0;
		
		if(!Rotating)
			StartCoroutine(RotateRoutine());
	}
 
	IEnumerator RotateRoutine()
	{
		Rotating = true;
	
		// Nothing shown ever advances Progress, so this loop keeps turning every frame until the
		// coroutine is stopped.
		while(Progress < 1)
		{
			Quaternion currentRotation = transform.rotation;
			Quaternion newRotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(CurrentTarget - transform.position), Time.deltaTime * RotationSpeed);
            // Locking copies raw quaternion components, not Euler axes, so a locked result is
            // generally not a unit rotation.
            transform.rotation = new Quaternion(LockX ? currentRotation.x : newRotation.x, LockY ? currentRotation.y : newRotation.y, LockZ ? currentRotation.z : newRotation.z, newRotation.w);

			yield return null;
		}

		Quaternion currentRotation2 = transform.rotation;
		transform.LookAt(CurrentTarget);
        transform.rotation = new Quaternion(LockX ? currentRotation2.x : transform.rotation.x, LockY ? currentRotation2.y : transform.rotation.y, LockZ ? currentRotation2.z : transform.rotation.z, transform.rotation.w);


        Rotating = false;
	}
}
