/*
 * Gives the sprite a new random fully opaque colour every frame for as long as the component stays
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteRandomColor : MonoBehaviour
{
    private SpriteRenderer MyRenderer;
    public float ColorSpeed = 1.0f;
    private Color CurrentColor;

    void OnEnable()
    {
        // A new coroutine starts on each enable; the loop's enabled check ends the old one after
        // the component is disabled.
        StartCoroutine(StartRand());
    } // OnEnable

    IEnumerator StartRand()
    {
        MyRenderer = GetComponent<SpriteRenderer>();
        while (enabled)
        {
            CurrentColor = Random.ColorHSV();
            // ColorHSV's alpha is forced to 1 so the sprite never turns see-through.
            CurrentColor.a = 1;

            MyRenderer.color = CurrentColor;
            yield return null;
        }
        // while enabled

    }


}
