/*
 * Defines a ScriptableObject asset, created from the editor's asset menu, that holds a named set
 * of save contents: item lists, level lists and per-area event lists. It carries data only and has
 * no methods, and the Header attributes group the fields in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
[System.Serializable]
public class CustomSavePreset : ScriptableObject
{
    public string PresetName = string.Empty;
    public bool SetAllItemsAsUsed = false;
    [Header("Items")]
    public List<Item> Collectibles;
    public List<Item> Effects;
    public List<Item> ConceptArts;
    public List<Item> Jellyfish;
    public List<Item> CollectiblesAlreadyUsed;
    [Header("Levels")]
    public List<DreamUnlockables.DreamLevel> UnlockedLevels;
    public List<DreamUnlockables.DreamLevel> CompletedLevels;
    public List<DreamUnlockables.DreamLevel> LevelsInDiary;
    [Header("Unlockables")]
    public List<DreamUnlockables.StreetEvent> StreetEvents;
    public List<DreamUnlockables.WildernessEvent> FieldsEvents;
    public List<DreamUnlockables.ShotengaiEvent> ShotengaiEvents;
    public List<DreamUnlockables.SchoolEvent> SchoolEvents;
    public List<DreamUnlockables.MallEvent> MallEvents;
    public List<DreamUnlockables.DocksEvent> DocksEvents;
    public List<DreamUnlockables.SewersEvent> SewersEvents;
}
