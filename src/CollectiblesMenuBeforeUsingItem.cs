/*
 * Hands a required item and two callbacks to the game manager's collectible selection whenever
 * this component is enabled, and the manager later calls back ActionsForCorrect or
 * ActionsForWrong. Each callback fires its UnityEvent and enables, disables and destroys the
 * listed scripts. It then deactivates the GameObject, disables this component or destroys it, as
 * the matching flags say.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CollectiblesMenuBeforeUsingItem : MonoBehaviour
{
	public UnityEvent EventOnCorrect;
	public UnityEvent EventOnWrong;

	public MonoBehaviour[] ScriptsToActivateOnCorrect;

	public MonoBehaviour[] ScriptsToDeactivateOnCorrect;

	public MonoBehaviour[] ScriptsToActivateOnWrong;

	public MonoBehaviour[] ScriptsToDeactivateOnWrong;

	
	public MonoBehaviour[] ScriptsToDestroyOnCorrect;

	public MonoBehaviour[] ScriptsToDestroyOnWrong;

	public Item RequiredItem;

	public bool ForceActiveTriggersOnCorrect;

	public bool ForceActiveTriggersOnWrong;

	public bool DeactivateGameObjectOnCorrect;

	public bool DeactivateGameObjectOnWrong;

	public bool DeactivateComponentOnCorrect = true;

	public bool DeactivateComponentOnWrong;

	public bool DestroyComponentOnCorrect;

	public bool DestroyComponentOnWrong;

	public bool AlwaysEnableInputsWhenFinished;

	public float DelayForReenablingInputs = 1f;

	// Start is called before the first frame update
	void Start()
	{
		
	}
	/// <summary>
	/// Runs on every enable, so re-enabling this component after DeactivateComponentOnCorrect (true
	/// by default) or DeactivateComponentOnWrong starts a new selection. ActionsForWrong is passed
	/// in two argument positions, with null between them.
	/// </summary>
	private void OnEnable()
	{
		
		GameManagerScript.Instant.StartCollectibleSelection(RequiredItem, this.ActionsForCorrect, this.ActionsForWrong, null, this.ActionsForWrong, this.DelayForReenablingInputs, AlwaysEnableInputsWhenFinished);
	}

	private void ActionsForCorrect()
	{
		try
		{
			// Marks the required item as used before anything else, so the item is recorded even
			// if a later step throws.
			GameManagerScript.Instant.SetCollectibleUsed(RequiredItem.ItemName, true, -1);
			this.EventOnCorrect.Invoke();
			foreach (MonoBehaviour monoBehaviour in this.ScriptsToActivateOnCorrect)
			{
				// The exact-type test matches ActiveTrigger only, not its subclasses, and
				// SortTrigger runs before the component is enabled.
				if (this.ForceActiveTriggersOnCorrect && monoBehaviour.GetType() == typeof(ActiveTrigger))
				{
					((ActiveTrigger)monoBehaviour).SortTrigger();
				}
				monoBehaviour.enabled = true;
			}
			foreach (MonoBehaviour monoBehaviour2 in this.ScriptsToDeactivateOnCorrect)
			{
				monoBehaviour2.enabled = false;
			}
			foreach (MonoBehaviour obj in this.ScriptsToDestroyOnCorrect)
			{
				Destroy(obj);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Error on ActionsForCorrect: " + ex);
		}
		// These flag steps sit outside the try. When a list entry throws, the rest of the list
		// work is skipped and logged, but these steps still run.
		if (this.DeactivateGameObjectOnCorrect)
		{
			base.gameObject.SetActive(false);
		}
		if (this.DeactivateComponentOnCorrect)
		{
			base.enabled = false;
		}
		if (this.DestroyComponentOnCorrect)
		{
			Destroy(this);
		}
	}

	private void ActionsForWrong()
	{
		try
		{
			this.EventOnWrong.Invoke();
			foreach (MonoBehaviour monoBehaviour in this.ScriptsToActivateOnWrong)
			{
				if (this.ForceActiveTriggersOnWrong && monoBehaviour.GetType() == typeof(ActiveTrigger))
				{
					((ActiveTrigger)monoBehaviour).SortTrigger();
				}
				monoBehaviour.enabled = true;
			}
			foreach (MonoBehaviour monoBehaviour2 in this.ScriptsToDeactivateOnWrong)
			{
				monoBehaviour2.enabled = false;
			}
			foreach (MonoBehaviour obj in this.ScriptsToDestroyOnWrong)
			{
				Destroy(obj);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Error on ActionsForWrong: " + ex);
		}
		if (this.DeactivateGameObjectOnWrong)
		{
			base.gameObject.SetActive(false);
		}
		if (this.DeactivateComponentOnWrong)
		{
			base.enabled = false;
		}
		if (this.DestroyComponentOnWrong)
		{
			Destroy(this);
		}
	}
}
