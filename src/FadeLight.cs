/*
 * Fades a Light's intensity up or down over several frames with a coroutine. Each public call
 * stops any running fade first, so only one fade drives the light at a time. The fades share
 * m_CurrentIntesity, so a new fade continues from the value where the last one stopped. One fade
 * resets to 0 and climbs back to the intensity captured at Start. The other two move toward 1 or
 * 0.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class FadeLight : MonoBehaviour
{
    private Light m_Light;
    /// <summary>
    /// Intensity captured in Start, which is the target for IntensityFadeInToStart.
    /// </summary>
    private float m_StaringIntesity;
    /// <summary>
    /// Tracked level that every fade steps. It is not re-read from the Light, so changes made to
    /// the light elsewhere are not seen.
    /// </summary>
    private float m_CurrentIntesity;

    private void Start()
    {
        m_Light = GetComponent<Light>();
        m_StaringIntesity = m_Light.intensity;
        m_CurrentIntesity = m_Light.intensity;
    }

    public void IntensityFadeInToStart(float speed)
    {
        // StopAllCoroutines ends any fade this component is running before the new one starts.
        StopAllCoroutines();
        StartCoroutine(IntensityFadeInToStartCR(speed));
    }

    public void IntensityFadeIn(float speed)
    {
        StopAllCoroutines();
        StartCoroutine(IntensityFadeInCR(speed));
    }

    public void IntensityFadeOut(float speed)
    {
        StopAllCoroutines();
        StartCoroutine(IntensityFadeOutCR(speed));
    }

    private IEnumerator IntensityFadeInToStartCR(float speed)
    {
        // Snaps to 0 before climbing. At speed 2 and a starting intensity of 1, the climb takes
        // about 0.5 s.
        m_CurrentIntesity = m_Light.intensity = 0;

        while (m_CurrentIntesity < m_StaringIntesity)
        {
            m_CurrentIntesity += Time.deltaTime * speed;

            // Clamps the last step so the light lands exactly on the starting intensity instead of
            // overshooting.
            if (m_CurrentIntesity > m_StaringIntesity)
            {
                m_CurrentIntesity = m_StaringIntesity;
            }

            m_Light.intensity = m_CurrentIntesity;

            yield return null;
        }
    }

    private IEnumerator IntensityFadeInCR(float speed)
    {
        // The target is a fixed 1, not the starting intensity.
        while (m_CurrentIntesity < 1)
        {
            m_CurrentIntesity += Time.deltaTime * speed;

            if (m_CurrentIntesity > 1)
            {
                m_CurrentIntesity = 1;
            }

            m_Light.intensity = m_CurrentIntesity;

            yield return null;
        }
    }

    private IEnumerator IntensityFadeOutCR(float speed)
    {
        while (m_CurrentIntesity > 0)
        {
            m_CurrentIntesity -= Time.deltaTime * speed;

            if (m_CurrentIntesity < 0)
            {
                m_CurrentIntesity = 0;
            }

            m_Light.intensity = m_CurrentIntesity;

            yield return null;
        }
    }
}
