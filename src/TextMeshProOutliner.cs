/*
 * Animates a TextMeshPro outline width toward a minimum (FadeIn) or a maximum (FadeOut) over
 * roughly 1/FadeSpeed seconds, starting from whatever width the text has at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class TextMeshProOutliner : MonoBehaviour
{
    public float FadeSpeed=1;
    public float maxOutlineWitdh=1;
    public float minOutlineWitdh;
    public Color outlineColor = new Color(0,0,0,1);

    public TMP_Text textMeshTarget;

    private bool fade;

    public void FadeIn()
    {
        // Stopping running coroutines first keeps only one fade active, so reversing mid-fade
        // continues from the current width.
        StopAllCoroutines();
        fade = true;
        StartCoroutine(OutlineDecrease());
    }

    public void FadeOut()
    {
        StopAllCoroutines();
        fade = true;
        StartCoroutine(OutlineIncrease());
    }

    public void StopFade()
    {
        // Ending the loop early still snaps the width to that fade's end value, because the final
        // assignment runs after the loop.
        fade = false;
    }

    IEnumerator OutlineDecrease()
    {
        textMeshTarget.outlineColor = outlineColor;
        float progress=0;
        var startWidth = textMeshTarget.outlineWidth;

        while (progress<1 && fade)
        {
            var newWitdh = Mathf.Lerp(startWidth,minOutlineWitdh,progress);
            textMeshTarget.outlineWidth = newWitdh;

            // With FadeSpeed 2, progress reaches 1 after about half a second of frames.
            progress += Time.deltaTime*FadeSpeed;
            yield return null;
        }

        textMeshTarget.outlineWidth = minOutlineWitdh;
    }

    IEnumerator OutlineIncrease()
    {
        textMeshTarget.outlineColor = outlineColor;
        float progress = 0;
        var startWidth = textMeshTarget.outlineWidth;

        while (progress < 1 && fade)
        {
            var newWitdh = Mathf.Lerp(startWidth, maxOutlineWitdh, progress);
            textMeshTarget.outlineWidth = newWitdh;

            progress += Time.deltaTime * FadeSpeed;
            yield return null;
        }

        textMeshTarget.outlineWidth = maxOutlineWitdh;
    }

}
