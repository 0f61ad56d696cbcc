/*
 * Hides one named child of the animator's EffectContainer when the state exits. The child is
 * looked up on entry and kept until exit.
 */
using UnityEngine;

public class DeactivateItem : StateMachineBehaviour
{
    public string ItemName;
    private GameObject m_ObjToDeactivate;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_ObjToDeactivate = animator.transform.Find("EffectContainer").Find(ItemName).gameObject;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_ObjToDeactivate.SetActive(false);
    }
}
