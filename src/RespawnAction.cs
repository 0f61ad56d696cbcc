/*
 * Puts controllers back at their StartingPosition. When this controller's name contains Mannequin,
 * every active object tagged Mannequin is moved back. Otherwise only this controller is.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/RespawnAction")]
public class RespawnAction : AIAction
{
    public float MinDistanceFromArrival = 1.5f;

    public override void Act(StateController m_Controller)
    {
        Respawn(m_Controller);
    }

    public void Respawn(StateController m_Controller)
    {
        // If this is a mannequin, find all objects tagged Mannequin in the scene and put each back
        // at its starting position. Otherwise only this object is put back.

        if (m_Controller.name.Contains("Mannequin"))
        {
            GameObject[] allMannequins = GameObject.FindGameObjectsWithTag("Mannequin");

            if(allMannequins == null)
            {
                Debug.LogError("No game objects with tag Mannequin found.");
                return;
            }

            for (int i = 0; i < allMannequins.Length; i++)
            {
                // Entries that are null or that lack a StateController are logged and skipped, so
                // one bad object does not stop the rest.
                if(allMannequins[i] == null)
                {
                    Debug.LogError("Mannequin with index " + i + " in AllMannequins was null.");
                    continue;
                }

                if (allMannequins[i].GetComponent<StateController>() == null)
                {
                    Debug.LogError("Mannequin with index " + i + " doesn't have a StateController component");
                    continue;
                }

                // Each mannequin returns to its own StartingPosition, not to the calling
                // controller's.
                allMannequins[i].transform.position = allMannequins[i].GetComponent<StateController>().StartingPosition; 
            }
        }
        else
        {
            m_Controller.transform.position = m_Controller.StartingPosition;
        }
    }
}
