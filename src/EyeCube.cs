/*
 * Moves pupil transforms across the faces of a cube so they follow a target. Start uses each
 * pupil's name, compared lower-cased, to pick a face, then snaps the pupil to the centre of that
 * face and turns it outward. Every frame, Update takes the offset to lookAtObj, undoes the cube's
 * z roll and limits the offset to eyeRadius. It then weights the offset by scaleAxis and eases
 * each active pupil toward it, moving only along the axes that lie in its face. cubeSide is filled
 * in step with eyePupils, so both are read with the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EyeCube : MonoBehaviour {
    public List<Transform> eyePupils = new List<Transform>();
    public Transform lookAtObj;
    public float eyeMoveSpeed = 1;
    public float eyeRadius = 0;

    List<Vector3> startPositions = new List<Vector3>();
    /// <summary>
    /// Filled in Start in eyePupils order, so Update reads the face of pupil i as cubeSide[i].
    /// </summary>
    List<Side> cubeSide = new List<Side>();

    /// <summary>
    /// Per-axis weights applied to the clamped offset and again to each step; a zero component
    /// stops pupil motion on that axis.
    /// </summary>
    public Vector3 scaleAxis;
    

    // Use this for initialization
    void Start () {
        for (int i = 0; i < eyePupils.Count; i++)
        {
            startPositions.Add(eyePupils[i].localPosition);

            // "bottom" and "down" map to the same face; a name that matches no case adds no face
            // and keeps its position.
            switch (eyePupils[i].name.ToLower())
            {
                case "top":
                    cubeSide.Add(Side.top);
                    // The ±0.5 local offsets sit each pupil at the centre of the matching face of
                    // a unit cube; eulerAngles are world-space angles.
                    eyePupils[i].localPosition = new Vector3(0, .5f, 0);
                    eyePupils[i].eulerAngles = new Vector3(-90f, 0, 0);
                    break;

                case "bottom":
                case "down":
                    cubeSide.Add(Side.down);
                    eyePupils[i].localPosition = new Vector3(0, -.5f, 0);
                    eyePupils[i].eulerAngles = new Vector3(90f, 0, 0);
                    break;

                case "left":
                    cubeSide.Add(Side.left);
                    eyePupils[i].localPosition = new Vector3(-.5f, 0, 0);
                    eyePupils[i].eulerAngles = new Vector3(0, -90f, 0);
                    break;

                case "right":
                    cubeSide.Add(Side.right);
                    eyePupils[i].localPosition = new Vector3(.5f, 0, 0);
                    eyePupils[i].eulerAngles = new Vector3(0, 90f, 0);
                    break;

                case "front":
                    cubeSide.Add(Side.front);
                    eyePupils[i].localPosition = new Vector3(0, 0, -.5f);
                    eyePupils[i].eulerAngles = new Vector3(-180, 0, 180f);
                    break;

                case "back":
                    cubeSide.Add(Side.back);
                    eyePupils[i].localPosition = new Vector3(0, 0, .5f);
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update () {
        float innerEyeMoveSpeed = eyeMoveSpeed * Time.deltaTime;

        for (int i = 0; i < eyePupils.Count; i++)
        {
            // Hidden pupils are skipped and keep their last position.
            if (!eyePupils[i].gameObject.activeSelf)
                continue;

            Vector3 adjustedLookAt= lookAtObj.position - eyePupils[i].position;

            // Rotating by minus the cube's z angle undoes its roll, so a cube tilted 30° about z
            // still measures the target as if upright.
            adjustedLookAt = Quaternion.Euler(0, 0, transform.localEulerAngles.z*-1) * adjustedLookAt;

            // Clamp to eyeRadius; e.g. radius 0.2 and offset (3,4,0) of length 5 becomes
            // (0.12,0.16,0).
            if(adjustedLookAt.magnitude > eyeRadius)
            {
                adjustedLookAt = adjustedLookAt.normalized * eyeRadius;
            }

            adjustedLookAt.Scale(scaleAxis);

            // Scaling can push the length back above eyeRadius when a scaleAxis component exceeds
            // 1, so clamp again.
            if (adjustedLookAt.magnitude > eyeRadius)
            {
                adjustedLookAt = adjustedLookAt.normalized * eyeRadius;
            }

            //Calculate relative normal axis

            float cubeX = 0, cubeY = 0, cubeZ = 0;

            // Top and down move along x, left and right along y, back and front along both; front
            // negates x to match its turned-around orientation, and cubeZ stays 0.
            switch (cubeSide[i])
            {
                case Side.top:
                case Side.down:
                    // The step is the gap between the target offset and the current local
                    // position, so the pupil slows as it closes in.
                    cubeX = adjustedLookAt.x - eyePupils[i].localPosition.x;
                    break;
                case Side.left:
                case Side.right:
                    cubeY = adjustedLookAt.y - eyePupils[i].localPosition.y;
                    break;
                case Side.back:
                    cubeX = adjustedLookAt.x - eyePupils[i].localPosition.x;
                    cubeY = adjustedLookAt.y - eyePupils[i].localPosition.y;
                    break;
                case Side.front:
                    cubeX = eyePupils[i].localPosition.x - adjustedLookAt.x;
                    cubeY = adjustedLookAt.y - eyePupils[i].localPosition.y;
                    break;
            }

            Vector3 nestedCheck = new Vector3(cubeX, cubeY, cubeZ);
            nestedCheck.Scale(scaleAxis);
            // Translate works in the pupil's own space; with eyeMoveSpeed 2 at 60 fps each frame
            // covers 1/30 of the remaining gap.
            eyePupils[i].Translate(nestedCheck * eyeMoveSpeed * Time.deltaTime);

           
        }
	}
}

/// <summary>
/// Faces a pupil can sit on; EyeCube never assigns Invalid.
/// </summary>
public enum Side
{
    top,
    down,
    left,
    right,
    back,
    front,
    Invalid
}
