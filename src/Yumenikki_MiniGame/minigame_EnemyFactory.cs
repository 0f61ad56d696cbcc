/*
 * Pools, spawns and updates jumping enemies of five types, and splits destroyed ones into smaller
 * pieces. Init fills one inactive list per type. SpawnEnemy takes from that list or instantiates
 * more, activates the enemy under activeObjects and adds it to activeEnemies; ReturnEnemy parks it
 * back under inactiveObjects. Update, while the game runs and isn't paused, calls UpdateMe on each
 * active enemy and counts down each destroy effect until it is removed. The four bounding
 * transforms are read by the enemies for turning and capping height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_MiniGame
{
    [System.Serializable]
    public class minigame_EnemyFactory : MonoBehaviour
    {
        public minigame_SoundHandler soundHandler;
        public minigame_GameLogic gameLogic;

        public GameObject enemyPrefab_Mochi_Big;
        public GameObject enemyPrefab_Mochi_Middle;
        public GameObject enemyPrefab_Mochi_Small;
        public GameObject mandarineEnemyPrefab;
        public GameObject smallMandarineEnemyPrefab;

        public GameObject enemyDestroyPrefab;

        public Transform inactiveObjects;
        public Transform activeObjects;

        public Transform topBoundingBox;
        public Transform bottomBoundingBox;
        public Transform leftBoundingBox;
        public Transform rightBoundingBox;

        public AnimationClip enemyDestroyClip;

        /// <summary>
        /// One inactive pool per type; SpawnEnemy takes index 0 and ReturnEnemy appends, so pooled
        /// enemies are reused oldest first.
        /// </summary>
        private List<minigame_Enemy> inactiveMochi_Big = new List<minigame_Enemy>();
        private List<minigame_Enemy> inactiveMochi_Middle = new List<minigame_Enemy>();
        private List<minigame_Enemy> inactiveMochi_Small = new List<minigame_Enemy>();
        private List<minigame_Enemy> inactiveMandarine = new List<minigame_Enemy>();
        private List<minigame_Enemy> inactiveSmallMandarine = new List<minigame_Enemy>();

        /// <summary>
        /// Enemies in play, the set Update drives; ReturnEnemy removes from it.
        /// </summary>
        private List<minigame_Enemy> activeEnemies = new List<minigame_Enemy>();

        /// <summary>
        /// Destroy effects still playing; each has a matching entry in enemyDestroyAnimTimer keyed
        /// by its instance ID.
        /// </summary>
        private List<GameObject> enemyDestroyAnims = new List<GameObject>();

        /// <summary>
        /// Only grows: nothing in this class removes entries, so its size equals the number of
        /// enemies created so far.
        /// </summary>
        private List<minigame_ObjectBase> objectInstances = new List<minigame_ObjectBase>();

        /// <summary>
        /// Seconds left for each destroy effect, keyed by GameObject instance ID and started at
        /// enemyDestroyClip.length.
        /// </summary>
        private Dictionary<int, float> enemyDestroyAnimTimer = new Dictionary<int, float>();

        //Small mandarine offsets
        private Vector3 sml1Offset = new Vector3(-0.5f, 0, 0);
        private Vector3 sml2Offset = new Vector3(-0.25f, 0.25f, 0);
        private Vector3 sml3Offset = new Vector3(-0.25f, -0.25f, 0);

        /// <summary>
        /// The smr offsets mirror the sml ones in x: a Mandarine destroyed at (3, 1, 0) leaves
        /// small ones at (2.5, 1), (2.75, 1.25) and (2.75, 0.75) heading left and at (3.5, 1),
        /// (3.25, 1.25) and (3.25, 0.75) heading right.
        /// </summary>
        private Vector3 smr1Offset = new Vector3(0.5f, 0, 0);
        private Vector3 smr2Offset = new Vector3(0.25f, 0.25f, 0);
        private Vector3 smr3Offset = new Vector3(0.25f, -0.25f, 0);

        public void Init()
        {
            // Twelve rounds, each making one enemy for every type that has a prefab, so each such
            // pool starts with 12 and up to 60 enemies are made; a null prefab leaves its pool
            // empty.
            for (int i = 0; i < 12; i++)
            {
                minigame_Enemy enemy = null;

                if (enemyPrefab_Mochi_Big != null)
                {
                    enemy = CreateEnemy(EnemyType.Mochi_Big);
                    inactiveMochi_Big.Add(enemy);
                    // Parking under inactiveObjects and deactivating keeps pooled enemies out of
                    // play until SpawnEnemy takes them.
                    enemy.gameObject.transform.SetParent(inactiveObjects);
                    enemy.gameObject.SetActive(false);
                }

                if (enemyPrefab_Mochi_Middle != null)
                {
                    enemy = CreateEnemy(EnemyType.Mochi_Middle);
                    inactiveMochi_Middle.Add(enemy);
                    enemy.gameObject.transform.SetParent(inactiveObjects);
                    enemy.gameObject.SetActive(false);
                }

                if (enemyPrefab_Mochi_Small != null)
                {
                    enemy = CreateEnemy(EnemyType.Mochi_Small);
                    inactiveMochi_Small.Add(enemy);
                    enemy.gameObject.transform.SetParent(inactiveObjects);
                    enemy.gameObject.SetActive(false);
                }

                if (mandarineEnemyPrefab != null)
                {
                    enemy = CreateEnemy(EnemyType.Mandarine);
                    inactiveMandarine.Add(enemy);
                    enemy.gameObject.transform.SetParent(inactiveObjects);
                    enemy.gameObject.SetActive(false);
                }

                if (smallMandarineEnemyPrefab != null)
                {
                    enemy = CreateEnemy(EnemyType.SmallMandarine);
                    inactiveSmallMandarine.Add(enemy);
                    enemy.gameObject.transform.SetParent(inactiveObjects);
                    enemy.gameObject.SetActive(false);
                }
            }
        }

        public void Pause()
        {
            // Destroy effects are paused first, then enemies; Resume walks the same lists in the
            // same order.
            for (int i = 0; i < enemyDestroyAnims.Count; i++)
            {
                // Each destroy effect must carry a minigame_ObjectBase component, or GetComponent
                // returns null and this call throws.
                enemyDestroyAnims[i].GetComponent<minigame_ObjectBase>().Pause();
            }

            for (int i = 0; i < objectInstances.Count; i++)
            {
                objectInstances[i].Pause();
            }
        }

        public void Resume()
        {
            for (int i = 0; i < enemyDestroyAnims.Count; i++)
            {
                enemyDestroyAnims[i].GetComponent<minigame_ObjectBase>().Resume();
            }

            for (int i = 0; i < objectInstances.Count; i++)
            {
                objectInstances[i].Resume();
            }
        }

        /// <summary>
        /// Instantiates a fresh enemy of the given type, names it and hands it this factory's sound
        /// handler and game logic. The new object keeps the prefab's active state and has no
        /// parent, so callers either park it in a pool or activate it. A type outside the five
        /// cases leaves enemyObj null and the GetComponent call throws.
        /// </summary>
        private minigame_Enemy CreateEnemy(EnemyType type)
        {
            GameObject enemyObj = null;
            minigame_Enemy enemy = null;
            switch (type)
            {
                case EnemyType.Mochi_Big:
                    enemyObj = Instantiate(enemyPrefab_Mochi_Big);
                    enemyObj.name = "Mochi_Big";
                    break;
                case EnemyType.Mochi_Middle:
                    enemyObj = Instantiate(enemyPrefab_Mochi_Middle);
                    enemyObj.name = "Mochi_Middle";
                    break;
                case EnemyType.Mochi_Small:
                    enemyObj = Instantiate(enemyPrefab_Mochi_Small);
                    enemyObj.name = "Mochi_Small";
                    break;
                case EnemyType.Mandarine:
                    enemyObj = Instantiate(mandarineEnemyPrefab);
                    enemyObj.name = "Mandarine";
                    break;
                case EnemyType.SmallMandarine:
                    enemyObj = Instantiate(smallMandarineEnemyPrefab);
                    enemyObj.name = "Mandarine_Small";
                    break;
                default:
                    break;
            }

            // The prefab must carry minigame_Enemy on its root object; otherwise enemy is null and
            // the assignments below throw.
            enemy = enemyObj.GetComponent<minigame_Enemy>();
            enemy.soundHandler = this.soundHandler;
            enemy.gameLogic = this.gameLogic;
            enemy.factory = this;
            // Every enemy is tracked here when it is made, so Pause and Resume reach it whether
            // it is active or waiting in the pool.
            objectInstances.Add(enemy.GetComponent<minigame_ObjectBase>());

            return enemy;
        }

        /// <summary>
        /// Takes an enemy from its pool, or creates one when the pool is empty, and places it at
        /// the given position and direction. Enemies created here are added to objectInstances,
        /// so Pause and Resume reach them.
        /// </summary>
        public minigame_Enemy SpawnEnemy(EnemyType type, float speed, Vector3 position, MoveDirection direction)
        {
            minigame_Enemy enemy = null;
            switch (type)
            {
                case EnemyType.Mochi_Big:
                    if (inactiveMochi_Big.Count > 0)
                    {
                        enemy = inactiveMochi_Big[0];
                        inactiveMochi_Big.Remove(enemy);
                        // Jump power gets a fresh random offset on each spawn; for Mochi_Big with
                        // jumpPower 10 it lands between 9.5 and 11.5.
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    else
                    {
                        // An empty pool grows the total: the new enemy later goes into the pool
                        // through ReturnEnemy and is reused from then on.
                        enemy = CreateEnemy(EnemyType.Mochi_Big);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    break;
                case EnemyType.Mochi_Middle:
                    if (inactiveMochi_Middle.Count > 0)
                    {
                        enemy = inactiveMochi_Middle[0];
                        inactiveMochi_Middle.Remove(enemy);
                        // For Mochi_Middle with jumpPower 10 the result lies between 9 and 10.75.
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1f, 0.75f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.Mochi_Middle);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1f, 0.75f);
                    }
                    break;
                case EnemyType.Mochi_Small:
                    if (inactiveMochi_Small.Count > 0)
                    {
                        enemy = inactiveMochi_Small[0];
                        inactiveMochi_Small.Remove(enemy);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1.5f, 0.5f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.Mochi_Small);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1.5f, 0.5f);
                    }
                    break;
                case EnemyType.Mandarine:
                    if (inactiveMandarine.Count > 0)
                    {
                        enemy = inactiveMandarine[0];
                        inactiveMandarine.Remove(enemy);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.Mandarine);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    break;
                case EnemyType.SmallMandarine:
                    if (inactiveSmallMandarine.Count > 0)
                    {
                        enemy = inactiveSmallMandarine[0];
                        inactiveSmallMandarine.Remove(enemy);
                        // For SmallMandarine with jumpPower 10 the result lies between 8 and
                        // 10.25, the lowest range of the five.
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-2f, 0.25f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.SmallMandarine);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-2f, 0.25f);
                    }
                    break;
                default:
                    break;
            }

            // Everything is set before SetActive, so the enemy first appears at its new position;
            // spawned = true makes its next UpdateMe jump once.
            enemy.transform.SetParent(activeObjects);
            enemy.currentSpeed = speed;
            enemy.spawned = true;
            activeEnemies.Add(enemy);
            enemy.transform.position = position;
            enemy.direction = direction;
            enemy.gameObject.SetActive(true);

            // Returned so callers such as ReturnEnemy can adjust the new enemy, for example its
            // velocity.
            return enemy;
        }

        /// <summary>
        /// Uses the same pooling and per-type jump-power ranges as the positioned overload, so a
        /// change to one switch has to be made in both. The enemy is then placed one unit outside
        /// the left or right bound and sent inward.
        /// </summary>
        public void SpawnEnemy(EnemyType type, float speed)
        {
            minigame_Enemy enemy = null;
            switch (type)
            {
                case EnemyType.Mochi_Big:
                    if (inactiveMochi_Big.Count > 0)
                    {
                        enemy = inactiveMochi_Big[0];
                        inactiveMochi_Big.Remove(enemy);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.Mochi_Big);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    break;
                case EnemyType.Mochi_Middle:
                    if (inactiveMochi_Middle.Count > 0)
                    {
                        enemy = inactiveMochi_Middle[0];
                        inactiveMochi_Middle.Remove(enemy);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1f, 0.75f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.Mochi_Middle);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1f, 0.75f);
                    }
                    break;
                case EnemyType.Mochi_Small:
                    if (inactiveMochi_Small.Count > 0)
                    {
                        enemy = inactiveMochi_Small[0];
                        inactiveMochi_Small.Remove(enemy);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1.5f, 0.5f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.Mochi_Small);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-1.5f, 0.5f);
                    }
                    break;
                case EnemyType.Mandarine:
                    if (inactiveMandarine.Count > 0)
                    {
                        enemy = inactiveMandarine[0];
                        inactiveMandarine.Remove(enemy);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.Mandarine);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-0.5f, 1.5f);
                    }
                    break;
                case EnemyType.SmallMandarine:
                    if (inactiveSmallMandarine.Count > 0)
                    {
                        enemy = inactiveSmallMandarine[0];
                        inactiveSmallMandarine.Remove(enemy);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-2f, 0.25f);
                    }
                    else
                    {
                        enemy = CreateEnemy(EnemyType.SmallMandarine);
                        enemy.currentJumpPower = enemy.jumpPower + Random.Range(-2f, 0.25f);
                    }
                    break;
                default:
                    break;
            }

            enemy.transform.SetParent(activeObjects);
            enemy.currentSpeed = speed;
            enemy.spawned = true;
            activeEnemies.Add(enemy);
            int spawn = Random.Range(1, 3);
            if (spawn == 0) //Top
            {
                enemy.transform.position = new Vector3(topBoundingBox.position.x + Random.Range(leftBoundingBox.position.x + 1, rightBoundingBox.position.x - 1), topBoundingBox.position.y + 1, topBoundingBox.position.z);
                enemy.direction = MoveDirection.Left;
                if (enemy.transform.position.x < 0)
                {
                    enemy.direction = MoveDirection.Right;
                }
            }
            else if (spawn == 1) //Left
            {
                // y is the left bound's own y plus a random value from one unit above the bottom
                // bound to one below the top bound; with bounds at y 0, -4 and 4 it lands between
                // -3 and 3.
                enemy.transform.position = new Vector3(leftBoundingBox.position.x - 1, leftBoundingBox.position.y + Random.Range(bottomBoundingBox.transform.position.y + 1, topBoundingBox.transform.position.y - 1), leftBoundingBox.position.z);
                enemy.direction = MoveDirection.Right;
            }
            else if (spawn == 2) //Right
            {
                // Mirror of the left case: one unit right of the right bound, moving left.
                enemy.transform.position = new Vector3(rightBoundingBox.position.x + 1, rightBoundingBox.position.y + Random.Range(bottomBoundingBox.transform.position.y + 1, topBoundingBox.transform.position.y - 1), rightBoundingBox.position.z);
                enemy.direction = MoveDirection.Left;
            }

            enemy.gameObject.SetActive(true);
        }

        /// <summary>
        /// Turns a destroyed enemy into a destroy effect at its position, spawns its smaller pieces
        /// and pools it. Mochi_Big splits into two Mochi_Middle, Mochi_Middle into two Mochi_Small
        /// and Mandarine into six SmallMandarine; the two smallest types just go back to their
        /// pools.
        /// </summary>
        public void ReturnEnemy(minigame_Enemy enemy)
        {
            GameObject enemyDestroyObj = Instantiate(enemyDestroyPrefab);
            enemyDestroyObj.transform.position = enemy.transform.position;
            enemyDestroyAnims.Add(enemyDestroyObj);
            // The timer starts at the clip's length, so Update removes the effect once the
            // animation has had time to play; instance IDs are unique, so Add never meets a
            // duplicate key.
            enemyDestroyAnimTimer.Add(enemyDestroyObj.GetInstanceID(), enemyDestroyClip.length);

            minigame_Enemy subEnemyOne = null;

            switch (enemy.type)
            {
                case EnemyType.Mochi_Big:
                    // Each piece gets its own random speed between enemyBaseSpeed and the lower of
                    // enemyBaseSpeed + increasedEnemySpeed and maxEnemySpeed; with 2, 3 and 4 that
                    // is between 2 and 4. Velocity is zeroed right after the spawn, so each piece
                    // starts its jump from rest.
                    subEnemyOne = SpawnEnemy(EnemyType.Mochi_Middle, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position, MoveDirection.Left);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    subEnemyOne = SpawnEnemy(EnemyType.Mochi_Middle, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position, MoveDirection.Right);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    inactiveMochi_Big.Add(enemy);
                    break;
                case EnemyType.Mochi_Middle:
                    subEnemyOne = SpawnEnemy(EnemyType.Mochi_Small, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position, MoveDirection.Left);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    subEnemyOne = SpawnEnemy(EnemyType.Mochi_Small, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position, MoveDirection.Right);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    inactiveMochi_Middle.Add(enemy);
                    break;
                case EnemyType.Mochi_Small:
                    inactiveMochi_Small.Add(enemy);
                    break;
                case EnemyType.Mandarine:
                    // Mandarine pieces take the six offsets, three on each side, and each side's
                    // pieces head outward.
                    subEnemyOne = SpawnEnemy(EnemyType.SmallMandarine, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position + sml1Offset, MoveDirection.Left);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    subEnemyOne = SpawnEnemy(EnemyType.SmallMandarine, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position + sml2Offset, MoveDirection.Left);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    subEnemyOne = SpawnEnemy(EnemyType.SmallMandarine, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position + sml3Offset, MoveDirection.Left);
                    subEnemyOne.rb.velocity = Vector2.zero;

                    subEnemyOne = SpawnEnemy(EnemyType.SmallMandarine, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position + smr1Offset, MoveDirection.Right);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    subEnemyOne = SpawnEnemy(EnemyType.SmallMandarine, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position + smr2Offset, MoveDirection.Right);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    subEnemyOne = SpawnEnemy(EnemyType.SmallMandarine, Random.Range(gameLogic.enemyBaseSpeed, Mathf.Min(gameLogic.enemyBaseSpeed + gameLogic.increasedEnemySpeed, gameLogic.maxEnemySpeed)), enemy.transform.position + smr3Offset, MoveDirection.Right);
                    subEnemyOne.rb.velocity = Vector2.zero;
                    inactiveMandarine.Add(enemy);
                    break;
                case EnemyType.SmallMandarine:
                    inactiveSmallMandarine.Add(enemy);
                    break;
                default:
                    break;
            }

            // Deactivation stops the enemy's coroutines, and leaving activeEnemies ends its
            // UpdateMe calls.
            enemy.transform.SetParent(inactiveObjects);
            enemy.gameObject.SetActive(false);
            activeEnemies.Remove(enemy);
        }

        void Update()
        {
            // runGame is static and read from the class, not from the gameLogic instance; both it
            // and Paused must allow play before anything moves or any destroy timer counts down.
            if (minigame_GameLogic.runGame)
            {
                if (gameLogic.Paused) return;

                for (int i = activeEnemies.Count - 1; i > -1; i--)
                {
                    activeEnemies[i].UpdateMe();
                }

                // Walked back to front because finished entries are removed with RemoveAt inside
                // the loop. A 0.5 second clip at 60 frames per second counts down for about 30
                // frames and is removed on the frame after it reaches zero.
                for (int i = enemyDestroyAnims.Count - 1; i > -1; i--)
                {
                    if (enemyDestroyAnimTimer[enemyDestroyAnims[i].GetInstanceID()] > 0)
                    {
                        enemyDestroyAnimTimer[enemyDestroyAnims[i].GetInstanceID()] -= Time.deltaTime;
                    }
                    else
                    {
                        // Destroy takes effect at the end of the frame, so the instance ID is
                        // still readable on the next line for removing its timer.
                        Destroy(enemyDestroyAnims[i]);
                        enemyDestroyAnimTimer.Remove(enemyDestroyAnims[i].GetInstanceID());
                        enemyDestroyAnims.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every destroy effect at once, whatever time it has left, and clears its timer;
        /// pooled and active enemies are untouched.
        /// </summary>
        public void RemoveAllAnims()
        {
            for (int i = enemyDestroyAnims.Count - 1; i > -1; i--)
            {
                Destroy(enemyDestroyAnims[i]);
                enemyDestroyAnimTimer.Remove(enemyDestroyAnims[i].GetInstanceID());
                enemyDestroyAnims.RemoveAt(i);
            }
        }
    }
}
