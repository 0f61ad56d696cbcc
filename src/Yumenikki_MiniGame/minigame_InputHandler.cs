/*
 * Reads keyboard and InputManager input each frame while the minigame runs and turns it into
 * player movement, facing, animation and shooting. SetPlayerObj caches the player's components and
 * has to run before play starts, because the walk and idle branches use the animator without a
 * null check. Escape or InputManager.BottonOption pauses through the game logic, after which the
 * handler does nothing until the pause ends. A shot blocks movement until a coroutine clears the
 * block after half the shoot animation, and a separate cooldown limits how often shots fire.
 */
using System.Collections;
using UnityEngine;

namespace Yumenikki_MiniGame
{
    public class minigame_InputHandler : MonoBehaviour
    {
        public minigame_GameLogic gameLogic;
        public minigame_UiManager uiManager;
        public minigame_SoundHandler soundHandler;

        /// <summary>
        /// Scene markers whose x positions bound the player's movement.
        /// </summary>
        public Transform playerMaxLeft, playerMaxRight;
        public GameObject playerObj;
        public minigame_Player playerInstance;
        public AnimationClip shootAnim;

        private Rigidbody2D playerRigidBody;

        public MoveDirection direction = MoveDirection.Invalid;
        private MoveDirection spriteDirection = MoveDirection.Invalid;
        public PlayerAnimState currentAnimState = PlayerAnimState.Invalid;
        private bool isJumping, blockInput;
        /// <summary>
        /// Shared countdown for BlockInput; each shot adds half the shoot animation length to it.
        /// </summary>
        private float blockInputTimer;
        /// <summary>
        /// Cooldown until the next shot. It counts down even while movement is blocked.
        /// </summary>
        private float shootTimer;
        private Animator playerAnimController;
        private bool debug_MaschineGun = false;

