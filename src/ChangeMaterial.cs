/*
 * Changes a texture or colour on one material slot of a renderer, either at once or by fading the
 * colour over time. Start finds the renderer on targetObject or on this object, records the slot's
 * original colour, and can start a fade straight away. The fade coroutines lerp between the
 * original and target colours. FadeColorsRoutine chains them into a repeating cycle with a pause
 * for as long as fadeColor stays true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ChangeMaterial : MonoBehaviour
{

	public int materialIndex;
	public string textureChannelName;
	public Texture texture;

	public string colorChannelName;
	public Color materialColor;
	/// <summary>
	/// Read from the slot at Start; the fade back and ResetToOriginalColor return to it.
	/// </summary>
	private Color originalMatColor;
	private bool fadeColor;
	private bool fadingColor;
	[Tooltip("Time in seconds to wait between fade from original color to target color and back")]
	public bool fromStart;
	/// <summary>
	/// Pause in seconds after each full there-and-back cycle in FadeColorsRoutine.
	/// </summary>
	public float waitBetweenFade;
	[Tooltip("Optional. If not set, will get the renderer of the gameobject where this component is attached to.")]
	public GameObject targetObject;
	private Renderer rnd;

	public FadeType fadeType = FadeType.Invalid;
	private FadeType currentFadingDirection = FadeType.Invalid;

	/// <summary>
	/// Fade progress per second: 1 gives a one-second fade and 2 gives half a second.
	/// </summary>
	public float colorFadeSpeed = 1f;


	// Use this for initialization
	void Start ()
	{
		if (targetObject != null)
		{
			rnd = targetObject.GetComponent<Renderer>();
		}
		else
		{
			rnd = GetComponent<Renderer>();
		}

		// Every method that uses rnd needs a renderer found here, except the three-argument
		// ChangeTexture, which looks one up itself.
		if (rnd != null)
		{
			// Renderer.materials returns this renderer's own material instances, so changes do not
			// reach other renderers sharing the asset.
			originalMatColor = rnd.materials[materialIndex].GetColor(colorChannelName);
		}

		if (fromStart)
		{
			if (fadeType == FadeType.FadeBetweenImages)
			{
				FadeBetweenColors();
			}
			else if (fadeType == FadeType.FadeTo)
			{
				FadeToTargetColor();
			}
		}

	}


	public void ChangeTexture ()
	{
		Debug.Log("Change texture in channel: " + textureChannelName + " to: " + this.texture.name);

		rnd.materials[materialIndex].SetTexture(textureChannelName, this.texture);

	}


	public void ChangeTexture (int materialIndex, string channelName, Texture texture)
	{
		if (rnd == null)
		{
			rnd = GetComponent<Renderer>();
		}
        try
        {
            // Failures such as an out-of-range slot index are logged instead of thrown.
            rnd.materials[materialIndex].SetTexture(channelName, texture);
        }
        catch (System.Exception e)
        {
            Debug.Log("Error on " + this.gameObject.name + ": " + e.Message);
        }

	}


	public void ChangeColor ()
	{
        rnd.materials[materialIndex].SetColor(colorChannelName, materialColor);
	}


	public void ResetToOriginalColor ()
	{
		rnd.materials[materialIndex].SetColor(colorChannelName, originalMatColor);
	}


	public void FadeToTargetColor ()
	{
		StopFadingBetweenColors();
		fadeColor = true;

		StartCoroutine(FadeToTargetColorRoutine());
	}


	public void FadeToOriginalColor ()
	{
		StopFadingBetweenColors();
		fadeColor = true;

		StartCoroutine(FadeToOriginalColorRoutine());
	}


	public void FadeBetweenColors ()
	{
		StopFadingBetweenColors();
		// Unlike the single fades, this stops every running coroutine first, so only one cycle
		// runs.
		StopAllCoroutines();
		fadeColor = true;

		StartCoroutine(FadeColorsRoutine());
	}


	public void StopFadingBetweenColors ()
	{
		// Clearing the flag ends the cycle only when the current pass completes; a fade step
		// already running still finishes.
		fadeColor = false;

	}


	private IEnumerator FadeColorsRoutine ()
	{
		while (fadeColor)
		{
			// Each yielded StartCoroutine waits for the nested fade to finish before the next step
			// begins.
			yield return StartCoroutine(FadeToTargetColorRoutine());
			yield return StartCoroutine(FadeToOriginalColorRoutine());
			yield return new WaitForSeconds(waitBetweenFade);
		}
	}


	private IEnumerator FadeToTargetColorRoutine ()
	{
		currentFadingDirection = FadeType.FadeTo;
		fadingColor = true;

		float progress = 0f;

		// Example: colorFadeSpeed 2 at 60 fps adds about 0.033 per frame, so the fade takes about
		// 30 frames. The SetColor after the loop lands exactly on the end colour, because the last
		// lerp step stops short of 1.
		while (progress < 1f)
		{
			Color newMatColor = Color.Lerp(originalMatColor, materialColor, progress);

			rnd.materials[materialIndex].SetColor(colorChannelName, newMatColor);

			progress += Time.deltaTime * colorFadeSpeed;

			yield return null;
		}

		rnd.materials[materialIndex].SetColor(colorChannelName, materialColor);
		fadingColor = false;

	}


	private IEnumerator FadeToOriginalColorRoutine ()
	{
		currentFadingDirection = FadeType.OutIn;
		fadingColor = true;

		float progress = 0f;

		while (progress < 1f)
		{
			Color newMatColor = Color.Lerp(materialColor, originalMatColor, progress);

			rnd.materials[materialIndex].SetColor(colorChannelName, newMatColor);

			progress += Time.deltaTime * colorFadeSpeed;

			yield return null;
		}

		rnd.materials[materialIndex].SetColor(colorChannelName, originalMatColor);
		fadingColor = false;

		yield return null;
	}

}
