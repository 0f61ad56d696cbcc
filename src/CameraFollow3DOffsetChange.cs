/*
 * Changes a follow camera's offset while a collider is inside this box trigger, based on how far
 * the player has moved between reference points. On enter the camera's offsets are saved and the
 * Apply coroutine starts. Each frame it maps the player's progress to a percentage and blends the
 * Z offset, and optionally the look-at offset, between the saved and maximum values. On exit every
 * coroutine stops and the saved offsets are restored. KeepZoomingIn and KeepZoomingOut instead
 * move Z at a steady speed until StopZooming clears their flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(BoxCollider))]
public class CameraFollow3DOffsetChange : MonoBehaviour
{

	public bool debug;

	/// <summary>
	/// Axes that are off are left out of both the span and the player's distance; with only
	/// compareOnZ on, only Z travel counts.
	/// </summary>
	public bool compareOnX = true;

	public bool compareOnY = true;

	public bool compareOnZ = true;

	public CameraFollow3D targetCamera;

	public Transform player;

	public Transform point_A;

	public Transform point_B;

	public Transform refPoint;

	public float maxCameraOffset;

	public bool modifyLookAtOffset;

	public Vector3 maxCamLookAtOffset;

	/// <summary>
	/// When set, the camera's manipulating flag is raised while a coroutine drives the offset and
	/// lowered when that coroutine ends.
	/// </summary>
	public bool setManipulating;

	/// <summary>
	/// These flags keep the coroutine loops running; clearing one lets its coroutine finish on the
	/// next frame.
	/// </summary>
	private bool apply;

	private bool zoomIn;

	private bool zoomOut;

	private Vector3 originalOffset;

	private Vector3 originalLookAtOffset;

	private Vector3 currentOffset;

	private Vector3 currentLookAtOffset;


	void OnTriggerEnter (Collider other)
	{
		
        // Any collider entering starts the effect, not only the player.
        apply = true;
        originalOffset = targetCamera.Offset;
		originalLookAtOffset = targetCamera.LookAtOffset;
        StartCoroutine(Apply());

    }


    void OnTriggerExit (Collider other)
    {
		apply = false;
		// Coroutines stop before the restore, so no running loop writes over the restored offsets.
		StopAllCoroutines();

		if (setManipulating)
		{
			targetCamera.manipulating = false;
		}

		targetCamera.UpdateOffset(originalOffset);
		targetCamera.UpdateLookAtOffset(originalLookAtOffset);
	}


	public void KeepZoomingIn (float speed = 1f)
	{
		// Clearing apply ends a running Apply loop so it does not write offsets alongside the
		// zoom.
		apply = false;
		zoomOut = false;
		zoomIn = true;
		StartCoroutine(KeepZoomIn(speed));
	}


	public void KeepZoomingOut (float speed = 1f)
	{
		apply = false;
		zoomIn = false;
		zoomOut = true;
		StartCoroutine(KeepZoomOut(speed));
	}


	public void StopZooming ()
	{
		apply = false;
		zoomIn = false;
		zoomOut = false;
	}


	private IEnumerator Apply ()
	{

		// Waits while the player's movement is disabled before adjusting anything.
		while (PlayerBehaviour.PlayerBehaviourInstance.DisableMovements)
		{
			yield return null;
		}

		while (apply)
		{

			if (setManipulating)
			{
				targetCamera.manipulating = true;
			}

			currentOffset = targetCamera.Offset;

			float distance = 0;
			// Span of the effect: distance from point_A to point_B measured on the enabled axes
			// only.
			distance = Vector3.Distance(point_A.position, new Vector3(compareOnX ? point_B.position.x : point_A.position.x, compareOnY ? point_B.position.y : point_A.position.y, compareOnZ ? point_B.position.z : point_A.position.z));

			// Player distance from refPoint on the enabled axes; a disabled axis takes refPoint's
			// own coordinate, so it adds nothing.
			float playerDistanceFromStart = Vector3.Distance(new Vector3(compareOnX ? player.transform.position.x : refPoint.position.x, compareOnY ? player.transform.position.y : refPoint.position.y, compareOnZ ? player.transform.position.z : refPoint.position.z), refPoint.position);

			float percentage = MathExtension.PercentageOfWay(0, distance, playerDistanceFromStart);
			// Clamping to 0..100 makes a player past the far end hold the end value instead of
			// pushing the offset further.
			percentage = Mathf.Clamp(percentage, 0, 100);

			// The larger of the saved Z and maxCameraOffset is passed first and the smaller
			// second, whichever of them is larger. For saved -5 and max -10, that is -5 then -10.
			float newOffset = MathExtension.ValueOfPercentageOfWay(originalOffset.z < maxCameraOffset ? maxCameraOffset : originalOffset.z, originalOffset.z > maxCameraOffset ? maxCameraOffset : originalOffset.z, percentage);
			currentOffset.z = newOffset;

			if (modifyLookAtOffset)
			{
				// Look-at components use the opposite order: the smaller of saved and maximum
				// first, the larger second.
				float x = MathExtension.ValueOfPercentageOfWay(originalLookAtOffset.x > maxCamLookAtOffset.x ? maxCamLookAtOffset.x : originalLookAtOffset.x, originalLookAtOffset.x < maxCamLookAtOffset.x ? maxCamLookAtOffset.x : originalLookAtOffset.x, percentage);
				float y = MathExtension.ValueOfPercentageOfWay(originalLookAtOffset.y > maxCamLookAtOffset.y ? maxCamLookAtOffset.y : originalLookAtOffset.y, originalLookAtOffset.y < maxCamLookAtOffset.y ? maxCamLookAtOffset.y : originalLookAtOffset.y, percentage);
				float z = MathExtension.ValueOfPercentageOfWay(originalLookAtOffset.z > maxCamLookAtOffset.z ? maxCamLookAtOffset.z : originalLookAtOffset.z, originalLookAtOffset.z < maxCamLookAtOffset.z ? maxCamLookAtOffset.z : originalLookAtOffset.z, percentage);
				currentLookAtOffset = new Vector3(x, y, z);
				targetCamera.UpdateLookAtOffset(currentLookAtOffset);
			}

			if (debug)
			{
				Debug.Log("New offset: " + currentOffset + " Stats: player distance: " + playerDistanceFromStart + " tot. distance: " + distance + " (" + percentage + "%) StartOffset: " + (originalOffset.z < maxCameraOffset ? maxCameraOffset : originalOffset.z) + " Max offset: " + (originalOffset.z > maxCameraOffset ? maxCameraOffset : originalOffset.z));
			}

            targetCamera.UpdateOffset(currentOffset);


            yield return null;
        }

		if (setManipulating)
		{
			targetCamera.manipulating = false;
		}

	}


	private IEnumerator KeepZoomIn (float speed = 1f)
	{
		while (zoomIn)
		{

			if (setManipulating)
			{
				targetCamera.manipulating = true;
			}

			// Zooming in adds speed units per second to Z and zooming out subtracts them. Both
			// start from currentOffset, which Apply last wrote, not from a fresh read of the
			// camera.
			currentOffset = new Vector3(currentOffset.x, currentOffset.y, currentOffset.z + Time.deltaTime * speed);
			targetCamera.UpdateOffset(currentOffset);
			yield return null;
		}

		if (setManipulating)
		{
			targetCamera.manipulating = false;
		}

	}


	private IEnumerator KeepZoomOut (float speed = 1f)
	{
		while (zoomOut)
		{
			if (setManipulating)
			{
				targetCamera.manipulating = true;
			}

			currentOffset = new Vector3(currentOffset.x, currentOffset.y, currentOffset.z - Time.deltaTime * speed);
			targetCamera.UpdateOffset(currentOffset);
			yield return null;
		}

		if (setManipulating)
		{
			targetCamera.manipulating = false;
		}
	}


}
