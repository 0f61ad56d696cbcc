#region Title
//
// StageManager.cs
//
//
// Manages the game and all the objects within
//
#endregion

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// Singleton that owns the match state: score, the playing and game-over flags, and lists of
    /// live ships, bullets and hearts that are returned to the pool together on reset or game over.
    /// </summary>
    public class StageManager : MonoBehaviour
    {
        #region Instance
        public static StageManager instance = null;
        #endregion

        #region Ship Settings

        [SerializeField] GameObject playerShip;

        #endregion

        #region Current Game Statistics

        int score;
        int highScore;
        bool playing;
        bool gameOver;

        // Keep track of active objects in the game
        List<BaseShip> shipList = new List<BaseShip>();
        /// <summary>
        /// Objects add themselves on spawn and remove themselves on death; ResetObjects pools
        /// whatever is still listed.
        /// </summary>
        List<BaseBullet> bulletList = new List<BaseBullet>();
        List<HeartItem> itemList = new List<HeartItem>();
        #endregion

        #region Misc. Vars
        Vector3 playerSpawnPos = new Vector3(-7f, 0, 0);

        WaitUntil waitInput = new WaitUntil(() => Input.GetKeyDown(KeyCode.Space));
        /// <summary>
        /// One cached one-second wait, yielded twice by RestartIE.
        /// </summary>
        WaitForSeconds waitSeconds = new WaitForSeconds(1f);
        #endregion

        public delegate void onReady();
        /// <summary>
        /// Fired at the start of StartGame.
        /// </summary>
        public static event onReady ReadyToPlay;

        #region MonoBehaviour Methods
        /// <summary>
        /// The later copy is destroyed and returns at once, so instance stays on the first copy,
        /// even though Destroy only takes effect at the end of the frame.
        /// </summary>
        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            instance = this;

            // Clearing the static event here drops handlers left from an earlier load of this
            // scene, since a static event outlives the scene.
            ReadyToPlay = null;
        }

        private void Start()
        {
            highScore = GameManagerScript.Instant.GetWitchHighscore();
            score = 0;
        }
        #endregion

        /// <summary>
        /// Plays the death sound, waits two seconds, then reloads the minigame scene.
        /// </summary>
        IEnumerator RestartIE()
        {
            SoundManager.instance.PlayPlayerDeathSE();
            yield return waitSeconds;
            yield return waitSeconds;

            GameManagerScript.Instant.LoadNewScene("WitchGame");
        }

        public void StartGame()
        {
            // Invoked directly, so at least one handler must be subscribed by now; invoking a null
            // event throws.
            ReadyToPlay();

            // Reset things
            ResetObjects();
            UIManager.instance.WarmUp();

            playerShip.transform.position = playerSpawnPos;

            gameOver = false;
            score = 0;

            // Player control starts after one second, the same length as the "Ready" message shown
            // by WarmUp.
            Invoke("PlayerCanMove", 1);
        }

        void PlayerCanMove()
        {
            SetPlaying(true);
        }

        /// <summary>
        /// Used when quitting to the title from the pause menu: zeroes the score display and clears
        /// every pooled object.
        /// </summary>
        public void Reset()
        {
            score = 0;
            UIManager.instance.SetScore(score);
            ResetObjects();
        }

        /// <summary>
        /// Must be run with StartCoroutine. Play stops first, then the score is saved and objects
        /// are cleared. After one frame plus 0.5 s the game-over UI shows, and RestartIE reloads
        /// two seconds later.
        /// </summary>
        public IEnumerator GameOver()
        {
            SetPlaying(false);
            playing = false;
            gameOver = true;

            CheckHighScore();
            SoundManager.instance.FadeoutGameMusic();

            ResetObjects();

            yield return new WaitForEndOfFrame();

            yield return new WaitForSeconds(0.5f);

            UIManager.instance.GameOver();

            StartCoroutine(RestartIE());
        }

        public void CheckHighScore()
        {
            // highScore is read only in Start and never updated here, so each call compares
            // against the value loaded at scene start.
            if (score > highScore)
                GameManagerScript.Instant.SaveWitchHighscore(score);
        }

        #region Add/Remove Objects
        public void AddShip(BaseShip ship)
        {
            // The player ship is never listed, so ResetObjects never pools it.
            if (!ship.CompareTag("Player"))
            {
                shipList.Add(ship);
            }
        }

        public void RemoveShip(BaseShip ship)
        {
            shipList.Remove(ship);
        }

        public void AddBullet(BaseBullet bullet)
        {
            bulletList.Add(bullet);
        }

        public bool IsBulletHere(BaseBullet bullet)
        {
            return bulletList.Contains(bullet);
        }
        public void RemoveBullet(BaseBullet bullet)
        {
            bulletList.Remove(bullet);
        }

        public void AddItem(HeartItem heart)
        {
            itemList.Add(heart);
        }

        public void RemoveItem(HeartItem heart)
        {
            itemList.Remove(heart);
        }
        void ResetObjects()
        {
            // Every listed object is pushed back to its pool by item name, and then all three
            // lists are emptied.
            for (int i=0; i<bulletList.Count; i++)
            {
                PoolManager.instance.PushToPool(bulletList[i].GetItemName(), bulletList[i].gameObject);
            }

            for (int i = 0; i < itemList.Count; i++)
            {
                // Hearts go back under "Heart", the same key the boss uses to pop them.
                PoolManager.instance.PushToPool("Heart", itemList[i].gameObject);
            }

            for (int i=0; i<shipList.Count; i++)
            {
                if (shipList[i].CompareTag("Player"))
                    continue;

                PoolManager.instance.PushToPool(shipList[i].GetItemName(), shipList[i].gameObject);
            }

            bulletList.Clear();
            itemList.Clear();
            shipList.Clear();
        }
        #endregion

        #region Score Methods
        public void AddScore(int n)
        {
            score += n;
            UIManager.instance.SetScore(score);
        }
        #endregion

        #region Getters & Setters
        /// <summary>
        /// Horizontal enemies skip their Update while this is false. The boss keeps moving during a
        /// pause, since its Update only stops at game over.
        /// </summary>
        public void SetPlaying(bool canMove)
        {
            playing = canMove;
        }

        public bool IsPlaying()
        {
            return playing;
        }

        public bool IsGameOver()
        {
            return gameOver;
        }
        #endregion
    }
}
