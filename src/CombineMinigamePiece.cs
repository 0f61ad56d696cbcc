/*
 * Implements one draggable UI piece of a combine puzzle. A pointer press starts a drag that Update
 * applies each frame from mouse deltas, and release asks the controller to check distances.
 * CheckDistances and CheckRotation compare this piece's rotated offsets and angle against its
 * associated pieces using the stored expected values. GetCurrentSettings and SetCurrentSettings
 * convert the piece to and from a serializable snapshot that names neighbours by PieceID.
 * Tolerances are shared through static fields that Update keeps in step with each instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CombineMinigamePiece : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public CombineMinigame CombineMinigameController;
    /// <summary>
    /// SetCurrentSettings uses PieceID to find neighbours among sibling pieces, so IDs under one
    /// parent should be distinct; the first match wins.
    /// </summary>
    public string PieceID = "Piece1";
    public Item AssociatedItem;
    public Vector2 InitialPosition;
    public float InitialRotation;
    public bool AvailableInCurrentGame = true;
    public bool IsSelectable = true;

    //Positions
    public List<CombineMinigamePiece> AssociatedObjects;
    /// <summary>
    /// Index-aligned with AssociatedObjects: entry i is the expected rotated offset from this piece
    /// to AssociatedObjects[i]. It needs at least as many entries as that list, because
    /// CheckDistances indexes it by the list's positions.
    /// </summary>
    public Vector2[] AssociatedDistancesToObjects;
    /// <summary>
    /// Reused buffer for GetCurrentDistances; it is grown only when too small, so it can be longer
    /// than AssociatedObjects.
    /// </summary>
    private Vector2[] CurrentDistancesToObjects;
    private Vector2 previousMousePosition;
    public RectTransform thisRectTransform;
    /// <summary>
    /// Both feed the angle in RotatedOffsetTo; with a multiplier of 0, no rotation is applied at
    /// all.
    /// </summary>
    public float rotationOffset;
    public float rotationMultiplier;

    //Tolerances
    public float ToleranceRange = 2f;
    /// <summary>
    /// Last tolerance seen by Update, used to tell whether the static value or the instance value
    /// changed.
    /// </summary>
    private float previousToleranceRange = 2f;
    public bool AllowRotations = true;
    public float RotationToleranceRange = 10f;
    private float previousRotationToleranceRange = 10f;

    /// <summary>
    /// Shared by every piece; Update copies changes in both directions, so editing one piece's
    /// tolerance spreads to all pieces.
    /// </summary>
    public static float ToleranceRangeStatic = 2f;
    public static float RotationToleranceRangeStatic = 10f;

    //Dragging
    private bool dragging = false;

    //Outline
    private Material OutlineMaterial;

    public bool CheckDistances()
    {
        // The loop keeps going after a failure rather than returning early; an empty
        // AssociatedObjects list yields true.
        bool returnValue = true;
        for (int i = 0; i < AssociatedObjects.Count; i++)
        {
            CombineMinigamePiece piece = AssociatedObjects[i];
            float currentDistance = Vector3.Distance(this.thisRectTransform.localPosition, piece.thisRectTransform.localPosition);

            Vector2 rotatedDistance = RotatedOffsetTo(piece);

            // Each axis is tested on its own, so the accepted region is a square of half-width
            // ToleranceRange, not a circle. For example, with expected (10, 0) and tolerance 2, a
            // current offset of (11.5, -1.9) passes and (12.5, 0) fails.
            if (Mathf.Abs(rotatedDistance.x - AssociatedDistancesToObjects[i].x) > this.ToleranceRange || Mathf.Abs(rotatedDistance.y - AssociatedDistancesToObjects[i].y) > ToleranceRange)
            {
                returnValue = false;
            }
        }
        return returnValue;
    }

    public Vector2[] GetCurrentDistances()
    {
        if (CurrentDistancesToObjects == null || CurrentDistancesToObjects.Length < this.AssociatedObjects.Count)
        {
            CurrentDistancesToObjects = new Vector2[this.AssociatedObjects.Count];
        }
        // The same array instance is returned on every call, so a caller that keeps it sees it
        // overwritten by later calls.
        for (int i = 0; i < this.AssociatedObjects.Count; i++)
        {
            // Offsets are stored rotated the same way CheckDistances rotates them, whatever the
            // angle.
            CurrentDistancesToObjects[i] = RotatedOffsetTo(AssociatedObjects[i]);
        }
        return CurrentDistancesToObjects;
    }

    /// <summary>
    /// Rotates the offset to piece by (rotation + rotationOffset) * rotationMultiplier degrees, so
    /// a pair moved and turned together still matches. For example, at 90 degrees with multiplier
    /// 1, an offset of (10, 0) becomes (0, 10).
    /// </summary>
    Vector2 RotatedOffsetTo(CombineMinigamePiece piece)
    {
        // The offset runs from the other piece to this one (this minus piece), and the stored
        // distances must use the same sign convention.
        float xDistance = this.thisRectTransform.localPosition.x - piece.thisRectTransform.localPosition.x;
        float yDistance = this.thisRectTransform.localPosition.y - piece.thisRectTransform.localPosition.y;
        float rotationInDegrees = GetRotation();
        // Standard 2D rotation matrix, with the angle converted from degrees to radians.
        float rotatedXDistance = Mathf.Cos(Mathf.Deg2Rad * (rotationInDegrees + rotationOffset) * rotationMultiplier) * xDistance - Mathf.Sin(Mathf.Deg2Rad * (rotationInDegrees + rotationOffset) * rotationMultiplier) * yDistance;
        float rotatedYDistance = Mathf.Sin(Mathf.Deg2Rad * (rotationInDegrees + rotationOffset) * rotationMultiplier) * xDistance + Mathf.Cos(Mathf.Deg2Rad * (rotationInDegrees + rotationOffset) * rotationMultiplier) * yDistance;
        return new Vector2(rotatedXDistance, rotatedYDistance);
    }

    /// <summary>
    /// Fails on the first neighbour whose angle is outside RotationToleranceRange. The second
    /// difference covers wrap-around either way, for example 358 against 2 gives 4.
    /// </summary>
    public bool CheckRotation()
    {
        for (int i = 0; i < this.AssociatedObjects.Count; i++)
        {
            CombineMinigamePiece piece = AssociatedObjects[i];
            float rotationAbsoluteDifference = Mathf.Abs(GetRotation() - piece.GetRotation());
            float rotationAbsoluteDifference2 = 360f - rotationAbsoluteDifference;
            // The check uses strict greater-than, so a difference equal to the tolerance passes.
            // For example, with tolerance 10, angles 5 and 355 give 350 and 10, and the pair
            // passes.
            if (rotationAbsoluteDifference > RotationToleranceRange && rotationAbsoluteDifference2 > RotationToleranceRange)
            {
                Debug.Log("This rotation: GetRotation() " + GetRotation() + ", piece.GetRotation(): " + piece.GetRotation() + " Failed rotation check");
                return false;
            }
        }
        return true;
    }

    private void Awake()
    {
        Image thisImage = GetComponent<Image>();
        // AssociatedItem must already be assigned when Awake runs.
        thisImage.sprite = this.AssociatedItem.ItemIcon;
        // A threshold of 1 makes only fully opaque pixels receive pointer events, so clicks on
        // transparent corners pass through to pieces below; Unity requires the sprite texture to
        // be readable for this.
        thisImage.alphaHitTestMinimumThreshold = 1f;

        thisRectTransform = GetComponent<RectTransform>();
        // A per-piece copy of the material, so changing _OutlineWidth outlines only this piece
        // instead of every image that shares the material.
        OutlineMaterial = new Material(thisImage.material);
        thisImage.material = OutlineMaterial;
    }

    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {
        if (OutlineMaterial != null)
        {
            OutlineMaterial.SetFloat("_OutlineWidth", 0f);
        }
        // Every enable resets the piece to its initial position and rotation, so disabling and
        // re-enabling restarts its layout; thisRectTransform comes from Awake, which Unity runs
        // before OnEnable.
        this.thisRectTransform.localPosition = InitialPosition;
        this.thisRectTransform.localEulerAngles = new Vector3(0f, 0f, InitialRotation);
    }

    public void Select()
    {
        // Once the game is complete, selection is ignored and the outline stays off.
        if (CombineMinigameController.GameIsComplete == true)
        {
            return;
        }
        this.OutlineMaterial.SetFloat("_OutlineWidth", 0.002f);
        // Moving the piece to the last sibling draws it above the others and gives it first claim
        // on later pointer hits.
        this.transform.SetAsLastSibling();
    }

    public void Deselect()
    {
        this.OutlineMaterial.SetFloat("_OutlineWidth", 0f);
    }

    public void OnPointerDown(PointerEventData pointerData)
    {
        this.dragging = true;
        // Recording the position here makes the first drag frame move by the delta from the press
        // point, not from an old position.
        this.previousMousePosition = Input.mousePosition;
        this.CombineMinigameController.SelectPiece(this);
    }

    public void OnPointerUp(PointerEventData pointerData)
    {
        this.dragging = false;
        this.previousMousePosition = Input.mousePosition;
        this.CombineMinigameController.CheckDistances();
    }

    private void OnPointerDrag()
    {
        // Movement is skipped after completion or while only the right button is held; the left
        // button alone, or together with the right, still moves the piece.
        if (CombineMinigameController.GameIsComplete == true || (!Input.GetMouseButton(0) && Input.GetMouseButton(1)))
        {
            return;
        }
        //Translate
        {
            Vector2 mousePosition = Input.mousePosition;
            Vector2 mouseTranslation = mousePosition - previousMousePosition;
            previousMousePosition = mousePosition;
            RectTransform thisTransform = this.thisRectTransform;
            // The screen-pixel delta is added directly to localPosition, with no conversion for
            // canvas scale.
            thisTransform.localPosition = thisTransform.localPosition + new Vector3(mouseTranslation.x, mouseTranslation.y);
        }
    }

    public void Translate(Vector3 translation)
    {
        RectTransform thisTransform = this.thisRectTransform;
        thisTransform.localPosition = thisTransform.localPosition + translation;
    }

    public void SetPosition(Vector3 newPosition)
    {
        this.thisRectTransform.localPosition = newPosition;
    }

    public void Rotate(float angle)
    {
        // Turns the piece about the z axis by angle degrees in its local space, the same axis
        // GetRotation reads.
        this.thisRectTransform.Rotate(Vector3.forward, angle);
    }

    public float GetRotation()
    {
        // Unity reports this Euler angle in the range 0 to 360, which the wrap-around test in
        // CheckRotation relies on.
        return this.thisRectTransform.localEulerAngles.z;
    }

    public CombineMinigamePieceSettings GetCurrentSettings()
    {
        CombineMinigamePieceSettings settings = new CombineMinigamePieceSettings();
        // The array reference is shared, not duplicated, so editing the snapshot's array also
        // changes this piece's distances.
        settings.AssociatedDistancesToObjects = this.AssociatedDistancesToObjects;
        settings.AssociatedItem = AssociatedItem;
        settings.pieceID = this.PieceID;
        // Neighbours are stored by PieceID in list order, which keeps them aligned with
        // AssociatedDistancesToObjects.
        settings.AssociatedObjectsPieceIDs = new List<string>();
        foreach (var piece in this.AssociatedObjects)
        {
            settings.AssociatedObjectsPieceIDs.Add(piece.PieceID);
        }
        settings.InitialPosition = this.InitialPosition;
        settings.InitialRotation = this.InitialRotation;
        settings.AllowRotations = this.AllowRotations;
        settings.IsSelectable = this.IsSelectable;
        return settings;
    }

    public void SetCurrentSettings(CombineMinigamePieceSettings settings)
    {
        if (settings == null)
        {
            Debug.LogError("Tried to set piece settings with null settings variable.");
            return;
        }
        // Assigned by reference, so the settings and the piece share one array.
        this.AssociatedDistancesToObjects = settings.AssociatedDistancesToObjects;
        this.AssociatedItem = settings.AssociatedItem;
        this.PieceID = settings.pieceID;
        this.AssociatedObjects.Clear();
        foreach (var pieceID in settings.AssociatedObjectsPieceIDs)
        {
            // Searches every piece under the same parent, inactive ones included, so the parent
            // must exist and hold all the neighbours.
            CombineMinigamePiece foundSettings = System.Array.Find(this.transform.parent.GetComponentsInChildren<CombineMinigamePiece>(true), x => x.PieceID == pieceID);
            // An ID that is not found still adds null, so positions stay aligned with the distance
            // entries.
            this.AssociatedObjects.Add(foundSettings);
            if (foundSettings == null)
            {
                Debug.LogError("Piece " + this.PieceID + "'s associated piece " + pieceID + " is null.");
            }
        }
        this.InitialPosition = settings.InitialPosition;
        this.InitialRotation = settings.InitialRotation;
        this.AllowRotations = settings.AllowRotations;
        this.IsSelectable = settings.IsSelectable;
    }

    // Update is called once per frame
    void Update()
    {
        if (this.dragging)
        {
            this.OnPointerDrag();
        }

        // A static change wins: if another piece pushed a new value, this piece adopts it even if
        // its own field also changed this frame. For example, setting piece A's ToleranceRange to
        // 5 copies 5 to the static, and on later frames every other piece sees the static value 5
        // differ from its previous 2 and takes 5.
        if (CombineMinigamePiece.ToleranceRangeStatic != this.previousToleranceRange)
        {
            this.ToleranceRange = CombineMinigamePiece.ToleranceRangeStatic;
            this.previousToleranceRange = this.ToleranceRange;
        }
        else if (this.ToleranceRange != this.previousToleranceRange)
        {
            CombineMinigamePiece.ToleranceRangeStatic = this.ToleranceRange;
            this.previousToleranceRange = this.ToleranceRange;
        }

        // The same two-way sync, applied to the rotation tolerance.
        if (CombineMinigamePiece.RotationToleranceRangeStatic != this.previousRotationToleranceRange)
        {
            this.RotationToleranceRange = CombineMinigamePiece.RotationToleranceRangeStatic;
            this.previousRotationToleranceRange = this.RotationToleranceRange;
        }
        else if (this.RotationToleranceRange != this.previousRotationToleranceRange)
        {
            CombineMinigamePiece.RotationToleranceRangeStatic = this.RotationToleranceRange;
            this.previousRotationToleranceRange = this.RotationToleranceRange;
        }
    }
}

/// <summary>
/// Serializable snapshot of one piece, used in CombineMinigameSettings.Pieces, that names
/// neighbours by PieceID instead of holding direct references.
/// </summary>
[System.Serializable]
public class CombineMinigamePieceSettings
{
    public string pieceID;

    public bool IsSelectable;

    //Association
    public Item AssociatedItem;

    //Initial rotation and offset
    public Vector2 InitialPosition;
    public float InitialRotation;

    //Tolerance variables
    public bool AllowRotations;

    //Distances
    public List<string> AssociatedObjectsPieceIDs;
    /// <summary>
    /// Entry i pairs with AssociatedObjectsPieceIDs[i].
    /// </summary>
    public Vector2[] AssociatedDistancesToObjects;
}
