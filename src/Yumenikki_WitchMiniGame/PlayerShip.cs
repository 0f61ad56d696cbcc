/*
 * Controls the player's ship: firing with a cooldown, moving within four margin transforms, taking
 * damage from enemies and enemy bullets, and flashing its material when hit. Start runs
 * ReadyToPlay and subscribes it to StageManager.ReadyToPlay, so each time that event is raised,
 * speed goes back to 7, life to 3, invincibility is cleared and the flash is reset. Each hit goes
 * through Damaged, Blink and CheckGameOver. CheckGameOver either starts the game-over coroutine or
 * respawns the ship at startPosition with 1.5 s of invincibility. Update does nothing unless
 * StageManager reports play.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_WitchMiniGame
{
    public class PlayerShip : BaseShip
    {
        public string bulletName = "PlayerBullet";
        public GameObject bullet;
        [SerializeField] private Transform leftMargin;
        [SerializeField] private Transform rightMargin;
        [SerializeField] private Transform upMargin;
        [SerializeField] private Transform downMargin;
        private float itemEffectTime;
        private float itemEffectSpeed;
        private int shotCount;
        [SerializeField] private Transform startPosition;
        /// <summary>
        /// Awake overwrites this value from GameManager, so the range only limits inspector
        /// editing. The shot cooldown is 0.3 / fireRate seconds.
        /// </summary>
        [Range(1f, 10f)][SerializeField] private float fireRate;
        private Image img;
        private Material spriteMat;
        private int MaxLife = 5;
        private int maxShotCount = 10;
        private float resetTimer = 3f;

        private WaitForEndOfFrame WaitItemEffectTime = new WaitForEndOfFrame();
        private bool canMove = true;
        private bool canShoot = true;
        private Coroutine blinkRoutine;
        private string MenuXAxis = "MainMenuXAxis";
        private string MenuYAxis = "MainMenuYAxis";

        private void Start()
        {
            ReadyToPlay();
            StageManager.ReadyToPlay += new StageManager.onReady(ReadyToPlay);

            // The axis names depend on the controller type read at Start; a PS4 pad uses its own
            // axis names.
            if (InputManager.CurrentControllerType == InputManager.ControllerTypes.PS4)
            {
                MenuXAxis = "MainMenuXAxisPS4";
                MenuYAxis = "MainMenuYAxisPS4";
            }
            else
            {
                MenuXAxis = "MainMenuXAxis";
                MenuYAxis = "MainMenuYAxis";
            }
        }

        void Update()
        {
            if (!StageManager.instance.IsPlaying())
            {
                return;
            }

            Fire();
            Navigate();
        }
        private void ResetBulletCooldown()
        {
            if (Time.time > resetTimer)
            {
                shotCount = 0;
                resetTimer = Time.time + 3f;
            }
        }
        private void Fire()
        {
            // A shot sets canShoot to false and schedules ResetBulletFireRate by name through
            // Invoke. fireRate 3 gives a 0.1 s gap and fireRate 1 a 0.3 s gap, and holding the
            // button fires each time the gap ends.
            if (ShootButton() && canShoot)
            {
                canShoot = false;
                Invoke("ResetBulletFireRate", 0.3f / fireRate);
                Fire(bulletName);
                shotCount++;
            }
        }

        private bool ShootButton()
        {
            if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
            {
                return Input.GetKey(KeyCode.Space);
            }
            else
            {
                // With a keyboard only Space fires; with any other controller type, either the
                // InputManager.Knife button or Space fires.
                return InputManager.Knife || Input.GetKey(KeyCode.Space);
            }
        }

        private void ResetBulletFireRate()
        {
            canShoot = true;
        }

        private void Navigate()
        {
            // While strictly inside the four margins, both the stick and the D-pad apply on both
            // axes, with D-pad input scaled by 1/6.
            if (canMove)
            {
                if (transform.position.x < rightMargin.position.x && transform.position.x > leftMargin.position.x &&
                    transform.position.y < upMargin.position.y && transform.position.y > downMargin.position.y)
                {
                    transform.position += new Vector3(Input.GetAxisRaw(MenuXAxis), Input.GetAxisRaw(MenuYAxis))
                        * (shipElements.speed + itemEffectSpeed) * Time.deltaTime;
                    transform.position += new Vector3(InputManager.DPadX / 6f, InputManager.DPadY / 6f)
                        * (shipElements.speed + itemEffectSpeed) * Time.deltaTime;
                }
                else
                {
                    // Once the ship is on or beyond a margin, each axis moves only when its input
                    // points toward a limit the ship is still inside. Pushing right at the right
                    // edge stops x, while pushing left still works. On each axis the stick wins
                    // over the D-pad through the else-if.
                    if ((Input.GetAxisRaw(MenuXAxis) > 0f && transform.position.x < rightMargin.position.x) ||
                        (Input.GetAxisRaw(MenuXAxis) < 0f && transform.position.x > leftMargin.position.x))
                    {
                        transform.position += new Vector3(Input.GetAxisRaw(MenuXAxis), 0f)
                            * (shipElements.speed + itemEffectSpeed) * Time.deltaTime;
                    }
                    else if ((InputManager.DPadX > 0f && transform.position.x < rightMargin.position.x) ||
                        (InputManager.DPadX < 0f && transform.position.x > leftMargin.position.x))
                    {
                        transform.position += new Vector3(InputManager.DPadX / 6f, 0f)
                            * (shipElements.speed + itemEffectSpeed) * Time.deltaTime;
                    }

                    if ((Input.GetAxisRaw(MenuYAxis) > 0f && transform.position.y < upMargin.position.y) || 
                        (Input.GetAxisRaw(MenuYAxis) < 0f && transform.position.y > downMargin.position.y))
                    {
                        transform.position += new Vector3(0f, Input.GetAxisRaw(MenuYAxis))
                            * (shipElements.speed + itemEffectSpeed) * Time.deltaTime;
                    }
                    else if ((InputManager.DPadY > 0f && transform.position.y < upMargin.position.y) ||
                        (InputManager.DPadY < 0f && transform.position.y > downMargin.position.y))
                    {
                        transform.position += new Vector3(0f, InputManager.DPadY / 6f)
                            * (shipElements.speed + itemEffectSpeed) * Time.deltaTime;
                    }
                }
            }
        }

        /// <summary>
        /// Damaged runs before CheckGameOver so the life check sees the reduced value. An enemy
        /// costs 1 life, and a bullet costs the damage its BaseBullet reports.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!invincible)
            {
                if (collision.CompareTag("Enemy"))
                {
                    EnemyManager.instance.PopEnemyDeath(transform.position);
                    SoundManager.instance.PlayPlayerCollisionSE();
                    Damaged(1);
                    Blink();
                    UIManager.instance.PlayerShipDamaged();
                    CheckGameOver();
                }
                if (collision.CompareTag("EnemyBullet"))
                {
                    EnemyManager.instance.PopEnemyDeath(transform.position);
                    SoundManager.instance.PlayPlayerCollisionSE();
                    Damaged(collision.GetComponent<BaseBullet>().GetBulletDamage());
                    Blink();
                    UIManager.instance.PlayerShipDamaged();
                    CheckGameOver();
                }
            }
        }

        /// <summary>
        /// Repeats the hit handling for ongoing overlaps, so a contact that began during
        /// invincibility still does damage once invincibility ends.
        /// </summary>
        private void OnTriggerStay2D(Collider2D collision)
        {
            if (!invincible)
            {
                if (collision.CompareTag("Enemy"))
                {
                    EnemyManager.instance.PopEnemyDeath(transform.position);
                    SoundManager.instance.PlayPlayerCollisionSE();
                    Damaged(1);
                    Blink();
                    UIManager.instance.PlayerShipDamaged();
                    CheckGameOver();
                }
                if (collision.CompareTag("EnemyBullet"))
                {
                    EnemyManager.instance.PopEnemyDeath(transform.position);
                    SoundManager.instance.PlayPlayerCollisionSE();
                    Damaged(collision.GetComponent<BaseBullet>().GetBulletDamage());
                    Blink();
                    UIManager.instance.PlayerShipDamaged();
                    CheckGameOver();
                }
            }
        }

        /// <summary>
        /// Respawn puts the ship back at startPosition and gives 1.5 s of invincibility through
        /// Invoke. The invincibility also keeps OnTriggerStay2D from taking a life every physics
        /// step.
        /// </summary>
        private void Respawn()
        {
            transform.position = startPosition.position;
            canMove = true;
            invincible = true;
            Invoke("RemoveInvincibility", 1.5f);
        }

        private void RemoveInvincibility()
        {
            invincible = false;
        }

        private void CheckGameOver()
        {
            // The IsGameOver check keeps the game-over coroutine from starting twice. The flash is
            // set to 0 so the ship is not left partly lit.
            if (shipElements.life <= 0 && !StageManager.instance.IsGameOver())
            {
                StartCoroutine(StageManager.instance.GameOver());
                spriteMat.SetFloat("_FlashAmount", 0f);
            }
            else
            {
                Respawn();
            }
        }

        public void GetHeart()
        {
            // A heart raises life by 1 up to MaxLife (5). At 5 the pickup has no effect and the UI
            // is not told.
            if (shipElements.life < MaxLife)
            {
                shipElements.life += 1;
                UIManager.instance.PlayerShipHealthUp();
            }
        }

        private void ReadyToPlay()
        {
            invincible = false;
            spriteMat.SetFloat("_FlashAmount", 0f);
            // These fixed values replace the speed and life that Awake took from GameManager each
            // time a stage is readied. resetTimer is moved to 1 s from now.
            shipElements.speed = 7f;
            shipElements.accel = 0f;
            shipElements.life = 3;
            resetTimer = Time.time + 1f;
        }

        private void Awake()
        {
            GameManagerSetData();
            // The Image and its material are cached here, before Start, because ReadyToPlay in
            // Start already sets _FlashAmount on spriteMat.
            img = GetComponent<Image>();
            spriteMat = img.material;
        }

        private void GameManagerSetData()
        {
            fireRate = GameManager.instance.fireRate;
            shipElements.accel = GameManager.instance.playerShip.accel;
            shipElements.speed = GameManager.instance.playerShip.speed;
            shipElements.life = GameManager.instance.playerShip.life;
            shipElements.score = GameManager.instance.playerShip.score;
        }

        public void Blink()
        {
            // Stopping the previous coroutine keeps two flash sequences from taking turns tweening
            // the same material.
            if (blinkRoutine != null)
            {
                StopCoroutine(blinkRoutine);
            }
            blinkRoutine = StartCoroutine(FlashSprite());
        }

        private IEnumerator FlashSprite()
        {
            // DOKill drops tweens still running on the material. _FlashAmount then goes from 0 to
            // 1 and back three times at 0.3 s per step, about 1.8 s in all, and ends at 0.
            spriteMat.DOKill();
            spriteMat.DOFloat(1f, "_FlashAmount", 0.3f);
            yield return new WaitForSeconds(0.3f);
            spriteMat.DOFloat(0f, "_FlashAmount", 0.3f);
            yield return new WaitForSeconds(0.3f);
            spriteMat.DOFloat(1f, "_FlashAmount", 0.3f);
            yield return new WaitForSeconds(0.3f);
            spriteMat.DOFloat(0f, "_FlashAmount", 0.3f);
            yield return new WaitForSeconds(0.3f);
            spriteMat.DOFloat(1f, "_FlashAmount", 0.3f);
            yield return new WaitForSeconds(0.3f);
            spriteMat.DOFloat(0f, "_FlashAmount", 0.3f);
        }
    }
}
