using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static GameManagerScript;

/// <summary>
/// Pool manager that lives across scene loads. At Start it pre-instantiates the prefabs listed in
/// objectsToPool under an "Inactive" child.
/// </summary>
public class ObjPoolManager : MonoBehaviour
{
    GameObject instanceHolder;
    GameObject inactiveInstances;

    public List<ObjectEntry> objectsToPool = new List<ObjectEntry>();
    public ObjPoolSystem.ObjectPool objectPool = new ObjPoolSystem.ObjectPool();

    List<GameObject> listOfInterfaceElements = new List<GameObject>();

    public static ObjPoolManager Manager { get; private set; }
    
    private void Start()
    {
        // Manager is assigned only in Start, so scripts that read it in Awake, or in a Start that
        // runs earlier, get null.
        Manager = this;
        
        DontDestroyOnLoad(this);

        // Sets the static back-reference that PoolObject.ReturnObject uses to hand instances back.
        AssignObjectPool();

        CreateInstanceholder();
        // Runs after CreateInstanceholder because every entry is parented to inactiveInstances,
        // which is null until then.
        CreateObjPoolEntrys();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.F1))
            objectPool.PrintStats();
    }

    /// <summary>
    /// Returns an avaliable instance from the ObjectPool which is previously initialized.
    /// </summary>
    /// <param name="objType">Object to search for</param>
    /// <returns></returns>
    public GameObject GetObject(ObjectType objType)
    {
        GameObject objToReturn = objectPool.GetInstance((int)objType);

        return objToReturn;
    }

    /// <summary>
    /// Returns an object back to the ObjectPool. Notice that objType has to be the same as the object
    /// to return, otherwise it will instantly return and never return to the object again.
    /// </summary>
    /// <param name="objectToPool"> Object to push back to the Object Pool.</param>
    /// <param name="hideInHierarchy">Should the returned instance stay in the InstanceHolder object or does it need to be hidden in the inactive holder?</param>
    public void ReturnObject(GameObject objectToPool, ObjectType objType, bool hideInHierarchy = false)
    {
        //set it it be under the "inactiveInstances" gameObject
        objectToPool.transform.SetParent(inactiveInstances.transform, false);

        // Reparenting runs first with worldPositionStays false, so the instance keeps its local
        // transform values under the inactive holder.
        objectPool.ReturnObject(objectToPool, objType, hideInHierarchy);
    }

    /// <summary>
    /// Assigns the PoolObject interface functionality to this manager. This manager is able to handle all those pool
    /// objects.
    /// </summary>
    void AssignObjectPool()
    {
        PoolObject.objPool = this;
    }

    public GameObject GetInactiveHolder()
    {
        return inactiveInstances;
    }

    void CreateInstanceholder()
    {
        instanceHolder = new GameObject("Instances");
        instanceHolder.transform.parent = transform;

        inactiveInstances = new GameObject("Inactive");
        inactiveInstances.transform.parent = transform;
    }

    void CreateObjPoolEntrys()
    {
        foreach (ObjectEntry obj in objectsToPool)
        {
            // Prefabs without a PoolObject are skipped, because their pool key comes from that
            // component.
            if (obj.prefab.GetComponent<PoolObject>() != null)
            {
                try
                {
                    // The key is the prefab's own objectType cast to int, so GetObject(objType)
                    // finds these instances only when the enum values match. If one entry throws,
                    // the remaining entries are still created.
                    objectPool.CreateNewObjectPoolEntry(obj.prefab, (int)obj.prefab.GetComponent<PoolObject>().objectType, obj.count, inactiveInstances);
                }
                catch(System.Exception)
                {
                }
                
            }
        }
    }
}
