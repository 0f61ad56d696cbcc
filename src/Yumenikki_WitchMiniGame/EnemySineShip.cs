/*
 * Runs an enemy ship that drifts left while bobbing on a sine wave. It takes damage from player
 * bullets only inside the attackable zone, and on death it scores, unregisters and returns itself
 * to the pool. Awake pulls its tuning from GameManager. Each OnEnable registers it with
 * StageManager again and each OnDisable clears the death flag, so a pooled instance starts each
 * use fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_WitchMiniGame
{
    public class EnemySineShip : BaseShip
    {
        private PlayerBullet playerBullet;
        [SerializeField] private float amplitude;
        [SerializeField] private Image damaged;

        void Update()
        {
            if (!StageManager.instance.IsPlaying())
            {
                return;
            }
            Disappear(EnemyManager.instance.enemyShip_Sine);

            // The second step adds the change of a one-cycle-per-second sine between the previous
            // frame and this one, scaled by amplitude, speed, 0.25 and deltaTime. Because the wave
            // is driven by Time.time, every sine ship bobs in the same phase.
            transform.position += Vector3.left * Time.deltaTime * shipElements.speed;
            transform.position += amplitude * (Mathf.Sin(2f * Mathf.PI * Time.time)
                - Mathf.Sin(2f * Mathf.PI * (Time.time - Time.deltaTime)))
                * transform.up * Time.deltaTime * shipElements.speed * 0.25f;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Hits are ignored while the ship is still to the right of the x that GetAttackableX
            // returns.
            if (transform.position.x > EnemyManager.instance.GetAttackableX())
            {
                return;
            }
            if (collision.CompareTag("PlayerBullet"))
            {
                if (playerBullet == null)
                {
                    playerBullet = collision.GetComponent<PlayerBullet>();
                }
                Damaged(playerBullet.GetBulletDamage());
                damaged.enabled = true;
                StartCoroutine(TurnOffDamagedSprite());
                SoundManager.instance.PlayEnemyCollisionSE();
                // alreadyDead stops later hits from scoring or pooling the ship a second time.
                // life is set back to 2 so the instance has health when it is taken from the pool
                // again.
                if (shipElements.life <= 0 && !alreadyDead)
                {
                    SoundManager.instance.PlayEnemyDeathSE();
                    EnemyManager.instance.PopEnemyDeath(transform.position);
                    alreadyDead = true;
                    shipElements.life = 2;
                    StageManager.instance.AddScore(shipElements.score);
                    StageManager.instance.RemoveShip(this);
                    PoolManager.instance.PushToPool(shipElements.itemName, gameObject);
                }
            }
        }

        private void OnEnable()
        {
            if (shipElements.itemName != string.Empty && shipElements.animator != null)
            {
                shipElements.animator.SetInteger("Enemy", shipElements.animatorIndex);
            }
            damaged.enabled = false;
            StageManager.instance.AddShip(this);
        }
        private IEnumerator TurnOffDamagedSprite()
        {
            yield return new WaitForSeconds(0.1f);
            damaged.enabled = false;
        }
        private void OnDisable()
        {
            alreadyDead = false;
        }
        private void Awake()
        {
            GameManagerSetData();
        }

        private void GameManagerSetData()
        {
            amplitude = GameManager.instance.sineAmplitude;
            shipElements.accel = GameManager.instance.enemyShipSine.accel;
            shipElements.speed = GameManager.instance.enemyShipSine.speed;
            shipElements.life = GameManager.instance.enemyShipSine.life;
            shipElements.score = GameManager.instance.enemyShipSine.score;
        }
    }
}
