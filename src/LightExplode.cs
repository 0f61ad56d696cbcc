/*
 * Makes a Light flare up and then go out. Explode, called directly or from Update when a chosen
 * object comes within ExplodeDistance, runs a coroutine that drives the light intensity, and
 * optionally the first material's emission, along IntensityCurve; it then spawns a prefab, plays a
 * sound and sets the light to zero. The exploding and exploded flags block a second run until
 * ResetExplode clears exploded. StopExploding aborts a run midway and leaves the light and
 * emission at whatever values they had reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightExplode : MonoBehaviour
{

    [Tooltip("Key's value has to be between 0.0f and 1.0f")]
    public AnimationCurve IntensityCurve;

    [Tooltip("The max light intensity before the intensity is set to 0.")]
    public float ExplodeIntensity = 1.0f;
    public bool AnimateEmission;
    public Renderer TargetEmissionRenderer;
    public float StartEmission = 1;
    public float ExplodeEmission = 1;
    public GameObject ExplodePrefab;
    public AudioTriggerSystem ExplodeSound;
    public GameObject ExplodeIfToClose;
    public float ExplodeDistance = 1;

    Light Light;
    bool exploding = false, exploded = false;

    public bool Exploding { get { return exploding; } }
    public bool Exploded { get { return exploded; } }

    // Use this for initialization
    public void Start()
    {
        Light = this.GetComponent<Light>();
    }

    // Update is called once per frame
    public void Update ()
    {
        // Skipping the distance check while exploding avoids repeated calls; once exploded, the
        // check still runs but Explode refuses.
        if (exploding)
            return;

        if (ExplodeIfToClose != null)
        {
            float dist = Vector3.Distance(this.transform.position, ExplodeIfToClose.transform.position);
            if (dist < ExplodeDistance)
            {
                Explode();
            }
        }
    }

    /// <summary>
    /// Sets exploded to false and thus prepares the object to be exploded again.
    /// </summary>
    public void ResetExplode()
    {
        exploded = false;
    }

    /// <summary>
    /// Stops all running coroutines.
    /// </summary>
    public void StopExploding()
    {
        StopAllCoroutines();
        exploding = false;
    }

    /// <summary>
    /// Starts the explode routine if the object isn't already exploding or hasn't been exploded.
    /// </summary>
    public void Explode()
    {
        if (!exploding && !exploded)
        {
            // A FlickeringLight on the same object is disabled before the curve takes over and is
            // not re-enabled here.
            if (this.GetComponent<FlickeringLight>() != null)
            {
                this.GetComponent<FlickeringLight>().enabled = false;
            }

            exploding = true;
            StartCoroutine(ExplodeRoutine());
        }
    }

    IEnumerator ExplodeRoutine()
    {
        Debug.Log(gameObject.name + " explodes");

        float startIntensity = Light.intensity;
        // The curve is walked in seconds of scaled time from its first key's time to its last
        // key's time, so the curve's time span sets the flare duration; a curve with no keys makes
        // keys[0] throw.
        float progress = IntensityCurve.keys[0].time;

        Color startEmission = new Color(0, 0, 0, 0);
        if (AnimateEmission && TargetEmissionRenderer != null)
        {
            // Renderer.materials returns this renderer's own material instances, so the emission
            // change does not reach other objects that share the material.
            startEmission = TargetEmissionRenderer.materials[0].GetColor("_EmissionColor");
            Debug.Log("Start color: " + startEmission);
        }

        // animate intensity and emission
        while (progress < IntensityCurve.keys[IntensityCurve.keys.Length - 1].time)
        {
            // The curve value is multiplied by 100 before being passed as the percentage argument,
            // so 0.5 becomes 50.
            Light.intensity = MathExtension.ValueOfPercentageOfWay(startIntensity, ExplodeIntensity, IntensityCurve.Evaluate(progress) * 100);

            if (AnimateEmission && TargetEmissionRenderer != null)
            {
                float e = MathExtension.ValueOfPercentageOfWay(StartEmission, ExplodeEmission, IntensityCurve.Evaluate(progress) * 100);
                // The emission colour read at the start is scaled by the factor between
                // StartEmission and ExplodeEmission instead of being replaced.
                Color c = startEmission * e;
                TargetEmissionRenderer.materials[0].SetColor("_EmissionColor", c);
            }

            progress += Time.deltaTime;
            yield return null;
        }

        if (ExplodePrefab != null)
        {
            // The prefab is spawned as a child of this object, so it moves with it and is
            // destroyed with it.
            Instantiate(ExplodePrefab, gameObject.transform);
        }

        if (ExplodeSound != null)
        {
            ExplodeSound.Play();
        }

        Light.intensity = 0;
        if (AnimateEmission && TargetEmissionRenderer != null)
        {
            TargetEmissionRenderer.materials[0].SetColor("_EmissionColor", new Color(0, 0, 0, 1));
        }
        // exploded stays true until ResetExplode, so a later Explode call does nothing.
        exploded = true;
        exploding = false;
    }

}
