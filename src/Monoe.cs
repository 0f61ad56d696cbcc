/*
 * Runs an NPC that blocks the player until the condition chosen in CurrentCondition is met. In
 * Umbrella mode it leaves after the player stays close while Umbrella or Snow is active. In Photo
 * mode, touching it starts a photo-fragment combine minigame, and Update checks the result.
 * Failure makes it scream and push the player. Success unlocks a school event, and Start hides the
 * instance once that event is unlocked.
 */
#region NameSpaces

using UnityEngine;
using UnityEngine.Events;

#endregion

public class Monoe : MonoBehaviour
{
	#region Enums

	public enum Conditions
	{
		None,
		Umbrella,
		Photo
	}

	#endregion

	#region Fields


	public float timerToWaitBeforeEscape = 1;

	#endregion

	#region Properties

	public Conditions CurrentCondition;
	public Item[] RequiredItems;
	public InventoryItemList PlayerCollectibles;
	public Transform PlayerPos;
	public GameObject Icon;
	public GameObject Umbrella;
	public GameObject Snow;

	public UnityEvent OnScream;
	public UnityEvent OnPhotoShow;

	Animator anim;

	bool condition;

	float timeSinceNoRain;

	LayerMask PlayerLayer;

	GameObject monoeModel;

	FadeObjectInOut fade;

	bool UmbrellaAnimationStart;

	BoxCollider m_MyBoxCollider;
	bool hasCombineMinigameStarted = false;
	#endregion

	#region Methods

