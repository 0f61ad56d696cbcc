using System;
using UnityEngine;

/// <summary>
/// This is a class to store the entries for a dream event.
/// <para> We need this because we need to store the dream
/// level and the event to raise in the inspector.
/// To do so, we use a serializeable custom class with
/// an enumerator for the level, and a fallthrough so that
/// a separate 'event' enumerator can be used for each
/// level. When we call the event raised, we use the fallthrough
/// enumerator as the event to raise. </para>
/// </summary>
[Serializable]
public class DreamUnlockableEntry
{
    public DreamUnlockables.DreamLevel Level;
    public DreamUnlockables.SchoolEvent SchoolEvent;
    public DreamUnlockables.MallEvent MallEvent;
    public DreamUnlockables.StreetEvent StreetEvent;
    public DreamUnlockables.ShotengaiEvent ShotengaiEvent;
    public DreamUnlockables.DocksEvent DocksEvent;
    public DreamUnlockables.WildernessEvent WildernessEvent;
    public DreamUnlockables.SewersEvent SewersEvent;
    public DreamUnlockables.BasementEvent BasementEvent;

    /// <summary>
    /// Returns the event field that goes with Level, so the other level fields on the entry are
    /// ignored.
    /// </summary>
    public Enum GetEvent()
    {
        switch (Level)
        {
            case DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS:
                return MallEvent;
            case DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS:
                return SchoolEvent;
            case DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS:
                return StreetEvent;
            case DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS:
                return DocksEvent;
            case DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS:
                return ShotengaiEvent;
            case DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS:
                return WildernessEvent;
            case DreamUnlockables.DreamLevel.BASEMENT_LEVEL_UNLOCKS:
                return BasementEvent;
            case DreamUnlockables.DreamLevel.ROOM_LEVEL_UNLOCKS:
                // The room level has no event enum, so room entries never raise an event.
                return null;
            case DreamUnlockables.DreamLevel.SEWERS_LEVEL_UNLOCKS:
                return SewersEvent;
            // Invalid or unknown levels give null, and callers have to handle a null result.
            case DreamUnlockables.DreamLevel.INVALID_LEVEL:
            default:
                return null;

        }
    }
}
