/*
 * Grows or shrinks localScale on each enabled axis by scalingSpeed per second while scaling is on.
 * StartScaling stops any running coroutine before starting a new one, so runs never stack. The
 * coroutine rereads the direction and axis flags every frame, so the setters take effect mid-run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleObject : MonoBehaviour
{
    public bool scaleX;
    public bool scaleY;
    public bool scaleZ;

    private bool scale;
    /// <summary>
    /// This defaults to false, so StartScaling without a prior ScaleBigger shrinks the object.
    /// </summary>
    private bool bigger;
    public float scalingSpeed = 1;

    public void StartScaling()
    {
        scale = true;
        StopAllCoroutines();
        StartCoroutine(Scale());
    }
    public void StopScaling()
    {
        scale = false;
        StopAllCoroutines();
    }

    public void ScaleBigger()
    {
        bigger = true;
    }
    public void ScaleSmaller()
    {
        bigger = false;
    }

    public void ScaleX()
    {
        scaleX = true;
    }
    public void DontScaleX()
    {
        scaleX = false;
    }
    public void ScaleY()
    {
        scaleY = true;
    }
    public void DontScaleY()
    {
        scaleY = false;
    }
    public void ScaleZ()
    {
        scaleZ = true;
    }
    public void DontScaleZ()
    {
        scaleZ = false;
    }

    public void ScaleAll()
    {
        scaleX = true;
        scaleY = true;
        scaleZ = true;
    }

    IEnumerator Scale()
    {
        //use the current scaling of the object to define the scaling
        Vector3 currentScaling = transform.localScale;

        // The scale is copied once at the start, so outside changes to localScale during a run are
        // overwritten on the next frame.
        while (scale)
        {
            if (bigger)
            {
                currentScaling.x +=  scaleX ? Time.deltaTime * scalingSpeed : 0;
                currentScaling.y += scaleY ? Time.deltaTime * scalingSpeed : 0;
                currentScaling.z += scaleZ ? Time.deltaTime * scalingSpeed : 0;
            }
            else
            {
                // There is no lower bound: at speed 1, a scale of 0.5 reaches 0 after half a
                // second and then goes negative.
                currentScaling.x -= scaleX ? Time.deltaTime * scalingSpeed : 0;
                currentScaling.y -= scaleY ? Time.deltaTime * scalingSpeed : 0;
                currentScaling.z -= scaleZ ? Time.deltaTime * scalingSpeed : 0;
            }

            //apply new scale to object
            transform.localScale = currentScaling;

            yield return null;
        }
        yield break;
    }
}
