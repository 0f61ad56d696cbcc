/*
 * Declares the tile, room and state kinds as enums, each numbered from zero in the order written.
 */
namespace Yumenikki_TheRoom
{
    public enum eTileType
    {
        /// <summary>
        /// NONE is zero, so an unset eTileType field reads as NONE.
        /// </summary>
        NONE,
        FLOOR,
        PATH,
        INTERACTION,
        BED,
        CHAIR,
        DOOR,
        TV
    }

    /// <summary>
    /// The player starts on the balcony.
    /// </summary>
    public enum eRoomType
    {
        BALCONY,
        LINEAR
    }

    public enum eState
    {
        IDLE,
        ON_CHAIR,
        ON_BED,
        SITTING_ON_CHAIR
    }
}
