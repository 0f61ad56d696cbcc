/*
 * Component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class RagdollSetUp : MonoBehaviour {

	void Start () {	
	}
	
	void Update () {	
	}
}
