/*
 * Keeps the shared left-stick values in InputManager pinned while a hold is active. Hold starts a
 * coroutine that rewrites LeftX and/or LeftY each frame, either with a fixed value or with the
 * current value times a scale. StopHold ends that loop and zeroes both axes, and OnDisable calls
 * StopHold so that disabling the component releases the input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoldInput : MonoBehaviour {

    public bool DebugMe;
    public bool holdX;
    public bool holdY;

    public float scaleX = 1;
    public float scaleY = 1;

    public bool fixX;
    public bool fixY;
    public float fixedX = 1;
    public float fixedY = 1;

    private float leftX;
    private float leftY;
    private bool hold;

    public void Hold()
    {
        hold = true;
        leftX = !fixX ? InputManager.LeftX * scaleX : fixedX;
        leftY = !fixY ? InputManager.LeftY * scaleY : fixedY;

        StartCoroutine(HoldInputRoutine());
    }

    public void StopHold()
    {
        hold = false;
        InputManager.LeftX = 0;
        InputManager.LeftY = 0;
    }

    private void OnDisable()
    {
        StopHold();
    }    

    IEnumerator HoldInputRoutine()
    {
        if(DebugMe)
        {
            Debug.Log("Start holding input x: " + (!fixX ? InputManager.LeftX * scaleX : fixedX) + " y: " + (!fixY ? InputManager.LeftY * scaleY : fixedY));
        }

        while (hold)
        {
            // With scaling, the value is multiplied again every frame: LeftX 0.5 with scaleX 2
            // gives 1, 2 and 4 over three frames unless other code writes it between frames.
            if (holdX)
                InputManager.LeftX = !fixX ? InputManager.LeftX * scaleX : fixedX;

            if (holdY)
                InputManager.LeftY = !fixY ? InputManager.LeftY * scaleY : fixedY;

            yield return null;
        }

        if (DebugMe)
        {
            Debug.Log("Stop holding input " + (!fixX ? InputManager.LeftX * scaleX : fixedX) + " y: " + (!fixY ? InputManager.LeftY * scaleY : fixedY));
        }
    }
}
