/*
 * Spawns a wave of pooled flying objects every second around the spawn area nearest the player and
 * ahead of them on x. Update looks up that area each frame and starts the single spawn loop once
 * one is found. OnEnable and OnDisable resume and stop the loop. Each wave picks objects from the
 * Pool by name and calls SetTarget before Init, since Init places the object within the area that
 * SetTarget stores. A pick returns null once no idle copy of that name is left, and that object is
 * then skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    [SerializeField]
    private FlyingObject FloatingObject;

    [SerializeField]
    private GameObject Target;
    [SerializeField]
    private Pool FloatingPool;
    [SerializeField]
    private List<Transform> m_SpawnArea;
    [SerializeField]
    private GameObject m_Player;

    /// <summary>
    /// The nearest spawn area ahead of the player, null until one is found; every spawned object is
    /// placed relative to it.
    /// </summary>
    Transform CloasestPoint;
    /// <summary>
    /// Handle of the running spawn loop, kept so OnDisable can stop it and Update does not start a
    /// second one.
    /// </summary>
    Coroutine m_SpawnRoutine;
     
    /// <summary>
    /// Set in Awake; the last instance to wake is the one returned.
    /// </summary>
    public static ObjectManager Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        // After a re-enable, spawning resumes here only when an area is already known; otherwise
        // Update starts the loop.
        if (CloasestPoint != null)
            m_SpawnRoutine = StartCoroutine(spawn());
    }

    private void OnDisable()
    {
        if (m_SpawnRoutine != null)
            StopCoroutine(m_SpawnRoutine);
        m_SpawnRoutine = null;
    }

    public void EnableFlyingObjects()
    {
        
    }

    IEnumerator spawn()
    {
        while (true)
        {
            // Float Random.Range gives 0 up to 6, so values above 1, about five waves in six,
            // spawn the larger set and the rest spawn the medium set; for example, 0.7 spawns the
            // four medium objects.
            float rand = Random.Range(0f, 6f);


            if (rand > 1)
            {

                // Two passes of three picks plus the five picks below make eleven objects per
                // larger wave.
                for (int i = 0; i < 2; i++)
                {
                    #region big

                    // Pick reparents the object under this manager; the position given here is
                    // replaced by Init.
                    GameObject go1 = FloatingPool.Pick("Bottle_Rooftop", gameObject, new Vector3(100, 100, 100));

                    if(go1 != null)
                    {
                        // SetTarget has to come first, because Init reads the spawn area it
                        // stores.
                        go1.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                        go1.GetComponent<FlyingObject>().Init();
                    }

                    GameObject go2 = FloatingPool.Pick("Can_Rooftop", gameObject, new Vector3(100, 100, 100));

                    if(go2 != null)
                    {
                        go2.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                        go2.GetComponent<FlyingObject>().Init();
                    }


                    GameObject go3 = FloatingPool.Pick("Cardboard_Rooftop", gameObject, new Vector3(100, 100, 100));

                  
                    if(go3 != null)
                    {
                        go3.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                        go3.GetComponent<FlyingObject>().Init();
                    }
                    
                }


                GameObject go4 = FloatingPool.Pick("Cone_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go4 != null)
                {
                    go4.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go4.GetComponent<FlyingObject>().Init();
                }

                GameObject go5= FloatingPool.Pick("TrashBucket_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go5 != null)
                {
                    go5.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go5.GetComponent<FlyingObject>().Init();
                }

                GameObject go6 = FloatingPool.Pick("BottleCase_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go6 != null)
                {
                    go6.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go6.GetComponent<FlyingObject>().Init();
                }

                GameObject go7 = FloatingPool.Pick("GarbageBag_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go7 != null)
                {
                    go7.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go7.GetComponent<FlyingObject>().Init();
                }

                GameObject go8 = FloatingPool.Pick("Frame_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go8 != null)
                {
                    go8.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go8.GetComponent<FlyingObject>().Init();
                }

                #endregion


            }

            else
            {
                #region medium

                GameObject go10= FloatingPool.Pick("Bike_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go10 != null)
                {
                    go10.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go10.GetComponent<FlyingObject>().Init();
                }

                GameObject go11 = FloatingPool.Pick("PublicPhone_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go11 != null)
                {
                    go11.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go11.GetComponent<FlyingObject>().Init();
                }

                GameObject go12 = FloatingPool.Pick("StreetLight_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go12 != null)
                {
                    go12.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go12.GetComponent<FlyingObject>().Init();
                }

                GameObject go13 = FloatingPool.Pick("Shrine_Rooftop", gameObject, new Vector3(100, 100, 100));

                if (go13 != null)
                {
                    go13.GetComponent<FlyingObject>().SetTarget(Target.transform, CloasestPoint);
                    go13.GetComponent<FlyingObject>().Init();
                }
                #endregion

            }

            // WaitForSeconds uses scaled time, so setting the time scale to zero also pauses the
            // waves.
            yield return new WaitForSeconds(1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        Transform p = GetClosestPoint();

        // Each frame without a known area retries the lookup; the loop starts on the first area
        // found if none is running.
        if (CloasestPoint == null)
        {
            CloasestPoint = p;
            // A single spawn loop runs at a time; it reads the nearest area on every wave.
            if (m_SpawnRoutine == null)
                m_SpawnRoutine = StartCoroutine(spawn());
        }
        else if (p != CloasestPoint)
        {
            CloasestPoint = p;
        }
    }

    /// <summary>
    /// Considers only areas whose x is greater than the player's and returns the nearest by full 3D
    /// distance, or null when none qualifies. With the player at x 10 and areas at x 5, 15 and 30,
    /// the area at 5 is ignored and the one at 15 wins unless the one at 30 is nearer in y or z.
    /// </summary>
    private Transform GetClosestPoint()
    {
        Transform tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = m_Player.transform.position;
        foreach (Transform t in m_SpawnArea)
        {
            if (currentPos.x < t.position.x)
            {
                float dist = Vector3.Distance(t.position, currentPos);
                if (dist < minDist)
                {
                    tMin = t;
                    minDist = dist;
                }
            }

        }
        return tMin;
    }
}
