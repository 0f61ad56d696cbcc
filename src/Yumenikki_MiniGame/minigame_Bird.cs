/*
 * Reacts when a collider named "BulletObj" enters the bird's trigger: it shows the carried nasu,
 * drops it through the game logic and switches the bird's animation state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_MiniGame
{
    public class minigame_Bird : minigame_ObjectBase
    {
        public minigame_GameLogic gameLogic;
        public bool currentNasuGold;
        public SpriteRenderer currentNasu;
        public GameObject nasuTrail;
        public Animator birdAnimator;

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only an exact name match counts; any other trigger contact is ignored.
            if (other.name == "BulletObj")
            {
                if (currentNasu != null) currentNasu.gameObject.SetActive(true);
                gameLogic.DropNasu(currentNasuGold);
                birdAnimator.SetInteger("BirdState", 2);
                gameLogic.HitBird(other.gameObject);
                nasuTrail.SetActive(false);
            }
        }
    }
}
