using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeImageColor : MonoBehaviour
{
    /// <summary>
    /// The color to fade to.
    /// </summary>
    public Color targetColor = Color.white;
    /// <summary>
    /// A higher smoothness value leads to a smoother but lower fading. Can be seen as the entire fading steps. (Performance relevant)
    /// </summary>
    public float smoothness = 0.02f;
    /// <summary>
    /// The sprite renderer where the sprite color should gradual change to the target color.
    /// </summary>
    #pragma warning disable 0649
    public SpriteRenderer targetSprite;
    #pragma warning restore 0649
    /// <summary>
    /// The UI image where the image color should gradual change to the target color.
    /// </summary>
    #pragma warning disable 0649
    public Image targetImage;
    #pragma warning restore 0649
    /// <summary>
    /// The UI image with multiple sprites assigned to the fadeSprites variable. Will gradually change the UI image sprite over fourgiven sprites on a sort of flip book based animation.
    /// You will have to uncheck the "Maintain Aspect" flag in order to have the sizes sprite based on the image size and shape of the sprite.
    /// </summary>
    #pragma warning disable 0649
    public Image targetImageFadeSprites;
    #pragma warning restore 0649
    /// <summary>
    /// The duration in which a fading loop can take place.
    /// </summary>
    #pragma warning disable 0649
    public float duration;
    #pragma warning restore 0649
    /// <summary>
    /// The type of the fading. This decides if the fading just fades to the target color or fades forewards and backwards from the original color to the target color and vise versa.
    /// </summary>
    #pragma warning disable 0649
    public FadeType fadeType;
    #pragma warning restore 0649
    /// <summary>
    /// The given sprites in the list will periodically changing the image sprite with a specific fading for each sprite when the sprite is about to exit the screen in a loop.
    /// </summary>
    public List<Sprite> fadeSprites = new List<Sprite>();
    /// <summary>
    /// The waiting time before next fading.
    /// </summary>
    #pragma warning disable 0649
    public float waitBetweenFade;
    #pragma warning restore 0649




    public void Fade()
    {
        switch(fadeType)
        {
            case FadeType.FadeTo:
                StartCoroutine(FadeRoutine());
                break;
            case FadeType.InOut:
                StartCoroutine(FadeInOutRoutine());
                break;
            case FadeType.OutIn:
                StartCoroutine(FadeOutInRoutine());
                break;
            case FadeType.FadeBetweenImages:
                StartCoroutine(FadeBetweenImagesRoutine());
                break;
        }


    }

    public void FadeIn()
    {
        StartCoroutine(FadeRoutine());
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutRoutine());
    }

    IEnumerator FadeRoutine()
    {
        float fadingTimer = 0f;
        // The loop runs until the timer reaches the duration and the lerp factor is timer/duration.
        // A duration of 0 is treated as 1.
        float durationInv = 1f / (duration == 0f ? 1f : duration);

        while (fadingTimer * durationInv < 1f)
        {
            // Lerps from the colour written last frame, so the fade eases out rather than running
            // at a steady rate.
            float a_fadingValue = Mathf.Lerp(targetImage.color.a, targetColor.a, fadingTimer * durationInv);
            float r_fadingValue = Mathf.Lerp(targetImage.color.r, targetColor.r, fadingTimer * durationInv);
            float g_fadingValue = Mathf.Lerp(targetImage.color.g, targetColor.g, fadingTimer * durationInv);
            float b_fadingValue = Mathf.Lerp(targetImage.color.b, targetColor.b, fadingTimer * durationInv);
            Color fadingColor = new Color(r_fadingValue, g_fadingValue, b_fadingValue, a_fadingValue);
            targetImage.color = fadingColor;

            fadingTimer += Time.deltaTime;
            yield return null;
        }
        targetImage.color = targetColor;
    }

    IEnumerator FadeInRoutine()
    {
        Color originColor = targetImage.color;
        float progress = 0f;
        float increment = smoothness / duration;

        // Goes one step past 1 so the last step lands on the target colour, because Color.Lerp
        // clamps the factor.
        while(progress <= 1f + increment)
        {
            Color fadingColor = Color.Lerp(originColor, targetColor, progress);
            targetImage.color = fadingColor;
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
    }


    IEnumerator FadeOutRoutine()
    {
        // Fades out to the target colour with alpha 0, whatever colour the image had before.
        Color originColor = new Color(targetColor.r, targetColor.g, targetColor.b, 0f);
        float progress = 0f;
        float increment = smoothness / duration;

        while (progress <= 1f + increment)
        {
            Color fadingColor = Color.Lerp(targetColor, originColor, progress);
            targetImage.color = fadingColor;
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
    }

    IEnumerator FadeInOutRoutine()
    {
        Color originColor = targetImage.color;
        float progress = 0f;
        float increment = smoothness / duration;

        while (progress <= 1f + increment)
        {
            Color fadingColor = Color.Lerp(originColor, targetColor, progress);
            targetImage.color = fadingColor;
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }

        yield return new WaitForSeconds(waitBetweenFade);

        progress = 0f;
        while (progress <= 1f + increment)
        {
            Color fadingColor = Color.Lerp(targetColor, originColor, progress);
            targetImage.color = fadingColor;
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
    }

    IEnumerator FadeOutInRoutine()
    {
        Color originColor = new Color(targetColor.r, targetColor.g, targetColor.b, 0f);
        float progress = 0f;
        float increment = smoothness / duration;

        while (progress <= 1f + increment)
        {
            Color fadingColor = Color.Lerp(targetColor, originColor, progress);
            targetImage.color = fadingColor;
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }

        yield return new WaitForSeconds(waitBetweenFade);

        progress = 0f;
        while (progress <= 1f + increment)
        {
            Color fadingColor = Color.Lerp(originColor, targetColor, progress);
            targetImage.color = fadingColor;
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
    }

    IEnumerator FadeBetweenImagesRoutine()
    {
        yield return null;
    }
}
