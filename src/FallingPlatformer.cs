using UnityEngine;

/// <summary>
/// Enables a object to run a platform controller
/// </summary>
public class FallingPlatformer : MonoBehaviour
{
    PlatformController platformController;
    // Start is called before the first frame update
    void Start()
    {
        platformController = GetComponent<PlatformController>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Any collision from any object enables the controller. It is never disabled here, so
        // later contacts change nothing.
        platformController.enabled = true;
    }
}
