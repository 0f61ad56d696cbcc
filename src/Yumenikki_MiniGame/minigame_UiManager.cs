/*
 * Drives the minigame's presentation. It owns the cloud, bullet and nasu factories and a single
 * reused bird, spawns the player, draws the score, the highscore blink and the life containers,
 * and runs the pause menu. Init must run before Update does anything, and Pause and Resume expect
 * both Init and SpawnPlayer to have run because they touch the bird and the player. While the game
 * runs, Update advances the factories, flies the bird between its two waypoints and expires
 * caught-nasu animations. Once minigame_GameLogic.runGame is false, Update tears the scene down to
 * the game-over screen on every frame.
 */
namespace Yumenikki_MiniGame
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class minigame_UiManager : MonoBehaviour
    {
        public minigame_GameLogic gameLogic;
        public minigame_InputHandler inputHandler;
        public minigame_SoundHandler soundHandler;

        [Header("Obj-Container")]
        public Transform activeObjects;
        public Transform inactiveObjects;

        [Space]
        [Header("Player")]
        public Transform playerContainer;
        public Transform spawnPoint;
        public GameObject playerPrefab;
        public Sprite initialNormalSprite;
        public Sprite initialSpecialSprite;

        [Space]
        [Header("GameUI")]
        public List<Image> scoreSprites = new List<Image>();
        public Image scoreTextSprite;
        public Image highScoreTextSprite;
        public Image gameOverImage;
        public Image groundImage;
        public Image backgroundImage;
        public Transform lifeHolder;
        public Sprite readySprite;
        public Sprite goSprite;
        public Image warmupImage;
        public SpriteRenderer bonusTextSprite;
        public GameObject pauseMenu;
        public GameObject selectorContainer;
        public Transform yesPos;
        public Transform noPos;

        /// <summary>
        /// Life container states, each container covering two hit points: full, half (one point) or
        /// empty.
        /// </summary>
        public Sprite emptyLife;
        public Sprite halfLife;
        public Sprite fullLife;

        [Space]
        [Header("Prefabs")]
        public GameObject birdPrefab;
        public GameObject lifeContainerPrefab;
        public GameObject coughtNasuPrefab;
        public GameObject goldenNasuTrail;

        [Space]
        [Header("AnimationClips")]
        public AnimationClip coughtNasuAnim;

        [Space]
        [Header("Waypoints")]
        public Transform birdWaypointA;
        public Transform birdWaypointB;
        public Transform nasuDestroyPoint;
        public AnimationClip smokeAnimClip;
        public GameObject smokePrefab;

        [Space]
        [Header("Sprites")]
        public List<Sprite> numberSprites = new List<Sprite>();

        [Space]
        [Header("Clouds Setup")]
        public CloudFactory cloudFactory = new CloudFactory();

        [Space]
        [Header("Bullet Setup")]
        public BulletFactory bulletFactory = new BulletFactory();

        [Space]
        [Header("Nasu Setup")]
        public NasuFactory nasuFactory = new NasuFactory();

        [Space]
        [Header("Debug")]
        public GameObject debugUI;

        private MoveDirection currentBirdDirection = MoveDirection.Invalid;
        [HideInInspector]
        public GameObject bird;

        /// <summary>
        /// coughtNasuAnims and coughtNasuTimer stay in step: each caught animation object has one
        /// timer entry keyed by its instance ID.
        /// </summary>
        private List<GameObject> coughtNasuAnims = new List<GameObject>();

        [HideInInspector]
        public minigame_Bird birdInstance;
        private SpriteRenderer birdRenderer;
        private bool initialized = false;
        private Dictionary<int, float> coughtNasuTimer = new Dictionary<int, float>();
        private bool gotNewHighscore;
        private GameObject playerObj;
        private minigame_ObjectBase PlayerInstance;

        private List<GameObject> activeNasuTrailAnims = new List<GameObject>();
        /// <summary>
        /// Golden trails keyed by the instance ID of the nasu they are attached to.
        /// </summary>
        private Dictionary<int, GameObject> goldenNasuTrails = new Dictionary<int, GameObject>();
        /// <summary>
        /// After the pause menu opens or the selection moves, stick input is ignored for
        /// pauseInputDelay seconds unless the stick is released first.
        /// </summary>
        private float pauseInputDelayTimer = 0f;
        private float pauseInputDelay = 0.5f;
        /// <summary>
        /// false means the No option is selected. true means Yes, which quits to a reload of the
        /// scene.
        /// </summary>
        private bool currentExitDecision = false;
        private List<Image> lifeSprites = new List<Image>();

        public Sprite GetNumberSprite(int number)
        {
            // Indexes the list directly, so a number outside its range throws instead of falling
            // back to 0 like the char overload.
            return this.numberSprites[number];
        }

        public Sprite GetNumberSprite(char number)
        {
            // Any non-digit character, such as a minus sign, is shown as 0.
            switch(number)
            {
                case '0': return numberSprites[0];
                case '1': return numberSprites[1];
                case '2': return numberSprites[2];
                case '3': return numberSprites[3];
                case '4': return numberSprites[4];
                case '5': return numberSprites[5];
                case '6': return numberSprites[6];
                case '7': return numberSprites[7];
                case '8': return numberSprites[8];
                case '9': return numberSprites[9];
                default: return numberSprites[0];
            }
        }

        public void SpawnPlayer(bool specialSprite)
        {

            // Instantiated under playerContainer, then moved to the spawn point in world space.
            this.playerObj = Instantiate(this.playerPrefab, playerContainer);
            this.PlayerInstance = this.playerObj.GetComponent<minigame_ObjectBase>();
            this.playerObj.transform.position = spawnPoint.position;
            // The input handler receives the player object and the special flag, and the same flag
            // then picks one of the two initial sprites.
            this.inputHandler.SetPlayerObj(this.playerObj, specialSprite);
            minigame_Player playerInstance = this.playerObj.GetComponent<minigame_Player>();
            playerInstance.gameLogic = this.gameLogic;
            Debug.Log("Set initial player sprite");
            SpriteRenderer playerSprite = playerInstance.GetComponent<SpriteRenderer>();
            playerSprite.sprite = specialSprite ? initialSpecialSprite : initialNormalSprite;
        }

        public void Pause()
        {
            // Each part paused here is resumed by the matching call in Resume. birdInstance and
            // PlayerInstance must already exist.
            this.nasuFactory.Pause();
            this.bulletFactory.Pause();
            this.cloudFactory.Pause();
            this.birdInstance.GetComponent<minigame_ObjectBase>().Pause();

            foreach(KeyValuePair<int, GameObject> t in this.goldenNasuTrails)
            {
                t.Value.GetComponent<minigame_ObjectBase>().Pause();
            }

            // Arms the input delay so that stick input right after opening is ignored, and starts
            // the selector on No.
            this.pauseInputDelayTimer = this.pauseInputDelay;
            this.selectorContainer.SetActive(true);
            this.SetSelector(this.noPos);
            this.pauseMenu.SetActive(true);
            this.PlayerInstance.Pause();
        }

        public void Resume()
        {
            this.nasuFactory.Resume();
            this.bulletFactory.Resume();
            this.cloudFactory.Resume();
            this.birdInstance.GetComponent<minigame_ObjectBase>().Resume();

            foreach (KeyValuePair<int, GameObject> t in this.goldenNasuTrails)
            {
                t.Value.GetComponent<minigame_ObjectBase>().Resume();
            }
            this.selectorContainer.SetActive(false);
            this.pauseMenu.SetActive(false);
            this.PlayerInstance.Resume();
        }
        private void SetSelector(Transform target)
        {
            // Moves the highlight onto the target option and sets its width to the option's width
            // plus 50, keeping its own height.
            selectorContainer.transform.position = target.position;
            RectTransform targetRectTransform = target.GetComponent<RectTransform>();
            selectorContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(targetRectTransform.sizeDelta.x + 50, selectorContainer.GetComponent<RectTransform>().sizeDelta.y);
        }

        public void SpawnShoot(Transform position, bool special = false)
        {
            // During an invincibility bonus, two extra bullets go out at 45 degrees to the left
            // and right. Normalising (-3, 3, 0) gives about (-0.71, 0.71, 0).
            if(minigame_GameLogic.Instance.bonusActive && minigame_GameLogic.Instance.bonusType == BonusType.Invincibility)
            {
                this.bulletFactory.SpawnBullet(position, special, (new Vector3(-3, 3, 0)).normalized);
                this.bulletFactory.SpawnBullet(position, special, (new Vector3(3, 3, 0)).normalized);
            }
            // The straight-up bullet is fired in every case.
            this.bulletFactory.SpawnBullet(position, special, Vector3.up);
        }

        public void SpawnBird(bool goldenNasu)
        {
            // An odd draw sends the bird left from waypoint A and an even draw sends it right from
            // waypoint B. Update parks the bird when it reaches the opposite waypoint.
            this.currentBirdDirection = (UnityEngine.Random.Range(0, 100) % 2 != 0 ? MoveDirection.Left : MoveDirection.Right);
            // The sprite is flipped only when the bird flies right.
            this.birdRenderer.flipX = this.currentBirdDirection == MoveDirection.Left ? false : true;
            this.bird.transform.position = this.currentBirdDirection == MoveDirection.Left ? this.birdWaypointA.position : this.birdWaypointB.position;
            this.bird.SetActive(true);
            this.bird.transform.SetParent(activeObjects);
            // The nasu is placed 0.5 units below the bird and then parented to it, so it rides
            // along at that offset.
            GameObject currentNasu = this.AttachNasu(this.bird.transform, goldenNasu);
            this.birdInstance.currentNasuGold = goldenNasu;
            birdInstance.nasuTrail.SetActive(goldenNasu);
            this.birdInstance.currentNasu = currentNasu.GetComponent<SpriteRenderer>();
            this.birdInstance.currentNasu.flipX = (this.currentBirdDirection == MoveDirection.Right ? true : false);
            // Places the trail 0.1 units behind the nasu, on the side opposite the flight
            // direction.
            this.birdInstance.nasuTrail.transform.position = (this.currentBirdDirection == MoveDirection.Right ? new Vector3(currentNasu.transform.position.x - 0.1f, currentNasu.transform.position.y, currentNasu.transform.position.z) : new Vector3(currentNasu.transform.position.x + 0.1f, currentNasu.transform.position.y, currentNasu.transform.position.z));
            currentNasu.transform.SetParent(this.bird.transform);
            // Hidden while carried. The bird script keeps the reference in currentNasu.
            currentNasu.SetActive(false);
            // BirdState is set to 0 for a golden carry and 1 for a normal one.
            this.birdInstance.birdAnimator.SetInteger("BirdState", goldenNasu ? 0 : 1);
        }

        public void BonusActive()
        {
            // Shows the bonus text for two seconds, then hides it.
            StartCoroutine(ShowBonusActive());
        }

        public void ReturnNasu(SpriteRenderer nasuRenderer, bool cought)
        {
            if (cought)
            {
                // A caught nasu also leaves a separate animation object, which Update destroys
                // after half of coughtNasuAnim's length. For example, a 0.8 s clip gives 0.4 s.
                GameObject coughtNasuAnim = Instantiate(coughtNasuPrefab);
                coughtNasuAnim.transform.position = nasuRenderer.transform.position;
                this.coughtNasuAnims.Add(coughtNasuAnim);
                this.coughtNasuTimer.Add(coughtNasuAnim.GetInstanceID(), this.coughtNasuAnim.length * 0.5f);
            }

            // The factory recycles the nasu and shows its popup, and DeactivateNasu then updates
            // the factory's two lists.
            this.nasuFactory.ReturnNasu(nasuRenderer, cought);
            this.nasuFactory.DeactivateNasu(nasuRenderer);
        }

        /// <summary>
        /// Called by the factory for every fruit it takes back, caught, fallen or cleared.
        /// </summary>
        public void RemoveNasuTrail(SpriteRenderer nasuRenderer)
        {
            // Trails are keyed by the instance ID of the object passed to AttachNasuTrail. This
            // lookup uses the returned fruit's ID, so it finds the trail attached to that fruit.
            if(this.goldenNasuTrails.ContainsKey(nasuRenderer.gameObject.GetInstanceID()))
            {
                GameObject nasuTrailToDestroy = this.goldenNasuTrails[nasuRenderer.gameObject.GetInstanceID()];
                this.goldenNasuTrails.Remove(nasuRenderer.gameObject.GetInstanceID());
                // Destroy takes effect at the end of the frame, but the dictionary entry is
                // already gone, so a later return of the same nasu finds no trail.
                Destroy(nasuTrailToDestroy);
            }
        }

        public GameObject AttachNasu(Transform target, bool goldenNasu)
        {
            // DropNasu supplies a pooled or new nasu at the bird's position, and the nasu is then
            // lowered 0.5 units below the bird.
            GameObject nasu = this.nasuFactory.DropNasu(this.bird.transform.position, goldenNasu);
            nasu.transform.position = new Vector3(this.bird.transform.position.x, this.bird.transform.position.y - 0.5f, bird.transform.position.z);
            return nasu;
        }
        public GameObject AttachNasuTrail(Transform nasu)
        {
            GameObject nasuTrail = Instantiate(goldenNasuTrail, inactiveObjects);
            // Dictionary.Add throws if this nasu already has a trail, so each nasu carries at most
            // one. RemoveNasuTrail clears the entry when the nasu is returned.
            this.goldenNasuTrails.Add(nasu.gameObject.GetInstanceID(), nasuTrail);
            // Parented to the nasu 0.1 units above its origin, so the trail follows the nasu until
            // RemoveNasuTrail destroys it.
            nasuTrail.transform.SetParent(nasu.gameObject.transform);
            nasuTrail.transform.localPosition = new Vector3(0, 0.1f, 0);
            return nasuTrail;
        }

        /// <summary>
        /// Smoke objects are timed by the nasu factory. These two methods only create and destroy
        /// them.
        /// </summary>
        public GameObject CreateSmokeAnim()
        {
            GameObject smokeAnim = Instantiate(this.smokePrefab);
            return smokeAnim;
        }

        public void DestroySmokeAnim(GameObject smokeAnim)
        {
            Destroy(smokeAnim);
        }

        /// <summary>
        /// Fills the digit images right to left from the last character and pads the rest with 0.
        /// With five images, 42 shows as 00042, and a six-digit score loses its leading digit.
        /// </summary>
        public void SetScoreUI(int score)
        {
            string scoreText = score.ToString();
            int strIndex = scoreText.Length - 1;
            for (int i = this.scoreSprites.Count - 1; i > -1; i--)
            {
                if (strIndex >= 0)
                {
                    this.scoreSprites[i].sprite = this.GetNumberSprite(scoreText[strIndex]);
                }
                else
                {
                    this.scoreSprites[i].sprite = this.GetNumberSprite(0);
                }
                strIndex--;
            }
            // Compares gameLogic.Score rather than the argument. The swap to the highscore label
            // and the blink start only once, guarded by gotNewHighscore.
            if (this.gameLogic.Score > this.gameLogic.highscore)
            {
                this.scoreTextSprite.gameObject.SetActive(false);
                this.highScoreTextSprite.gameObject.SetActive(true);
                if (!this.gotNewHighscore)
                {
                    this.gotNewHighscore = true;
                    this.StartCoroutine(this.GotNewHighscore());
                }
            }
            // The achievement call is repeated on every score update above 5000.
            if(score > 5000)
            {
                GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.NASU_HISCORE);
            }
        }

        /// <summary>
        /// Blinks the highscore label through four on phases and three off phases of 0.5 s each,
        /// 3.5 s in all, and leaves it visible.
        /// </summary>
        private IEnumerator GotNewHighscore()
        {
            yield return this.StartCoroutine(this.HighscoreTurnOn());
            yield return this.StartCoroutine(this.HighscoreTurnOff());
            yield return this.StartCoroutine(this.HighscoreTurnOn());
            yield return this.StartCoroutine(this.HighscoreTurnOff());
            yield return this.StartCoroutine(this.HighscoreTurnOn());
            yield return this.StartCoroutine(this.HighscoreTurnOff());
            yield return this.StartCoroutine(this.HighscoreTurnOn());
            yield break;
        }

        private IEnumerator HighscoreTurnOff()
        {
            this.highScoreTextSprite.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            yield break;
        }

        private IEnumerator HighscoreTurnOn()
        {
            this.highScoreTextSprite.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            yield break;
        }

        private IEnumerator ShowBonusActive()
        {
            // The text stays visible for two seconds and is then hidden.
            yield return this.StartCoroutine(this.BonusTurnOn());
            yield return this.StartCoroutine(this.BonusTurnOff());
            yield return this.StartCoroutine(this.BonusTurnOff());
            yield break;
        }

        private IEnumerator BonusTurnOn()
        {
            this.bonusTextSprite.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            yield break;
        }

        private IEnumerator BonusTurnOff()
        {
            this.bonusTextSprite.gameObject.SetActive(false);
            yield return new WaitForSeconds(0f);
            yield break;
        }

        /// <summary>
        /// Creates one container per two hit points, rounding up, so an odd count ends with a half
        /// container. For 5, containers start at 0, 2 and 4: the first two are full (2&lt;=5,
        /// 4&lt;=5), and the third is half because 6 equals 5+1.
        /// </summary>
        public void InitHealthBar(int startHitPoints)
        {
            int currentHitPoints = 0;
            for (int i = 0; i < startHitPoints; i += 2)
            {
                GameObject newLifeContainer = Instantiate(this.lifeContainerPrefab, this.lifeHolder);
                Image currentContainerImage = newLifeContainer.GetComponent<Image>();
                if ((currentHitPoints + 2) <= startHitPoints)
                {
                    currentContainerImage.sprite = this.fullLife;
                }
                else if ((currentHitPoints + 2) == (startHitPoints + 1))
                {
                    currentContainerImage.sprite = this.halfLife;
                }
                currentHitPoints += 2;
                this.lifeSprites.Add(currentContainerImage);
            }
        }

        /// <summary>
        /// Redraws every container from playerHitPoints using the same two-points-per-container
        /// rule. For example, 3 points over three containers gives full (2&lt;=3), half (4 equals
        /// 3+1) and empty.
        /// </summary>
        public void UpdateHitPoints(int playerHitPoints, int startHitPoints)
        {
            int currentHitPoints = 0;
            for (int i = 0; i < this.lifeSprites.Count; i++)
            {
                if ((currentHitPoints + 2) <= playerHitPoints)
                {
                    this.lifeSprites[i].sprite = this.fullLife;
                }
                else if ((currentHitPoints + 2) == (playerHitPoints + 1))
                {
                    this.lifeSprites[i].sprite = this.halfLife;
                }
                else
                {
                    this.lifeSprites[i].sprite = this.emptyLife;
                }
                currentHitPoints += 2;
            }
        }

        public void Init()
        {
            // The factories are initialised first and need activeObjects and inactiveObjects
            // already assigned. initialized is set last, so Update stays idle until everything
            // exists.
            this.debugUI.SetActive(this.gameLogic.debugMode);
            this.cloudFactory.Init(this);
            this.bulletFactory.Init(10, this);
            this.nasuFactory.Init(this);
            // A single bird is created here and reused by every SpawnBird call.
            this.bird = Instantiate(this.birdPrefab, Vector3.zero, Quaternion.identity);
            this.birdInstance = this.bird.GetComponent<minigame_Bird>();
            birdRenderer = this.bird.GetComponent<SpriteRenderer>();
            this.birdInstance.gameLogic = gameLogic;
            this.bird.transform.SetParent(inactiveObjects);
            this.bird.SetActive(false);
            this.bonusTextSprite.gameObject.SetActive(false);
            this.gameOverImage.gameObject.SetActive(false);
            this.groundImage.gameObject.SetActive(true);
            this.backgroundImage.gameObject.SetActive(true);
            this.initialized = true;
        }

        public IEnumerator ShowWarmUp()
        {
            this.warmupImage.sprite = readySprite;
            // Each warm-up sprite is shown at five times its pixel size. Ready and go each stay
            // for one second, and then the image is hidden.
            this.warmupImage.GetComponent<RectTransform>().sizeDelta = new Vector2(readySprite.rect.width * 5, readySprite.rect.height * 5);
            yield return new WaitForSeconds(1);
            this.warmupImage.sprite = goSprite;
            this.warmupImage.GetComponent<RectTransform>().sizeDelta = new Vector2(goSprite.rect.width * 5, goSprite.rect.height * 5);
            yield return new WaitForSeconds(1);
            this.warmupImage.gameObject.SetActive(false);
        }
        private void Update()
        {
            // Nothing runs until Init has finished and the game logic reports that warm-up is
            // done.
            if (!this.initialized || !minigame_GameLogic.warmupDone)
            {
                return;
            }
            if (minigame_GameLogic.runGame)
            {
                if (gameLogic.Paused)
                {
                    // Cancel always resumes. Submit resumes when No is selected and quits when Yes
                    // is selected.
                    if (GameManagerScript.Instant.GetMenuCancelButtonDown() || (!this.currentExitDecision && GameManagerScript.Instant.GetMenuSubmitButtonDown()))
                    {
                        gameLogic.Resume();
                    }
                    else if(this.currentExitDecision && GameManagerScript.Instant.GetMenuSubmitButtonDown())
                    {
                        // Quitting passes the current score to SaveNasuHighscore, stops the run
                        // and reloads the minigame scene.
                        GameManagerScript.Instant.SaveNasuHighscore(gameLogic.Score);
                        minigame_GameLogic.runGame = false;
                        GameManagerScript.Instant.LoadNewScene("minigame_NasuScene");
                    }

                    if(this.pauseInputDelayTimer <= 0)
                    {
                        // Any vertical stick movement toggles between No and Yes. With only two
                        // options, up and down have the same effect.
                        if (InputManager.LeftY < 0 || InputManager.LeftY > 0)
                        {
                            soundHandler.PlaySFX(SFX.MenuMove);
                            pauseInputDelayTimer = this.pauseInputDelay;
                            this.currentExitDecision = !this.currentExitDecision ? true : false;
                            this.SetSelector(!this.currentExitDecision ? this.noPos : this.yesPos);
                        }
                    }
                    else
                    {
                        pauseInputDelayTimer -= Time.deltaTime;
                        // Releasing the stick clears the delay, so separate taps register at once
                        // while a held stick toggles every 0.5 s.
                        if(InputManager.LeftY == 0)
                        {
                            pauseInputDelayTimer = 0;
                        }
                    }
                    // Nothing below runs while the game is paused, so the factories, the bird and
                    // the caught animations stay frozen.
                    return;
                }

                this.cloudFactory.Update();
                this.bulletFactory.Update();
                this.nasuFactory.Update();
                // The bird flies left toward birdWaypointB or right toward birdWaypointA. On
                // arrival it is parked at the origin under inactiveObjects.
                if (this.bird.activeSelf)
                {
                    if (this.currentBirdDirection == MoveDirection.Left)
                    {
                        this.bird.transform.Translate(Vector3.left * gameLogic.birdSpeed * Time.deltaTime);
                        if (this.bird.transform.position.x <= this.birdWaypointB.position.x)
                        {
                            this.bird.SetActive(false);
                            this.bird.transform.SetParent(inactiveObjects);
                            this.bird.transform.position = Vector3.zero;
                        }
                    }
                    else
                    {
                        this.bird.transform.Translate(Vector3.right * gameLogic.birdSpeed * Time.deltaTime);
                        if (this.bird.transform.position.x >= this.birdWaypointA.position.x)
                        {
                            this.bird.SetActive(false);
                            this.bird.transform.SetParent(inactiveObjects);
                            this.bird.transform.position = Vector3.zero;
                        }
                    }
                }
                // Iterates backwards so that RemoveAt does not skip entries. Each animation is
                // destroyed once its timer is no longer above zero.
                for(int i = this.coughtNasuAnims.Count - 1; i > -1; i--)
                {
                    if(this.coughtNasuTimer[this.coughtNasuAnims[i].GetInstanceID()] > 0)
                    {
                        this.coughtNasuTimer[this.coughtNasuAnims[i].GetInstanceID()] -= Time.deltaTime;
                    }
                    else
                    {
                        this.coughtNasuTimer.Remove(this.coughtNasuAnims[i].GetInstanceID());
                        Destroy(this.coughtNasuAnims[i]);
                        this.coughtNasuAnims.RemoveAt(i);
                    }
                }
            }
            else
            {
                // Runs on every frame after the run ends: it hides gameplay, returns all pooled
                // objects and shows the game-over image.
                this.playerObj.SetActive(false);
                this.cloudFactory.DeactivateClouds();
                this.nasuFactory.ReturnAllNasu();
                this.bird.SetActive(false);
                this.bird.transform.SetParent(this.inactiveObjects);
                this.groundImage.gameObject.SetActive(false);
                this.backgroundImage.gameObject.SetActive(false);
                this.gameOverImage.gameObject.SetActive(true);
                this.bulletFactory.ReturnAllBullets();
                this.RemoveNasuAnim();
            }
        }

        /// <summary>
        /// Destroys every caught animation at once, whatever time is left on its timer.
        /// </summary>
        private void RemoveNasuAnim()
        {
            for (int i = this.coughtNasuAnims.Count - 1; i > -1; i--)
            {
                this.coughtNasuTimer.Remove(this.coughtNasuAnims[i].GetInstanceID());
                Destroy(this.coughtNasuAnims[i]);
                this.coughtNasuAnims.RemoveAt(i);
            }
        }
    }
}
