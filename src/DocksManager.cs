/*
 * Runs the docks level: it records puzzle progress as unlocked events, rebuilds the box, lift and
 * saved player spawn from those events in Start, and drives the death-and-respawn sequence.
 * PlayerDied freezes the toriningen, starts PlayerDiedRoutine and stops the chase music. The
 * routine hides the player mesh and takes health. Once Health reports the player alive again, it
 * restores the checkpoint camera, the puzzle and the toriningen. playerDead is the shared gate: it
 * blocks repeat deaths and checkpoint-camera updates until the routine clears it at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static DreamUnlockables;

public class DocksManager : LevelManager
{
    /// <summary>
    /// This is the playermesh game object.
    /// </summary>
    public GameObject playerMeshObj
    {
        // Read on every access, so it follows the Anim of whichever player instance is current.
        get { return PlayerBehaviour.PlayerBehaviourInstance.Anim.gameObject; }
    }    
    /// <summary>
    /// Set by PlayerDied and cleared only at the end of PlayerDiedRoutine; while true, further
    /// deaths and checkpoint-camera updates are ignored.
    /// </summary>
    private bool playerDead = false;


    [Header("Spawn setup")]
    public RelativePlayerCamera camera8;
    public RelativePlayerCamera lastCheckPointCamera;
    /// <summary>
    /// Camera restored on respawn; written by UpdateLastCheckpointCamera and
    /// SetLastCheckPointCamera.
    /// </summary>
    private RelativePlayerCamera lastCheckpointCamera;
    public PuzzleHandler puzzleHandler;
    public Transform puzzleBox;


    public GameObject snakeBundle;
    public AudioTriggerSystem snakeSound;
    public AudioTriggerSystem playerWaterSound;
    public SoundFader musicFader;
    public RelativeCameraHandler cameraHandler;

    [Header("Box event references")]
    public bool TestFinishedBoxes;
    public PuzzleHandler LiftHandler;
    public Animator LiftAnimator;
    public Collider LiftColliderRight;
    public GameObject Box_1;
    public GameObject Box_2;
    public GameObject Box_3;
    public GameObject LiftBox;
    public GameObject SwimmingBox_1;
    public GameObject SwimmingBox_2;
    public bool liftPuzzleSolved = false;
    public bool box2inWater = false;



    /// <summary>
    /// Toriningen that are frozen, reset and stopped on death; entries may refer to destroyed
    /// objects, so loops check for null or prune first.
    /// </summary>
    public List<ToriningenLogic> toriningens = new List<ToriningenLogic>();
    bool stopMusicFading;



    private GameObject referencedObj;
    public override GameObject ReferencedObj 
    { 
        get { return referencedObj; }
        set { referencedObj = value; }
    }
    public override void SetObjReference(GameObject obj)
    {
        referencedObj = obj;
    }

    public override bool PlayerDead { get { return playerDead; } set { playerDead = value; } }
    /// <summary>
    /// Each solved puzzle is stored as an unlocked event so Start can rebuild the scene on reload:
    /// LiftPuzzle maps to DOCKS_SECOND_BOX, BoxInWater to DOCKS_THIRD_BOX and FirstBox to
    /// DOCKS_FIRST_BOX. The first two also set an in-memory flag; FirstBox sets none.
    /// </summary>
    public override void PuzzleSolved(DockPuzzles puzzle)
    {
        switch (puzzle)
        {
            case DockPuzzles.LiftPuzzle:
                GameManagerScript.Instant.UnlockEvent(DocksEvent.DOCKS_SECOND_BOX, true);
                liftPuzzleSolved = true;
                break;
            case DockPuzzles.BoxInWater:
                GameManagerScript.Instant.UnlockEvent(DocksEvent.DOCKS_THIRD_BOX, true);
                box2inWater = true;
                break;
            case DockPuzzles.FirstBox:
                GameManagerScript.Instant.UnlockEvent(DocksEvent.DOCKS_FIRST_BOX, true);
                break;
       
        }
    }
    /// <summary>
    /// Reads only the in-memory flags, not the unlocked events, so FirstBox and any other value
    /// return false.
    /// </summary>
    public override bool IsPuzzleSolved(DockPuzzles puzzle)
    {
        switch (puzzle)
        {
            case DockPuzzles.LiftPuzzle:
                return liftPuzzleSolved;
            case DockPuzzles.BoxInWater:
                return box2inWater;
                   
        }
        return false;
    }
    #region SavePlayerPosition
    /// <summary>
    /// With offset, the player is saved 2 units toward negative x, keeping height, depth, rotation
    /// and camera pose; for example, a player at (5, 1, 3) is stored at (3, 1, 3). Without offset,
    /// the live transforms are passed as they are.
    /// </summary>
    public override void SavePlayerPosition(bool offset)
    {
        Debug.Log("Save camera: " + cameraHandler.CurrentActiveCamera.gameObject.name);
        if (!offset)
        {
            GameManagerScript.Instant.SavePlayerSpawnInfo(DreamSubLevel.DOCKS_MAIN, PlayerBehaviour.PlayerBehaviourInstance.transform, Camera.main.transform);
        }
        else
        {
            GameManagerScript.Instant.SavePlayerSpawnInfo(DreamSubLevel.DOCKS_MAIN,
              new Vector3(PlayerBehaviour.PlayerBehaviourInstance.transform.position.x - 2, PlayerBehaviour.PlayerBehaviourInstance.transform.position.y, PlayerBehaviour.PlayerBehaviourInstance.transform.position.z)
              , PlayerBehaviour.PlayerBehaviourInstance.transform.rotation
              , Camera.main.transform.position
              , Camera.main.transform.rotation);
        }
    
    }
    #endregion
    public void UpdateLastCheckpointCamera()
    {
        // Skipped while dead, so a camera switched to during the death sequence never becomes the
        // respawn camera.
        if (!playerDead)
        {
            lastCheckpointCamera = cameraHandler.CurrentActiveCamera;
        }
    }
    public void Chase()
    {
        // Chase fades toward Right and StopChase toward Left; PlayerDied calls StopChase on every
        // call, even when the death itself is ignored.
        musicFader.FadeMusic(Direction.Right, 1f);
    }
    public void StopChase()
    {
        musicFader.FadeMusic(Direction.Left, 1f);
    }


    public void StopToriningen()
    {
        // Null entries are skipped rather than removed; ContinueToriningen switches the same three
        // components back on.
        for (int i = 0; i < toriningens.Count; i++)
        {
            if (toriningens[i] != null)
            {
                toriningens[i].enabled = false;
                toriningens[i].animator.enabled = false;
                toriningens[i].walkComp.GetComponent<ToriningenWalk>().enabled = false;
            }
        }
    }

    public void ContinueToriningen()
    {
        for (int i = 0; i < toriningens.Count; i++)
        {
            if (toriningens[i] != null)
            {
                toriningens[i].enabled = true;
                toriningens[i].animator.enabled = true;
                toriningens[i].walkComp.GetComponent<ToriningenWalk>().enabled = true;
            }
        }
    }

    public void RemoveToriningen(ToriningenLogic tori)
    {
        toriningens.Remove(tori);
    }
    #region Puzzle

    public void BoxInWater()
    {
        PuzzleSolved(DockPuzzles.BoxInWater);
    }

    public void FirstBoxInWater()
    {
        PuzzleSolved(DockPuzzles.FirstBox);
    }
    #endregion

    public void SetLastCheckPointCamera(RelativePlayerCamera camera)
    {
        lastCheckpointCamera = camera;
    }



    public override void PlayerDied(bool water, bool useManagerDead)
    {
        // The guard keeps a second call during the death sequence from starting another routine.
        if (!playerDead)
        {
            playerDead = true;

            PlayerBehaviour.PlayerBehaviourInstance.MyController.DisableMovements = false;
            PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = false;
            InputManager.DeactiveInputs = true;
            PlayerBehaviour.PlayerBehaviourInstance.AbleToFall = true;

            // Walks backward so RemoveAt does not shift entries not yet checked; after this pass,
            // the next loop can index without null checks.
            for (int i = toriningens.Count - 1; i >= 0; i--)
            {
                if (toriningens[i] == null)
                    toriningens.RemoveAt(i);
            }
            for (int i = 0; i < toriningens.Count; i++)
            {
                // Only toriningen that were chasing scream; every one is then taken out of chase,
                // told to wait and stopped.
                if (toriningens[i].Chase)
                {
                    toriningens[i].Scream();
                }

                toriningens[i].Chase = false;
                toriningens[i].wait = true;

                toriningens[i].StopRunning();
            }
            StartCoroutine(PlayerDiedRoutine(water));
        }
        StopChase();

    }

    public void ShowSnakes(Vector3 position)
    {
        playerWaterSound.Play();
        snakeSound.Play();
        snakeBundle.SetActive(true);
        // Only x and z follow the given position; the bundle keeps its scene height. StopSnakes
        // then stops only snakeSound after 2 s.
        snakeBundle.transform.position = new Vector3(position.x, snakeBundle.transform.position.y, position.z);
        StartCoroutine(StopSnakes());
    }

    IEnumerator StopSnakes()
    {
        yield return new WaitForSeconds(2f);
        snakeSound.Stop();
    }

    IEnumerator PlayerDiedRoutine(bool water)
    {
        // The mask is taken off and locked until the routine's last line, so it cannot be worn
        // while dead.
        UboaMaskController UMC = (PlayerBehaviour.PlayerBehaviourInstance.GetComponent<UboaMaskController>());
        UMC.MaskIsOn = false;
        UMC.AllowWearingMask = false;
        if (water)
        {
            // Y is passed as 0, but ShowSnakes uses only x and z.
            ShowSnakes(new Vector3(PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.position.x, 0, PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.position.z));
        }
        PlayerBehaviour.PlayerBehaviourInstance.Anim.gameObject.SetActive(false);

        yield return new WaitForSeconds(2f);

        // After 2 s with the mesh hidden, 100 health is removed; the next wait holds until Health
        // reports Dead as false, and only then does the restore below run.
        PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Health>().LostHealth(100f);

        yield return new WaitUntil(() => !PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Health>().Dead);

        // Set the camera to the last check point
        cameraHandler.SetCameraActive(lastCheckpointCamera);

        // Reset puzzle in the dead room
        puzzleHandler.ResetPuzzle();

        // Reset the toriningen
        for (int i = 0; i < toriningens.Count; i++)
        {
            toriningens[i].ResetToriningen();
        }

        // Enable movements again
        InputManager.DisableMovements = false;

        // Activate the game object again
        PlayerBehaviour.PlayerBehaviourInstance.Anim.gameObject.SetActive(true);

        // Clearing the flag comes after everything is restored, so new deaths and checkpoint
        // updates are accepted only then.
        playerDead = false;
        UMC.AllowWearingMask = true;
    }


    #region troubleshooting data
    private void Start()
    {
        // Nothing is restored when no GameManagerScript instance exists. Otherwise the level-start
        // event is unlocked, and each box event found swaps the resting box for its solved
        // counterpart.
        if (GameManagerScript.Instant != null)
        {
            GameManagerScript.Instant.UnlockEvent(DocksEvent.DOCKS_START_LEVEL, true);

            if (GameManagerScript.Instant.HasUnlockedEvent(DocksEvent.DOCKS_FIRST_BOX))
            {
                Box_2.SetActive(false);
                SwimmingBox_1.SetActive(true);
            }

            if (GameManagerScript.Instant.HasUnlockedEvent(DocksEvent.DOCKS_THIRD_BOX))
            {
                Box_3.SetActive(false);
                SwimmingBox_2.SetActive(true);
            }

            if (GameManagerScript.Instant.HasUnlockedEvent(DocksEvent.DOCKS_SECOND_BOX))
            {
                // The lift is set straight to its solved state rather than replayed.
                LiftAnimator.Play("Solved");
                LiftHandler.SetBoxToPosition(false);
                Box_1.SetActive(false);
                LiftBox.SetActive(true);
                LiftColliderRight.enabled = true;
            }

            // Spawn info is stored per sub-level; null means nothing saved for DOCKS_MAIN, and the
            // player keeps its scene placement.
            if (GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamSubLevel.DOCKS_MAIN) != null)
            {
                Debug.Log("Has spawn info");
                PlayerSpawnHandler.SpawnInfo temp = (PlayerSpawnHandler.SpawnInfo)GameManagerScript.Instant.GetSavedPlayerSpawnInfo(DreamSubLevel.DOCKS_MAIN);

                PlayerBehaviour.PlayerBehaviourInstance.transform.position = temp.PlayerPos;
                PlayerBehaviour.PlayerBehaviourInstance.transform.rotation = temp.PlayerRot;


                // Invoke calls SetCameraActive on camera8 by name after 0.1 s.
                camera8.Invoke("SetCameraActive", 0.1f);

                if (temp.GameObjectsToDeactivate != null)
                {
                    for (int i = 0; i < temp.GameObjectsToDeactivate.Count; i++)
                    {
                        Debug.Log("Activate " + temp.GameObjectsToDeactivate[i]);
                        GameObject activate = GameObject.Find(temp.GameObjectsToDeactivate[i]);
                        // Names with no match are ignored.
                        if (activate != null)
                        {
                            activate.SetActive(false);
                        }
                    }
                }
                if (temp.GameObjectsToActivate != null)
                {
                    for (int i = 0; i < temp.GameObjectsToActivate.Count; i++)
                    {
                        Debug.Log("Deactivate " + temp.GameObjectsToActivate[i]);
                        // Camera8 is skipped here because camera8 is already activated through the
                        // delayed Invoke above.
                        if (temp.GameObjectsToActivate[i] == "Camera8") continue;

                        GameObject deactivate = GameObject.Find(temp.GameObjectsToActivate[i]);
                        {
                            if (deactivate != null)
                            {
                                deactivate.SetActive(true);
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.Log("Has no spawn info");
            }
        }
    }
    #endregion
}
