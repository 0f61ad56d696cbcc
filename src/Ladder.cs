/*
 * Both trigger handlers check for a Player-tagged collider and then take no action.
 */
using UnityEngine;

public class Ladder : MonoBehaviour {

	void OnTriggerEnter (Collider col) {
		if(col.tag == "Player") {
		}
	}
	void OnTriggerExit (Collider col) {
		if(col.tag == "Player") {
        }
	}
}
