/*
 * Shows the camera for the current mafurako until the player presses something, then returns to
 * the player camera. ShowingHelp stops a second call from starting while one is running. Inputs,
 * movement and effects stay locked, and the popup flag stays set on CanvasManager, for the whole
 * sequence.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MafurakoHelp : MonoBehaviour
{
    public MafurakoManager MafuManager;
    public GameObject PlayerCamera;
    public FadeScreenBoolean MafurakoScreenFader;
    private bool ShowingHelp = false;

    public void GetHelp()
    {
        if (!ShowingHelp)
        {
            if(CanvasManager.Instance != null)
            {
                CanvasManager.Instance.SetOtherPopupOpen(true);
            }

            StartCoroutine(ShowHelp());
        }
    }

    private IEnumerator ShowHelp()
    {
        ShowingHelp = true;
        MafurakoScreenFader.FadeTo();
        InputManager.DeactiveInputs = true;
        InputManager.DisableMovements = true;
        InputManager.DeactivateEffects = true;

        // Each fade is awaited through GameManagerScript.Instant.IsFading. Without that instance
        // the sequence moves on at once.
        if(GameManagerScript.Instant != null)
        {
            while (GameManagerScript.Instant.IsFading)
            {
                yield return null;
            }
        }

        // Each camera swap sits between FadeTo and FadeOut, with a fade wait before it and a
        // half-second pause after it.
        MafuManager.GetCurrentMafurakoCamera().SetActive(true);
        PlayerCamera.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        MafurakoScreenFader.FadeOut();

        if (GameManagerScript.Instant != null)
        {
            while (GameManagerScript.Instant.IsFading)
            {
                yield return null;
            }
        }

        // InputManager.Any is polled once per frame, and the sequence holds here until it reports
        // true.
        while (!InputManager.Any)
        {
            yield return null;
        }

        MafurakoScreenFader.FadeTo();

        if (GameManagerScript.Instant != null)
        {
            while (GameManagerScript.Instant.IsFading)
            {
                yield return null;
            }
        }

        MafuManager.GetCurrentMafurakoCamera().SetActive(false);
        PlayerCamera.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        MafurakoScreenFader.FadeOut();

        if (GameManagerScript.Instant != null)
        {
            while (GameManagerScript.Instant.IsFading)
            {
                yield return null;
            }
        }
        InputManager.DeactiveInputs = false;
        InputManager.DisableMovements = false;
        InputManager.DeactivateEffects = false;
        ShowingHelp = false;

        if (CanvasManager.Instance != null)
        {
            CanvasManager.Instance.SetOtherPopupOpen(false);
        }
    }
}
