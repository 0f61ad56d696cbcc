/*
 * Instance finds the Managers object by searching when none is cached and logs an error if none
 * exists. Awake destroys any copy other than the cached one.
 */
using UnityEngine;

public class ManagersSingleton : MonoBehaviour
{

    public static ManagersSingleton Instance
    {
        get
        {
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(ManagersSingleton)) as ManagersSingleton;

                if (!m_Instance)
                {
                    Debug.LogError("There is no Managers object in the scene!");
                }
            }

            return m_Instance;
        }
    }

    private static ManagersSingleton m_Instance;




    void Awake()
    {
        // With nothing cached yet, Instance may find this very object, which then keeps the role.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            m_Instance = this;
        }
    }

    void Start()
    {

    }

    void Update()
    {
    }
}
