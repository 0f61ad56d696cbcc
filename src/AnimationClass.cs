/*
 * Describes one step of an animation sequence as serializable data: an Animator state to play
 * after a delay, sounds with start times, and methods to invoke on scripts at the start and after
 * the animation ends. Init pads each delay list to the length of its matching target list and
 * clamps negative delays to zero, so callers can index the delay lists at the same position as the
 * targets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationClass
{
    public string animatorStateName;
    public float animationDelay;
    public List<AudioTrigger> audio = new List<AudioTrigger>();
    public List<float> playSoundTime = new List<float>();
    public List<MonoBehaviour> targetScript = new List<MonoBehaviour>();
    public List<string> methodName = new List<string>();
    public List<float> scriptDelay = new List<float>();
    public List<MonoBehaviour> targetScriptAfterAnim = new List<MonoBehaviour>();
    public List<string> methodNameAfterAnim = new List<string>();
    public List<float> scriptDelayAfterAnim = new List<float>();
    public AnimationClip clip;
    public bool waitForAnim;

    /// <summary>
    /// Example: with three audio entries and playSoundTime holding [-1], the result is [0, 0, 0]. A
    /// delay list longer than its target list keeps its extra entries.
    /// </summary>
    public void Init()
    {
        for (int id = 0; id < audio.Count; id++)
        {
            if (playSoundTime.Count <= id)
            {
                playSoundTime.Add(0f);
            }

            if (playSoundTime[id] < 0)
            {
                playSoundTime[id] = 0;
            }
        }

        for (int id = 0; id < targetScript.Count; id++)
        {
            if (scriptDelay.Count <= id)
            {
                scriptDelay.Add(0f);
            }

            if (scriptDelay[id] < 0)
            {
                scriptDelay[id] = 0;
            }
        }

        for (int id = 0; id < targetScriptAfterAnim.Count; id++)
        {
            if (scriptDelayAfterAnim.Count <= id)
            {
                scriptDelayAfterAnim.Add(0f);
            }

            if (scriptDelayAfterAnim[id] < 0)
            {
                scriptDelayAfterAnim[id] = 0;
            }
        }
    }
}
