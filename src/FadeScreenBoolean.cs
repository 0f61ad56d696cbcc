/*
 * Boolean asset holding fade settings that it forwards to the GameManagerScript singleton. FadeTo
 * applies FadeColor and then fades in, and FadeOut fades out using the stored input flag. Both do
 * nothing when the singleton or its FadeImage is missing. The setter methods change the Speed,
 * Delay, input flag and color that the next fade call reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;


[CreateAssetMenu(fileName = "NewScreenFader", menuName = "AdvanceScriptableLogic/Types/DerivedScripts/FadeScreen")]
public class FadeScreenBoolean : ScriptableBoolean
{
    public float Speed=1;
    public float Delay;
    public bool ReenableInputsWhenDone;
    /// <summary>
    /// The default is opaque black: alpha 1 with zero red, green and blue.
    /// </summary>
    public Color FadeColor = new Color(0,0,0,1);

    List<UnityEvent> OnFadeInDone = new List<UnityEvent>();
    List<UnityEvent> OnFadeOutDone = new List<UnityEvent>();

    public void FadeTo()
    {
        if(GameManagerScript.Instant != null && GameManagerScript.Instant.FadeImage != null)
        {
            // The color is set before FadeIn starts, so the fade runs with this asset's color.
            GameManagerScript.Instant.SetFadeColor(FadeColor);
            Debug.Log("Fade image color before fade in: " + GameManagerScript.Instant.FadeImage.color);
            // The third argument is always false here, while FadeOut passes
            // ReenableInputsWhenDone.
            GameManagerScript.Instant.FadeIn(Speed, Delay, false);
        }
    }

    public void SetNoFadeNoLoad()
    {
        if (GameManagerScript.Instant != null )
        {
            // This passes (true, true) and SetFadeLoad passes (false, true); only the first
            // argument differs.
            GameManagerScript.Instant.SetNoFadeNoLoad(true,true);
        }
    }

    public void SetFadeLoad()
    {
        if (GameManagerScript.Instant != null)
        {
            GameManagerScript.Instant.SetNoFadeNoLoad(false,true);
        }
    }


    public void FadeOut()
    {
        
        if (GameManagerScript.Instant != null && GameManagerScript.Instant.FadeImage != null)
        {
            Debug.Log("Fade image color before fade out: " + GameManagerScript.Instant.FadeImage.color);
            GameManagerScript.Instant.FadeOut(Speed, Delay, ReenableInputsWhenDone);
        }
    }

    public void AddFadeInDoneListener(UnityEvent listener)
    {
        OnFadeInDone.Add(listener);
    }

    public void RemoveFadeInDoneListener(UnityEvent listener)
    {
        // List.Remove drops only the first matching entry, so a listener added twice remains in
        // the list once.
        OnFadeInDone.Remove(listener);
    }

    public void AddFadeOutDoneListener(UnityEvent listener)
    {
        OnFadeOutDone.Add(listener);
    }

    public void RemoveFadeOutDoneListener(UnityEvent listener)
    {
        OnFadeOutDone.Remove(listener);
    }

    public void SetSpeed(float speed)
    {
        Speed = speed;
    }

    public void SetDelay(float delay)
    {
        Delay = delay;
    }

    public void SetReenableInput(bool reenable)
    {
        ReenableInputsWhenDone = reenable;
    }

    public void SetColor(Color newColor)
    {
        FadeColor = newColor;
    }

}
