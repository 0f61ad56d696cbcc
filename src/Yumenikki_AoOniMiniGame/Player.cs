/*
 * Keeps the player's state, current room and keys, and runs the coroutines for climbing a chair to
 * pick up an item and for hiding in a closet and leaving it. These work through the singleton
 * managers: MovementManager locks and unlocks movement and clears onSpecialTile, StageManager and
 * NumberManager handle clearing, game mode and message boxes, OniManager supplies the oni list,
 * and SoundManager plays the closet sound. ClimbToChair runs into CloseMessage and then
 * DownFromChair, and Hide runs into GoOut. Movement is locked at the start of each chain and
 * restored at its end, in GoOut only if the game is not over. In the library, LateUpdate makes the
 * camera follow the player vertically.
 */
using System.Collections;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    public class Player : MonoBehaviour
    {
        public GameObject hide;

        private Vector3 newPos = Vector3.zero;
        private bool gameover = false;
        /// <summary>
        /// Limits one Hide call to starting OniDisappearPlayerHiding on only the first chasing oni
        /// it finds. It is cleared when Hide finishes.
        /// </summary>
        private bool oniDoneChasing;

        public CharacterAnimMove playerAnim;
        public bool isClimbing;

        public eState State { get; set; }
        public eRoomType CurrentRoom { get; set; }
        public bool HasMansionKey { get; set; }
        public bool HasRoomKey { get; set; }

        /// <summary>
        /// Dead deactivates this object, so enabling it again starts from a full reset.
        /// </summary>
        private void OnEnable()
        {
            ResetPlayer();
        }

        public void ResetPlayer()
        {
            State = eState.IDLE;
            CurrentRoom = eRoomType.MAIN_HALL;
            HasMansionKey = false;
            HasRoomKey = false;
            isClimbing = false;
            gameover = false;
            oniDoneChasing = false;
        }

        private void LateUpdate()
        {
            if (CurrentRoom != eRoomType.LIBRARY)
            {
                return;
            }

            newPos.x = Camera.main.transform.position.x;
            // Only the camera's height follows the player, while x and z stay where they are. For
            // example, a player at y 2.0 puts the camera at 1.6, and one at y 0.5 puts it at 1.04.
            newPos.y = Mathf.Clamp(transform.position.y, 1.04f, 1.6f);
            newPos.z = Camera.main.transform.position.z;
            Camera.main.transform.position = newPos;
        }

        public void Dead()
        {
            gameObject.SetActive(false);
            CurrentRoom = eRoomType.MAIN_HALL;
        }

        /// <summary>
        /// With the mansion key the stage is cleared. Without it, the item screen opens with
        /// message 0. Either way the special-tile flag is cleared.
        /// </summary>
        public void CheckEscapable()
        {
            if (HasMansionKey)
            {
                StageManager.instance.StageWillBeCleared();
            }
            else
            {
                StageManager.instance.SetGameMode(eGameMode.ITEMSCREEN);
                NumberManager.instance.SetMessageBox(0);
            }
            MovementManager.instance.onSpecialTile = false;
        }

        public IEnumerator ClimbToChair(Room room, eMoveDir dir)
        {
            Tile chairTile = room.chair.currentTile;
            // The item is looked up as a child of the first sub-tile of the chair tile's first
            // sub-tile. With no Item there, the coroutine ends before any state changes.
            if (!chairTile.tiles[0].tiles[0].GetComponentInChildren<Item>())
            {
                yield break;
            }

            isClimbing = true;

            State = eState.ON_CHAIR;
            // The player snaps onto the chair tile, raised by 0.032, and MovementManager is
            // pointed at that tile.
            transform.position = chairTile.transform.position + new Vector3(0, 0.032f, 0);
            MovementManager.instance.currentTile = chairTile;

            MovementManager.instance.SetMovable(false);
            yield return new WaitForSeconds(0.5f);
            // Waits until the item's PickUp coroutine has finished before waiting for the message
            // box to close.
            yield return StartCoroutine(chairTile.tiles[0].tiles[0].GetComponentInChildren<Item>().PickUp(dir));
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(CloseMessage(room));
            isClimbing = false;
        }

        public IEnumerator CloseMessage(Room room)
        {
            yield return new WaitUntil(() => !NumberManager.instance.IsMessageBoxShowing());

            yield return new WaitForSeconds(0.1f);

            yield return StartCoroutine(DownFromChair(room));
        }

        private IEnumerator DownFromChair(Room room)
        {
            Tile chairTile = room.chair.currentTile;

            // After the message closes, one more key press is needed before the player returns to
            // IDLE and can move again.
            yield return new WaitUntil(() => Input.anyKeyDown);

            State = eState.IDLE;
            MovementManager.instance.SetMovable(true);
            MovementManager.instance.onSpecialTile = false;
        }

        public IEnumerator Hide()
        {
            // Nothing happens until the interaction button is pressed. Then movement is locked for
            // the whole hide sequence.
            yield return new WaitUntil(() => MovementManager.instance.InteractionButton());
            MovementManager.instance.SetMovable(false);

            bool playSound = true;

            // An oni in the same room and closer than 0.4 units finds the player and turns the
            // closet sound into a single shot. Otherwise, the first chasing oni encountered, in
            // the same room but farther away or in another room, is told to disappear.
            for (int i = 0; i < OniManager.instance.wholeOniList.Count; ++i)
            {
                if (OniManager.instance.wholeOniList[i].GetComponent<OniAI>().isSameRoomWithPlayer)
                {
                    if (Vector3.Distance(transform.position, OniManager.instance.wholeOniList[i].transform.position) < 0.4f)
                    {
                        OniManager.instance.wholeOniList[i].GetComponent<OniAI>().bFindout = true;
                        playSound = false;
                    }
                    else
                    {
                        if (OniManager.instance.wholeOniList[i].GetComponent<OniAI>().bChase && !oniDoneChasing)
                        {
                            oniDoneChasing = true;
                            StartCoroutine(OniManager.instance.wholeOniList[i].GetComponent<OniAI>().OniDisappearPlayerHiding());
                        }
                    }
                }
                else
                {
                    if (OniManager.instance.wholeOniList[i].GetComponent<OniAI>().bChase && !oniDoneChasing)
                    {
                        oniDoneChasing = true;
                        StartCoroutine(OniManager.instance.wholeOniList[i].GetComponent<OniAI>().OniDisappearPlayerHiding());
                    }
                }
            }

            // At least two objects tagged "Closet" must exist. The first two found are restarted
            // on their "Open" state.
            GameObject[] closet = GameObject.FindGameObjectsWithTag("Closet");
            closet[0].gameObject.GetComponent<Animator>().Play("Open", -1, 0f);
            closet[1].gameObject.GetComponent<Animator>().Play("Open", -1, 0f);
            yield return new WaitForSeconds(0.3f);

            // If no oni was close, the closet sound loops until GoOut stops it. If one was close,
            // it plays once.
            if(playSound)
                SoundManager.instance.PlayHideInClosetSoundSE(false);
            else
                SoundManager.instance.PlayHideInClosetSoundSE(true);

            hide.gameObject.SetActive(true);
            State = eState.HIDING;

            // The pause comes before GoOut starts waiting for the next interaction press.
            yield return new WaitForSeconds(0.5f);

            yield return StartCoroutine(GoOut());

            oniDoneChasing = false;
        }

        private IEnumerator GoOut()
        {
            yield return new WaitUntil(() => MovementManager.instance.InteractionButton());
            
            //gameover timing problem
            if(false == StageManager.instance.IsGameOver())
            {
                SoundManager.instance.StopHideInClosetSoundSE();

                hide.gameObject.SetActive(false);
                State = eState.IDLE;

                GameObject[] closet = GameObject.FindGameObjectsWithTag("Closet");
                closet[0].gameObject.GetComponent<Animator>().Play("Closed", -1, 0f);
                closet[1].gameObject.GetComponent<Animator>().Play("Closed", -1, 0f);
                yield return new WaitForSeconds(0.2f);

                MovementManager.instance.SetMovable(true);
                MovementManager.instance.onSpecialTile = false;
            }
        }
    }
}
