/*
 * Runs a tile-based room scene: each frame `Update` turns stick or D-pad input into a facing
 * direction, and `MovePlayer` steps the player one tile at a time, playing a footstep or carpet
 * sound halfway across. When the player stops facing a neighbouring tile, or arrives at one,
 * `OnSpecialTile` starts a coroutine that waits for the interact button to use the bed, chair, TV
 * or door, or that moves to the next room when the player stands on a path tile. `bMove` gates
 * input, `isMoving` keeps moves from overlapping, `nowInteraction` stops a new waiting coroutine
 * from starting every idle frame, and `onGoing` keeps interaction sequences from running at once.
 * `ToggleTVPlaying` is called in pairs around each sequence, pausing and then resuming the looping
 * TV flicker tween while the TV is on. `Start` must call `ReadyToPlay` before it reads
 * `playerScript`, because `ReadyToPlay` is what assigns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Yumenikki_AoOniMiniGame;

namespace Yumenikki_TheRoom
{
	public class RoomManager : MonoBehaviour
	{
		public static RoomManager instance = null;

		[Header("Main")]
		public GameObject player;

		/// <summary>
		/// Assigned in `ReadyToPlay`; `Update` reads its `State` on every frame.
		/// </summary>
		private Player playerScript;

		private GameObject fakePlayer;

		public Room[] rooms;

		public Tile startTile;

		public Tile currentTile;

		public Tile lastPassedPath;

		/// <summary>
		/// Tile where the last interaction was set up; when a move ends on a different tile, the
		/// pending interaction flag is cleared.
		/// </summary>
		private Tile formerTile;

		public Image fade;

		/// <summary>
		/// Used as an index into `Tile.tiles`, so its enum values double as neighbour slots.
		/// </summary>
		private eMoveDir moveDir;

		/// <summary>
		/// Direction chosen while seated on the chair; `GetOffChairIE` reads it to pick between
		/// detaching the chair (UP), getting off (DOWN) or waiting again.
		/// </summary>
		private eMoveDir chairDir;

		/// <summary>
		/// Master input gate; when false, `Update` ignores movement unless the player is ON_CHAIR.
		/// </summary>
		private bool bMove;

		private bool isAllowedToMove = false;

		private bool isMoving = false;

		public float speed;

		private bool gamePaused;

		private bool nowInteraction;

		private bool isTVOn;

		/// <summary>
		/// Set while an interaction sequence runs, so a second button press can't start another one
		/// on top of it.
		/// </summary>
		private bool onGoing;

		/// <summary>
		/// Makes sure the door sequence loads the next scene only once.
		/// </summary>
		private bool sceneLoaded;

		/// <summary>
		/// Sprite that the flicker loop swaps in, either the normal or the rare TV image.
		/// </summary>
		private Sprite newTVSprite;

		private Sprite origTVSprite;

		[Header("Objects")]
		[SerializeField]
		private SpriteRenderer BGMorning;

		[SerializeField]
		private SpriteRenderer BGAfternoon;

		[SerializeField]
		private GameObject lights;

		[SerializeField]
		private GameObject bed;

		[SerializeField]
		private Animator chairAnim;

		[SerializeField]
		private GameObject chair;

		[SerializeField]
		private SpriteRenderer chairSpriteR;

		[SerializeField]
		private Sprite[] chairSprites;

		[SerializeField]
		private SpriteRenderer TVSpriteR;

		[SerializeField]
		private Sprite[] TVSprites;

		[SerializeField]
		private SpriteRenderer doorSpriteR;

		[SerializeField]
		private Sprite[] doorSprites;

		[SerializeField]
		private GameObject kalimba;

		private Sequence TVFlickerSequence;

		/// <summary>
		/// Animator currently driven by movement; `SetPlayerState` switches it between the walking
		/// and chair-riding animators.
		/// </summary>
		private CharacterAnimMove anim;

		private void Awake()
		{
			// Keeps a single live instance; a duplicate destroys itself and leaves the static field
			// as it is.
			if (instance != null && instance != this)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			instance = this;
		}

		private void Start()
		{
			// Hours 14 and 18 come from the parsed times, so from 14:00 to 17:59 the afternoon
			// background is shown; for example 17:30 gives afternoon and 18:05 gives morning.
			DateTimeOffset now = DateTimeOffset.Now;
			DateTime dateTime = new DateTime();
			dateTime = DateTime.Parse("1/1/0001 2:00:00 PM");
			DateTime dateTime2 = new DateTime();
			dateTime2 = DateTime.Parse("1/1/0001 6:00:00 PM");
			if (now.Hour >= dateTime.Hour && now.Hour < dateTime2.Hour)
			{
				BGAfternoon.enabled = true;
			}
			else
			{
				BGMorning.enabled = true;
			}
			ReadyToPlay();
			// Needs `ReadyToPlay` above to have set `playerScript`.
			fakePlayer = playerScript.fakeplayerAnim.transform.parent.gameObject;
			// Element 0 is the TV-off image; the flicker alternates between it and `newTVSprite`.
			origTVSprite = TVSprites[0];
			// Both steps fade to alpha 1, so they change nothing visible and serve as 0.05 s
			// timers whose callbacks swap the sprite and restore it, looping forever; the loop is
			// built once and paused until the TV is turned on.
			TVFlickerSequence = DOTween.Sequence().Append(TVSpriteR.DOFade(1f, 0.05f).OnComplete(ChangeSprite)).Append(TVSpriteR.DOFade(1f, 0.05f)
				.OnComplete(RevertSprite))
				.SetLoops(-1);
			TVFlickerSequence.Pause();
			anim = playerScript.playerAnim;
			// Jumps to full black, then fades in over one second; this replaces the instant clear
			// done in `ReadyToPlay`.
			fade.DOFade(1f, 0f);
			fade.DOFade(0f, 1f);
		}

		private void ReadyToPlay()
		{
			player.transform.position = startTile.transform.position;
			playerScript = player.GetComponent<Player>();
			currentTile = startTile;
			formerTile = currentTile;
			PlayerCanMove(true);
			isMoving = false;
			fade.DOFade(0f, 0f);
		}

		private void Update()
		{
			// When on the chair, input is read even while `bMove` is false, because it only
			// rotates the chair sprite and never moves the player.
			if (!bMove && playerScript.State != eState.ON_CHAIR)
			{
				if (playerScript != null)
				{
					isAllowedToMove = false;
					anim.StopMoving();
				}
				return;
			}
			// Stick axes are checked before the D-pad, and horizontal wins only when it is
			// strictly larger; a tie such as X = 0.5 and Y = 0.5 counts as vertical.
			if (Input.GetAxisRaw("MainMenuXAxis") > 0f && Math.Abs(Input.GetAxisRaw("MainMenuXAxis")) > Math.Abs(Input.GetAxisRaw("MainMenuYAxis")))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.RIGHT;
					chairSpriteR.sprite = chairSprites[1];
				}
				else
				{
					SetMoveDir(eMoveDir.RIGHT);
					if (currentTile.EnableMoveRight())
					{
						isAllowedToMove = currentTile.EnableMoveRight();
					}
					else
					{
						// The move flag isn't cleared on this frame; it is cleared 0.05 s later,
						// while the player still turns to face the blocked direction.
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else if (Input.GetAxisRaw("MainMenuXAxis") < 0f && Math.Abs(Input.GetAxisRaw("MainMenuXAxis")) > Math.Abs(Input.GetAxisRaw("MainMenuYAxis")))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.LEFT;
					chairSpriteR.sprite = chairSprites[3];
				}
				else
				{
					SetMoveDir(eMoveDir.LEFT);
					if (currentTile.EnableMoveLeft())
					{
						isAllowedToMove = currentTile.EnableMoveLeft();
					}
					else
					{
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else if (Input.GetAxisRaw("MainMenuYAxis") > 0f && Math.Abs(Input.GetAxisRaw("MainMenuYAxis")) >= Math.Abs(Input.GetAxisRaw("MainMenuXAxis")))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.UP;
					chairSpriteR.sprite = chairSprites[0];
				}
				else
				{
					SetMoveDir(eMoveDir.UP);
					if (currentTile.EnableMoveUp())
					{
						isAllowedToMove = currentTile.EnableMoveUp();
					}
					else
					{
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else if (Input.GetAxisRaw("MainMenuYAxis") < 0f && Math.Abs(Input.GetAxisRaw("MainMenuYAxis")) >= Math.Abs(Input.GetAxisRaw("MainMenuXAxis")))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.DOWN;
					chairSpriteR.sprite = chairSprites[2];
				}
				else
				{
					SetMoveDir(eMoveDir.DOWN);
					if (currentTile.EnableMoveDown())
					{
						isAllowedToMove = currentTile.EnableMoveDown();
					}
					else
					{
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else if (InputManager.DPadX > 0f && Math.Abs(InputManager.DPadX) > Math.Abs(InputManager.DPadY))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.RIGHT;
					chairSpriteR.sprite = chairSprites[1];
				}
				else
				{
					SetMoveDir(eMoveDir.RIGHT);
					if (currentTile.EnableMoveRight())
					{
						isAllowedToMove = currentTile.EnableMoveRight();
					}
					else
					{
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else if (InputManager.DPadX < 0f && Math.Abs(InputManager.DPadX) > Math.Abs(InputManager.DPadY))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.LEFT;
					chairSpriteR.sprite = chairSprites[3];
				}
				else
				{
					SetMoveDir(eMoveDir.LEFT);
					if (currentTile.EnableMoveLeft())
					{
						isAllowedToMove = currentTile.EnableMoveLeft();
					}
					else
					{
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else if (InputManager.DPadY > 0f && Math.Abs(InputManager.DPadY) >= Math.Abs(InputManager.DPadX))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.UP;
					chairSpriteR.sprite = chairSprites[0];
				}
				else
				{
					SetMoveDir(eMoveDir.UP);
					if (currentTile.EnableMoveUp())
					{
						isAllowedToMove = currentTile.EnableMoveUp();
					}
					else
					{
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else if (InputManager.DPadY < 0f && Math.Abs(InputManager.DPadY) >= Math.Abs(InputManager.DPadX))
			{
				if (playerScript.State == eState.ON_CHAIR)
				{
					chairDir = eMoveDir.DOWN;
					chairSpriteR.sprite = chairSprites[2];
				}
				else
				{
					SetMoveDir(eMoveDir.DOWN);
					if (currentTile.EnableMoveDown())
					{
						isAllowedToMove = currentTile.EnableMoveDown();
					}
					else
					{
						Invoke("DelayedNotAllowedMove", 0.05f);
					}
					anim.LookDirection(moveDir);
				}
			}
			else
			{
				// With no input, checks whether the tile being faced is an interaction target.
				isAllowedToMove = false;
				anim.StopMoving();
				ChangeDirOnly();
			}
			if (playerScript.State != eState.ON_CHAIR)
			{
				if (isAllowedToMove)
				{
					// Called every frame while allowed; `MovePlayer` leaves at once if a step is
					// already under way.
					StartCoroutine(MovePlayer());
				}
				else
				{
					isAllowedToMove = false;
					anim.StopMoving();
				}
			}
		}

		private void DelayedNotAllowedMove()
		{
			isAllowedToMove = false;
		}

		private void DelayedStopMoving()
		{
			playerScript.playerAnim.StopMoving();
		}

		/// <summary>
		/// Makes one step toward the neighbour in `moveDir`. `currentTile` is updated before the
		/// sprite moves, so logic sees the new tile straight away.
		/// </summary>
		private IEnumerator MovePlayer()
		{
			if (isMoving)
			{
				yield break;
			}
			isMoving = true;
			currentTile = currentTile.tiles[(int)moveDir];
			if (currentTile.bFloor || currentTile.bRuggedFloor)
			{
				PlayerAnimation();
			}
			bool playedSFX = false;
			// Half the step length, used to fire the sound once at the midpoint; with tiles 1 unit
			// apart it plays when 0.5 or less remains.
			float hafdis = Vector3.Distance(player.transform.position, currentTile.transform.position) / 2f;
			// A zero-length step ends the loop at once; the player faces up and stops.
			if (hafdis == 0f)
			{
				anim.MoveDirection(eMoveDir.UP);
				anim.StopMoving();
			}
			while (player.transform.position != currentTile.transform.position)
			{
				if (playerScript.State == eState.SITTING_ON_CHAIR)
				{
					// Riding the chair moves at `speed`/7 against `speed`/1.5 on foot; with a
					// speed of 3 that is about 0.43 against 2 units per second.
					player.transform.position = Vector2.MoveTowards(player.transform.position, currentTile.transform.position, Time.deltaTime * (speed / 7f));
				}
				else
				{
					player.transform.position = Vector2.MoveTowards(player.transform.position, currentTile.transform.position, Time.deltaTime * speed / 1.5f);
				}
				float distance = Vector3.Distance(player.transform.position, currentTile.transform.position);
				if (hafdis >= distance && !playedSFX)
				{
					playedSFX = true;
					if (currentTile.bFloor)
					{
						SoundManager.instance.PlayFootstepSE();
					}
					else if (currentTile.bRuggedFloor)
					{
						SoundManager.instance.PlayCarpetSE();
					}
				}
				yield return new WaitForEndOfFrame();
			}
			isAllowedToMove = false;
			isMoving = false;
			if (formerTile != currentTile)
			{
				SetInteraction(false);
			}
			// After arriving, looks one tile further in the same direction and reacts if it is
			// special, or moves to the next room if this tile is a path.
			if (currentTile.tiles[(int)moveDir] != null)
			{
				OnSpecialTile(currentTile.tiles[(int)moveDir].type, moveDir);
			}
		}

		private void PlayerAnimation()
		{
			anim.MoveDirection(moveDir);
		}

		/// <summary>
		/// `type` is the type of the neighbouring tile being faced, while `currentTile.type`
		/// decides whether anything happens: INTERACTION tiles start a button-waiting coroutine,
		/// and PATH tiles start a room change whatever `type` is.
		/// </summary>
		public void OnSpecialTile(eTileType type = eTileType.NONE, eMoveDir dir = eMoveDir.DOWN)
		{
			if (currentTile.type == eTileType.INTERACTION)
			{
				switch (type)
				{
				case eTileType.BED:
					if (playerScript.State != eState.SITTING_ON_CHAIR)
					{
						StartCoroutine(GetOnBedIE(dir));
						// Marks the interaction as pending so `ChangeDirOnly` doesn't start
						// another waiting coroutine on each idle frame.
						SetInteraction(true);
					}
					break;
				case eTileType.CHAIR:
					// IDLE sits on the chair; SITTING_ON_CHAIR puts the rolled-away chair back.
					if (playerScript.State == eState.IDLE)
					{
						StartCoroutine(GetOnChairIE(dir));
					}
					else if (playerScript.State == eState.SITTING_ON_CHAIR)
					{
						StartCoroutine(GetChairAttachedIE(dir));
					}
					SetInteraction(true);
					break;
				case eTileType.TV:
					StartCoroutine(ToggleTVIE(dir));
					SetInteraction(true);
					break;
				case eTileType.DOOR:
					StartCoroutine(OpenDoorIE(dir));
					SetInteraction(true);
					break;
				}
				formerTile = currentTile;
			}
			else if (currentTile.type == eTileType.PATH)
			{
				StartCoroutine(MoveToTheNextRoom());
			}
		}

		/// <summary>
		/// Each interaction coroutine waits for the button, then goes ahead only if the player
		/// still faces `dir` and has moved no more than 0.07 units since the wait began; if not, it
		/// clears the pending flag and quits.
		/// </summary>
		private IEnumerator GetOnBedIE(eMoveDir dir)
		{
			Vector3 playerPos = playerScript.transform.position;
			yield return new WaitUntil(() => GetInteractionButton());
			if (dir != moveDir || Vector3.Distance(playerPos, playerScript.transform.position) > 0.07f)
			{
				SetInteraction(false);
				yield break;
			}
			SoundManager.instance.PlayFootstepSE();
			ToggleTVPlaying();
			SetPlayerState(eState.ON_BED);
			anim.MoveDirection(eMoveDir.LEFT);
			anim.StopMoving();
			moveDir = eMoveDir.LEFT;
			PlayerCanMove(false);
			// Hides the real player and slides the fake one to local x 0.3 over 0.5 s, with the
			// bed sound at the midpoint.
			playerScript.gameObject.SetActive(false);
			fakePlayer.SetActive(true);
			playerScript.fakeplayerAnim.MoveDirection(eMoveDir.RIGHT);
			fakePlayer.transform.DOLocalMoveX(0.3f, 0.5f);
			yield return new WaitForSeconds(0.25f);
			SoundManager.instance.PlayBedSE();
			yield return new WaitForSeconds(0.25f);
			ToggleTVPlaying();
			fakePlayer.SetActive(false);
			bed.SetActive(true);
			yield return new WaitForSeconds(0.25f);
			SetPlayerState(eState.ON_BED);
			// Waits for the next button press to get out of bed.
			StartCoroutine(GetOffBedIE());
		}

		private IEnumerator GetOffBedIE()
		{
			yield return new WaitUntil(() => GetInteractionButton());
			fakePlayer.SetActive(true);
			bed.SetActive(false);
			playerScript.fakeplayerAnim.MoveDirection(eMoveDir.LEFT);
			// Slides the fake player back to local x 0.21669 before the real player is shown
			// again.
			fakePlayer.transform.DOLocalMoveX(0.21669f, 0.5f);
			ToggleTVPlaying();
			SoundManager.instance.PlayBedSE();
			yield return new WaitForSeconds(0.5f);
			ToggleTVPlaying();
			fakePlayer.SetActive(false);
			playerScript.gameObject.SetActive(true);
			PlayerCanMove(true);
			SetPlayerState(eState.IDLE);
			SetInteraction(false);
		}

		private IEnumerator GetOnChairIE(eMoveDir dir)
		{
			StopCoroutine("GetOnChairIE");
			Vector3 playerPos = playerScript.transform.position;
			yield return new WaitUntil(() => GetInteractionButton());
			if (dir != moveDir || onGoing || Vector3.Distance(playerPos, playerScript.transform.position) > 0.07f)
			{
				SetInteraction(false);
				yield break;
			}
			onGoing = true;
			ToggleTVPlaying();
			anim.MoveDirection(eMoveDir.DOWN);
			anim.StopMoving();
			moveDir = eMoveDir.DOWN;
			PlayerCanMove(false);
			playerScript.gameObject.SetActive(false);
			fakePlayer.SetActive(true);
			playerScript.fakeplayerAnim.MoveDirection(eMoveDir.UP);
			fakePlayer.transform.DOLocalMoveY(0.1f, 0.5f);
			yield return new WaitForSeconds(0.5f);
			onGoing = false;
			ToggleTVPlaying();
			fakePlayer.SetActive(false);
			SetPlayerState(eState.ON_CHAIR);
			// Hides the standalone chair object and shows the chair sprite that rotates with input
			// while seated.
			ToggleChair(false);
			lights.SetActive(true);
			chairDir = eMoveDir.UP;
			StartCoroutine(GetOffChairIE());
		}

		private IEnumerator GetOffChairIE()
		{
			yield return new WaitUntil(() => GetInteractionButton());
			// UP sends the chair rolling off with the player on it, LEFT or RIGHT starts a fresh
			// wait, and DOWN gets off.
			if (chairDir == eMoveDir.UP)
			{
				chairAnim.gameObject.SetActive(true);
				chairAnim.Play("ChairSoloAnim", 0, 0f);
				StartCoroutine(GetChairDetachedIE());
				yield break;
			}
			if (chairDir != eMoveDir.DOWN)
			{
				StartCoroutine(GetOffChairIE());
				yield break;
			}
			ToggleTVPlaying();
			ToggleChair(true);
			fakePlayer.SetActive(true);
			playerScript.fakeplayerAnim.MoveDirection(eMoveDir.DOWN);
			fakePlayer.transform.DOLocalMoveY(0.01433f, 0.5f);
			yield return new WaitForSeconds(0.5f);
			chairSpriteR.sprite = chairSprites[0];
			fakePlayer.SetActive(false);
			playerScript.gameObject.SetActive(true);
			lights.SetActive(false);
			PlayerCanMove(true);
			SetPlayerState(eState.IDLE);
			ToggleTVPlaying();
			SetInteraction(false);
		}

		private IEnumerator GetChairDetachedIE()
		{
			SoundManager.instance.PlayChairActivateSE();
			ToggleTVPlaying();
			lights.SetActive(false);
			chairSpriteR.gameObject.SetActive(false);
			moveDir = eMoveDir.DOWN;
			// Waits 2.5 s for the chair animation before the player shows up riding the chair.
			yield return new WaitForSeconds(2.5f);
			chairSpriteR.sprite = chairSprites[0];
			chairAnim.gameObject.SetActive(false);
			playerScript.gameObject.SetActive(true);
			playerScript.chairplayerAnim.gameObject.SetActive(true);
			playerScript.chairplayerAnim.MoveDirection(eMoveDir.DOWN);
			playerScript.chairplayerAnim.StopMoving();
			playerScript.playerAnim.gameObject.SetActive(false);
			fakePlayer.SetActive(false);
			PlayerCanMove(true);
			// Switches `anim` to the chair animator, so later steps use the slow chair speed.
			SetPlayerState(eState.SITTING_ON_CHAIR);
			ToggleTVPlaying();
			SetInteraction(false);
		}

		/// <summary>
		/// Reverses the detach: hides the riding player, plays the return animation for 1 s, then
		/// puts the player back in the ON_CHAIR state and waits for the next choice.
		/// </summary>
		private IEnumerator GetChairAttachedIE(eMoveDir dir)
		{
			Vector3 playerPos = playerScript.transform.position;
			yield return new WaitUntil(() => GetInteractionButton());
			if (dir != moveDir || onGoing || Vector3.Distance(playerPos, playerScript.transform.position) > 0.07f)
			{
				SetInteraction(false);
				yield break;
			}
			onGoing = true;
			ToggleTVPlaying();
			PlayerCanMove(false);
			playerScript.gameObject.SetActive(false);
			playerScript.chairplayerAnim.gameObject.SetActive(false);
			playerScript.playerAnim.gameObject.SetActive(true);
			chairAnim.gameObject.SetActive(true);
			chairAnim.Play("ChairSoloReturnAnim", 0, 0f);
			yield return new WaitForSeconds(1f);
			chairAnim.gameObject.SetActive(false);
			ToggleTVPlaying();
			SetPlayerState(eState.ON_CHAIR);
			ToggleChair(false);
			lights.SetActive(true);
			chairDir = eMoveDir.UP;
			// Clears the sequence flag and starts the wait for the next chair action.
			if (onGoing)
			{
				onGoing = false;
				StartCoroutine(GetOffChairIE());
			}
		}

		private IEnumerator OpenDoorIE(eMoveDir dir)
		{
			Vector3 playerPos = playerScript.transform.position;
			yield return new WaitUntil(() => GetInteractionButton());
			if (dir != moveDir || onGoing || Vector3.Distance(playerPos, playerScript.transform.position) > 0.07f)
			{
				SetInteraction(false);
				yield break;
			}
			SoundManager.instance.PlayUnlockDoorSE();
			onGoing = true;
			ToggleTVPlaying();
			PlayerCanMove(false);
			yield return new WaitForSeconds(0.1f);
			// Two door frames 0.1 s apart, then a 0.5 s fade to black with the close sound halfway
			// through; movement is not turned back on because a new scene loads.
			doorSpriteR.sprite = doorSprites[0];
			yield return new WaitForSeconds(0.1f);
			doorSpriteR.sprite = doorSprites[1];
			fade.DOFade(1f, 0.5f);
			yield return new WaitForSeconds(0.25f);
			SoundManager.instance.PlayDoorCloseSE();
			yield return new WaitForSeconds(0.25f);
			if (!sceneLoaded)
			{
				sceneLoaded = true;
				GameManagerScript.Instant.LoadNewScene("Nexus");
			}
		}

		private IEnumerator ToggleTVIE(eMoveDir dir)
		{
			Vector3 playerPos = playerScript.transform.position;
			yield return new WaitUntil(() => GetInteractionButton());
			if (dir != moveDir || onGoing || Vector3.Distance(playerPos, playerScript.transform.position) > 0.07f)
			{
				SetInteraction(false);
				yield break;
			}
			onGoing = true;
			isTVOn = !isTVOn;
			if (isTVOn)
			{
				SoundManager.instance.PlayTurnTVOnSE();
				// `Range(0, 8)` with ints returns 0 to 7, so the rare screen shows about one time
				// in eight.
				int ranInt = UnityEngine.Random.Range(0, 8);
				if (ranInt == 0)
				{
					TVSpriteR.sprite = TVSprites[2];
					newTVSprite = TVSprites[2];
					StartCoroutine(KalimbaIE());
					TVFlickerSequence.Restart();
					// Leaves `onGoing` set; `KalimbaIE` clears it when it ends.
					yield break;
				}
				else
				{
					TVSpriteR.sprite = TVSprites[1];
					newTVSprite = TVSprites[1];
					yield return new WaitForSeconds(1f);
					TVFlickerSequence.Restart();
				}
			}
			else
			{
				SoundManager.instance.PlayTurnTVOffSE();
				TVSpriteR.sprite = TVSprites[0];
				TVFlickerSequence.Pause();
				yield return new WaitForSeconds(1f);
			}
			onGoing = false;
			SetInteraction(false);
		}

		/// <summary>
		/// Fades to black, shows the kalimba object and accepts the button only after 0.5 s. It
		/// then hides the object, fades back in, swaps the music and turns the TV off again.
		/// </summary>
		private IEnumerator KalimbaIE()
		{
			SoundManager.instance.PlayKalimbaTheme();
			PlayerCanMove(false);
			fade.DOFade(1f, 1f);
			yield return new WaitForSeconds(1f);
			kalimba.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			yield return new WaitUntil(() => GetInteractionButton());
			kalimba.SetActive(false);
			yield return new WaitForSeconds(0.5f);
			fade.DOFade(0f, 1f);
			SoundManager.instance.FadeOutKalimbaTheme();
			yield return new WaitForSeconds(1f);
			SoundManager.instance.PlayTitleTheme();
			SoundManager.instance.PlayTurnTVOffSE();
			isTVOn = !isTVOn;
			TVFlickerSequence.Pause();
			TVSpriteR.sprite = TVSprites[0];
			PlayerCanMove(true);
			SetInteraction(false);
			onGoing = false;
		}

		private void ChangeSprite()
		{
			TVSpriteR.sprite = newTVSprite;
		}

		private void RevertSprite()
		{
			TVSpriteR.sprite = origTVSprite;
		}

		/// <summary>
		/// Fades out over 1 s with movement locked and the flicker paused, then waits for
		/// `SetNextMap` and resumes the flicker.
		/// </summary>
		private IEnumerator MoveToTheNextRoom()
		{
			PlayerCanMove(false);
			fade.DOFade(1f, 1f);
			ToggleTVPlaying();
			// Faces up only when the destination room is LINEAR.
			if (currentTile.NextMapStartTile.GetComponentInParent<Room>().roomType == eRoomType.LINEAR)
			{
				anim.MoveDirection(eMoveDir.UP);
			}
			anim.StopMoving();
			// Priority stays set until `SetNextMap` clears it after the fade-in.
			anim.SetPriority(true);
			yield return new WaitForSeconds(1f);
			yield return StartCoroutine(SetNextMap());
			ToggleTVPlaying();
		}

		private IEnumerator SetNextMap()
		{
			PlayerCanMove(false);
			currentTile.gameObject.GetComponentInParent<Room>().ResetPosition();
			// Records the path tile that was used before `currentTile` jumps to the next room's
			// start tile.
			lastPassedPath = currentTile;
			currentTile.gameObject.GetComponentInParent<Room>().ResetPosition();
			player.transform.position = currentTile.NextMapStartTile.transform.position;
			currentTile = currentTile.NextMapStartTile;
			// The camera snaps to the new room's `camPos` while the screen is still dark.
			Camera.main.transform.position = currentTile.gameObject.GetComponentInParent<Room>().camPos;
			fade.DOFade(0f, 0.6f);
			playerScript.CurrentRoom = currentTile.gameObject.GetComponentInParent<Room>().roomType;
			Camera.main.transform.position = currentTile.gameObject.GetComponentInParent<Room>().camPos;
			yield return new WaitForSeconds(0.6f);
			anim.SetPriority(false);
			PlayerCanMove(true);
		}

		/// <summary>
		/// Does nothing while the TV is off; otherwise flips the flicker between paused and
		/// playing, which is why callers use it in matched pairs.
		/// </summary>
		private void ToggleTVPlaying()
		{
			if (isTVOn)
			{
				if (TVFlickerSequence.IsPlaying())
				{
					TVFlickerSequence.Pause();
				}
				else
				{
					TVFlickerSequence.Play();
				}
			}
		}

		private void ChangeDirOnly()
		{
			// `nowInteraction` keeps this from starting a new waiting coroutine on every idle
			// frame once one is pending.
			if (!nowInteraction && !isMoving && currentTile.tiles[(int)moveDir] != null)
			{
				OnSpecialTile(currentTile.tiles[(int)moveDir].type, moveDir);
			}
		}

		private void PlayerCanMove(bool canMove)
		{
			bMove = canMove;
		}

		public void SetInteraction(bool interaction)
		{
			nowInteraction = interaction;
		}

		/// <summary>
		/// The standalone chair and the chair sprite are always shown one at a time.
		/// </summary>
		private void ToggleChair(bool active)
		{
			chair.SetActive(active);
			chairSpriteR.gameObject.SetActive(!active);
		}

		private void SetPlayerState(eState state)
		{
			playerScript.State = state;
			if (playerScript.State == eState.SITTING_ON_CHAIR)
			{
				anim = playerScript.chairplayerAnim;
			}
			else
			{
				anim = playerScript.playerAnim;
			}
		}

		private void SetMoveDir(eMoveDir dir)
		{
			moveDir = dir;
			// Pressing any direction clears the pending flag; a coroutine that is already waiting
			// then fails its own facing and distance check and quits.
			SetInteraction(false);
		}

		private bool GetInteractionButton()
		{
			// With a keyboard only Space counts; with other controllers the umbrella jump button
			// also counts.
			if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
			{
				return Input.GetKeyDown(KeyCode.Space);
			}
			return InputManager.UmbrellaJumpDown || Input.GetKeyDown(KeyCode.Space);
		}
	}
}
