/*
 * Fades the depth-of-field focus distance on a post-processing behaviour between 0 and
 * targetDepthDistance. Awake gives the behaviour its own copy of the profile, so the fades never
 * touch the shared asset. MakeReadable and MakeUnreadable stop any running fade, put the copy back
 * if ResetProfile had swapped the original in, and then start one coroutine that changes the focus
 * distance over about 1/speed seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

public class ManipulatePostProcess : MonoBehaviour
{
    public PostProcessingBehaviour targetBehaviour;

    private PostProcessingProfile postProfile;
    private PostProcessingProfile copy;

    public float targetDepthDistance = 10f;
    public float speed = 1f;


    void Awake()
    {
        if (targetBehaviour == null)
        {
            // With no target there is no profile to copy, so the component switches itself off and
            // skips setup.
            this.enabled = false;
            return;
        }

        postProfile = targetBehaviour.profile;

        // All later edits go to this clone, while postProfile keeps the untouched original for
        // ResetProfile.
        copy = Instantiate(postProfile);

        targetBehaviour.profile = copy;

        // Set default
        DepthOfFieldModel.Settings depthSettings = targetBehaviour.profile.depthOfField.settings;
        depthSettings.focusDistance = 0f;
        // Settings is a struct, so the edited copy has to be assigned back before the change takes
        // effect.
        targetBehaviour.profile.depthOfField.settings = depthSettings;
    }

    private void SwitchToCopy ()
    {
        targetBehaviour.profile = copy;
    }

    public void MakeReadable ()
    {
        this.StopAllCoroutines();
        
        if (targetBehaviour.profile != copy)
        {
            SwitchToCopy();
        }

        StartCoroutine(Readable());
    }

    public void MakeUnreadable ()
    {
        this.StopAllCoroutines();

        if (targetBehaviour.profile != copy)
        {
            SwitchToCopy();
        }

        StartCoroutine(Unreadable());
    }

    public void ResetProfile ()
    {
        this.StopAllCoroutines();

        targetBehaviour.profile = postProfile;
    }

    private IEnumerator Readable ()
    {
        float progress = 0f;

        DepthOfFieldModel.Settings depthSettings = targetBehaviour.profile.depthOfField.settings;

        while (progress < 1f)
        {
            // progress grows by deltaTime*speed each frame. With speed 1 and a target of 10, the
            // focus is about 5 after half a second. With speed 0 the loop never ends.
            depthSettings.focusDistance = Mathf.Lerp(0f, targetDepthDistance, progress);
            targetBehaviour.profile.depthOfField.settings = depthSettings;
            progress += Time.deltaTime * speed;
            yield return null;
        }

        // The last frame usually stops short of progress 1, so the exact end value is written
        // after the loop.
        depthSettings.focusDistance = targetDepthDistance;
        targetBehaviour.profile.depthOfField.settings = depthSettings;
    }

    private IEnumerator Unreadable()
    {
        float progress = 0f;

        DepthOfFieldModel.Settings depthSettings = targetBehaviour.profile.depthOfField.settings;

        while (progress < 1f)
        {
            // This fade starts from targetDepthDistance rather than from the current focus, so
            // interrupting a Readable fade makes the value jump.
            depthSettings.focusDistance = Mathf.Lerp(targetDepthDistance, 0f, progress);
            targetBehaviour.profile.depthOfField.settings = depthSettings;
            progress += Time.deltaTime * speed;
            yield return null;
        }

        depthSettings.focusDistance = 0f;
        targetBehaviour.profile.depthOfField.settings = depthSettings;
    }
}
