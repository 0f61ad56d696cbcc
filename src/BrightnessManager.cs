/*
 * Applies player brightness and gamma to a list of post-processing colour-grading profiles and
 * saves both with ObscuredPrefs under BrightnessV and GammaV. OnEnable records each profile's own
 * exposure and gamma as a baseline, and because Unity runs OnEnable before Start, Start can then
 * reload the saved values and apply them as offsets from that baseline. Brightness becomes an
 * exposure offset in stops added to the baseline, gamma is added to each RGB channel of the
 * baseline gamma, and OnDisable writes the baselines back. Each setter also updates the menu
 * slider, the in-game slider and the saved value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class BrightnessManager : MonoBehaviour
{
	public static BrightnessManager Instance = null;

	public Slider SliderBrightness;

	public Slider SliderBrightnessInGame;

	public Slider SliderGamma;

	public Slider SliderGammaInGame;

	public List<PostProcessingSettingsForBrightness> PostProcessingsForBrightnessModification;

	public PostProcessingProfile UboaMaskPostProcessing;

	public float CurrentGammaValue;

	public float GammaOffset;

	public float DefaultBrightnessPC = 1f;

	public float DefaultBrightnessMac = 1f;

	public Color DefaultGamma = Color.white;

	public float CurrentBrightnessValue = 1f;

	public float Offset = 0.5f;

	/// <summary>
	/// The first manager becomes Instance; any later one destroys its whole GameObject.
	/// </summary>
	private void Awake()
	{
		if (Instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			Instance = this;
		}
	}

	private void Start()
	{
		CurrentGammaValue = 0f;
		CurrentBrightnessValue = DefaultBrightnessPC;
		if (ObscuredPrefs.HasKey("BrightnessV"))
		{
			float savedBrightness = ObscuredPrefs.GetFloat("BrightnessV");
			// The saved value already has Offset added by SetBrightness, so Offset is removed here
			// before SetBrightness adds it again.
			CurrentBrightnessValue = savedBrightness - Offset;
		}
		SetBrightness(CurrentBrightnessValue);
		// With no saved gamma, SetGamma is not called, so the profiles keep their baseline gamma
		// and the gamma sliders are not touched.
		if (ObscuredPrefs.HasKey("GammaV"))
		{
			float savedGamma = ObscuredPrefs.GetFloat("GammaV");
			SetGamma(savedGamma - GammaOffset);
		}
		GameManagerScript.Instant.CurrentGameSettings.Brightness = CurrentBrightnessValue;
	}

	private void OnEnable()
	{
		foreach (PostProcessingSettingsForBrightness postProcessingsForBrightnessModification in PostProcessingsForBrightnessModification)
		{
			postProcessingsForBrightnessModification.defaultBrightness = postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings.basic.postExposure;
			postProcessingsForBrightnessModification.defaultGamma = postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings.colorWheels.linear.gamma;
			// A profile whose gamma wheel is all zero, alpha included, takes DefaultGamma as its
			// baseline instead.
			if (postProcessingsForBrightnessModification.defaultGamma.Equals(Color.clear))
			{
				postProcessingsForBrightnessModification.defaultGamma = DefaultGamma;
			}
			Debug.Log(string.Concat("Reading gamma value of ", postProcessingsForBrightnessModification.defaultGamma, " in ", postProcessingsForBrightnessModification.postProcessingProfile.name));
		}
	}

	private void OnDisable()
	{
		foreach (PostProcessingSettingsForBrightness postProcessingsForBrightnessModification in PostProcessingsForBrightnessModification)
		{
			// Settings is a struct copy, so edits reach the profile only when assigned back, as
			// here and in both setters.
			ColorGradingModel.Settings settings = postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings;
			settings.basic.postExposure = postProcessingsForBrightnessModification.defaultBrightness;
			settings.colorWheels.linear.gamma = postProcessingsForBrightnessModification.defaultGamma;
			postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings = settings;
		}
	}

	/// <summary>
	/// Adds value to each RGB channel of every baseline gamma; with a white baseline and value 0.2,
	/// the wheel becomes (1.2, 1.2, 1.2) with alpha 1. The slider value and the saved value are
	/// value plus GammaOffset.
	/// </summary>
	public void SetGamma(float value)
	{
		CurrentGammaValue = value + GammaOffset;
		foreach (PostProcessingSettingsForBrightness postProcessingsForBrightnessModification in PostProcessingsForBrightnessModification)
		{
			ColorGradingModel.Settings settings = postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings;
			settings.colorWheels.linear.gamma = new Color(postProcessingsForBrightnessModification.defaultGamma.r + value, postProcessingsForBrightnessModification.defaultGamma.g + value, postProcessingsForBrightnessModification.defaultGamma.b + value);
			postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings = settings;
		}

		SliderGamma.value = CurrentGammaValue;
		SliderGammaInGame.value = CurrentGammaValue;
		ObscuredPrefs.SetFloat("GammaV", CurrentGammaValue);
		ObscuredPrefs.Save();
	}

	public void SetBrightness(float value)
	{
		// The stored value includes Offset; Start takes it off before feeding it back, so 1 is saved
		// as 1.5 and reloaded as 1.5.
		CurrentBrightnessValue = value + Offset;
		float exposureOffset = 0f;
		foreach (PostProcessingSettingsForBrightness postProcessingsForBrightnessModification in PostProcessingsForBrightnessModification)
		{
			// Converts the brightness factor to stops with log base 2: a factor of 1 adds nothing,
			// 2 adds one stop, and 1.5 adds about 0.585. With UseScaledValues the factor is first
			// multiplied by ScaleFactor. The factor must stay above zero for the logarithm to be
			// finite.
			exposureOffset = Mathf.Log((!postProcessingsForBrightnessModification.UseScaledValues) ? CurrentBrightnessValue : postProcessingsForBrightnessModification.ScaleFactor * CurrentBrightnessValue) / Mathf.Log(2f);
			ColorGradingModel.Settings settings = postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings;
			settings.basic.postExposure = postProcessingsForBrightnessModification.defaultBrightness + exposureOffset;
			postProcessingsForBrightnessModification.postProcessingProfile.colorGrading.settings = settings;
		}

		GameManagerScript.Instant.CurrentGameSettings.Brightness = CurrentBrightnessValue;
		SliderBrightness.value = CurrentBrightnessValue;
		SliderBrightnessInGame.value = CurrentBrightnessValue;
		ObscuredPrefs.SetFloat("BrightnessV", CurrentBrightnessValue);
		ObscuredPrefs.Save();
	}

	[System.Serializable]
	public class PostProcessingSettingsForBrightness
	{
		/// <summary>
		/// When set, SetBrightness multiplies the brightness factor by ScaleFactor before
		/// converting it to stops.
		/// </summary>
		public bool UseScaledValues;

		public PostProcessingProfile postProcessingProfile;

		/// <summary>
		/// OnEnable replaces these initial values with the profile's own exposure and gamma.
		/// </summary>
		public float defaultBrightness = 0.7f;

		public Color defaultGamma = Color.white;

		public float ScaleFactor = 1f;
	}
}
