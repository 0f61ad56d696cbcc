/*
 * Runs an enemy ship that slides in from the right and then alternates between patrolling up and
 * down and pausing to fire. Past x 7 it only moves left; after that, a timer switches it between
 * moving and a firing pause. Damage, death, scoring and pooling follow the same path as the sine
 * ship. OnEnable registers the ship and picks a random starting direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_WitchMiniGame
{
    public class EnemyVerticalShip : BaseShip
    {
        private float upMargin = 3.5f;
        private float downMargin = -4f;
        private float elapsedTime;
        private bool bFire;
        private float movingTime = 2f;
        private float fireTime = 1f;
        private bool goingUp;
        private PlayerBullet playerBullet;
        private string bulletName = "EnemyBullet_Vertical";
        [SerializeField] private Image damaged;

        private void OnEnable()
        {
            goingUp = Random.value > 0.5 ? true : false;
            StageManager.instance.AddShip(this);
            if (shipElements.itemName != string.Empty && shipElements.animator != null)
            {
                shipElements.animator.SetInteger("Enemy", shipElements.animatorIndex);
            }
            damaged.enabled = false;
        }

        void Update()
        {
            if (!StageManager.instance.IsPlaying())
            {
                return;
            }
            if (transform.position.x > 7f)
            {
                transform.position += Vector3.left * shipElements.speed * Time.deltaTime;
                return;
            }
            // elapsedTime grows here every frame. Once it passes movingTime (2 s), the ship fires,
            // resets the timer and enters the firing pause.
            if ((elapsedTime += Time.deltaTime) > movingTime)
            {
                SoundManager.instance.PlayEnemyShootSE();
                elapsedTime = 0;
                bFire = true;
                Fire(bulletName);
                return;
            }
            else if(bFire)
            {
                // During the pause the timer is also added to here, so it grows by two deltaTimes
                // a frame and passes fireTime (1) after about 0.5 s; until then the ship stays
                // still. The timer leaves the pause at about 1, so it needs about 1 s more of
                // movement to pass 2. Shots after the first therefore come roughly every 1.5 s.
                elapsedTime += Time.deltaTime;
                if (elapsedTime > fireTime)
                {
                    bFire = false;
                }
                else
                {
                    return;
                }
            }
            // The ship bounces between upMargin 3.5 and downMargin -4. It turns only after the
            // step that crosses a limit, so y can pass the limit by up to one frame's movement.
            if (goingUp)
            {
                transform.position += Vector3.up * shipElements.speed * Time.deltaTime;
                if (transform.position.y >= upMargin)
                {
                    goingUp = false;
                }
            }
            else
            {
                transform.position += Vector3.down * shipElements.speed * Time.deltaTime;
                if (transform.position.y <= downMargin)
                {
                    goingUp = true;
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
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
                if (shipElements.life <= 0 && !alreadyDead)
                {
                    SoundManager.instance.PlayEnemyDeathSE();
                    EnemyManager.instance.PopEnemyDeath(transform.position);
                    alreadyDead = true;
                    // On death, life is set back to 3 for the next use from the pool, and
                    // alreadyDead keeps later hits from scoring or pooling the ship again.
                    shipElements.life = 3;
                    StageManager.instance.AddScore(shipElements.score);
                    StageManager.instance.RemoveShip(this);
                    PoolManager.instance.PushToPool(shipElements.itemName, gameObject);
                }
            }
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
            shipElements.accel = GameManager.instance.enemyShipVertical.accel;
            shipElements.speed = GameManager.instance.enemyShipVertical.speed;
            shipElements.life = GameManager.instance.enemyShipVertical.life;
            shipElements.score = GameManager.instance.enemyShipVertical.score;
        }
    }
}
