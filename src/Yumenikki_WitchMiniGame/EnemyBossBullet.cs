/*
 * A boss bullet that flies in a straight line toward where the Player-tagged object was when the
 * bullet was enabled, and goes back to the pool when it touches the player.
 */
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public class EnemyBossBullet : BaseBullet
    {
        private GameObject playerShip;

        private Vector3 targetPos = Vector3.zero;

        private void OnEnable()
        {
            if (!StageManager.instance.IsBulletHere(this))
            {
                StageManager.instance.AddBullet(this);
                playerShip = GameObject.FindWithTag("Player");
                // The direction is normalized, so bulletElements.speed is in units per second. It
                // is fixed at activation and does not track the player. It is only computed when
                // StageManager does not already list this bullet.
                targetPos = (playerShip.transform.position - transform.position).normalized; 
            }
        }

        protected override void Move()
        {

            transform.position += targetPos * bulletElements.speed * Time.deltaTime;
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
            // Copies boss bullet stats from GameManager once per instance in Awake, overriding the
            // serialized values.
            bulletElements.damage = GameManager.instance.bossBullet.damage;
            bulletElements.speed = GameManager.instance.bossBullet.speed;
        }

    }
}
