/*
 * Checks a flute melody the player plays against SolutionInput, and can also display a melody as
 * floating notes. Update runs only after OnEnable finds the player has the flute and
 * StartListening is set; it then calls CheckMusicalNotes each frame. CheckMusicalNotes maps arrow
 * keys or InputManager actions to note values 0–3 and either advances m_ProperInput or restarts
 * it. When m_ProperInput reaches SolutionInput.Count, Update unlocks MyUnlockable and raises the
 * completion events once, until ResetPuzzle clears the progress. PlayMelody runs ShowPuzzle, which
 * spawns one NotePrefab per note, plays its sound and animates it with MoveNote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FluteMelodyChecker : MonoBehaviour
{
    public FluteControl FluteController;

    /// <summary>
    /// StartListening and IsListening expose this same flag; Update does nothing while it is false.
    /// </summary>
    [SerializeField] private bool m_StartListening;
    public bool StartListening
    {
        get
        {
            return m_StartListening;
        }
        set
        {
            m_StartListening = value;
        }
    }
    
    public bool IsListening
    {
        get
        {
            return m_StartListening;
        }
    }

    [Space]
    [Tooltip("0:=>  UpArrow  1:=>  RightArrow  2:=>  DownArrow  3:=>  LeftArrow  ")]
    [Header("My melody with audios and sprites")]
    public List<int> SolutionInput;
    /// <summary>
    /// MoveNote moves and finally destroys the parent of the prefab's child SpriteRenderer.
    /// </summary>
    public GameObject NotePrefab;
    /// <summary>
    /// MelodySounds, NoteSprites and NoteDirections are indexed by note value rather than by
    /// position, so each needs an entry for every value used in SolutionInput.
    /// </summary>
    public List<AudioSource> MelodySounds;
    public List<Sprite> NoteSprites;

    [Space]
    [Header("Other melody")]
    [Tooltip("If a different melody shall be played rather than the solution melody.")]
    public bool PlayOther;
    public float WaitBetweenNotes = 0.5f;
    /// <summary>
    /// OtherMelody is indexed by position; OtherMelodyNoteSprites and OtherNoteDirections need at
    /// least as many entries as OtherMelody has.
    /// </summary>
    public List<AudioTriggerSystem> OtherMelody = new List<AudioTriggerSystem>();
    public List<Sprite> OtherMelodyNoteSprites = new List<Sprite>();
    public List<Vector3> OtherNoteDirections = new List<Vector3>()
    {
        new Vector3(-2f, 0f, 0f),
        new Vector3(-1.35f, 0.5f, 0f),
        new Vector3(-0.7f, 1f, 0f),

        new Vector3(0.7f, 1f, 0f),
        new Vector3(1.35f, 0.5f, 0f),
        new Vector3(2f, 0f, 0f)
    };

    [Space]
    [Header("Note behaviours")]
    public List<Vector3> NoteDirections = new List<Vector3> ()
    {
        new Vector3(-2f, 1f, 0f),
        new Vector3(-1f, 2f, 0f),
        new Vector3(1f, 2f, 0f),
        new Vector3(2f, 1f, 0f),
    };
    public Vector3 StartOffset = new Vector3(0f, 2.45f, 0f);
    /// <summary>
    /// Notes drift at 1.3 × MoveSpeed × direction units per second; FadeSpeed is alpha lost per
    /// second once StartFadeAfter seconds have passed.
    /// </summary>
    public float MoveSpeed = 1f;
    public float StartFadeAfter = 2f;
    public float FadeSpeed = 1f;

    [Space]
    [Header("Who is gonna play the melody(the player!)")]
    public Transform Musician;

    [Space]
    [Header("On event succes!")]
    public GameEvent OnMelodyCompleted;
    public DreamUnlockableEntry MyUnlockable;
    public UnityEngine.Events.UnityEvent OnEventAlreadyUnlocked;

    public UnityEngine.Events.UnityEvent OnMelodyStart;
    public UnityEngine.Events.UnityEvent OnNotePlay;
    public UnityEngine.Events.UnityEvent OnMelodyPlayed;

    /// <summary>
    /// The number of consecutive correct notes, which is also the index of the next expected note
    /// in SolutionInput.
    /// </summary>
    private int m_ProperInput = 0;
    public int ProperInput
    {
        get
        {
            return m_ProperInput;
        }
    }


    private bool m_HasFlute = false;
    private bool m_MelodyCompleted = false;
    public bool MelodyCompleted
    {
        get
        {
            return m_MelodyCompleted;
        }
    }

    /// <summary>
    /// Set to FluteController.InputDelay after each accepted press and counted down while the flute
    /// input is held; presses during it are ignored.
    /// </summary>
    private float m_CheckDelayTimer = 0f;

    // Event for when the proper note is played. Add puzzle responses here.
    public System.Action OnProperNotePlayed;
    // Event for when the wrong note is played. Add puzzle responses here.
    public System.Action OnWrongNotePlayed;

    public System.Action OnShowPuzzleDone;
    public System.Action OnPuzzleSolved;
    public bool DestroyOnAlreadyUnlocked = true;

    /// <summary>
    /// Must count down 0.5 s of held flute input before presses register; it resets to 0.5 whenever
    /// the flute input is released.
    /// </summary>
    float InitalDelay = 0.5f;

	private void OnEnable()
	{
        // If the unlockable is already unlocked, the event fires; Destroy takes effect at the end
        // of the frame, so the rest of OnEnable still runs.
        if (MyUnlockable != null && GameManagerScript.Instant.HasUnlockedEvent<System.Enum>(MyUnlockable.GetEvent()))
        {
            OnEventAlreadyUnlocked.Invoke();
            if (DestroyOnAlreadyUnlocked)
            {
                Destroy(this);
            }
        }

		Musician = null;
        if (Musician)
        {
            Musician = PlayerBehaviour.PlayerBehaviourInstance.transform;
        }

        // Flute ownership is read only here, so gaining the flute later is not seen until the
        // component is enabled again.
        m_HasFlute = PlayerBehaviour.PlayerBehaviourInstance.FluteOn;
    }

    private void Update()
    {
        // So player doesn't start by checking the music.
        if (!m_HasFlute)
        {
            return;
        }

        if (!m_StartListening)
        {
            return;
        }

        if (m_MelodyCompleted)
        {
            return;
        }

        CheckMusicalNotes();
        // The count is checked after each frame's note check; setting m_MelodyCompleted stops any
        // further checks until ResetPuzzle.
        if (m_ProperInput == SolutionInput.Count)
        {
            m_MelodyCompleted = true;
            if (MyUnlockable != null)
            {
                GameManagerScript.Instant.UnlockEvent<System.Enum>(MyUnlockable.GetEvent(), true);
            }

            if (OnMelodyCompleted != null)
            {
                OnMelodyCompleted.Raise();
            }

            if (OnPuzzleSolved != null)
            {
                OnPuzzleSolved();
            }
        }
    }

    public void ResetPuzzle()
    {
        // Only progress is cleared; InitalDelay and m_CheckDelayTimer keep their current values.
        m_ProperInput = 0;
        m_MelodyCompleted = false;
    }

    public void CheckMusicalNotes()
    {
        if (InputManager.Flute)
        {
            if (InitalDelay > 0f)
            {
                InitalDelay -= Time.deltaTime;
                return;
            }

            if (m_CheckDelayTimer > 0f)
            {
                m_CheckDelayTimer -= Time.deltaTime;
                return;
            }
            // The else-if chain accepts at most one note per frame. Interact also counts as note
            // 0, Kobito as 1, UmbrellaJumpDown as 2 and KobitoDuplicate as 3.
            if (Input.GetKeyDown(KeyCode.UpArrow) || InputManager.Interact)
            {
                Debug.Log("Flute input: 0");
                if (SolutionInput[m_ProperInput] == 0)
                {
                    m_ProperInput += 1;

                    if (OnProperNotePlayed != null) OnProperNotePlayed();
                }
                else
                {
                    // After a wrong note, progress restarts and the same note is tested against
                    // the first solution note. For example, with solution 0,1,2, playing 0 then 0
                    // leaves progress at 1.
                    m_ProperInput = 0;

                    if (OnWrongNotePlayed != null) OnWrongNotePlayed();

                    if (SolutionInput[m_ProperInput] == 0)
                    {
                        m_ProperInput += 1;

                        if (OnProperNotePlayed != null) OnProperNotePlayed();
                    }
                }

                // The delay is applied after every accepted press, right or wrong.
                m_CheckDelayTimer = FluteController.InputDelay;
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow) || InputManager.Kobito)
            {
                Debug.Log("Flute input: 1");
                if (SolutionInput[m_ProperInput] == 1)
                {
                    m_ProperInput += 1;

                    if (OnProperNotePlayed != null) OnProperNotePlayed();
                }
                else
                {
                    m_ProperInput = 0;

                    if (OnWrongNotePlayed != null) OnWrongNotePlayed();

                    if (SolutionInput[m_ProperInput] == 1)
                    {
                        m_ProperInput += 1;

                        if (OnProperNotePlayed != null) OnProperNotePlayed();
                    }
                }

                m_CheckDelayTimer = FluteController.InputDelay;
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow) || InputManager.UmbrellaJumpDown)
            {
                Debug.Log("Flute input: 2");
                if (SolutionInput[m_ProperInput] == 2)
                {
                    m_ProperInput += 1;

                    if (OnProperNotePlayed != null) OnProperNotePlayed();
                }
                else
                {
                    m_ProperInput = 0;

                    if (OnWrongNotePlayed != null) OnWrongNotePlayed();

                    if (SolutionInput[m_ProperInput] == 2)
                    {
                        m_ProperInput += 1;

                        if (OnProperNotePlayed != null) OnProperNotePlayed();
                    }
                }

                m_CheckDelayTimer = FluteController.InputDelay;
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow) || InputManager.KobitoDuplicate)
            {
                Debug.Log("Flute input: 3");
                if (SolutionInput[m_ProperInput] == 3)
                {
                    m_ProperInput += 1;

                    if (OnProperNotePlayed != null) OnProperNotePlayed();
                }
                else
                {
                    m_ProperInput = 0;

                    if (OnWrongNotePlayed != null) OnWrongNotePlayed();

                    if (SolutionInput[m_ProperInput] == 3)
                    {
                        m_ProperInput += 1;

                        if (OnProperNotePlayed != null) OnProperNotePlayed();
                    }
                }

                m_CheckDelayTimer = FluteController.InputDelay;
            }
        }
        else
        {
            InitalDelay = 0.5f;
        }
    }


    public void PlayMelody()
    {
        StartCoroutine(ShowPuzzle());
    }

    IEnumerator ShowPuzzle()
    {
        if (!PlayOther)
        {
            // Solution notes are spaced a fixed 0.5 s apart, while the other melody uses
            // WaitBetweenNotes.
            for (int i = 0; i < SolutionInput.Count; i++)
            {
                GameObject noteObj = Object.Instantiate(NotePrefab, transform.position + StartOffset, Quaternion.identity);
                SpriteRenderer noteRenderer = noteObj.GetComponentInChildren<SpriteRenderer>();

                // The sprite, the sound and the drift direction are all chosen by the note value,
                // not by its position in the melody.
                noteRenderer.sprite = NoteSprites[SolutionInput[i]];
                MelodySounds[SolutionInput[i]].Play();

                StartCoroutine(MoveNote(noteRenderer, NoteDirections[SolutionInput[i]]));
                OnNotePlay.Invoke();

                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            for (int i = 0; i < OtherMelody.Count; i++)
            {
                GameObject noteObj = Object.Instantiate(NotePrefab, transform.position + StartOffset, Quaternion.identity);
                SpriteRenderer noteRenderer = noteObj.GetComponentInChildren<SpriteRenderer>();

                noteRenderer.sprite = OtherMelodyNoteSprites[i];
                OtherMelody[i].Play();

                StartCoroutine(MoveNote(noteRenderer, OtherNoteDirections[i]));
                OnNotePlay.Invoke();

                yield return new WaitForSeconds(WaitBetweenNotes);
            }
        }


        // This fires once the last note has been spawned, not once the notes have faded.
        if (OnShowPuzzleDone != null) OnShowPuzzleDone();
    }

    IEnumerator MoveNote(SpriteRenderer noteRenderer, Vector3 direction)
    {
         // Both timers start at StartFadeAfter. With StartFadeAfter 2, FadeSpeed 1 and a starting
         // alpha of 1, a note drifts for about 2 s, fades for about 1 s, then is destroyed.
         float timer = StartFadeAfter;
        float fadeTimer = StartFadeAfter;
        Color currentColor = noteRenderer.color;
        float sinTimer = 0f;

        while(timer > 0f || currentColor.a > 0f)
        {
            // The parent carries the note along direction, while the sprite sways by -sin(5t) per
            // second along its local x, moving between 0 and 0.4 units toward negative x.
            noteRenderer.transform.parent.transform.Translate(direction * 1.3f * MoveSpeed * Time.deltaTime);
            noteRenderer.transform.Translate(new Vector3(Mathf.Sin(sinTimer) * -1f * Time.deltaTime, 0f, 0f));
            sinTimer += Time.deltaTime * 5f;

            timer -= Time.deltaTime;

            if (fadeTimer > 0f)
            {
                fadeTimer -= Time.deltaTime;
            }
            else
            {
                currentColor.a -= Time.deltaTime * FadeSpeed;
                noteRenderer.color = currentColor;
            }
            yield return null;
        }


        Destroy(noteRenderer.transform.parent.gameObject);
    }
}
