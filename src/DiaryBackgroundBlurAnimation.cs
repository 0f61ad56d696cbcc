/*
 * Plays a two-stage backdrop effect for the in-game diary on a RawImage and its material. It is
 * driven by unscaled time, so it runs even with the time scale at zero. Opening (IN) fades the
 * image alpha up, then raises the shader's _BlurDistance, then calls ShowDiary(true) on the diary.
 * Starting the blur with OUT lowers the blur, then fades out, then calls FinishedFadeBlur. Both
 * stages share one timeCounter, which each Start call resets to zero, and one direction field.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiaryBackgroundBlurAnimation : MonoBehaviour
{
    public enum AnimationDirection { IN, OUT}

    private float shaderBlurDistance;

    private float rawImageAlpha;

    private bool fadeAnimOngoing;

    private bool blurAnimOngoing;

    public float FadeAnimationDuration;

    public float BlurAnimationDuration;

    public float MaxShaderBlurDistance;

    public Material ImageMaterial;

    public RawImage RawImageReference;

    public InGameDiaryMenu DiaryReference;

    private AnimationDirection animationDirection;

    private float timeCounter = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        this.timeCounter += Time.unscaledDeltaTime;
        if (this.fadeAnimOngoing)
        {
            this.FadeAnimationStep();
        }
		if (this.blurAnimOngoing)
		{
            this.BlurAnimationStep();
		}
    }

    /// <summary>
    /// Resets alpha and blur to zero on each enable, so every opening starts from a clear,
    /// transparent image; it does not start an animation itself.
    /// </summary>
    private void OnEnable()
    {
        this.timeCounter = 0;
        this.RawImageReference.color = new Color(1f, 1f, 1f, 0f);
        this.ImageMaterial.SetFloat("_BlurDistance", 0.0f);
    }

    public void StartFadeAnimation(AnimationDirection direction)
    {
        this.timeCounter = 0;
        this.animationDirection = direction;
        this.fadeAnimOngoing = true;
    }

	public void StartBlurAnimation(AnimationDirection direction)
    {
        this.timeCounter = 0;
        this.animationDirection = direction;
        this.blurAnimOngoing = true;
	}

    /// <summary>
    /// Lerp clamps its fraction to 0..1. With FadeAnimationDuration 0.5, going IN gives alpha 0.5
    /// after 0.25 s, and the alpha stays at the end value once time passes the duration.
    /// </summary>
    private void FadeAnimationStep()
    {
        if (this.animationDirection == AnimationDirection.IN)
        {
            this.RawImageReference.color =
                new Color(this.RawImageReference.color.r,
                this.RawImageReference.color.g,
                this.RawImageReference.color.b,
                Mathf.Lerp(0f, 1f, this.timeCounter / FadeAnimationDuration));
        }
		else
		{
            this.RawImageReference.color =
                new Color(this.RawImageReference.color.r,
                this.RawImageReference.color.g,
                this.RawImageReference.color.b,
                Mathf.Lerp(1f, 0f, this.timeCounter / FadeAnimationDuration));
        }
        // The strict greater-than lets one more step run past the duration, which writes the
        // clamped end value before the stage hands over.
        if (this.timeCounter > FadeAnimationDuration)
        {
            this.fadeAnimOngoing = false;
            if (this.animationDirection == AnimationDirection.IN)
            {
                this.StartBlurAnimation(animationDirection);
            }
			else
			{
                this.DiaryReference.FinishedFadeBlur();
			}
        }
    }

	private void BlurAnimationStep()
    {
        if (this.animationDirection == AnimationDirection.IN)
        {
            // The blur stage also measures its progress against FadeAnimationDuration, so both
            // stages take the same time.
            this.ImageMaterial.SetFloat(
                "_BlurDistance", 
                Mathf.Lerp(0f, MaxShaderBlurDistance, this.timeCounter / FadeAnimationDuration));
        }
        else
        {
            this.ImageMaterial.SetFloat(
                "_BlurDistance",
                Mathf.Lerp(MaxShaderBlurDistance, 0f, this.timeCounter / FadeAnimationDuration));
        }
        if (this.timeCounter > FadeAnimationDuration)
        {
            this.blurAnimOngoing = false;
            if (this.animationDirection == AnimationDirection.IN)
            {
                this.DiaryReference.ShowDiary(true);
            }
            else
            {
                this.StartFadeAnimation(animationDirection);
            }
        }
    }
}
