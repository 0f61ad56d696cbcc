/*
 * Moves one spawned obstacle toward a target. Far away it slides only along x, holding its spawn y
 * and z. Within distanceUntilMoveTowardsPosition it heads straight at the target, turns to face
 * it, rescales and fades to TargetColor, and it is destroyed within 0.4 units. Its first collision
 * with the player knocks it back, asks the spawner to slow the player and restarts its speed from
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleMoveTowards : MonoBehaviour
{
    public float Speed;
    public float RotationSpeed;

    public ObstacleSpawner Spawner;

    [HideInInspector]
    public bool alreadyHit;
    [Tooltip("Has to be set before instantiating!")]
    public bool HitHard;

    public Transform targetPosition;
    public bool local;
    public float distanceUntilMoveTowardsPosition;

    Vector3 targetPos;

    Rigidbody rb;
    Collider col;
    float startY;
    float startZ;

    Renderer rend;
    float colorLerping;

    Color startColor;
    public Color TargetColor = new Color(0,0,0,1);

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();

        startY = transform.position.y;
        startZ = transform.position.z;

        rend = transform.GetComponentInChildren<Renderer>();
        // A missing renderer or material is only logged, leaving startColor at its default.
        try
        {
            startColor = rend.materials[0].GetColor("_Color");
        }
        catch (System.Exception)
        {
            Debug.Log(gameObject.name + " didn't have material or renderer or... something went wrong...");
        }

    }


    void Update()
    {
        if (targetPosition == null)
            return;

        // This is the full 3D distance, y included.
        float distanceWithoutY = Vector3.Distance(transform.position, targetPosition.position);

        // Outside the range only x follows the target, so the obstacle travels on a line at its
        // spawn height and depth.
        targetPos = new Vector3(targetPosition.position.x, startY, startZ);


        if (distanceWithoutY <= distanceUntilMoveTowardsPosition)
        {
            targetPos = targetPosition.position;

            Vector3 targetDirection = targetPosition.position - transform.position;
            Vector3 newDirection = Vector3.RotateTowards(transform.forward, targetDirection, Time.deltaTime * RotationSpeed, 0);

            transform.rotation = Quaternion.LookRotation(newDirection);

            float percentage = MathExtension.PercentageOfWay(0, distanceUntilMoveTowardsPosition, distanceWithoutY);
            float scale = MathExtension.ValueOfPercentageOfWay(0, 1, percentage);

            transform.localScale = new Vector3(1, 1, 1) * scale;

            // colorLerping grows by 2 per second, so the fade takes about half a second of frames
            // spent in range.
            if (colorLerping < 1)
            {
                Color newColor = Color.Lerp(startColor, TargetColor, colorLerping);
                rend.materials[0].SetColor("_Color", newColor);
                colorLerping += Time.deltaTime * 2;
            }
            else
            {
                rend.materials[0].SetColor("_Color", TargetColor);
            }
        }

        transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * Speed);
        if(distanceWithoutY < 0.4f)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // alreadyHit limits the reaction to one hit; the spawner presets it to true when hits are
        // off.
        if(collision.gameObject.tag == "Player" && !alreadyHit)
        {
            alreadyHit = true;
            // The impulse follows the normal of the first contact point.
            rb.AddForce(collision.contacts[0].normal, ForceMode.Impulse);
            Spawner.SlowDownPlayer(transform.position.y, HitHard);
            StartCoroutine(IncreaseSpeed());
        }
    }

    IEnumerator IncreaseSpeed()
    {
        // Speed climbs from 0 by 2 units per second, so a Speed of 6 is back after about 3
        // seconds.
        float targetSpeed = Speed;
        Speed = 0;
        while(Speed < targetSpeed)
        {
            Speed += Time.deltaTime * 2;
            yield return null;
        }
        Speed = targetSpeed;
    }

    private void OnDrawGizmos()
    {
    }
    
}
