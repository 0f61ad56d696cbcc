/*
 * Runs the mini game's flow through title menu, stage intro, play, stage clear, game over, pause
 * and quit menus, all keyed on one game-mode value. Each frame, Update reads menu axes and buttons
 * and routes them by mode to the cursor movers, MenuInteract and MenuCancel, while SetGameMode
 * pauses or resumes movement and item animation as the mode changes. Start loads the stage table
 * from JSON and shows the title; PressStart advances the stage, picks its StageInfo and raises
 * ReadyToPlay after one second. A clear flagged by StageWillBeCleared runs StageClear on the next
 * interaction press, which scores, saves a new high score, waits for input and starts the next
 * stage; GameOver shows a fading panel whose restart returns to the title.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

namespace Yumenikki_AoOniMiniGame
{
    public class StageManager : MonoBehaviour
    {
        /// <summary>
        /// Signature for the ReadyToPlay event, which takes no arguments.
        /// </summary>
        public delegate void onReady();
        /// <summary>
        /// Raised at the end of PressStart once the one-second stage title has passed and the mode
        /// is GAMESCREEN. Being static, its subscribers outlive this object, which is why Awake
        /// clears it.
        /// </summary>
        public static event onReady ReadyToPlay;

        //Potential Global Variables
        public static StageManager instance = null;

        //Components
		[Header("Game Over")]
		[SerializeField]
		private GameObject gameover;
		/// <summary>
		/// First child of the game over panel, fetched in GameOver and shown by PopGameOver when
		/// the fade finishes.
		/// </summary>
		private GameObject gameoverChild;
        /// <summary>
        /// Set by the first GameOver call so repeated calls do nothing; cleared only when the
        /// player restarts from the game over screen.
        /// </summary>
        private bool gameoverCalled;
        [SerializeField]
        private Text scoreText;

        [Header("Feedback")]
        [SerializeField]
        private GameObject pauseMenu;
        /// <summary>
        /// Pause menu cursor: 0 resumes play, 1 opens the quit menu (see MenuInteract).
        /// </summary>
        private int pauseMenuIndex = 0;
        [SerializeField]
        private GameObject quitMenu;

        /// <summary>
        /// Declared here but not read in this class.
        /// </summary>
        private eMessages messageEnum;

        /// <summary>
        /// Indexed by pauseMenuIndex; SetPauseMenuActive and SetPauseCursorActive touch entries 0
        /// and 1 directly.
        /// </summary>
        [SerializeField]
        private GameObject[] pauseCursor;
        /// <summary>
        /// Indexed by quitMenuIndex; entry 1 is the one shown whenever the quit menu is closed.
        /// </summary>
        [SerializeField]
        private GameObject[] quitCursor;

        [Header("Title")]
		[SerializeField]
		private GameObject title;
        [SerializeField]
		private GameObject titleScreen;
        [SerializeField]
        private GameObject instructionScreen;
        /// <summary>
        /// Indexed by the int value of the current eStartSelection in SetCursorActive.
        /// </summary>
        [SerializeField]
        private GameObject[] selectionCursor;

        [Header("Stage")]
        [SerializeField]
        private Text stageText;
        [SerializeField]
        private GameObject stageclear;

        [Header("GameUI")]
        [SerializeField]
        private GameObject gameScreen169;
        [SerializeField]
        private GameObject gameScreen1610;

        [Header("Others")]
        [SerializeField]
        private Player player;
        [SerializeField]
        private TextAsset stageInfoJson;

        /// <summary>
        /// Starts at 0 and is incremented in PressStart before use, so the first stage played is
        /// stage 1.
        /// </summary>
        private int stage;
        /// <summary>
        /// Running total across stages; cleared only by ResetValuesForGameover.
        /// </summary>
        private int score;
        /// <summary>
        /// Filled by LoadStageInfos in file order; PressStart reads it with index stage - 1, capped
        /// at 19.
        /// </summary>
        private List<StageInfo> stageList;
        public StageInfo curStage;
        /// <summary>
        /// Set by StageWillBeCleared; the next interaction press in GAMESCREEN consumes it and
        /// starts StageClear.
        /// </summary>
        private bool stageCleared;
        /// <summary>
        /// Guards the win sound so repeated StageWillBeCleared calls play it once; ResetObjects
        /// clears it.
        /// </summary>
        private bool winSoundCalled;
        /// <summary>
        /// Copy of the saved high score, compared against score at each stage clear.
        /// </summary>
        private int currentHiScore;

        [SerializeField]
        private GameObject hide;
        public Transform closetPos;

        /// <summary>
        /// Edge latch for menu cursors: each move sets it false, and Update sets it true again only
        /// when no axis or D-pad input is held, so one push moves one step.
        /// </summary>
        private bool canMove = true;
        /// <summary>
        /// Title cursor position; INSTRUCTIONVIEW marks the instruction screen being open and
        /// blocks cursor movement.
        /// </summary>
        private eStartSelection selection;
        private eGameMode gameMode;

        [Header("High Scores")]
        [SerializeField]
        private Image[] hiScore;

        private bool isRatio169;
        /// <summary>
        /// Quit menu cursor: 0 goes back to the title, 1 returns to the pause menu; it is reset to
        /// 1 each time the quit menu closes.
        /// </summary>
        private int quitMenuIndex = 1;

        /// <summary>
        /// Quality values saved in Awake before turning them off, restored only when EXIT leaves
        /// the mini game.
        /// </summary>
        private int initialaAliasingSetting;
        private AnisotropicFiltering initialAnistrophicSetting;

        /// <summary>
        /// Becomes true only in PopGameOver, after the panel fade, so a press held during the fade
        /// cannot restart at once.
        /// </summary>
        private bool canRestart;


        #region Start-Awake
        void Awake()
		{
			// Keeps a single instance; the duplicate is destroyed and returns at once, so
			// instance stays on the first copy.
			if (instance != null && instance != this)
			{
				Destroy (gameObject);
				return;
			}
			instance = this;
            // The static event keeps subscribers from an earlier load of the scene; clearing it
            // here leaves only those added in this run.
            StageManager.ReadyToPlay = null;
            // Saves the current anti-aliasing and anisotropic settings so the EXIT branch of
            // MenuInteract can restore them after this scene disables both.
            initialaAliasingSetting = QualitySettings.antiAliasing;
            initialAnistrophicSetting = QualitySettings.anisotropicFiltering;
            QualitySettings.antiAliasing = 0;
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		}

        /// <summary>
        /// Runs after every Awake, so the singleton instances of NumberManager and the others read
        /// here already exist.
        /// </summary>
        void Start()
        {
            // Must run before anything else shows, as it activates the game screen variant
            // matching the window shape.
            CheckRatio();
            LoadStageInfos();
            score = 0;
            stage = 0;
            // The persisted high score seeds both the displayed value and the comparison made in
            // StageClear.
            currentHiScore = GameManagerScript.Instant.GetOniHighscore();
            NumberManager.instance.SetHiScores(currentHiScore);
            ShowStartMenu();
        }

        /// <summary>
        /// Expects JSON of the form
        /// {"StageData":[{"Stage":..,"OniAppearance":..,"OniClass":..,"TileColor":..},...]}. Each
        /// value is turned to text and parsed with int.Parse, so a non-numeric value throws;
        /// OniClass and TileColor are cast straight from the parsed int to their enums.
        /// </summary>
        void LoadStageInfos()
        {
            JsonData data = JsonMapper.ToObject(stageInfoJson.ToString());
            stageList = new List<StageInfo>();
            StageInfo info = null;

            for (int i = 0; i < data["StageData"].Count; i++)
            {
                info = new StageInfo();
                info.stage = int.Parse(data["StageData"][i]["Stage"].ToString());
                info.oniAppearance = int.Parse(data["StageData"][i]["OniAppearance"].ToString());
                info.oniClass = (eOniClass)int.Parse(data["StageData"][i]["OniClass"].ToString());
                info.tileColor = (eTileColor)int.Parse(data["StageData"][i]["TileColor"].ToString());

                stageList.Add(info);
            }
        }
        #endregion

        #region StageEvent
        /// <summary>
        /// Locks oni and player movement and opens the message box; the clear itself waits until
        /// the player presses interaction in GAMESCREEN, where MenuInteract sees stageCleared and
        /// starts StageClear.
        /// </summary>
        public void StageWillBeCleared()
		{
			OniManager.instance.OniCanMove (false);
            NumberManager.instance.SetMessageBox(true);
            MovementManager.instance.SetMovable(false);

            if(!winSoundCalled)
            {
                winSoundCalled = true;
                SoundManager.instance.CleanOniChasing();
                SoundManager.instance.PlayWinSE();
            }

			// Set after the locks so MenuInteract's GAMESCREEN branch only picks it up on a later
			// frame's press.
			stageCleared = true;
		}
        #endregion 

        #region Start
        /// <summary>
        /// Resets positions and flags, then enters STARTSCREEN, where Update routes input to the
        /// title cursor.
        /// </summary>
        void ShowStartMenu()
        {
            ResetObjects();
            SetGameMode(eGameMode.STARTSCREEN);
            titleScreen.SetActive(true);
        }

        /// <summary>
        /// newStage is true when called after a stage clear (mode STAGESCREEN) and false from the
        /// title (mode NEXTSTAGESCREEN); either way the stage number rises by one first.
        /// </summary>
        IEnumerator PressStart(bool newStage = false)
        {
            SoundManager.instance.PlayTitleSoundSE();
            ResetObjects();

            if (newStage)
            {
                SetGameMode(eGameMode.STAGESCREEN);
            }
            else
            {
                SetGameMode(eGameMode.NEXTSTAGESCREEN);
            }

            IncrementStage();

            title.SetActive(true);
            // Maps the 1-based stage to a list index and caps it at 19: stage 1 uses index 0,
            // stage 20 index 19, and stage 25 also index 19, so every stage past the twentieth
            // repeats the twentieth entry.
            curStage = stageList[stage - 1 > 19 ? 19 : stage - 1];
            MovementManager.instance.SetMovable(false);

			// Keeps the stage title up for one second with movement locked before play starts.
			yield return new WaitForSeconds (1);

			// Switching to GAMESCREEN calls UnPauseGame before subscribers are told to begin the
			// stage.
			SetGameMode(eGameMode.GAMESCREEN);
			title.SetActive (false);
            
            ReadyToPlay();
        }
        #endregion

        #region Game Mode
        /// <summary>
        /// Only PAUSESCREEN, QUITSCREEN and ITEMSCREEN pause and only GAMESCREEN resumes; every
        /// other mode just records itself and leaves the pause state as it was.
        /// </summary>
        public void SetGameMode(eGameMode targetmode)
        {
            gameMode = targetmode;

            if (gameMode == eGameMode.PAUSESCREEN ||
              gameMode == eGameMode.QUITSCREEN ||
              gameMode == eGameMode.ITEMSCREEN)
            {
                PauseGame();
            }
            else if (gameMode == eGameMode.GAMESCREEN)
            {
                UnPauseGame();
            }
        }
        #endregion

        #region Scoring System (StageManager)
        /// <summary>
        /// The total always grows by n; setValue only decides whether the on-screen score is
        /// refreshed now, e.g. StageClear adds 10000 and updates the display at once.
        /// </summary>
        public void AddScore(int n, bool setValue = false)
        {
            score += n;

            if (setValue)
            {
                NumberManager.instance.SetScore(score);
            }
        }

        void IncrementStage()
        {
            stage++;
            NumberManager.instance.SetStage(stage);
        }
        #endregion

        #region StageClear
        /// <summary>
        /// Started from MenuInteract after a pending clear is confirmed. It shows the clear panel,
        /// adds 10000 points, then waits four half-second steps (two seconds) with a pickup sound
        /// on the last three.
        /// </summary>
        public IEnumerator StageClear()
        {
            stageclear.SetActive(true);
            SetGameMode(eGameMode.STAGECLEARSCREEN);
            AddScore(10000, true);
            OniManager.instance.OniCanMove (false);
            NumberManager.instance.StageCleared();

            for (int i = 0; i < 4; i++)
            {
                if (i != 0)
                {
                    SoundManager.instance.PlayerPickupSE();
                }

                yield return new WaitForSeconds(0.5f);
            }

            // On a new record the score is saved through GameManagerScript, shown, and kept in
            // currentHiScore so later stages compare against it; this adds another half second.
            if (score > currentHiScore)
            {
                NumberManager.instance.ClearStageScreenNewHiScore();
                GameManagerScript.Instant.SaveOniHighscore(score);
                NumberManager.instance.SetHiScores(score);
                currentHiScore = score;
                SoundManager.instance.PlayerPickupSE();

                yield return new WaitForSeconds(0.5f);
            }

            // Polls the interaction button each frame; in STAGECLEARSCREEN MenuInteract has no
            // case, so this press only advances the clear.
            yield return new WaitUntil(() => MovementManager.instance.InteractionButton());

            ResetValuesForStageClear();
            // PressStart(true) raises the stage number and shows the next stage title.
            StartCoroutine(PressStart(true));

            GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.AOONI_FIRST_STAGE);
        }

        /// <summary>
        /// Keeps stage and score, unlike ResetValuesForGameover, so play carries on to the next
        /// stage with the total intact.
        /// </summary>
        void ResetValuesForStageClear()
        {
            SoundManager.instance.CleanOniChasing();
            NumberManager.instance.ResetAllValues(false, true);
            player.ResetPlayer();
            stageclear.SetActive(false);
        }

        /// <summary>
        /// Zeroes stage and score and returns to the title; used both by restart after game over
        /// and by choosing to quit from the quit menu.
        /// </summary>
        void ResetValuesForGameover()
        {
            SoundManager.instance.CleanOniChasing();
            NumberManager.instance.ResetAllValues(true, true);
            stage = 0;
            score = 0;
            player.ResetPlayer();
            ShowStartMenu();
        }
        #endregion

        #region GameOver
        /// <summary>
        /// Only the first call does any work until a restart clears gameoverCalled; the coroutine
        /// itself ends after one frame. closetKill hides the hide object before the panel appears.
        /// </summary>
        public IEnumerator GameOver(bool closetKill = false)
        {
            if (!gameoverCalled)
            {
                if(closetKill)
                {
                    hide.SetActive(false);
                }

                gameoverCalled = true;
                SetGameMode(eGameMode.GAMEOVERSCREEN);
                // Stops coroutines running on the MovementManager and SoundManager components, not
                // those of this object.
                StopEveryCoroutines();

                gameover.SetActive(true);
                gameoverChild = gameover.transform.GetChild(0).gameObject;

                if(gameover.GetComponent<Image>() != null)
                {
                    // Snaps the panel's image fully transparent, then fades it to half opacity
                    // over half a second; the completion callback PopGameOver shows the text and
                    // allows restart. Without an Image component neither the fade nor the callback
                    // runs.
                    gameover.GetComponent<Image>().DOFade(0, 0);
                    gameover.GetComponent<Image>().DOFade(0.5f,0.5f).OnComplete(PopGameOver);
                }

                SoundManager.instance.PlayLoseSE();
			    // Also stores the score under the PlayerPrefs key HighScore, apart from the high
			    // score kept by GameManagerScript.
			    CheckHighScore();
                scoreText.text = score.ToString();
            }

            yield return null;
        }

        /// <summary>
        /// Fade completion handler; enabling canRestart here is what lets MenuInteract's
        /// GAMEOVERSCREEN branch act.
        /// </summary>
        void PopGameOver()
        {
            gameoverChild.SetActive(true);
            canRestart = true;
        }

        void ForceStopMusic()
        {
            // Passes this object's AudioSource to SoundManager.StopBGM.
            SoundManager.instance.StopBGM(gameObject.GetComponent<AudioSource>());
        }

        void StopEveryCoroutines()
        {
            MovementManager.instance.StopAllCoroutines();
            SoundManager.instance.StopAllCoroutines();
        }

		/// <summary>
		/// PlayerPrefs.GetInt returns 0 when the key is absent, so any positive score is stored on
		/// first use.
		/// </summary>
		void CheckHighScore()
		{
			if (score > PlayerPrefs.GetInt ("HighScore"))
			{
				PlayerPrefs.SetInt ("HighScore", score);
			}
		}
        #endregion

        #region Reset Object
        /// <summary>
        /// Puts the player on MovementManager's start tile, moves the camera to a fixed position
        /// and clears the clear-related flags, so each stage and the title begin from the same
        /// state.
        /// </summary>
        void ResetObjects()
        {
            player.gameObject.transform.position = MovementManager.instance.startTile.transform.position;
            Camera.main.gameObject.transform.position = new Vector3(0.52f, -0.44f, -6f);
            hide.SetActive(false);
            stageCleared = false;
            winSoundCalled = false;
        }
        #endregion

        #region Update
        /// <summary>
        /// Vertical input is checked in order: menu axis up, axis down, D-pad down, D-pad up; only
        /// the first active one acts this frame. A positive value moves the cursor toward index 0,
        /// a negative one away from it. The LeftY == 0 branch is reached only when none of them is
        /// active, which is what re-arms canMove.
        /// </summary>
        void Update()
        {
            if (Input.GetAxisRaw("MainMenuYAxis") > 0)
            {
                if (gameMode == eGameMode.STARTSCREEN)
                {
                    MoveCursor();
                }
                else if (gameMode == eGameMode.PAUSESCREEN)
                {
                    MovePauseCursor();
                }
                else if (gameMode == eGameMode.QUITSCREEN)
                {
                    MoveQuitCursor();
                }
            }
            else if (Input.GetAxisRaw("MainMenuYAxis") < 0)
            {
                if (gameMode == eGameMode.STARTSCREEN)
                {
                    MoveCursor(-1);
                }
                else if (gameMode == eGameMode.PAUSESCREEN)
                {
                    MovePauseCursor(-1);
                }
                else if (gameMode == eGameMode.QUITSCREEN)
                {
                    MoveQuitCursor(-1);
                }
            }
            else if (InputManager.DPadY < 0)
            {
                if (gameMode == eGameMode.STARTSCREEN)
                {
                    MoveCursor(-1);
                }
                else if (gameMode == eGameMode.PAUSESCREEN)
                {
                    MovePauseCursor(-1);
                }
                else if (gameMode == eGameMode.QUITSCREEN)
                {
                    MoveQuitCursor(-1);
                }
            }
            else if (InputManager.DPadY > 0)
            {
                if (gameMode == eGameMode.STARTSCREEN)
                {
                    MoveCursor();
                }
                else if (gameMode == eGameMode.PAUSESCREEN)
                {
                    MovePauseCursor();
                }
                else if (gameMode == eGameMode.QUITSCREEN)
                {
                    MoveQuitCursor();
                }
            }
            else if (InputManager.LeftY == 0)
            {
                if (gameMode == eGameMode.STARTSCREEN ||
                  gameMode == eGameMode.PAUSESCREEN ||
                  gameMode == eGameMode.QUITSCREEN)
                {
                    canMove = true;
                }
            }

			if(MovementManager.instance.InteractionButton())
            {
                MenuInteract();

				// The piano sound plays on any interaction press while standing on a piano tile,
				// alongside whatever MenuInteract did.
				if(MovementManager.instance.currentTile != null && MovementManager.instance.currentTile.type == eTileType.PIANO)
                {
                    SoundManager.instance.PlayPianoSE();
                }
			}

            // Cancel is checked first, so when both are pressed in one frame the pause button is
            // ignored.
            if(MovementManager.instance.CancelButton())
            {
                MenuCancel();
            }
			else if(GetPauseButton())
            {
                CheckPause();
            }

		}

        /// <summary>
        /// Keyboard users pause with Escape only; other controllers also accept the option button.
        /// </summary>
        bool GetPauseButton()
        {
            if(InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
            {
                return Input.GetKeyDown(KeyCode.Escape);
            }
            else
            {
                return InputManager.BottonOption || Input.GetKeyDown(KeyCode.Escape);
            }

        }

        /// <summary>
        /// Moves within START..EXIT using the enum's order; at either end nothing changes, but
        /// canMove is still cleared so the held input is swallowed.
        /// </summary>
        void MoveCursor(int value = 1)
        {
            if (canMove && selection != eStartSelection.INSTRUCTIONVIEW)
            {
                if (value > 0 && selection > eStartSelection.START)
                {
                    selection--;
                    SetCursorActive((int)selection);
                    SoundManager.instance.PlayTitleSoundSE();
                }
                else if (value < 0 && selection < eStartSelection.EXIT)
                {
                    selection++;
                    SetCursorActive((int)selection);
                    SoundManager.instance.PlayTitleSoundSE();
                }

                canMove = false;
            }
        }

        void SetCursorActive(int index)
        {
            for (int i = 0; i < selectionCursor.Length; i++)
            {
                selectionCursor[i].SetActive(false);
            }

            selectionCursor[index].SetActive(true);
        }
        #endregion

        #region --- InteractionButton ---
        /// <summary>
        /// Only the instruction view, pause menu and quit menu react to cancel; every other mode
        /// and selection ignores it.
        /// </summary>
        void MenuCancel()
        {
            switch(gameMode)
            {
                case eGameMode.STARTSCREEN:
                    switch (selection)
                    {
                        case eStartSelection.START:
                            break;

                        case eStartSelection.INSTRUCTION:
                            break;

                        case eStartSelection.EXIT:
                            break;

                        case eStartSelection.INSTRUCTIONVIEW:

                            instructionScreen.SetActive(false);
                            titleScreen.SetActive(true);
                            // Returning from instructions leaves the cursor state at INSTRUCTION,
                            // the entry that opened it.
                            selection = eStartSelection.INSTRUCTION;
                            break;
                    }
                    break;

                case eGameMode.STAGESCREEN:
                    break;

                case eGameMode.GAMESCREEN:
                    break;

                case eGameMode.ITEMSCREEN:
                    break;

                case eGameMode.PAUSESCREEN:
                    SetGameMode(eGameMode.GAMESCREEN);
                    SetPauseMenuActive(false,false);
                    ResetPauseQuitMenu();
                    break;

                case eGameMode.NEXTSTAGESCREEN:
                    break;

                case eGameMode.STAGECLEARSCREEN:
                    break;

                case eGameMode.GAMEOVERSCREEN:
                    break;

                case eGameMode.QUITSCREEN:
                    SoundManager.instance.PlayTitleSoundSE();
                    SetGameMode(eGameMode.PAUSESCREEN);                    
                    SetPauseMenuActive(true);
                    SetQuitMenuActive(false);
                    // Quit menu closed through SetQuitMenuActive(false) already shows cursor 1, so
                    // the index is matched to it.
                    quitMenuIndex = 1;
                    break;
            }
        }

        /// <summary>
        /// Called by Update on each interaction press and dispatched by mode; modes without a case,
        /// such as STAGECLEARSCREEN, ignore the press.
        /// </summary>
        void MenuInteract()
        {
			switch (gameMode)
			{
				case eGameMode.STARTSCREEN:
                    switch(selection)
                    {
                        case eStartSelection.START:
                            // PressStart is a coroutine, so the title is hidden now and play
                            // starts one second later.
                            StartCoroutine(PressStart());
                            titleScreen.SetActive(false);
					        break;

                        case eStartSelection.INSTRUCTION:
                            instructionScreen.SetActive(true);
                            titleScreen.SetActive(false);
                            selection = eStartSelection.INSTRUCTIONVIEW;
                            break;

                        case eStartSelection.INSTRUCTIONVIEW:
                            instructionScreen.SetActive(false);
                            titleScreen.SetActive(true);
                            selection = eStartSelection.INSTRUCTION;
                            break;

                        case eStartSelection.EXIT:
                            SoundManager.instance.PlayTitleSoundSE();
                            // Puts back the quality settings saved in Awake before leaving for the
                            // other scene.
                            QualitySettings.antiAliasing = initialaAliasingSetting;
                            QualitySettings.anisotropicFiltering = initialAnistrophicSetting;
                            GameManagerScript.Instant.LoadNewScene("Room Dream Version");
                            break;
                    }
					break;

				case eGameMode.GAMEOVERSCREEN:
                    // Restart needs canRestart, which only the end of the game over fade sets; it
                    // is cleared at once so one press restarts once.
                    if(canRestart)
                    {
                        canRestart = false;
                        gameover.SetActive(false);
                        gameoverCalled = false;
                        SoundManager.instance.PlayTitleTheme();
                        ResetValuesForGameover();
                    }
					break;

                case eGameMode.PAUSESCREEN:
                    if(pauseMenuIndex == 0)
                    {
						SetGameMode (eGameMode.GAMESCREEN);
                        SetPauseMenuActive(false,false);
                    }
                    else if(pauseMenuIndex == 1)
                    {
                        SoundManager.instance.PlayTitleSoundSE();
						SetGameMode (eGameMode.QUITSCREEN);
                        SetPauseMenuActive(false,false);
                        SetQuitMenuActive();
                    }
                    break;

                case eGameMode.QUITSCREEN:
                    if (quitMenuIndex == 0)
                    {
                        SetQuitMenuActive(false);
						// Index 0 abandons the run, zeroing stage and score and going back to the
						// title.
						ResetValuesForGameover ();
                        ResetPauseQuitMenu();
                    }
                    else if (quitMenuIndex == 1)
                    {
                        SoundManager.instance.PlayTitleSoundSE();
						SetGameMode(eGameMode.PAUSESCREEN);
                        SetPauseMenuActive(true);
                        SetQuitMenuActive(false);
                    }
                    break;

				case eGameMode.ITEMSCREEN:
					SetGameMode (eGameMode.GAMESCREEN);
                    NumberManager.instance.CloseMessageBox();
					break;

				case eGameMode.GAMESCREEN:
					// A pending clear from StageWillBeCleared is consumed here, so the press that
					// closes the message box also starts StageClear exactly once.
					if(stageCleared)
					{
						stageCleared = false;
						NumberManager.instance.CloseMessageBox ();
						StartCoroutine(StageClear ());
					}
					break;
			}
		}
        #endregion

        #region Aspect Ratio Handle
        /// <summary>
        /// Width over height above 1.61 picks the 16:9 layout: 1920x1080 gives about 1.78, while
        /// 1920x1200 gives 1.6 and picks the 16:10 layout.
        /// </summary>
        void CheckRatio()
        {
            if((float)Screen.width/(float)Screen.height > 1.61)
            {
                isRatio169 = true;
                gameScreen169.SetActive(true);
            }
            else
            {
                gameScreen1610.SetActive(true);
            }
        }

        public bool IsAspectRatio169()
        {
            return isRatio169;
        }
        #endregion

        #region Pause
        /// <summary>
        /// Pause toggles between GAMESCREEN and PAUSESCREEN; from QUITSCREEN it steps back to the
        /// pause menu with the quit cursor reset to 1.
        /// </summary>
        void CheckPause()
        {
            if(gameMode == eGameMode.GAMESCREEN)
            {
                SetGameMode(eGameMode.PAUSESCREEN);
                // With back false and active left at true, this shows the pause menu without
                // moving its cursor.
                SetPauseMenuActive(false);
            }
            else if(gameMode == eGameMode.QUITSCREEN)
            {
                SetGameMode(eGameMode.PAUSESCREEN);                
                SetQuitMenuActive(false);
                SetPauseMenuActive(true);
                quitMenuIndex = 1;
                SetQuitCursorActive(1);
            }
            else if(gameMode == eGameMode.PAUSESCREEN)
            {
                SetGameMode(eGameMode.GAMESCREEN);
                SetPauseMenuActive(false,false);
                ResetPauseQuitMenu();
            }
        }

        /// <summary>
        /// The cursor is reset to entry 0 only when back is true and active is false; every other
        /// combination only shows or hides the menu.
        /// </summary>
        void SetPauseMenuActive(bool back, bool active = true)
		{
            if(back && !active)
            {
                pauseCursor[0].SetActive(true);
                pauseCursor[1].SetActive(false);
            }

			pauseMenu.SetActive(active);
		}

        void SetPauseCursorActive(int index)
        {
            for (int i = 0; i < pauseCursor.Length; i++)
            {
                pauseCursor[i].SetActive(false);
            }

            pauseCursor[index].SetActive(true);
        }

		/// <summary>
		/// Two entries: a positive value moves from 1 to 0, a negative value only from 0 to 1;
		/// otherwise the index stays and canMove is still cleared.
		/// </summary>
		void MovePauseCursor(int value = 1)
        {
			if (canMove)
			{
                if (value > 0 && pauseMenuIndex > 0)
                {
                    pauseMenuIndex--;
                    SetPauseCursorActive(pauseMenuIndex);
                    SoundManager.instance.PlayTitleSoundSE();
                }
                else if (value < 0 && pauseMenuIndex <= 0)
                {
                    pauseMenuIndex++;
                    SetPauseCursorActive(pauseMenuIndex);
                    SoundManager.instance.PlayTitleSoundSE();
                }

				canMove = false;
			}
		}

		/// <summary>
		/// Closing sets the cursor to entry 1, the one that returns to the pause menu, so the next
		/// opening starts there.
		/// </summary>
		void SetQuitMenuActive(bool active = true)
		{
            if(!active)
            {
                quitCursor[0].SetActive(false);
                quitCursor[1].SetActive(true);
            }

			quitMenu.SetActive(active);
		}

		void SetQuitCursorActive(int index)
		{
			for (int i = 0; i < quitCursor.Length; i++)
			{
				quitCursor[i].SetActive(false);
			}

			quitCursor[index].SetActive(true);
		}

		/// <summary>
		/// Same two-entry rule as MovePauseCursor, applied to quitMenuIndex.
		/// </summary>
		void MoveQuitCursor(int value = 1)
		{
			if (canMove)
			{
                if (value > 0 && quitMenuIndex > 0)
                {
					quitMenuIndex--;
					SetQuitCursorActive(quitMenuIndex);
					SoundManager.instance.PlayTitleSoundSE();
                }
                else if (value < 0 && quitMenuIndex <= 0)
                {
					quitMenuIndex++;
					SetQuitCursorActive(quitMenuIndex);
                    SoundManager.instance.PlayTitleSoundSE();
                }

				canMove = false;
			}
		}

        /// <summary>
        /// Restores both menus to their opening positions (pause at 0, quit at 1) after leaving the
        /// pause flow.
        /// </summary>
        void ResetPauseQuitMenu()
        {
            pauseMenuIndex = 0;
            SetPauseCursorActive(0);
            quitMenuIndex = 1;
            SetQuitCursorActive(1);
        }
        #endregion

        #region Get Infos
        /// <summary>
        /// True from the first GameOver call until the player restarts.
        /// </summary>
        public bool IsGameOver()
        {
            return gameoverCalled;
        }

        /// <summary>
        /// Called by SetGameMode for the pause, quit and item modes; UnPauseGame undoes both steps
        /// when GAMESCREEN is entered.
        /// </summary>
        void PauseGame()
        {
            MovementManager.instance.SetPause(true);
            ItemManager.instance.ToggleItemAnimation(true);
        }

        void UnPauseGame()
        {
            MovementManager.instance.SetPause(false);
            ItemManager.instance.ToggleItemAnimation(false);
        }
        #endregion

    }
}
