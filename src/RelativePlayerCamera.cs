/*
 * Lets several cameras take turns as the active view through one shared RelativeCameraHandler.
 * Each instance subscribes to the handler's camera-change event; activating one, by a Player
 * trigger or a direct call to SetCameraActive, hands it to the handler. OnCameraChange then
 * enables the connected camera, its AudioListener and its depending cameras only when it is the
 * target, and tags it MainCamera or Untagged accordingly.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelativePlayerCamera : MonoBehaviour
{
    public Camera connectedCamera;

    [Tooltip("Will call \"SetCameraActive\" as soon as the player collides with the collider. If false, it has to be called from somewhere else.")]
    public bool onCollision = true;

    public List<Camera> DependingCameras;

    RelativeCameraHandler cameraHandler;

    void Awake()
    {
        // The first handler found in the scene is shared; if there is none, one is added to this
        // object, and later instances find that one.
        cameraHandler = FindObjectOfType<RelativeCameraHandler>();
        if(cameraHandler == null)
        {
            cameraHandler = gameObject.AddComponent<RelativeCameraHandler>();
        }
        cameraHandler.OnCameraChange += OnCameraChange;
        

        if(connectedCamera == null)
        {
            // Falls back to a Camera on this object when none is assigned.
            connectedCamera = GetComponent<Camera>();
        }
    }

    public void FadeIn()
    {
        GameManagerScript.Instant.FadeIn(40f, 0f, false, null);
    }

    public void FadeOut()
    {
        GameManagerScript.Instant.FadeOut(40f, 0, true, null);
    }

    public void SetCameraActive()
    {
        cameraHandler.SetCameraActive(this);

        //set the depending camera active
        for(int i = 0; i < DependingCameras.Count; i++)
        {
            DependingCameras[i].enabled = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged "Player" activate the camera, and only when onCollision is set.
        if(other.tag == "Player")
        {
            if (onCollision)
            {
                SetCameraActive();
            } 
        }
    }

    void OnCameraChange(RelativePlayerCamera targetCamera)
    {
        AudioListener listener = connectedCamera.GetComponent<AudioListener>();
        if(listener != null)
        {
            listener.enabled = targetCamera == this ? true : false;
        }

        connectedCamera.enabled = targetCamera == this ? true : false;
        // Only the active camera keeps the MainCamera tag, so Camera.main resolves to it.
        connectedCamera.tag = targetCamera == this ? "MainCamera" : "Untagged";

        for (int i = 0; i < DependingCameras.Count; i++)
        {
            DependingCameras[i].enabled = connectedCamera.enabled;
        }

    }
}
