/*
 * Snaps the controller beside its target and kills it. The new x is the target's x plus an offset
 * chosen by which side the target stands on, z is copied from the target, and y stays the
 * controller's own. It then shows the first optional object unless that object is named Lantern,
 * blocks input through InputManager, and marks the target's Health dead before calling
 * LostHealth(100, 2f).
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/MannequinKillAction")]
public class MannequinKillAction : AIAction
{

    private Vector3 m_TargetPosition;

    private bool m_OnActionEnter = true;
    public float leftOffSet;
    public float RightOffSet;


    public override void Act(StateController m_Controller)
    {
        KillAction(m_Controller);

    }

    public void KillAction(StateController m_Controller)
    {
        m_TargetPosition = m_Controller.transform.position;
        m_TargetPosition.x = m_Controller.Target.position.x + (m_Controller.Target.position.x < m_Controller.transform.position.x ? RightOffSet : leftOffSet);
        m_TargetPosition.z = m_Controller.Target.position.z;
        m_Controller.transform.position = m_TargetPosition;
        if (m_Controller.OptionalGameObjects[0].name != "Lantern")
        {
            m_Controller.OptionalGameObjects[0].SetActive(true);
        }

        InputManager.DeactiveInputs = true;
        m_Controller.Target.GetComponent<Health>().Dead = true;
        m_Controller.Target.GetComponent<Health>().LostHealth(100, 2f);

    }


}
