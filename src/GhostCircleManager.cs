/*
 * Scatters ghost prefab instances on a ring around this object, each at a random height, distance
 * and angle. Awake builds numberOfGhosts inactive instances, and Start activates them; Update then
 * adds one more per frame while fewer than numberOfGhosts exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostCircleManager : MonoBehaviour
{
    public float maxRange;
    public float minRange;
    public float maxHeight;
    public float minHeight;
    public GameObject ghostPrefab;
    public int numberOfGhosts;

    private List<GameObject> ghosts;

    void OnValidate()
    {
        if (maxHeight < 0)
            maxHeight = 0;
        if (minHeight < 0)
            minHeight = 0;

        if (maxRange < 0)
            maxRange = 0;
        if (minRange < 0)
            minRange = 0;
    }
    private void Awake()
    {
        Init();
    }

    void Start()
    {
        ShowGhosts();
    }

    void Update()
    {
        if (ghosts.Count < numberOfGhosts)
        {
            ghosts.Add(CreateNewGhost());
        }
    }

    void Init()
    {
        ghosts = new List<GameObject>();
        for (int i = 0; i < numberOfGhosts; i++)
        {
            GameObject newGhost = CreateNewGhost();
            newGhost.SetActive(false);
            ghosts.Add(newGhost);
        }
    }

    GameObject CreateNewGhost()
    {
        // The offset starts straight ahead on z, between minRange and maxRange, with a height from
        // minHeight below to maxHeight above the center.
        GameObject ghost = Instantiate(
           ghostPrefab,
           transform.position + new Vector3(0f, Random.Range(minHeight * -1, maxHeight), (Random.Range(minRange, maxRange))),
           Quaternion.identity,
           transform);

        SetRandomRotation(ghost);

        return ghost;
    }

    void SetRandomRotation(GameObject ghost)
    {
        // The integer overload gives whole degrees from 0 to 349. The ghost swings around the
        // center by that angle, then its local yaw is set to the angle minus 90, so an angle of 90
        // gives local yaw 0.
        float yAxis = Random.Range(0, 350);
        ghost.transform.RotateAround(transform.position, Vector3.up, yAxis);
        ghost.transform.localEulerAngles = new Vector3(0f, yAxis - 90f, 0);
    }

    public void ShowGhosts()
    {
        for (int i = 0; i < ghosts.Count; i++)
        {
            ghosts[i].SetActive(true);
        }
    }

    void OnDrawGizmos()
    {
    }
}
