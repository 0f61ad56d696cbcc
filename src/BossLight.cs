/*
 * Drives a boss room's lights through a blackout and a staged relight. Start pairs each point
 * light with the emission renderer at the same index, and each emission light with no renderer.
 * ExplodeAll triggers every group's LightExplode. TurnOnLights stops the explosions, blacks out
 * intensities and emissive colors, then starts two fade coroutines per renderer index. A shared
 * counter of running fades lets the last one to finish re-enable the flicker components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossLight : MonoBehaviour
{
    public List<Light> LightsPointlights = new List<Light>();
    public List<Light> EmissionLights = new List<Light>();
    public List<Renderer> EmissionRenderer = new List<Renderer>();
    public float Speed;
    public List<FlickeringLight> LightFlicker = new List<FlickeringLight>();

    public AudioTriggerSystem lightOnSound;
    public bool BossActive;

    private List<Color> TargetEmissionColors = new List<Color>();
    private List<float> EmissionRendererTargetValues = new List<float>();
    private List<float> LightTargetValues = new List<float>();
    /// <summary>
    /// Number of fade coroutines still running; TurnOnLights raises it and each finished fade
    /// lowers it.
    /// </summary>
    private int LightCounter;

    private struct LightExplosionGroup
    {
        public Light Light;
        public LightExplode Exploder;
        public Renderer EmissionRenderer;

        public LightExplosionGroup(Light light, LightExplode exploder, Renderer emissionRenderer)
        {
            this.Light = light;
            this.Exploder = exploder;
            this.EmissionRenderer = emissionRenderer;
        }
    }

    /// <summary>
    /// Point-light groups fill indices 0 to LightsPointlights.Count-1 and emission-light groups
    /// follow them, which TurnOnLights relies on when it offsets by LightsPointlights.Count.
    /// </summary>
    private List<LightExplosionGroup> lightExploders = new List<LightExplosionGroup>();

    private void Start()
    {
        for (int i = 0; i < this.LightsPointlights.Count; ++i)
        {
            this.lightExploders.Add(new LightExplosionGroup(this.LightsPointlights[i], this.LightsPointlights[i].GetComponent<LightExplode>(), this.EmissionRenderer[i]));
        }

        for (int i = 0; i < this.EmissionLights.Count; ++i)
        {
            // Emission lights carry no renderer, so TurnOnLight skips the color fade for them.
            this.lightExploders.Add(new LightExplosionGroup(this.EmissionLights[i], this.EmissionLights[i].GetComponent<LightExplode>(), null));
        }
    }

    public void ExplodeAll()
    {
        for (int i = 0; i < this.lightExploders.Count; ++i)
        {
            this.lightExploders[i].Exploder.Explode();
        }
    }

    public void TurnOnLights()
    {
        BossActive = true;

        for (int i = 0; i < this.lightExploders.Count; ++i)
        {
            this.lightExploders[i].Exploder.StopExploding();
        }

        for (int i = 0; i < LightFlicker.Count; i++)
        {
            LightFlicker[i].enabled = false;
        }

        for (int i = 0; i < EmissionRenderer.Count; i++)
        {
            EmissionRendererTargetValues.Add(0.9919999f);
            // The current emissive color is remembered as the fade target before the material is
            // set to black, so the fade brings it back to that color scaled by the stored
            // strength.
            TargetEmissionColors.Add(EmissionRenderer[i].materials[0].GetColor("_EmissionColor"));
            EmissionRenderer[i].materials[0].SetColor("_EmissionColor", new Color(0, 0, 0, 1));
        }

        for (int i = 0; i < LightsPointlights.Count; i++)
        {
            LightTargetValues.Add(1.5f);
            LightsPointlights[i].intensity = 0;
            LightsPointlights[i].enabled = true;
        }

        for (int i = 0; i < EmissionLights.Count; i++)
        {
            LightTargetValues.Add(1.99f);
            EmissionLights[i].intensity = 0;
            EmissionLights[i].enabled = true;
        }


        // Walks fixtures from last to first with a delay of (Count - i) * 0.5 seconds, so with
        // four renderers index 3 starts after 0.5 s and index 0 after 2 s; EmissionLights needs at
        // least EmissionRenderer.Count entries.
        for (int i = EmissionRenderer.Count - 1; i >= 0; i--)
        {

            Debug.Log("i: " + i + " Volumetric index: " + (this.LightsPointlights.Count - i) + " Registered exploders: " + this.lightExploders.Count);

            // All increments happen in this one call, before any fade can finish, so the counter
            // reaches twice the renderer count and only the final fade sees zero.
            LightCounter += 2;
            StartCoroutine(TurnOnLight(this.lightExploders[i], TargetEmissionColors[i], EmissionRendererTargetValues[i], LightTargetValues[i], EmissionRenderer.Count *0.5f - (i*0.5f), true));
            // The paired emission light shares the fixture's delay but gets strength 0 and no
            // sound; its group has no renderer, so the color argument goes unused.
            StartCoroutine(TurnOnLight(this.lightExploders[i + this.LightsPointlights.Count], TargetEmissionColors[i],0, LightTargetValues[i + LightsPointlights.Count], EmissionRenderer.Count * 0.5f - (i * 0.5f), false));
        }
    }

    /// <summary>
    /// Waits for any running explosion to end, resets the exploder, waits the stagger delay,
    /// optionally moves the shared sound to this light and plays it, then ramps intensity and
    /// emissive color up from black.
    /// </summary>
    private IEnumerator TurnOnLight(LightExplosionGroup group,Color targetEmissionColor, float emissionStrength, float targetIntensity, float delay, bool sound)
    {
        Debug.Log("Turn light on: " + group.Light.name);

        while (group.Exploder.Exploding)
        {
            yield return null;
        }

        group.Exploder.ResetExplode();

        yield return new WaitForSeconds(delay);

        if (sound)
        {
            this.lightOnSound.transform.position = group.Light.transform.position;
            this.lightOnSound.Play();
        }

        float progress = 0f;

        Color startColor = new Color(0, 0, 0, 1);

        // progress grows by deltaTime * Speed each frame, so the ramp lasts about 1 / Speed
        // seconds; Speed 2 gives about half a second.
        while(progress < 1)
        { 
            float newIntensity = Mathf.Lerp(0, targetIntensity, progress);
            group.Light.intensity = newIntensity;

            if (group.EmissionRenderer != null)
            {
                Color newColor = Color.Lerp(startColor,targetEmissionColor,progress);
                group.EmissionRenderer.materials[0].SetColor("_EmissionColor", newColor * emissionStrength);
            }


            progress += Time.deltaTime * Speed;

            yield return null;
        }

        LightCounter--;

        // Whichever coroutine brings the shared count to zero turns flicker back on.
        if(LightCounter == 0)
        {
            TurnOnFlicker();
        }
    }

    private void TurnOnFlicker()
    {
        for(int i = LightFlicker.Count-1; i >= 0; i--)
        {
            if(LightFlicker[i] != null)
            LightFlicker[i].enabled = true;
        }
    }
}
