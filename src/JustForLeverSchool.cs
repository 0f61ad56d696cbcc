/*
 * Rebuilds a school lever puzzle's state at scene start from saved progress. Having the item
 * obtained enables the starting trigger. Having used it disables that trigger, calls SortTrigger
 * on the put trigger and enables the pull trigger. A recorded lever-pulled event then also calls
 * SortTrigger on the pull trigger, disables it and invokes Event. Each stage returns early when
 * its condition fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class JustForLeverSchool: MonoBehaviour
{
	public Item MyItem;

	public InventoryItemList RelatedList;

	public UnityEvent Event;

	public ActiveTrigger StartingTrigger;
	public ActiveTrigger PutTheLever;
	public ActiveTrigger PullTheLever;
	public ActiveTrigger PlayTheAnimation;

	private IEnumerator Start()
	{
		if (!RelatedList.ObtainedItemList.Exists(x => x == MyItem))
			yield break;

		StartingTrigger.enabled = true;
		if (!MyItem.hasBeenUsed)
			yield break;

		StartingTrigger.enabled = false;
		PutTheLever.SortTrigger();
		PullTheLever.enabled = true;

		if (!GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_CLASSROOMS_TOILET_LEVER_PULLED))
			yield break;

		PullTheLever.SortTrigger();
		PullTheLever.enabled = false;
		Event.Invoke();
	}
}
