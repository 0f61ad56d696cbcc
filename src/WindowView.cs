/*
 * Switches into a window-viewing mode that raises OnStartView and marks a popup open. While the
 * mode is active, the left stick shifts CameraLookAtObject around the position captured in Start.
 * The menu cancel button ends the mode, restores that position and raises OnCancelView.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class WindowView : MonoBehaviour
{
	public GameObject CinematicWindowCamera;
	public Vector2 MaxCameraMovement;
    public Transform CameraLookAtObject;

    public UnityEvent OnStartView;
    public UnityEvent OnCancelView;

    private bool Looking = false;

    private Vector3 StartPosition;

    private Vector3 MovementVelo;
    public float MaxSoftFollowSpeed = 1f;
    public float SoftFollowSmoothTime = 0.1f;
    private Vector3 CurrentCameraMovement = new Vector3(0, 0, 0);

    private void Start()
    {
        StartPosition = CameraLookAtObject.position;
    }

    public void LookThroughWindow() {
		// Guarded so that repeated calls do not invoke OnStartView again.
		if (!Looking) {
            if (CanvasManager.Instance != null) {
                CanvasManager.Instance.SetOtherPopupOpen(true);
            }

            Looking = true;
            OnStartView.Invoke();
        }
    }

    public void StopLooking() {
		if (CanvasManager.Instance != null) {
			CanvasManager.Instance.SetOtherPopupOpen (false);
		}

        Looking = false;
        CameraLookAtObject.position = StartPosition;
        OnCancelView.Invoke();
    }

    private void Update()
    {
        if (Looking)
        {
            if (GameManagerScript.Instant != null && GameManagerScript.Instant.GetMenuCancelButtonDown())
            {
                StopLooking();
            }

            float xMov = InputManager.LeftX;
            float yMov = InputManager.LeftY;

            // The offset is absolute, not accumulated, and stick x is inverted. With
            // MaxCameraMovement.x at 2, a stick x of 0.5 moves the target 1 unit in -x.
            CameraLookAtObject.position = new Vector3(StartPosition.x + (xMov * -1) * MaxCameraMovement.x,
                StartPosition.y + yMov * MaxCameraMovement.y, StartPosition.z);
        }
    }
}
