/*
 * Spawns objects through a set of ObjectSpawner components while a static count of live spawned
 * instances, shared by every manager, stays below globalInstanceLimit. Start zeroes that count,
 * calls Init on each listed spawner and copies it into the active list. Each frame Update either
 * asks one random active spawner to spawn, optionally gated by a random delay timer, or asks every
 * active spawner in turn. The spawners themselves raise the shared count when a spawn is accepted
 * and lower it when an instance is returned.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpawnManager : MonoBehaviour
{
    public List<ObjectSpawner> objSpawner = new List<ObjectSpawner>();

    public bool useRandomSpawner;
    public bool spawnActive = true;
    public bool useRandomSpawnDelay;
    public float minSpawnDelay;
    public float maxSpawnDelay = 3f;

    public int globalInstanceLimit = 3;

    /// <summary>
    /// Shared by all managers; every manager's Start sets it back to zero.
    /// </summary>
    static int currentGlobalInstancesCount = 0;

    private List<ObjectSpawner> activeSpawner = new List<ObjectSpawner>();
    private float delayTimer;

    public static int CurrentGlobalInstancesCount { get => currentGlobalInstancesCount; set => currentGlobalInstancesCount = value; }


    // Start is called before the first frame update
    void Start()
    {
        // The first delay is drawn from 0 to maxSpawnDelay, ignoring minSpawnDelay, so the first
        // random-delay spawn can come sooner than later ones, which use minSpawnDelay to
        // maxSpawnDelay.
        delayTimer = Random.Range(0f, maxSpawnDelay);

        currentGlobalInstancesCount = 0;
        for(int i = 0; i < objSpawner.Count;i++)
        {
            objSpawner[i].Init(this);
            activeSpawner.Add(objSpawner[i]);

        }
    }

    public void StartSpawning()
    {
        spawnActive = true;
    }

    public void StopSpawning()
    {
        spawnActive = false;
    }

    public void ActivateRandomSpawner()
    {
        useRandomSpawner = true;
    }

    public void DeactivateRandomSpawner()
    {
        useRandomSpawner = false;
    }

    public void ActivateRandomSpawnDelay()
    {
        useRandomSpawnDelay = true;
    }

    public void StopRandomSpawnDelay()
    {
        useRandomSpawnDelay = false;
    }

    public void ActivateSpawner(ObjectSpawner spawner)
    {
        if (!activeSpawner.Contains(spawner))
        {
            activeSpawner.Add(spawner);
        }
    }

    public void DeactivateSpawner(ObjectSpawner spawner)
    {
        activeSpawner.Remove(spawner);
    }

    // Update is called once per frame
    void Update()
    {
        if(spawnActive && currentGlobalInstancesCount < globalInstanceLimit)
        {
            if (useRandomSpawner)
            {
                if (useRandomSpawnDelay)
                {
                    delayTimer -= Time.deltaTime;

                    if (delayTimer <= 0)
                    {
                        delayTimer = Random.Range(minSpawnDelay, maxSpawnDelay);

                        Spawn();
                    }

                }
                else
                {
                    // Without the random delay a random spawner is asked every frame; its own
                    // cooldown and maxActiveInstances decide whether anything appears. The int
                    // Random.Range excludes the upper bound, so the index stays below Count.
                    activeSpawner[Random.Range(0, activeSpawner.Count)].Spawn();
                }
            }
            else
            {
                for (int i = 0; i < activeSpawner.Count; i++)
                {
                    // The global limit is checked again per spawner because each accepted Spawn
                    // raises the count at once: with a limit of 3 and five spawners, the loop
                    // stops spawning after the third accepted call.
                    if (i < activeSpawner.Count && currentGlobalInstancesCount < globalInstanceLimit)
                    {
                        if (useRandomSpawnDelay)
                        {
                            // Each spawner gets its own delay from 0 to maxSpawnDelay, but its
                            // slot counts against the limit from this call on, before the instance
                            // appears.
                            activeSpawner[i].Spawn(Random.Range(0, maxSpawnDelay));
                        }
                        else
                        {
                            activeSpawner[i].Spawn();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used only on the random-spawner, random-delay path after the timer runs out.
    /// </summary>
    private void Spawn()
    {
       activeSpawner[Random.Range(0, activeSpawner.Count)].Spawn();
    }
}
