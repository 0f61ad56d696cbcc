/*
 * At scene start, invokes Event after Delay real seconds if MyItem is in the obtained list and,
 * unless CheckOnlyIfExist is set, has been used. If CheckUnlockedEvent is on and the given event
 * is already unlocked, nothing happens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class OnStartUsedItemEvent : MonoBehaviour
{
	public bool CheckOnlyIfExist;

	public Item MyItem;

	public InventoryItemList RelatedList;

	public UnityEvent Event;

	public float Delay;

	public bool CheckUnlockedEvent;
	public DreamUnlockableEntry UnlockedEventToCheck;

	private IEnumerator Start()
	{
		if (CheckUnlockedEvent && GameManagerScript.Instant.HasUnlockedEvent(UnlockedEventToCheck.GetEvent()))
			yield break;

		if (!MyItem.hasBeenUsed && !CheckOnlyIfExist)
			yield break;

		if (!RelatedList.ObtainedItemList.Exists(x => x == MyItem))
			yield break;

		yield return new WaitForSecondsRealtime(Delay);
		Event.Invoke();
	}
}
