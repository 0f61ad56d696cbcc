/*
 * The player's bullet. It flies right at GameManager's playerBullet speed, registers with
 * StageManager and plays the shoot sound each time it is enabled, and goes back to the pool when
 * it touches an Enemy-tagged collider.
 */
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public class PlayerBullet : BaseBullet
    {
        protected override void Move()
        {
            transform.position += Vector3.right * bulletElements.speed * Time.deltaTime;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Enemy"))
            {
                StageManager.instance.RemoveBullet(this);
                PoolManager.instance.PushToPool(bulletElements.itemName, this.gameObject);
            }
        }

        private void Awake()
        {
            GameManagerSetData();
        }

        private void OnEnable()
        {
            if (!StageManager.instance.IsBulletHere(this))
            {
                StageManager.instance.AddBullet(this);
            }

            // The shot sound is tied to enabling, so it plays each time the pool reactivates this
            // object.
            SoundManager.instance.PlayPlayerShootSE();
        }

        private void GameManagerSetData()
        {
            bulletElements.damage = GameManager.instance.playerBullet.damage;
            bulletElements.speed = GameManager.instance.playerBullet.speed;
        }
    }
}
