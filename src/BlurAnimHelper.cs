/*
 * Copies the animatable BlurLevel and BlurSpread fields onto a Blur image effect every frame, so
 * animating this component drives the blur.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class BlurAnimHelper : MonoBehaviour
{

	public Blur BlurComponent;

	[Range(0f, 10f)]
	public float BlurLevel;

	[Range(0f, 1f)]
	public float BlurSpread;


	// Update is called once per frame
	void Update ()
	{
		// The level is truncated toward zero, so 2.9 gives 2 iterations.
		BlurComponent.iterations = (int)BlurLevel;
		BlurComponent.blurSpread = BlurSpread;
	}

}
