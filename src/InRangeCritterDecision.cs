/*
 * A look-range check for critters that can be switched off. While the save-zone flag is set it
 * answers false. Otherwise it checks either the single Target from the Eyes or, with
 * UseMultipleTargets, the main and secondary targets from the controller's position. EnterSaveZone
 * and ExitSaveZone toggle the flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Critter/InRange")]
public class InRangeCritterDecision : Decision
{
    /// <summary>
    /// Stored on the asset rather than per controller, so entering a save zone affects every
    /// controller sharing this decision.
    /// </summary>
    private bool SaveArea;
    public override bool Decide(StateController m_Controller)
    {
        return InRange(m_Controller);
    }

    private bool InRange(StateController m_Controller)
    {
        if (SaveArea)
        {
            return false;
        }
        if (m_Controller.UseMultipleTargets)
        {
            return CheckAllTargets(m_Controller);

        }
        else if ((Vector3.Distance(m_Controller.Eyes.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange))
        {
            return true;
        }


        return false;

    }

    public void EnterSaveZone()
    {
        SaveArea = true;
    }

    public void ExitSaveZone()
    {
        SaveArea = false;
    }


    public bool CheckAllTargets(StateController m_Controller)
    {


        // Measures from transform.position rather than Eyes, and returns on the first target
        // within LookRange.
        if (Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange)
        {
            return true;
        }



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