	void Start()
	{
		// Deactivating the object here does not stop this call, so the lookups below still run.
		switch (CurrentCondition)
		{
			case Conditions.None:
				Debug.Log("Monoe codition not setted!");
				break;
			case Conditions.Umbrella:
				if (GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN))
					gameObject.SetActive(false);
				break;
			case Conditions.Photo:
				if (GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_PICTURE))
					gameObject.SetActive(false);
				break;
			default:
				break;
		}

		fade = GetComponent<FadeObjectInOut>();
		// The model must be child 0, because Update switches this object off once that child is
		// inactive.
		anim = transform.GetChild(0).GetComponent<Animator>();
		monoeModel = transform.GetChild(0).gameObject;
		m_MyBoxCollider = GetComponent<BoxCollider>();
	}

	private void OnEnable()
	{
		if (CurrentCondition == Conditions.Photo)
		{
			hasCombineMinigameStarted = false;
		}
	}

	private void Update()
	{
		switch (CurrentCondition)
		{
			case Conditions.Umbrella:
				// Any frame without the condition resets timeSinceNoRain. The player must
				// therefore stay within 15 units, with Umbrella or Snow active, for
				// timerToWaitBeforeEscape seconds without a break.
				if ((Umbrella.activeSelf || Snow.activeSelf) && Vector3.Distance(PlayerPos.position, transform.position) < 15f)
				{
					if (m_MyBoxCollider.enabled)
					{
						m_MyBoxCollider.enabled = false;

						GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN, true);
					}
					if (Time.time - timeSinceNoRain >= timerToWaitBeforeEscape)
					{
						PlayerBehaviour.PlayerBehaviourInstance.KeepUmbrellaOpen = true;
						UmbrellaAnimationStart = true;
						anim.SetTrigger("Entry");
						// Switching to None ends this branch, and StopKeepUmbrellaOpen releases
						// the player's umbrella 7 s later.
						this.Invoke("StopKeepUmbrellaOpen", 7f);
						CurrentCondition = Conditions.None;
					}
				}
				else
				{
					m_MyBoxCollider.enabled = true;
					timeSinceNoRain = Time.time;
				}
				break;
			case Conditions.Photo:
				// OnTriggerEnter sets the flag and this branch clears it first, so each minigame
				// result is checked once.
				if (hasCombineMinigameStarted && GameManagerScript.Instant.HasCombineMiniGameFinished())
				{
					hasCombineMinigameStarted = false;
					condition = true;
					// If any required item is missing from the obtained list, condition becomes
					// false and the scream follows.
					for (int i = 0; i < RequiredItems.Length; i++)
					{
						if (PlayerCollectibles.ObtainedItemList.Find(x => x == RequiredItems[i]) == null)
						{
							condition = false;
							break;
						}
					}
					if (condition)
					{
						// If the player is farther than 6.5 units, nothing more happens until a
						// new contact starts another minigame.
						if (Vector3.Distance(transform.position, PlayerPos.position) <= 6.5f)
						{
							InputManager.DeactiveInputs = true;
							if (m_MyBoxCollider.enabled)
							{
								PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("Photo");
								m_MyBoxCollider.enabled = false;
								OnPhotoShow.Invoke();
								// Disappera plays the exit animation and fades the NPC out after 2
								// s.
								this.Invoke("Disappera", 2f);
								transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
								GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_PICTURE, true);

							}
							CurrentCondition = Conditions.None;
						}
						else
						{
							timeSinceNoRain = Time.time;
						}
					}
					else
					{
						ActivateMonoeScreamPhoto();
					}
				}
				else
				{
					timeSinceNoRain = Time.time;
				}
				break;
			default:
				break;
		}

		if (!monoeModel.activeSelf)
			gameObject.SetActive(false);
	}

	void ActivateMonoeScreamPhoto()
	{
		// condition starts false and only the Photo check sets it, so a touch before any check
		// pushes the player.
		if (!condition)
		{
			anim.SetTrigger("Scream");
			OnScream.Invoke();
			if (Icon != null)
			{
				Icon.SetActive(true);
				this.Invoke("DeactiveIcon", 2);
			}
			PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("GetPushed");
		}
	}

	bool HasAtLeastOnePhotoFragment()
	{
		return GameManagerScript.Instant.HasObtainedCollectible("Photo Fragment 1") ||
			GameManagerScript.Instant.HasObtainedCollectible("Photo Fragment 2") ||
			GameManagerScript.Instant.HasObtainedCollectible("Photo Fragment 3") ||
			GameManagerScript.Instant.HasObtainedCollectible("Photo Fragment 4"); 
	}

	void OnTriggerEnter(Collider other)
	{
		// Every condition except Umbrella, None included, takes the minigame path, and owning any
		// one of the four fragments is enough to start it.
		if (other.tag == "Player" && CurrentCondition != Conditions.Umbrella)
		{
			if (PlayerBehaviour.PlayerBehaviourInstance.Anim == null)
			{
				PlayerBehaviour.PlayerBehaviourInstance.Anim = other.transform.GetChild(0).GetComponent<Animator>();
			}
			InputManager.DeactiveInputs = true;

			if (HasAtLeastOnePhotoFragment())
			{
				hasCombineMinigameStarted = true;
				GameManagerScript.Instant.StartCombineMinigame("PhotoFragments");
			}
			else
			{
				ActivateMonoeScreamPhoto();
			}
		}
		if (other.tag == "Player" && CurrentCondition == Conditions.Umbrella)
		{
			// Once the exit animation has started, contact no longer pushes the player.
			if (!UmbrellaAnimationStart)
			{
				InputManager.DeactiveInputs = true;
				if (PlayerBehaviour.PlayerBehaviourInstance.Anim == null)
				{
					PlayerBehaviour.PlayerBehaviourInstance.Anim = other.transform.GetChild(0).GetComponent<Animator>();
				}
				anim.SetTrigger("Scream");
				OnScream.Invoke();
				PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.eulerAngles =
					new Vector3(0.0f, 90, 0);
				PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("GetPushed");
			}
		}
	}

	public void Disappera()
	{
		anim.SetTrigger("Entry");
		fade.FadeOut();
	}

	public void StopKeepUmbrellaOpen()
	{
		PlayerBehaviour.PlayerBehaviourInstance.KeepUmbrellaOpen = false;
	}

	public void DeactiveIcon()
	{
		Icon.SetActive(false);
	}

	public void DeactiveMonoe()
	{
		gameObject.SetActive(false);
	}

	#endregion
}
