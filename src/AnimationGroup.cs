/*
 * Plays AnimationClass bundles on one Animator, either a single bundle by index or all bundles in
 * list order. Start runs Init on every bundle first, which pads the delay lists that PlayAnimation
 * later indexes. For each bundle, PlayAnimation starts the state change and the timed sounds as
 * separate coroutines, schedules method calls through MonoBehaviour.Invoke, and then waits only
 * for the clip length. PlayAllAnimations yields on each bundle in turn, so the next bundle starts
 * once the previous clip's length has elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationGroup : MonoBehaviour {
    public Animator animator;
    public List<AnimationClass> animations;
    public bool debug;

    /// <summary>
    /// The default of -1 and any index past the end do nothing; any other negative index reaches
    /// the list indexer, which throws.
    /// </summary>
    public void PlayAnimation(int index = -1)
    {
        if (index != -1 && animations.Count > index)
        {
            StartCoroutine(PlayAnimation(animations[index]));
        }
    }

    public void PlayAllAnimations()
    {
        StartCoroutine(PlayAnimationsRoutine());
    }

    IEnumerator PlayAnimationsRoutine()
    {
        for (int id = 0; id < animations.Count; id++)
        {
            // With waitForAnim set, the loop first waits until the state playing on Animator layer
            // 0 reports a normalizedTime of at least 1, meaning it has completed one full cycle.
            if (animations[id].waitForAnim)
            {
                if(debug)
                {
                    Debug.Log(animations[id].animatorStateName + " has to wait");
                }

                while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
                {
                    if (debug)
                    {
                        Debug.Log(animations[id].animatorStateName + " is waiting... AnimTime: " + animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                    }

                    yield return null;
                }

                // Checking enabled after the wait lets a disabled component skip this bundle,
                // while the loop still moves on to later bundles.
                if (enabled)
                {
                    yield return StartCoroutine(PlayAnimation(animations[id]));
                }                
            }
            else
            {
                if (debug)
                {
                    Debug.Log("Start animation " + animations[id].animatorStateName);
                }
                if (enabled)
                {
                    yield return StartCoroutine(PlayAnimation(animations[id]));
                }
            }
        }
    }

    IEnumerator PlayAnimation(AnimationClass animBundle)
    {
        if (debug)
        {
            Debug.Log("Start animation bundle for: " + animBundle.animatorStateName + "(Animation delay: " + animBundle.animationDelay + ")");
        }        

        // An empty state name skips only the Animator call and the after-animation invocations in
        // PlayAnimationDelayed; sounds and start-of-bundle methods still run.
        if (animBundle.animatorStateName != string.Empty)
        {
            StartCoroutine(PlayAnimationDelayed(animBundle));
        }        

        float animTimer = 0f;        

        for (int id = 0; id < animBundle.audio.Count; id++)
        {
            StartCoroutine(PlaySound(animBundle.playSoundTime[id], animBundle.audio[id]));
        }

        for (int id = 0; id < animBundle.targetScript.Count; id++)
        {
            if (debug)
            {
                Debug.Log("Execute " + animBundle.methodName[id]);
            }

            // Invoke calls the named method on the target after scriptDelay seconds, and this
            // coroutine does not wait for it.
            animBundle.targetScript[id].Invoke(animBundle.methodName[id], animBundle.scriptDelay[id]);
        }

        // The coroutine lasts for the clip's length in scaled time, so a 2.5 s clip keeps a caller
        // that yields on it busy for about 2.5 s; without a clip it ends in the same frame.
        if (animBundle.clip != null)
        {
            while (animTimer < animBundle.clip.length)
            {
                animTimer += Time.deltaTime;
                yield return null;
            }
        }
    }

    IEnumerator PlayAnimationDelayed(AnimationClass animBundle)
    {
        if(debug)
        {
            Debug.Log("Play state " + animBundle.animatorStateName + " with delay of " + animBundle.animationDelay);
        }

        float delayTimer = animBundle.animationDelay;
        while (delayTimer > 0)
        {
            delayTimer -= Time.deltaTime;
            yield return null;
        }

        animator.Play(animBundle.animatorStateName);

        // Waiting until the end of the frame lets the Animator switch states, so the read below
        // sees the new state rather than the one that was playing before.
        yield return new WaitForEndOfFrame();

        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            if (debug)
            {
                Debug.Log(animBundle.animatorStateName + " is waiting... AnimTime: " + animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
            }

            yield return null;
        }
        // These invocations happen once the played state reaches normalizedTime 1, independent of
        // the clip timer in PlayAnimation.
        for (int id = 0; id < animBundle.targetScriptAfterAnim.Count; id++)
        {
            Debug.Log("Execute " + animBundle.methodNameAfterAnim[id]);
            animBundle.targetScriptAfterAnim[id].Invoke(animBundle.methodNameAfterAnim[id], animBundle.scriptDelayAfterAnim[id]);
        }
    }

    /// <summary>
    /// Counts the delay down by scaled frame time, so a delay of 0 plays the sound in the same
    /// frame, and a Time.timeScale of 0 holds it.
    /// </summary>
    IEnumerator PlaySound(float delay, AudioTrigger audioTrigger)
    {
        float delayTimer = delay;
        while (delayTimer > 0)
        {
            delayTimer -= Time.deltaTime;
            yield return null;
        }

        audioTrigger.Play();
    }

    // Use this for initialization
    void Start () {
        // Runs Init on each bundle before any play call indexes its delay lists.
        for (int i = animations.Count - 1; i > -1; i--)
        {
            animations[i].Init();
        }
    }
}
