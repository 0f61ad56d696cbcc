/*
 * Drives one bouncing enemy: each UpdateMe call makes it jump when it rests or was just spawned,
 * spins an optional sub-sprite, and moves it sideways at currentSpeed, turning at the factory's
 * left and right bounds. A bullet trigger costs one hit point and flashes the sprite through the
 * material's _FlashAmount value. At zero hit points the enemy reports its type to the game logic
 * and goes back to its factory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_MiniGame
{


    public class minigame_Enemy : minigame_ObjectBase
    {
        public minigame_GameLogic gameLogic;
        public minigame_SoundHandler soundHandler;
        public minigame_EnemyFactory factory;
        public Rigidbody2D rb;
        public Material spriteMat;
        public SpriteRenderer subSprite;

        public EnemyType type;
        public MoveDirection direction;
        [Range(5, 200)]
        public float jumpPower;
        [Range(1, 10)]
        public int hitPoints;
        [HideInInspector]
        public float currentJumpPower;
        [HideInInspector]
        public float currentSpeed;

        [HideInInspector]
        public bool spawned;

        private bool jumping;

        private float jumpReadyOffset = 0.1f;

        public List<AudioTriggerSystem> HitSounds = new List<AudioTriggerSystem>();
        public List<AudioTriggerSystem> JumpSounds = new List<AudioTriggerSystem>();

        // Start is called before the first frame update
        void Start()
        {
            if (GetComponent<Renderer>() != null)
            {
                // Renderer.material gives this enemy its own material instance, so the flash
                // changes only this enemy.
                spriteMat = GetComponent<Renderer>().material;
            }
        }

        public void UpdateMe()
        {
            // A velocity of exactly zero, as when resting on a surface, triggers a jump; spawned
            // forces one jump on the first update after a spawn and is then cleared.
            if (rb.velocity == Vector2.zero || spawned)
            {
                spawned = false;
                Jump();
            }

            if (subSprite != null)
            {
                if (direction == MoveDirection.Left)
                {
                    subSprite.transform.Rotate(Vector3.forward * 70 * Time.deltaTime, Space.Self);
                }
                else
                {
                    subSprite.transform.Rotate(Vector3.back * 70 * Time.deltaTime, Space.Self);
                }
            }

            transform.Translate(direction == MoveDirection.Left ? Vector2.left * currentSpeed * Time.deltaTime : Vector2.right * currentSpeed * Time.deltaTime);

            // The direction check turns the enemy only while it is heading outward, so one still
            // past a bound doesn't flip back and forth each frame.
            if (transform.position.x < factory.leftBoundingBox.position.x && direction == MoveDirection.Left ||
                transform.position.x > factory.rightBoundingBox.position.x && direction == MoveDirection.Right)
            {
                soundHandler.PlaySFX(SFX.Bounce);
                direction = direction == MoveDirection.Left ? MoveDirection.Right : MoveDirection.Left;
            }

            if (transform.position.y > factory.topBoundingBox.position.y + 0.25f)
            {
                var velocity = rb.velocity;
                if (velocity.y > 0)
                {
                    // Both axes are reversed and halved, so a velocity of (2, 6) becomes (-1, -3);
                    // an enemy already falling keeps its velocity.
                    velocity = velocity * -1 * 0.5f;
                }
                rb.velocity = velocity;
            }
        }

        public void Jump()
        {
            // Random.Range with int bounds excludes the upper one, so any entry may play; the list
            // must hold at least one sound.
            JumpSounds[Random.Range(0, JumpSounds.Count)].Play();
            rb.AddForce(Vector2.up * currentJumpPower, ForceMode2D.Impulse);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.name == "BulletObj")
            {
                HitSounds[Random.Range(0, HitSounds.Count)].Play();
                hitPoints--;
                Blink();
                gameLogic.EnemyHitBullet(collision.gameObject);
                if (hitPoints <= 0)
                {
                    Destroyed();
                }
            }
        }

        private void Blink()
        {
            if (spriteMat != null)
            {
                // Stopping a running flash first restarts it from full instead of letting two
                // coroutines write the material; a coroutine can't be started on an inactive
                // object.
                StopAllCoroutines();
                if (gameObject.activeSelf)
                {
                    StartCoroutine(FlashSprite());
                }
            }
        }

        IEnumerator FlashSprite()
        {
            // The flash goes 1, 0.5, 1, 0 in 0.05 second steps, about 0.15 seconds in all.
            spriteMat.SetFloat("_FlashAmount", 1);
            yield return new WaitForSeconds(0.05f);
            spriteMat.SetFloat("_FlashAmount", 0.5f);
            yield return new WaitForSeconds(0.05f);
            spriteMat.SetFloat("_FlashAmount", 1);
            yield return new WaitForSeconds(0.05f);
            spriteMat.SetFloat("_FlashAmount", 0);
        }

        private void Destroyed()
        {
            if (spriteMat != null)
            {
                // Cleared here because ReturnEnemy deactivates the enemy, which stops a running
                // FlashSprite before it can set 0.
                spriteMat.SetFloat("_FlashAmount", 0);
            }
                gameLogic.DestroyedEnemy(type);
                factory.ReturnEnemy(this);
        }
    }
}
