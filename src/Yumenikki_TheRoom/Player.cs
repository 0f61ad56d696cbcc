/*
 * Holds the player's state and current room. While the room is the balcony, it drags the main
 * camera after the player horizontally within fixed limits and at a fixed height.
 */
using Yumenikki_AoOniMiniGame;
using UnityEngine;

namespace Yumenikki_TheRoom
{
    public class Player : MonoBehaviour
    {
        public GameObject hide;
        public CharacterAnimMove playerAnim;
        public CharacterAnimMove chairplayerAnim;
        public CharacterAnimMove fakeplayerAnim;
        public eState State { get; set; }
        public eRoomType CurrentRoom { get; set; }
        
        private Vector3 newPos = Vector3.zero;

        private void Start()
        {
            ResetPlayer();
        }

        public void ResetPlayer()
        {
            State = eState.IDLE;
            CurrentRoom = eRoomType.BALCONY;
        }

        private void LateUpdate()
        {
            if (CurrentRoom != eRoomType.BALCONY)
            {
                return;
            }
            // This runs in LateUpdate, after the Update calls have moved the player. A player at x
            // 3 puts the camera at x 1.6, and one at x -5 puts it at -2.16. z keeps the camera's
            // own depth.
            newPos.x = Mathf.Clamp(transform.position.x, -2.16f, 1.6f);
            newPos.y = -2.16f;
            newPos.z = Camera.main.transform.position.z;
            Camera.main.transform.position = newPos;
        }
    }
}
