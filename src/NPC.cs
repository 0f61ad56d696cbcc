/*
 * Drives a patrolling NPC through a per-frame state machine. Update dispatches on CurrentState to
 * one handler per state. Each handler runs its entry actions once, when CurrentState differs from
 * PreviousState, and then polls a timer or condition to choose the next state. The player entering
 * the trigger interrupts patrol with Stopping, and OnTriggerStay runs a staged interaction that
 * waits for the NPC to face the player, opens the game manager's item selection, and ends in
 * Giving or Refusing. Knife hits relayed by NPCBody lead to GetHit or Dead, and RespownTrigger
 * sends a dead NPC to its next spawn point. All the states share one timer, m_Timer.
 */
using UnityEngine;

public class NPC : MonoBehaviour
{
    public float IdleSeconds = 5.0f;
    public float GiveTimeLenght = 3.50f;
    public float RotateTimeLenght = 0.50f;
    public float RefusingTimeLenght = 5.0f;
    public float GetHitTimeLenght = 3.0f;
    private bool callOne = true;

    public enum  States
    {
        Walking,
        Turning,
        Respawning,
        Stopping,
        Idle,
        Giving,
        Refusing,
        GetHit,
        Dead,
        BackToRoute,
    };

    public Item RequiredItem;
	public Item ItemToGive;
    public InventoryItemList PlayerItems;
	public bool ItemAlreadyGiven;

    public Transform[] SpownPositions;

    /// <summary>
    /// These patrol points are visited in order, wrapping back to index 0. Arrival is judged only
    /// by distance along x.
    /// </summary>
    public Transform[] Destinations;
    public float Speed;

    public GameObject ButtonToShowUp;
    public GameObject WantItemIcon;
    /// <summary>
    /// This is a world-space offset added to the NPC's position when the prompt is placed.
    /// </summary>
    public Vector3 OffsetPrompt;
    public Transform PlayerPos;

    private Animator anim;

    private bool requiredItemObtained = false;

    /// <summary>
    /// The index is advanced on every death before the respawn, so with 3 spawn points the first
    /// respawn uses index 1, then 2, then 0.
    /// </summary>
    private int nextSpownPosition = 0;
    private int currentDestination = 0;
    private Vector3 direction;
    private int randomSupportInt;
    /// <summary>
    /// This holds the single interaction prompt instance. ShowInterctBtm creates it only when it is
    /// null, and Update destroys it whenever the player is outside the trigger.
    /// </summary>
    private GameObject clone;

	//States
	public States CurrentState;
	/// <summary>
	/// Every handler compares this with CurrentState; a mismatch means the state was just entered
	/// and its entry actions must run.
	/// </summary>
	private States PreviousState;
    /// <summary>
    /// This is the patrol state to resume after the player leaves or a hit ends. It is set only to
    /// Walking, Idle or Turning.
    /// </summary>
    private States SavedState;

    /// <summary>
    /// This is true from the moment the item selection opens until its result has been read.
    /// </summary>
    private bool isInteracting = false;
    [SerializeField]
    private bool isOnTriggerStay = false;

    //Health
    public Health NPCHealt;
    private Collider col;

    public Collider StabCollider;

    //Rotate
    private AnimatorStateInfo animStateInfo;
    /// <summary>
    /// This is the height above child 0 at which PlayerIsForward's ray starts.
    /// </summary>
    public float RayStart_Height = 1.9f;

	//Special Item
	public bool HasActionAfterItemGiven = false;
	public bool SpecialItemAlreadyGiven = false;

	public Item SecretItemToGive;
    /// <summary>
    /// This counts the interactions after the main item is given, including the one that hands out
    /// SecretItemToGive.
    /// </summary>
    public int interactionsNeededAfterItemGiven = 1;
    private int interactionsAfterItemGivenCounter = 0;

    //Timer
    private float m_Timer = 0f;

    //Rotate flag
    private bool rotated = false;

