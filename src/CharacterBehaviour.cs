/*
 * Runs the mall dream characters selected by the character field: Eman whistles at random, shows a
 * four-note flute melody with floating notes, and checks the player's flute input against it; Oman
 * gives the flute and later an art reward; Toriningen screams. Update drives Eman's idle whistling
 * and the puzzle, counting correct presses in properInput until PuzzleSolved unlocks the event and
 * runs the eventTrigger commands. Interaction and PlayPuzzle are public entry points, and the
 * timed steps run as coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterBehaviour : MonoBehaviour {

    public Character character;
    public Animator animator;
    public Item fluteItem;
    public Item ArtRewardItem;

    /// <summary>
    /// Static, so every instance shares it; Start reloads it from the saved MALL_SOLVE_FLUTE_PUZZLE
    /// unlock.
    /// </summary>
    private static bool openedDoor = false;

    [Header("Puzzle Setup")]
    public List<AudioTrigger> puzzleFluteSounds;
    public List<Sprite> noteSprites;

    /// <summary>
    /// Indexed by input value, so index 0 is the Up note and 3 the Left note; noteSprites and
    /// puzzleFluteSounds use the same index and need an entry for every value in solutionInput.
    /// </summary>
    public List<Vector3> noteDirections = new List<Vector3>() {
        new Vector3(-2, 1, 0),
        new Vector3(-1, 2, 0),
        new Vector3(1, 2, 0),
        new Vector3(2, 1, 0)
    };

    public GameObject notePrefab;
    public Vector3 startOffset = new Vector3(0, 2.45f, 0);

    public float moveSpeed = 1;
    public float startFadeAfter = 2;
    public float fadeSpeed = 1;

    public FluteControl FluteController;

    [Header("Eman sound")]
    public AudioTriggerSystem handClapSound;

    [Header("Toriningen Sounds")]
    public List<AudioTrigger> toriningenSounds;

    private bool showingPuzzle = false;
    /// <summary>
    /// Melody as input values (Up 0, Right 1, Down 2, Left 3); Update maps arrow keys or
    /// InputManager actions onto these values.
    /// </summary>
    private List<int> solutionInput = new List<int>() {
        0, 1, 2, 1
    };
    /// <summary>
    /// Number of consecutive correct presses, which is also the index of the next expected value in
    /// solutionInput.
    /// </summary>
    private int properInput = 0;

    public EventTrigger eventTrigger;

    /// <summary>
    /// Seconds until the next chance to whistle while idle.
    /// </summary>
    private float randomTimer = 4;
    /// <summary>
    /// Once Whistle is on, it stays on for this long before turning off.
    /// </summary>
    private float whistleResetTimer = .2f;

    /// <summary>
    /// Pause after each accepted press, loaded from FluteController.InputDelay.
    /// </summary>
    private float checkDelayTimer;

    private float eManInteractionCounter = 0;

    private bool givingFlute = false;

    void Start () {
        openedDoor = GameManagerScript.Instant.HasUnlockedEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE);
    }

    void OnEnable() {
        eManInteractionCounter = 0f;
    }

    void Update() {
        if (character == Character.Eman) {
            if (!showingPuzzle) {
                // When randomTimer reaches zero it stays at or below zero while Whistle is on, so
                // each later frame takes the reset branch until whistleResetTimer runs out.
                randomTimer -= Time.deltaTime;
                if (randomTimer <= 0) {
                    if (!animator.GetBool("Whistle")) {
                        // Half the time whistling starts; otherwise the player waits another 4
                        // seconds before the next chance.
                        if (UnityEngine.Random.Range(0, 100) < 50) {
                            animator.SetBool("Whistle", true);
                        }
                        else {
                            randomTimer = 4;
                        }
                    }
                    else {
                        whistleResetTimer -= Time.deltaTime;
                        if (whistleResetTimer <= 0) {
                            animator.SetBool("Whistle", false);
                            randomTimer = 4;
                            whistleResetTimer = .2f;
                        }
                    }
                }
            }
            // Skipped once the puzzle is solved, since solving sets both openedDoor and the
            // unlock.
            if (!openedDoor || !GameManagerScript.Instant.HasUnlockedEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE)) {
                if (Input.GetKey(KeyCode.F) || InputManager.Flute) {
                    if (HasFlute()) {
                        // While the delay runs, Update returns early, so no press is read and
                        // PuzzleSolved is not checked that frame.
                        if (checkDelayTimer > 0) {
                            checkDelayTimer -= Time.deltaTime;
                            return;
                        }

                        if (Input.GetKeyDown(KeyCode.UpArrow) || InputManager.Interact) {
                            if (ProperPuzzleInput(0)) {
                                properInput++;
                            }
                            else {
                                // A wrong press restarts the count but is also tested as a first
                                // note; for example Up, Right, Up gives 1, 2, then a reset to 0
                                // and 1, because Up is the first note.
                                properInput = 0;
                                if (ProperPuzzleInput(0)) {
                                    properInput++;
                                }
                            }
                            checkDelayTimer = FluteController.InputDelay;
                        }
                        else if (Input.GetKeyDown(KeyCode.RightArrow) || InputManager.Kobito) {
                            if (ProperPuzzleInput(1)) {
                                properInput++;
                            }
                            else {
                                properInput = 0;
                                if (ProperPuzzleInput(1)) {
                                    properInput++;
                                }
                            }
                            checkDelayTimer = FluteController.InputDelay;
                        }
                        else if (Input.GetKeyDown(KeyCode.DownArrow) || InputManager.UmbrellaJumpDown) {
                            if (ProperPuzzleInput(2)) {
                                properInput++;
                            }
                            else {
                                properInput = 0;
                                if (ProperPuzzleInput(2)) {
                                    properInput++;
                                }
                            }
                            checkDelayTimer = FluteController.InputDelay;
                        }
                        else if (Input.GetKeyDown(KeyCode.LeftArrow) || InputManager.KobitoDuplicate) {
                            if (ProperPuzzleInput(3)) {
                                properInput++;
                            }
                            else {
                                properInput = 0;
                                if (ProperPuzzleInput(3)) {
                                    properInput++;
                                }
                            }
                            checkDelayTimer = FluteController.InputDelay;
                        }
                    }
                }
                // properInput can only reach 4 on a frame in which the delay is not running.
                if (PuzzleSolved()) {
                    for (int i = 0; i < eventTrigger.eventCommands.Count; i++) {
                        eventTrigger.eventCommands[i].triggerScript.Invoke(eventTrigger.eventCommands[i].triggerMethod, eventTrigger.eventCommands[i].delay);
                    }
                    openedDoor = true;
                }
            }
        }
    }

    bool HasFlute() {
        for (int i = 0; i < GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Count; i++) {
            if (GameManagerScript.Instant.EffectsObtained.ObtainedItemList[i].ItemName == "Flute") {
                return true;
            }
        }

        return false;
    }

    public void PlayPuzzle() {
        if (!showingPuzzle) {
            // Plays unless the player has the flute and is holding the flute input.
            if (!HasFlute() || (HasFlute() && !InputManager.Flute)) {
                showingPuzzle = true;
                Debug.Log("Play puzzle sounds");
                StartCoroutine(ShowPuzzle());
            }
        }
    }

    /// <summary>
    /// Each note takes 0.2 seconds of whistling plus a 0.3 second pause, so the four notes take 2
    /// seconds; showingPuzzle stays true throughout, which pauses idle whistling and blocks a
    /// second replay.
    /// </summary>
    IEnumerator ShowPuzzle() {
        for (int i = 0; i < solutionInput.Count; i++) {
            GameObject noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
            SpriteRenderer noteRenderer = noteObj.GetComponentInChildren<SpriteRenderer>();
            // The sprite, the sound and the direction are all picked by the same solution value.
            noteRenderer.sprite = noteSprites[solutionInput[i]];

            puzzleFluteSounds[solutionInput[i]].Play();
            StartCoroutine(MoveNote(noteRenderer, noteDirections[solutionInput[i]]));
            animator.SetBool("Whistle", true);
            yield return new WaitForSeconds(0.2f);
            animator.SetBool("Whistle", false);
            yield return new WaitForSeconds(0.3f);
        }
        showingPuzzle = false;
    }

    /// <summary>
    /// The note prefab's root moves along the direction while the child renderer sways sideways;
    /// after startFadeAfter seconds the alpha drops by fadeSpeed per second.
    /// </summary>
    IEnumerator MoveNote(SpriteRenderer noteRenderer, Vector3 direction) {
        float timer = startFadeAfter;
        float fadeTimer = startFadeAfter;
        Color currentColor = noteRenderer.color;

        // Grows 5 per second, so the sideways sway repeats about every 1.26 seconds.
        float sinTimer = 0;

        // Runs until the timer is spent and the note is invisible; with startFadeAfter 2,
        // fadeSpeed 1 and a starting alpha of 1, the note lasts about 3 seconds.
        while (timer > 0 || currentColor.a > 0) {
            noteRenderer.transform.parent.transform.Translate(direction * 1.3f * moveSpeed * Time.deltaTime);
            noteRenderer.transform.Translate(new Vector3(Mathf.Sin(sinTimer) * -1 * Time.deltaTime, 0, 0));
            sinTimer += Time.deltaTime * 5;
            timer -= Time.deltaTime;
            if (fadeTimer > 0)
                fadeTimer -= Time.deltaTime;
            else {
                currentColor.a -= Time.deltaTime * fadeSpeed;
                noteRenderer.color = currentColor;
            }
            yield return null;
        }

        // Destroys the root object, taking the renderer with it.
        Destroy(noteRenderer.transform.parent.gameObject);
    }

    bool ProperPuzzleInput(int value) {
        // Expects properInput to be below solutionInput.Count.
        return (solutionInput[properInput] == value);
    }

    bool PuzzleSolved() {
        // 4 equals the length of solutionInput. Along with returning true, this unlocks the event,
        // plays the clap and schedules StopEmanClap after 1 second.
        if (properInput == 4) { //Puzzle is solved
            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE, true);
            animator.SetBool("Clap", true);
            handClapSound.Play();
            Invoke("StopEmanClap", 1.0f);
            return true;
        }
        return false;
    }

    void StopEmanClap() {
        animator.SetBool("Clap", false);
    }

    public void Interaction() {
        // Holding the flute input while the Flute effect is active turns talking to any character
        // into nothing.
        if (GameManagerScript.Instant.IsEffectPresent("Flute") && InputManager.Flute) { return; }
        switch (character) {
            case Character.Eman:
                
                break;
            case Character.Oman:
                // The reward is given only after the flute event and only while the collectible is
                // not yet owned; the "ArtOman" child is hidden and the reward card appears after
                // half a second.
                if(GameManagerScript.Instant.HasUnlockedEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_GET_FLUTE)
                    && !GameManagerScript.Instant.HasObtainedCollectible(ArtRewardItem.ItemName)) {
                    eManInteractionCounter++;
                    if (eManInteractionCounter >= 1) {
                        GameManagerScript.Instant.AddCollectible(ArtRewardItem);
                        transform.Find("ArtOman").gameObject.SetActive(false);
                        StartCoroutine(ShowReward());
                    }

                }
                bool hasFlute = false;
                for (int i = 0; i < GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Count; i++)
                {
                    if (GameManagerScript.Instant.EffectsObtained.ObtainedItemList[i].ItemName == "Flute")
                    {
                        hasFlute = true;
                    }
                }
                // givingFlute is never cleared here, so an instance starts the hand-over once, and
                // later interactions during the 8-second wait do not start another.
                if (!GameManagerScript.Instant.HasUnlockedEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_GET_FLUTE)
                    && !givingFlute) 
                {
                    givingFlute = true;
                    animator.SetBool("Flute", true);
                    StartCoroutine(GoBackToIdle());
                    StartCoroutine(ShowFlute());
                }
                break;
            case Character.Toriningen:
                if (toriningenSounds.Count > 0) {
                    animator.SetBool("Scream", true);
                    // Random.Range with ints excludes the upper bound, so any sound in the list
                    // can be picked.
                    toriningenSounds[UnityEngine.Random.Range(0, toriningenSounds.Count)].Play();
                    StartCoroutine(GoBackToIdle());
                }
                break;
        }
    }

    /// <summary>
    /// The 8-second wait lets the hand-over animation play before the flute card appears and the
    /// event and effect are saved.
    /// </summary>
    IEnumerator ShowFlute() {
        yield return new WaitForSeconds(8f);
        CanvasShow.SetAndShow(fluteItem, Camera.main.GetComponent<CameraBehaviour>(), GameManagerScript.Instant.EffectsObtained, -1f, true);
        GameManagerScript.Instant.UnlockEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_GET_FLUTE, true);
        GameManagerScript.Instant.AddEffect("Flute");
    }

    IEnumerator ShowReward() {
        yield return new WaitForSeconds(0.5f);
        CanvasShow.SetAndShow(ArtRewardItem, Camera.main.GetComponent<CameraBehaviour>(), GameManagerScript.Instant.ArtRewardsObtained, -1f, true);
    }

    /// <summary>
    /// Clears the animation flag for the current character after a delay: 1 second for Oman's Flute
    /// and 1.5 seconds for Toriningen's Scream. Other characters end at once.
    /// </summary>
    IEnumerator GoBackToIdle() {
        switch (character) {
            case Character.Oman:
                yield return new WaitForSeconds(1.0f);
                animator.SetBool("Flute", false);
                break;
            case Character.Toriningen:
                yield return new WaitForSeconds(1.5f);
                animator.SetBool("Scream", false);
                break;
            default:
                break;
        }
    }
}
