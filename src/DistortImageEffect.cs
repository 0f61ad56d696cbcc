/*
 * A full-screen image effect: OnRenderImage blits every frame through EffectMat, whose _Magnitude
 * float sets the strength. Start records the original magnitude for ResetDistortion. Distort
 * tweens toward a value over Duration, SetDistortion sets it at once, and when AnimatedDistortion
 * is on, Update copies CurrentAnimDistortion into the material each frame. Distort and
 * SetDistortion clamp their target to between 0 and 0.1.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class DistortImageEffect : MonoBehaviour
{
	public Material EffectMat;
    public float Duration;
	[HideInInspector]
	public bool AnimatedDistortion;
	[HideInInspector]
	public float CurrentAnimDistortion;

	float OriginalDistortion;

	void Start ()
	{
		OriginalDistortion = EffectMat.GetFloat ("_Magnitude");
	}

	void Update ()
	{
		if (AnimatedDistortion == true)
		{
			EffectMat.SetFloat ("_Magnitude", CurrentAnimDistortion);
		}
	}

	public void Distort (float targetValue)
	{
		targetValue = Mathf.Clamp (targetValue, 0, 0.1f);
		// Cancels any running tween so two tweens never write _Magnitude at once.
		StopAllCoroutines ();
		StartCoroutine (DistortScreen (targetValue));
	}

	public void ResetDistortion()
	{
		EffectMat.SetFloat ("_Magnitude", OriginalDistortion);
	}

	public void SetDistortion (float targetValue)
	{
		targetValue = Mathf.Clamp (targetValue, 0, 0.1f);
		EffectMat.SetFloat ("_Magnitude", targetValue);
	}

	IEnumerator DistortScreen(float targetValue)
	{
		float progress = 0f;
        float startDistortion = EffectMat.GetFloat("_Magnitude");
		// Guards against dividing by zero. With Duration 0 the loop does not run and the value is
		// left unchanged. With Duration 2, progress 1 gives t = 0.5.
		float durationInv = 1f / (Duration != 0f ? Duration : 1f);
		while (progress < Duration)
		{
			float newDistortion = Mathf.SmoothStep (startDistortion, targetValue, (progress * durationInv));
			EffectMat.SetFloat ("_Magnitude", newDistortion);
			progress += Time.deltaTime;
			yield return null;
		}
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit (source, destination, EffectMat);
	}
}
