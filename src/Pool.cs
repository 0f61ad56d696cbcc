/*
 * Keeps inactive copies of prefabs under a disabled _pool object. Awake makes 25 copies of each
 * listed prefab, Pick hands out the first idle copy with a given name, and Drop returns a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    // Add all pooled objects to this list in the inspector!
    [SerializeField, Tooltip("Your object can be added to Pool visually by adding it here.")]
    private List<GameObject> pooledObjects;

    public static Pool Instance { get; private set; }

    private GameObject pool;

    private void Awake()
    {
        Instance = this;
        pool = new GameObject("_pool");
        pool.SetActive(false);

        if (pooledObjects != null)
        {
            foreach (var obj in pooledObjects)
            {
                Add(obj, 25);
            }
        }
    }

    private void Add(Object obj, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            if (obj == null)
            {
                return;
            }

            var go = Instantiate(obj) as GameObject;
            // Stripping the clone suffix lets Pick match copies by the prefab's name.
            go.name = go.name.Replace("(Clone)", string.Empty);
            // Pooled copies sit at scale 20; Pick resets the scale to one.
            go.transform.localScale = new Vector3(20, 20, 20);
            go.transform.parent = pool.transform;
            go.SetActive(false);
        }
    }

    public GameObject Pick(string name, GameObject newOwner, Vector3 position)
    {
        for (int i = 0; i < pool.transform.childCount; i++)
        {
            GameObject go = pool.transform.GetChild(i).gameObject;

            // The first match wins; null means no idle copy of that name remains.
            if (go.name == name)
            {
                // Moving the copy out of the pool object removes it from the children Pick
                // searches, until Drop brings it back.
                go.transform.parent = newOwner == null ? null : newOwner.transform;
                go.transform.position = position;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);

                return go;
            }
        }
        return null;
    }

    public void Drop(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.parent = pool.transform;
    }
}
