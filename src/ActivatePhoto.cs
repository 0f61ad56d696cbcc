/*
 * While this animator state runs, the child named Photo under the player's Container is shown, and
 * it is hidden again on exit.
 */
using UnityEngine;

public class ActivatePhoto : StateMachineBehaviour
{
    GameObject m_Photo;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_Photo = PlayerBehaviour.PlayerBehaviourInstance.Container.Find("Photo").gameObject;
        m_Photo.SetActive(true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_Photo.SetActive(false);
    }
}
