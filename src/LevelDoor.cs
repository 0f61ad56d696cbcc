/*
 * Drives one door of the level ring: the first interaction opens it, and a later one, once it is
 * open, loads its scene. Opening and closing play animator triggers and fade the portal light and
 * particles in or out. Opened and Closed clear isAnimatingDoor and so re-enable interaction.
 * CloseDoor waits for a running animation before closing. The RondellHandler on the parent, found
 * in Start, zooms in when the door opens and is told which door the player stands at.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelDoor : MonoBehaviour
{
    [HideInInspector]
    public DreamUnlockables.DreamLevel targetLevel;

    public Animator doorAnimator;

    bool isOpen;
    public bool IsOpen { get { return isOpen; } }

    public TriggerSystem.AnimatorTriggerSystem DoorOpenTrigger;
    public TriggerSystem.AnimatorTriggerSystem DoorCloseTrigger;
    public AudioTrigger lockedAudio;

    [Tooltip("The correct scene name for loading the respective scene at run time.")]
    public string sceneName;

    /// <summary>
    /// loadingLevel lets EnterLevel load only once, isAnimatingDoor blocks Interact during
    /// animations, and waitingForClosing stops CloseDoor from starting a second routine.
    /// </summary>
    bool loadingLevel, isAnimatingDoor, waitingForClosing;

    RondellHandler rondell;

    public List<ParticleSystem> PortalParticleSystems = new List<ParticleSystem>();
    public Light PortalLight;
    public float PortalLightFadeSpeed = 1;
    float PortalLightIntensity;

    public void Opened()
    {
        this.isOpen = true;
        isAnimatingDoor = false;
    }
    public void Closed()
    {
        isAnimatingDoor = false;
    }

    public void Interact()
    {
        // Input is ignored from the start of an open or close until Opened or Closed runs.
        if (isAnimatingDoor)
        {
            return;
        }
        if (isOpen)
        {
            EnterLevel();
        }
        else
        {
            OpenDoor();
        }
    }

    public void EnterLevel()
    {
        if (!loadingLevel)
        {
            loadingLevel = true;
            Debug.Log("Start scene " + sceneName);

            if(sceneName == "Heart_Room_Dream")
            {
                StartHandler.SetLastAction(RoomAction.Nexus);
            }

            GameManagerScript.Instant.LoadNewScene(sceneName);
        }
    }
    public void OpenDoor()
    {
        // A null or empty scene name marks a locked door; the locked sound plays only if it is not
        // already playing, so repeated presses don't restart it.
        if (sceneName != null && sceneName != string.Empty)
        {
            isAnimatingDoor = true;

            StartCoroutine(ActivatePortal());

            DoorOpenTrigger.PlayAllAnimations();
            rondell.ZoomIn();
        }
        else if(lockedAudio.targetSource.isPlaying == false)
        {
            lockedAudio.Play();
        }
    }

    public void CloseDoor()
    {
        if (waitingForClosing == false)
        {
            if (isOpen || isAnimatingDoor)
            {
                waitingForClosing = true;
                StartCoroutine(CloseDoorRoutine());
            }
        }
    }
    IEnumerator CloseDoorRoutine()
    {
        // Waits for Opened to clear the flag so the close doesn't cut the opening short; isOpen is
        // cleared only after that.
        while (isAnimatingDoor)
        {
            yield return null;
        }
        // Set again so interaction stays blocked until Closed runs.
        isAnimatingDoor = true;
        isOpen = false;

        StartCoroutine(DeactivatePortal());


        DoorCloseTrigger.PlayAllAnimations();

        waitingForClosing = false;
    }
    void Start()
    {
        if (PortalLight != null)
        {
            // Keeps the authored intensity as the fade target and starts the light dark.
            PortalLightIntensity = PortalLight.intensity;

            PortalLight.intensity = 0;
        }

        rondell = transform.parent.GetComponent<RondellHandler>();
    }

    IEnumerator ActivatePortal()
    {
        // Portal effects start 0.2 s after the open animation is triggered.
        yield return new WaitForSeconds(0.2f);

        StartCoroutine(TurnLightOn());
        for (int i = 0; i < PortalParticleSystems.Count; i++)
        {
            var emi = PortalParticleSystems[i].emission;
            emi.enabled = true;
            PortalParticleSystems[i].Play();
        }
    }
    IEnumerator DeactivatePortal()
    {
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(TurnLightOff());
        for (int i = 0; i < PortalParticleSystems.Count; i++)
        {
            var emi = PortalParticleSystems[i].emission;
            emi.enabled = false;
            PortalParticleSystems[i].Stop();
        }
    }

    IEnumerator TurnLightOn()
    {
        if (PortalLight == null)
            yield break;
        float progress = 0;
        // Progress grows by deltaTime·PortalLightFadeSpeed per frame, so speed 1 fades over about
        // a second and speed 2 over half that; the final assignment sets the exact end value.
        while (progress < 1)
        {
            PortalLight.intensity = Mathf.Lerp(0, PortalLightIntensity, progress);
            progress += Time.deltaTime * PortalLightFadeSpeed;
            yield return null;
        }
        PortalLight.intensity = PortalLightIntensity;
    }
    IEnumerator TurnLightOff()
    {
        if (PortalLight == null)
            yield break;
        float progress = 0;
        while (progress < 1)
        {
            PortalLight.intensity = Mathf.Lerp(PortalLightIntensity, 0, progress);
            progress += Time.deltaTime * PortalLightFadeSpeed;
            yield return null;
        }
        PortalLight.intensity = 0;
    }

    public void EnterDoorZone()
    {
        // Called on entering this door's zone; LeftDoorZone sets the current door back to null.
        rondell.SetCurrentDoor(this);
    }

    public void LeftDoorZone()
    {
        rondell.SetCurrentDoor(null);
    }
}
