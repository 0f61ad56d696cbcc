#region Title
//
// Wheel_Enemy.cs
//
//
// This file is structured to have the ships derived from each other
// and have different implementations in the base class. This way we
// have code reusability 
//
#endregion
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Yumenikki_WitchMiniGame.EnemyManager;

namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// Boss enemy. It slides in from the right, then zigzags back and forth along eight waypoints,
    /// firing on a timer with random rest breaks. When it dies it drops a heart, raises its stored
    /// health and speed for the next spawn, and returns itself to the pool.
    /// </summary>
    public class EnemyBossShip : BaseShip
    {
        private bool movingForward = true, moving;
        PlayerBullet playerBullet;
        float fireRate, elapsedTime;

        /// <summary>
        /// randombreakTime counts down to the next rest. pauseTime counts down the rest itself, and
        /// during that rest firing stops but Move still runs.
        /// </summary>
        float randombreakTime, pauseTime;

        #region Boss Specific Vars
        #region Boss HP and Speed Up Hack Vars
        /// <summary>
        /// These carry the boss's growing stats across pooled respawns. Each death adds the
        /// GameManager increments to them and writes them back into shipElements.
        /// </summary>
        int storedLife;
        float storedSpeed;
        #endregion
        #region Boss Flash Sprites Vars
        /// <summary>
        /// Material taken from the Image in Awake; FlashSprite tweens its "_FlashAmount" float.
        /// </summary>
        Material spriteMat;
        #endregion
        #region Boss Move in Circles Vars
        bool paused;
        int nextWayPoint;

        /// <summary>
        /// x steps down by 2 from 7 to -7 while y alternates between -2.5 and 2, giving a zigzag
        /// across the screen that starts at the entry line x = 7.
        /// </summary>
        Vector3 positionA = new Vector3(7f, -2.5f, 0f);
        Vector3 positionB = new Vector3(5f, 2f, 0f);
        Vector3 positionC = new Vector3(3f, -2.5f, 0f);
        Vector3 positionD = new Vector3(1f, 2f, 0f);
        Vector3 positionE = new Vector3(-1f, -2.5f, 0f);
        Vector3 positionF = new Vector3(-3f, 2f, 0f);
        Vector3 positionG = new Vector3(-5f, -2.5f, 0f);
        Vector3 positionH = new Vector3(-7f, 2f, 0f);

        /// <summary>
        /// Filled in OnEnable only while it holds fewer than 4 points. Death and game over clear
        /// it, so the next enable refills it in A-to-H order.
        /// </summary>
        List<Vector3> pathPoints = new List<Vector3>();

        /// <summary>
        /// Created empty in Awake so OnEnable and OnDisable can always call Play and Pause on it.
        /// </summary>
        Sequence moveBoss;
        #endregion
        #endregion

        #region Shooting Vars
        /// <summary>
        /// Pool key passed to Fire for each boss shot.
        /// </summary>
        string bulletName = "EnemyBullet_Boss";
        #endregion

        #region Life Up Item Vars
        /// <summary>
        /// Pool key of the heart dropped where the boss dies.
        /// </summary>
        string itemName = "Heart";
        #endregion

        bool firstSpawn = true;

        #region Unity Methods
        private void OnEnable()
        {
            // Cleared on every spawn from the pool so the death branch in OnTriggerEnter2D can run
            // once for this life.
            alreadyDead = false;

            Debug.Log("BOSS Enabled!");

            // Sets the animator's "Enemy" integer to this ship's animatorIndex, but only when an
            // item name and an animator are both present.
            if (shipElements.itemName != string.Empty && shipElements.animator != null)
            {
                shipElements.animator.SetInteger("Enemy", shipElements.animatorIndex);
            }

            // The fire interval in seconds is read from the enemy manager once per enable and is
            // not refreshed during this spawn.
            fireRate = EnemyManager.instance.GetSpawnTime();

            // Registered so StageManager.ResetObjects can return the boss to the pool at game over
            // or reset.
            StageManager.instance.AddShip(this);

            // After a death or a game over the list is empty (count 0), so it is refilled here;
            // otherwise the existing path is kept and the sequence resumes.
            if (pathPoints.Count<4)
            {
                movingForward = true;

                pathPoints.Add(positionA);
                pathPoints.Add(positionB);
                pathPoints.Add(positionC);
                pathPoints.Add(positionD);
                pathPoints.Add(positionE);
                pathPoints.Add(positionF);
                pathPoints.Add(positionG);
                pathPoints.Add(positionH);
            }
            else
            {
                moveBoss.Play();
            }
        }

        private void OnDisable()
        {
            moveBoss.Pause();
        }

        // Update is called once per frame
        void Update()
        {
            // At game over the path is cleared and the flash coroutine stopped. The early return
            // also keeps Move from indexing the now empty list.
            if (!StageManager.instance.IsPlaying() && StageManager.instance.IsGameOver())
            {
                pathPoints.Clear();
                StopAllCoroutines();
                moving = false;
                return;
            }

            // Entry phase: right of x = 7 the boss only slides left and does not shoot or follow
            // the path.
            if (transform.position.x >= 7)
            {
                transform.position += Vector3.left * shipElements.speed * Time.deltaTime;
            }
            else
            {
                // While resting, the else-if is skipped, so elapsedTime does not grow. Example:
                // with fireRate 2, elapsedTime builds over the frames and the boss fires once it
                // passes 2, then restarts from 0.
                if (pauseTime>0f)
                {
                    pauseTime-=Time.deltaTime;
                }
                else if ((elapsedTime += Time.deltaTime) > fireRate)
                {
                    SoundManager.instance.PlayBossShootSE();

                    elapsedTime = 0;
                    Fire(bulletName);
                }

                // randombreakTime starts at 0, so the first frame past x = 7 at once schedules a
                // rest of bossRestTime. After that, a new rest follows each random interval.
                if (randombreakTime>0f)
                {
                    randombreakTime -= Time.deltaTime;
                }
                else
                {
                    // Casting the lower bound selects the float overload of Random.Range, so the
                    // interval can be fractional.
                    randombreakTime = Random.Range((float)GameManager.instance.bossLowerTimeLimit, 
                                                    GameManager.instance.bossUpperTimeLimit);

                    pauseTime = GameManager.instance.bossRestTime;
                }          

                Move();
            }
        }
        #endregion

        #region Unity Collision Detection
        /// <summary>
        /// Steps toward the current waypoint and advances the index once within 0.1 of it. At the
        /// last point the list is reversed and the index reset to 0. Example: at H (index 7) the
        /// reversed list puts H at index 0, which is already reached, so the next frame moves on to
        /// index 1, which is G.
        /// </summary>
        void Move()
        {
            if (Vector3.Distance(pathPoints[nextWayPoint], transform.position) > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, pathPoints[nextWayPoint], 
                                                        Time.deltaTime * shipElements.speed);
            }else if(nextWayPoint >= pathPoints.Count - 1)
            {
                pathPoints.Reverse();

                nextWayPoint = 0;
            }
            else
            {
                nextWayPoint++;
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Hits are ignored until the boss crosses the attackable x, so it cannot be hurt
            // during its entry.
            if (transform.position.x > EnemyManager.instance.GetAttackableX())
                return;

            if (collision.CompareTag("PlayerBullet"))
            {
                if (playerBullet == null)
                    playerBullet = collision.GetComponent<PlayerBullet>();

                // A fresh flash starts on every hit; FlashSprite kills any tween still running on
                // the material.
                StartCoroutine(FlashSprite());
                Damaged(playerBullet.GetBulletDamage());

                SoundManager.instance.PlayEnemyCollisionSE();

                // Return to Pool
                if (shipElements.life <= 0 && !alreadyDead)
                {
                    // The alreadyDead check keeps the death steps to one run even if more bullets
                    // land before the object is pooled.
                    SoundManager.instance.PlayBossDeathSE();

                    EnemyManager.instance.PopEnemyDeath(transform.position);
                    moving = false;
                    alreadyDead = true;
                    pathPoints.Clear();

                    // Example: initial health 100 with an increment of 50 gives 150 on the next
                    // spawn and 200 on the one after. The life is written back now so the pooled
                    // boss returns at full strength.
                    storedLife += GameManager.instance.bossIncrementalHealth;
                    shipElements.life = storedLife;

                    storedSpeed += GameManager.instance.bossIncrementalSpeed;
                    shipElements.speed = storedSpeed;

                    #region Life Up After Death Spawn
                    GameObject heart = PoolManager.instance.PopFromPool(itemName);

                    heart.transform.position = transform.position;

                    heart.SetActive(true);
                    #endregion

                    // Each boss kill shortens the enemy manager's spawn time.
                    EnemyManager.instance.ShortenSpawnTime();

                    StageManager.instance.AddScore(shipElements.score);
                    StageManager.instance.RemoveShip(this);

                    // Pooling deactivates the boss, which triggers OnDisable and pauses moveBoss.
                    PoolManager.instance.PushToPool(shipElements.itemName, gameObject);
                }
            }
            
        }
        #endregion

        /// <summary>
        /// Runs once per pooled instance, before its first OnEnable. The stats are seeded only
        /// here, so later spawns keep the incremented values.
        /// </summary>
        private void Awake()
        {
            GameManagerSetData();

            var img = GetComponent<Image>();
            spriteMat = img.material;

            moveBoss = DOTween.Sequence();
        }

        void GameManagerSetData()
        {
            shipElements.accel = GameManager.instance.bossShip.accel;
            shipElements.speed = GameManager.instance.bossShip.speed;
            shipElements.life = GameManager.instance.bossInitialHealth;
            shipElements.score = GameManager.instance.bossShip.score;

            storedLife = GameManager.instance.bossInitialHealth;
            storedSpeed = GameManager.instance.bossShip.speed;
        }

        #region Boss HP UI Methods

        /// <summary>
        /// Alternates _FlashAmount between 0 and 1 five times. The waits add up to 0.31 s, and with
        /// the last 0.1 s tween the whole flash takes about 0.41 s.
        /// </summary>
        IEnumerator FlashSprite()
        {
            // On damage flash 0.01
            spriteMat.DOKill();
            spriteMat.DOFloat(0f, "_FlashAmount", 0.01f);

            yield return new WaitForSeconds(0.01f);

            // Flash down
            spriteMat.DOFloat(1f, "_FlashAmount", 0.1f);

            yield return new WaitForSeconds(0.1f);

            spriteMat.DOFloat(0f, "_FlashAmount", 0.1f);

            yield return new WaitForSeconds(0.1f);

            spriteMat.DOFloat(1f, "_FlashAmount", 0.1f);

            yield return new WaitForSeconds(0.1f);
            // Flash down
            spriteMat.DOFloat(0f, "_FlashAmount", 0.1f);
        }
        #endregion
    }
}
