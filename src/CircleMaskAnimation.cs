/*
 * Drives the diary's open and close transition, combining an Animator circle-mask animation with a
 * texture-offset slide on a RawImage material. StartInAnimation plays CircleShrink and starts the
 * inward slide. StartCountingTime switches the Animator to its circling speed; after
 * TimeAfterShrink it tells the diary menu the mask-in has finished, re-enables movement and
 * freezes the Animator. StartOutAnimation reverses the slide and sets ExitDiary, and
 * FinishedOutAnimation then notifies the menu and deactivates this object. All timing uses
 * unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;


public class CircleMaskAnimation: MonoBehaviour
{
    public float AnimationDuration;
    public float TimeAfterShrink;
    public float CircleMovingAroundSpeed;

    public Vector2 TargetTextureOffset;

    public InGameDiaryMenu InGameDiaryMenuReference;

    public RawImage RawImageRef;
    public Animator AnimatorRef;

    private bool countingTime = false;
    private bool playingInAnimation = false;
    private bool playingOutAnimation = false;

    private float timeCounter = 0;
    private float timeCounterAnim = 0;

    private float currentOffsetX = 0;

    private void Start()
    {
        // At speed 2 / AnimationDuration, a clip two seconds long at normal speed plays in
        // AnimationDuration seconds; for example 0.5 gives speed 4.
        AnimatorRef.speed = 2 / AnimationDuration;
        AnimatorRef.StopPlayback();
        AnimatorRef.SetBool("ExitDiary", false);
    }

    private void OnEnable()
    {
        AnimatorRef.SetBool("ExitDiary", false);
    }

    private void Update()
    {
        if (playingInAnimation)
        {
            // The check runs before the increment, so the last frame lerps with t above 1, which
            // Vector2.Lerp clamps to the end value.
            if (timeCounterAnim > AnimationDuration)
                playingInAnimation = false;
            timeCounterAnim += Time.unscaledDeltaTime;
            RawImageRef.material.SetTextureOffset("_MainTex", Vector2.Lerp(Vector2.zero, TargetTextureOffset, timeCounterAnim / AnimationDuration));
        }
        if (playingOutAnimation)
        {
            if (timeCounterAnim > AnimationDuration)
                playingOutAnimation = false;
            timeCounterAnim += Time.unscaledDeltaTime;
            RawImageRef.material.SetTextureOffset("_MainTex", Vector2.Lerp(TargetTextureOffset, Vector2.zero, timeCounterAnim / AnimationDuration));
        }

        if(countingTime)
        {
            timeCounter += Time.unscaledDeltaTime;
            if(timeCounter >= TimeAfterShrink)
            {
                InGameDiaryMenuReference.FinishDiaryMaskInAnimation();
                InputManager.DisableMovements = false;
                countingTime = false;
                // Speed 0 holds the mask at its current frame until StartOutAnimation restores the
                // speed.
                AnimatorRef.speed = 0;
            }
        }
    }

    public void StartInAnimation()
    {
        // The offset slide starts only when the Virtual Camera Diary object exists; the animator
        // and diary calls below run either way.
        GameObject cam = GameObject.Find("Virtual Camera Diary");
        if (cam != null)
        {
            timeCounterAnim = 0;
            playingInAnimation = true;
            playingOutAnimation = false;
            cam.GetComponent<Camera>().enabled = true;
        }
        AnimatorRef.Play("CircleShrink");
        countingTime = false;
        timeCounter = 0;
        InGameDiaryMenuReference.ShowDiary(false);
        InputManager.DisableMovements = true;
    }

    public void StartOutAnimation()
    {
        AnimatorRef.speed = 2 / AnimationDuration;
        timeCounterAnim = 0;
        playingInAnimation = false;
        playingOutAnimation = true;
        InputManager.DisableMovements = true;
        AnimatorRef.SetBool("ExitDiary", true);
    }

    public void StartCountingTime()
    {
        timeCounter = 0;
        countingTime = true;
        AnimatorRef.speed = CircleMovingAroundSpeed;
        AnimatorRef.SetBool("FinishIn", true);
        playingInAnimation = false;
    }


    /// <summary>
    /// Acts only once StartOutAnimation has set ExitDiary, which OnEnable and Start clear, so the
    /// same callback during the in phase does nothing.
    /// </summary>
    public void FinishedOutAnimation()
    {
        if (AnimatorRef.GetBool("ExitDiary"))
        {
            InGameDiaryMenuReference.FinishedCircleMaskOut();
            playingOutAnimation = false;
            playingInAnimation = false;
            this.gameObject.SetActive(false);
        }
    }

}