        public void SetPlayerObj(GameObject playerObj, bool specialSprite)
        {
            this.playerObj = playerObj;
            playerInstance = playerObj.GetComponent<minigame_Player>();
            playerAnimController = playerObj.GetComponent<Animator>();
            playerAnimController.SetBool("Special", specialSprite);
            playerRigidBody = playerObj.GetComponent<Rigidbody2D>();
            // Facing starts as Right, so the first left input flips the scale.
            spriteDirection = MoveDirection.Right;
            currentAnimState = PlayerAnimState.Idle;
        }
        private void Update()
        {
            float x = 0;

            if (minigame_GameLogic.runGame == true)
            {
                // GetKey is true on every frame the key is held, so the Paused check keeps Pause
                // from being called again each frame.
                if (Input.GetKey(KeyCode.Escape) || InputManager.BottonOption)
                {
                    if (gameLogic.Paused == false)
                    {
                        gameLogic.Pause();
                    }
                }

                if (gameLogic.Paused)
                    return;

                if (blockInput == false)
                {
                    // Movement is skipped only when the Knife input and Space are held together.
                    // Either one alone still lets the player walk.
                    if ((InputManager.Knife && Input.GetKey(KeyCode.Space)) == false)
                    {
                        if (InputManager.LeftX == 0)
                        {
                            x = 0;
                        }
                        else
                        {
                            // Rounds any nonzero stick value away from zero, so 0.2 becomes 1 and
                            // -0.7 becomes -1. Only zero, or a value beyond ±1, reaches the idle
                            // branch below.
                            x = InputManager.LeftX > 0 ? Mathf.Ceil(InputManager.LeftX) : Mathf.Floor(InputManager.LeftX);
                        }
                        if(x != 1 && x != -1)
                        {
                            currentAnimState = PlayerAnimState.Idle;
                            if (playerAnimController != null)
                            {
                                playerAnimController.SetInteger("PlayerAnimation", (int)currentAnimState);
                            }
                        }

                        // Direction uses a 0.3 dead zone, so a value of 0.2 leaves direction
                        // Invalid and the idle case runs.
                        if (InputManager.LeftX > 0.3f)
                        {
                            direction = MoveDirection.Right;
                        }
                        else if (InputManager.LeftX < -0.3f)
                        {
                            direction = MoveDirection.Left;
                        }
                        else
                        {
                            direction = MoveDirection.Invalid;
                        }


                        switch (direction)
                        {
                            case MoveDirection.Left:
                                soundHandler.PlayWalkSound();
                                if (spriteDirection == MoveDirection.Right)
                                {
                                    // Flips the sprite by negating the x scale, and only when the
                                    // facing changes.
                                    playerObj.transform.localScale = new Vector3(-200, 200, 1);
                                    spriteDirection = MoveDirection.Left;
                                }
                                currentAnimState = PlayerAnimState.Walk;
                                playerAnimController.SetInteger("PlayerAnimation", (int)currentAnimState);
                                // The bound is checked before moving, so the player can pass
                                // playerMaxLeft by at most one frame's step; the right side works
                                // the same way.
                                if (playerObj.transform.position.x > playerMaxLeft.position.x)
                                {
                                    // With the FasterRun bonus the step is moveSpeed times
                                    // walkSpeedMulti, e.g. 2 × 1.5 = 3 units per second.
                                    if (gameLogic.bonusActive == true && gameLogic.bonusType == BonusType.FasterRun)
                                    {
                                        playerObj.transform.Translate(Vector3.left * (gameLogic.moveSpeed * gameLogic.walkSpeedMulti) * Time.deltaTime);
                                    }
                                    else
                                    {
                                        playerObj.transform.Translate(Vector3.left * gameLogic.moveSpeed * Time.deltaTime);
                                    }
                                }
                                break;
                            case MoveDirection.Right:
                                soundHandler.PlayWalkSound();
                                if (spriteDirection == MoveDirection.Left)
                                {
                                    playerObj.transform.localScale = new Vector3(200, 200, 1);
                                    spriteDirection = MoveDirection.Right;
                                }
                                currentAnimState = PlayerAnimState.Walk;
                                playerAnimController.SetInteger("PlayerAnimation", (int)currentAnimState);
                                if (playerObj.transform.position.x < playerMaxRight.position.x)
                                {
                                    if (gameLogic.bonusActive == true && gameLogic.bonusType == BonusType.FasterRun)
                                    {
                                        playerObj.transform.Translate(Vector3.right * (gameLogic.moveSpeed * gameLogic.walkSpeedMulti) * Time.deltaTime);
                                    }
                                    else
                                    {
                                        playerObj.transform.Translate(Vector3.right * gameLogic.moveSpeed * Time.deltaTime);
                                    }
                                }
                                break;
                            case MoveDirection.Invalid:
                                soundHandler.StopWalkSound();
                                currentAnimState = PlayerAnimState.Idle;
                                playerAnimController.SetInteger("PlayerAnimation", (int)currentAnimState);
                                break;
                        }
                    }
                }
                if (shootTimer > 0)
                {
                    shootTimer -= Time.deltaTime;
                }
                if (Input.GetKey(KeyCode.Space) || InputManager.Knife)
                {
                    // A shot clears direction and stops the walk sound. blockInput keeps movement
                    // off until BlockInput finishes.
                    if (shootTimer <= 0)
                    {
                        direction = MoveDirection.Invalid;
                        soundHandler.StopWalkSound();
                        blockInput = true;
                        Shoot();
                    }
                }
            }
        }
        private void Shoot()
        {
            // Added rather than set, so a shot fired while a block is still running lengthens it.
            // Each call also starts its own BlockInput coroutine on the shared timer.
            blockInputTimer += shootAnim.length * 0.5f;
            StartCoroutine(BlockInput());
            currentAnimState = PlayerAnimState.Shoot;
            playerAnimController.SetInteger("PlayerAnimation", (int)currentAnimState);
            soundHandler.PlaySFX(SFX.Shoot);

            if (gameLogic.bonusActive == true && gameLogic.bonusType == BonusType.FasterShoot)
            {
                // Cooldown in seconds is 1 / shotsPerSecond, e.g. 0.2 shots per second gives 5 s,
                // or 4.9 s with a FasterShoot reduction of 0.1. Debug machine-gun mode uses a
                // fifth of the shoot animation length instead.
                shootTimer = debug_MaschineGun == false ? 1 / gameLogic.shotsPerSecond - gameLogic.shootCoolDownReduce : shootAnim.length * 0.2f;
            }
            else
            {
                shootTimer = debug_MaschineGun == false ? 1 / gameLogic.shotsPerSecond : shootAnim.length * 0.2f;
            }

            uiManager.SpawnShoot(playerObj.transform, false);
        }
        private IEnumerator BlockInput()
        {
            // Counts the shared timer down once per frame and releases movement when it reaches
            // zero or below.
            while (blockInputTimer > 0)
            {
                blockInputTimer -= Time.deltaTime;
                yield return null;
            }
            blockInput = false;
        }
        // --------------------------------------------------------- //
        public void Debug_MaschineGun()
        {
            // Each call flips the debug machine-gun mode that Shoot reads for the cooldown.
            debug_MaschineGun = debug_MaschineGun == true ? false : true;
        }
    }
}
