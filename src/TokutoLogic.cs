/*
 * Runs a character that flees from the player across three floors, leaving a blood trail and
 * footstep sounds. Update works out the floor from height and calls RunAway when the player is
 * within detectionRadius on the same floor or on an escalator. The flees flag then blocks further
 * calls until FinishWaypoint, WaitForPlayerToLeave or RunIntoPlayer clears it. RunAway chooses
 * between a suicide sequence, a door reached through its trigger, and the next waypoint from
 * wpManager. Footsteps play in one StepSoundRoutine that lives while playStepSound is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TokutoLogic : MonoBehaviour
{
    public bool debug = false;

    public ParticleSystem bloodPs;

    public CharacterController3D player;
    public Tokuto_WaypointManager wpManager;

    public Collider firstTrigger;

    public float detectionRadius;
    public float moveSpeed;

	public GameObject OldTokuto = null;

    [Header("Sound")]
    public List<AudioTriggerSystem> StepSounds = new List<AudioTriggerSystem>();
    public List<AudioTrigger> steps = new List<AudioTrigger>();
    public AudioTriggerSystem LiquidRunning;
	public AudioTriggerSystem FallSound;
	public AudioTriggerSystem DropSound;
    public AudioTrigger liquidRunning;
    public AudioTrigger fall;

    private bool playingSteps = false;
    private bool playStepSound = false;

    private Animator tokutoAnimator;

    private Waypoint currentWp;
    private bool flees = false;
    private bool fallen = false;
	/// <summary>
	/// Set by DoSuicideNext; it makes the next RunAway take the suicide branch instead of fleeing.
	/// </summary>
	private bool HasToSuicide = false;


    private Vector3 finishTreshold = new Vector3(0.1f, 0.1f, 0.1f);

    private Floor currentFloor = Floor.Invalid;

    /// <summary>
    /// The door whose trigger the character is standing in, set and cleared by OnTriggerEnter and
    /// OnTriggerExit for colliders tagged Triggers.
    /// </summary>
    private MallDoor availableDoor;

	public void DoSuicideNext()
	{
		HasToSuicide = true;
	}

    // Start is called before the first frame update
    void Start()
    {
		if (GameManagerScript.Instant != null)
		{
			for (int i = 0; i < GameManagerScript.Instant.CollectiblesObtained.ObtainedItemList.Count; i++)
			{
				// Once the player holds this collectible, the character and its first trigger are
				// switched off. The rest of Start still runs during this call.
				if (GameManagerScript.Instant.CollectiblesObtained.ObtainedItemList[i].ItemName == "Warehouse Key")
				{
					this.gameObject.SetActive(false);
					this.firstTrigger.enabled = false;
				}
			}
		}

        tokutoAnimator = GetComponent<Animator>();

        ParticleSystem.EmissionModule emission = bloodPs.emission;
        // The blood trail stays off until RunAway picks a route. EmissionModule writes straight
        // through to the particle system, so changing the local copy is enough.
        emission.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // After RunIntoPlayer finishes, the character never reacts again.
        if (fallen)
        {
            return;
        }

        // Set current floor
        if (transform.position.y < 4f)
        {
            currentFloor = Floor.First_Floor;
        }
        else if (transform.position.y < 9f)
        {
            currentFloor = Floor.Second_Floor;
        }
        else
        {
            currentFloor = Floor.Third_Floor;
        }

        // Check if player is in radius
        float distance = Vector3.Distance(player.transform.position, this.transform.position);

        // if player is on same floor or on an escalator, run away
        if (player.Floor == currentFloor || player.escalatorInfo != null)
        {
            if (distance <= detectionRadius && !flees)
            {
                RunAway();
            }
        }
    }

	public void PlayDropSound ()
	{
		DropSound.Play();
	}

    /// <summary>
    /// 1) use next available door, or if tokuto has to suicide
    /// 2) take next waypoint
    /// 3) use door or move into player
    /// </summary>
    public void RunAway()
    {
        //Unlock Dream Flag if entcounter with Tokuto
        GameManagerScript.Instant.UnlockEvent<DreamUnlockables.MallEvent>(DreamUnlockables.MallEvent.MALL_ENCOUNTER_TOKUTO, true);

        ParticleSystem.EmissionModule emission = bloodPs.emission;
        
        flees = true;
        playStepSound = true;
        PlayStepSound();

        if (debug)
        {
            Debug.Log("Start fleeing.");
        }

        Vector3 playerDirection = player.transform.position - transform.position;

        if (debug)
        {
            Debug.Log("player direction: " + playerDirection);
        }

        tokutoAnimator.SetInteger("Tokuto_Anim_State", (int)EnemyAnimation.Run);

        // Get next waypoint
        currentWp = wpManager.GetNextWaypoint(this.transform.position, currentWp, currentFloor, false);

		// Door and player sides are judged only by the sign of the x offset from the character.
		// With no door, the side defaults to BackFarInPortal.
		Direction tokutoDirection;
		if (availableDoor != null && (availableDoor.transform.position - transform.position).x > 0f)
		{
			tokutoDirection = Direction.FrontFarlInPortal;
		}
		else
		{
			tokutoDirection = Direction.BackFarInPortal;
		}

		Direction playerDirectionToTokuto = (player.transform.position - transform.position).x > 0f ? Direction.FrontFarlInPortal : Direction.BackFarInPortal;


		if (HasToSuicide) {
			if (OldTokuto == null) {
				player.CutScene ();
				StartCoroutine (RunIntoPlayer ());
			} else {
				OldTokuto.transform.position = this.transform.position;
				OldTokuto.transform.rotation = this.transform.rotation;
				OldTokuto.SetActive (true);
				this.gameObject.SetActive (false);
			}
			return;
		} else if (availableDoor != null && playerDirectionToTokuto != tokutoDirection) {
			emission.enabled = true;
			StartCoroutine (UseDoor ());
		} else if (currentWp != null) {
			if (debug) {
				Debug.Log ("Start waypoint " + currentWp.name);
			}

			emission.enabled = true;
			StartCoroutine (FinishWaypoint ());
		} else if (availableDoor != null) {
			emission.enabled = true;
			StartCoroutine (UseDoor ());
		} else {
			StartCoroutine (WaitForPlayerToLeave ());
		}

    }

    public void Suicide()
    {
        player.CutScene();
        StartCoroutine(RunIntoPlayer());
    }

    private void OnTriggerEnter(Collider other)
    {
        if (debug)
        {
            Debug.Log("(TokutoLogic) OnTriggerEnter: " + other.gameObject.name);
        }

        if (other.tag == "Triggers")
        {
            if (debug)
            {
                Debug.Log("Set available door");
            }

            availableDoor = other.gameObject.GetComponent<MallDoor>();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (debug)
        {
            Debug.Log("(TokutoLogic) OnTriggerExit: " + other.gameObject.name);
        }

        if (other.tag == "Triggers")
        {
            if (debug)
            {
                Debug.Log("Reset available door");
            }

            // Leaving any Triggers collider clears the door, even if another one is still
            // overlapped.
            availableDoor = null;
        }
    }

    private IEnumerator UseDoor()
    {
        if (debug)
        {
            Debug.Log("Use door");
        }

        PlayStepSound();

        // Go to door
        Vector3 targetPos = new Vector3(availableDoor.portTrigger.position.x, this.transform.position.y, availableDoor.portTrigger.position.z);

        // MoveTowards lands exactly on targetPos, so this equality test ends the loop. The y value
        // stays at the character's own height.
        while (this.transform.position != targetPos)
        {
            this.transform.LookAt(targetPos);
            this.transform.localEulerAngles = new Vector3(0, this.transform.localEulerAngles.y, 0);

            this.transform.position = Vector3.MoveTowards(this.transform.position, targetPos, moveSpeed * Time.deltaTime);
            yield return null;
        }


        // The door is told only after the character arrives, and then the waypoint lookup is
        // repeated with its last argument set to true.
        availableDoor.TokutoEnteredDoor(this.gameObject);

        currentWp = wpManager.GetNextWaypoint(this.transform.position, currentWp, currentFloor, true);

        if (currentWp != null)
        { 
            if (debug)
            {
                Debug.Log("Start waypoint " + currentWp.name);
            }

            StartCoroutine(FinishWaypoint());
        }
        else
        {
            StartCoroutine(WaitForPlayerToLeave());
        }
    }

    private IEnumerator FinishWaypoint()
    {
        // Each waypoint hands out positions until it reports Finished. Each position is walked to
        // within 0.1 units, height included, with the body turned only in yaw.
        while (!currentWp.Finished)
        {
            Transform targetPosition = currentWp.GetNextPosition(this.transform.position);

            if (debug)
            {
                Debug.Log("Go to next position: " + targetPosition);
            }

            //Move to target position
            while (Vector3.Distance(this.transform.position, targetPosition.position) > 0.1f)
            {
                if (debug)
                {
                    Debug.Log("Distance to next waypoint: " + Vector3.Distance(this.transform.position, targetPosition.position));
                }

                this.transform.LookAt(targetPosition.position);
                this.transform.localEulerAngles = new Vector3(0, this.transform.localEulerAngles.y, 0);

                this.transform.position = Vector3.MoveTowards(this.transform.position, targetPosition.position, moveSpeed * Time.deltaTime);

                yield return null;
            }

            yield return null;
        }

        StopRunning();
        // The character ends facing yaw 180 and clears flees, so the player can start a new flight
        // on a later Update.
        this.transform.localEulerAngles = new Vector3(0, 180f, 0);

        flees = false;
    }

    /// <summary>
    /// Idles, and stops the steps and the blood trail.
    /// </summary>
    private void StopRunning()
    {
        tokutoAnimator.SetInteger("Tokuto_Anim_State", (int)EnemyAnimation.Idle);
        // Clearing playStepSound ends StepSoundRoutine on its next frame, which also stops the
        // running liquid sound.
        playStepSound = false;

        ParticleSystem.EmissionModule bloodModule = bloodPs.emission;
        bloodModule.enabled = false;
    }

    /// <summary>
    /// With no door or waypoint left to take, the creature stops where it is and may flee again
    /// only once the player has left the detection radius, so RunAway does not rerun every frame.
    /// </summary>
    private IEnumerator WaitForPlayerToLeave()
    {
        StopRunning();

        while (Vector3.Distance(player.transform.position, this.transform.position) <= detectionRadius)
        {
            yield return null;
        }

        flees = false;
    }

    private IEnumerator RunIntoPlayer()
    {
        if (debug)
        {
            Debug.Log("Run into player");
        }

        if (tokutoAnimator == null)
        {
            // Suicide may run before Start has cached the Animator, so it is fetched here when
            // missing.
            tokutoAnimator = GetComponent<Animator>();
        }

        this.transform.LookAt(player.transform.position);
        this.transform.localEulerAngles = new Vector3(0, this.transform.localEulerAngles.y, 0);

        tokutoAnimator.SetInteger("Tokuto_Anim_State", (int)EnemyAnimation.Stab);

        // Timeline: 1.3 seconds of stab animation, one end-of-frame wait, the fall sound, then 2.5
        // seconds before fallen is set, about 3.8 seconds in all.
        yield return new WaitForSeconds(1.3f);

        playStepSound = false;

        yield return new WaitForEndOfFrame();

		if (FallSound != null) {
			FallSound.Play ();
		} else {
			fall.Play();
		}

        float cutsceneTime = 2.5f;

        while (cutsceneTime > 0f)
        {
            cutsceneTime -= Time.deltaTime;
            yield return null;
        }

        flees = false;
        playStepSound = false;

        fallen = true;
        // Clears the player's cutsceneRunning flag at the end of the sequence. With fallen set,
        // Update returns at once from now on.
        player.cutsceneRunning = false;
    }

    private void PlayStepSound()
    {
        // playingSteps keeps to a single step routine even though RunAway and UseDoor both call
        // this.
        if (!playingSteps)
        {
            playingSteps = true;
            StartCoroutine(StepSoundRoutine());
        }
    }

    private IEnumerator StepSoundRoutine()
    {
		// The AudioTriggerSystem field takes precedence over the older AudioTrigger one, here and
		// for the fall sound.
		if (LiquidRunning != null) {
			LiquidRunning.Play ();
		} else {
			liquidRunning.Play();
		}
        

        AudioSource stepSource = null;

        bool useNewSoundTrigger = false;
        // With no StepSounds, the routine uses the steps list, watches only steps[0]'s source and
        // plays a random step whenever that source falls silent. Otherwise it picks a random
        // StepSounds trigger each time the last one's source stops.
        if (StepSounds.Count == 0)
        {
            stepSource = steps[0].targetSource;
        }
        else
        {
            useNewSoundTrigger = true;
        }

        while (playStepSound)
        {
            if (!useNewSoundTrigger && stepSource != null && !stepSource.isPlaying)
            {
                steps[Random.Range(0, steps.Count)].Play();
            }
            else if (stepSource == null || !stepSource.isPlaying)
            {
                AudioTriggerSystem trigger = StepSounds[Random.Range(0, StepSounds.Count)];
                stepSource = trigger.targetSource;

                trigger.Play();
            }
            yield return null;
        }

        playingSteps = false;

		if (LiquidRunning != null) {
			LiquidRunning.Stop();
		} else {
			liquidRunning.Stop();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(this.transform.position, detectionRadius);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(this.transform.position, 3.0f);
    }
}
