using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Temporarily add tis component to the light object
[AddComponentMenu ("Utilities/Flickering Light")] 
public class FlickeringLight : MonoBehaviour
{
	// Variables
	public float flickrIntensity = 1;
	public List<Light> dependingLights = new List<Light>();
	/// <summary>
	/// Filled once in Start and read by index alongside dependingLights, so that list must keep its
	/// length after Start.
	/// </summary>
	List<float> dependingsStartVal = new List<float>();

	/// <summary>
	/// Seconds the curve plays. Both t and time run from 0 up to this value.
	/// </summary>
	public float Lenght = 1f;
	/// <summary>
	/// Random.Range with ints excludes the max, so with the defaults the idle wait is a whole 5 to
	/// 29 seconds.
	/// </summary>
	public int RandomMin = 5;
	public int RandomMax = 30;
	public List<AudioTriggerSystem> SoundOnFlicker = new List<AudioTriggerSystem>();
	/// <summary>
	/// Added to each starting intensity as an offset and scaled by flickrIntensity.
	/// </summary>
	public AnimationCurve curve;

	public bool RandomizeValues;
	/// <summary>
	/// With RandomizeValues the offset is the curve plus a value in [curve - Decrease, curve +
	/// Increase]. Example: curve 0.5 with both set to 0.2 gives 0.8 to 1.2 before scaling.
	/// Depending lights ignore this.
	/// </summary>
	public float RandomCurveIncrease, RandomCurveDecrease;

	public bool UseMat = true;
	public Material  FadeMaterial;
	Color startColor;
	Color RunColor;


	Light m_Light;

	void Start()
	{
		// Store the attached component in the variable
		m_Light = GetComponent<Light>();
		// Store the intensity value so we can manipulate it
		startVal = m_Light.intensity;


		// Save each light start value in a list
		for(int i = 0; i < dependingLights.Count; i++)
		{
			dependingsStartVal.Add(dependingLights[i].intensity);
		}

		// Save the color inside the material and animate it too
		if (UseMat)
		{
			// Writes go to this Material asset, so every renderer using it changes too.
			startColor = FadeMaterial.GetColor("_EmissionColor");
			// Only startColor.r is used as the base, and the result is written to r, g and b
			// alike, so the emission stays grey.
			RunColor = startColor;
		}
	}


	float startVal;

	// Variables to control the delta time between our graphics
	float t;
	float timer;
	/// <summary>
	/// Measured from timer, which is set once when the idle phase begins.
	/// </summary>
	float timeToWait;
	bool next;


	bool playedSound;


