/*
 * Answers whether a target lies within the enemy's LookRange. With UseMultipleTargets, the main
 * Target and then each secondary target are measured from the controller's position until one is
 * close enough. Otherwise only Target is measured, from the Eyes.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/InRange")]
public class InRangeDecision : Decision
{


    public override bool Decide(StateController m_Controller)
    {
        return InRange(m_Controller);
    }

    private bool InRange(StateController m_Controller)
    {

        if (m_Controller.UseMultipleTargets)
        {            
            return   CheckAllTargets(m_Controller);
            
        }
        else if ((Vector3.Distance(m_Controller.Eyes.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange))
        {
            return true;
        }


        return false;      

    }


    
    public bool CheckAllTargets(StateController m_Controller)
    {


        if (Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange)
        {
            return true;
        }



        // An empty SecondaryTargets array leaves the main Target as the only check. For LookRange
        // 10, a main target at 12 units and a secondary one at 9 give true on the secondary.
        for (int i = 0; i < m_Controller.SecondaryTargets.Length; i++)
        {
            if (Vector3.Distance(m_Controller.transform.position, m_Controller.SecondaryTargets[i].position) <= m_Controller.MyEnemyStats.LookRange)
            {
                return true;
            }

        }

        return false;
    }


}
