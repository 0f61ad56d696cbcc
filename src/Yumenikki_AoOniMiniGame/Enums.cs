namespace Yumenikki_AoOniMiniGame
{
    /// <summary>
    /// Step directions. The values index Tile.tiles, which MakeArray fills Up, Down, Left, Right.
    /// </summary>
    public enum eMoveDir
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// What a tile holds. NONE is the plain floor a tile starts with.
    /// </summary>
    public enum eTileType
    {
        NONE,
        OBSTACLE,
        PATH,
        INTERACTION,
        DRAGGABLE,
        CLOSET,
        DOORFRONT,
        DORMHOLERIGHT,
        DORMHOLETOP,
        END,
        PIANO
    }

    /// <summary>
    /// Floor colour of a stage, read as a number from the stage data; indexes the floor sprites.
    /// </summary>
    public enum eTileColor
    {
        PURPLE,
        GREEN,
        ORANGE,
        RED
    }

    /// <summary>
    /// MovementManager lets the player walk only in state NONE, and the player stands in IDLE,
    /// so the two are one value.
    /// </summary>
    public enum eState
    {
        NONE,
        IDLE = NONE,
        ON_CHAIR,
        HIDING
    }

    /// <summary>
    /// The rooms of the mansion, in the order of MovementManager.rooms. The player starts in the
    /// main hall.
    /// </summary>
    public enum eRoomType
    {
        MAIN_HALL,
        LIBRARY,
        MUSIC_ROOM,
        KITCHEN
    }

    /// <summary>
    /// Items 0 to 2 are keys (key icons 0 and 1, message box item + 2); DOLL, LIGHTER and HANKY
    /// must be 3 to 5, as the item icons are indexed with item - 3.
    /// </summary>
    public enum eItemType
    {
        ROOM_KEY,
        MANSION_KEY,
        OTHER_KEY,
        DOLL,
        LIGHTER,
        HANKY
    }

    /// <summary>
    /// The three friends to rescue, in the order of FriendManager.friendPrefabs and the friend
    /// icons.
    /// </summary>
    public enum eFriend
    {
        FRIEND_A,
        FRIEND_B,
        FRIEND_C
    }

    /// <summary>
    /// How fast the oni of a stage walks, read as a number from the stage data.
    /// </summary>
    public enum eOniClass
    {
        SLOW,
        NORMAL,
        FAST
    }

    /// <summary>
    /// Entries of NumberManager.Messages: the door messages, then the items from ITEM on, then the
    /// friend message.
    /// </summary>
    public enum eMessages
    {
        DOOR_LOCKED,
        DOOR_UNLOCKED,
        ITEM,
        FRIEND = 8
    }

    public enum eGameMode
    {
        STARTSCREEN,
        STAGESCREEN,
        NEXTSTAGESCREEN,
        GAMESCREEN,
        ITEMSCREEN,
        PAUSESCREEN,
        QUITSCREEN,
        STAGECLEARSCREEN,
        GAMEOVERSCREEN
    }

    /// <summary>
    /// START to EXIT index the title cursors; INSTRUCTIONVIEW is the open instruction page.
    /// </summary>
    public enum eStartSelection
    {
        START,
        INSTRUCTION,
        EXIT,
        INSTRUCTIONVIEW
    }
}
