/*
 * Tracks the active RelativePlayerCamera and announces each change to OnCameraChange listeners at
 * once. The character controller's movement reference camera is set immediately in Start. After a
 * later change, the reference is only switched once left-stick input has moved away from its value
 * at the time of the switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RelativeCameraHandler : MonoBehaviour
{
	public CharacterController3D characterController3D;
	public delegate void onCameraChange(RelativePlayerCamera targetCamera);
	public event onCameraChange OnCameraChange;
	RelativePlayerCamera currentActiveCamera;
	bool waitingForRelativeInputChange;

	public RelativePlayerCamera startCamera;

	public RelativePlayerCamera CurrentActiveCamera { get { return currentActiveCamera; }}

	void Start()
	{
		if (startCamera != null)
		{
			currentActiveCamera = startCamera;

			if (characterController3D != null)
				characterController3D.RelativeCamera = currentActiveCamera.connectedCamera.transform;

			if (OnCameraChange != null)
				OnCameraChange(currentActiveCamera);
		}
	}

	public void SetCameraActive(RelativePlayerCamera relCam)
	{
		Debug.Log("Set camera active: " + relCam.gameObject.name);
		currentActiveCamera = relCam;

		if (OnCameraChange != null)
			OnCameraChange(relCam);
		else
			Debug.Log("No cameras listening...");

		// Only one waiting coroutine runs at a time. Later calls during the wait just replace
		// currentActiveCamera, which the coroutine reads when it ends, so the latest camera is
		// applied.
		if (!waitingForRelativeInputChange)
		{
			waitingForRelativeInputChange = true;
			StartCoroutine(ChangeRelativeInputCamera());
		}
		else
		{
			Debug.Log("Waiting for relative input change");
		}
	}

	IEnumerator ChangeRelativeInputCamera()
	{
		float threshold = 0.5f;

		float inputX = InputManager.LeftX;
		float inputY = InputManager.LeftY;

		yield return new WaitForSeconds(0.25f);

		// The snapshot is taken before the 0.25 s delay. It keeps waiting while both axes stay
		// within 0.5 of it: with a snapshot of X = 0.8, waiting continues while LeftX is near 0.3
		// to 1.3, and ends when either axis leaves its band.
		while (MathExtension.IsInBetween(inputX - threshold, inputX + threshold, InputManager.LeftX) && MathExtension.IsInBetween(inputY - threshold, inputY + threshold, InputManager.LeftY))
			yield return null;

		waitingForRelativeInputChange = false;

		if (characterController3D != null)
			characterController3D.RelativeCamera = currentActiveCamera.connectedCamera.transform;
	}

	/// <summary>
	/// Only the keyboard controller type is checked, and only for positive axis values above 0.5.
	/// Every other type returns false.
	/// </summary>
	bool AnyMovementInput()
	{
		var inputType = InputManager.CurrentControllerType;
		switch (inputType)
		{
			case InputManager.ControllerTypes.KeyBoard:
				if (Input.GetAxis("KeyboardHorizontal") > 0.5f || Input.GetAxis("KeyboardVertical") > 0.5f)
					return true;
				break;
		}
		return false;
	}
}
