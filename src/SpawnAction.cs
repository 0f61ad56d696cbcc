/*
 * Moves the controller to the next spawn point in order. With Loop off, wrapping back to index 0
 * deactivates the object instead of moving it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Spawn")]
public class SpawnAction : AIAction
{
    public bool Loop = true;

	public override void Act(StateController m_Controller)
	{
		Spawn(m_Controller);
	}

	public void Spawn(StateController m_Controller)
	{
		if(m_Controller.SpawnPoints.Count == 0)
		{
			Debug.LogError( m_Controller.gameObject.name + " have no spawn points!", m_Controller);
			return;
		}

		// The index advances before it is used. Starting from 0, three points are visited in the
		// order 1, 2, then 0.
		m_Controller.NextSpawnPoint = (m_Controller.NextSpawnPoint + 1) % m_Controller.SpawnPoints.Count;

        if (Loop)
        {
            m_Controller.transform.position = m_Controller.SpawnPoints[m_Controller.NextSpawnPoint].transform.position;
            return;
        }
        else
        {
            // Without looping, reaching 0 means every later point has been visited once.
            if(m_Controller.NextSpawnPoint == 0)
            {
                m_Controller.gameObject.SetActive(false);
                return;

            }
            m_Controller.transform.position = m_Controller.SpawnPoints[m_Controller.NextSpawnPoint].transform.position;
        }

    }
}
