/*
 * Destroys this object whenever it is enabled while the scene "PersistentScene" is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeactivateOnPersistentLoaded : MonoBehaviour
{
    void OnEnable()
    {
        if (SceneManager.GetSceneByName("PersistentScene").isLoaded)
        {
            Destroy(gameObject);
        }
    }
}
