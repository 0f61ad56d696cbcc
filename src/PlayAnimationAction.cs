/*
 * Each Act call asks the controller's Animator to play the state whose name is AnimationName.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/PlayAnimation")]
public class PlayAnimationAction : AIAction
{
    public string AnimationName;

    public override void Act(StateController m_Controller)
    {
        PlayAnimation(m_Controller);
    }

    public void PlayAnimation(StateController m_Controller)
    {
        m_Controller.MyAnimator.Play(AnimationName);
    }
}
