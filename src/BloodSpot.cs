/*
 * Animates a pooled blood decal: Animate resets it to opaque and zero scale, then a coroutine
 * grows it to 0.25 in about a quarter second, holds for five seconds, fades the alpha out over
 * about one second, and returns it to its BloodParticleSystem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodSpot : MonoBehaviour
{
    public SpriteRenderer bsr;
    public BloodParticleSystem receiver;

    public void Animate()
    {
        bsr.color = new Color(1, 1, 1, 1);
        transform.localScale = new Vector3(0, 0, 0);
        StartCoroutine(Animation());
    }
    IEnumerator Animation()
    {
        float size = 0;
        float speed = 1;
        while (size < 0.25f)
        {
            size += Time.deltaTime * speed;
            transform.localScale = new Vector3(size, size, size);
            yield return null;
        }

        // wait 5 seconds
        yield return new WaitForSeconds(5);

        float alpha = 1;
        Color fadeColor = new Color(1, 1, 1, alpha);
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * speed;
            fadeColor.a = alpha;
            bsr.color = fadeColor;
            yield return null;
        }
        receiver.Return(this);
    }
}
