/*
 * Creates the managers prefab only when no GameManagerScript instance exists yet and no other
 * instantiator has claimed the role, so a level opened on its own still gets its managers. In
 * every other case, this object destroys itself.
 */
using UnityEngine;

public class ManagersInstantiator : MonoBehaviour
{
    public GameObject ManagersObjectPrefab;

    public static ManagersInstantiator Instance
    {
        get
        {
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(ManagersInstantiator)) as ManagersInstantiator;

                if (!m_Instance)
                {
                }
            }

            return m_Instance;
        }
    }

    private static ManagersInstantiator m_Instance;

    void Awake()
    {
        if (GameManagerScript.Instant != null || (Instance != null && Instance != this))
        {
            Destroy(gameObject);
        }
        else
        {
            Debug.LogWarning("Instantiating managers from prefab. Make sure this is not the persistent scene.");
            Instantiate(ManagersObjectPrefab);
            m_Instance = this;
        }
    }
}
