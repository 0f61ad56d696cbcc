/*
 * Runs a slot puzzle: the player steps a highlight across the glyph slots with a horizontal axis
 * or the mouse, and submit either empties the slot or opens the game manager's collectible
 * selection. That selection reports back through GlyphCorrect, GlyphWrong or Cancel, which fill
 * CurrentSelected and restore the puzzle UI and colliders. Each slot's state is held in three
 * places that are kept in step: the Glyph entry, its GlyphPosition (Setted, CurrentSetted) and the
 * item's hasBeenUsed flag. The puzzle is won once every slot holds its own item as Correct.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// One puzzle slot: the item that counts as correct for it, the switcher for its highlight, the
/// switcher for the glyph image shown in it, the scene slot object and its fill state.
/// </summary>
[System.Serializable]
public class Glyph
{
    /// <summary>Glyph that i need to compose.</summary>
    public Item RelativeItem;

    /// <summary>Material switcher of the button in the scene.</summary>
    public SwitchMaterial MyMaterialSwitcher;

    /// <summary>
    /// Material 4 is what this code sets when the slot is emptied or reset. A placed glyph uses the
    /// number at the end of the item's name minus one.
    /// </summary>
    public SwitchMaterial GlyphMaterialSwitcher;

    public GlyphPosition GlyphPos;

    /// <summary>Current state of the Glyph.</summary>
    public GlyphState State;
}

public class GlyphMiniGame : MonoBehaviour
{
    /// <summary>List of glyph to check.</summary>
    public List<Glyph> Glyphs;

    /// <summary>Key of the list of the current glyph selected.</summary>
    public int CurrentSelected;

    public UnityEvent OnPutGlyph;
    public UnityEvent OnTakeGlyph;
    public UnityEvent OnExit;
    public UnityEvent OnWin;

    public GameObject PuzzleUI;

    /// <summary>Timer delay between button presses.</summary>
    public float MovingInputDelay = 0.2f;

    /// <summary>
    /// Setting true also marks a canvas popup as open. Only the cancel path and Win clear that mark
    /// again.
    /// </summary>
    private bool m_IsPlaying;

    /// <summary>
    /// True while the collectible selection is open, so the submit branch in Update is skipped. It
    /// is cleared only after the delay in SetChoosingBoolean.
    /// </summary>
    private bool m_ChoosingItem;

    /// <summary>
    /// Time.time of the last accepted left or right step. A held axis therefore moves only once per
    /// MovingInputDelay.
    /// </summary>
    private float m_Timer;

    public bool Playing
    {
        get
        {
            return m_IsPlaying;
        }

        set
        {
            m_IsPlaying = value;
            if (m_IsPlaying)
            {
                CanvasManager.Instance.OtherPopupOpen = true;
            }
        }
    }

    private void Update()
    {
        // Nothing runs while the collectibles inventory is showing. Otherwise the win check runs
        // each frame before any input is read.
        if (!m_IsPlaying) { return; }

        if (CanvasManager.Instance.CurrentCollectiblesInventoryObj.activeSelf) { return; }

        if (CheckWin())
        {
            Win();
        }

        if (Input.GetAxis("MainMenuXAxis") > 0 && Time.time - m_Timer > MovingInputDelay)
        {
            m_Timer = Time.time;
            Deselected(CurrentSelected);
            // The clamp keeps the index in 0..3, so pressing right at slot 3 gives Clamp(4, 0, 3)
            // = 3 and the highlight stays put. With the default 0.2 delay, holding the axis steps
            // about five slots per second.
            CurrentSelected = Mathf.Clamp(CurrentSelected + 1, 0, 3);
            SetSelected(CurrentSelected);
        }

        if (Input.GetAxis("MainMenuXAxis") < 0 && Time.time - m_Timer > MovingInputDelay)
        {
            m_Timer = Time.time;
            Deselected(CurrentSelected);
            CurrentSelected = Mathf.Clamp(CurrentSelected - 1, 0, 3);
            SetSelected(CurrentSelected);
        }

        if (GameManagerScript.Instant.GetMenuCancelButtonDown())
        {
            // Leaving the puzzle clears the popup mark and all highlights. ResetPuzzle then
            // empties every slot and frees each slot's correct item.
            OnExit.Invoke();
            CanvasManager.Instance.OtherPopupOpen = false;
            DeslectAll();
            ResetPuzzle();
        }

        if (GameManagerScript.Instant.GetMenuSubmitButtonDown() && !m_ChoosingItem)
        {
            // A filled slot is emptied: the item placed in it is freed, the glyph image is set to
            // the empty material, and both the slot state and its GlyphPosition are marked unset.
            if (Glyphs[CurrentSelected].State != GlyphState.Empty)
            {
                Debug.Log("Deselecting glyph position " + CurrentSelected);
                Glyphs[CurrentSelected].GlyphPos.CurrentSetted.hasBeenUsed = false;
                SetSelected(CurrentSelected);
                OnTakeGlyph.Invoke();
                DeselectedGlyphMat(CurrentSelected);
                Glyphs[CurrentSelected].State = GlyphState.Empty;
                Glyphs[CurrentSelected].GlyphPos.Setted = false;
            }
            else
            {
                Debug.Log("Setting glyph! position:" + CurrentSelected);
                SetGlyph(CurrentSelected);
            }
        }
    }

    /// <summary>
    /// Only the upper bound is checked. This call does not clear other highlights, so callers
    /// deselect first.
    /// </summary>
    public void SetSelected(int position)
    {
        if (position >= Glyphs.Count) { Debug.LogError("No Glyph at this position! SetSelected(" + position + ")", this); return; }
        Glyphs[position].MyMaterialSwitcher.SetMaterial(1);
        CurrentSelected = position;
    }

    public void Deselected(int position)
    {
        if (position >= Glyphs.Count) { Debug.LogError("No Glyph at this position! SetSelected(" + position + ")", this); return; }
        Glyphs[position].MyMaterialSwitcher.SetMaterial(0);
    }

    /// <summary>
    /// The slot colliders are disabled so mouse clicks cannot reach the slots while the collectible
    /// menu is open. The selection is started with this slot's correct item and the three outcome
    /// callbacks.
    /// </summary>
    public void SetGlyph(int position)
    {
        EnableBoxColliders(false);
        m_ChoosingItem = true;
        PuzzleUI.SetActive(false);
        GameManagerScript.Instant.StartCollectibleSelection(Glyphs[position].RelativeItem, GlyphCorrect, GlyphWrong, null, Cancel, 2f, false);
    }

    /// <summary>
    /// This fills CurrentSelected, not necessarily the position passed to SetGlyph. The correct
    /// item is marked used and stored on the slot's GlyphPosition.
    /// </summary>
    public void GlyphCorrect()
    {
        PuzzleUI.SetActive(true);

        Debug.Log("Glyph Setted! position:" + CurrentSelected + " item:" + Glyphs[CurrentSelected].RelativeItem.ItemName);
        SetGlyphMat();
        Glyphs[CurrentSelected].State = GlyphState.Correct;
        Glyphs[CurrentSelected].RelativeItem.hasBeenUsed = true;
        Glyphs[CurrentSelected].GlyphPos.CurrentSetted = Glyphs[CurrentSelected].RelativeItem;
        Glyphs[CurrentSelected].GlyphPos.Setted = true;
        OnPutGlyph.Invoke();
        EnableBoxColliders(true);
        StartCoroutine(SetChoosingBoolean(false));
    }

    /// <summary>
    /// Only a selection whose object name contains Glyph is placed, and it is stored as Wrong. Any
    /// other choice leaves the slot empty but still restores the UI and colliders.
    /// </summary>
    public void GlyphWrong()
    {
        PuzzleUI.SetActive(true);

        Item selection = GameManagerScript.Instant.GetFinalSelectedCollectible();
        Debug.Log("Glyph Setted! position:" + CurrentSelected + " item:" + selection.ItemName);

        if (selection.name.Contains("Glyph"))
        {
            OnPutGlyph.Invoke();
            SetGlyphMat();
            Glyphs[CurrentSelected].State = GlyphState.Wrong;
            Glyphs[CurrentSelected].GlyphPos.CurrentSetted = selection;
            selection.hasBeenUsed = true;
            Glyphs[CurrentSelected].GlyphPos.Setted = true;
        }
        EnableBoxColliders(true);
        StartCoroutine(SetChoosingBoolean(false));
    }

    public void Cancel()
    {
        PuzzleUI.SetActive(true);
        EnableBoxColliders(true);
        StartCoroutine(SetChoosingBoolean(false));
    }

    public void Win()
    {
        CanvasManager.Instance.OtherPopupOpen = false;
        OnWin.Invoke();
        DeslectAll();
    }

    /// <summary>
    /// Shows the solved layout directly: slot i gets glyph material i, and every slot is filled as
    /// Correct with its own item. The colliders stay off.
    /// </summary>
    public void SetFinalComposition()
    {
        EnableBoxColliders(false);

        for (int i = 0; i < Glyphs.Count; i++)
        {
            Glyphs[i].GlyphMaterialSwitcher.SetMaterial(i);
            Glyphs[i].State = GlyphState.Correct;
            Glyphs[i].RelativeItem.hasBeenUsed = true;
            Glyphs[i].GlyphPos.CurrentSetted = Glyphs[i].RelativeItem;
            Glyphs[i].GlyphPos.Setted = true;
        }
    }

    private void SetGlyphMat()
    {
        string s = GameManagerScript.Instant.GetFinalSelectedCollectible().name;
        int n = 0;
        // The material index is the last character of the selected item's name minus one, so a
        // name ending in 3 selects material 2.
        if (!int.TryParse(s.Substring(s.Length - 1), out n))
        {
            Debug.LogError("Wrong name!", this);
        }
        Debug.Log("Setting: " + (n - 1) + " on glyph position: " + CurrentSelected);
        Glyphs[CurrentSelected].GlyphMaterialSwitcher.SetMaterial(n - 1);
    }

    public void DeselectedGlyphMat(int position)
    {
        Glyphs[position].GlyphMaterialSwitcher.SetMaterial(4);
    }

    public void DeslectAll()
    {
        for (int i = 0; i < Glyphs.Count; i++)
        {
            Deselected(i);
        }
    }

    /// <summary>
    /// Empties all slots and frees their correct items. GlyphPos.CurrentSetted is left unchanged.
    /// </summary>
    public void ResetPuzzle()
    {
        for (int i = 0; i < Glyphs.Count; i++)
        {
            Glyphs[i].GlyphMaterialSwitcher.SetMaterial(4);
            Glyphs[i].State = GlyphState.Empty;
            Glyphs[i].RelativeItem.hasBeenUsed = false;
            Glyphs[i].GlyphPos.Setted = false;
        }
    }

    private void EnableBoxColliders(bool value)
    {
        foreach (Glyph curGlyph in Glyphs)
        {
            curGlyph.MyMaterialSwitcher.gameObject.GetComponent<BoxCollider>().enabled = value;
        }
    }

    /// <summary>
    /// An empty Glyphs list counts as a win, because no slot fails the check.
    /// </summary>
    private bool CheckWin()
    {
        for (int i = 0; i < Glyphs.Count; i++)
        {
            if (Glyphs[i].State != GlyphState.Correct)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>Use a small delay to not let the joystick imput being also used in collectiblemenu.</summary>
    private IEnumerator SetChoosingBoolean(bool value)
    {
        // Two frame boundaries pass before the flag changes. Update therefore still sees the flag
        // set in the frame after a callback runs.
        yield return new WaitForEndOfFrame();
        yield return null; // Extra
        m_ChoosingItem = value;
    }
}
