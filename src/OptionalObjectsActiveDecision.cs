/*
 * With CheckOne set, reports whether the OptionalGameObjects entry at ToCheck is itself active.
 * Otherwise it reports whether every optional object is active. CheckActiveObjects stops at the
 * first inactive one, and an empty array counts as all active.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/OptionalObjectsActive")]
public class OptionalObjectsActiveDecision : Decision
{
    public bool CheckOne;

    public int ToCheck;


    public override bool Decide(StateController m_Controller)
    {
        return OptionalObjectsActive(m_Controller);
    }

    private bool OptionalObjectsActive(StateController m_Controller)
    {
        if (CheckOne)
        {
            // activeSelf reads only the object's own flag, so an object hidden by an inactive
            // parent still counts as active.
            if (m_Controller.OptionalGameObjects[ToCheck].activeSelf)
            {
                return true;
            }
        }
        else
        {
            if (CheckActiveObjects(m_Controller.OptionalGameObjects))
            {
                return true;
            }

        }


        return false;
    }


    private bool CheckActiveObjects(GameObject[] m_ObjectsToCheck)
    {
        for (int i = 0; i < m_ObjectsToCheck.Length; i++)
        {
            if (!m_ObjectsToCheck[i].activeSelf)
            {
                return false;
            }
        }

        return true;
    }
}
