/*
 * Singleton holding the Inspector tuning values for the witch minigame. Other scripts read it:
 * bullets and hearts in their Awake, EnemyManager in Start and ReadyToPlay. Unity does not order
 * Awake across objects by itself, so instance must already be set when those reads happen.
 */
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance = null;

        [Header("STAGE")]
        [Range(5.0f, 50.0f)]
        public float bossSpawnTime;
        [Range(0.2f, 2.0f)]
        public float spawnTime;
        
        [Header("PLAYER SHIP")]
        public ShipElements playerShip;
        [Range(1.0f, 10.0f)]
        public float fireRate;

        [Header("OTHER SHIPS")]
        public ShipElements enemyShipHorizontal;

        public ShipElements enemyShipSine;
        [Range(2.0f, 100.0f)]
        public float sineAmplitude;

        public ShipElements enemyShipVertical;

        public ShipElements bossShip;

        [Header("BULLETS")]
        public BulletElements playerBullet;

        public BulletElements enemyVerticalBullet;

        public BulletElements bossBullet;
        [Range(0.1f, 5.0f)]
        public float bossRestTime;
        [Range(0.1f, 4.0f)]
        public float bossLowerTimeLimit;
        [Range(4.1f, 10.0f)]
        public float bossUpperTimeLimit;

        [Header("HEART")]
        [Range(0.1f, 10.0f)]
        public float heartSpeed;
        [Range(0.1f, 20.0f)]
        public float heartInitialTime;

        [Header("MARGINS")]
        public Transform leftMargin;
        public Transform rightMargin;
        public Transform upMargin;
        public Transform downMargin;

        [Header("BOSS STATS")]
        [Range(20, 100)]
        public int bossInitialHealth = 100;
        [Range(5, 50)]
        public int bossIncrementalHealth = 10;
        [Range(0.5f, 10)]
        public float bossIncrementalSpeed = 0.5f;

        private void Awake()
        {
            // A duplicate destroys its own GameObject and keeps the existing instance.
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;
        }
    }
}
