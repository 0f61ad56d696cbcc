/*
 * Records which story events of one dream level have happened, storing each event as one bit of a
 * uint mask and keeping a matching list of event names. Init picks the level and its event enum,
 * and rebuilds the name list from any starting mask. After that, AddUnlockedEvent, LockEvent and
 * HasUnlockedEvent accept only values of that enum and keep the mask and the list in step. Static
 * helpers map event values, event names and level names back to their level or enum type, and
 * count or list every event name across the nine event enums.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the unlocked events of a single dream level as a bitmask,
/// along with the names of the events that have been unlocked.
/// </summary>
[Serializable]
public class DreamUnlockables : IEquatable<DreamUnlockables.DreamLevel>
{
    /// <summary>
    /// Each set bit is one value of the level's event enum; the field is serialized, so the mask
    /// survives Unity serialization.
    /// </summary>
    [SerializeField]
    private uint m_bitMask = 0;
    
    [SerializeField]
    private DreamLevel m_level;

    /// <summary>
    /// Neither m_init nor eventsType is serialized, so after Unity restores this object, Init has
    /// to run again before the typed event methods recognise any event.
    /// </summary>
    private bool m_init = false;
    /// <summary>
    /// Starts as int, which no event enum matches, so the typed methods reject every event enum
    /// value until Init assigns the level's enum type.
    /// </summary>
    private Type eventsType = typeof(int);

    /// <summary>
    /// Names of the unlocked events, kept in step with the bits in m_bitMask that match a named
    /// member of the level's event enum.
    /// </summary>
    public List<string> UnlockedEvents;

    /// <summary>
    /// Init and GetLevelFromEvent use this enum to map between levels and the per-level event
    /// enums; INVALID_LEVEL is the result of failed lookups.
    /// </summary>
    public enum DreamLevel
    {
        SCHOOL_LEVEL_UNLOCKS,
        STREET_LEVEL_UNLOCKS,
        MALL_LEVEL_UNLOCKS,
        DOCKS_LEVEL_UNLOCKS,
        SHOTENGAI_LEVEL_UNLOCKS,
        WILDERNESS_LEVEL_UNLOCKS,
        BASEMENT_LEVEL_UNLOCKS,
        HEART_LEVEL_UNLOCKS,
        HEART_LOCKED_UNLOCKS,
        SEWERS_LEVEL_UNLOCKS,
        ROOM_LEVEL_UNLOCKS,
        INVALID_LEVEL = 999
    }

    public enum DreamSubLevel
    {
        ROOM,
        NASU,
        MINIGAME_NASU_SCENE,
        AOONI_MAIN_GAME,
        ROOM_DREAM_VERSION,
        NEXUS,
        STREET_INTRO,
        SCHOOL_ENTRANCE,
        SCHOOL_INSIDE,
        SCHOOL_ROOFTOP,
        SCHOOL_DEEPDREAM,
        SCHOOL_DEEPDREAM_KYUUKYUU,
        SHOTENGAI_MAIN,
        SHOTENGAI_SLAUGHTERHOUSE,
        SHOTENGAI_MONOKO,
        MALL_MAIN,
        MALL_WAREHOUSE,
        MALL_ROOFTOP,
        DOCKS_MAIN,
        DOCKS_LIGHTHOUSE,
        DOCKS_PINKSEA,
        DOCKS_MANSION,
        DOCKS_PONIKO_ROOM,
        DOCKS_IGLOO_INSIDE,
        FIELDS_MAIN,
        FIELDS_SKY_GARDEN,
        HEART_MAIN,
        HEART_ROOFTOP,
        ROOM_FINAL_SCENE,
        SEWERS_MAIN,
        SEWERS_BLOCKWORLD,
        SEWERS_SNOW_VALLEY,
        SEWERS_IGLOO_INSIDE,
        FIELDS_STAIRS,
        FIELDS_ENDLESS,
        DOCKS_UBOA,
        INVALID_LEVEL = 999
    }

    /// <summary>
    /// Every event value is a single bit (0x1 &lt;&lt; n), so values combine with | and &amp; and
    /// one uint mask holds at most 32 events per level.
    /// </summary>
    public enum BasementEvent : uint
    {
        BASEMENT_EVENT1 = 0x1 << 0
    }
    public enum DocksEvent : uint
    {
        DOCKS_START_LEVEL       = 0x1 << 0,
        DOCKS_FEED_STROBER_FISH = 0x1 << 1,
        DOCKS_START_LIGHTHOUSE  = 0x1 << 2,
        DOCKS_REACH_FOREST      = 0x1 << 3,
        DOCKS_ENTER_IGLOO       = 0x1 << 4,
        DOCKS_START_PINK_SEA    = 0x1 << 5,
        DOCKS_ENTER_PONIKO_ROOM = 0x1 << 6,
        DOCKS_FINISH_LEVEL      = 0x1 << 7,
        DOCKS_GET_JELLYFISH     = 0x1 << 8,
        DOCKS_PULL_WOODPLANK    = 0x1 << 9,
        DOCKS_HAMSA_DOOR        = 0x1 << 10,
        DOCKS_YUKI_ONNA         = 0x1 << 11,
        DOCKS_OBTAIN_HAMSA      = 0x1 << 12,
        DOCKS_FIRST_BOX         = 0x1 << 13,
        DOCKS_SECOND_BOX        = 0x1 << 14,
        DOCKS_THIRD_BOX         = 0x1 << 15
    }
    public enum MallEvent : uint
    {
        MALL_ENCOUNTER_TOKUTO       = 0x1 << 0,
        MALL_ENTER_FLUTE_ROOM       = 0x1 << 1,
        MALL_GET_FLUTE              = 0x1 << 2,
        MALL_SOLVE_FLUTE_PUZZLE     = 0x1 << 3,
        MALL_COMPLETE_FIRST_PART    = 0x1 << 4,
        MALL_COMPLETE_WAREHOUSE     = 0x1 << 5,
        MALL_GET_JELLYFISH          = 0x1 << 6,
        MALL_PULLED_WAREHOUSE_LEVER = 0x1 << 7,
        MALL_OPEN_ROOFTOP           = 0x1 << 8,
        /// <summary>
        /// Bits 9 to 11 have no member in this enum, so a set bit there never gets a name.
        /// </summary>
        MALL_MANNEQUIN_CUTSCENE     = 0x1 << 12
    }
    public enum RoomEvent : uint
    {
        ROOM_EVENT1 = 0x1 << 0
    }

    public enum SchoolEvent : uint
    {
        SCHOOL_START_SCHOOL                         = 0x1 << 0,
        SCHOOL_MONOE_RAIN                           = 0x1 << 1,
        SCHOOL_COMPLETE_PICTURE                     = 0x1 << 2,
        SCHOOL_MONOE_PICTURE                        = 0x1 << 3,
        SCHOOL_REACH_ROOFTOP                        = 0x1 << 4,
        SCHOOL_BREAK_WINDOW                         = 0x1 << 5,
        SCHOOL_GET_LANTERN                      = 0x1 << 6,
        SCHOOL_FIND_SHADOWS                     = 0x1 << 7,
        SCHOOL_OPEN_ZIPPER                      = 0x1 << 8,
        SCHOOL_FINISH_SCHOOL                        = 0x1 << 9,
        SCHOOL_GET_JELLYFISH                        = 0x1 << 10,
        SCHOOL_TABLES_WALL_DESTROYED                = 0x1 << 12,
        SCHOOL_BOX_IN_THE_HOLE                      = 0x1 << 13,
        SCHOOL_LEVER_NEXT_TO_HOLE                   = 0x1 << 14,
        SCHOOL_LEVER_SECOND_FLOOR                   = 0x1 << 15,
        SCHOOL_MONOE_BEHIND_TABLES_WALL_CUTSCENE    = 0x1 << 16,
        SCHOOL_LEVER_THIRD_FLOOR                    = 0x1 << 17,
        SCHOOL_OPEN_THIRD_FLOOR_TOILET              = 0x1 << 18,
        SCHOOL_INSTALLED_VALVE                      = 0x1 << 19,
        SCHOOL_CLASSROOMS_TOILET_LEVER_PULLED       = 0x1 << 20,
        SCHOOL_FACE_EVENT                           = 0x1 << 21,
    }
    public enum SewersEvent : uint
    {
        SEWERS_BLOCKWORLD_MAFURAKO_1    = 0x1 << 0,
        SEWERS_BLOCKWORLD_MAFURAKO_2    = 0x1 << 1,
        SEWERS_BLOCKWORLD_MAFURAKO_3    = 0x1 << 2,
        SEWERS_BLOCKWORLD_MAFURAKO_4    = 0x1 << 3,
        SEWERS_BLOCKWORLD_MAFURAKO_5    = 0x1 << 4,
        SEWERS_BLOCKWORLD_MAFURAKO_6    = 0x1 << 5,
        SEWERS_MAIN_CAT                 = 0x1 << 6,
        SEWERS_GET_JELLYFISH            = 0x1 << 7,
        SEWERS_ENTER_JELLYFISH_AREA     = 0x1 << 8,
        SEWERS_START_SEWERS             = 0x1 << 9,
        SEWERS_START_BLOCKWORLD         = 0x1 << 10,
        SEWERS_GET_MAFURA               = 0x1 << 11,
        SEWERS_START_SNOWVALLEY         = 0x1 << 12
    }
    public enum ShotengaiEvent : uint
    {
        SHOTENGAI_ESCAPE_FROM_SHADOWS   = 0x1 << 0,
        SHOTENGAI_SHADOWS_CUTSCENE      = 0x1 << 1,
        SHOTENGAI_HANDS_CUTSCENE        = 0x1 << 2,
        SHOTENGAI_FIRST_CUTSCENE        = 0x1 << 3,
        SHOTENGAI_ENTER_SLAUGHTERHOUSE  = 0x1 << 4,
        SHOTENGAI_GET_KNIFE             = 0x1 << 5,
        SHOTENGAI_EXIT_SLAUGHTERHOUSE   = 0x1 << 6,
        SHOTENGAI_FINISH_DREAM          = 0x1 << 7,
        SHOTENGAI_GET_JELLYFISH         = 0x1 << 8,
        SHOTENGAI_FEED_HENKEISHITA      = 0x1 << 9,
        SHOTENGAI_DOOR_OBSTACLE_KNIFED  = 0x1 << 10,
        SHOTENGAI_MONOKO_SCENE          = 0x1 << 11
    }
    public enum StreetEvent : uint
    {
        STREET_FINISH_LEVEL     = 0x1 << 0,
        STREET_SECRET_TRIGGER   = 0x1 << 1
    }
    public enum WildernessEvent : uint
    {
        WILDERNESS_TRAIN_GET_KALIMBA        = 0x1 << 0,
        WILDERNESS_VILLAGE_TRAP_CRITTER     = 0x1 << 1,
        WILDERNESS_VILLAGE_GIVE_KALIMBA     = 0x1 << 2,
        WILDERNESS_MURAL_FOREST_COMPLETE_WRAPI_SONG = 0x1 << 3,
        WILDERNESS_PYRAMID_KILL_BATSU       = 0x1 << 4,
        WILDERNESS_PYRAMID_TOTEM_PUZZLE     = 0x1 << 5,
        WILDERNESS_SKY_GARDEN_ARRIVE        = 0x1 << 6,
        WILDERNESS_VILLAGE_RECIVE_STONE_PIRORI = 0x1 << 7,
        WILDERNESS_PYRAMID_GET_IN_TRAIN     = 0x1 << 8,
        WILDERNESS_PYRAMID_PICNIC_ARRIVE    = 0x1 << 9,
        WILDERNESS_FINISH_LEVEL             = 0x1 << 10,
        WILDERNESS_GET_JELLYFISH            = 0x1 << 11,
        WILDERNESS_GET_BATSU_EYE            = 0x1 << 12,
        WILDERNESS_GET_UMBRELLA             = 0x1 << 13,
        WILDERNESS_REVEALED_PATH            = 0x1 << 14,
    }

    /// <summary>
    /// Leaves the object uninitialized; Init must be called before the typed event methods are
    /// used.
    /// </summary>
    public DreamUnlockables() { }
    
    public DreamUnlockables(DreamLevel level, uint initialBitMask = 0)
    {
        Init(level, initialBitMask);
    }

    public uint BitMask
    {
        get { return m_bitMask; }
    }

    public DreamLevel Level
    {
        get { return m_level; }
    }

    public bool IsInitialized
    {
        get { return m_init; }
    }

    /// <summary>
    /// Initializes the object, pin pointing the level and keeping track of the unlocked events
    /// based on that level's enum "*Event". It also initializes the <see cref="UnlockedEvents"/> list
    /// with whatever unlockables this level contain.
    /// </summary>
    /// <param name="level">Which level unlockable enum this class will be based on</param>
    /// <param name="initialBitMask">Raw bitmask representing the unlocked events</param>
    public void Init(DreamLevel level, uint initialBitMask = 0)
    {
        // INVALID_LEVEL is rejected before any state changes, so a previously set level, mask and
        // list stay as they were.
        if (level == DreamLevel.INVALID_LEVEL)
        {
            Debug.LogError("Tried to initialize a DreamUnlockables with an invalid level");
            return;
        }

        m_level = level;
        m_bitMask = initialBitMask;
        m_init = true;
        // An existing list is cleared rather than replaced, so any other holder of the
        // UnlockedEvents reference sees the rebuilt contents.
        if (UnlockedEvents == null)
        {
            UnlockedEvents = new List<string>();
        }
        else
        {
            UnlockedEvents.Clear();
        }


        // Selects the enum type that the typed methods compare against; a level without a case
        // here logs an error and returns before the name list is rebuilt.
        switch (level)
        {
            case DreamLevel.SCHOOL_LEVEL_UNLOCKS:
                eventsType = typeof(SchoolEvent);
                break;
            case DreamLevel.MALL_LEVEL_UNLOCKS:
                eventsType = typeof(MallEvent);
                break;
            case DreamLevel.STREET_LEVEL_UNLOCKS:
                eventsType = typeof(StreetEvent);
                break;
            case DreamLevel.DOCKS_LEVEL_UNLOCKS:
                eventsType = typeof(DocksEvent);
                break;
            case DreamLevel.SHOTENGAI_LEVEL_UNLOCKS:
                eventsType = typeof(ShotengaiEvent);
                break;
            case DreamLevel.WILDERNESS_LEVEL_UNLOCKS:
                eventsType = typeof(WildernessEvent);
                break;
            case DreamLevel.BASEMENT_LEVEL_UNLOCKS:
                eventsType = typeof(BasementEvent);
                break;
            case DreamLevel.ROOM_LEVEL_UNLOCKS:
                eventsType = typeof(RoomEvent);
                break;
            case DreamLevel.SEWERS_LEVEL_UNLOCKS:
                eventsType = typeof(SewersEvent);
                break;
            case DreamLevel.INVALID_LEVEL:
            default:
                Debug.LogError("Tried to initialize a DreamUnlockables with an invalid level");
                return;
        }

        // Make sure to save the newly unlocked events for initially passed bitmasks
        if (initialBitMask != 0)
        {
            // Each named member whose bit is in the starting mask adds its name. For example,
            // MALL_LEVEL_UNLOCKS with mask 0x1004 adds MALL_GET_FLUTE (0x4) and
            // MALL_MANNEQUIN_CUTSCENE (0x1000); set bits with no member stay in the mask without a
            // name.
            foreach (object unlocked in Enum.GetValues(eventsType))
            {
                if ((Convert.ToUInt32(unlocked) & BitMask) != 0)
                {
                    UnlockedEvents.Add(unlocked.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Resets the information in the bitmask and the list of unlocked events for this level
    /// </summary>
    public void Reset()
    {
        // An uninitialized object is left untouched; otherwise the level and event type are kept
        // and only the mask and names are cleared.
        if (!m_init)
        {
            return;
        }

        m_bitMask = 0;
        UnlockedEvents.Clear();
    }

    /// <summary>
    /// Adds an unlockable event to this level's bitmask
    /// </summary>
    /// <typeparam name="T">Type of the event enum, it must be the same as the level's type</typeparam>
    /// <param name="eventToAdd">The event enum this level must set as unlocked.</param>
    public bool AddUnlockedEvent<T>(T eventToAdd)
    {
        // Requires an exact runtime type match, so a value of another level's enum logs an error
        // and returns false without touching the mask.
        if (eventsType == eventToAdd.GetType())
        {
            // The name is added only when its bit is not already set, so repeated adds leave a
            // single name; adding 0x4 to mask 0x5 changes neither the mask nor the list.
            if (!HasUnlockedEvent(eventToAdd))
            {
                UnlockedEvents.Add(eventToAdd.ToString());
            }

            // Convert.ChangeType gives the enum's underlying uint, which is OR-ed into the mask;
            // mask 0x1 plus DOCKS_START_LIGHTHOUSE (0x4) gives 0x5.
            m_bitMask |= (uint)Convert.ChangeType(eventToAdd, typeof(uint));
            return true;
        }

        Debug.LogError("Error. Tried to pass an event type " + eventToAdd.GetType() + 
                       " to AddUnlockedEvent different than the current level's type " + eventsType + ".");
        return false;
    }

    /// <summary>
    /// Removes an event from this level's bitmask and list of unlocked events.
    /// </summary>
    /// <typeparam name="T"> Type of the event enum, it must be the same as the level's type </typeparam>
    /// <param name="eventToAdd"> The event that will be locked for that level </param>
    public bool LockEvent<T>(T eventToAdd)
    {
        if (eventsType == eventToAdd.GetType())
        {
            // The name is removed only if its bit was set, so locking an event that is already
            // locked changes nothing.
            if (HasUnlockedEvent(eventToAdd))
            {
                UnlockedEvents.Remove(eventToAdd.ToString());
            }
            // Clears only this event's bit; locking 0x2 in mask 0x6 leaves 0x4.
            m_bitMask &= ~(uint)Convert.ChangeType(eventToAdd, typeof(uint));
            return true;
        }

        Debug.LogError("Error. Tried to pass an event type " + eventToAdd.GetType() +
                       " to LockEvent different than the current level's type " + eventsType + ".");
        return false;
    }

    /// <summary>
    /// Checks if an event has been previously unlocked for this level
    /// </summary>
    /// <typeparam name="T">Type of the event enum, it must be the same as the level's type</typeparam>
    /// <param name="eventToCheck">The event this level must check if it is unlocked.</param>
    public bool HasUnlockedEvent<T>(T eventToCheck)
    {
        if (eventsType == eventToCheck.GetType())
        {
            uint checker = (uint)Convert.ChangeType(eventToCheck, typeof(uint));
            // Any overlap counts as unlocked; for 0x4 against mask 0x6, 0x6 & 0x4 = 0x4 is
            // nonzero, so the result is true.
            return (m_bitMask & checker) != 0;
        }
        
        // A wrong type also returns false, so callers can tell a mismatched type from a locked
        // event only through the logged error.
        Debug.LogError("Error. Tried to pass an event type " + eventToCheck.GetType() +
            " to HasUnlockedEvent different than the current level's type " + eventsType + ".");
        return false;
    }

    /// <summary>
    /// Equality check against the level enum
    /// </summary>
    public bool Equals(DreamLevel level)
    {
        // Compares only the level and ignores the mask and names, so every object for that level
        // matches, whatever its progress.
        return Level == level;
    }
    
    /// <summary>
    /// Returns what level an event type (passed as generic) is a part of, in the DreamLevel Enum
    /// Returns INVALID_LEVEL if nothing is found
    /// </summary>
    /// <typeparam name="T">Whatever the current event Enum type is</typeparam>
    /// <param name="eventEnum">Variable containing the enum value</param>
    public static DreamLevel GetLevelFromEvent<T>(T eventEnum)
    {
        // Only a boxed or reference-typed argument can be null here; plain enum values never take
        // this branch.
        if (eventEnum == null)
        {
            return DreamLevel.INVALID_LEVEL;
        }
        
        // Only the runtime type decides the level, not the value; for example, any MallEvent gives
        // MALL_LEVEL_UNLOCKS.
        if (eventEnum.GetType() == typeof(SchoolEvent))
        {
            return DreamLevel.SCHOOL_LEVEL_UNLOCKS;
        }

        if (eventEnum.GetType() == typeof(MallEvent))
        {
            return DreamLevel.MALL_LEVEL_UNLOCKS;
        }


        if (eventEnum.GetType() == typeof(StreetEvent))
        {
            return DreamLevel.STREET_LEVEL_UNLOCKS;
        }

        if (eventEnum.GetType() == typeof(DocksEvent))
        {
            return DreamLevel.DOCKS_LEVEL_UNLOCKS;
        }

        if (eventEnum.GetType() == typeof(WildernessEvent))
        {
            return DreamLevel.WILDERNESS_LEVEL_UNLOCKS;
        }

        if (eventEnum.GetType() == typeof(BasementEvent))
        {
            return DreamLevel.BASEMENT_LEVEL_UNLOCKS;
        }

        if (eventEnum.GetType() == typeof(ShotengaiEvent))
        {
            return DreamLevel.SHOTENGAI_LEVEL_UNLOCKS;
        }

        if (eventEnum.GetType() == typeof(RoomEvent))
        {
            return DreamLevel.ROOM_LEVEL_UNLOCKS;
        }

        if (eventEnum.GetType() == typeof(SewersEvent))
        {
            return DreamLevel.SEWERS_LEVEL_UNLOCKS;
        }

        // Any other type ends here, including DreamLevel itself or a plain number.
        return DreamLevel.INVALID_LEVEL;
    }

    /// <summary>
    /// Sums the member names of the nine event enums, which is the same count as the list that
    /// GetNameListOfAllUnlockables returns. With the members above, that is 21+2+10+16+1+15+12+1+13
    /// = 91.
    /// </summary>
    public static int GetTotalUnlockables()
    {
        int unlockableCount = Enum.GetNames(typeof(SchoolEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(StreetEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(MallEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(DocksEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(BasementEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(WildernessEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(ShotengaiEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(RoomEvent)).Length;

        unlockableCount += Enum.GetNames(typeof(SewersEvent)).Length;

        return unlockableCount;
    }

    /// <summary>
    /// Concatenates the names of every event enum, starting with school and ending with sewers;
    /// each name carries its level prefix, so no entry repeats.
    /// </summary>
    public static List<string> GetNameListOfAllUnlockables()
    {
        List<string> allUnlockables = new List<string>();

        allUnlockables.AddRange(Enum.GetNames(typeof(SchoolEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(StreetEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(MallEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(DocksEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(ShotengaiEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(WildernessEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(BasementEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(RoomEvent)));

        allUnlockables.AddRange(Enum.GetNames(typeof(SewersEvent)));

        return allUnlockables;
    }

    /// <summary>
    /// Includes INVALID_LEVEL, because Enum.GetNames returns every member name.
    /// </summary>
    public static string[] GetNameListOfAllLevels()
    {
        return Enum.GetNames(typeof(DreamLevel));
    }

    /// <summary>
    /// Returns the event enum type that defines the given event name
    /// </summary>
    /// <param name="eventName">Name of the event</param>
    public static System.Type GetEventTypeFromString(string eventName)
    {
        // The enums are tried in a fixed order and the first one that defines the name wins.
        // Because Enum.Parse also accepts numbers, a string such as "1" matches SchoolEvent first.
        if (IsDefined<SchoolEvent>(eventName))
        {
            return typeof(SchoolEvent);
        }
        if (IsDefined<MallEvent>(eventName))
        {
            return typeof(MallEvent);
        }
        if (IsDefined<StreetEvent>(eventName))
        {
            return typeof(StreetEvent);
        }
        if (IsDefined<DocksEvent>(eventName))
        {
            return typeof(DocksEvent);
        }
        if (IsDefined<ShotengaiEvent>(eventName))
        {
            return typeof(ShotengaiEvent);
        }
        if (IsDefined<WildernessEvent>(eventName))
        {
            return typeof(WildernessEvent);
        }
        if (IsDefined<BasementEvent>(eventName))
        {
            return typeof(BasementEvent);
        }
        if (IsDefined<RoomEvent>(eventName))
        {
            return typeof(RoomEvent);
        }
        if (IsDefined<SewersEvent>(eventName))
        {
            return typeof(SewersEvent);
        }

        Debug.LogError("Event " + eventName + " is not defined in any of the DreamUnlockables event types.");

        // typeof(int) is the not-found result, the same type eventsType holds before Init.
        return typeof(int);
    }

    /// <summary>
    /// Returns the DreamLevel's enum value given the level's name.
    /// </summary>
    /// <param name="levelName">Name of the level</param>
    public static DreamLevel GetLevelFromString(string levelName)
    {
        // Enum.Parse is reached only after IsDefined succeeds; matching is case-sensitive, so a
        // lowercase level name returns INVALID_LEVEL.
        if (IsDefined<DreamLevel>(levelName))
        {
            return (DreamLevel)Enum.Parse(typeof(DreamLevel), levelName);
        }

        return DreamLevel.INVALID_LEVEL;
    }
    
    // Helper function to check if the enum exists
    private static bool IsDefined<T>(string eventName)
    {
        T @enum;
        try
        {
            // Enum.Parse throws ArgumentException on unknown or empty names, and its subclass
            // ArgumentNullException on null; the catch turns both into false.
            @enum = (T)Enum.Parse(typeof(T), eventName);
        }
        catch (ArgumentException)
        {
            return false;
        }

        // Enum.Parse also accepts numeric strings and comma-joined names, so the result counts
        // only if it equals a declared member. For example, "5" as MallEvent is bits 0 and 2
        // combined, which is not a member, so the result is false.
        if (Enum.IsDefined(typeof(T), @enum))
        {
            return true;
        }


        return false;
    }
}
