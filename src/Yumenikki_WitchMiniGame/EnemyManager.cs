/*
 * Singleton that spawns enemy ships from the pool on a timer while the stage is playing, and a
 * boss once a countdown runs out. ReadyToPlay, hooked to StageManager's event in Start, reloads
 * both timers from GameManager and builds eight spawn lanes. While the boss is out, Update spawns
 * nothing. ShortenSpawnTime, called from elsewhere, clears the boss flag, restarts the boss
 * countdown and shortens the regular interval.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public class EnemyManager : MonoBehaviour
    {
        public static EnemyManager instance = null;

        public GameObject[] enemies;
        public string enemyShip_Horizontal = "EnemyShip_Horizontal";
        public string enemyShip_Sine = "EnemyShip_Sine";
        public string enemyShip_Vertical = "EnemyShip_Vertical";
        public string enemyShip_Boss = "EnemyShip_Boss";

        private string enemyDeath = "EnemyDeath";
        /// <summary>
        /// Only returned by GetAttackableX; nothing in this class uses it.
        /// </summary>
        private float attackableX = 8.35f;


        /// <summary>
        /// Number of vertical spawn lanes built in ReadyToPlay.
        /// </summary>
        private int maxEnemyCount = 8;
        private float spawnTime = 1.2f;
        private float spawnShortestTime = 0.25f;
        private float elaspedTime = 0.0f;

        private float bossSpawnTime = 30.0f;
        private Vector3 enemySpawnPos = Vector3.zero;
        private Vector3 bossSpawnPos = new Vector3(10.0f, -2.5f, 0.0f);
        private bool bossSpawned = false;

        private Dictionary<int, Vector3> spawnPositions = new Dictionary<int, Vector3>();
       

        private void Awake()
        {
            // A second instance destroys its own GameObject, so the first one stays in instance.
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;
        }

        private void Start()
        {

            bossSpawnTime = GameManager.instance.bossSpawnTime;
            spawnTime = GameManager.instance.spawnTime;

            // Subscribes to a static event; the handler stays registered until it is removed.
            StageManager.ReadyToPlay += ReadyToPlay;
        }

        private void ReadyToPlay()
        {
            bossSpawnTime = GameManager.instance.bossSpawnTime;
            spawnTime = GameManager.instance.spawnTime;

            spawnPositions.Clear();
            
            for (int i = 0; i < maxEnemyCount; i++)
            {
                // Lanes sit at x = 10, 0.8 apart: i = 0 gives y = -4.0 and i = 7 gives y = 1.6.
                spawnPositions.Add(i, new Vector3(10.0f, (-4.0f + (0.8f*i)), 0.0f));
            }

            bossSpawned = false;
            elaspedTime = 0.0f;
            // Each round resets the interval floor to 0.3, not the 0.25 it starts with.
            spawnShortestTime = 0.3f;
        }

        private void Update()
        {
            if (!StageManager.instance.IsPlaying())
            {
                return;
            }

            if (bossSpawned)
            {
                return;
            }

            // The countdown is decremented inside the test. In the frame it drops below zero the
            // boss appears, and the regular spawn below can still fire in that same frame.
            if ((bossSpawnTime -= Time.deltaTime) < 0)
            {
                SpawnBoss();
            }

            
            // Resetting to 0 rather than subtracting spawnTime drops the overshoot, so real
            // intervals run slightly longer than spawnTime.
            if ((elaspedTime += Time.deltaTime) > spawnTime)
            {
                elaspedTime = 0;
                // The integer draw gives 0–98. In SpawnEnemis, 15 of those values pick
                // enemyShip_Vertical, 30 pick enemyShip_Sine and 54 pick enemyShip_Horizontal.
                SpawnEnemis(Random.Range(0, 99));
            }
            
        }

        private void SpawnEnemis(int type)
        {
            Debug.Log("SPAWN ENEMIES");
            if (type < 15)
            {
                // Relies on the pool having an entry for this name, since PopFromPool returns null
                // otherwise.
                GameObject enemyHorizontalClone = PoolManager.instance.PopFromPool(enemyShip_Vertical);
                // Keys run 0..Count-1, so a lane is always found after ReadyToPlay. Before it, the
                // dictionary is empty, TryGetValue fails and the ship spawns at Vector3.zero.
                spawnPositions.TryGetValue(Random.Range(0, spawnPositions.Count), out enemySpawnPos);
                enemyHorizontalClone.transform.position = enemySpawnPos;
                enemyHorizontalClone.SetActive(true);

            }
            else if (type < 45)
            {
                GameObject enemySineClone = PoolManager.instance.PopFromPool(enemyShip_Sine);
                spawnPositions.TryGetValue(Random.Range(0, spawnPositions.Count), out enemySpawnPos);
                enemySineClone.transform.position = enemySpawnPos;
                enemySineClone.SetActive(true);
            }
            else if (type < 100)
            {
                GameObject enemyVerticalClone = PoolManager.instance.PopFromPool(enemyShip_Horizontal);
                spawnPositions.TryGetValue(Random.Range(0, spawnPositions.Count), out enemySpawnPos);
                enemyVerticalClone.transform.position = enemySpawnPos;
                enemyVerticalClone.SetActive(true);
            }
            
        }

        private void SpawnBoss()
        {
            // Setting the flag first makes Update skip all spawning until ShortenSpawnTime clears
            // it.
            bossSpawned = true;
            GameObject bossClone = PoolManager.instance.PopFromPool(enemyShip_Boss);
            bossClone.transform.position = bossSpawnPos;
            bossClone.SetActive(true);
        }

        public void ShortenSpawnTime()
        {
            bossSpawned = false;
            bossSpawnTime = GameManager.instance.bossSpawnTime;
            // The check comes before the subtraction, so the interval can end up to 0.05 below the
            // floor: 0.32 becomes 0.27, and then shrinking stops.
            if (spawnTime >= spawnShortestTime)
            {
                spawnTime -= 0.05f;
            }
        }

        public float GetSpawnTime()
        {
            return spawnTime;
        }

        public float GetAttackableX()
        {
            return attackableX;
        }

        /// <summary>
        /// Pops a death effect from the "EnemyDeath" pool and shows it at the given position.
        /// </summary>
        public void PopEnemyDeath(Vector3 pos)
        {
            GameObject enemyDeathClone = PoolManager.instance.PopFromPool(enemyDeath);
            enemyDeathClone.transform.position = pos;
            enemyDeathClone.SetActive(true);
        }
    }
}
