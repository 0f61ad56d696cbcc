/*
 * Handles the player's trigger contacts, matching the other object by exact GameObject name. Nasu
 * pickups are reported to gameLogic, and enemy contacts report a hit and start a timed
 * invincibility. Update counts that invincibility down from gameLogic.invincibleTimer, while
 * FlashSprite flashes the sprite until the flag clears, holding whenever gameLogic.Paused is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_MiniGame
{
    public class minigame_Player : minigame_ObjectBase
    {
        public minigame_GameLogic gameLogic;
        private Material spriteMat;
        /// <summary>
        /// Enemies that already hurt the player and are still overlapping; entries are cleared only
        /// in OnTriggerExit2D.
        /// </summary>
        private List<GameObject> lastHitEnemies = new List<GameObject>();

        [HideInInspector]
        public float invincibleTimer;

        [HideInInspector]
        public bool invincible;

        private void Start()
        {
            // Renderer.material gives this renderer its own material instance, so the flash value
            // changes only this sprite.
            spriteMat = GetComponent<Renderer>().material;
        }

        private void Update()
        {
            if (invincible)
            {
                // Counts down whether or not the game is paused; invincible clears on the first
                // frame the timer is at or below zero.
                if (invincibleTimer > 0)
                {
                    invincibleTimer -= Time.deltaTime;
                }
                else
                {
                    invincible = false;
                }
            }
        }

        private void ResetInvincibleTimer()
        {
            invincibleTimer = gameLogic.invincibleTimer;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.name == "Nasu_gold")
            {
                gameLogic.CoughtNasu(other.gameObject, true);
            }
            else if (other.name == "Nasu_normal")
            {
                gameLogic.CoughtNasu(other.gameObject, false);
            }
            else if (other.name == "Mochi_Big" || other.name == "Mochi_Middle" || other.name == "Mochi_Small" || other.name == "Mandarine" || other.name == "Mandarine_Small")
            {
                // An enemy entering during invincibility is not recorded, so it cannot hurt until
                // it leaves and enters again.
                if (!invincible)
                {
                    if (!lastHitEnemies.Contains(other.gameObject))
                    {
                        // The timer and flag are set before Blink because FlashSprite loops only
                        // while invincible is true.
                        ResetInvincibleTimer();
                        invincible = true;
                        Blink();

                        lastHitEnemies.Add(other.gameObject);
                        gameLogic.HitEnemy();
                    }

                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (lastHitEnemies.Contains(collision.gameObject))
            {
                lastHitEnemies.Remove(collision.gameObject);
            }
        }

        public void Blink()
        {
            // Restarting keeps a single flash loop driving the material.
            StopAllCoroutines();
            StartCoroutine(FlashSprite());
        }

        private System.Collections.IEnumerator FlashSprite()
        {
            float blinkTimer = 0.05f;

            // Alternates _FlashAmount between 1 and 0.5 every 0.05 s, a 0.1 s cycle. Since
            // invincible is checked only here, the current cycle finishes before the final reset
            // to 0.
            while (invincible)
            {

                while (gameLogic.Paused)
                {
                    yield return null;
                }
                spriteMat.SetFloat("_FlashAmount", 1);

                while (gameLogic.Paused)
                {
                    yield return null;
                }
                while (blinkTimer > 0)
                {
                    blinkTimer -= Time.deltaTime;
                    yield return null;
                }
                blinkTimer = 0.05f;

                while (gameLogic.Paused)
                {
                    yield return null;
                }
                spriteMat.SetFloat("_FlashAmount", 0.5f);

                while (gameLogic.Paused)
                {
                    yield return null;
                }
                while (blinkTimer > 0)
                {
                    blinkTimer -= Time.deltaTime;
                    yield return null;
                }
                blinkTimer = 0.05f;
            }
            while (gameLogic.Paused)
            {
                yield return null;
            }
            spriteMat.SetFloat("_FlashAmount", 0);
        }
    }
}
