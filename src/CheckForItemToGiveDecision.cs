/*
 * Decides whether a controller still has something to hand over. Any persistent listener on its
 * give event counts. Otherwise an item counts only if it is set and not already in the related
 * inventory's obtained list.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/CheckForItemToGive")]
public class CheckForItemToGiveDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return CheckForItem(m_Controller);
    }

    private bool CheckForItem(StateController m_Controller)
    {
        if (m_Controller.EventToGive.GetPersistentEventCount() != 0)
        {
            return true;
        }


        if (m_Controller.ItemToGive == null)
        {
            return false;
        }

        if (m_Controller.RelativeInventory.ObtainedItemList.Exists(x => x == m_Controller.ItemToGive))
        {
            return false;
        }
      

        return true;

    }




}