    //Trigger Enterd During Rotation
    private bool m_PreviouslyRotating = false;
    /// <summary>
    /// These flags mark the stages of a deferred interaction. QueuedInteraction is set on the key
    /// press, QueuedInteractionFinished is set once the NPC faces the player, and both are cleared
    /// when the selection opens.
    /// </summary>
    private bool QueuedInteraction = false;
    /// <summary>
    /// This limits Stop's corrective extra rotation to one per Stopping entry.
    /// </summary>
    private bool EnteredTriggerMidRotation = false;
    private bool QueuedInteractionFinished = false;

    //wnat Item
    private CanvasManager CM;
    /// <summary>
    /// This lets Refusing hide the want-item icon while a menu is open and show it again once the
    /// menu closes.
    /// </summary>
    private bool previousWantItemShown;

    // Use this for initialization
    public void Start()
    {
        // Child 0 carries the Health, its Collider and the Animator that every state drives.
        CM = FindObjectOfType<CanvasManager>();
        NPCHealt = transform.GetChild(0).GetComponent<Health>();
        col = NPCHealt.GetComponent<Collider>();

        anim = transform.GetChild(0).GetComponent<Animator>();


        direction = (Destinations[currentDestination].position - transform.position).normalized;
        // The main item counts as given if the player's inventory already holds ItemToGive.
        ItemAlreadyGiven = PlayerItems.ObtainedItemList.Contains(ItemToGive);

		if (HasActionAfterItemGiven) {
            SpecialItemAlreadyGiven = GameManagerScript.Instant.HasObtainedCollectible(SecretItemToGive.ItemName);
        }
		//States
		CurrentState =  States.Walking;
		// PreviousState starts out different from Walking, so Move's entry runs on the first frame
		// and sets the Walk animation.
		PreviousState = States.Idle;

        if (WantItemIcon.activeSelf)
        {
            WantItemIcon.SetActive(false);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Only the handler for the current state runs each frame. A handler that changes
        // CurrentState leaves the new state's entry for the next frame.
        switch (CurrentState)
        {
            case States.Walking:
                Move();
                break;

            case States.Turning:
                Turn();
                break;
            case States.Respawning:
                Respawn();
                break;

            case States.Stopping:
                Stop();
                break;

            case States.Idle:
                Idle();
                break;

            case States.Giving:
                Give();
                break;

            case States.Refusing:
                Refusing();
                break;

            case States.GetHit:
                GetHit();
                break;

            case States.Dead:
                Die();
                break;
            case States.BackToRoute:
                Back();
                break;
        }

        // The prompt is removed as soon as the player is out of the trigger, whatever the current
        // state.
        if (!isOnTriggerStay && clone != null)
        {
            Destroy(clone);
        }
    }

	public void ForceDestroyPrompt()
	{
		// This removes the prompt if one exists and leaves every state flag unchanged.
		if(clone != null)
		{
			Destroy(clone);
		}
	}

    /// <summary>
    /// For a live NPC, the player entering pauses patrol by switching to Stopping and resets the
    /// interaction queue.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!NPCHealt.Dead)
        {
            if (other.tag == "Player")
            {
                isOnTriggerStay = true;

                // Only patrol states are remembered. Entering during Giving, Refusing, GetHit or
                // the other states saves Idle instead.
                if (CurrentState == States.Walking || CurrentState == States.Idle || CurrentState == States.Turning)
                {
                    SavedState = CurrentState;
                }
                else
                {
                    SavedState = States.Idle;
                }

                PreviousState = CurrentState;
                CurrentState = States.Stopping;

                // The prompt is shown only while something is left to hand out: the main item, or
                // a pending special item.
                if (!ItemAlreadyGiven || (HasActionAfterItemGiven && !SpecialItemAlreadyGiven))
                {
                    ShowInterctBtm();
                }

                //Queued Interaction
                QueuedInteraction = false;
                EnteredTriggerMidRotation = false;
                QueuedInteractionFinished = false;
            }
        }
    }

