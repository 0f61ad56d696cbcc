/*
 * Tracks whether the box is in place; CheckBox snaps it back to its Start position when it is not.
 */
using UnityEngine;

public class Puzzle2Handler : MonoBehaviour {

	public GameObject box;
	
	public bool boxInPlace = false;
	
	private Vector3 boxStartPos;

	void Start() {
		boxInPlace = true;
		boxStartPos = box.transform.position;
	}

	public void BoxInPlace() {
		boxInPlace = true;
	}

	public void BoxNotInPlace() {
		boxInPlace = false;
	}

	public void CheckBox() {
		if(!boxInPlace) {
			box.transform.position = boxStartPos;
		}
	}
}
