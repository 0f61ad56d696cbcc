/*
 * Tracks how many mafurakos the player has found and drives the final gate. Start rebuilds
 * progress from six unlock events, shows the next mafurako and the platforms already earned, and
 * removes the gate door once all are found. FoundMafurako saves the matching event and runs
 * ShowFinalGateBlock, which cuts to FinalGateCamera and reveals one platform. It then either hands
 * control back or, after the last platform, lowers the gate in ShowFinalGate. Meanwhile
 * ShowNextMafurakoAfterSeconds advances the index in parallel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MafurakoManager : MonoBehaviour
{
    public Cinemachine.CinemachineVirtualCamera FinalGateCamera;
    public Cinemachine.CinemachineVirtualCamera NormalCamera;
    public Cinemachine.CinemachineVirtualCamera InversedNormalCamera;
    public Cinemachine.CinemachineBrain PlayerCamera;

    public List<FinalBlockEvent> FinalGatePlatforms = new List<FinalBlockEvent>();
    public List<GameObject> MafurakoInstances = new List<GameObject>();
    public List<GameObject> MafurakoCameras = new List<GameObject>();
    public GameObject FinalGateDoor;
    public AudioTriggerSystem FoundMafurakoSound;
    public AudioTriggerSystem OpenGateSound;
    public HideCloseObjects HideObjects;
    public float SecondsToShowBlock = 2;

    private const int HighCameraPrio = 15;
    private const int NormalCameraPrio = 10;
    private const int LowCameraPrio = 5;

    /// <summary>
    /// The number of mafurakos found, which is also the index of the one to look for now. It equals
    /// MafurakoInstances.Count once all are found.
    /// </summary>
    private int _CurrentMafurakoIndex;
    private WaitForSeconds ShowBlockTime;
    public int CurrentMafurakoIndex
    {
        get
        {
            return _CurrentMafurakoIndex;
        }
    }

    private void Start()
    {
        // Half of SecondsToShowBlock, cached once and awaited twice around the platform reveal. A
        // value of 2 gives two 1-second waits.
        ShowBlockTime = new WaitForSeconds(SecondsToShowBlock * 0.5f);
        int AmountOfMafurakos = MafurakoInstances.Count;
        for(int i = 0; i < AmountOfMafurakos; i++)
        {
            MafurakoInstances[i].SetActive(false);
        }

        int AmountOfMafurakoCameras = MafurakoCameras.Count;
        for (int i = 0; i < AmountOfMafurakoCameras; i++)
        {
            MafurakoCameras[i].SetActive(false);
        }

        _CurrentMafurakoIndex = 0;
        // Each event counts on its own, so any three unlocked events give an index of 3.
        if (GameManagerScript.Instant != null)
        {
            if(GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_1))
                _CurrentMafurakoIndex++;
            if(GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_2))
                _CurrentMafurakoIndex++;
            if(GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_3))
                _CurrentMafurakoIndex++;
            if(GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_4))
                _CurrentMafurakoIndex++;
            if(GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_5))
                _CurrentMafurakoIndex++;
            if(GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_6))
                _CurrentMafurakoIndex++;
        }

        if (_CurrentMafurakoIndex < MafurakoInstances.Count)
            MafurakoInstances[_CurrentMafurakoIndex].SetActive(true);

        // FinalGatePlatforms must hold at least as many entries as mafurakos found. Platforms
        // already earned replay their reveal.
        for (int i = 0; i < _CurrentMafurakoIndex; i++)
        {
            FinalGatePlatforms[i].gameObject.SetActive(true);
            FinalGatePlatforms[i].ShowBlock();
        }

        if(FoundAllMafurakos())
        {
            FinalGateDoor.SetActive(false);
        }
    }

    /// <summary>
    /// Valid only while the index is inside MafurakoCameras, that is, before all mafurakos are
    /// found.
    /// </summary>
    public GameObject GetCurrentMafurakoCamera()
    {
        return MafurakoCameras[_CurrentMafurakoIndex];
    }

    public void FoundMafurako()
    {
        if (GameManagerScript.Instant != null)
        {
            // An index past 5 unlocks nothing, but the sound still plays and the platform at that
            // index is still revealed.
            switch(_CurrentMafurakoIndex)
            {
                case 0:
                    GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_1, true);
                    break;
                case 1:
                    GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_2, true);
                    break;
                case 2:
                    GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_3, true);
                    break;
                case 3:
                    GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_4, true);
                    break;
                case 4:
                    GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_5, true);
                    break;
                case 5:
                    GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_6, true);
                    break;  
            }
        }

        if (FoundMafurakoSound != null)
        {
            FoundMafurakoSound.Play();
        }
        StartCoroutine(ShowFinalGateBlock(FinalGatePlatforms[_CurrentMafurakoIndex]));
    }

    private IEnumerator ChangeCameraTargetAfterSeconds(float seconds, Transform newCameraTarget, Cinemachine.CinemachineVirtualCamera camera)
    {
        yield return new WaitForSeconds(seconds);
        camera.m_LookAt = newCameraTarget;
    }

    private IEnumerator ShowNextMafurakoAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        MafurakoInstances[_CurrentMafurakoIndex].SetActive(false);
        _CurrentMafurakoIndex++;
        if (_CurrentMafurakoIndex < MafurakoInstances.Count)
            MafurakoInstances[_CurrentMafurakoIndex].SetActive(true);
    }

    private IEnumerator ShowFinalGateBlock(FinalBlockEvent block)
    {
        HideObjects.enabled = false;
        FinalGateCamera.enabled = true;
        InputManager.DeactiveInputs = true;

        // ShowNextMafurakoAfterSeconds increments the index two seconds later, on its own timing.
        int foundIndex = _CurrentMafurakoIndex;
        StartCoroutine(ShowNextMafurakoAfterSeconds(2));
        // Waiting until the end of the frame lets the Cinemachine brain update with the gate
        // camera enabled before IsBlending is polled.
        yield return new WaitForEndOfFrame();
        while (PlayerCamera.IsBlending)
        {
            yield return null;
        }

        yield return ShowBlockTime;

        if (block.AppearSound != null)
        {
            block.AppearSound.Play();
        }

        block.ShowBlock();
        yield return ShowBlockTime;

        // Uses the index taken at the start, so the result does not depend on when the index advances.
        if (foundIndex + 1 < MafurakoInstances.Count)
        {
            FinalGateCamera.enabled = false;
            yield return new WaitForEndOfFrame();
            while (PlayerCamera.IsBlending)
            {
                yield return null;
            }
            // Only this branch hands control back here. After the last platform, ShowFinalGate
            // does it once the door has opened.
            InputManager.DeactiveInputs = false;
            HideObjects.enabled = true;
        }
        else
        {
            StartCoroutine(ShowFinalGate());
        }
    }

    private IEnumerator ShowFinalGate()
    {
        InputManager.DeactiveInputs = true;

        if (OpenGateSound != null)
        {
            OpenGateSound.Play();
        }

        // Lowers the door 3.5 units over about two seconds, since progress grows by half the frame
        // time. It then holds for two seconds and blends back to the player camera.
        float progress = 0.0f;
        Vector3 startPos = FinalGateDoor.transform.position;
        Vector3 targetPos = new Vector3(startPos.x, startPos.y - 3.5f, startPos.z);
        while (progress < 1.0f)
        {
            FinalGateDoor.transform.position = Vector3.Lerp(startPos, targetPos, progress);
            progress += Time.deltaTime * 0.5f;
            yield return null;
        }

        yield return new WaitForSeconds(2);

        FinalGateCamera.enabled = false;
        yield return new WaitForEndOfFrame();
        while (PlayerCamera.IsBlending)
        {
            yield return null;
        }
        InputManager.DeactiveInputs = false;
        HideObjects.enabled = true;
    }

    /// <summary>
    /// True once the index reaches the number of instances. It is checked only in Start.
    /// </summary>
    private bool FoundAllMafurakos()
    {
        if (_CurrentMafurakoIndex < MafurakoInstances.Count)
        {
            return false;
        }
        return true;
    }
}