    /// <summary>
    /// While the player stays, the interaction moves forward one stage per frame. A key press while
    /// Stopping queues it. Later frames wait until the ray sees the player ahead with no rotation
    /// playing. The frame after that opens the selection. Further frames wait for the selection's
    /// result and then pick Giving or Refusing.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (!NPCHealt.Dead)
        {
            if (other.tag == "Player")
            {
                //IS already walking
                anim.SetBool("Walk", false);

                if (!ItemAlreadyGiven || (HasActionAfterItemGiven && !SpecialItemAlreadyGiven))
                {
                    //QUEUE THE INTERACTION
                    if (InputManager.Interact && CurrentState == States.Stopping && !isInteracting && !QueuedInteraction)
                    {
                        // Queuing defers the selection until the NPC actually faces the player,
                        // which may first require the Rotate started in Stop to finish.
                        QueuedInteraction = true;
                        if (clone != null) {
                            Destroy(clone);
                        } 
                    }
                    else if (QueuedInteraction && !QueuedInteractionFinished)
                    {
                        //Check If Starting rotation
                        anim.Update(0);
                        // Two zero-length animator updates force an evaluation before the current
                        // state is read below.
                        anim.Update(0);
                        // Input stays off from here on; Give or Refusing turns it back on when
                        // they finish.
                        InputManager.DeactiveInputs = true;

                        if (PlayerIsForward())//Player front
                        {
                            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.RotateState") && !anim.IsInTransition(0))//NPC is NOT Rotating
                            {
                                Debug.Log("Queued interaction finished ");
                                // Setting this flag makes the branch below run on the next frame.
                                QueuedInteractionFinished = true;
                            }
                        }
                        
                    }
                    else if(QueuedInteractionFinished || (!QueuedInteraction && InputManager.Interact && CurrentState == States.Stopping && !isInteracting))
                    {
                        QueuedInteractionFinished = false;
                        QueuedInteraction = false;
                        EnteredTriggerMidRotation = false;

                        //Start Giving item
                        isInteracting = true;

						if(clone != null)
						{
							Destroy(clone);
						}

                        if (!ItemAlreadyGiven)
                        {
                            // The selection opens only for the main item. On the special-item path
                            // no selection is shown, and the next frame evaluates at once because
                            // ItemAlreadyGiven is true.
                            GameManagerScript.Instant.StartCollectibleSelection(RequiredItem, null, null, null, null, 2.0f);
                        }              
                    }
                    else if (isInteracting)
                    {
                        if ((GameManagerScript.Instant.HasCollectibleSelectionFinished())
                            || (ItemAlreadyGiven))
                        {
                            isInteracting = false;

                            if (!ItemAlreadyGiven)
                            {
                                // Items are matched by ItemName. A null final selection counts as
                                // a wrong item.
                                if (GameManagerScript.Instant.GetFinalSelectedCollectible() != null && GameManagerScript.Instant.GetFinalSelectedCollectible().ItemName == RequiredItem.ItemName)
                                {
                                    GameManagerScript.Instant.SetCollectibleUsed(RequiredItem.ItemName, true);
                                    // Once set, requiredItemObtained stays true, so later
                                    // interactions also lead to Giving.
                                    requiredItemObtained = true;
                                }

                                if (requiredItemObtained)
                                {
                                    PreviousState = CurrentState;
                                    CurrentState = States.Giving;
                                }
                                else
                                {
                                    PreviousState = CurrentState;
                                    CurrentState = States.Refusing;
                                }
                            }
                            else {//Special Item
                                // For example, with interactionsNeededAfterItemGiven at 3, the
                                // first two interactions refuse and the third gives the special
                                // item.
                                interactionsAfterItemGivenCounter++;
                                if (interactionsAfterItemGivenCounter >= interactionsNeededAfterItemGiven)//Give item
                                {
                                    PreviousState = CurrentState;
                                    CurrentState = States.Giving;                                 
                                }             
                                else
                                {
                                    PreviousState = CurrentState;
                                    CurrentState = States.Refusing;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This also runs for a dead NPC. Clearing isOnTriggerStay lets Stop resume patrol and lets
    /// Update remove the prompt.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            isOnTriggerStay = false;

            if (WantItemIcon.activeSelf)
            {
                WantItemIcon.SetActive(false);
            }
        }
    }

    void Give()
	{
		if(CurrentState != PreviousState)
		{
			PreviousState = CurrentState;

            //Is stopped
            anim.SetBool("Walk", false);
			// Input is cut and reset for the length of the hand-over.
			InputManager.DeactiveInputs = true;
			InputManager.ResetInputs();

			if (!ItemAlreadyGiven) {
				
				anim.SetTrigger("GiveItem");
				
				// For the main item, the player's animator jumps straight to its GiveItem state to
				// match the NPC.
				PlayerBehaviour.PlayerBehaviourInstance.Anim.Play ("GiveItem");
                // The flag is marked at entry, so the completion branch below tells the first gift
                // from the special one by SpecialItemAlreadyGiven.
                ItemAlreadyGiven = true;
			} else {
				anim.SetTrigger ("GiveItemNoRecive");
				// The special hand-over sets GiveTimeLenght to 3, and it stays 3 for any later
				// Giving.
				GiveTimeLenght = 3;
				SpecialItemAlreadyGiven = true;
			}

			if(clone != null)
			{
				Destroy(clone);
			}	
			m_Timer = Time.time;
		}

		// The item is granted only after GiveTimeLenght seconds have passed since entry.
		if (Time.time - m_Timer >= GiveTimeLenght) {
			//ENABLE instant
			InputManager.ResetInputs ();
			InputManager.DeactiveInputs = false;
			InputManager.SkipCurrentJump = true;

			Item temp = GameManagerScript.Instant.CheckItem (ItemToGive, PlayerItems);

			if (!SpecialItemAlreadyGiven) {
				// An inventory named "Collectibles" receives a collectible; any other inventory
				// gets the item as an effect.
				if (PlayerItems.name == "Collectibles") {
					GameManagerScript.Instant.AddCollectible (temp.ItemName, true);
				} else {
				GameManagerScript.Instant.AddEffect (temp.ItemName, true);
				}
				//Show item
                CanvasShow.SetAndShow (temp, Camera.main.GetComponent<CameraBehaviour> (), PlayerItems);
			} else {
                // The special path grants SecretItemToGive and shows it with whatever inventory
                // the game manager returns for that item.
                GameManagerScript.Instant.AddCollectible(SecretItemToGive, true);
                CanvasShow.SetAndShow(SecretItemToGive, Camera.main.GetComponent<CameraBehaviour>(), GameManagerScript.Instant.GetItemInventory(SecretItemToGive));
            }

			PreviousState = CurrentState;
			CurrentState = States.Stopping;
		}
	}

	public void Die()
	{
		if (CurrentState != PreviousState) {
            PreviousState = CurrentState;

            anim.SetBool("Die", true);

            // The spawn index wraps, so with 3 points index 2 is followed by 0.
            nextSpownPosition++;

            if(nextSpownPosition >= SpownPositions.Length)
            {
                nextSpownPosition = 0;
            }

            m_Timer = Time.time;

            // Clearing this lets Update remove the prompt even though no trigger exit occurs.
            isOnTriggerStay = false;
            //HIDE UI IF ON
            if (WantItemIcon.activeSelf)
            {
                WantItemIcon.SetActive(false);
            }
        }

		// From 2 s after death onward, on every frame while Dead, the colliders are disabled and
		// the achievement unlock is requested.
		if (Time.time - m_Timer >= 2.0f) {
            col.enabled = false;
            if (StabCollider != null)
            {
                StabCollider.enabled = false;
            }
            // Achievement
            GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.KILL_NPC);

        }

	}

	void Move()
	{
		if(CurrentState != PreviousState)
		{
			PreviousState = CurrentState;

            //Is Walking
            anim.SetBool("Walk", true);
		}

        // Distances are measured on x only; the full 3D direction is used only for movement.
        float beforeDistance = Mathf.Abs(transform.position.x - Destinations[currentDestination].position.x);
		transform.position += direction*Speed*Time.deltaTime;
        float currentDistance = Mathf.Abs(transform.position.x - Destinations[currentDestination].position.x);

        // The NPC arrives when within 0.3 on x or when the gap grows after overshooting. For
        // example, a gap going from 0.5 to 0.1 arrives by the threshold, and one going from 0.2 to
        // 0.35 arrives by overshoot.
        if (currentDistance <= 0.3f || currentDistance > beforeDistance)
        {
            currentDestination += 1;
            if(currentDestination == Destinations.Length)
            {
                currentDestination = 0;
            }
            // The new direction is fixed at arrival and used once Idle and Turning hand back to
            // Walking.
            direction = (Destinations[currentDestination].position - transform.position).normalized;

            //Not Walking
            anim.SetBool("Walk", false);

            PreviousState = CurrentState;
			CurrentState = States.Idle;
		}
	}

	void Idle()
	{
		if(CurrentState != PreviousState)
		{
			PreviousState = CurrentState;
            Debug.Log("current state idle enter");
            m_Timer = Time.time;
		}

		// The NPC stands still for IdleSeconds, measured from Idle's entry.
		if (Time.time - m_Timer >= IdleSeconds ) {
			PreviousState = CurrentState;
			CurrentState = States.Turning;
		}
	}

	void Turn()
	{
		if(CurrentState != PreviousState)
		{
			PreviousState = CurrentState;

			//Rotate
			Vector3 directionToFaceForward = (transform.GetChild (0).position - Destinations [currentDestination].position ).normalized;
			float dot = Vector3.Dot (directionToFaceForward, transform.GetChild (0).transform.forward);
            if (dot > 0.9)//ARBITRARY
            {
                anim.SetTrigger ("Rotate");
			}

			m_Timer = Time.time;
		}

		 // Walking resumes after RotateTimeLenght whether or not Rotate was triggered.
		 if (Time.time - m_Timer >= RotateTimeLenght) {
			PreviousState = CurrentState;
			CurrentState = States.Walking;
		}
	}

	void Stop()
	{
		if(CurrentState != PreviousState)
		{
            //VARS RESET
            QueuedInteraction = false;
            EnteredTriggerMidRotation = false;
            QueuedInteractionFinished = false;

            //Is stopped
            anim.SetBool("Walk", false);
			// The interaction queue is reset on every entry, so each visit starts from the first
			// stage.
			PreviousState = CurrentState;

			//Check direction
			Vector3 direction = (PlayerPos.position - transform.GetChild (0).position).normalized;
			float dot = Vector3.Dot (transform.GetChild (0).forward, direction);
			// A dot below -0.9 means the player is almost directly behind. rotated records this so
			// that the exit path turns the NPC back.
			if (dot < -0.9f) {

				rotated = true;
				anim.SetTrigger ("Rotate");
			}
		}

        //Check if trigger entered mid rotation
        if (!EnteredTriggerMidRotation && !PlayerIsForward())
        {
            // If the player is still not in front once no rotation is playing, the NPC rotates
            // once more.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.RotateState") && !anim.IsInTransition(0))//NPC IS NOT ROTATING
            {
                Debug.Log("Entered trigger mid rotation");
                anim.SetTrigger("Rotate");
                // This flag caps the extra rotation at one per Stopping entry.
                EnteredTriggerMidRotation = true;
            }     
        }

		// Once the player has left: if the NPC turned toward them, a saved Walking goes through
		// Turning to face the destination again, and any other saved state goes through
		// BackToRoute. Otherwise the saved state resumes directly. PreviousState is still
		// Stopping, so the next state's entry runs.
		if (!isOnTriggerStay) {
			if (rotated) {
				if (SavedState == States.Walking) {
                    CurrentState = States.Turning;
				} else {
                    CurrentState = States.BackToRoute;
                }
			} else {
				CurrentState = SavedState;
			}
            rotated = false;
            m_PreviouslyRotating = false;
		}
	}

	void Respawn()
	{
		if(CurrentState != PreviousState)
		{
			PreviousState = CurrentState;

			if(clone != null)
			{
				Destroy(clone);
			}	

			// This uses the spawn index already advanced by Die.
			transform.position = SpownPositions [nextSpownPosition].position;
			//Reset direction transform and rotation
			transform.parent.Find ("WalkingDestinations").position = transform.position;
			// The body is reset to face 90 degrees about y.
			transform.GetChild (0).rotation = Quaternion.Euler(new Vector3(0, 90, 0));

            //Istopped
            anim.SetBool("Die", false);

            col.enabled = true;
            NPCHealt.ResetHealth();
            // Health and collider are restored before walking resumes, so hits and the trigger
            // work again.
            NPCHealt.SetDead(false);

            PreviousState = CurrentState;
			CurrentState = States.Walking;

			if (StabCollider != null) {
				StabCollider.enabled = true;
			}
		}
	}

	void GetHit()
	{
		if (CurrentState != PreviousState) {
            PreviousState = CurrentState;

            //Is stopped
            anim.SetBool("Walk", false);

            // Every entry into GetHit costs 10 health.
            NPCHealt.LostHealth (10);
            if (anim.GetCurrentAnimatorStateInfo (0).IsName ("RotateState")) {
                // If the NPC is mid-rotation, the turning variant of the hit is played instead.
                anim.SetTrigger ("TurnHit");
			} else {
                anim.SetTrigger ("Hit");
			}

            m_Timer = Time.time;
		} else if (Time.time - m_Timer >= GetHitTimeLenght) {

            // NPC HIDE WANT ITEM when GET HIT
            if (WantItemIcon.activeSelf)
            {
                WantItemIcon.SetActive(false);
            }

            // After GetHitTimeLenght the NPC goes back to Stopping, from which the player's exit
            // resumes the saved patrol state.
            PreviousState = CurrentState;
            CurrentState = States.Stopping;
        }
	}

	void Refusing()
	{
		if(CurrentState != PreviousState)
		{
			PreviousState = CurrentState;

            //Is Stopped
            anim.SetBool("Walk", false);

            //Say no
            anim.SetTrigger("SayNo");

			m_Timer = Time.time;
			// The want-item icon is shown for the length of the refusal.
			WantItemIcon.SetActive(true);

            previousWantItemShown = true;

            if(clone != null)
			{
				Destroy(clone);
			}	
		}

        //QUEST WINDOW OPEN NPC NO
        if (CM != null && CM.IsMenuOpen() && previousWantItemShown && WantItemIcon.activeSelf)
        {
            // For the rest of the refusal, the icon is hidden while a CanvasManager menu is open
            // and restored once it closes.
            WantItemIcon.SetActive(false);
        }
        else if(CM != null && !CM.IsMenuOpen() && previousWantItemShown && !WantItemIcon.activeSelf)
        {
            WantItemIcon.SetActive(true);
        }

		if (Time.time - m_Timer >= RefusingTimeLenght) {
            if (WantItemIcon.activeSelf)
            {
                WantItemIcon.SetActive(false);
            }
            previousWantItemShown = false;

            // This restores the input cut when the interaction was queued, and re-shows the prompt
            // so the player can try again.
            InputManager.ResetInputs();
            InputManager.DeactiveInputs = false;

            ShowInterctBtm();

            PreviousState = CurrentState;
			CurrentState = States.Stopping;
		}
	}

    void Back()
    {
        if (CurrentState != PreviousState)
        {       
            // Until the animator is idle, entry repeats every frame and restarts m_Timer.
            // RotateTimeLenght therefore counts from the frame Rotate is triggered.
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("IdleStates") &&  !anim.IsInTransition(0))//NPC Should be idle
            {
                Debug.Log("Back To Route");

                PreviousState = CurrentState;
                anim.SetTrigger("Rotate");
            }

            m_Timer = Time.time;
        }

        if (Time.time - m_Timer >= RotateTimeLenght)
        {
            if (WantItemIcon.activeSelf)
			{
				WantItemIcon.SetActive(false);
			}
			// PreviousState is still BackToRoute here, so the saved state's entry runs on the next
			// frame.
			CurrentState = SavedState;
        }
    }

	public void RespownTrigger()
	{
		// Respawning can start only from Dead; any other state ignores the call.
		if (CurrentState == States.Dead)
		{
			PreviousState = CurrentState;
			CurrentState = States.Respawning;
		}
	}

    public void ShowInterctBtm()
    {
        if(clone == null)
        {
            // At most one prompt exists; a call made while one is alive does nothing.
            clone = Instantiate(ButtonToShowUp, transform.position, Quaternion.identity);

            clone.transform.SetParent(transform, true);
            clone.transform.position += OffsetPrompt;

            // Unparenting keeps the world position, so the prompt rests at the NPC's position plus
            // OffsetPrompt and no longer follows the NPC afterwards.
            clone.transform.SetParent(null, true);


            clone.GetComponent<LookAtObj>().target = Camera.main.gameObject.transform;

            //Set at the start the btm version
            if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
            {
                // The keyboard variant is shown for keyboard input; every other controller type
                // gets the PS4 variant.
                clone.transform.Find("ShowBtmKeyboard").gameObject.SetActive(true);
            }
            else
            {
                clone.transform.Find("ShowBtmPS4").gameObject.SetActive(true);
            }
        }
    }

    //eventi animazioni
    public void KnifeEnter()
	{
		// During patrol, the state is saved and the hit is taken in GetHit, whatever the current
		// health.
		if (CurrentState == States.Walking || CurrentState == States.Idle || CurrentState == States.Turning) {
			SavedState = CurrentState;
			PreviousState = CurrentState;
			CurrentState = States.GetHit;
		} else 
		{
			// Outside patrol, health at or below 10 makes the NPC die. At exactly 10, the last 10
			// is removed first.
			if (NPCHealt.health <= 10) {
				//SOLO PER DEBUG
				if(NPCHealt.health == 10)
				{
					NPCHealt.LostHealth (10);
				}
				CurrentState = States.Dead;
			} else {
				// Forcing PreviousState to Stopping makes GetHit's entry run again even if the NPC
				// is already in GetHit. This restarts the hit and costs another 10, for example 30
				// becoming 20.
				PreviousState = States.Stopping;
				CurrentState = States.GetHit;
			}
		}
	}

	public void MaskEnter()
	{
		// This kills the NPC from any state. PreviousState is left alone, so Die's entry runs
		// unless the NPC is already Dead.
		NPCHealt.LostHealth (1000000);
		CurrentState = States.Dead;
	}

    //Return if the player is in fraont of the NPC (BOOL)
    public bool PlayerIsForward()
    {
        RaycastHit hit;
        Vector3 start = this.transform.GetChild(0).position + new Vector3(0, RayStart_Height, 0);
        // Physics.Raycast is called without a maximum distance, so the length of 10 does not limit
        // the ray's reach.
        Vector3 directionForwardNPC = this.transform.GetChild(0).forward * 10;
        if (Physics.Raycast(start, directionForwardNPC, out hit))
        {
            Debug.Log("raycast hit " + hit.collider.name);
            // Only the first collider hit counts, so the player must be the nearest object in
            // front. It is matched by the name "Player" or by that arm joint's name.
            if ((hit.collider.name == "Player") || (hit.collider.name == "v03MA_joint_RightLowerArm"))
            {
                Debug.Log("hitted");
                Debug.DrawRay(start, directionForwardNPC, Color.blue);
                return true;
            }
            else
            {
                Debug.DrawRay(start, directionForwardNPC, Color.red);
            }
        }
        return false;
    }
}
