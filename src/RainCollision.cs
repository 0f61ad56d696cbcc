/*
 * Spawns pooled effect objects where rain particles hit a surface. Start caches the particle
 * system and a reusable event list. Each collision callback reads the collision events, skips some
 * surface orientations, and places a randomly chosen pooled object. Each object sits at the hit
 * point, faces along the surface normal and is parented to the object that was struck.
 */
using System.Collections.Generic;
using UnityEngine;

public class RainCollision : MonoBehaviour {

    public GameObject[] Ripples;
    public List<ObjectType> PoolTypes = new List<ObjectType>();
    public Vector3 ExcludedAngles;
    List<ParticleCollisionEvent> collisionEvents;
    ParticleSystem ps;
    Vector3 scale = new Vector3(1, 1, 1);

    // Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
        // One list is reused on every collision; GetCollisionEvents refills it and returns how
        // many entries are valid.
        collisionEvents = new List<ParticleCollisionEvent>();
	}
	
	void OnParticleCollision(GameObject other)
    {
        int ev = ParticlePhysicsExtensions.GetCollisionEvents(ps, other, collisionEvents);
        for (int i = 0; i < ev; i++)
        {
            var effectPosition = collisionEvents[i].intersection;
            // These are exact float comparisons. Only a yaw of exactly 90 or 270, or a pitch of
            // exactly 90, is skipped, so near matches still spawn effects.
            if (Quaternion.LookRotation(collisionEvents[i].normal).eulerAngles.y != 90 &&
                Quaternion.LookRotation(collisionEvents[i].normal).eulerAngles.x != 90 &&
                Quaternion.LookRotation(collisionEvents[i].normal).eulerAngles.y != 270)
            {
                if (ObjPoolManager.Manager != null)
                {
                    // With int arguments, Random.Range excludes the upper bound, so every index of
                    // PoolTypes can be picked.
                    GameObject obj = ObjPoolManager.Manager.GetObject(PoolTypes[Random.Range(0, PoolTypes.Count)]);
                    obj.transform.position = effectPosition;
                    obj.transform.rotation = Quaternion.LookRotation(collisionEvents[i].normal);
                    obj.transform.SetParent(other.transform);
                    // Scale is set after SetParent, so the object's local scale becomes one
                    // relative to the hit object.
                    obj.transform.localScale = scale;
                }
            }

        }
    }
}
