/*
 * Asset holding the items that can be found and the items already obtained.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class InventoryItemList : ScriptableObject
{
	public List<Item> AvailableItemList;

	public List<Item> ObtainedItemList;
}
