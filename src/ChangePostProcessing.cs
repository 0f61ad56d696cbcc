/*
 * Switches the camera's post-processing profile among MyProfiles while remembering the previous
 * one. Start requires slot 0 to match the active profile and, if not, logs an error and writes the
 * active profile into that slot. NextPostProcessing advances an index that only it moves,
 * SetPostProcessing jumps by index, and RevertToLastPostProcessing swaps current and last, so two
 * calls toggle back.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

[RequireComponent(typeof(PostProcessingBehaviour))]
public class ChangePostProcessing : MonoBehaviour
{
    public PostProcessingProfile[] MyProfiles;

    PostProcessingBehaviour m_PostBehaviour;
    PostProcessingProfile m_StartingPostProcessing;
    PostProcessingProfile m_CurrentPostProcessing;
    PostProcessingProfile m_LastPost;

    int m_CurrentProcessingPointer;

    void Start()
    {
        m_PostBehaviour = GetComponent<PostProcessingBehaviour>();
        if (m_PostBehaviour.profile != MyProfiles[m_CurrentProcessingPointer])
        {
            Debug.LogError("The current post processing profile is not the first in the array!", this);
            MyProfiles[m_CurrentProcessingPointer] = m_PostBehaviour.profile;
        }
        m_CurrentPostProcessing = m_PostBehaviour.profile;
    }

    public void NextPostProcessing()
    {
        m_CurrentProcessingPointer++;
        m_LastPost = m_CurrentPostProcessing;

        m_PostBehaviour.profile = MyProfiles[m_CurrentProcessingPointer];
        m_CurrentPostProcessing = m_PostBehaviour.profile;
    }
    public void SetPostProcessing(int pointer)
    {

        m_LastPost = m_CurrentPostProcessing;
        m_PostBehaviour.profile = MyProfiles[pointer];
        m_CurrentPostProcessing = m_PostBehaviour.profile;
    }

    public void RevertToLastPostProcessing()
    {
        m_PostBehaviour.profile = m_LastPost;
        m_LastPost = m_CurrentPostProcessing;
        m_CurrentPostProcessing = m_PostBehaviour.profile;
    }


}
