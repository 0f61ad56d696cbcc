/*
 * Makes child sprites pulse in a repeating wave. After a gap, each sprite fades in, holds, and
 * fades out, with each one starting a short delay after the previous one. Update starts a wave
 * only when none is running. The wave resets the timer when its last sprite finishes, so the gap
 * is measured from the end of each wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingNumber : MonoBehaviour
{
    public float FadeSpeed = 2f;
    public float TimeToWaitBeforeFadeOut = 0.2f;
    public float SecToWaitBeforeNextAppaer = 0.05f;
    public float TimeToWaitBeforeReappear = 1f;

    /// <summary>
    /// Added per second, times FadeSpeed, to every channel. At FadeSpeed 2, alpha changes by 1 per
    /// second and RGB shifts by the same amount.
    /// </summary>
    Color m_BaseColorSpeed = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    Color m_FadeColor = Color.clear;
    float m_Timer;
    SpriteRenderer[] m_ChildSprites;
    bool m_StartSeq;

    WaitForSeconds m_SecToWaitBeforeNext;
    WaitForSeconds m_TimeToWaitBeforeFadeOut;

	void Start ()
    {
        m_ChildSprites = transform.GetComponentsInChildren<SpriteRenderer>();
        m_Timer = Time.time;
        // The delays are built once here, so changing the wait fields in the inspector afterwards
        // has no effect.
        m_SecToWaitBeforeNext = new WaitForSeconds(SecToWaitBeforeNextAppaer);
        m_TimeToWaitBeforeFadeOut = new WaitForSeconds(TimeToWaitBeforeFadeOut);
	}

	void Update ()
    {
		if (Time.time - m_Timer >= TimeToWaitBeforeReappear && !m_StartSeq)
        {
            StartCoroutine(FadeSeq());
            m_StartSeq = true;
        }
    }

    IEnumerator FadeSeq()
    {
        for (int i = 0; i < m_ChildSprites.Length; i++)
        {
            // The wave waits only on the last sprite's fade. The earlier fades run in parallel and
            // are only staggered.
            if (i == m_ChildSprites.Length - 1)
            {
                yield return StartCoroutine(FadeInOut(m_ChildSprites[i]));
            }
            else
            {
                StartCoroutine(FadeInOut(m_ChildSprites[i]));
                yield return m_SecToWaitBeforeNext;
            }
        }

        m_StartSeq = false;
        m_Timer = Time.time;
    }

    IEnumerator FadeInOut(SpriteRenderer sprite)
    {
        // Loops until alpha passes 1, then holds before fading back to below 0.
        while (sprite.color.a <= 1)
        {
            sprite.color += m_BaseColorSpeed * FadeSpeed * Time.deltaTime;
            yield return null;
        }

        yield return m_TimeToWaitBeforeFadeOut;

        while (sprite.color.a >= 0)
        {
            sprite.color -= m_BaseColorSpeed * FadeSpeed * Time.deltaTime;
            yield return null;
        }
    }
}
