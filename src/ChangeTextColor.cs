/*
 * Fades or sets a UI Text colour between the colour it had at Awake and a target colour. Each
 * public method stops any running fade first, so the latest call wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeTextColor : MonoBehaviour
{

	public Text targetText;

	private Color originColor;

	public Color targetColor;

	public float speed;

	
	// Use this for initialization
	void Awake ()
	{
		if (targetText == null)
		{
			targetText = GetComponent<Text>();
		}

		// With no Text assigned or on this object, the component disables itself before any colour
		// is recorded.
		if (targetText == null)
		{
			enabled = false;
			return;
		}

		originColor = targetText.color;
	}


	public void FadeToTargetColor ()
	{
		StopAllCoroutines();
		StartCoroutine(FadeTargetColor());
	}


	public void FadeToOriginColor ()
	{
		StopAllCoroutines();
		StartCoroutine(FadeOriginColor());
	}


	public void SetColor ()
	{
		StopAllCoroutines();
		targetText.color = targetColor;
	}


	public void ResetColor ()
	{
		StopAllCoroutines();
		targetText.color = originColor;
	}


	private IEnumerator FadeTargetColor ()
	{
		float progress = 0f;
		// Starting from the current colour lets an interrupted fade continue from where it stopped
		// instead of jumping back.
		Color startColor = targetText.color;

		while (progress < 1f)
		{
			Color newColor = Color.Lerp(startColor, targetColor, progress);

			targetText.color = newColor;

			// Progress per second: speed 0.5 gives a two-second fade.
			progress += Time.deltaTime * speed;

			yield return null;
		}

		targetText.color = targetColor;
	}


	private IEnumerator FadeOriginColor ()
	{
		float progress = 0f;
		Color startColor = targetText.color;

		while (progress < 1f)
		{
			Color newColor = Color.Lerp(startColor, originColor, progress);

			targetText.color = newColor;

			progress += Time.deltaTime * speed;

			yield return null;
		}

		targetText.color = originColor;
	}

}
