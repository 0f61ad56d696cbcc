using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ApplyCameraSetup : MonoBehaviour
{
    //
    // Camera Object moves to position, rotation and fov depending on the settings
    // preset in other object with this component
    //

    public GameObject CameraObject; // to control ghost camera
    public Camera targetCamera;
    public bool testMode;
    
    public Camera3dSetup setup = new Camera3dSetup();

    /// <summary>
    /// Hands the preset to a CameraFollow3D, checking CameraObject first so a ghost camera wins
    /// over targetCamera when both are set. If neither has the component, only a log line is
    /// written.
    /// </summary>
    public void ApplySetupToCamera()
    {
        // Option 1: Ghost Camera - used by DreamCamera
        if (CameraObject != null && CameraObject.GetComponent<CameraFollow3D>() != null)
        {
            CameraFollow3D camCtr = CameraObject.GetComponent<CameraFollow3D>();
            // Apply it to camera
            camCtr.ApplySetup(setup);
        }
        // Option 2 - Directly apply to main camera
        else if (targetCamera != null && targetCamera.GetComponent<CameraFollow3D>() != null)
        {
            // In test mode the preset is reapplied every frame, so Inspector edits show live until
            // testMode is cleared.
            if (testMode == false)
            {
                Debug.Log("Apply camera setup from " + gameObject.name);
                // Get the camera's controller
                CameraFollow3D camCtr = targetCamera.GetComponent<CameraFollow3D>();
                // Apply it to camera
                camCtr.ApplySetup(setup);
            }
            else
            {
                // Run A Test for rotation, zoom and position
                StartCoroutine(TestMode());
            }
        }
        else
        {
            if (targetCamera == null)
            {
                Debug.Log("No target camera set.");
            }
            else if (targetCamera.GetComponent<CameraFollow3D>() == null)
            {
                Debug.Log(targetCamera.name + " has no CameraFollow3D-component attached.");
            }
        }
    }

    /// <summary>
    /// Same routing as ApplySetupToCamera, but the camera jumps straight to the preset instead of
    /// easing into it.
    /// </summary>
    public void ApplySetupToCameraNoLerp()
    {
        // Option 1: Ghost Camera - used by DreamCamera
        if (CameraObject != null && CameraObject.GetComponent<CameraFollow3D>() != null)
        {
            CameraFollow3D camCtr = CameraObject.GetComponent<CameraFollow3D>();
            // Apply it to camera
            camCtr.ApplySetupNoLerp(setup);
        }
        // Option 2 - Directly apply to main camera
        else if (targetCamera != null && targetCamera.GetComponent<CameraFollow3D>() != null)
        {
            if (testMode == false)
            {
                Debug.Log("Apply camera setup from " + gameObject.name);
                // Get the camera's controller
                CameraFollow3D camCtr = targetCamera.GetComponent<CameraFollow3D>();
                // Apply it to camera
                camCtr.ApplySetupNoLerp(setup);
            }
            else
            {
                // Run A Test for rotation, zoom and position
                StartCoroutine(TestMode());
            }
        }
        else
        {
            if (targetCamera == null)
            {
                Debug.Log("No target camera set.");
            }
            else if (targetCamera.GetComponent<CameraFollow3D>() == null)
            {
                Debug.Log(targetCamera.name + " has no CameraFollow3D-component attached.");
            }
        }
    }

    /// <summary>
    /// Ignores CameraObject and only acts on targetCamera; with no usable camera it silently does
    /// nothing.
    /// </summary>
    public void LerpCameraSetup()
    {
        if (targetCamera != null && targetCamera.GetComponent<CameraFollow3D>() != null)
        {
            targetCamera.GetComponent<CameraFollow3D>().LerpToCameraSetup(setup);
        }
    }

    /// <summary>
    /// Runs until testMode turns false. Starting it again before then adds a second loop that
    /// applies the same setup.
    /// </summary>
    IEnumerator TestMode()
    {
        Debug.Log("Apply camera setup from " + gameObject.name + " (<b>TESTMODE</b>)");

        CameraFollow3D camCtr = null;
        // Assumes CameraObject, when set, carries CameraFollow3D; otherwise camCtr stays null and
        // the loop throws.
        if (CameraObject != null)
        {
            camCtr = CameraObject.GetComponent<CameraFollow3D>();
        }
        else
        {
            camCtr = targetCamera.GetComponent<CameraFollow3D>();
        }

        while (testMode == true)
        {
            // Apply it to camera
            camCtr.ApplySetup(setup);
            yield return null;
        }
    }
}
