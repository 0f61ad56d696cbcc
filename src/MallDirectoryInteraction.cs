/*
 * Shows a mall map popup that locks player input and sets one LED per escalator, then closes the
 * popup on any input. A 0.5 second window after opening and after closing ignores input. The press
 * that opens the map therefore cannot close it at once, and a close is not followed straight away
 * by a reopen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MallDirectoryInteraction : MonoBehaviour
{
    public CharacterController3D playerInput;
    public GameObject mallMap;
    public AudioTrigger mapSound;
    public Sprite ledGreenSprite;
    public Sprite ledRedSprite;
    public List<Escelator> escalators = new List<Escelator>();
    public List<Image> escalatorStates = new List<Image>();

    /// <summary>
    /// Seconds left in which map input is ignored; ShowMap also does nothing while this is above
    /// zero.
    /// </summary>
    private float inputAcceptDelay;
    /// <summary>
    /// Set by ShowMap so that the next Update starts the 0.5 second window.
    /// </summary>
    private bool runDelay;

    public void ShowMap()
    {
        if (inputAcceptDelay <= 0f)
        {
            Debug.Log("Show map");
            InputManager.Instance.PinchDisabled = true;
            mapSound.Play();
            playerInput.LockInput();
            for (int i = 0; i < escalators.Count; i++)
            {
                // escalatorStates is read by the same index, so it needs at least as many entries
                // as escalators. Green marks an escalator going up, and red marks any other
                // direction.
                escalatorStates[i].sprite = escalators[i].directionVertical == EscalatorVerticalDirection.Up ? ledGreenSprite : ledRedSprite;
            }
            CanvasManager.Instance.OtherPopupOpen = true;
            mallMap.SetActive(true);

            runDelay = true;
        }
    }

    void Update()
    {
        if (runDelay)
        {
            runDelay = false;
            inputAcceptDelay = 0.5f;
            Debug.Log("Denie map input");
        }

        if (inputAcceptDelay > 0f)
        {
            inputAcceptDelay -= Time.deltaTime;
            if (inputAcceptDelay <= 0f)
            {
                Debug.Log("Allow map input");
            }
        }
        else
        {
            if (mallMap.activeSelf)
            {
                // Once the window has passed, any controller input or key press closes the map.
                if (InputManager.Any || Input.anyKeyDown)
                {
                    CloseMap();
                }
            }
        }
    }

    public void CloseMap()
    {
        Debug.Log("Close map");
        InputManager.Instance.PinchDisabled = false;
        mapSound.Stop();
        playerInput.UnlockInput();
        CanvasManager.Instance.OtherPopupOpen = false;
        mallMap.SetActive(false);
        // A ShowMap call within 0.5 seconds of closing is ignored.
        inputAcceptDelay = 0.5f;
    }
}
