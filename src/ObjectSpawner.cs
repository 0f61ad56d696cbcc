/*
 * Pools instances of prefabs that carry an ObjectSpawned component, activating one per accepted
 * spawn request and taking it back through ReturnInstance. Init has to run first: it records the
 * manager, defaults the spawn point to this transform and prewarms the inactive pool. Spawn checks
 * the cooldown and the per-spawner cap, reserves a slot in both the local and the global counter,
 * then SpawnRoutine waits out the delay, reuses or instantiates an instance, places it and starts
 * the cooldown. ReturnInstance moves the instance back to the pool and lowers both counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yumenikki;

public class ObjectSpawner : MonoBehaviour
{
    [Tooltip("Will be randomized if more than one object is in the list")]
    public List<GameObject> spawnObject = new List<GameObject>();
    public Transform spawnPosition;
    public Transform parentObj;
    public Vector3 initialRotation;
    public int preWarmCount;
    public int maxActiveInstances = 1;
    public float spawnCooldown = 1f;
    private float spawnCooldownTimer;
    ObjectSpawnManager manager;

    private int activeInstancesCount;

    private List<ObjectSpawned> inactiveInstances = new List<ObjectSpawned>();
    private List<ObjectSpawned> activeInstances = new List<ObjectSpawned>();

    public void Init(ObjectSpawnManager manager)
    {
        this.manager = manager;
        if (spawnPosition == null)
        {
            spawnPosition = transform;
        }

        // Prewarming makes preWarmCount copies of every prefab: preWarmCount 2 with three prefabs
        // gives six inactive instances.
        for (int i = 0; i < preWarmCount; i++)
        {
            for (int j = 0; j < spawnObject.Count; j++)
            {
                GameObject newInstance = Instantiate(spawnObject[j], spawnPosition.position, Quaternion.Euler(initialRotation));
                ObjectSpawned instance = newInstance.GetComponent<ObjectSpawned>();

                if (parentObj != null)
                {
                    newInstance.transform.SetParent(parentObj); 
                }

                // Gives the instance a reference back to this spawner.
                instance.instanceHandler = this;
                newInstance.SetActive(false);
                inactiveInstances.Add(instance);
            }
        }
    }

    public void ChangeParentObj(Transform newParentObj)
    {
        parentObj = newParentObj;
    }

    public void Spawn()
    {
        // The slot is reserved here, so a spawn still waiting in SpawnRoutine already counts
        // against maxActiveInstances and the global limit; the cooldown only starts once the
        // instance is activated.
        if (spawnCooldownTimer <= 0 && activeInstancesCount < maxActiveInstances)
        {
            activeInstancesCount++;
            ObjectSpawnManager.CurrentGlobalInstancesCount++;

            StartCoroutine(SpawnRoutine(0));
        }
    }

    /// <summary>
    /// Same checks and bookkeeping as Spawn, but the instance appears only after delay seconds.
    /// </summary>
    public void Spawn(float delay)
    {
        if (spawnCooldownTimer <= 0 && activeInstancesCount < maxActiveInstances)
        {
            activeInstancesCount++;
            ObjectSpawnManager.CurrentGlobalInstancesCount++;

            StartCoroutine(SpawnRoutine(delay));
        }
    }

    IEnumerator SpawnRoutine(float delay)
    {
        float timer = delay;
        // Counts down per frame; a delay of 0 skips the loop, so the instance is activated in the
        // same frame as the call.
        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        ObjectSpawned activatedInstance = null;

        if (inactiveInstances.Count > 0)
        {

            // With one prefab any pooled instance is alike, so the first is taken; with several, a
            // random pooled one keeps the mix varied.
            if(spawnObject.Count == 1)
            {
                activatedInstance = inactiveInstances[0];
            }
            else
            {
                 activatedInstance = inactiveInstances[Random.Range(0, inactiveInstances.Count)];
            }
            
            inactiveInstances.Remove(activatedInstance);
        }
        else
        { 
            GameObject newObjectInstance;
            
            // Pool is empty: a new instance of a random prefab is created and bound to this
            // spawner like a prewarmed one.
            newObjectInstance = Instantiate(spawnObject[Random.Range(0, spawnObject.Count)], spawnPosition.position, Quaternion.Euler(initialRotation));

            activatedInstance = newObjectInstance.GetComponent<ObjectSpawned>();
            activatedInstance.instanceHandler = this;

            if(parentObj != null)
            {
                activatedInstance.transform.SetParent(parentObj);
            }
            
        }

        // Rotation and state are reset and the position set before SetActive(true), so a reused
        // instance appears at the spawn point rather than where it was last returned.
        activatedInstance.transform.localEulerAngles = initialRotation;

        activatedInstance.ResetInstance();
        activeInstances.Add(activatedInstance);

        activatedInstance.transform.position = spawnPosition.position;
        activatedInstance.gameObject.SetActive(true);

        // CoolDown lowers the timer each frame until it reaches zero: with spawnCooldown 1 the
        // next Spawn is refused for about one second.
        spawnCooldownTimer = spawnCooldown;

        StartCoroutine(CoolDown());
    }

    IEnumerator CoolDown()
    {
        while (spawnCooldownTimer > 0)
        {
            spawnCooldownTimer -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Every call lowers both counters, so each activated instance should come back exactly once.
    /// </summary>
    public void ReturnInstance(ObjectSpawned instance)
    {
        activeInstances.Remove(instance);
        inactiveInstances.Add(instance);
        instance.gameObject.SetActive(false);
        activeInstancesCount--;
        ObjectSpawnManager.CurrentGlobalInstancesCount--;
    }

    private void OnDrawGizmos()
    {
        // Editor-only marker: a sphere of radius 1 at the spawner's position.
        Gizmos.DrawSphere(transform.position, 1f);
    }
}
