/*
 * Moves a pooled object from a random point near a spawn area toward a random goal at the target's
 * x, spinning it about z. It returns to the Pool when it arrives or leaves the camera view.
 * SetTarget stores the area and goal, Init then places the object within that area, and
 * FixedUpdate steers it each physics step.
 */
using UnityEngine;

public class FlyingObject : MonoBehaviour
{
    [SerializeField]
    private float smoothFactor;

    float desiredRotX;
    float desiredRotY;
    float desiredRotZ;
    float desiredRot;
    private float rotSpeed = 100f;
    private float damping = 10f;
    Vector3 m_BossPosition;
    Vector3 tempPosition;
    Transform m_spawnArea;
    int m_RandProb;
    Vector3 m_TargetPositionCache;
    RaycastHit hit;

    

    private void Start()
    {
        tempPosition = transform.position;
    }

    public void SetTarget(Transform targetTransform, Transform spawnArea)
    {
        m_spawnArea = spawnArea;
        // The goal keeps only the target's x; y is drawn from 60 to 75 and z from -1 to 20.
        m_BossPosition = new Vector3(targetTransform.position.x, Random.Range(60f, 75f), Random.Range(-1f, 20f));
        m_TargetPositionCache = tempPosition;
        // Integer Random.Range excludes its upper bound, so this is 1 or 2.
        m_RandProb = Random.Range(1, 3);
    }

    public void Init()
    {


        switch (gameObject.name)
        {

           case "House_Rooftop":
                transform.localScale = new Vector3(0,0,0);
                break;

        }

        // Reads m_spawnArea, so SetTarget must run first; x falls from 10 below to 40 above the
        // area's x, y from 5 below to 3 above, and z from 0 to 35.
        transform.position = new Vector3(Random.Range((m_spawnArea.position.x - 10), m_spawnArea.position.x + 40), Random.Range((m_spawnArea.position.y - 5), m_spawnArea.position.y +3), Random.Range(0f, 35f));

        tempPosition = transform.position;

        desiredRotX = transform.eulerAngles.x;
        desiredRotY = transform.eulerAngles.y;
        desiredRotZ = transform.eulerAngles.z;
        desiredRot = transform.eulerAngles.z;
    }

    private void FixedUpdate()
    {
        MoveTowardsTarget();
        // The wanted z angle rises by rotSpeed degrees per second, and the Lerp with damping eases
        // the real rotation toward it.
        desiredRot += rotSpeed * Time.deltaTime;
        Quaternion desiredRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, desiredRot);
        transform.rotation = Quaternion.Lerp(transform.rotation, desiredRotation, Time.deltaTime * damping);

        Vector3 viewpos = Camera.main.WorldToViewportPoint(transform.position);
        // Passing the left edge or the top of the viewport, with a 0.05 margin, sends the object
        // back to the Pool.
        if (viewpos.x < -.05 || 1.05 < viewpos.y)
        {
            ReturnToPool();
        }
    }

    private void MoveTowardsTarget()
    {
        float _smoothFactor = smoothFactor;
        Vector3 _targetPos = new Vector3(0, 0, 0);
        _targetPos = m_BossPosition;
        Vector3 myPos = transform.position;
        if (Vector3.Distance(myPos, _targetPos) > 0.1f)
        {
            Vector3 targetDir = _targetPos - myPos;

            bool isHit = Physics.Raycast(transform.position, targetDir, out hit, 25f);
            if (isHit)
            {
                // A Finish hit within 25 units pushes a detour point one unit per step along x or
                // z, with the axis fixed per SetTarget, and steers there instead of toward the
                // goal.
                if (hit.collider.gameObject.tag == "Finish")
                {
                    if (m_RandProb == 1)
                    {
                        m_TargetPositionCache.x += 1;
                    }
                    else if (m_RandProb == 2)
                    {
                        m_TargetPositionCache.z += 1;
                    }
                    else
                    {
                        m_TargetPositionCache.z += 1;
                    }
                    targetDir = m_TargetPositionCache - myPos;
                    targetDir.Normalize();
                    // Inside FixedUpdate, Time.deltaTime is the fixed step, so a smoothFactor of 5
                    // with a 0.02 step moves the object 0.1 units.
                    transform.Translate(targetDir.x * _smoothFactor * Time.deltaTime, targetDir.y * _smoothFactor * Time.deltaTime, targetDir.z * _smoothFactor * Time.deltaTime, Space.World);
                }
                else
                {
                    targetDir.Normalize();
                    transform.Translate(targetDir.x * _smoothFactor * Time.deltaTime, targetDir.y * _smoothFactor * Time.deltaTime, targetDir.z * _smoothFactor * Time.deltaTime, Space.World);
                }
            }
            else
            {
                targetDir.Normalize();
                transform.Translate(targetDir.x * _smoothFactor * Time.deltaTime, targetDir.y * _smoothFactor * Time.deltaTime, targetDir.z * _smoothFactor * Time.deltaTime, Space.World);
            }
        }
        else
        {
            ReturnToPool();
        }

    }


    public void ReturnToPool()
    {
        gameObject.SetActive(false);
        Pool.Instance.Drop(gameObject);
    }
}
