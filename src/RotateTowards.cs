/*
 * Turns this object toward a stored point with Quaternion.RotateTowards, at most RotationSpeed
 * times deltaTime degrees a frame, keeping each locked Euler axis at its current angle.
 */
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
	/// Turns this object towards a target with RotateTowards, keeping the locked Euler angles
	/// unchanged.
	/// </summary>
	public void Rotate(Transform targetTransform)
	{
		Rotate(targetTransform.position);
	}
	
	/// <summary>
	/// The point is copied, so a moving target is not tracked unless Rotate is called again.
	/// </summary>
	public void Rotate(Vector3 targetPosition)
	{
		CurrentTarget = targetPosition;
		
		Progress = 0;
		
		// A call while the routine runs only replaces the point and Progress; no second coroutine
		// starts.
		if(!Rotating)
			StartCoroutine(RotateRoutine());
	}
 
	IEnumerator RotateRoutine()
	{
		Rotating = true;
	
		while(Progress < 1)
		{
			Quaternion currentRotation = transform.rotation;
			Quaternion newRotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(CurrentTarget - transform.position), Time.deltaTime * RotationSpeed);
            // Rebuilding from Euler angles keeps the locked axes; for example, LockX leaves pitch
            // alone. RotationSpeed 90 at 60 fps turns 1.5 degrees per frame.
            transform.rotation = Quaternion.Euler(LockX ? currentRotation.eulerAngles.x : newRotation.eulerAngles.x, LockY ? currentRotation.eulerAngles.y : newRotation.eulerAngles.y, LockZ ? currentRotation.eulerAngles.z : newRotation.eulerAngles.z);

			yield return null;
		}

		Quaternion currentRotation2 = transform.rotation;
		transform.LookAt(CurrentTarget);
        transform.rotation = Quaternion.Euler(LockX ? currentRotation2.eulerAngles.x : transform.eulerAngles.x, LockY ? currentRotation2.eulerAngles.y : transform.eulerAngles.y, LockZ ? currentRotation2.eulerAngles.z : transform.eulerAngles.z);


        Rotating = false;
	}
}
