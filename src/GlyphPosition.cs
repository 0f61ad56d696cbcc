using UnityEngine;

/// <summary>
/// Mouse input for one slot; its index comes from the last digit of the object name, so "Pos2" is
/// slot 1.
/// </summary>
public class GlyphPosition : MonoBehaviour
{
    /// <summary>Main glyph puzzle.</summary>
    public GlyphMiniGame MyGlyphMiniGame;

    /// <summary>Is the glyph in the place setted.</summary>
    public bool Setted;

    /// <summary>Unique position inside the glypahminigame list of positions.</summary>
    private int m_Position;

    /// <summary> Item used in this glyph position.</summary>
    public Item CurrentSetted;


    private void Start()
    {
        string s = this.gameObject.name;
        int n = 0;
        if (!int.TryParse(s.Substring(s.Length - 1), out n))
        {
            Debug.LogError("Wrong name!", this);
        }
        m_Position = n - 1;
    }

    private void OnMouseEnter()
    {
        // A filled slot keeps its highlight state; hovering does not move the selection.
        if (Setted) { return; }

        MyGlyphMiniGame.DeslectAll();
        MyGlyphMiniGame.SetSelected(m_Position);
    }

    private void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Setted)
            {
                CurrentSetted.hasBeenUsed = false;
                MyGlyphMiniGame.SetSelected(m_Position);
                MyGlyphMiniGame.OnTakeGlyph.Invoke();
                MyGlyphMiniGame.DeselectedGlyphMat(m_Position);
                MyGlyphMiniGame.Glyphs[m_Position].State = GlyphState.Empty;
                CurrentSetted = null;
                Setted = false;
            }
            else
            {
                // The selection's callbacks mark the slot filled, so a cancel leaves it empty.
                MyGlyphMiniGame.SetGlyph(m_Position);
            }
        }
    }

    private void OnMouseExit()
    {
        if (Setted) { return; }

        MyGlyphMiniGame.Deselected(m_Position);
    }
}
