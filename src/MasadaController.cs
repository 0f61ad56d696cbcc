/*
 * Runs a flute-melody puzzle in two rounds around a FluteMelodyChecker. StartPuzzleIntro locks the
 * trigger and plays the intro, and Interact wires this controller's callbacks into the checker. A
 * wrong note cancels everything. The first solve replays the melody, and the second fires the
 * solved events. Between rounds, input stays blocked until the checker reports that the melody has
 * been shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TriggerSystem;

public class MasadaController : MonoBehaviour
{
    public Animator MasadaAnimator;
    public FluteMelodyChecker FluteMelodyLogic;
    public float NotePlayTime = 10.0f;

    public EventTriggerSystem PuzzleIntroEvents;
    public EventTriggerSystem OnPuzzleStartEvents;
    public EventTriggerSystem OnPuzzleCanceledEvents;
    public EventTriggerSystem OnPuzzleShownEvents;
    public EventTriggerSystem OnPuzzleSolvedEvents;

    public Collider MasadaTriggerCollider;
    public SpaceShipMusicHandler BackgroundMusicHandler;

    public BlockInput InputBlocker;

    int SolvedTimes;
    bool Interacting;

    public void StartPuzzleIntro()
    {
        // Once the puzzle is solved twice, SolvedTimes stays 2 and nothing here resets it, so the
        // intro cannot start again.
        if (!Interacting && SolvedTimes !=2)
        {
            Interacting = true;
            MasadaTriggerCollider.enabled = false;
            PuzzleIntroEvents.ExecuteOnCall();
        }
    }

    public void Interact()
    {
        Debug.Log("Masada interact");
        MasadaAnimator.SetTrigger("SwithToPuzzleLoop");
        FluteMelodyLogic.ResetPuzzle();
        BackgroundMusicHandler.FadeOutMusic();
        FluteMelodyLogic.OnWrongNotePlayed = WrongNoteInput;
        FluteMelodyLogic.OnProperNotePlayed = ProperNoteInput;
        FluteMelodyLogic.OnShowPuzzleDone = OnShowPuzzleDone;
        FluteMelodyLogic.OnPuzzleSolved = SolvedPuzzle;
        OnPuzzleStartEvents.ExecuteOnCall();
    }

    public void CancelPuzzle()
    {
        Debug.Log("Masada cancel puzzle");
        Interacting = false;
        SolvedTimes = 0;
        // Only the note callbacks are cleared; the shown and solved callbacks stay set until the
        // next Interact assigns them again.
        FluteMelodyLogic.OnProperNotePlayed = null;
        FluteMelodyLogic.OnWrongNotePlayed = null;
        MasadaAnimator.SetTrigger("StartPiano");
        FluteMelodyLogic.StartListening = false;
        OnPuzzleCanceledEvents.ExecuteOnCall();
    }
   

    public void PlayMusic()
    {
        BackgroundMusicHandler.FadeInMusic();
    }

    public void InteractableAgain()
    {
        MasadaTriggerCollider.enabled = true;
    }

    void WrongNoteInput()
    {
        CancelPuzzle();
    }

    void ProperNoteInput()
    {

    }

    public void SolvedPuzzle()
    {
        SolvedTimes++;
        Debug.Log("Solved puzzle " + SolvedTimes + "x");
        // The first solve makes SolvedTimes 1 and replays the melody; the second makes it 2 and
        // finishes the puzzle.
        if (SolvedTimes < 2)
        {
            MasadaAnimator.SetTrigger("StartPianoPuzzle");
            FluteMelodyLogic.ResetPuzzle();
            FluteMelodyLogic.StartListening = false;
            StartCoroutine(ShowPuzzleAgain());
        }
        else
        {
            OnPuzzleSolvedEvents.ExecuteOnCall();
            MasadaAnimator.SetTrigger("StartPiano");
        }
    }

    IEnumerator ShowPuzzleAgain()
    {
        Debug.Log("Show puzzle again");
        InputBlocker.Block();
        InputManager.DeactivateEffects = true;
        yield return new WaitForSeconds(1.5f);
        // A cancel during the 1.5 second wait clears Interacting, so the puzzle is not restarted.
        if (Interacting)
        {
            OnPuzzleStartEvents.ExecuteOnCall();
        }
    }

    void OnShowPuzzleDone()
    {
        // Undoes the blocks set by ShowPuzzleAgain, and only then lets the checker accept notes.
        InputBlocker.RevertBlock();
        InputManager.DeactivateEffects = false;
        FluteMelodyLogic.StartListening = true;
        MasadaAnimator.SetTrigger("StopPiano");
        OnPuzzleShownEvents.ExecuteOnCall();
    }

}
