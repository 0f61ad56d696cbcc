/*
 * Marks a GameObject as poolable with its objectType and hands it back to the pool manager through
 * a static reference shared by every PoolObject.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    /// <summary>
    /// This is static, so SetObjectPool on any instance redirects ReturnObject for all of them;
    /// ObjPoolManager assigns it in its Start.
    /// </summary>
    public static ObjPoolManager objPool = null;

    public ObjectType objectType;

    private void OnEnable()
    {
        switch (objectType)
        {
            case ObjectType.RainDrops1:
                {
                    break;
                }
            case ObjectType.RainDrops1Strong:
                {
                    break;
                }
            case ObjectType.RainDrops2:
                {
                    break;
                }
            case ObjectType.RainDrops2Strong:
                {
                    break;
                }
            case ObjectType.RainDrops3:
                {
                    break;
                }
            case ObjectType.RainDrops3Strong:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Returns the object to the manager.
    /// </summary>
    public void ReturnObject()
    {
        // Passes this component's own objectType, so the manager files the object under that type.
        objPool.ReturnObject(gameObject, objectType);
    }

    //Direct override of the ObjPoolManager
    public void SetObjectPool(ObjPoolManager objPoolManager)
    {
        objPool = objPoolManager;
    }
}
