/*
 * Runs the minigame's title menu as a per-frame state machine. On the first frame an intro slides
 * two title objects down. A key press during the slide skips it; after the slide, a key press
 * dismisses the blinking press-start prompt. From then on the menu list handles submit, cancel and
 * stick navigation until Start hands control to gameLogic.Init. Which panel is active (list,
 * instructions or exit prompt) is the state, read from activeSelf each frame, while currentEntry
 * and currentExitDecision hold the highlight that SetSelector draws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_MiniGame
{
    public class minigame_MenuHandler : MonoBehaviour
    {

        [Header("MenuSelection")]
        public Transform selector;
        public List<Transform> selectorStations = new List<Transform>();
        /// <summary>
        /// Seconds between repeated selector moves while the stick is held; Update also clears the
        /// wait as soon as the stick returns to zero.
        /// </summary>
        private float inputDelay = 0.5f;

        public Transform exitYes;
        public Transform exitNo;

        [Space]
        public minigame_GameLogic gameLogic;
        public minigame_SoundHandler soundHandler;
        public minigame_UiManager uiManager;
        public GameObject gameScene;
        public GameObject menuScene;

        [Header("Title")]
        public GameObject nasuTitle;
        public Transform nasuFinalPos;
        public GameObject superTitle;
        public Transform superFinalPos;

        [Header("MainMenus")]
        public GameObject pressStartScreen;
        public GameObject menuSelection;
        public GameObject instructionsMenu;
        public GameObject exitMenu;

        [Header("Controller instructions")]
        public GameObject keyBoardInstructions;
        public GameObject controlerInstructions;
        public GameObject ps4Instructions;

        /// <summary>
        /// Used as an index into selectorStations, so that list must be ordered like MenuEntry. It
        /// keeps its value while the instructions or exit panel is open, which is how submit and
        /// cancel know where to return.
        /// </summary>
        private MenuEntry currentEntry;
        /// <summary>
        /// True while Yes is highlighted on the exit prompt; reset to No each time the prompt
        /// opens.
        /// </summary>
        private bool currentExitDecision;
        private float inputDelayTimer;

        public List<Image> scoreSprites = new List<Image>();

        /// <summary>
        /// Set by the first key taken after the intro; from then on Update runs the menu logic.
        /// </summary>
        private bool pressedStart;
        /// <summary>
        /// startedIntro makes Update start Intro exactly once. runningIntroAnim stays true until
        /// the titles are placed, so a key press meanwhile skips instead of starting.
        /// </summary>
        private bool runningIntroAnim;
        private bool startedIntro;

        private void Start()
        {
            soundHandler.PlayMenuMusic();
            // Starting with a full delay makes a stick already held when the list first appears
            // wait 0.5 s before moving the selector.
            inputDelayTimer = inputDelay;
            LoadHighScore();
        }

        private void LoadHighScore()
        {
            // Copies the saved high score into gameLogic.highscore and draws it with the digit
            // sprites.
            gameLogic.highscore = GameManagerScript.Instant.GetNasuHighscore();
            SetScoreUI(gameLogic.highscore);
        }

        private void Update()
        {

            if (!startedIntro)
            {
                startedIntro = true;
                runningIntroAnim = true;
                StartCoroutine(Intro());
            }

            // Returning here keeps the skipping press from also counting as the start press. The
            // still-running Intro then finds both slide loops already finished and shows the
            // prompt.
            if (Input.anyKeyDown && runningIntroAnim)
            {
                SkipIntro();
                return;
            }

            if (!pressedStart)
            {
                if (Input.anyKeyDown)
                {
                    // Stops this component's PressStartBlink, and Intro if unfinished, so the
                    // hidden prompt cannot be shown again.
                    StopAllCoroutines();
                    soundHandler.PlaySFX(SFX.MenuSelect);
                    pressedStart = true;
                    pressStartScreen.SetActive(false);
                    menuSelection.SetActive(true);
                    selector.gameObject.SetActive(true);
                    SetSelector(selectorStations[0]);
                }
                return;
            }

            if (menuScene.activeSelf)
            {

                // Submit acts only on the list and the exit prompt; while the instructions panel
                // is up, only cancel leaves it.
                if (GameManagerScript.Instant.GetMenuSubmitButtonDown())
                {

                    if (menuSelection.activeSelf)
                    {
                        switch (currentEntry)
                        {
                            case MenuEntry.Start:
                                soundHandler.PlaySFX(SFX.MenuSelect);
                                menuScene.SetActive(false);
                                gameScene.SetActive(true);
                                selector.gameObject.SetActive(false);
                                // From the next frame menuScene is inactive and this Update skips
                                // all menu handling.
                                gameLogic.Init();
                                break;
                            case MenuEntry.Instructions:
                                soundHandler.PlaySFX(SFX.MenuSelect);
                                menuSelection.SetActive(false);
                                instructionsMenu.SetActive(true);

                                // Keyboard gets its own page, either Xbox type the generic
                                // controller page, and every other controller type the PS4 page.
                                if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
                                {
                                    keyBoardInstructions.SetActive(true);
                                    controlerInstructions.SetActive(false);
                                    ps4Instructions.SetActive(false);
                                }
                                else if (InputManager.CurrentControllerType == InputManager.ControllerTypes.XBOX360 ||
                                    InputManager.CurrentControllerType == InputManager.ControllerTypes.XboxOne)
                                {
                                    controlerInstructions.SetActive(true);
                                    keyBoardInstructions.SetActive(false);
                                    ps4Instructions.SetActive(false);
                                }
                                else
                                {
                                    controlerInstructions.SetActive(false);
                                    keyBoardInstructions.SetActive(false);
                                    ps4Instructions.SetActive(true);
                                }

                                selector.gameObject.SetActive(false);
                                break;
                            case MenuEntry.Quit:
                                soundHandler.PlaySFX(SFX.MenuSelect);
                                menuSelection.SetActive(false);
                                exitMenu.SetActive(true);
                                // The prompt opens on No, so a second submit without moving just
                                // returns to the list.
                                currentExitDecision = false;
                                SetSelector(exitNo);
                                selector.gameObject.SetActive(true);
                                break;
                        }
                    }
                    else if (exitMenu.activeSelf)
                    {
                        if (currentExitDecision)
                        {
                            soundHandler.PlaySFX(SFX.MenuSelect);
                            GameManagerScript.Instant.LoadNewScene("Room");
                        }
                        else
                        {
                            soundHandler.PlaySFX(SFX.MenuSelect);
                            exitMenu.SetActive(false);
                            menuSelection.SetActive(true);
                            // currentEntry is still Quit here, so the selector lands back on the
                            // Quit station.
                            SetSelector(selectorStations[(int)currentEntry]);
                        }
                    }
                }

                if (GameManagerScript.Instant.GetMenuCancelButtonDown())
                {

                    // Keyed on the highlighted entry, not the open panel. With Instructions or
                    // Quit highlighted, this closes that panel and re-shows the list; on the list
                    // itself it changes nothing visible. The cancel sound plays on every cancel
                    // press.
                    switch (currentEntry)
                    {
                        case MenuEntry.Instructions:
                            instructionsMenu.SetActive(false);
                            menuSelection.SetActive(true);
                            SetSelector(selectorStations[(int)currentEntry]);
                            selector.gameObject.SetActive(true);
                            break;
                        case MenuEntry.Quit:
                            exitMenu.SetActive(false);
                            menuSelection.SetActive(true);
                            SetSelector(selectorStations[(int)currentEntry]);
                            selector.gameObject.SetActive(true);
                            break;
                    }

                    soundHandler.PlaySFX(SFX.MenuCancel);
                }


                if (inputDelayTimer <= 0)
                {
                    if (menuSelection.gameObject.activeSelf)
                    {
                        if (InputManager.LeftY > 0f)
                        {
                            soundHandler.PlaySFX(SFX.MenuMove);
                            inputDelayTimer = inputDelay;
                            // Up from index 0 wraps to Quit, while down from the last station
                            // wraps to Start, so Quit must be the last station for both wraps to
                            // agree. With three stations: up from 0 goes to Quit (2), down from 2
                            // goes to Start.
                            if ((int)currentEntry == 0)
                            {
                                currentEntry = MenuEntry.Quit;
                            }
                            else
                            {
                                currentEntry -= 1;
                            }
                            SetSelector(selectorStations[(int)currentEntry]);
                        }

                        if (InputManager.LeftY < 0f)
                        {
                            soundHandler.PlaySFX(SFX.MenuMove);
                            inputDelayTimer = inputDelay;
                            if ((int)currentEntry == selectorStations.Count - 1)
                            {
                                currentEntry = MenuEntry.Start;
                            }
                            else
                            {
                                currentEntry += 1;
                            }
                            SetSelector(selectorStations[(int)currentEntry]);
                        }
                    }
                    else if (exitMenu.activeSelf)
                    {
                        // Either stick direction flips the two-way choice.
                        if ((InputManager.LeftY < 0f || InputManager.LeftY > 0f))
                        {
                            soundHandler.PlaySFX(SFX.MenuMove);
                            inputDelayTimer = inputDelay;
                            currentExitDecision = !currentExitDecision ? true : false;
                            SetSelector(!currentExitDecision ? exitNo : exitYes);
                        }
                    }
                }
                else
                {
                    // Example: holding down steps once every 0.5 s. Releasing the stick zeroes the
                    // timer, so each fresh tap steps at once.
                    inputDelayTimer -= Time.deltaTime;
                    // With the instructions panel up neither condition holds, so the timer only
                    // counts down.
                    if ((menuSelection.activeSelf && InputManager.LeftY == 0 || exitMenu.activeSelf && InputManager.LeftY == 0))
                    {
                        inputDelayTimer = 0;
                    }
                }
            }
        }

        private void SetSelector(Transform target)
        {
            // Moves to the target's world position and sets the selector's width to the target's
            // width plus 50, keeping its own height; a 200-wide label gives a 250-wide selector.
            // Both need a RectTransform.
            selector.transform.position = target.position;
            var newTargetRect = target.GetComponent<RectTransform>();
            selector.GetComponent<RectTransform>().sizeDelta = new Vector2(newTargetRect.sizeDelta.x + 50, selector.GetComponent<RectTransform>().sizeDelta.y);
        }

        /// <summary>
        /// The second title starts only after the first has arrived. runningIntroAnim is cleared
        /// last, so a press during either slide counts as a skip.
        /// </summary>
        private IEnumerator Intro()
        {
            yield return StartCoroutine(MoveNasuTitle());
            yield return StartCoroutine(MoveSuperTitle());
            pressStartScreen.SetActive(true);
            StartCoroutine(PressStartBlink());
            runningIntroAnim = false;
        }

        /// <summary>
        /// Each cycle shows the prompt 0.5 s, hides it 0.5 s, then waits one frame.
        /// </summary>
        private IEnumerator PressStartBlink()
        {
            while (!pressedStart)
            {
                yield return new WaitForSeconds(0.5f);
                pressStartScreen.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                pressStartScreen.SetActive(true);
                yield return null;
            }
        }

        private IEnumerator MoveNasuTitle()
        {
            // Slides down at 0.9 units per second until no longer above the target height, then
            // snaps to the target position, which removes overshoot. A title starting at or below
            // the target just snaps.
            while (nasuTitle.transform.position.y > nasuFinalPos.position.y)
            {
                nasuTitle.transform.Translate(Vector2.down * 0.9f * Time.deltaTime);

                yield return null;
            }

            nasuTitle.transform.position = nasuFinalPos.position;
        }

        private IEnumerator MoveSuperTitle()
        {
            while (superTitle.transform.position.y > superFinalPos.position.y)
            {
                // Same stop-and-snap rule as MoveNasuTitle, at 0.5 units per second.
                superTitle.transform.Translate(Vector2.down * 0.5f * Time.deltaTime);
                yield return null;
            }

            superTitle.transform.position = superFinalPos.position;
        }

        private void SkipIntro()
        {
            nasuTitle.transform.position = nasuFinalPos.position;
            superTitle.transform.position = superFinalPos.position;
            runningIntroAnim = false;
        }

        /// <summary>
        /// Fills the digit images from the rightmost slot leftward, reading the score string from
        /// its last character; unused slots get the 0 sprite. With five slots, 42 shows as 00042,
        /// and 123456 shows as 23456 because its leading digit finds no slot.
        /// </summary>
        public void SetScoreUI(int score)
        {
            string nume = score.ToString();

            int index = nume.Length - 1;

            for (int i = scoreSprites.Count - 1; i > -1; i--)
            {
                if (index >= 0)
                {
                    // nume[index] is a char, so the char overload is chosen; the int overload
                    // would index by the character code.
                    scoreSprites[i].sprite = GetNumberSprite(nume[index]);
                }
                else
                {
                    // Literal 0 is an int, so this takes the direct-index overload.
                    scoreSprites[i].sprite = GetNumberSprite(0);
                }

                index--;
            }
        }

        public Sprite GetNumberSprite(int number)
        {
            // Indexes numberSprites directly, so number must be within its range.
            return uiManager.numberSprites[number];
        }
        public Sprite GetNumberSprite(char number)
        {
            // A non-digit character, such as the minus sign of a negative score, falls back to the
            // 0 sprite.
            switch (number)
            {
                case '0':
                    return uiManager.numberSprites[0];
                case '1':
                    return uiManager.numberSprites[1];
                case '2':
                    return uiManager.numberSprites[2];
                case '3':
                    return uiManager.numberSprites[3];
                case '4':
                    return uiManager.numberSprites[4];
                case '5':
                    return uiManager.numberSprites[5];
                case '6':
                    return uiManager.numberSprites[6];
                case '7':
                    return uiManager.numberSprites[7];
                case '8':
                    return uiManager.numberSprites[8];
                case '9':
                    return uiManager.numberSprites[9];
            }
            return uiManager.numberSprites[0];
        }
    }
}
