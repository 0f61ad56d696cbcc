#region Title
//
// EnemyHorizontalShip.cs
//
//
// Handles the enemy ships that only move horizontally
//
#endregion

using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// Enemy that only moves left at its configured speed while play is running. Its stats are
    /// copied from GameManager in Awake.
    /// </summary>
    public class EnemyHorizontalShip : BaseShip
    {
        PlayerBullet playerBullet;

        
        #region Unity Methods
        private void Update()
        {
            if (!StageManager.instance.IsPlaying())
                return;

            // Checked before moving: once x is below -10 the ship is pushed back to the pool under
            // the horizontal enemy key.
            Disappear(EnemyManager.instance.enemyShip_Horizontal);
            transform.position += Vector3.left * shipElements.speed * Time.deltaTime;
        }
        #endregion

        #region Unity Collision Detection
        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Hits do not count until the ship has crossed the enemy manager's attackable x.
            if (transform.position.x > EnemyManager.instance.GetAttackableX())
                return;

            if (collision.CompareTag("PlayerBullet"))
            {
                if (playerBullet == null)
                    playerBullet = collision.GetComponent<PlayerBullet>();

                Damaged(playerBullet.GetBulletDamage());
                
                if (shipElements.life <= 0 && !alreadyDead)
                {
                    SoundManager.instance.PlayEnemyDeathSE();

                    EnemyManager.instance.PopEnemyDeath(transform.position);

                    alreadyDead = true;
                    shipElements.life = 1;

                    StageManager.instance.AddScore(shipElements.score);
                    StageManager.instance.RemoveShip(this);

                    PoolManager.instance.PushToPool(shipElements.itemName, gameObject);
                }
            }
        }
        #endregion

        private void OnEnable()
        {
            // Registered each time it leaves the pool, so ResetObjects can recall it.
            StageManager.instance.AddShip(this);
        }

        private void OnDisable()
        {
            // Reset when the ship goes back to the pool, so the next spawn can die again.
            alreadyDead = false;
        }
        private void Awake()
        {
            GameManagerSetData();
        }

        void GameManagerSetData()
        {
            shipElements.accel = GameManager.instance.enemyShipHorizontal.accel;
            shipElements.speed = GameManager.instance.enemyShipHorizontal.speed;
            shipElements.life = GameManager.instance.enemyShipHorizontal.life;
            shipElements.score = GameManager.instance.enemyShipHorizontal.score;
        }
    }
}
