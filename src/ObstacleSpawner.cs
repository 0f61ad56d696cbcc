/*
 * Spawns random obstacle prefabs at random spawn points while active and reacts when one hits the
 * player. StartSpawning runs the Spawn loop and enables OffTrigger. Each spawned
 * ObstacleMoveTowards gets this spawner's speeds, target and hit settings. On a hit it calls
 * SlowDownPlayer, which plays a hit animation and halves the player's speed for
 * SlowDownForSeconds. StopSpawning ends every coroutine and restores the speed read in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    public List<GameObject> obstacles = new List<GameObject>();
    public List<Transform> SpawnPositions = new List<Transform>();

    public Collider OffTrigger;

    public Transform obstacleTarget;
    public float moveSpeed = 1;
    public float RotationSpeed = 2;
    public float timeBetween;
    public float maxDistanceBeforeMoveToCenter = 3;
    public float SlowDownForSeconds = 1;
    public bool CanHitPlayer = true;

    public Animator PlayerAnimator;

    bool spawn;

    float originalMoveSpeed;

    bool slowingDown;

    private void Start()
    {
        originalMoveSpeed = PlayerBehaviour.PlayerBehaviourInstance.moveSpeed;
    }

    public void StartSpawning()
    {
        // Coroutines cannot start on an inactive object, so the call is refused with an error.
        if (!enabled || !isActiveAndEnabled)
        {
            Debug.LogError("Tried to call StartSpawning in ObstacleSpawner while object was disabled!");
            return;
        }
        // Stopping earlier coroutines first keeps repeat calls from running two spawn loops; this
        // also ends any running slowdown, so the player's speed is restored here.
        StopSpawning();
        spawn = true;
        StartCoroutine(Spawn());
        OffTrigger.enabled = true;
    }

    public void StopSpawning()
    {
        StopAllCoroutines();
        if (slowingDown)
        {
            PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = originalMoveSpeed;
            slowingDown = false;
        }
        spawn = false;
        OffTrigger.enabled = false;
    }


    IEnumerator Spawn()
    {
        float spawnTimer = 0;
        while (spawn)
        {
            // Counts frame time; with timeBetween at 0.5 and 60 frames per second, an obstacle
            // appears about every 30 frames.
            spawnTimer += Time.deltaTime;
            if (spawnTimer >= timeBetween)
            {
                spawnTimer = 0;
                // Integer Random.Range excludes its upper bound, so any prefab and any spawn point
                // can be chosen; the obstacle is parented to this spawner and turned -90 degrees
                // about y.
                GameObject go = Instantiate(obstacles[Random.Range(0, obstacles.Count)], SpawnPositions[Random.Range(0, SpawnPositions.Count)].position, Quaternion.Euler(0, -90, 0), transform);
                ObstacleMoveTowards omt = go.GetComponent<ObstacleMoveTowards>();
                omt.Speed = moveSpeed;
                omt.RotationSpeed = RotationSpeed;
                omt.Spawner = this;
                omt.targetPosition = obstacleTarget;
                // With hits off, the obstacle starts as already hit and its collider is disabled,
                // so it cannot react.
                omt.alreadyHit = CanHitPlayer ? false : true;
                omt.GetComponent<Collider>().enabled = CanHitPlayer;
                omt.distanceUntilMoveTowardsPosition = maxDistanceBeforeMoveToCenter;
            }

            yield return null;
        }
    }

    public void SlowDownPlayer(float obstaclePosY, bool hardHit)
    {
        if (InputManager.LeftX != 0 || InputManager.LeftY != 0)
        {
            // While the stick is moved, a facing angle below 120 or above 240 degrees plays the
            // running hit; at 180, for example, the hard hit plays.
            if (PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles.y < 120 || PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles.y > 240)
            {
                PlayerBehaviour.PlayerBehaviourInstance.Anim.Play(hardHit ? "Running_GetHit_Hard": "Running_GetHit_Soft");
            }
            else
            {
                PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("GetHit_Hard");
            }
        }
        else
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("GetHit_Hard");
        }
        // Hits during a slowdown replay the animation but do not extend the slowdown.
        if (!slowingDown)
        {
            slowingDown = true;
            StartCoroutine(SlowDown());
        }
    }

    IEnumerator SlowDown()
    {
        float timer = SlowDownForSeconds;
        // Halves the lower of the current and original speed every frame; with an original speed
        // of 8, the player runs at 4 until the timer ends.
        float lastCurrentSpeed = PlayerBehaviour.PlayerBehaviourInstance.moveSpeed < originalMoveSpeed ? PlayerBehaviour.PlayerBehaviourInstance.moveSpeed : originalMoveSpeed;
        while (timer > 0)
        {
            PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = lastCurrentSpeed * 0.5f;
            timer -= Time.deltaTime;
            yield return null;
        }

        PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = originalMoveSpeed;
        slowingDown = false;


    }

    private void OnDrawGizmos()
    {
        if (SpawnPositions.Count > 0)
        {
            for (int i = 0; i < SpawnPositions.Count; i++)
            {
                Gizmos.DrawCube(SpawnPositions[i].position, Vector3.one * 0.5f);
            }
        }
    }

}
