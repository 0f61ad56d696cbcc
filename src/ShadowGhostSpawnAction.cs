/*
 * Eases the controller vertically toward a target height with SmoothDamp. It raises
 * OptionalChangeStateCondition once within 0.1 units, so OptionalChangeStateDecision can move on.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/ShadowGhost/ShadowGhostSpawn")]
public class ShadowGhostSpawnAction : AIAction
{
    public float FinalYPos;
    public float Smoothness;

    /// <summary>
    /// SmoothDamp's running velocity, kept on the asset between calls.
    /// </summary>
    private Vector3 m_Velo;
    private Vector3 m_Target;

    public override void Act(StateController m_Controller)
    {
        Spawn(m_Controller);
    }



    public void Spawn(StateController m_Controller)
    {
        m_Target = m_Controller.transform.position;
        m_Target.y = FinalYPos;

        // When spawn points exist and there are more optional objects than spawn points, the
        // height comes from the object after NextSpawnPoint instead of FinalYPos; for example,
        // NextSpawnPoint 1 reads OptionalGameObjects[2].
        if (m_Controller.OptionalGameObjects.Length != 0 && m_Controller.OptionalGameObjects.Length > m_Controller.SpawnPoints.Count&& m_Controller.SpawnPoints.Count !=0)
        {
            m_Target.y = m_Controller.OptionalGameObjects[m_Controller.NextSpawnPoint+1].transform.position.y;
        }
       

        m_Controller.transform.position = Vector3.SmoothDamp(m_Controller.transform.position, m_Target, ref m_Velo, Smoothness);

        if (Mathf.Abs(m_Controller.transform.position.y - m_Target.y) <= 0.1f)
        {
            m_Controller.OptionalChangeStateCondition = true;
        }
        
    }
}
