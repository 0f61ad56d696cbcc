using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class CombineMinigameSettings : ScriptableObject
{
    /// <summary>
    /// Identifies this layout by name.
    /// </summary>
    public string SettingsName = "PhotoFragments";

    //Rotation
    //Disable/Allow rotations for all the pieces, overriding each piece's AllowRotations value
    public bool AllowRotations = true;

    //In a tangram, we want each piece to have their own rotations
    //But in the photos for example, we only want them to help form the bigger photo
    //In a tangram if just one piece is rotated the game would think the shape is complete
    //So we set this to true to tell the game to also verify each piece's rotation
    public bool AlsoCheckRotations = true;

    //New condition: Tangram has pieces that mean nothing on their own. But the photo pieces
    //will give a rotation even if its wrong (Its still just a single photo, don't have clues
    //of orientation). The game needs one rotation to at least match the target Rotation

    //Allow to have an average of all rotations half of the people vote which way is up
    public bool AllowAnyRotationAverage = false;

    //Completion rotation
    public float TargetRotation = 0f;
    //Each settings has a tolerance, Static jigsaw piece needs 0. The arcade ones need 10. Photos 180.
    public float TargetRotationTolerance = 10f;
    //End rotation condition

    public Sprite CompletedPiecesImage;
    public Vector2 CompletedPiecesWidthHeight;

    public Vector3 CompletedPiecesOffset;

    /// <summary>
    /// Each entry is applied to a piece through SetCurrentSettings. Its neighbour IDs must match
    /// PieceIDs of the sibling pieces.
    /// </summary>
    public List<CombineMinigamePieceSettings> Pieces;

    /// <summary>
    /// Start and end colours for the minigame.
    /// </summary>
    public Color InitialColor;
    public Color FinalColor;
}
