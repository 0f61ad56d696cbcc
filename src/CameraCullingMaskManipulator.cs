/*
 * Swaps a camera's culling mask for targetLayerMask and restores it. SwapLayerMask saves the
 * current mask before overwriting it, and RevertLayerMask writes back the last saved mask, so
 * calling Swap twice saves the preset itself.
 */
using UnityEngine;

public class CameraCullingMaskManipulator : MonoBehaviour
{
    public Camera targetCamera;
    public LayerMask targetLayerMask;
    LayerMask previousLayerMask;

    public void SwapLayerMask()
    {
        previousLayerMask = (LayerMask)targetCamera.cullingMask; 
        targetCamera.cullingMask = targetLayerMask;
    }

    public void RevertLayerMask()
    {
        targetCamera.cullingMask = previousLayerMask;
    }

    public void SetTargetCamera(Camera targetCamera)
    {
        this.targetCamera = targetCamera;
    }
}
