/*
 * Moves an object forward every frame at MoveSpeed while following is on, and can first steer it
 * toward Target. Steering turns yaw and pitch at separate rates and can zero chosen Euler axes.
 * StartFollow and StopFollow switch the motion on and off, and OnDrawGizmos draws the intermediate
 * steering directions as rays.
 */
using UnityEngine;

public class FollowTargetSmooth : MonoBehaviour {

	public Transform Target;
	public float MoveSpeed = 2f;
    public float RotationSpeedY = 5f;
    public float RotationSpeedX = 2f;
    public bool Rotate;
	public bool LockX;
	public bool LockY;
	public bool LockZ;

	private bool Follow;

    public bool Following {
		get { return Follow; }
    }

    public void StartFollow() {
        Follow = true;
    }

    public void StopFollow() {
        Follow = false;
    }

    public void SetTarget(Transform newTarget) {
        Target = newTarget;
    }

    public void LateUpdate() {
        if (Follow) {
            if (Rotate) {
                // Yaw comes from the target projected to this object's height, and pitch from the
                // full direction. RotateTowards limits each turn to its speed in radians per
                // second, and the zero magnitude delta keeps forward at unit length.
                Vector3 targetDir = Target.position - transform.position;

				Vector3 targetPosXZ = new Vector3(Target.position.x, transform.position.y, Target.position.z);
				Vector3 targetDirY = targetPosXZ - transform.position;

                Vector3 newDirY = Vector3.RotateTowards(transform.forward, targetDirY, RotationSpeedY * Time.deltaTime, 0.0f);
                Vector3 newDirX = Vector3.RotateTowards(transform.forward, targetDir, RotationSpeedX * Time.deltaTime, 0.0f);

                // The horizontal components come from the yaw result and the vertical one from the
                // pitch result, so each axis turns at its own rate.
                Vector3 finalDir = new Vector3(newDirY.x, newDirX.y, newDirY.z);

                transform.rotation = Quaternion.LookRotation(finalDir);

				// Locked axes are zeroed after the look rotation. For example, LockX keeps the
				// object level by removing pitch.
				if (LockX || LockY || LockZ) {
					transform.localEulerAngles = new Vector3 (LockX ? 0 : transform.localEulerAngles.x,
						LockY ? 0 : transform.localEulerAngles.y,
						LockZ ? 0 : transform.localEulerAngles.z);
				}
            }
            
            // Forward motion happens even with Rotate off, along whatever facing the object
            // already has.
            transform.position += transform.forward * Time.deltaTime * MoveSpeed;
        }
    }

	void OnDrawGizmos ()
	{
        Vector3 targetDir = Target.position - transform.position;
		Vector3 newDirX = Vector3.RotateTowards(transform.forward, targetDir, RotationSpeedY * Time.deltaTime, 0.0f);
		Gizmos.color = Color.red;
		Gizmos.DrawRay (transform.position, newDirX * 2);

		Vector3 targetPosXZ = new Vector3(Target.position.x, transform.position.y, Target.position.z);
		Vector3 targetDirY = targetPosXZ - transform.position;
		Vector3 newDirY = Vector3.RotateTowards(transform.forward, targetDirY, RotationSpeedY * Time.deltaTime, 0.0f);
		Gizmos.color = Color.green;
		Gizmos.DrawRay (transform.position, newDirY * 2);

		Vector3 newDirZ = Vector3.RotateTowards(transform.forward, targetDir, RotationSpeedX * Time.deltaTime, 0.0f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawRay (transform.position, newDirZ * 2);

		Vector3 finalDir = new Vector3(newDirY.x, newDirZ.y, newDirY.z);
		Gizmos.color = Color.magenta;
		Gizmos.DrawRay (transform.position, finalDir * 2);
	}
}
