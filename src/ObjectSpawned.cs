/*
 * A pooled spawned object that walks forward, fades along a curve and hands itself back to its
 * ObjectSpawner when its lifetime or its fade ends. ResetInstance must run each time it is taken
 * from the pool, to restore the alpha, the curve timer and the life timer.
 */
using UnityEngine;

public class ObjectSpawned : MonoBehaviour
{
    [HideInInspector] public ObjectSpawner instanceHandler;
    public bool useLifeTime;
    public float lifeTime;
    public AnimationCurve animCurve;
    public AnimationCurve alphaCurve;
    public Renderer ghostRenderer;
    public Color startColor;
    public float walkSpeed = 1f;

    private float animTimer;
    public bool useAnimCurves = true;

    private float lifeTimer;

    public void ResetInstance()
    {
        // Falls back to this object's own Renderer. Setting the color through material gives this
        // renderer its own material instance.
        if (ghostRenderer == null)
        {
            ghostRenderer = GetComponent<Renderer>();
        }
        if (ghostRenderer != null)
        {
            ghostRenderer.material.color = new Color(startColor.r, startColor.g, startColor.b, alphaCurve.Evaluate(0f));
            animTimer = 0f;
        }

        lifeTimer = lifeTime;
    }

    void Update()
    {
        if (useLifeTime)
        {
            // With useLifeTime off, only the end of the curve returns the instance.
            if (lifeTimer > 0f)
            {
                lifeTimer -= Time.deltaTime;
            }
            else
            {
                if (instanceHandler != null)
                {
                    instanceHandler.ReturnInstance(this);
                    return;
                }
            }
        }

        if (useAnimCurves)
        {
            // The fade runs until the time of the curve's last key.
            if (animCurve.length > 0 && animTimer < animCurve[animCurve.length - 1].time)
            {
                animTimer += Time.deltaTime;
                ghostRenderer.material.color = new Color(startColor.r, startColor.g, startColor.b, alphaCurve.Evaluate(animTimer));
            }
            else
            {
                // When lifetime and curve end together, the lifetime check has already returned
                // the instance and left Update.
                instanceHandler.ReturnInstance(this);
            }
        }

        // Moves along local forward at walkSpeed units per second, including on the frame the
        // curve returns the instance.
        transform.Translate(Vector3.forward * walkSpeed * Time.deltaTime);
    }
}
