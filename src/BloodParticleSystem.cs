/*
 * Pools BloodSpot decals and places one wherever this particle system's particles hit an object
 * whose name contains Ground. Init fills the pool with four inactive copies of each prefab.
 * GetBloodSpot hands out a random inactive spot, or instantiates a random prefab when none are
 * left. Return, called by a spot when its animation ends, deactivates it and puts it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodParticleSystem : MonoBehaviour
{
    public ParticleSystem bloodParticleSystem;

    public List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();

    public List<GameObject> bloodSpotPrefabs = new List<GameObject>();

    [Header("Sound")]
    public AudioTrigger dropSound;

    private Rigidbody rb;

    List<BloodSpot> inactiveSpots = new List<BloodSpot>();
    List<BloodSpot> activeSpots = new List<BloodSpot>();

    /// <summary>
    /// Spots are created at z -999 with a 90 degree x rotation; placement later overrides the
    /// position but keeps this x rotation.
    /// </summary>
    Vector3 instantiatePos = new Vector3(0, 0, -999);
    Vector3 instantiateRotation = new Vector3(90, 0, 0);

    public void Return(BloodSpot bloodSpot)
    {
        activeSpots.Remove(bloodSpot);
        inactiveSpots.Add(bloodSpot);
        bloodSpot.gameObject.SetActive(false);
    }

    public BloodSpot GetBloodSpot()
    {
        BloodSpot bs = null;

        if (inactiveSpots.Count > 0)
        {
            bs = inactiveSpots[Random.Range(0, inactiveSpots.Count)];
            inactiveSpots.Remove(bs);
        }
        else
        {
            // When the pool is empty, the new spot joins activeSpots and later the inactive pool,
            // so the pool grows to the most spots shown at once. It is not parented under this
            // object.
            GameObject go = Instantiate(bloodSpotPrefabs[Random.Range(0, bloodSpotPrefabs.Count)], instantiatePos, Quaternion.Euler(instantiateRotation));
            bs = go.GetComponent<BloodSpot>();
            bs.receiver = this;
        }

        bs.gameObject.SetActive(true);
        activeSpots.Add(bs);
        return bs;
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        BloodSpot bs = null;
        for (int i = 0; i < bloodSpotPrefabs.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                GameObject go = Instantiate(bloodSpotPrefabs[i], instantiatePos, Quaternion.Euler(instantiateRotation));
                bs = go.GetComponent<BloodSpot>();
                bs.receiver = this;
                go.SetActive(false);
                inactiveSpots.Add(bs);
                go.transform.SetParent(transform);
            }
        }
    }
    
    void OnParticleCollision(GameObject other)
    {
        if (other.name.Contains("Step"))
        {
            Debug.Log("Hit a stair!");
        }
        if (other.name.Contains("Ground"))
        {
            // Fills collisionEvents with this object's hits and returns their count; each hit gets
            // its own spot and restarts dropSound.
            int numCollisionEvents = bloodParticleSystem.GetCollisionEvents(other, collisionEvents);
            Rigidbody rb = other.GetComponent<Rigidbody>();

            for (int i = 0; i < numCollisionEvents; i++)
            {
                Vector3 pos = collisionEvents[i].intersection;

                BloodSpot bs = GetBloodSpot();
                bs.transform.SetParent(null);
                // Raised 0.01 above the hit point so the sprite sits just over the ground surface.
                bs.transform.position = new Vector3(pos.x, pos.y + 0.01f, pos.z);
                bs.transform.localEulerAngles = new Vector3(bs.transform.localEulerAngles.x, 0, Random.Range(0, 360));
                bs.Animate();
                dropSound.Play();
            }
        }
    }
}
