using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    /// <summary>
    /// An oni in the mansion and the room it stands in. OniAI is the oni that chases.
    /// </summary>
    public class Oni : MonoBehaviour
    {
        public eRoomType currentRoom;
    }
}
