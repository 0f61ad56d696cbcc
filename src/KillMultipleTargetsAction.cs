/*
 * Kills one target chosen by TargetPointer: it sets that target's Dead flag and applies 100 damage
 * after Delay.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/KillMultipleTargets")]
public class KillMultipleTargetsAction : AIAction
{
    [Range(0,10)]
    public float Delay;
    [Range(0,10)]
    public int TargetPointer;

	public override void Act(StateController m_Controller)
	{
		Kill(m_Controller);
	}

	public void Kill(StateController m_Controller)
	{
        // Pointer 0 means the primary Target, and any n selects SecondaryTargets[n - 1]. So 2
        // means index 1, and the pointer must not exceed the array length.
        if (TargetPointer == 0)
        {
            m_Controller.Target.GetComponent<Health>().Dead = true;
            m_Controller.Target.GetComponent<Health>().LostHealth(100, Delay);
        }
        else
        {
            m_Controller.SecondaryTargets[TargetPointer - 1].GetComponent<Health>().Dead = true;
            m_Controller.SecondaryTargets[TargetPointer - 1].GetComponent<Health>().LostHealth(100, Delay);
        }
	}
}
