/*
 * Serializable data for one diary level: the level tag, one event array per level kind, the images
 * shown for those events and the concept art pairs for later subpages. GetEvent and
 * GetEventsLength read only the event array that matches Level and ignore the rest.
 */
using System;
using UnityEngine;

[Serializable]
public class DiaryUnlockables
{
	[Serializable]
	public struct ArtRewardPair
	{
		/// <summary>
		/// Each pair fills one concept art subpage; the page set shows pair i on subpage i + 1.
		/// </summary>
		public Item LeftConceptArt;

		public Item RightConceptArt;
	}

    /// <summary>
    /// Read by the same index as the active event array, so it needs at least GetEventsLength
    /// entries.
    /// </summary>
    public Texture2D[] Images;
    public DreamUnlockables.DreamLevel Level;
	public DreamUnlockables.SchoolEvent[] SchoolEvent;
	public DreamUnlockables.MallEvent[] MallEvent;
	public DreamUnlockables.StreetEvent[] StreetEvent;
	public DreamUnlockables.DocksEvent[] DocksEvent;
	public DreamUnlockables.ShotengaiEvent[] ShotengaiEvent;
	public DreamUnlockables.WildernessEvent[] WildernessEvent;
	public DreamUnlockables.BasementEvent[] BasementEvent;
	public DreamUnlockables.SewersEvent[] SewersEvent;

	public DiaryUnlockables.ArtRewardPair[] ArtRewardPairs;

	//If this is enabled, the first page of the subpage will not be shown
	public bool IsOnlyConceptArt; 

	/// <summary>
	/// Returns the event boxed as Enum so callers can handle every level's enum type alike. An
	/// index outside the active array throws, and INVALID_LEVEL or an unmatched level returns null.
	/// </summary>
	public Enum GetEvent(int index)
	{
		switch (Level)
		{
			case DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS:
				return MallEvent[index];
			case DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS:
				return SchoolEvent[index];
			case DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS:
				return StreetEvent[index];
			case DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS:
				return DocksEvent[index];
			case DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS:
				return ShotengaiEvent[index];
			case DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS:
				return WildernessEvent[index];
			case DreamUnlockables.DreamLevel.BASEMENT_LEVEL_UNLOCKS:
				return this.BasementEvent[index];
			case DreamUnlockables.DreamLevel.SEWERS_LEVEL_UNLOCKS:
				return this.SewersEvent[index];
		}
		return null;
	}

	/// <summary>
	/// INVALID_LEVEL and any unmatched level count as zero events, which leaves the grid page
	/// empty.
	/// </summary>
	public int GetEventsLength()
	{
		switch(Level)
		{
			case DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS:
				return MallEvent.Length;
			case DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS:
				return SchoolEvent.Length;
			case DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS:
				return StreetEvent.Length;
			case DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS:
				return DocksEvent.Length;
			case DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS:
				return ShotengaiEvent.Length;
			case DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS:
				return WildernessEvent.Length;
			case DreamUnlockables.DreamLevel.BASEMENT_LEVEL_UNLOCKS:
				return BasementEvent.Length;
			case DreamUnlockables.DreamLevel.SEWERS_LEVEL_UNLOCKS:
				return SewersEvent.Length;
			case DreamUnlockables.DreamLevel.INVALID_LEVEL:
				return 0;
		}
		return 0;
	}
}
