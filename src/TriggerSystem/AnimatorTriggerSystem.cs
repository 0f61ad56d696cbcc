/*
 * Runs inspector-configured animation entries, either one by index or all in list order. Each
 * entry, after its delay, either plays an animator state or sets or ramps an animator parameter,
 * then starts its sounds and UnityEvents each on its own delay, waits until the animator reports
 * normalizedTime 1, and then starts its after-animation events. Entries marked waitForAnim first
 * wait for the animator's current layer 0 state to finish. All timing is counted per frame in
 * coroutines on this component. Start pads each entry's sound times so the sound indexes match the
 * audio list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TriggerSystem
{
    public class AnimatorTriggerSystem : MonoBehaviour
    {
        public bool debug;
        public List<AnimationTriggerClass> animatorTriggerList = new List<AnimationTriggerClass>();

        /// <summary>
        /// -1, the default, starts nothing; any other index starts that entry's routine.
        /// </summary>
        public void PlayAnimation(int index = -1)
        {
            if(index != -1)
            {
                StartCoroutine(PlayAnimationRoutine(index));
            }
        }

        IEnumerator PlayAnimationRoutine(int index = -1)
        {
            // Only indexes below the list count run; a larger one does nothing.
            if (animatorTriggerList.Count > index)
            {
                // waitForAnim holds the entry until the state playing on layer 0 of its animator
                // reaches normalizedTime 1, the end of its first play-through, checked once per
                // frame.
                if (animatorTriggerList[index].waitForAnim)
                {
                    while (animatorTriggerList[index].animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                    {
                        if(debug)
                            Debug.Log("Animation trigger [" + index + "] is waiting... AnimTime: " + animatorTriggerList[index].animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        yield return null;
                    }
                }

                switch (animatorTriggerList[index].classType)
                {
                    case AnimationClassType.PlayAnimation:
                        // Inactive entries are skipped after any wait; entries with classType
                        // Invalid match no case and do nothing.
                        if (animatorTriggerList[index].active == true)
                        {
                            StartCoroutine(PlayAnimation(animatorTriggerList[index]));
                        }
                        break;
                    case AnimationClassType.ChangeParameter:
                        if (animatorTriggerList[index].active == true)
                        {
                            StartCoroutine(ChangeParamater(animatorTriggerList[index]));
                        }
                        break;
                }
            }
        }

        public void PlayAllAnimations()
        {
            StartCoroutine(PlayAnimationsRoutine());
        }

        /// <summary>
        /// Entries are handled in list order; one without waitForAnim starts in the same frame as
        /// the one before, so entries A (no wait) and B (waitForAnim) start A at once and B only
        /// when B's animator finishes its current state.
        /// </summary>
        IEnumerator PlayAnimationsRoutine()
        {
            for (int i = 0; i < animatorTriggerList.Count; i++)
            {
                if (animatorTriggerList[i].waitForAnim)
                {
                    if(debug)
                        Debug.Log(animatorTriggerList[i].animatorStateName + " has to wait");
                    while (animatorTriggerList[i].animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                    {
                        if(debug)
                            Debug.Log(animatorTriggerList[i].animatorStateName + " is waiting... AnimTime: " + animatorTriggerList[i].animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        yield return null;
                    }
                    // Checked after the wait, so disabling the component or deactivating the entry
                    // meanwhile keeps it from starting; the loop still moves on to the next entry.
                    if (this.enabled == true && animatorTriggerList[i].active == true)
                    {
                        switch (animatorTriggerList[i].classType)
                        {
                            case AnimationClassType.PlayAnimation:
                                if (animatorTriggerList[i].active == true)
                                {
                                    StartCoroutine(PlayAnimation(animatorTriggerList[i]));
                                }
                                break;
                            case AnimationClassType.ChangeParameter:
                                if (animatorTriggerList[i].active == true)
                                {
                                    StartCoroutine(ChangeParamater(animatorTriggerList[i]));
                                }
                                break;
                        }
                    }
                }
                else
                {
                    if(debug)
                        Debug.Log("Start animation " + animatorTriggerList[i].animatorStateName);
                    if (this.enabled == true && animatorTriggerList[i].active == true)
                    {
                        switch (animatorTriggerList[i].classType)
                        {
                            case AnimationClassType.PlayAnimation:
                                if (animatorTriggerList[i].active == true)
                                {
                                    StartCoroutine(PlayAnimation(animatorTriggerList[i]));
                                }
                                break;
                            case AnimationClassType.ChangeParameter:
                                if (animatorTriggerList[i].active == true)
                                {
                                    StartCoroutine(ChangeParamater(animatorTriggerList[i]));
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per entry: count down animationDelay, apply the change and wait for any ramp to finish,
        /// start delayed sounds and events, wait for the frame end, wait for layer 0 to finish,
        /// then start the after-animation events.
        /// </summary>
        IEnumerator ChangeParamater(AnimationTriggerClass animBundle)
        {
            if(debug)
                Debug.Log("Change parameter " + animBundle.parameterName + " of type " + animBundle.parameterType + " with delay of " + animBundle.animationDelay);
            // Counted in frame time; a delay of 0 or less applies the change without waiting a
            // frame.
            float delayTimer = animBundle.animationDelay;

            while (delayTimer > 0.0f)
            {
                delayTimer -= Time.deltaTime;
                yield return null;
            }

            Debug.Log("Start changing parameter");
            yield return StartCoroutine(ChangeValue(animBundle));
            Debug.Log("Done changing parameter");

            for (int i = 0; i < animBundle.audio.Count; i++)
            {
                if (animBundle.audio[i] == null)
                    continue;
                // playSoundTime is read with the audio index, which relies on Init having padded
                // it to at least the audio count; null audio slots are skipped but keep their
                // index.
                StartCoroutine(PlaySound(animBundle.playSoundTime[i], animBundle.audio[i]));
            }

            for (int i = 0; i < animBundle.triggerMethods.Count; i++)
            {
                StartCoroutine(StartExecutionDelayed(animBundle.triggerMethods[i].executionDelay, animBundle.triggerMethods[i].triggerEvent));
            }

            // Polling starts at the end of the frame, after this frame's animator update, rather
            // than right after the change.
            yield return new WaitForEndOfFrame();

            // Always reads layer 0, whatever layer the entry names.
            while (animBundle.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                if(debug)
                    Debug.Log(animBundle.animatorStateName + " is waiting... AnimTime: " + animBundle.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                yield return null;
            }

            for (int i = 0; i < animBundle.triggerMethodsAfterAnim.Count; i++)
            {
                StartCoroutine(StartExecutionDelayed(animBundle.triggerMethodsAfterAnim[i].executionDelay, animBundle.triggerMethodsAfterAnim[i].triggerEvent));
            }
        }

        IEnumerator PlayAnimation(AnimationTriggerClass animBundle)
        {
            if(debug)
                Debug.Log("Play state " + animBundle.animatorStateName + " with delay of " + animBundle.animationDelay);
            float delayTimer = animBundle.animationDelay;

            while (delayTimer > 0.0f)
            {
                delayTimer -= Time.deltaTime;
                yield return null;
            }
            // Plays the named state on the entry's layer; the finish wait below reads that same
            // layer.
            animBundle.animator.Play(animBundle.animatorStateName, animBundle.layer);

            for (int i = 0; i < animBundle.audio.Count; i++)
            {
                if (animBundle.audio[i] == null)
                    continue;
                StartCoroutine(PlaySound(animBundle.playSoundTime[i], animBundle.audio[i]));
            }

            for (int i = 0; i < animBundle.triggerMethods.Count; i++)
            {
                StartCoroutine(StartExecutionDelayed(animBundle.triggerMethods[i].executionDelay, animBundle.triggerMethods[i].triggerEvent));
            }

            yield return new WaitForEndOfFrame();
            while (animBundle.animator.GetCurrentAnimatorStateInfo(animBundle.layer).normalizedTime < 1f)
            {
                if(debug)
                    Debug.Log(animBundle.animatorStateName + " is waiting... AnimTime: " + animBundle.animator.GetCurrentAnimatorStateInfo(animBundle.layer).normalizedTime);
                yield return null;
            }

            for (int i = 0; i < animBundle.triggerMethodsAfterAnim.Count; i++)
            {
                StartCoroutine(StartExecutionDelayed(animBundle.triggerMethodsAfterAnim[i].executionDelay, animBundle.triggerMethodsAfterAnim[i].triggerEvent));
            }
        }

        /// <summary>
        /// A delay of 0 or less invokes the event during the StartCoroutine call, since the loop
        /// body never yields.
        /// </summary>
        IEnumerator StartExecutionDelayed(float delay, UnityEngine.Events.UnityEvent eventGroup)
        {
            float timer = delay;
            while (timer > 0f)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            eventGroup.Invoke();
        }

        IEnumerator PlaySound(float delay, AudioTriggerSystem audioTrigger)
        {
            float delayTimer = delay;

            while (delayTimer > 0)
            {
                delayTimer -= Time.deltaTime;
                yield return null;
            }
            audioTrigger.Play();
        }

        /// <summary>
        /// Bool and Trigger values and NoChange numbers are set at once; Increase and Decrease ramp
        /// over frames and this routine waits for them. An Invalid type or change type sets
        /// nothing, and the closing yield adds one frame either way.
        /// </summary>
        IEnumerator ChangeValue(AnimationTriggerClass animBundle)
        {
            switch (animBundle.parameterType)
            {
                case ParameterType.Bool:
                    {
                        animBundle.animator.SetBool(animBundle.parameterName, animBundle.boolValue);
                    }
                    break;
                case ParameterType.Trigger:
                    {
                        animBundle.animator.SetTrigger(animBundle.parameterName);
                    }
                    break;
                case ParameterType.Float:
                    {
                        switch (animBundle.changeType)
                        {
                            case ParameterChangeType.Increase:
                                yield return StartCoroutine(IncreaseValue(animBundle.animator, animBundle.parameterName, animBundle.maxFloatValue, animBundle.speed));
                                break;
                            case ParameterChangeType.Decrease:
                                yield return StartCoroutine(DecreaseValue(animBundle.animator, animBundle.parameterName, animBundle.minFloatValue, animBundle.speed));
                                break;
                            case ParameterChangeType.NoChange:
                                animBundle.animator.SetFloat(animBundle.parameterName, animBundle.floatValue);
                                break;
                        }
                    }
                    break;
                case ParameterType.Int:
                    {
                        switch (animBundle.changeType)
                        {
                            case ParameterChangeType.Increase:
                                yield return StartCoroutine(IncreaseValue(animBundle.animator, animBundle.parameterName, animBundle.maxIntValue, animBundle.speed));
                                break;
                            case ParameterChangeType.Decrease:
                                yield return StartCoroutine(DecreaseValue(animBundle.animator, animBundle.parameterName, animBundle.minIntValue, animBundle.speed));
                                break;
                            case ParameterChangeType.NoChange:
                                animBundle.animator.SetInteger(animBundle.parameterName, animBundle.intValue);
                                break;
                        }
                    }
                    break;
            }
            yield return null;
        }

        /// <summary>
        /// Lerps from the value read at start toward max, progress growing by speed per second; the
        /// first frame rewrites the start value. The int cast truncates, e.g. 0 to 10 at progress
        /// 0.35 writes 3. Mathf.Lerp clamps progress at 1, so max is reached after 1/speed seconds;
        /// a start at or above max does nothing, and with speed 0 the value never moves and the
        /// loop keeps running.
        /// </summary>
        IEnumerator IncreaseValue(Animator animator, string parameterName, int max, float speed)
        {
            float parameterValue = animator.GetInteger(parameterName);
            float lerpProgress = 0;
            while (animator.GetInteger(parameterName) < max)
            {
                int newInt = (int)Mathf.Lerp(parameterValue, max, lerpProgress);
                lerpProgress += Time.deltaTime * speed;

                animator.SetInteger(parameterName, newInt);
                yield return null;
            }
        }

        /// <summary>
        /// Same ramp for floats: from 0 to 1 with speed 2 it reaches 1 after about 0.5 s.
        /// </summary>
        IEnumerator IncreaseValue(Animator animator, string parameterName, float max, float speed)
        {
            float parameterValue = animator.GetFloat(parameterName);
            float lerpProgress = 0;
            while (animator.GetFloat(parameterName) < max)
            {
                float newFloat = Mathf.Lerp(parameterValue, max, lerpProgress);
                lerpProgress += Time.deltaTime * speed;

                animator.SetFloat(parameterName, newFloat);
                yield return null;
            }
        }

        /// <summary>
        /// Mirror of the int increase: the cast truncates, so 9.6 is written as 9, and a start at
        /// or below min does nothing.
        /// </summary>
        IEnumerator DecreaseValue(Animator animator, string parameterName, int min, float speed)
        {
            float parameterValue = animator.GetInteger(parameterName);
            float lerpProgress = 0;
            while (animator.GetInteger(parameterName) > min)
            {
                int newInt = (int)Mathf.Lerp(parameterValue, min, lerpProgress);
                lerpProgress += Time.deltaTime * speed;

                animator.SetInteger(parameterName, newInt);
                yield return null;
            }
        }

        /// <summary>
        /// Float decrease; ends once the value is at or below min, when progress reaches 1.
        /// </summary>
        IEnumerator DecreaseValue(Animator animator, string parameterName, float min, float speed)
        {
            float parameterValue = animator.GetFloat(parameterName);
            float lerpProgress = 0;
            while (animator.GetFloat(parameterName) > min)
            {
                float newFloat = Mathf.Lerp(parameterValue, min, lerpProgress);
                lerpProgress += Time.deltaTime * speed;

                animator.SetFloat(parameterName, newFloat);
                yield return null;
            }
        }

        void Start()
        {
            // Init runs for every entry here, so requests made after Start find playSoundTime
            // padded.
            for (int i = animatorTriggerList.Count - 1; i > -1; i--)
            {
                animatorTriggerList[i].Init();
            }
        }
    }

    /// <summary>
    /// One inspector-set entry: which animator and state or parameter to drive, the delay before
    /// acting, the value or ramp to apply, and the sounds and UnityEvents to start with the action
    /// and after the animation ends. Enum fields default to Invalid, so an entry left unset matches
    /// no case and does nothing.
    /// </summary>
    [System.Serializable]
    public class AnimationTriggerClass
    {
        public int animatorTriggerID = -1;
        public bool active = true;
        public AnimationClassType classType = AnimationClassType.Invalid;

        public Animator animator;
        public int layer;
        public float animationDelay;
        public string animatorStateName = "";
        public AnimationClip clip;

        public ParameterChangeType changeType = ParameterChangeType.Invalid;
        public string parameterName = "";
        public ParameterType parameterType = ParameterType.Invalid;
        public float speed;
        public float maxFloatValue;
        public int maxIntValue;
        public float minFloatValue;
        public int minIntValue;
        public bool boolValue;
        public float floatValue;
        public int intValue;

        /// <summary>
        /// Each audio entry pairs with the playSoundTime at the same index, its delay in seconds
        /// after the change or play.
        /// </summary>
        public List<AudioTriggerSystem> audio = new List<AudioTriggerSystem>();
        public List<AudioTriggerSystem> audioAfterAnim = new List<AudioTriggerSystem>();
        public List<float> playSoundTime = new List<float>();
        public List<float> playSoundTimeAfterAnim = new List<float>();
        /// <summary>
        /// triggerMethods start together with the action, each after its own executionDelay;
        /// triggerMethodsAfterAnim start once the animation reaches normalizedTime 1.
        /// </summary>
        public List<EventTriggerMethod> triggerMethods = new List<EventTriggerMethod>();
        public List<EventTriggerMethod> triggerMethodsAfterAnim = new List<EventTriggerMethod>();
        public bool waitForAnim = false;

        /// <summary>
        /// Pads playSoundTime with 0 until it has a time for each audio entry and raises negative
        /// times to 0; e.g. three audio triggers with times [1.5, -2] become [1.5, 0, 0]. Times
        /// beyond the audio count are left alone.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < audio.Count; i++)
            {
                if (playSoundTime.Count <= i)
                {
                    playSoundTime.Add(0);
                }
                if (playSoundTime[i] < 0)
                {
                    playSoundTime[i] = 0;
                }
            }
        }
    }
}
