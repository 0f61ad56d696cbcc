/*
 * Adds ItemToGive to the game manager's collectibles every time this object is enabled.
 */
using UnityEngine;

public class GiveItemOnEnable : MonoBehaviour
{

    public Item ItemToGive;

    private void OnEnable()
    {
        GameManagerScript.Instant.AddCollectible(ItemToGive, true);
    }
}
