/*
 * Lets the player play a flute. While the flute input is held and the flute has been obtained (or
 * debug is on), movement is locked, the flute animation runs, and each note press spawns a
 * floating note sprite, plays its sound and starts a cooldown. Update drives this flow: it reads
 * InputManager's static flags each frame and writes InputManager.DisableMovements back. Each
 * spawned note is owned by its own MoveNote coroutine, which moves it, fades it and then destroys
 * it. Two timers gate the notes: a 0.5 second wait at the start of each hold and a 0.25 second gap
 * between notes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FluteControl : MonoBehaviour
{
    /// <summary>
    /// When true, notes can be played without the flute being in the obtained item list.
    /// </summary>
    public bool debug;

    public Sprite flute_la;
    public Sprite flute_do;
    public Sprite flute_re;
    public Sprite flute_fa;

    /// <summary>
    /// Cooldown in seconds applied after every note; delayTimer counts down from this value.
    /// </summary>
    const float inputDelay = 0.25f;

    public float InputDelay
    {
        get { return inputDelay; }
    }


    public AudioTrigger fluteAudio_la;
    public AudioTrigger fluteAudio_do;
    public AudioTrigger fluteAudio_re;
    public AudioTrigger fluteAudio_fa;

    public GameObject notePrefab;
    /// <summary>
    /// True while the Flute animator bool is set. It guards the one-time switch on and off, so
    /// movement is released only once per hold.
    /// </summary>
    bool fluteAnim = false;
    /// <summary>
    /// Time.time of the latest note, used to clear FlutePlay 0.6 seconds later.
    /// </summary>
    float playTimer;
    float delayTimer;
    public Animator anim;
    /// <summary>
    /// Edge detector for the held Flute input, used to rearm the first-input wait on each release.
    /// </summary>
    bool fluteActive = false;

    /// <summary>
    /// Spawn point of notes relative to this object, also drawn as a gizmo.
    /// </summary>
    public Vector3 startOffset = new Vector3(0f, 2.45f, 0f);
    public float moveSpeed = 1f;
    public float startFadeAfter = 2f;

    public float fadeSpeed = 1f;

    /// <summary>
    /// Wait before the first note of a hold. It is refilled to 0.5 on every release, so each new
    /// hold starts with half a second in which presses are ignored.
    /// </summary>
    bool delayFirstInput = true;
    float firstInputDelay = 0.5f;

    // Use this for initialization
    void Start()
    {
        // Replaces any inspector value with the Animator on the first child, so the object needs
        // at least one child.
        anim = transform.GetChild(0).GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Skips the whole frame while jumping, while the 3D controller runs an effect tied to the
        // flute object, or while paused. Timers and animation then stay as they are.
        if ((PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.isJumping) ||
            (CharacterController3D.Instance != null && CharacterController3D.Instance.IsUsingAnyEffect(CharacterController3D.Instance.FluteObject)) || Time.timeScale == 0f)
        {
            return;
        }

        // Forced deactivation drops the animation and clears InputManager.DisableMovements.
        if (InputManager.DeactivateEffects)
        {
            if (fluteAnim)
            {
                InputManager.DisableMovements = false;
                Debug.Log("Deactivate flute");
                fluteAnim = false;
                anim.SetBool("Flute", false);
                anim.SetBool("FlutePlay", false);
            }
            return;
        }

        // Another effect in use blocks the flute. This return also skips the FlutePlay timeout at
        // the end.
        if ((PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect("Flute")) || (CharacterController3D.Instance != null && CharacterController3D.Instance.IsUsingOtherEffect("Flute")))
        {
            return;
        }

        // The wait is rearmed only on the release edge; holding the input flips fluteActive once.
        if (InputManager.Flute && fluteActive == false)
        {
            fluteActive = true;
        }
        else if (InputManager.Flute == false && fluteActive == true)
        {
            fluteActive = false;

            delayFirstInput = true;
            firstInputDelay = 0.5f;
        }


        if (InputManager.Flute)
        {
            // DeactiveInputs blocks playing even in debug mode, and then neither the movement lock
            // nor the animation is applied.
            if ((HasFlute() && !InputManager.DeactiveInputs) || (debug && !InputManager.DeactiveInputs))
            {
                InputManager.DisableMovements = true;
                if (fluteAnim == false)
                {
                    fluteAnim = true;
                    anim.SetBool("Flute", true);
                }



                // The cooldown is checked first. After a note at time t, arrow presses before
                // about t + 0.25 are lost, because GetKeyDown is true only on the frame of the
                // press.
                if (delayTimer > 0f)
                {
                    delayTimer -= Time.deltaTime;
                    return;
                }

                // Both waits count down only while the flute is held and usable.
                if (delayFirstInput && firstInputDelay > 0f)
                {
                    firstInputDelay -= Time.deltaTime;
                    return;
                }

                GameObject noteObj = null;
                SpriteRenderer noteSprite = null;
                // The else-if chain plays at most one note per frame; on simultaneous presses, the
                // earlier entry wins.
                if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
                {
                    if (Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        // Each note is a new prefab instance placed at the spawn offset. Its child
                        // SpriteRenderer gets the note sprite, and MoveNote then moves and
                        // destroys it. The direction vectors fan the notes out: la goes left and a
                        // little up, do goes up-left, re goes up-right, and fa goes right and a
                        // little up.
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_la;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(-2f, 1f, 0f)));
                        fluteAudio_la.Play();
                        Debug.Log("Player flute play: " + fluteAudio_la.audioFile.name);

                        // Starts the cooldown that is checked at the top of the playing branch.
                        delayTimer = inputDelay;
                    }
                    else if (Input.GetKeyDown(KeyCode.RightArrow))
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_do;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(-1f, 2f, 0f)));
                        fluteAudio_do.Play();
                        Debug.Log("Player flute play: " + fluteAudio_do.audioFile.name);

                        delayTimer = inputDelay;
                    }
                    else if (Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_re;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(1f, 2f, 0f)));
                        fluteAudio_re.Play();
                        Debug.Log("Player flute play: " + fluteAudio_re.audioFile.name);

                        delayTimer = inputDelay;
                    }
                    else if (Input.GetKeyDown(KeyCode.LeftArrow))
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_fa;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(2f, 1f, 0f)));
                        fluteAudio_fa.Play();
                        Debug.Log("Player flute play: " + fluteAudio_fa.audioFile.name);

                        delayTimer = inputDelay;
                    }
                }
                else
                {
                    // Interact plays la, Kobito plays do, UmbrellaJumpDown plays re and
                    // KobitoDuplicate plays fa. Each uses the same sprite, direction, sound and
                    // cooldown as the matching arrow key.
                    if (InputManager.Interact)
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_la;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(-2f, 1f, 0f)));
                        fluteAudio_la.Play();
                        Debug.Log("Player flute play: " + fluteAudio_la.audioFile.name);

                        delayTimer = inputDelay;
                    }
                    else if (InputManager.Kobito)
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_do;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(-1f, 2f, 0f)));
                        fluteAudio_do.Play();
                        Debug.Log("Player flute play: " + fluteAudio_do.audioFile.name);

                        delayTimer = inputDelay;
                    }
                    else if (InputManager.UmbrellaJumpDown)
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_re;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(1f, 2f, 0f)));
                        fluteAudio_re.Play();
                        Debug.Log("Player flute play: " + fluteAudio_re.audioFile.name);

                        delayTimer = inputDelay;
                    }
                    else if (InputManager.KobitoDuplicate)
                    {
                        playTimer = Time.time;
                        anim.SetBool("FlutePlay", true);
                        noteObj = Instantiate(notePrefab, transform.position + startOffset, Quaternion.identity);
                        noteSprite = noteObj.GetComponentInChildren<SpriteRenderer>();
                        noteSprite.sprite = flute_fa;
                        StartCoroutine(MoveNote(noteSprite, new Vector3(2f, 1f, 0f)));
                        fluteAudio_fa.Play();
                        Debug.Log("Player flute play: " + fluteAudio_fa.audioFile.name);

                        delayTimer = inputDelay;
                    }
                }
            }
        }
        else
        {
            // Releasing the flute undoes the lock and the animation once, guarded by fluteAnim.
            if (fluteAnim == true)
            {
                if (InputManager.DisableMovements)
                {
                    InputManager.DisableMovements = false;

                }
                Debug.Log("Deactivate flute");
                fluteAnim = false;
                anim.SetBool("Flute", false);
                anim.SetBool("FlutePlay", false);
            }
        }

        // Runs on every frame that gets this far, whether the flute is held or not. FlutePlay
        // stays on until 0.6 seconds after the latest note, so a note at 10.0 keeps it on until
        // 10.6.
        if (Time.time - playTimer > 0.6f)
        {
            anim.SetBool("FlutePlay", false);
        }
    }

    /// <summary>
    /// Precondition: the SpriteRenderer must sit on a child of the note's root, because the
    /// coroutine moves and destroys its parent.
    /// </summary>
    IEnumerator MoveNote(SpriteRenderer noteRenderer, Vector3 direction)
    {
        // timer keeps the note alive for startFadeAfter seconds, and fadeTimer delays the fade by
        // the same amount. With startFadeAfter 2, fadeSpeed 1 and a starting alpha of 1, the note
        // fades between seconds 2 and 3 and is then destroyed.
        float timer = startFadeAfter;
        float fadeTimer = startFadeAfter;
        Color currentColor = noteRenderer.color;

        float sinTimer = 0f;

        while (timer > 0f || currentColor.a > 0f)
        {
            // The root drifts along direction at 1.3 times moveSpeed per second. With moveSpeed 1
            // and direction (-2, 1, 0), that is 2.6 units left and 1.3 units up each second.
            noteRenderer.transform.parent.transform.Translate(direction * 1.3f * moveSpeed * Time.deltaTime);
            // The child sways sideways by a sine of sinTimer, which advances 5 radians per second,
            // adding a wobble on top of the drift.
            noteRenderer.transform.Translate(new Vector3(Mathf.Sin(sinTimer) * -1f * Time.deltaTime, 0f, 0f));
            sinTimer += Time.deltaTime * 5f;
            timer -= Time.deltaTime;

            if (fadeTimer > 0f)
            {
                fadeTimer -= Time.deltaTime;
            }
            else
            {
                currentColor.a -= Time.deltaTime * fadeSpeed;
                noteRenderer.color = currentColor;
            }

            yield return null;
        }

        // Destroying the parent removes the whole note instance.
        Destroy(noteRenderer.transform.parent.gameObject);
    }
    bool HasFlute()
    {
        // Linear search of the obtained item list for an entry named Flute; it relies on
        // GameManagerScript.Instant being set.
        for (int i = 0; i < GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Count; i++)
        {
            if (GameManagerScript.Instant.EffectsObtained.ObtainedItemList[i].ItemName == "Flute")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks the note spawn point in the editor as a small red cube.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position + startOffset, new Vector3(0.1f, 0.1f, 0.1f));
    }
}
