/*
 * Plays the character's sound effects: footsteps come from animator curves polled in Update, and
 * the other sounds come from public methods called by animation events and state behaviours.
 * Footsteps fire when the "FootStepLeft" curve crosses zero going up or "FootStepRight" crosses
 * zero going down, and the "isMoving" float picks run or walk clips. Each sound group is an array
 * of clips played through the required AudioSource, either cycled in order or chosen at random.
 * Several of these components can sit on one object, told apart by AudioEventsName, so only the
 * enabled one answers.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioEvents : MonoBehaviour
{
    /// <summary>
    /// Key that SetStepSound matches to decide which of several AudioEvents components on the
    /// object to enable.
    /// </summary>
    public string AudioEventsName;

    AudioSource playerAudio; // Reference to the AudioSource component.
    Animator anim; // Reference to the Animator component.
    PlayerBehaviour playerBrhaviour;  // Reference to the third person behaviour.

    /// <summary>
    /// Each clip array pairs with a Randomize flag and an index counter below; the flag switches
    /// between cycling in order and random choice.
    /// </summary>
    [SerializeField] AudioClip[] Walk;
    [SerializeField] bool RandomizeWalk;

    [SerializeField] AudioClip[] Run;
    [SerializeField] bool RandomizeRun;

    [SerializeField] AudioClip[] Jump;
    [SerializeField] bool RandomizeJump;

    [SerializeField] AudioClip[] Land;
    [SerializeField] bool RandomizeLand;

    [SerializeField] AudioClip[] Fall;
    [SerializeField] bool RandomizeFall;

    [SerializeField] AudioClip[] Push;
    [SerializeField] bool RandomizePush;

    [SerializeField] AudioClip[] Hurt;
    [SerializeField] bool RandomizeHurt;

    [SerializeField] AudioClip[] Knife;
    [SerializeField] bool RandomizeKnife;

    [SerializeField] AudioClip[] Umbrella;

    [SerializeField] AudioClip Other;

    [SerializeField]
    [Range(0, 1)]
    float Volume = 0.5F;

    [SerializeField]
    [Range(0, 1)]
    float WalkToRun = 0.5F;

    [SerializeField]
    [Range(0, 1)]
    float OtherVolume = 0.5F;

    /// <summary>
    /// Index of the clip last played in each group; the sequential mode increments first, so with 3
    /// clips the first call plays index 1, then 2, then 0.
    /// </summary>
    private int WalkCounter;
    private int RunCounter;
    private int JumpCounter;
    private int LandCounter;
    private int FallCounter;
    private int PushCounter;
    private int HurtCounter;
    private int KnifeCounter;

    /// <summary>
    /// Values of the footstep curves this frame and last frame; comparing them finds the frame
    /// where a curve crosses zero.
    /// </summary>
    private float currentFrameFootstepLeft;
    private float currentFrameFootstepRight;

    private float lastFrameFootstepLeft;
    private float lastFrameFootstepRight;

    private bool lastCollisionBelow;
    private bool pushOneTime;

    /// <summary>
    /// Scratch list shared by WalkStep and RunStep, cleared on every call, holding the candidate
    /// indices for a random pick.
    /// </summary>
    List<int> m_RandomArray = new List<int>();
    /// <summary>
    /// Last randomly picked index per group, left out of the next random pick so the same clip does
    /// not sound twice in a row; starting at 0 means the first random walk or run step skips clip
    /// 0.
    /// </summary>
    int m_LastWalkRandom = 0;
    int m_LastRunRandom = 0;

    void Awake()
    {

        // Set up the references.
        anim = GetComponent<Animator>();
        // Update reads the animator on this same object, so it must be found here before the first
        // frame.
        playerAudio = GetComponent<AudioSource>();

    }

    void Update()
    {

        currentFrameFootstepLeft = anim.GetFloat("FootStepLeft");

        // Left foot fires only on the frame its curve goes from below zero to above zero; a value
        // of exactly 0 on either frame does not count.
        if (currentFrameFootstepLeft > 0 && lastFrameFootstepLeft < 0)
        {
            if (anim.GetFloat("isMoving") >= WalkToRun)
            {
                RunStep();
            }
            else
            {
                WalkStep();
            }
        }

            lastFrameFootstepLeft = anim.GetFloat("FootStepLeft");

        currentFrameFootstepRight = anim.GetFloat("FootStepRight");

        // The right foot uses the opposite crossing, positive to negative, so the two curves can
        // share one animation cycle.
        if (currentFrameFootstepRight < 0 && lastFrameFootstepRight > 0)
        {

            if (anim.GetFloat("isMoving") >= WalkToRun)
                RunStep();
            else
                WalkStep();
        }

        lastFrameFootstepRight = anim.GetFloat("FootStepRight");


    }

    /// <summary>
    /// Plays one walking footstep; also public so animation events can call it.
    /// </summary>
    public void WalkStep()
    {
        
        // Randomize the footstep sounds.
        if(RandomizeWalk)
        {
            m_RandomArray.Clear();
            // Collects every index from 0 to Walk.Length except the last pick; example with 3
            // clips and last pick 1 gives {0,2,3}.
            for (int i = 0; i <= Walk.Length; i++)
            {
                if (m_LastWalkRandom != i || Walk.Length == 1)
                {
                    m_RandomArray.Add(i);
                }
            }

            // Integer Random.Range excludes its maximum, so the final list entry (Walk.Length) is
            // never drawn; with {0,2,3} the draw is list index 0 or 1, giving clip 0 or 2. With
            // one clip the list is {0,1} and the result is always 0.
            m_LastWalkRandom = (WalkCounter = m_RandomArray[Random.Range(0, m_RandomArray.Count - 1)]);

        }
        else
        {
            WalkCounter++;
            // Wraps the counter back to the first clip once it passes the end of the array.
            if (WalkCounter >= Walk.Length)
            {
                WalkCounter = 0;
            }
        }

        playerAudio.PlayOneShot(Walk[WalkCounter], Volume);
    }

    /// <summary>
    /// Same selection as WalkStep, applied to the Run clips and their own last-pick index.
    /// </summary>
    public void RunStep()
    {

        // Randomize the footstep sounds.
        if (RandomizeRun)
        {
            m_RandomArray.Clear();
            for (int i = 0; i <= Run.Length; i++)
            {
                if (m_LastRunRandom != i || Run.Length == 1)
                {
                    m_RandomArray.Add(i);
                }
            }
            m_LastRunRandom = (RunCounter = m_RandomArray[Random.Range(0, m_RandomArray.Count - 1)]);

        }
        else
        {
            RunCounter++;
            if (RunCounter >= Run.Length)
            {
                RunCounter = 0;
            }
        }

        playerAudio.PlayOneShot(Run[RunCounter], Volume);


    }

    public void JumpStep()
    {

        if (RandomizeJump)
        {
            // Integer Random.Range excludes the maximum, so any valid index can come out,
            // including a repeat of the previous one.
            JumpCounter = Random.Range(0, Jump.Length);
        }
        else
        {
            JumpCounter++;
            if (JumpCounter >= Jump.Length)
            {
                JumpCounter = 0;
            }
        }

        playerAudio.PlayOneShot(Jump[JumpCounter], Volume);

    }

    public void LandStep()
    {

        if (RandomizeLand)
        {
            LandCounter = Random.Range(0, Land.Length);
        }
        else
        {
            LandCounter++;
            if (LandCounter >= Land.Length)
            {
                LandCounter = 0;
            }
        }

        playerAudio.PlayOneShot(Land[LandCounter], Volume);
    }

    public void HurtVoice()
    {

        if (RandomizeHurt)
        {
            HurtCounter = Random.Range(0, Hurt.Length);

        }
        else
        {
            HurtCounter++;
            if (HurtCounter >= Hurt.Length)
            {
                HurtCounter = 0;
            }
        }

        playerAudio.PlayOneShot(Hurt[HurtCounter], Volume);

    }

    public void FallVoice()
    {

        if (RandomizeFall)
        {
            FallCounter = Random.Range(0, Fall.Length);

        }
        else
        {
            FallCounter++;
            if (FallCounter >= Fall.Length)
            {
                FallCounter = 0;
            }
        }

        playerAudio.PlayOneShot(Fall[FallCounter], Volume);

    }

    public void PushVoice()
    {

        // Always the first push clip, at full volume 1 rather than the shared Volume setting.
        playerAudio.PlayOneShot(Push[0], 1);

    }

    public void BoxSoundStart()
    {
        // Box sounds go through the AudioManager singleton by name instead of this object's
        // AudioSource, so BoxSoundStop can stop them later.
        AudioManager.AudioManagerInstant.Play("BoxSound");
    }

    public void BoxSoundStop()
    {
        AudioManager.AudioManagerInstant.Stop("BoxSound");
    }

    public void KnifeSound()
    {

        if (RandomizeKnife)
        {
            KnifeCounter = Random.Range(0, Knife.Length);

        }
        else
        {
            KnifeCounter++;
            // The sequential cycle wraps at Length - 1, so it never reaches the last clip; with 4
            // clips it plays 1, 2, 0, 1, 2, 0 and so on.
            if (KnifeCounter >= Knife.Length - 1)
            {
                KnifeCounter = 0;
            }

        }

        playerAudio.PlayOneShot(Knife[KnifeCounter], Volume);


        // When index 2 plays, the last clip is layered on top as a second one-shot; a random pick
        // of 2 does this as well.
        if (KnifeCounter == 2)
        {
            playerAudio.PlayOneShot(Knife[Knife.Length - 1], Volume);
        }

    }

    public void UmbrellaSoundIn()
    {
        // Umbrella clips are used by position: index 0 when the umbrella opens, index 1 when it
        // closes.
        playerAudio.PlayOneShot(Umbrella[0], Volume);
    }

    public void UmbrellaSoundOut()
    {
        playerAudio.PlayOneShot(Umbrella[1], Volume);
    }

    public void OthersPlay()
    {
        // Single clip with its own volume slider, separate from Volume.
        playerAudio.PlayOneShot(Other, OtherVolume);
    }
}
