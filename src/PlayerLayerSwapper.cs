/*
 * Applies the stored culling masks to the light camera and the main camera.
 */
using UnityEngine;

public class PlayerLayerSwapper : MonoBehaviour {

	public LayerMask lightCamMask;
	public LayerMask mainCamMask;
	public Camera lightCam;
	public Camera mainCam;

	public void SwapLayerMask()
	{
		lightCam.cullingMask = lightCamMask;
		mainCam.cullingMask = mainCamMask;
	}
}
