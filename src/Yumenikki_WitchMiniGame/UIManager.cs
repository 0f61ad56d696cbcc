#region Title
//
// UIManager.cs
//
//
// Manages the UI of the game
//
#endregion

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// Screen that UIManager is currently handling. INVALID holds until Start switches to
    /// STARTMENU.
    /// </summary>
    public enum eMenus
    {
        INVALID,
        INGAME,
        STARTMENU,
        INSTRUCTION,
        QUITMENU1,
        QUITMENU2
    }

    /// <summary>
    /// Singleton that draws the score and high score as digit sprites, tracks heart icons, and,
    /// from Update, drives menu cursor movement, confirm and cancel, and pausing.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        #region Instance
        public static UIManager instance = null;
        #endregion

        #region Sprite Slow
        [Header("Sprites")]

        // UI
        [SerializeField] Sprite[] numbers;
        [SerializeField] Sprite heartFilled;
        [SerializeField] Sprite heartEmpty;
        #endregion

        #region GameObjects

        [Header("Images To Use Sprites")]

        [SerializeField] Image[] score;
        [SerializeField] Image[] hiScore;
        [SerializeField] Image[] titleHiscore;
        /// <summary>
        /// Needs at least five images: ResetHeart fills slots 0 to 2 and empties slots 3 and 4.
        /// </summary>
        [SerializeField] Image[] hearts;

        // Cursor related
        [Header("Cursor Selection")]
        [SerializeField] RectTransform startMenuCursor;
        /// <summary>
        /// startMenuCursor serves both the start menu and the first quit menu; this cursor serves
        /// only the pause quit menu.
        /// </summary>
        [SerializeField] RectTransform quitMenuCursor;

        ///<summary> @Menus </summary>
        [Header("Menus")]
        [SerializeField] GameObject bigMenus;

        [SerializeField] GameObject startMenus;

        [SerializeField] GameObject instructionMenus;
        [SerializeField] GameObject instructionKeyboard;
        [SerializeField] GameObject instructionPs4;
        [SerializeField] GameObject instructionXbox;

        [SerializeField] GameObject gameScreen;

        [SerializeField] GameObject quitMenus;
        [SerializeField] GameObject quit2Menus;

        [Header("Menus Selection")]
        [SerializeField] RectTransform[] startMenu;
        [SerializeField] RectTransform[] quitMenu;
        [SerializeField] RectTransform[] quitMenu2;
        
        // Messages
        [Header("Messages")]
        [SerializeField] GameObject readyMessg;
        [SerializeField] GameObject goMessg;
        [SerializeField] GameObject gameoverMessg;

        [Header("Other")]
        [SerializeField] GameObject gameoverBG;
        #endregion

        #region Misc Variables
        int highScore;
        int currentStartMenuCursor;
        /// <summary>
        /// Number of filled hearts, which is also the index of the next heart to fill.
        /// </summary>
        int currentPlayerHealth = 3;
        /// <summary>
        /// Both quit menus start on option 1; ResetMenu sets the pause menu back to 1.
        /// </summary>
        int currentQuitMenuCursor = 1;
        int currentQuitMenu2Cursor = 1;

        eMenus currentGameMenu = eMenus.INVALID;

        /// <summary>
        /// Allows one cursor step per press: it is cleared on the step and set again only once both
        /// the menu axis and the D-pad return to zero.
        /// </summary>
        bool canMoveCursor = true;

        string MenuXAxis = "MainMenuXAxis";
        string MenuYAxis = "MainMenuYAxis";
        #endregion

        #region Unity Methods
        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            instance = this;

            // Places the pause menu cursor on option 1 before that menu is ever shown.
            ResetMenu(eMenus.QUITMENU2);
        }

        private void Update()
        {
            // Move Cursor
            if (canMoveCursor)
            {
                // Cleared before reading input so that holding a direction moves the cursor only
                // once. The menu axis is checked before the D-pad.
                canMoveCursor = false;
                if (Input.GetAxisRaw(MenuYAxis) > 0)
                {
                    MoveCursorUp();
                }
                else if (Input.GetAxisRaw(MenuYAxis) < 0)
                {
                    MoveCursorDown();
                }
                else if (InputManager.DPadY > 0)
                {
                    MoveCursorUp();
                }
                else if (InputManager.DPadY < 0)
                {
                    MoveCursorDown();
                }

            }

            if (InputManager.DPadY == 0 && Input.GetAxisRaw(MenuYAxis) == 0)
            {
                ResetCanMoveCursor();
            }

            // Confirm Menu Selection
            if (InteractionButton())
            {
                ConfirmMenus();
            }

            // Canel Menu
            if (GameManagerScript.Instant.GetMenuCancelButtonDown())
            {
                CancelMenus();

                // CancelMenus does nothing in the pause menu, so cancel there resumes play
                // instead.
                if (currentGameMenu == eMenus.QUITMENU2)
                {
                    UnpauseGame();
                }

            }

            // Pause can only open from the in-game screen.
            if (GetPauseButton() && currentGameMenu == eMenus.INGAME)
            {
                PauseGame();
            }
        }

        bool InteractionButton()
        {
            return GameManagerScript.Instant.GetMenuSubmitButtonDown();
        }

        bool GetPauseButton()
        {
            // On keyboard only Escape pauses; on controllers the option button or Escape does.
            if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
                return Input.GetKeyDown(KeyCode.Escape);
            else
                return (InputManager.BottonOption || Input.GetKeyDown(KeyCode.Escape));
        }

        private void Start()
        {
            SetGameMenu(eMenus.STARTMENU);

            highScore = GameManagerScript.Instant.GetWitchHighscore();

            // With no saved high score (0 or less), both high score displays are left untouched.
            if (highScore > 0)
            {
                SetSpriteValue(titleHiscore, highScore);
                SetSpriteValue(hiScore, highScore);
            }
                
        }
        #endregion

        void ResetCanMoveCursor()
        {
            canMoveCursor = true;
            // Also cancels any pending Invoke calls on this component.
            CancelInvoke();
        }

        #region Score Methods
        /// <summary>
        /// The shown high score updates live once the score passes it. Saving it is
        /// StageManager.CheckHighScore's job.
        /// </summary>
        public void SetScore(int value)
        {
            SetSpriteValue(score, value);

            // Update high score if it's greater
            if (value > highScore)
            {
                highScore = value;
                SetSpriteValue(hiScore, value);
                SetSpriteValue(titleHiscore, value);
            }
        }

        void SetSpriteValue(Image[] img, int value)
        {
            // Splits each digit to its own number
            // Then add them to the list of numbers 
            // Example : 1000 would be { '1', '0', '0', '0' }
            List<int> numList = new List<int>();
            // Builds seven digits from the millions place down. Example: 1234 gives
            // [0,0,0,1,2,3,4], so img[0] gets numList[6] = 4, img[1] gets 3, and so on.
            for (int i=6; i>=0; i--)
            {
                int num = value / (int)Mathf.Pow(10, i);

                value %= (int)Mathf.Pow(10, i);

                numList.Add(num);
            }

            // Change the current number with their corresponding sprite
            for (int i=0; i<img.Length; i++)
            {
                img[i].sprite = numbers[numList[(numList.Count-1) - i]];
            }
        }
        #endregion

        #region Player Heart/Health Methods
        /// <summary>
        /// The count drops first and then the heart at the new count is emptied. Example: 3 becomes
        /// 2 and hearts[2] is emptied. At 0 the count stays 0 and hearts[0] is emptied again.
        /// </summary>
        public void PlayerShipDamaged()
        {
            currentPlayerHealth--;

            if (currentPlayerHealth < 0)
                currentPlayerHealth = 0;

            hearts[currentPlayerHealth].sprite = heartEmpty;
        }

        /// <summary>
        /// The heart at the current count is filled before the count increases. Example: at 3,
        /// hearts[3] is filled and the count becomes 4.
        /// </summary>
        public void PlayerShipHealthUp()
        {
            hearts[currentPlayerHealth].sprite = heartFilled;

            currentPlayerHealth++;
        }

        void ResetHeart()
        {
            // Back to three filled hearts out of five.
            currentPlayerHealth = 3;

            for (int i = 0; i < 3; i++)
            {
                hearts[i].sprite = heartFilled;
            }

            hearts[3].sprite = heartEmpty;
            hearts[4].sprite = heartEmpty;
        }
        #endregion

        #region Menu Methods
        public void PauseGame()
        {
            // Halts play before swapping the in-game screen for the pause quit menu.
            StageManager.instance.SetPlaying(false);

            SetGameMenu(eMenus.QUITMENU2);

            ToggleGameMenu(eMenus.INGAME, false);

            ToggleGameMenu(eMenus.QUITMENU2, true);
        }

        public void UnpauseGame()
        {
            StageManager.instance.SetPlaying(true);

            SetGameMenu(eMenus.INGAME);

            ToggleGameMenu(eMenus.INGAME, true);

            ToggleGameMenu(eMenus.QUITMENU2, false);
        }

        void SetGameMenu(eMenus targetMenu)
        {
            currentGameMenu = targetMenu;
        }

        void ToggleGameMenu(eMenus targetMenu, bool unhide)
        {
            switch (targetMenu)
            {
                case eMenus.STARTMENU:
                    startMenus.SetActive(unhide);
                    break;
                case eMenus.INGAME:
                    // The game screen and the big menus panel are always set to opposite states.
                    gameScreen.SetActive(unhide);
                    bigMenus.SetActive(!unhide);
                    break;
                case eMenus.INSTRUCTION:
                    instructionMenus.SetActive(unhide);

                    // Shows the instruction variant for the controller type in use when the panel
                    // opens.
                    if (unhide)
                    {
                        if (InputManager.CurrentControllerType == InputManager.ControllerTypes.PS4)
                        {
                            instructionPs4.SetActive(true);
                            instructionXbox.SetActive(false);
                            instructionKeyboard.SetActive(false);
                        }
                        else if (InputManager.CurrentControllerType == InputManager.ControllerTypes.XBOX360 || InputManager.CurrentControllerType == InputManager.ControllerTypes.XboxOne)
                        {
                            instructionPs4.SetActive(false);
                            instructionXbox.SetActive(true);
                            instructionKeyboard.SetActive(false);
                        }
                        else
                        {
                            instructionPs4.SetActive(false);
                            instructionXbox.SetActive(false);
                            instructionKeyboard.SetActive(true);
                        }
                    }


                    break;
                case eMenus.QUITMENU1:
                    quitMenus.SetActive(unhide);
                    break;
                case eMenus.QUITMENU2:
                    quit2Menus.SetActive(unhide);
                    break;
            }
        }

        void CancelMenus()
        {
            // Cancel only acts on the instructions and first quit screens, and returns both to the
            // start menu.
            if (currentGameMenu == eMenus.INSTRUCTION || currentGameMenu == eMenus.QUITMENU1)
            {
                startMenuCursor.gameObject.SetActive(true);
                ToggleGameMenu(eMenus.INSTRUCTION, false);
                ToggleGameMenu(eMenus.QUITMENU1, false);
                ToggleGameMenu(eMenus.STARTMENU, true);
                SetGameMenu(eMenus.STARTMENU);
            }
        }

        void ConfirmMenus()
        {
            // The confirm sound plays for every menu, including screens where confirm does
            // nothing.
            SoundManager.instance.PlayMenuConfirmSE();
            switch (currentGameMenu)
            {
                case eMenus.STARTMENU:
                    // Start menu options: 0 starts the game, 1 opens the instructions, and 2 opens
                    // the quit prompt.
                    if (currentStartMenuCursor == 0)
                    {
                        StageManager.instance.StartGame();
                        SetGameMenu(eMenus.INGAME);
                        ToggleGameMenu(eMenus.STARTMENU, false);
                        ToggleGameMenu(eMenus.INGAME, true);
                    }
                    else if (currentStartMenuCursor == 1)
                    {
                        startMenuCursor.gameObject.SetActive(false);
                        ToggleGameMenu(eMenus.INSTRUCTION, true);
                        ToggleGameMenu(eMenus.STARTMENU, false);
                        SetGameMenu(eMenus.INSTRUCTION);
                    }
                    else if (currentStartMenuCursor == 2)
                    {
                        SetGameMenu(eMenus.QUITMENU1);
                        ToggleGameMenu(eMenus.QUITMENU1, true);
                        ToggleGameMenu(eMenus.STARTMENU, false);
                        // startMenuCursor is moved onto the quit prompt option that was selected
                        // last, which is option 1 at first.
                        SetCursorPos(currentGameMenu);
                    }
                    break;
                case eMenus.INSTRUCTION:

                    break;
                case eMenus.QUITMENU1:
                    // Option 0 leaves for the room scene; option 1 returns to the start menu.
                    if (currentQuitMenuCursor == 0)
                    {
                        GameManagerScript.Instant.LoadNewScene("Room Dream Version");
                    }
                    else if (currentQuitMenuCursor == 1)
                    {
                        StageManager.instance.CheckHighScore();
                        SetGameMenu(eMenus.STARTMENU);
                        startMenuCursor.gameObject.SetActive(true);
                        ToggleGameMenu(eMenus.QUITMENU1, false);
                        ToggleGameMenu(eMenus.STARTMENU, true);
                        SetCursorPos(currentGameMenu);
                    }
                    break;
                case eMenus.QUITMENU2:
                    if (currentQuitMenu2Cursor == 0)
                    {
                        // The high score is checked before Reset, because Reset sets the score to
                        // 0.
                        StageManager.instance.CheckHighScore();
                        SoundManager.instance.ResetTitleTheme();
                        StageManager.instance.Reset();
                        ResetHeart();
                        SetGameMenu(eMenus.STARTMENU);
                        startMenuCursor.gameObject.SetActive(true);
                        ToggleGameMenu(eMenus.QUITMENU2, false);
                        ToggleGameMenu(eMenus.INGAME, false);
                        ToggleGameMenu(eMenus.STARTMENU, true);
                    }
                    else if (currentQuitMenu2Cursor == 1)
                    {
                        UnpauseGame();
                    }
                    break;
            }
        }

        public void MoveCursorDown()
        {
            // The start menu wraps over 0 to 2 and both quit menus over 0 to 1. Other screens play
            // no sound and change nothing.
            switch (currentGameMenu)
            {
                case eMenus.STARTMENU:
                    SoundManager.instance.PlayMenuMoveSE();
                    currentStartMenuCursor++;
                    if (currentStartMenuCursor > 2)
                    {
                        currentStartMenuCursor = 0;
                    }
                    break;
                case eMenus.QUITMENU1:
                    SoundManager.instance.PlayMenuMoveSE();
                    currentQuitMenuCursor++;
                    if (currentQuitMenuCursor > 1)
                    {
                        currentQuitMenuCursor = 0;
                    }
                    break;
                case eMenus.QUITMENU2:
                    SoundManager.instance.PlayMenuMoveSE();
                    currentQuitMenu2Cursor++;
                    if (currentQuitMenu2Cursor > 1)
                    {
                        currentQuitMenu2Cursor = 0;
                    }
                    break;
            }
            // On screens without a cursor, SetCursorPos matches no case and does nothing.
            SetCursorPos(currentGameMenu);
        }

        public void MoveCursorUp()
        {
            switch (currentGameMenu)
            {
                case eMenus.STARTMENU:
                    SoundManager.instance.PlayMenuMoveSE();
                    currentStartMenuCursor--;
                    if (currentStartMenuCursor < 0)
                    {
                        currentStartMenuCursor = 2;
                    }
                    break;
                case eMenus.QUITMENU1:
                    SoundManager.instance.PlayMenuMoveSE();
                    currentQuitMenuCursor--;
                    if (currentQuitMenuCursor < 0)
                    {
                        currentQuitMenuCursor = 1;
                    }
                    break;
                case eMenus.QUITMENU2:
                    SoundManager.instance.PlayMenuMoveSE();
                    currentQuitMenu2Cursor--;
                    if (currentQuitMenu2Cursor < 0)
                    {
                        currentQuitMenu2Cursor = 1;
                    }
                    break;
            }
            SetCursorPos(currentGameMenu);
        }

        public void SetCursorPos(eMenus targetMenu)
        {
            switch(targetMenu)
            {
                case eMenus.STARTMENU:
                    // The cursor is stretched to the option's width plus 50 and keeps its own
                    // height, then moved onto the option.
                    startMenuCursor.sizeDelta = new Vector2(startMenu[currentStartMenuCursor].sizeDelta.x + 50f, startMenuCursor.sizeDelta.y);
                    startMenuCursor.transform.position = startMenu[currentStartMenuCursor].transform.position;
                    break;
                case eMenus.QUITMENU1:
                    startMenuCursor.sizeDelta = new Vector2(quitMenu[currentQuitMenuCursor].sizeDelta.x + 50f, startMenuCursor.sizeDelta.y);
                    startMenuCursor.transform.position = quitMenu[currentQuitMenuCursor].transform.position;
                    break;
                case eMenus.QUITMENU2:
                    quitMenuCursor.sizeDelta = new Vector2(quitMenu2[currentQuitMenu2Cursor].sizeDelta.x + 50f, startMenuCursor.sizeDelta.y);
                    quitMenuCursor.transform.position = quitMenu2[currentQuitMenu2Cursor].transform.position;
                    break;
            }
        }

        void ResetMenu(eMenus targetMenu)
        {
            switch(targetMenu)
            {
                case eMenus.STARTMENU:
                    currentStartMenuCursor = 0;
                    SetCursorPos(targetMenu);
                    break;
                case eMenus.QUITMENU1:
                    currentQuitMenuCursor = 1;
                    SetCursorPos(targetMenu);
                    break;
                case eMenus.QUITMENU2:
                    currentQuitMenu2Cursor = 1;
                    SetCursorPos(targetMenu);
                    break;
            }
        }
        #endregion

        #region Popup Messages
        /// <summary>
        /// Plays the warm up sequence at the start of each match
        /// </summary>
        public void WarmUp()
        {
            StartCoroutine(WarmUpIE());
        }

        /// <summary>
        /// Shows "Ready" for 1 second, then "Go" for 0.5 seconds.
        /// </summary>
        IEnumerator WarmUpIE()
        {
            readyMessg.SetActive(true);

            yield return new WaitForSeconds(1f);

            readyMessg.SetActive(false);
            goMessg.SetActive(true);

            yield return new WaitForSeconds(0.5f);

            goMessg.SetActive(false);
        }

        /// <summary>
        /// Displays game over on screen
        /// </summary>
        public void GameOver()
        {
            // Only turns these on; the scene reload started by StageManager clears them.
            gameoverMessg.SetActive(true);
            gameoverBG.SetActive(true);
        }
        #endregion
    }
}
