/*
 * Moves the player tile by tile from stick or D-pad input and runs the actions on special tiles:
 * interactions, chair dragging, hiding, locked doors and room changes. Update turns input into a
 * facing direction. When the current tile allows a step, it starts MovePlayer, which retargets
 * currentTile at once and then slides the player to it. While the player stands still on a special
 * tile, ChangeDirOnly starts WaitForSpecial. That routine either begins a room change through
 * CheckRoomIsLocked and SetNextMap, or waits for the interaction button and hands off to the
 * pickup, chair or closet handlers. bMove gates all input, and onSpecialTile keeps one special
 * routine at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using eControllerType = InputManager.ControllerTypes;

namespace Yumenikki_AoOniMiniGame
{
    public class MovementManager : MonoBehaviour
    {
        //싱글톤 초기화
        public static MovementManager instance = null;

        public GameObject player;//플레이어
        Player playerScript;
        public Room[] rooms;
        public Tile startTile;
        //현재타일을 자주 바꿔줘야하기 때문에 변수를 만들어둔다
        public Tile currentTile;
        public Tile lastPassedPath;
        Tile formerTile;
        public Image fade;
        eMoveDir moveDir; //이동할 방향을 미리 정의해줌

        /// <summary>
        /// Set only through PlayerCanMove. It starts false, so Update does nothing until
        /// ReadyToPlay enables it.
        /// </summary>
        bool bMove; //플레이어가 이동할 수 있는 상황이냐 아니냐
        /// <summary>
        /// Each direction branch calls ChangeDirOnly before recomputing this, so ChangeDirOnly sees
        /// the previous frame's value. While a held step is under way it is true, and no special
        /// routine starts.
        /// </summary>
        bool isAllowedToMove; //플레이어가 특정 조건을 만족해서 이동이 가능하다고 판정해줌 
        /// <summary>
        /// True while a special-tile routine is pending or running, which stops ChangeDirOnly from
        /// starting another one. MovePlayer clears it at the end of each step.
        /// </summary>
        public bool onSpecialTile;
        public bool isMoving; //MovePlayer() 코루틴 실행 여부 판단
        public float speed;

        bool gamePaused;
        /// <summary>
        /// Holds the latest WaitForSpecial. MovePlayer stops it, so a pending interaction wait does
        /// not outlive the tile it was started on.
        /// </summary>
        Coroutine specialRoutine;

        string MenuXAxis = "MainMenuXAxis";
        string MenuYAxis = "MainMenuYAxis";


        // Unity methods

        /// <summary>
        /// 싱글톤  초기화
        /// </summary> 
        void Awake()
        {
            // Only one instance allowed
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            instance = this;
        }

        void OnDestroy()
        {
            // ReadyToPlay is static, so unsubscribing keeps it from calling into this destroyed
            // instance.
            StageManager.ReadyToPlay -= ReadyToPlay;
        }

        // Use this for initialization
        void Start()
        {
            StageManager.ReadyToPlay += ReadyToPlay;
        }

        private void ReadyToPlay()
        {
            player.transform.position = startTile.transform.position;
            playerScript = player.GetComponent<Player>();
            currentTile = startTile;
            formerTile = currentTile;
            PlayerCanMove(true);
            isMoving = false;
            fade.transform.DOLocalMoveY(540f, 0f);
            isMoving = false;
            onSpecialTile = false;
        }

        // Update is called once per frame
        void Update()
        {
            //이동할 수 있지 않으면 리턴
            if (!bMove || playerScript.State != eState.NONE)
            {
                // playerScript is only assigned in ReadyToPlay. Before that, bMove is still false,
                // so the condition above stops before reading State, and this check avoids a null
                // access.
                if (playerScript != null)
                {
                    isAllowedToMove = false;
                    playerScript.playerAnim.StopMoving();
                }
                return;
            }
            //방향 전환 (바꿨으면 isAllowed 판단 -> movePlayer 실행)
            //키를 누르는 방향에 따라 방향 전환
            if (InputManager.CurrentControllerType == eControllerType.PS4)
            {
                MenuXAxis = "MainMenuXAxisPS4";
                MenuYAxis = "MainMenuYAxisPS4";
            }
            else
            {
                MenuXAxis = "MainMenuXAxis";
                MenuYAxis = "MainMenuYAxis";
            }

            // 우
            if (Input.GetAxisRaw(MenuXAxis) > 0 && System.Math.Abs(Input.GetAxisRaw(MenuXAxis)) > System.Math.Abs(Input.GetAxisRaw(MenuYAxis)))
            {
                // The stick is read before the D-pad, and the D-pad only when no stick branch
                // matched. Horizontal needs a strictly larger magnitude while vertical wins ties,
                // so a diagonal of 0.5 and 0.5 turns the player up.
                moveDir = eMoveDir.RIGHT;
                // Runs before isAllowedToMove is recomputed; standing still on a special tile
                // starts WaitForSpecial here.
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveRight();
                playerScript.playerAnim.LookDirection(moveDir);
            }
            // 좌
            else if (Input.GetAxisRaw(MenuXAxis) < 0 && System.Math.Abs(Input.GetAxisRaw(MenuXAxis)) > System.Math.Abs(Input.GetAxisRaw(MenuYAxis)))
            {
                moveDir = eMoveDir.LEFT;
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveLeft();
                playerScript.playerAnim.LookDirection(moveDir);
                // CheckDoorFront runs after the step check and can veto it. Left looks for
                // DORMHOLERIGHT, up for DOORFRONT and down for DORMHOLETOP, while right checks no
                // door.
                CheckDoorFront(eTileType.DORMHOLERIGHT);

            }
            // 상
            else if (Input.GetAxisRaw(MenuYAxis) > 0 && System.Math.Abs(Input.GetAxisRaw(MenuYAxis)) >= System.Math.Abs(Input.GetAxisRaw(MenuXAxis)))
            {
                moveDir = eMoveDir.UP;
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveUp();
                playerScript.playerAnim.LookDirection(moveDir);
                CheckDoorFront(eTileType.DOORFRONT);
            }
            // 하
            else if (Input.GetAxisRaw(MenuYAxis) < 0 && System.Math.Abs(Input.GetAxisRaw(MenuYAxis)) >= System.Math.Abs(Input.GetAxisRaw(MenuXAxis)))
            {
                moveDir = eMoveDir.DOWN;
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveDown();
                playerScript.playerAnim.LookDirection(moveDir);
                CheckDoorFront(eTileType.DORMHOLETOP);
            }
            //D패드
            // 우
            else if (InputManager.DPadX > 0 && System.Math.Abs(InputManager.DPadX) > System.Math.Abs(InputManager.DPadY))
            {
                moveDir = eMoveDir.RIGHT;
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveRight();
                playerScript.playerAnim.LookDirection(moveDir);
            }
            // 좌
            else if (InputManager.DPadX < 0 && System.Math.Abs(InputManager.DPadX) > System.Math.Abs(InputManager.DPadY))
            {
                moveDir = eMoveDir.LEFT;
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveLeft();
                playerScript.playerAnim.LookDirection(moveDir);
                CheckDoorFront(eTileType.DORMHOLERIGHT);
            }
            // 상
            else if (InputManager.DPadY > 0 && System.Math.Abs(InputManager.DPadY) >= System.Math.Abs(InputManager.DPadX))
            {
                moveDir = eMoveDir.UP;
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveUp();
                playerScript.playerAnim.LookDirection(moveDir);
                CheckDoorFront(eTileType.DOORFRONT);
            }
            // 하
            else if (InputManager.DPadY < 0 && System.Math.Abs(InputManager.DPadY) >= System.Math.Abs(InputManager.DPadX))
            {
                moveDir = eMoveDir.DOWN;
                ChangeDirOnly();
                isAllowedToMove = currentTile.EnableMoveDown();
                playerScript.playerAnim.LookDirection(moveDir);
                CheckDoorFront(eTileType.DORMHOLETOP);
            }
            else
            {
                isAllowedToMove = false;
                playerScript.playerAnim.StopMoving();
            }
            //이동함
            if (isAllowedToMove)
            {
                // Update starts this every frame while a step is allowed, and the isMoving guard
                // in MovePlayer drops the extra copies.
                StartCoroutine(MovePlayer());
            }
            else
            {
                isAllowedToMove = false;
                playerScript.playerAnim.StopMoving();
            }
        }


        //isAllowedToMove가 true인 경우 실행됨
        IEnumerator MovePlayer()
        {
            //pc용
            if (isMoving)
            {
                yield break;
            }
            //중복 방지
            PlayerAnimation();
            isMoving = true;
            // A pending WaitForSpecial is stopped before currentTile changes, so a wait begun on
            // the old tile cannot act on the new one.
            if (specialRoutine != null)
            {
                StopCoroutine(specialRoutine);
            }
            // currentTile moves to the neighbour in moveDir before the slide starts, so during the
            // walk Update tests steps from the destination tile.
            currentTile = currentTile.tiles[(int)moveDir];

            // The exact comparison ends the loop because MoveTowards lands on the target once it
            // is within one frame's travel of speed times deltaTime.
            while (player.transform.position != currentTile.transform.position)
            {
                // A climb in progress ends the step early. isMoving is cleared, but onSpecialTile
                // and isAllowedToMove are left as they are.
                if(playerScript.isClimbing == true)
                {
                    isMoving = false;
                    yield break;
                }
                player.transform.position = Vector2.MoveTowards(player.transform.position, currentTile.transform.position,
                                                                    Time.deltaTime * speed);
                yield return new WaitForEndOfFrame();
            }

            isAllowedToMove = false;
            isMoving = false;
            // Clearing onSpecialTile lets the next ChangeDirOnly start WaitForSpecial for the tile
            // just reached.
            onSpecialTile = false;
            // Stops the last WaitForSpecial started by ChangeDirOnly.
            if (specialRoutine != null)
            {
                StopCoroutine(specialRoutine);
            }
        }

        //inputdir 위인 경우
        void CheckDoorFront(eTileType type)
        {
            // Blocks only on the given door tile type, when the room behind it is locked and the
            // player has no room key. The locked message then runs and the step is cancelled.
            if (currentTile.type.Equals(type) && currentTile.NextMapStartTile.GetComponentInParent<Room>().bLocked && playerScript.HasRoomKey == false)
            {
                StartCoroutine(DoorFrontIE());
                isAllowedToMove = false;
            }
        }

        //특수타일 위인 경우 너무 길면 커룬틴으로 
        IEnumerator DoorFrontIE()
        {
            // Freezes movement and shows message 0 with the locked sound until the interaction
            // button is pressed, then lets the player move again.
            PlayerCanMove(false);
            StageManager.instance.SetGameMode(eGameMode.ITEMSCREEN);

            if (playerScript.HasRoomKey == false)
            {
                SoundManager.instance.PlayDoorLockedSE();
                NumberManager.instance.SetMessageBox(0);
                yield return new WaitUntil(() => { return InteractionButton(); });
                NumberManager.instance.CloseMessageBox();
                PlayerCanMove(true);
            }
        }

        IEnumerator WaitForSpecial()
        {
            // StartCoroutine runs CheckRoomIsLocked up to its first yield right away, while
            // onSpecialTile is still false, so its opening guard lets it through. Setting the flag
            // afterwards keeps ChangeDirOnly from starting a second room change.
            if (currentTile.type.Equals(eTileType.PATH))
            {
                StartCoroutine(CheckRoomIsLocked(currentTile));
                onSpecialTile = true;
                yield break;
            }
            if (onSpecialTile)
            {
                yield break;
            }

            onSpecialTile = true;

            // On an END tile the escape check runs once. onSpecialTile stays true until the player
            // steps away, so it is not repeated every frame.
            if (currentTile.type.Equals(eTileType.END))
            {
                playerScript.CheckEscapable();
                //플레이어에게 엔드타일 위라고 알려줌 
                yield break;
            }
            yield return new WaitUntil(() => { return InteractionButton(); });

            // The handler depends on GetDirectionType, so a tile with a subType acts as that
            // subType only while the player faces the room's chair.
            switch (GetDirectionType())
            {
                case eTileType.INTERACTION:
                    formerTile = currentTile;
                    CheckInteractionEnable();
                    break;
                case eTileType.DRAGGABLE:
                    formerTile = currentTile;
                    CheckDraggable();
                    break;
                case eTileType.CLOSET:
                    formerTile = currentTile;
                    CheckHiding();
                    break;
            }
        }

        /// <summary>
        /// 방향만 바꿔줌
        /// </summary>
        void ChangeDirOnly()
        {
            if (!isAllowedToMove)
            {
                if(!currentTile.type.Equals(eTileType.NONE) || !currentTile.subType.Equals(eTileType.NONE))
                {
                    if (!onSpecialTile)
                    {
                        specialRoutine = StartCoroutine(WaitForSpecial());
                    }
                }                
            }
        }


        /// <summary>
        /// 이동 방향에 대한 애니메이션 스위칭 
        /// </summary>
        void PlayerAnimation()
        {
            playerScript.playerAnim.MoveDirection(moveDir);
        }

        eTileType GetDirectionType()
        {
            eTileType directionType = currentTile.type;
            if (!currentTile.subType.Equals(eTileType.NONE))
            {
                // rooms is indexed by the CurrentRoom enum value, so its order must follow
                // eRoomType. Example: a tile typed INTERACTION with subType DRAGGABLE reports
                // DRAGGABLE when its neighbour in moveDir is that room's chair tile, and
                // INTERACTION otherwise.
                if (currentTile.tiles[(int)moveDir].Equals(rooms[(int)playerScript.CurrentRoom].chair.currentTile))
                {
                    directionType = currentTile.subType;
                }
            }
            return directionType;
        }

        IEnumerator CheckRoomIsLocked(Tile tile = null)
        {
            if (onSpecialTile)
            {
                yield break;
            }                

            // Without a room key, the player gets message 0, movement back and a cleared flag, and
            // no room change happens.
            if (currentTile.NextMapStartTile.GetComponentInParent<Room>().bLocked)
            {
                StageManager.instance.SetGameMode(eGameMode.ITEMSCREEN);
                if (playerScript.HasRoomKey == false)
                {
                    SoundManager.instance.PlayDoorLockedSE();
                    NumberManager.instance.SetMessageBox(0);
                    yield return new WaitUntil(() => { return InteractionButton(); });
                    NumberManager.instance.CloseMessageBox();
                    PlayerCanMove(true);
                    onSpecialTile = false;
                    yield break;
                }

                // With the room key, the trap door gives way to the hole door, message 1 is shown
                // and the target room's bLocked is cleared.
                ItemManager.instance.ToggleTrapDoor(false);
                SoundManager.instance.PlayUnlockDoorSE();
                NumberManager.instance.SetMessageBox(1);
                yield return new WaitUntil(() => { return InteractionButton(); });
                NumberManager.instance.CloseMessageBox();

                if (tile != null)
                {
                    if (tile.NextMapStartTile.GetComponentInParent<Room>() != null)
                    {
                        tile.NextMapStartTile.GetComponentInParent<Room>().bLocked = false;
                    }
                }
            }


            // The player and the onis are frozen, and the fade image moves to local Y 0 over one
            // second before the map switch.
            PlayerCanMove(false);
            OniManager.instance.OniCanMove(false);
            fade.transform.DOLocalMoveY(0f, 1f);
            yield return new WaitForSeconds(1f);
            onSpecialTile = false;

            // Yielding on the nested coroutine means this routine finishes only after SetNextMap
            // has re-enabled movement.
            yield return StartCoroutine(SetNextMap(tile));
        }

        IEnumerator SetNextMap(Tile tile)
        {
            PlayerCanMove(false);

            // A door plays the door sound and a hatch the fall sound; other paths switch rooms
            // silently.
            if (currentTile.bDoor)
            {
                SoundManager.instance.PlayDoorSE();
            }

            else if (currentTile.bDoorHatch)
            {
                SoundManager.instance.PlayFallSE();
            }

            tile.gameObject.GetComponentInParent<Room>().ResetPosition();
            lastPassedPath = tile;
            tile.gameObject.GetComponentInParent<Room>().ResetPosition();
            player.transform.position = tile.NextMapStartTile.transform.position;
            currentTile = tile.NextMapStartTile;
            Camera.main.transform.position = currentTile.gameObject.GetComponentInParent<Room>().camPos;
            fade.transform.DOLocalMoveY(540f, 0.6f);
            // CurrentRoom is set before movement resumes, so GetDirectionType and CheckDraggable
            // index rooms for the new room.
            playerScript.CurrentRoom = currentTile.gameObject.GetComponentInParent<Room>().roomType;

            //onis move to new room
            OniManager.instance.SpawnOnis(false);
            // Each oni flagged as sharing the player's room gets the arrival tile appended to its
            // followTiles.
            for (int i = 0; i < OniManager.instance.wholeOniList.Count; i++)
            {
                if (OniManager.instance.wholeOniList[i].GetComponent<OniAI>().isSameRoomWithPlayer)
                {
                    OniManager.instance.wholeOniList[i].GetComponent<OniAI>().followTiles.Add(currentTile);
                }
            }

            Camera.main.transform.position = currentTile.gameObject.GetComponentInParent<Room>().camPos;
            fade.transform.DOLocalMoveY(540f, 0.6f);
            // The 0.6 second wait matches the fade tween back to local Y 540 before the player and
            // the onis move again.
            yield return new WaitForSeconds(0.6f);
            PlayerCanMove(true);
            OniManager.instance.OniCanMove(true);
        }

        void CheckInteractionEnable()
        {
            // Two spots are checked: the neighbour in moveDir, and the tile reached through index
            // 0 of the tiles arrays twice. A PickupObject in both starts two PickUp coroutines,
            // and Item.PickUp's list check stops a double gain.
            if (currentTile.tiles[(int)moveDir].GetComponentInChildren<PickupObject>())
            {
                StartCoroutine(currentTile.tiles[(int)moveDir].GetComponentInChildren<PickupObject>().PickUp(moveDir));
            }

            if (currentTile.tiles[0].tiles[0].GetComponentInChildren<PickupObject>())
            {
                StartCoroutine(currentTile.tiles[0].tiles[0].GetComponentInChildren<PickupObject>().PickUp(moveDir));
            }
        }

        void CheckDraggable()
        {
            // The facing neighbour must be the current room's chair tile. A chair that can slide
            // in moveDir is pushed; otherwise the player climbs onto it.
            if (currentTile.tiles[(int)moveDir] == rooms[(int)playerScript.CurrentRoom].chair.currentTile)
            {
                if (rooms[(int)playerScript.CurrentRoom].chair.CheckChairIsDraggable(moveDir))
                {
                    StartCoroutine(rooms[(int)playerScript.CurrentRoom].chair.MoveChair(moveDir));
                }
                else
                {
                    StartCoroutine(playerScript.ClimbToChair(rooms[(int)playerScript.CurrentRoom], moveDir));
                }
            }
        }

        void CheckHiding()
        {
            if (currentTile.tiles[(int)moveDir].gameObject.CompareTag("Closet"))
            {
                StartCoroutine(playerScript.Hide());
            }
        }

        //  Public methods

        public bool GetMovable()
        {
            return bMove;
        }

        /// <summary>
        /// 옵션 컨트롤러 초기화용. 플레이어를 직접 움직여야 할 때는 PlayerCanMove메서드를 이용할 것. 
        /// </summary>
        public void SetMovable(bool movable)
        {
            // Ignored while paused, so callers cannot re-enable the player until SetPause(false).
            if (!gamePaused)
            {
                PlayerCanMove(movable);
            }
        }

        public void SetPause(bool pause)
        {
            gamePaused = pause;
            PlayerCanMove(!gamePaused);
            OniManager.instance.OniCanMove(!gamePaused);
        }

        void PlayerCanMove(bool canMove)
        {
            bMove = canMove;
        }

        public eMoveDir GetCurrentDir()
        {
            return moveDir;
        }

        public bool InteractionButton()
        {
            return GameManagerScript.Instant.GetMenuSubmitButtonDown();
        }

        public bool CancelButton()
        {
            return GameManagerScript.Instant.GetMenuCancelButtonDown();
        }
    }
}
