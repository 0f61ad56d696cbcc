/*
 * Each LateUpdate, even in the editor, faces Target using Vector3.left as up, but only while
 * Roatate is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class KyuKyu : MonoBehaviour {
	
	public bool Roatate;
	public Transform Target;

	
	void LateUpdate () {

		if(Roatate)
			transform.LookAt(Target.position, Vector3.left);
	}
}
