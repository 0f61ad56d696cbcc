/*
 * Switches off the AI on each active object tagged AiTag by clearing AiActive on its
 * StateController.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/StopAi")]
public class StopAiAction : AIAction
{
    public string AiTag;

	public override void Act(StateController m_Controller)
	{
		StopAi(m_Controller);
	}

	public void StopAi(StateController m_Controller)
	{
        GameObject[] TempControlers;
        TempControlers = GameObject.FindGameObjectsWithTag(AiTag);
        for (int i = 0; i < TempControlers.Length; i++)
        {
            // Inactive objects are skipped and keep their current AiActive value.
            if (TempControlers[i].activeSelf)
            {
                TempControlers[i].GetComponent<StateController>().AiActive = false;
            }
        }
    }

}
