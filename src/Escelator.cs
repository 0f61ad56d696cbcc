/*
 * Drives an escalator's animation, sounds and direction LEDs, and reverses it on request. Start
 * sets the LEDs and the animator's Direction parameter from the configured vertical direction, and
 * Awake starts the loop sound. ChangeDirection runs a coroutine that slows the animation to a
 * stop, flips both directions, fires the UnityEvents, repaints the LEDs and speeds back up.
 * EscalatorTrigger calls ObjectEnteredTrigger to pin a rigidbody while it rides. In Floor,
 * Ground_Floor and First_Floor share the value of F1, so a switch cannot tell them apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yumenikki;
using UnityEngine.Events;

public enum Floor
{
    Invalid,
    P1,
    P2,
    F1,
    F2,
    F3,
    F4,
    Ground_Floor = F1, First_Floor = F1, Second_Floor = F2, Third_Floor = F3
}

public enum EscalatorVerticalDirection
{
    UP,
    Up = UP,
    Down,

    Invalid
}

public enum EscalatorHorizontalDirection
{
    Left,
    Right,

    Invalid
}

public class Escelator : MonoBehaviour
{
    #pragma warning disable 0649
    /// <summary>
    /// Read only in Start as the initial size of the animator's Direction value; the
    /// direction-change coroutine uses its own local speed instead.
    /// </summary>
    public float speed;
    #pragma warning disable 0649
    public EscalatorVerticalDirection directionVertical = EscalatorVerticalDirection.Invalid;
    #pragma warning disable 0649
    public EscalatorHorizontalDirection directionHorizontal = EscalatorHorizontalDirection.Invalid;
    public Floor floorBottom = Floor.Invalid;
    #pragma warning disable 0649
    public Floor floorUp = Floor.Invalid;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public Animator escalatorAnimator;
    #pragma warning restore 0649
    #pragma warning disable 0649
    [Header("Sound")]
    public AudioTrigger start;
    #pragma warning disable 0649
    public AudioTrigger loop;
    #pragma warning disable 0649
    public AudioTrigger stop;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public Sprite ledGreenSprite;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public Sprite ledRedSprite;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public Sprite ledInactiveSprite;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public SpriteRenderer ledTopUp;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public SpriteRenderer ledTopDown;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public SpriteRenderer ledBottomUp;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public SpriteRenderer ledBottomDown;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public Color activeLedColor;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public Color inactiveLedColor;
    #pragma warning restore 0649
    #pragma warning disable 0649
    [Range(0.1f, 10.0f)] public float pushMultiplyer = 1f;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public List<PathNode> connectedPathnodes = new List<PathNode>();
    #pragma warning restore 0649
    #pragma warning disable 0649
    public UnityEvent OnDirectionChanged;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public UnityEvent OnNewDirLeft;
    #pragma warning restore 0649
    #pragma warning disable 0649
    public UnityEvent OnNewDirRight;
    #pragma warning restore 0649

    /// <summary>
    /// Slowing down and speeding up both use speed = Lerp(speed, target, lerpTime) with lerpTime
    /// growing each frame, so each frame removes a growing share of the remaining distance. On the
    /// first frame lerpTime is 0, so nothing changes.
    /// </summary>
    private IEnumerator ChangeEscalatorDirection()
    {
        yield return new WaitForSeconds(2f);
        float speed = 1f;
        float lerpTime = 0f;
        if(stop != null)
        {
            stop.Play();
        }
        while (speed != 0f)
        {
            // Each frame multiplies speed by (1 - lerpTime). At a steady 60 fps lerpTime grows
            // about 0.0033 per frame, so speed falls below 0.1 after about 38 frames (roughly 0.63
            // s) and then snaps to 0.
            speed = Mathf.Lerp(speed, 0f, lerpTime);
            lerpTime += Time.deltaTime * 0.2f;
            escalatorAnimator.SetFloat("Direction", directionVertical == EscalatorVerticalDirection.UP ? speed : speed * -1f);

            // Without this cut-off the loop would run until lerpTime reaches 1, about 5 s, because
            // the exact != 0f test is only met once Lerp returns its target.
            if (speed < 0.1f)
            {
                speed = 0f;
            }

            yield return null;
        }

        // Any vertical value other than UP becomes UP, and any horizontal value other than Left
        // becomes Left, so an Invalid setting turns into UP and Left on the first change.
        directionVertical = (directionVertical == EscalatorVerticalDirection.UP) ? EscalatorVerticalDirection.Down : EscalatorVerticalDirection.UP;
        directionHorizontal = (directionHorizontal == EscalatorHorizontalDirection.Left) ? EscalatorHorizontalDirection.Right : EscalatorHorizontalDirection.Left;

        // Listeners run after both fields have flipped, so they see the new directions.
        OnDirectionChanged.Invoke();
        if(directionHorizontal == EscalatorHorizontalDirection.Left)
        {
            OnNewDirLeft.Invoke();
        }else
        {
            OnNewDirRight.Invoke();
        }

        ledBottomUp.sprite = directionVertical == EscalatorVerticalDirection.UP ? ledGreenSprite : ledInactiveSprite;
        ledBottomUp.color = directionVertical == EscalatorVerticalDirection.UP ? activeLedColor : inactiveLedColor;

        ledBottomDown.sprite = directionVertical == EscalatorVerticalDirection.Down ? ledRedSprite : ledInactiveSprite;
        ledBottomDown.color = directionVertical == EscalatorVerticalDirection.Down ? activeLedColor : inactiveLedColor;

        ledTopUp.sprite = directionVertical == EscalatorVerticalDirection.UP ? ledGreenSprite : ledInactiveSprite;
        ledTopUp.color = directionVertical == EscalatorVerticalDirection.UP ? activeLedColor : inactiveLedColor;

        ledTopDown.sprite = directionVertical == EscalatorVerticalDirection.Down ? ledRedSprite : ledInactiveSprite;
        ledTopDown.color = directionVertical == EscalatorVerticalDirection.Down ? activeLedColor : inactiveLedColor;

        yield return new WaitForSeconds(0.25f);

        lerpTime = 0f;
        if(start != null)
        {
            start.Play();
        }
        while (speed != 1f)
        {
            speed = Mathf.Lerp(speed, 1f, lerpTime);
            // This rate is a fifth of the slowing rate, so starting up takes longer; speed snaps
            // to 1 once it passes 0.9.
            lerpTime += Time.deltaTime * 0.04f;
            escalatorAnimator.SetFloat("Direction", directionVertical == EscalatorVerticalDirection.UP ? speed : speed * -1f);

            if (speed > 0.9f)
            {
                speed = 1f;
            }

            yield return null;
        }

        if(loop != null)
        {
            loop.Play();
        }
    }

    /// <summary>
    /// StopAllCoroutines cancels a change already under way. A second call therefore restarts from
    /// the 2 second wait with the local speed reset to 1, and the animator stays where the
    /// cancelled run left it until that wait ends.
    /// </summary>
    public void ChangeDirection()
    {
        StopAllCoroutines();
        StartCoroutine(ChangeEscalatorDirection());
    }

    /// <summary>
    /// Awake runs before Start, so the loop sound starts before the LEDs and the animator are set.
    /// </summary>
    private void Awake()
    {
        if(loop != null)
        {
            loop.Play();
        }
    }

    private void Start()
    {
        // Initiale Animation setzen
        if(directionVertical == EscalatorVerticalDirection.UP)
        {
            ledBottomDown.sprite = ledInactiveSprite;
            ledBottomDown.color = inactiveLedColor;

            ledTopDown.sprite = ledInactiveSprite;
            ledTopDown.color = inactiveLedColor;

            ledBottomUp.sprite = ledGreenSprite;
            ledBottomUp.color = activeLedColor;

            ledTopUp.sprite = ledGreenSprite;
            ledTopUp.color = activeLedColor;
        }else
        {
            ledBottomUp.sprite = ledInactiveSprite;
            ledBottomUp.color = inactiveLedColor;

            ledTopUp.sprite = ledInactiveSprite;
            ledTopUp.color = inactiveLedColor;

            ledBottomDown.sprite = ledRedSprite;
            ledBottomDown.color = activeLedColor;

            ledTopDown.sprite = ledRedSprite;
            ledTopDown.color = activeLedColor;
        }

        // Any direction other than UP, Invalid included, plays the animation backwards, and the
        // branch above lights the down LEDs.
        escalatorAnimator.SetFloat("Direction", directionVertical == EscalatorVerticalDirection.UP ? speed : speed * -1f);
    }

    /// <summary>
    /// Called from EscalatorTrigger on every stay step. An object with the name checked here is
    /// left alone, and objects without a Rigidbody are ignored. EscalatorTrigger.OnTriggerExit
    /// clears the kinematic flag again.
    /// </summary>
    public void ObjectEnteredTrigger(GameObject obj)
    {
        if(obj.name == "Tokuto")
        {
            return;
        }
        Rigidbody rig = obj.GetComponent<Rigidbody>();
        if(rig == null)
        {
            return;
        }
        rig.isKinematic = true;
    }
}
