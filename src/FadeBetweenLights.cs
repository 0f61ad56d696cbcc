/*
 * Crossfades two lights in one of three ways: a single timed fade toward Light_A or Light_B, an
 * endless alternation with a pause between fades, or a position-driven blend while affectedObj
 * stays inside the trigger zone. Timed fades move each light between its own min and max
 * intensity, while the zone blend scales the intensities read at Start. Starting any timed fade
 * stops every running coroutine, so only one fade writes intensities at a time. lastActiveLight
 * records where the last finished fade ended.
 */
using System.Collections;
using UnityEngine;

public class FadeBetweenLights : MonoBehaviour
{
    public Light light_A;
    [Range(0, 1)]
    public float light_A_minIntensity;
    [Range(0, 1)]
    public float light_A_maxIntensity;
    public Light light_B;
    [Range(0, 1)]
    public float light_B_minIntensity;
    [Range(0, 1)]
    public float light_B_maxIntensity;

    public bool useZoneForFading;

    // values from lights for soft fade
    private float light_A_currentIntensity;
    private float light_B_currentIntensity;

    public StartLight startLight = StartLight.Invalid;
    public float fadeSpeed = 1f;
    public float waitBetweenLoop;
    public BoxCollider zone;
    public GameObject affectedObj;

    // used for fading
    private StartLight lastActiveLight = StartLight.Invalid;
    private float currentFadeProgress;
    private bool fadeBetweenLights;
    private bool isFading;

    private WaitForSeconds betweenFade;

    private Vector3 zoneCenter;
    private Vector3 zoneSize;

    public StartLight LastActiveLight => lastActiveLight;
    public float CurrentFadeProgress => currentFadeProgress;
    public bool IsFading => isFading;

    /// <summary>
    /// Keeps each min at or above 0 and each max at or above its min.
    /// </summary>
    private void OnValidate()
    {
        if (light_A_minIntensity < 0f)
            light_A_minIntensity = 0f;

        if (light_A_maxIntensity < light_A_minIntensity)
            light_A_maxIntensity = light_A_minIntensity;

        if (light_A_minIntensity > light_A_maxIntensity)
            light_A_minIntensity = light_A_maxIntensity;

        if (light_B_minIntensity < 0f)
            light_B_minIntensity = 0f;

        if (light_B_maxIntensity < light_B_minIntensity)
            light_B_maxIntensity = light_B_minIntensity;

        if (light_B_minIntensity > light_B_maxIntensity)
            light_B_minIntensity = light_B_maxIntensity;
    }

    void Start()
    {
        // Any value other than Light_A, Invalid included, leaves A dark and B at its scene
        // intensity. Intensities are read before either light is zeroed, so the zone blend scales
        // the scene values.
        lastActiveLight = startLight;
        betweenFade = new WaitForSeconds(waitBetweenLoop);

        if (light_A != null) light_A_currentIntensity = light_A.intensity;
        if (light_B != null) light_B_currentIntensity = light_B.intensity;

        if (startLight == StartLight.Light_A)
        {
            if (light_B != null) light_B.intensity = 0f;
        }
        else
        {
            if (light_A != null) light_A.intensity = 0f;
        }
    }

    public void StartFadeToLight_A()
    {
        StopFadeBetween();
        // StopAllCoroutines also halts an alternation loop; the new fade starts from whatever
        // intensities the stopped one left.
        StopAllCoroutines();
        StartCoroutine(FadeLightsRoutine(StartLight.Light_A));
    }

    public void StartFadeToLight_B()
    {
        StopFadeBetween();
        StopAllCoroutines();
        StartCoroutine(FadeLightsRoutine(StartLight.Light_B));
    }

    public void StartFadeBetween()
    {
        StopAllCoroutines();
        fadeBetweenLights = true;
        StartCoroutine(FadeBetweenLightsRoutine());
    }

    public void StopFadeBetween()
    {
        fadeBetweenLights = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (zone != null && useZoneForFading && other.gameObject == affectedObj)
        {
            zoneCenter = transform.position;
            zoneSize = zone.size;

            // The zone spans zone.size.x around this object's x, and the player's x becomes a
            // percentage across it. For example, center 10 and width 4 give a left edge of 8, so x
            // 9 gives 25: A runs at 75 % and B at 25 % of their scene intensities. Only the upper
            // end is capped at 100.
            float minXZone = zoneCenter.x - (zoneSize.x * 0.5f);
            float zoneSizeX = (zoneCenter.x + (zoneSize.x * 0.5f)) - minXZone;
            float lightDistance = other.transform.position.x - minXZone;

            float relativPosition = (lightDistance * 100) / zoneSizeX;
            if (relativPosition > 100) relativPosition = 100;
            float fadeValueForLigt_A = 100 - relativPosition;

            if (light_A != null) light_A.intensity = light_A_currentIntensity * fadeValueForLigt_A / 100;
            if (light_B != null) light_B.intensity = light_B_currentIntensity * relativPosition / 100;
        }
    }

    private IEnumerator FadeBetweenLightsRoutine()
    {
        // The flag is checked only after a fade and its pause finish, so StopFadeBetween ends the
        // loop at the next boundary. With Invalid as the last light, the first fade goes to
        // Light_A.
        while (fadeBetweenLights)
        {
            yield return StartCoroutine(FadeLightsRoutine(lastActiveLight == StartLight.Light_A ? StartLight.Light_B : StartLight.Light_A));
            yield return betweenFade;
        }
    }

    /// <summary>
    /// Both lights move from their current intensity, the target toward its max and the other
    /// toward its min. Progress grows by deltaTime times fadeSpeed, so a fadeSpeed of 0.5 takes
    /// about 2 s, and fadeSpeed must be positive for the loop to end. Both lights must be assigned
    /// here.
    /// </summary>
    private IEnumerator FadeLightsRoutine(StartLight targetLight)
    {
        isFading = true;
        currentFadeProgress = 0f;

        float light_A_startIntensity = light_A.intensity;
        float light_B_startIntensity = light_B.intensity;
        while (currentFadeProgress < 1f)
        {
            float newLight_A_intensity = Mathf.Lerp(
                light_A_startIntensity,
                targetLight == StartLight.Light_A ? light_A_maxIntensity : light_A_minIntensity,
                currentFadeProgress
            );

            float newLight_B_intensity = Mathf.Lerp(
                light_B_startIntensity,
                targetLight == StartLight.Light_B ? light_B_maxIntensity : light_B_minIntensity,
                currentFadeProgress
            );

            light_A.intensity = newLight_A_intensity;
            light_B.intensity = newLight_B_intensity;

            currentFadeProgress += Time.deltaTime * fadeSpeed;
            yield return null;
        }

        isFading = false;
        lastActiveLight = targetLight;
    }
}
