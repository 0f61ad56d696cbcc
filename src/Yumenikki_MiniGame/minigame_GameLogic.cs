/*
 * Runs the rules of the nasu minigame as one scene-wide instance. Init resets state and starts the
 * music, UI, enemy factory and timers, then a warm-up coroutine spawns the first enemy and sets
 * runGame. From then on, each unpaused frame Update counts play time, shortens the enemy spawn
 * interval, ticks the bonus timers, and spawns birds and enemies when their timers run out. Other
 * objects report nasu catches, bird and enemy hits and destroyed enemies through the public
 * methods, which change score, hit points and bonus counters and can start a bonus. When hit
 * points reach zero, GameOver stops the round, and after seven seconds any key reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_MiniGame
{
    public class minigame_GameLogic : MonoBehaviour
    {
        public minigame_UiManager uiManager;
        public minigame_SoundHandler soundHandler;
        public minigame_EnemyFactory enemyFactory;
        public bool debugMode;
        public bool specialSprite;
        // --------------------------------------------------------- //
        [Space]
        [Header("Bird Setup")]
        [Range(7, 20), Tooltip("How much time it takes at least until the bird appears. (In seconds)")]
        public float randomBirdTimeMin;
        [Range(8, 60), Tooltip("How much time it can take until the bird appears. (In seconds)")]
        public float randomBirdTimeMax;
        [Range(1, 10), Tooltip("How fast the bird moves.")]
        public float birdSpeed;
        // --------------------------------------------------------- //
        [Space]
        [Header("Nasu Setup")]
        [Range(0, 100), Tooltip("Chance that the golden nasu appears. (In %)")]
        public float goldenNasuChance;
        [Range(1, 10), Tooltip("How fast the nasu is falling.")]
        public float nasuSpeed;
        [Range(1, 10), Tooltip("How fast the the player shall move.")]
        public float moveSpeed = 2.0f;
        [Range(0.2f, 5), Tooltip("How fast the the player can shoot.")]
        public float shotsPerSecond = 0.2f;
        [Range(1, 3), Tooltip("How fast enemies can move from the beginning.")]
        public float enemyBaseSpeed = 2.0f;
        [Range(3, 10), Tooltip("The highest speed enemies can get.")]
        public float maxEnemySpeed = 3.0f;
        // --------------------------------------------------------- //
        [Space]
        [Header("Game Setup")]
        [Header("Player")]
        [Range(1, 20), Tooltip("How many hit points the player has from the beginning.")]
        public int playerStartHitPoints;
        [Range(1, 5), Tooltip("How long the player is invincible once he gets hit by an enemy.")]
        public float invincibleTimer;
        [Range(1, 10), Tooltip("How fast the bullet of the player shall move.")]
        public float baseBulletSpeed;
        [Header("Enemies")]
        [Range(5, 30), Tooltip("How long it takes in the beginning until the next enemy spawns. (In seconds)")]
        public float enemySpawnTime;
        [Range(1, 4.9f), Tooltip("The minimum reduced spawn time for enemies..")]
        public float minSpawnTime;
        [Range(1, 60), Tooltip("After how much time shall the spawn time for enemies be reduced. (In seconds)")]
        public float reduceSpawnTimeAfterSeconds;
        [Range(0.5f, 2), Tooltip("By how much time shall the enemy spawn timer be reduced.")]
        public float reduceSpawnTimeBy;
        [Range(0.1f, 0.5f), Tooltip("How much shall the possible speed for new enemies be increased.")]
        public float increaseEnemyPossibleMoveSpeedBy;
        [Range(1, 5), Tooltip("Increase the the possible speed of enemies with every x. spawned enemy.")]
        public int increaseSpeedWithEveryXenemy;
        [Header("Bonus")]
        [Range(5, 30), Tooltip("How long the bonus shall last. (In seconds)")]
        public float bonusTime;
        [Tooltip("In case we trigger an another bonus and we're still in bonus time, shall the time be added? If not it will restart the timer.")]
        public bool multipleBonusAdditive;
        [Range(5, 30), Tooltip("How many seconds shall be added to the bonus timer.")]
        public float additiveBonusTime;
        [Range(1.5f, 5), Tooltip("Multiplicator value for increasing points when points-bonus is active.")]
        public float pointsMulti = 1.5f;
        [Range(1.5f, 3), Tooltip("How much faster shall the player walk when walk-bonus is active.")]
        public float walkSpeedMulti = 1.5f;
        [Range(0.1f, 0.5f), Tooltip("By how many seconds shall the shoot cooldown be reduced when shoot-bonus is active.")]
        public float shootCoolDownReduce = 0.1f;
        [Tooltip("In which ways the player can trigger the bonus.")]
        public List<BonusTrigger> activateBonusWhen = new List<BonusTrigger>();
        [Tooltip("In case we can trigger the bonus by killing enemies, do we need to kill enemies in time?")]
        public bool enemyBonusInTime;
        [Range(1, 5), Tooltip("In case we need to kill enemies in time, how many seconds do we have?")]
        public float enemyBonusTime;
        [Tooltip("Shall the timer to kill enemies be reseted with each enemy we kill?")]
        public bool resetBonusTimeOnHit;
        [Tooltip("The type of bonus the player will get once the bonus is active. Will be changed at runtime if random bonus is active.")]
        public BonusType bonusType;
        [Tooltip("Randomizes the bonus the player can get.")]
        public bool randomBonusType;
        [Tooltip("The bonus type the player can get when bonus is randomized.")]
        public List<BonusType> randomBonusTypes = new List<BonusType>();
        // --------------------------------------------------------- //
        [Space]
        [Header("Score Setup")]
        [Range(1, 100)]
        public int mochiPoints_Big;
        [Range(1, 100)]
        public int mochiPoints_Middle;
        [Range(1, 100)]
        public int mochiPoints_Small;
        [Range(1, 100)]
        public int mandarinPoints;
        [Range(1, 100)]
        public int smallMandarinPoints;
        [Range(1, 100)]
        public int normalNasuScore;
        [Range(1, 100)]
        public int goldNasuScore;
        // --------------------------------------------------------- //
        public static bool runGame = false;
        [Space]
        public bool gameOver;

        [HideInInspector]
        public int highscore;
        // --------------------------------------------------------- //
        [Space]
        [Header("Serialized Privates")]
        [SerializeField]
        private int score;
        [SerializeField]
        private int playerHitPoints;
        [HideInInspector]
        public float increasedEnemySpeed;
        // --------------------------------------------------------- //
        public int Score
        {
            get { return score; }
        }
        public bool Paused
        {
            get { return paused; }
        }
        /// <summary>
        /// Whole seconds of unpaused play time, used with lastTimeChangedSpawnTime to shorten the
        /// spawn interval in steps.
        /// </summary>
        private int seconds;
        private int lastTimeChangedSpawnTime;
        /// <summary>
        /// Counts normal nasu catches toward the CatchNasu5 bonus and goes back to zero when it
        /// reaches 3.
        /// </summary>
        private int nasuBonusCounter;
        /// <summary>
        /// Counts destroyed enemies toward the KilledEnemies_10 bonus. It is cleared when it
        /// reaches 10 or when the timed window runs out.
        /// </summary>
        private int enemyBonusCounter;
        private int enemySpawnCounter;
        // --------------------------------------------------------- //
        private float playTime;
        private float birdTimer;
        private float enemyTimer;
        /// <summary>
        /// Seconds of bonus left. It is also handed to the player as the invincibility duration.
        /// </summary>
        private float bonusTimer;
        /// <summary>
        /// Window for the timed enemy-kill bonus, counted down in Update only while
        /// runEnemyBonusTimer is set.
        /// </summary>
        private float enemyBonusTimer;
        [HideInInspector]
        public bool bonusActive;
        // --------------------------------------------------------- //
        private bool gameOverInputDelay;
        private bool initialized;
        private bool runEnemyBonusTimer;
        private bool paused;
        private static minigame_GameLogic _instance;

        public static minigame_GameLogic Instance
        {
            get { return _instance; }
        }
        public static bool warmupDone = false;
        // --------------------------------------------------------- //
        private void Awake()
        {
            // Keeps the first instance as the singleton. A later copy destroys its whole
            // GameObject, not just this component.
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
            }
            else
            {
                _instance = this;
            }
        }
        // --------------------------------------------------------- //
        public void Pause()
        {
            enemyFactory.Pause();
            paused = true;
            uiManager.Pause();
        }
        public void Resume()
        {
            // ResumeTest is invoked by name after 0.1 s, so renaming it breaks resuming. Until it
            // runs, paused stays true and both Update methods keep returning early.
            Invoke("ResumeTest", 0.1f);
        }
        public void ResumeTest()
        {
            paused = false;
            enemyFactory.Resume();
            uiManager.Resume();
        }
        public void CoughtNasu(GameObject nasu, bool gold)
        {
            soundHandler.PlaySFX(gold == true ? SFX.NasuGold : SFX.NasuNormal);
            score += gold == true ? goldNasuScore : normalNasuScore;
            uiManager.SetScoreUI(score);

            uiManager.ReturnNasu(nasu.GetComponent<SpriteRenderer>(), true);
            // Only normal nasu count here. Each one restores a hit point (capped), and every third
            // catch resets the counter and starts a bonus, e.g. catches 1, 2 and 3 give up to
            // three lives and one bonus.
            if (activateBonusWhen.Contains(BonusTrigger.CatchNasu5) && gold == false)
            {
                nasuBonusCounter++;
                EarnLife();

                if (nasuBonusCounter == 3)
                {
                    nasuBonusCounter = 0;
                    BonusActive();
                }
            }
            // A golden nasu restores a hit point and starts a bonus at once, without touching the
            // counter.
            if (activateBonusWhen.Contains(BonusTrigger.CatchGoldenNasu) && gold)
            {
                EarnLife();
                BonusActive();
            }
        }
        public void DropNasu(bool goldenNasu)
        {

        }
        /// <summary>
        /// The bullet always goes back to its pool. If the bird still carries a nasu, that nasu
        /// starts falling and is reparented under activeObjects so it no longer moves with the
        /// bird. The reference is then cleared so a second hit cannot release it again.
        /// </summary>
        public void HitBird(GameObject bullet)
        {
            uiManager.bulletFactory.ReturnBullet(bullet.GetComponent<minigame_Bullet>());
            if (uiManager.birdInstance.currentNasu != null)
            {
                if(uiManager.birdInstance.currentNasuGold == true)
                {
                    uiManager.AttachNasuTrail(uiManager.birdInstance.currentNasu.transform);
                }
                uiManager.nasuFactory.ActivateNasu(uiManager.birdInstance.currentNasu);
                uiManager.birdInstance.currentNasu.transform.SetParent(uiManager.activeObjects);
                uiManager.birdInstance.currentNasu = null;
            }
        }
        public void HitEnemy()
        {
            soundHandler.PlaySFX(SFX.Hurt);
            playerHitPoints--;
            uiManager.UpdateHitPoints(playerHitPoints, playerStartHitPoints);
            // Any value at or below zero ends the game, so extra hits in the same frame do not
            // skip GameOver.
            if (playerHitPoints <= 0)
            {
                GameOver();
            }
        }
        public void EarnLife()
        {
            // Caps hit points at playerStartHitPoints, so a catch at full health changes nothing.
            if(playerHitPoints < playerStartHitPoints)
            {
                playerHitPoints++;
                uiManager.UpdateHitPoints(playerHitPoints, playerStartHitPoints);
            }
        }
        public void EnemyHitBullet(GameObject bullet)
        {
            uiManager.bulletFactory.ReturnBullet(bullet.GetComponent<minigame_Bullet>());
        }
        public void DestroyedEnemy(EnemyType type)
        {
            // Enemy types not listed here add no score but still count toward the kill bonus
            // below.
            switch (type)
            {
                case EnemyType.Mochi_Big:
                    AddScore(mochiPoints_Big);
                    break;
                case EnemyType.Mochi_Middle:
                    AddScore(mochiPoints_Middle);
                    break;
                case EnemyType.Mochi_Small:
                    AddScore(mochiPoints_Small);
                    break;
                case EnemyType.Mandarine:
                    AddScore(mandarinPoints);
                    break;
                case EnemyType.SmallMandarine:
                    AddScore(smallMandarinPoints);
                    break;
            }

            if (activateBonusWhen.Contains(BonusTrigger.KilledEnemies_10))
            {
                // In timed mode, the first kill opens a window of enemyBonusTime seconds and kills
                // inside it are counted; Update clears the counter when the window runs out.
                // Without resetBonusTimeOnHit, all ten kills must fit in one window, e.g. 3 s from
                // the first kill. With it, each kill restarts the 3 s.
                if (enemyBonusInTime == true)
                {
                    if (runEnemyBonusTimer == false)
                    {
                        enemyBonusTimer = enemyBonusTime;
                    }
                    runEnemyBonusTimer = true;

                    // Given the inspector range of 1 to 5 seconds, this holds right after the
                    // window opens, so the opening kill is counted too.
                    if (enemyBonusTimer > 0)
                    {
                        enemyBonusCounter++;
                        if (resetBonusTimeOnHit == true)
                        {
                            enemyBonusTimer = enemyBonusTime;
                        }

                        if (enemyBonusCounter == 10)
                        {
                            enemyBonusCounter = 0;
                            BonusActive();
                        }
                    }
                }
                else
                {
                    enemyBonusCounter++;
                    if (enemyBonusCounter == 10)
                    {
                        enemyBonusCounter = 0;
                        BonusActive();
                    }
                }
            }
        }
        // --------------------------------------------------------- //
        private void GameOver()
        {
            // Clearing runGame stops the main Update branch and the input handler. The gameOver
            // branch in Update then waits for a key.
            soundHandler.PlayMusic(Music.GameOver, false, false);
            gameOverInputDelay = true;
            runGame = false;
            gameOver = true;
            StartCoroutine(GameOverInputDelay());

            // A new best score goes to the Steam leaderboard and to SaveNasuHighscore. The
            // highscore field itself is not changed here.
            if (score > highscore)
            {
                SteamLeaderboard.UpdateScore(score);
                GameManagerScript.Instant.SaveNasuHighscore(score);
            }
        }
        private IEnumerator GameOverInputDelay()
        {
            yield return new WaitForSeconds(7);
            gameOverInputDelay = false;
        }
        // --------------------------------------------------------- //
        private IEnumerator ShowWarmUp()
        {
            // Waits for the UI warm-up to finish, then spawns one enemy at once using the same
            // type and speed rule as Update. Only after that does it open the game loop by setting
            // warmupDone and runGame.
            yield return StartCoroutine(uiManager.ShowWarmUp());
            enemyFactory.SpawnEnemy(Random.Range(0, 100) % 2 == 0 ? EnemyType.Mochi_Big : EnemyType.Mandarine, Random.Range(enemyBaseSpeed, Mathf.Min(enemyBaseSpeed + increasedEnemySpeed, maxEnemySpeed)));
            warmupDone = true;
            runGame = true;
        }
        // --------------------------------------------------------- //
        private void BonusActive()
        {
            // The random bonus type is picked only when no bonus is running. A retrigger during a
            // bonus keeps the current type and only extends or restarts its time.
            if (bonusActive == false)
            {
                bonusActive = true;
                if(randomBonusType == true)
                {
                    bonusType = randomBonusTypes[Random.Range(0, randomBonusTypes.Count)];
                }
            }
            // Additive mode adds to what is left, even on the first trigger, when the timer is
            // zero or just below it, e.g. 0 + 10 = 10 s. Otherwise the timer goes back to
            // bonusTime.
            if(multipleBonusAdditive == true)
            {
                AddBonusTime(additiveBonusTime);
            }
            else
            {
                ResetBonusTimer();
            }

            uiManager.BonusActive();
            // The bonus time is copied to the player after the timer is updated, so a retrigger
            // also lengthens the player's invincibility.
            if (bonusType == BonusType.Invincibility)
            {
                uiManager.inputHandler.playerInstance.invincible = true;
                uiManager.inputHandler.playerInstance.invincibleTimer = bonusTimer;
                uiManager.inputHandler.playerInstance.Blink();
            }
        }
        // --------------------------------------------------------- //
        public void Init()
        {
            // The statics are cleared first because they are static and keep their values between
            // rounds. Hit points are set before the health bar is built from them, and the warm-up
            // coroutine starts only after the player is spawned.
            warmupDone = false;
            runGame = false;

            playerHitPoints = playerStartHitPoints;

            soundHandler.PlayGameMusic();
            uiManager.Init();
            uiManager.InitHealthBar(playerHitPoints);
            enemyFactory.Init();
            ResetBirdTimer();
            ResetEnemyTimer();
            uiManager.SpawnPlayer(specialSprite);
            initialized = true;
            StartCoroutine(ShowWarmUp());
            SteamLeaderboard.Init(SteamLeaderboard.LeaderboardName.supserNasu);
        }
        // --------------------------------------------------------- //
        private void Update()
        {
            // Nothing runs until Init and the warm-up are done. While paused, the early return
            // also freezes play time and every timer.
            if (!initialized || !warmupDone)
                return;

            if (runGame)
            {
                if (paused)
                    return;

                // --------------------------------------------------------- //
                playTime += Time.deltaTime;
                seconds = Mathf.FloorToInt(playTime);

                // Every reduceSpawnTimeAfterSeconds whole seconds, the spawn interval drops by
                // reduceSpawnTimeBy while it is still above minSpawnTime, e.g. 20 s dropping by 1
                // s every 10 s gives 19 s at 10 s and 18 s at 20 s. The last step can go below the
                // minimum, e.g. 5.4 - 1 = 4.4 against a minimum of 4.9.
                if (Mathf.Abs(lastTimeChangedSpawnTime - seconds) >= reduceSpawnTimeAfterSeconds)
                {
                    lastTimeChangedSpawnTime = seconds;
                    if (enemySpawnTime > minSpawnTime)
                    {
                        enemySpawnTime -= reduceSpawnTimeBy;
                    }
                }

                // The bonus ends one frame after the timer reaches zero or below, not on the frame
                // it crosses zero.
                if (bonusActive == true)
                {
                    if (bonusTimer > 0)
                    {
                        bonusTimer -= Time.deltaTime;
                    }
                    else
                    {
                        bonusActive = false;
                    }
                }

                // If the window expires before ten kills, the count restarts from zero and the
                // next kill opens a new window.
                if (runEnemyBonusTimer == true)
                {
                    if (enemyBonusTimer > 0)
                    {
                        enemyBonusTimer -= Time.deltaTime;
                    }
                    else
                    {
                        runEnemyBonusTimer = false;
                        enemyBonusCounter = 0;
                    }
                }

                // --------------------------------------------------------- //

                if (birdTimer > 0)
                {
                    birdTimer -= Time.deltaTime;
                }
                else
                {
                    soundHandler.PlaySFX(SFX.EagleAppears);
                    // Random.Range with ints returns 0 to 99, so a whole-number goldenNasuChance
                    // of 25 gives the golden nasu 25 of 100 outcomes.
                    uiManager.SpawnBird(Random.Range(0, 100) < goldenNasuChance ? true : false);
                    ResetBirdTimer();
                }

                if (enemyTimer > 0)
                {
                    enemyTimer -= Time.deltaTime;
                }
                else
                {
                    // Half of the 100 possible rolls are even, so both types are equally likely.
                    // Speed is random between enemyBaseSpeed and enemyBaseSpeed plus
                    // increasedEnemySpeed, capped at maxEnemySpeed, e.g. 2, 0.6 and 3 give 2 to
                    // 2.6.
                    enemyFactory.SpawnEnemy(Random.Range(0, 100) % 2 == 0 ? EnemyType.Mochi_Big : EnemyType.Mandarine, Random.Range(enemyBaseSpeed, Mathf.Min(enemyBaseSpeed + increasedEnemySpeed, maxEnemySpeed)));
                    enemySpawnCounter++;
                    // Every increaseSpeedWithEveryXenemy spawns, e.g. every third, the top of the
                    // speed range rises by increaseEnemyPossibleMoveSpeedBy.
                    if (enemySpawnCounter == increaseSpeedWithEveryXenemy)
                    {
                        enemySpawnCounter = 0;
                        increasedEnemySpeed += increaseEnemyPossibleMoveSpeedBy;
                    }
                    // Uses the current, possibly shortened, enemySpawnTime.
                    ResetEnemyTimer();
                }
            }

            // Runs every frame after game over, since runGame is false then. The restart key is
            // ignored until the seven-second delay has passed.
            if (gameOver)
            {
                enemyFactory.RemoveAllAnims();
                if (Input.anyKeyDown && gameOverInputDelay == false)
                {
                    GameManagerScript.Instant.LoadNewScene("minigame_NasuScene");
                }
            }
        }
        // --------------------------------------------------------- //
        private void AddBonusTime(float bonusTime)
        {
            bonusTimer += bonusTime;
        }
        private void ResetBonusTimer()
        {
            bonusTimer = bonusTime;
        }
        private void ResetBirdTimer()
        {
            birdTimer = Random.Range(randomBirdTimeMin, randomBirdTimeMax);
        }
        private void ResetEnemyTimer()
        {
            enemyTimer = enemySpawnTime;
        }
        private void AddScore(int value)
        {
            // The points bonus rounds down, e.g. 5 points with a 1.5 multiplier give 7.
            if (bonusActive == true && bonusType == BonusType.Points)
            {
                score += Mathf.FloorToInt(value * pointsMulti);
            }
            else
            {
                score += value;
            }

            uiManager.SetScoreUI(score);
        }
        // --------------------------------------------------------- //
        public void Debug_AddPoints()
        {
            AddScore(75);
        }
        public void Debug_SpawnBird()
        {
            // Zeroing the timer makes the next running frame spawn a bird and draw a new random
            // delay.
            birdTimer = 0;
        }
        public void Debug_ResetScore()
        {
            score = 0;
            uiManager.SetScoreUI(score);
        }
        public void Debug_RestoreHealth()
        {
            playerHitPoints = playerStartHitPoints;
            uiManager.UpdateHitPoints(playerHitPoints, playerStartHitPoints);
        }
        public void Debug_ResetHighscore()
        {
            highscore = 0;
            GameManagerScript.Instant.SaveNasuHighscore(highscore);
        }
    }
}
