/*
 * Drives two independent camera motions. When UseCurves is set, FixedUpdate bobs world Y and X
 * rotation around values captured in OnEnable, alternating a one-second pass of MyCurve with a
 * random wait spent on MyCurveOnWait. Separately, ShakeCamera starts a coroutine that applies
 * random local rotations whose size and remaining time decay together. isRunning allows only one
 * shake coroutine, and the rotation returns to identity when it ends or the component is disabled.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public bool UseCurves;
    public AnimationCurve MyCurve;
    public AnimationCurve MyCurveOnWait;
    public bool RandomWait;
    public bool CallMeOnEnable;
    public float shakeAmount;
    public float shakeDuration;
    float shakePercentage;
    float startAmount;
    float startDuration;
    /// <summary>
    /// Inspector values copied in Awake, because Shake decays shakeAmount and shakeDuration toward
    /// zero.
    /// </summary>
    float configuredAmount;
    float configuredDuration;
    float timeToEvaluate;
    float timeToEvaluateOnWait;
    bool isRunning;
    public bool smooth;
    float StartingYPosition;
    float StartingXRotation;
    Vector3 position;
    Vector3 rotation;
    public float CurvePositionAmplifier = 1f;
    public float CurveRotationAmplifier = 1f;
    public float MinRand = 0.1f;
    public float MaxRand = 0.5f;
    float m_Timer;
    float m_WaitTime;
    public float smoothAmount = 5f;

    void Awake()
    {
        configuredAmount = shakeAmount;
        configuredDuration = shakeDuration;
    }

    void OnDisable()
    {
        if (isRunning)
        {
            transform.localRotation = Quaternion.identity;
            isRunning = false;
        }
    }

    void OnEnable()
    {

        m_Timer = Time.time;
        m_WaitTime = Random.Range(MinRand, MaxRand);
        StartingYPosition = transform.position.y;
        StartingXRotation = transform.eulerAngles.x;
        if (CallMeOnEnable)
            ShakeCamera();
    }
    void FixedUpdate()
    {
        if (!UseCurves)
            return;



        // Curve time wraps back to 0 after 1 second, so both curves are read on 0..1.
        if (RandomWait && (Time.time - m_Timer) < m_WaitTime)
        {
            timeToEvaluateOnWait += Time.deltaTime;
            if (timeToEvaluateOnWait > 1)
            {
                timeToEvaluateOnWait = 0;

            }
            position = transform.position;
            position.y = StartingYPosition + MyCurveOnWait.Evaluate(timeToEvaluateOnWait) * CurvePositionAmplifier;
            transform.position = position;

            rotation = transform.eulerAngles;
            rotation.x = StartingXRotation + MyCurveOnWait.Evaluate(timeToEvaluateOnWait) * CurveRotationAmplifier;
            transform.eulerAngles = rotation;
        }
        else
        {
            // When the main curve wraps, a new wait of MinRand..MaxRand seconds starts, beginning
            // the next wait phase.
            timeToEvaluate += Time.deltaTime;
            if (timeToEvaluate > 1)
            {
                timeToEvaluate = 0;
                m_Timer = Time.time;
                m_WaitTime = Random.Range(MinRand, MaxRand);
            }

            position = transform.position;
            position.y = StartingYPosition + MyCurve.Evaluate(timeToEvaluate) * CurvePositionAmplifier;
            transform.position = position;

            rotation = transform.eulerAngles;
            rotation.x = StartingXRotation + MyCurve.Evaluate(timeToEvaluate) * CurveRotationAmplifier;
            transform.eulerAngles = rotation;
        }


    }

    /// <summary>
    /// Restores the configured strength; if a shake is running, its loop picks up the new values.
    /// </summary>
    public void ShakeCamera()
    {
        shakeAmount = configuredAmount;
        shakeDuration = configuredDuration;
        startAmount = shakeAmount;
        startDuration = shakeDuration;

        if (!isRunning)
            StartCoroutine(Shake());

    }

    /// <summary>
    /// Adds to what remains, so shakes stack, e.g. 0.5 s remaining plus 1 gives 1.5.
    /// </summary>
    public void ShakeCamera(float amount, float duration)
    {
        shakeAmount += amount;
        startAmount = shakeAmount;

        shakeDuration += duration;
        startDuration = shakeDuration;

        if (!isRunning)
            StartCoroutine(Shake());
    }

    /// <summary>
    /// Each frame the strength scales with the remaining fraction of duration, and duration lerps
    /// toward 0 by deltaTime, shrinking by about 1/60 per frame at 60 fps until below 0.01; Z is
    /// zeroed so there is no roll.
    /// </summary>
    IEnumerator Shake()
    {
        isRunning = true;
        while (shakeDuration > 0.01f)
        {
            Vector3 rotationAmount = Random.insideUnitSphere * shakeAmount;
            rotationAmount.z = 0;

            shakePercentage = shakeDuration / startDuration;
            shakeAmount = startAmount * shakePercentage;
            shakeDuration = Mathf.Lerp(shakeDuration, 0, Time.deltaTime);
            if (smooth)
                transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(rotationAmount), Time.deltaTime * smoothAmount);
            else
                transform.localRotation = Quaternion.Euler(rotationAmount);

            yield return null;
        }

        transform.localRotation = Quaternion.identity;
        isRunning = false;
    }


}
