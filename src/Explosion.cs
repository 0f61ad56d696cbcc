/*
 * Pushes rigidbodies away from a point with Unity's explosion force and sets each one spinning.
 * Targets come from affectedObjects, which is filled in the Inspector or through
 * AddExplosionTarget. When lookForObjects is on, bodies found by a sphere overlap are added as
 * well, and the list is cleared again at the end of the same call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour {
	public bool Visualize;
	public float range;
	public float strength;
	public Transform explosionCenter;
	public bool lookForObjects;
	public List<Rigidbody> affectedObjects = new List<Rigidbody>();

	void Start () {

	}

	public void AddExplosionTarget (Rigidbody target) {
		affectedObjects.Add (target);
	}

	public void Explode () {
		Explode (range, strength, explosionCenter.position);
	}

	public void Explode (float exploRange, float exploStrength, Vector3 exploCenter)
	{
		if (lookForObjects) {
			Collider[] cols = Physics.OverlapSphere (exploCenter, exploRange);
			for (int i = 0; i < cols.Length; i++) {
				Rigidbody rigid = cols [i].GetComponent<Rigidbody> ();
				if (rigid != null) {
					affectedObjects.Add (rigid);
				}
			}
		}

		for (int i = 0; i < affectedObjects.Count; i++) {
            if (affectedObjects[i] != null) {
                affectedObjects[i].AddExplosionForce (exploStrength, exploCenter, exploRange);
                // The spin axis is the unit vector from this object's transform (not from
                // exploCenter) to the body, which gives a spin of one radian per second.
                Vector3 rotationPerSecond = (affectedObjects[i].transform.position - transform.position).normalized;
                affectedObjects[i].angularVelocity = rotationPerSecond;
            }
		}

		// Clearing also drops targets that were added by hand. With scanning off the list
		// persists, so every call pushes the same bodies again.
		if (lookForObjects) {
			affectedObjects.Clear ();
		}
	}

    private void OnDrawGizmos() {
        if(Visualize && explosionCenter != null) {
            Gizmos.color = new Color(0, 1, 0, 0.2f);
            Gizmos.DrawSphere(explosionCenter.position, range);

            Gizmos.color = new Color(1, 0, 0, 0.4f);
            for (int i = 0; i < affectedObjects.Count; i++) {
                if(affectedObjects[i] != null) {
                    Vector3 rotationPerSecond = (affectedObjects[i].transform.position - transform.position).normalized;
                    Gizmos.DrawCube(affectedObjects[i].transform.position, new Vector3(0.5f, 0.5f, 0.5f));
                }
            }
        }
    }
}