	// Update is called once per frame
	void Update()
	{
        // If we manually update the light, force the flicker to last until our lenght is over
        if (forceFlicker)
        {
            // Update stays out of the way while FlickerRoutine runs. With t at Lenght it takes the
            // idle branch afterward instead of replaying the curve.
            t = Lenght;
            return;
        }

		//If t is smaller than the lenght v
		if (t < Lenght) 
		{
			// Reset bool
			next = false;
			// Play Sound
			if (playedSound == false)
			{
				// Plays one sound per flicker. The idle branch clears playedSound again.
				playedSound = true;
				if (SoundOnFlicker.Count > 0)
				{
					Debug.Log("Play flicker sound");
					SoundOnFlicker[Random.Range(0, SoundOnFlicker.Count)].Play();
				}
			}


			// Variable that holds the new intensity value depending on the curve
			m_Light.intensity = startVal + (!RandomizeValues ? curve.Evaluate(t) : curve.Evaluate(t) + Random.Range(curve.Evaluate(t) - RandomCurveDecrease, curve.Evaluate(t) + RandomCurveIncrease)) * flickrIntensity;
			
			for (var i = 0; i < dependingLights.Count; i ++)
			{
				// For every depending light object change to the new intensity
				dependingLights[i].intensity = dependingsStartVal[i] + curve.Evaluate(t) * flickrIntensity;
			}

			// Change intensity according to our custom materials
			if (UseMat)
			{
				// We want to see our color fade in/out and not turn white or off otherwise the lights won't be consistent
				// Get the base value of the color
                float emissiveColor = startColor.r + (!RandomizeValues ? curve.Evaluate(t) : curve.Evaluate(t) + Random.Range(curve.Evaluate(t) - RandomCurveDecrease, curve.Evaluate(t) + RandomCurveIncrease)) * flickrIntensity;

				// assign it to our modifiable color
				RunColor.r = emissiveColor;
				RunColor.b = emissiveColor;
				RunColor.g = emissiveColor;

				// Send our new color to the material
				FadeMaterial.SetColor("_EmissionColor", RunColor);
			}

			// Increase t by time
			t += Time.deltaTime;

		} else 
		{
			// If the light is not flickering
			if (next == false) 
			{
				// Play sound
				playedSound = false;
				// Reset bool
				next = true;
				// Get current time
				timer = Time.time;
				// Wait a random amount of seconds
				timeToWait = Random.Range(RandomMin, RandomMax);
			}
			// Check if the time has passed
			if (Time.time - timer > timeToWait)
			{
				// Reset timer
				t = 0;
			}



			// Keep our same reference
			m_Light.intensity = startVal;

			// Restore the emission color captured in Start, once, as the material may be shared
			if (UseMat && RunColor != startColor)
			{
				RunColor = startColor;
				FadeMaterial.SetColor("_EmissionColor", startColor);
			}
			
			// Keep our same refence for every depending light object
			for (var i = 0; i < dependingLights.Count; i ++)
			{
				// Restores the intensities captured in Start.
				dependingLights[i].intensity = dependingsStartVal[i];
			}
		}
	}

    /// <summary>
    /// True while FlickerRoutine runs. It blocks Update's cycle and any further Flicker calls.
    /// </summary>
    bool forceFlicker;

    public void Flicker()
    {
        if (!forceFlicker)
        {
            forceFlicker = true;
            StartCoroutine(FlickerRoutine());
        }
    }

    IEnumerator FlickerRoutine()
    {
        // Shares playedSound with Update, so no sound plays here if Update's cycle already set it
        // and the idle branch has not cleared it yet.
        if (playedSound == false)
        {
            playedSound = true;
            if (SoundOnFlicker.Count > 0)
            {
                Debug.Log("Play flicker sound");
                SoundOnFlicker[Random.Range(0, SoundOnFlicker.Count)].Play();
            }
        }


        // Variable that holds the new intensity value depending on the curve
        float time = 0;
        while (time < Lenght)
        {
            m_Light.intensity = startVal + (!RandomizeValues ? curve.Evaluate(time) : curve.Evaluate(time) + Random.Range(curve.Evaluate(time) - RandomCurveDecrease, curve.Evaluate(time) + RandomCurveIncrease)) * flickrIntensity;

            for (var i = 0; i < dependingLights.Count; i++)
            {
                // For every depending light object change to the new intensity
                dependingLights[i].intensity = dependingsStartVal[i] + curve.Evaluate(time) * flickrIntensity;
            }

            // Change intensity according to our custom materials
            if (UseMat)
            {
                // We want to see our color fade in/out and not turn white or off otherwise the lights won't be consistent
                // Get the base value of the color
                float emissiveColor = startColor.r + (!RandomizeValues ? curve.Evaluate(time) : curve.Evaluate(time) + Random.Range(curve.Evaluate(time) - RandomCurveDecrease, curve.Evaluate(time) + RandomCurveIncrease)) * flickrIntensity;

                // assign it to our modifiable color
                RunColor.r = emissiveColor;
                RunColor.b = emissiveColor;
                RunColor.g = emissiveColor;

                // Send our new color to the material
                FadeMaterial.SetColor("_EmissionColor", RunColor);
            }

            // Increase t by time
            time += Time.deltaTime;
            // Advances one curve step per frame.
            yield return null;
        }

        forceFlicker = false;
    }

}
