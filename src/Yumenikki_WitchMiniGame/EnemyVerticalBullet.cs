/*
 * An enemy bullet that travels left at the speed set in GameManager.enemyVerticalBullet. It
 * registers with StageManager when enabled and goes back to the pool when it hits the player.
 */
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public class EnemyVerticalBullet : BaseBullet
    {
        private void OnEnable()
        {
            // Registers only if StageManager does not already list it, so reusing it from the pool
            // does not add it twice.
            if (!StageManager.instance.IsBulletHere(this))
            {
                StageManager.instance.AddBullet(this);
            }
        }

        protected override void Move()
        {
            // Moves in world space, independent of the bullet's rotation.
            transform.position += Vector3.left * bulletElements.speed * Time.deltaTime;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            
            if (other.CompareTag("Player"))
            {
                StageManager.instance.RemoveBullet(this);
                PoolManager.instance.PushToPool(bulletElements.itemName, this.gameObject);
            }
        }

        private void Awake()
        {
            GameManagerSetData();
        }

        private void GameManagerSetData()
        {
            // Stats are copied once in Awake, so later changes in GameManager do not reach
            // existing bullets.
            bulletElements.damage = GameManager.instance.enemyVerticalBullet.damage;
            bulletElements.speed = GameManager.instance.enemyVerticalBullet.speed;
        }
    }
}
