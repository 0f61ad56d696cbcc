/*
 * Drives an enemy in a side-on level that walks along its facing axis, hears a running player
 * within listenDistance, and sees through a box trigger whose depth is cut short by raycasts. On a
 * sighting it screams, may turn 180 degrees, then runs after a target until it loses it, and it
 * can play a kill sequence that spawns a ragdoll. Other components call the public entry points
 * (StartChasing, StopChasing, HearedPlayer, KillPlayer, Move, SetState). The timing lives in
 * coroutines that share flags such as chase, wait, screaming, Rotating, killing and
 * startChasingDelayedRunning, and Move will not advance while the blocking ones are set. Update
 * polls the player every frame for hearing, facing, umbrella use and the conditions that end a
 * chase. ResetToriningen restores the start state and is run from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToriningenLogic : MonoBehaviour
{
    public bool debugMe;

    public Transform player;
    public Animator animator;
    public BoxCollider viewTriggerBox;
    public CapsuleCollider catchTrigger;
    public LedgeClimb playerClimb;
    public LedgeClimb MafurakoClimb;
    public LevelManager levelManager;

    public Rigidbody rb;
    public Transform rayCastOrig;
    public SphereCollider listeningArea;
    public Transform respawnPoint;
    /// <summary>
    /// Full depth of the view trigger box and the maximum length of the view-clamp raycast.
    /// </summary>
    public float distanceView = 20f;
    public float rotationSpeed;
    public float chasingSpeed;
    public float patrolSpeed;
    public float patrolePointDistance;
    /// <summary>
    /// Update ends a chase once the player stands at least this far above the enemy's own y, and
    /// OnDrawGizmos draws this height as two short horizontal rays.
    /// </summary>
    public float MaxHeightFollowOffset; // maximum y-pos difference

    [Space, Header("Audiofiles")]
    public List<AudioTriggerSystem> idleSounds;
    public List<AudioTriggerSystem> runSounds;
    public AudioTriggerSystem jumpSound;
    public AudioTriggerSystem fallSound;
    public AudioTriggerSystem killSound;

    public AudioTriggerSystem idle02AnimSound;
    public List<AudioTriggerSystem> screamAudio;

    [Space, Header("KillAnimStuff")]
    public GameObject killAnimMesh;
    public GameObject killAnimBones;
    public Mafurakontroller MafurakoController;
    public List<GameObject> MafurakoItems = new List<GameObject>();
    public GameObject killFrontRbPrefab;
    public GameObject killBehindRbPrefab;
    public Transform rbInstantiatePos;
    public float timeTillRb;
    public Vector3 killForce;

    [Space]
    public ToriningenState currentState = ToriningenState.Invalid;
    public Direction currentDirection = Direction.Invalid;

    /// <summary>
    /// Backing field for Chase. Most code in this class writes the field directly, so the debug log
    /// in the setter fires only when the property itself is assigned.
    /// </summary>
    private bool chase;
    public bool wait;
    [HideInInspector]
    public string state = string.Empty;
    private Vector3 currentWaypoint = Vector3.zero;
    public bool waitFromBeginning;
    public bool altIdle;
    private bool rotating;
    private PlayerBehaviour Player;
    private Transform PlayerTransform;
    public bool jumping;
    public bool falling;
    public bool killing;
    public GameObject objToChase;
    public Transform viewComp;
    public Rigidbody viewCompRb;
    public Transform walkComp;
    public Rigidbody walkCompRb;
    private bool hearedPlayer;
    private float idleSoundTimer;
    public float listenDistance = 3f;
    public float timeBetweenIdleSounds = 2f;
    private bool waitForLanding;
    public bool screaming;
    [HideInInspector]
    public bool walk;
    public bool running;
    private Vector3 lastSeenPlayerPos;
    public bool canSeePlayer;
    public float stopUntilPatrole = 1f;
    private bool stopping;
    /// <summary>
    /// Set while StartChasingDelayed is pending. StartChasing returns early while it is true, so
    /// only one delayed chase runs at a time. The flag is cleared when that routine ends, when it
    /// aborts on umbrella use, and on reset.
    /// </summary>
    private bool startChasingDelayedRunning;
    [HideInInspector]
    public bool hitJumpNode;
    [HideInInspector]
    public bool hitFallNode;
    /// <summary>
    /// The start snapshot fields below are captured in Start before the first reset, because
    /// ResetToriningen restores from them.
    /// </summary>
    private Vector3 _startPos;
    private Quaternion _startRot;
    [HideInInspector]
    public bool _waitFromBeginnnig;
    private Vector3 _viewCompPos;
    private Vector3 _walkCompPos;
    /// <summary>
    /// When false, a reset only clears flags and resumes walking from the current spot instead of
    /// returning to the start or respawn pose.
    /// </summary>
    public bool resetMe = true;

    private GameObject ragdoll;

    /// <summary>
    /// lp and setLastSeenPos are read only by OnDrawGizmos, which draws a yellow sphere at lp while
    /// the flag is set.
    /// </summary>
    private Vector3 lp;
    private bool setLastSeenPos;

    public bool Chase
    {
        get
        {
            return chase;
        }
        set
        {
            if (debugMe)
                Debug.Log("Set chase: " + value);
            chase = value;
        }
    }

    public bool Rotating
    {
        get
        {
            return rotating;
        }
        set
        {
            if (debugMe)
                Debug.Log("Rotate Toriningen: " + value);
            rotating = value;
        }
    }

    public void SetLastSeenPosition(Vector3 pos)
    {
        lp = pos;
        setLastSeenPos = true;
    }

    public void ReachedLastSeenPosition()
    {
        setLastSeenPos = false;
    }

    /// <summary>
    /// Clears the kill visuals, every animator bool and the per-encounter flags, and destroys any
    /// spawned ragdoll. Then, depending on resetMe, it either rebuilds the full start pose or keeps
    /// the current pose and resumes walking.
    /// </summary>
    public void ResetToriningen()
    {
        for(int i = 0; i < MafurakoItems.Count; i++)
        {
            MafurakoItems[i].SetActive(false);
        }

        if (killAnimMesh != null)
            killAnimMesh.SetActive(false);

        if (killAnimBones != null)
            killAnimBones.SetActive(false);

        animator.SetBool("Run", false);
        animator.SetBool("Fall", false);
        animator.SetBool("Jump", false);
        animator.SetBool("Scream", false);
        animator.SetBool("RotateSlow", false);
        animator.SetBool("RotateFast", false);
        animator.SetBool("Walk", false);
        animator.Play("Idle_Decide");

        screaming = false;
        waitForLanding = false;
        hearedPlayer = false;
        killing = false;
        falling = false;
        running = false;
        canSeePlayer = false;
        startChasingDelayedRunning = false;
        stopping = false;

        if (ragdoll != null)
            Destroy(ragdoll);

        if (resetMe)
        {
            if (debugMe)
                Debug.Log("Reset Toriningen " + gameObject.name);

            // Coroutines are stopped first so that no pending routine can write over the flags
            // restored below, for example StopScream clearing wait later on.
            StopCoroutines();

            chase = false;
            Rotating = false;
            wait = false;
            transform.rotation = _startRot;

            if (viewCompRb != null)
                viewCompRb.velocity = new Vector3(0, 0, 0);

            if (walkCompRb != null)
                walkCompRb.velocity = new Vector3(0, 0, 0);

            viewComp.transform.localPosition = _viewCompPos;
            walkComp.transform.localPosition = _walkCompPos;

            if (debugMe)
                Debug.Log("Move toriningen mesh to " + _walkCompPos);

            waitFromBeginning = _waitFromBeginnnig;

            viewTriggerBox.isTrigger = true;
            // The view box is restored to full depth, and its centre sits half a unit further
            // forward than half the depth. With distanceView 20 the size z is 20 and the centre z
            // is 10.5, so the box spans local z 0.5 to 20.5.
            viewTriggerBox.size = new Vector3(viewTriggerBox.size.x, viewTriggerBox.size.y, distanceView);
            viewTriggerBox.center = new Vector3(viewTriggerBox.center.x, viewTriggerBox.center.y, distanceView * .5f + .5f);

            if (debugMe)
                Debug.Log("Wait from beginning: " + waitFromBeginning + " Alt idle: " + altIdle);

            // A waiting enemy stays put with its alternate idle; any other enemy begins its patrol
            // at once.
            if (waitFromBeginning)
            {
                idle02AnimSound.Play();
                animator.SetBool("AltIdle", altIdle);
            }
            else
            {
                StartWalking();
            }

            // Position is restored last, after the animation and state changes above.
            if (respawnPoint != null)
            {
                transform.position = respawnPoint.position;
            }
            else
            {
                transform.position = _startPos;
            }
        }
        else
        {
            if (debugMe)
                Debug.Log(gameObject.name + " keeps walking");

            wait = false;
            walk = true;
            StartWalking();
        }
    }

    private void Start()
    {
        // Requires PlayerBehaviour.PlayerBehaviourInstance to exist by the time Start runs, and
        // viewComp and walkComp must be assigned.
        Player = PlayerBehaviour.PlayerBehaviourInstance;
        PlayerTransform = Player.transform;
        _startPos = transform.position;
        _startRot = transform.rotation;
        _waitFromBeginnnig = waitFromBeginning;
        _viewCompPos = viewComp.transform.localPosition;
        _walkCompPos = walkComp.transform.localPosition;

        // Fallback when no view box is assigned: reuse a BoxCollider on this object or add one.
        // ResetToriningen then resets the box's depth and centre anyway.
        if (viewTriggerBox == null)
        {
            if (GetComponent<BoxCollider>() == null)
            {
                viewTriggerBox = gameObject.AddComponent<BoxCollider>();
                viewTriggerBox.size = new Vector3(1, 1, distanceView);
                viewTriggerBox.center = new Vector3(0f, 0f, distanceView * .5f);
            }
            else
            {
                viewTriggerBox = GetComponent<BoxCollider>();
            }
        }

        ResetToriningen();

        // The listening sphere's radius is kept equal to listenDistance, the same range that
        // Update uses for its own hearing check.
        listeningArea.radius = listenDistance;

        // ResetToriningen switches a patrolling enemy to Walk, but it sets no state for a waiting
        // enemy, so the Idle state is applied here.
        if (waitFromBeginning)
            SetState(ToriningenState.Idle);
    }

    /// <summary>
    /// Returns the climb component of whichever character is active, chosen by
    /// MafurakoController.MafuraIsOn. It requires MafurakoController to be assigned.
    /// </summary>
    public LedgeClimb GetCurrentLedgeClimb()
    {
        return MafurakoController.MafuraIsOn ? MafurakoClimb : playerClimb;
    }

    /// <summary>
    /// Entering Walk also clears chase and running, so calling this ends any chase logic that reads
    /// those flags.
    /// </summary>
    public void StartWalking()
    {
        if (debugMe)
            Debug.Log("Start walking");

        SetState(ToriningenState.Walk);
        walk = true;
        running = false;
        chase = false;
        animator.SetBool("Run", false);
        animator.SetBool("Walk", true);
    }

    public void StopWalking()
    {
        walk = false;
        animator.SetBool("Walk", false);
    }

    /// <summary>
    /// Entering Run widens the catch trigger to 1.0 in SetState. This method does not set chase;
    /// callers set it before calling.
    /// </summary>
    public void StartRunning()
    {
        if (debugMe)
            Debug.Log("Start running");

        SetState(ToriningenState.Run);

        if (runSounds.Count > 0)
            runSounds[Random.Range(0, runSounds.Count)].Play();

        walk = false;
        running = true;
        animator.SetBool("Walk", false);
        animator.SetBool("Run", true);
    }

    public void StopRunning()
    {
        for (int i = 0; i < runSounds.Count; i++)
        {
            runSounds[i].Stop();
        }

        running = false;
        animator.SetBool("Run", false);
    }

    /// <summary>
    /// Needs at least one entry in screamAudio; with an empty list the index 0 is out of range.
    /// </summary>
    public void PlayScreamAudio()
    {
        screamAudio[Random.Range(0, screamAudio.Count)].Play();
    }

    /// <summary>
    /// Ignored while a scream is already in progress or while the kill sequence runs.
    /// </summary>
    public void Scream()
    {
        if (!screaming && !killing)
            StartCoroutine(ScreamRoutine());
    }

    /// <summary>
    /// Accepted only when the player is alive, no kill is in progress, no chase is active and no
    /// delayed chase is pending. levelManager must be a DocksManager, or the cast below throws.
    /// </summary>
    public void StartChasing(GameObject objectToChase)
    {
        if (startChasingDelayedRunning)
            return;

        if (!levelManager.PlayerDead && !killing && !chase)
        {
            if (debugMe)
            {
                Debug.Log("Start chasing delayed.");
                Debug.Log("Set object to chase: " + objectToChase.name);
            }

            DocksManager man = (DocksManager)levelManager;
            man.Chase();

            objToChase = objectToChase;
            StopWalking();

            if (!startChasingDelayedRunning)
            {
                startChasingDelayedRunning = true;
                StartCoroutine(StartChasingDelayed(objToChase));
            }
        }
    }

    /// <summary>
    /// The stopping flag lets only the first call start the wind-down. Later calls, such as those
    /// from Update's per-frame checks, are ignored until StopChasingDelayed finishes.
    /// </summary>
    public void StopChasing(Vector3 lastSeenPlayerPosition)
    {
        if (!stopping)
        {
            if (debugMe)
                Debug.Log("Stop chasing");

            stopping = true;
            canSeePlayer = false;
            lastSeenPlayerPos = lastSeenPlayerPosition;
            StartCoroutine(StopChasingDelayed());
        }
    }

    /// <summary>
    /// Ignored while a hearing reaction is already running or during a chase. The enemy stops
    /// walking at once and the routine decides whether to turn.
    /// </summary>
    public void HearedPlayer(GameObject player)
    {
        if (!hearedPlayer && !chase)
        {
            if (debugMe)
                Debug.Log("(HearedPlayer) " + player.name);

            hearedPlayer = true;
            StopWalking();
            StartCoroutine(HearedPlayerRoutine(player));
        }
    }

    /// <summary>
    /// The public way to turn, using the default look phase of up to 3.3 s before turning, unless a
    /// turn is already in progress.
    /// </summary>
    public void RotateToriningen()
    {
        if (!Rotating)
        {
            Rotating = true;
            StartCoroutine(RotateToriningenRoutine());
        }
    }

    /// <summary>
    /// The only side effect of a state is the catch trigger radius: 1.0 while running and 0.3 in
    /// every other named state. Invalid leaves the radius unchanged, and re-entering the current
    /// state does nothing.
    /// </summary>
    public void SetState(ToriningenState state)
    {
        if (currentState == state)
            return;

        switch(state)
        {
            case ToriningenState.Invalid:
                break;
            case ToriningenState.Idle:
                catchTrigger.radius = .3f;
                break;
            case ToriningenState.Run:
                catchTrigger.radius = 1.0f;
                break;
            case ToriningenState.Walk:
                catchTrigger.radius = .3f;
                break;
            case ToriningenState.Scream:
                catchTrigger.radius = .3f;
                break;
            case ToriningenState.Looking:
                catchTrigger.radius = .3f;
                break;
            case ToriningenState.Rotating:
                catchTrigger.radius = .3f;
                break;
        }

        this.currentState = state;
    }

    /// <summary>
    /// Sets wait for time seconds in a coroutine. The caller is not blocked and continues at once.
    /// </summary>
    public void WaitForTime(float time)
    {
        StartCoroutine(WaitForTimeRoutine(time));
    }

    /// <summary>
    /// If the enemy is mid-jump, the kill is put off by 0.2 s.
    /// </summary>
    public void KillPlayer(Direction playerDirection)
    {
        if (jumping)
        {
            if (debugMe)
                Debug.Log("Kill delayed with 0.2f");

            StartCoroutine(KillDelayed(0.2f, playerDirection));
        }
        else
        {
            if (debugMe)
                Debug.Log("Kill delayed with 0.0f");

            StartCoroutine(KillDelayed(0f, playerDirection));
        }


    }

    /// <summary>
    /// StopCoroutines runs before KillPlayerRoutine is started, so every earlier chase, scream or
    /// rotation routine is cancelled and the kill routine is not.
    /// </summary>
    private IEnumerator KillDelayed(float delay, Direction playerDirection)
    {
        yield return new WaitForSeconds(delay);
        killing = true;

        if (debugMe)
            Debug.Log("Kill delayed. Delay: " + delay + " player direction: " + playerDirection);

        StopWalking();
        StopRunning();
        InputManager.DeactiveInputs = true;
        InputManager.DisableMovements = true;
        StopCoroutines();
        rb.velocity = new Vector3(0, 0, 0);
        levelManager.PlayerDead = false;
        levelManager.PlayerDied(false, true);
        StartCoroutine(KillPlayerRoutine(playerDirection));
    }

    /// <summary>
    /// Locks the player's input and sets killing at once, so that Move and further triggers hold
    /// still while any turn in progress completes, before KillPlayer runs.
    /// </summary>
    public void WaitForRotForKilling(Direction playerDirection)
    {
        if (!killing)
        {
            if (debugMe)
                Debug.Log("BUSTED by trigger (WaitForRot...)");

            killing = true;
            InputManager.DeactiveInputs = true;
            InputManager.DisableMovements = true;
            StartCoroutine(WaitForRotationForKilling(playerDirection));
        }
    }

    private IEnumerator WaitForRotationForKilling(Direction playerDirection)
    {
        if (debugMe)
            Debug.Log("Wait for rotation before killing");

        while (Rotating)
        {
            state = "Rotating(WaitForKilling)";
            yield return null;
        }

        KillPlayer(playerDirection);
    }

    /// <summary>
    /// Enables the extra kill items when MafuraIsOn, then picks an animation from playerDirection
    /// and the active climber's yaw. Only an exact yaw of 90 or 270 also spawns a ragdoll. For
    /// example, Left with yaw 270 plays Kill_Behind plus the back ragdoll, and Right with yaw 270
    /// plays Kill_Front plus the front ragdoll. A yaw between 90 and 270 plays only an animation,
    /// and a yaw of exactly 180 or outside 90..270 matches no branch.
    /// </summary>
    private IEnumerator KillPlayerRoutine(Direction playerDirection)
    {

        killSound.Play();

        if (MafurakoController != null && MafurakoController.MafuraIsOn)
        {
            for (int i = 0; i < MafurakoItems.Count; i++)
            {
                MafurakoItems[i].SetActive(true);
            }
        }

        killAnimMesh.SetActive(true);
        killAnimBones.SetActive(true);

        if (debugMe)
        {
            Debug.Log("Cur pl. rot.: " + GetCurrentLedgeClimb().transform.localEulerAngles);
            Debug.Log("Cur. pl. inp.: " + InputManager.LeftX);
        }

        switch (playerDirection)
        {
            case Direction.Left:
                {
                    if (GetCurrentLedgeClimb().transform.localEulerAngles.y == 270)
                    {
                        animator.Play("Kill_Behind");
                        StartCoroutine(ShowBackRB());
                    }
                    else if (GetCurrentLedgeClimb().transform.localEulerAngles.y == 90)
                    {
                        animator.Play("Kill_Front");
                        StartCoroutine(ShowFrontRB());
                    }
                    else if (GetCurrentLedgeClimb().transform.localEulerAngles.y < 270 && GetCurrentLedgeClimb().transform.localEulerAngles.y > 180)
                    {
                        //player faced torin and was rotating to the right
                        if (debugMe)
                            Debug.Log("Player was rotating to the right");

                        animator.Play("Kill_Behind");
                    }
                    else if (GetCurrentLedgeClimb().transform.localEulerAngles.y < 180 && GetCurrentLedgeClimb().transform.localEulerAngles.y > 90)
                    {
                        //player faced torin and was rotating to the left
                        if (debugMe)
                            Debug.Log("Player was rotating to the left");

                        animator.Play("Kill_Front");
                    }

                    break;
                }
            case Direction.Right:
                {
                    if (GetCurrentLedgeClimb().transform.localEulerAngles.y == 270)
                    {
                        animator.Play("Kill_Front");
                        StartCoroutine(ShowFrontRB());

                    }
                    else if (GetCurrentLedgeClimb().transform.localEulerAngles.y == 90)
                    {
                        animator.Play("Kill_Behind");
                        StartCoroutine(ShowBackRB());
                    }
                    else if (GetCurrentLedgeClimb().transform.localEulerAngles.y < 270 && GetCurrentLedgeClimb().transform.localEulerAngles.y > 180)
                    {
                        //player faced torin and was rotating to the right
                        if (debugMe)
                            Debug.Log("Player was rotating to the right");

                        animator.Play("Kill_Front");
                    }
                    else if (GetCurrentLedgeClimb().transform.localEulerAngles.y < 180 && GetCurrentLedgeClimb().transform.localEulerAngles.y > 90)
                    {
                        //player faced torin and was rotating to the left
                        if (debugMe)
                            Debug.Log("Player was rotating to the left");

                        animator.Play("Kill_Behind");
                    }

                    break;
                }
        }

        // The routine ends after one frame; the animation and any ragdoll routine go on by
        // themselves.
        yield return null;
    }

    /// <summary>
    /// After timeTillRb, spawns the front ragdoll unrotated at rbInstantiatePos and applies 40
    /// percent of killForce as an impulse, negated unless the enemy faces Left. For example,
    /// killForce (10,5,0) gives (4,2,0) when facing Left and (-4,-2,0) otherwise. The prefab needs
    /// an AddForce component, and the instance is kept in ragdoll so that a reset can destroy it.
    /// </summary>
    private IEnumerator ShowFrontRB()
    {
        yield return new WaitForSeconds(timeTillRb);
        ragdoll = Instantiate(killFrontRbPrefab, rbInstantiatePos.position, Quaternion.Euler(new Vector3(0, 0, 0)));
        ragdoll.GetComponent<AddForce>().AddRbForce(currentDirection == Direction.Left ? killForce * .4f : killForce * .4f * -1f, ForceMode.Impulse);
        yield return new WaitForSeconds(2.0f);
    }

    /// <summary>
    /// Same as ShowFrontRB with the back prefab and the full killForce, negated unless the enemy
    /// faces Left.
    /// </summary>
    private IEnumerator ShowBackRB()
    {
        yield return new WaitForSeconds(timeTillRb);
        ragdoll = Instantiate(killBehindRbPrefab, rbInstantiatePos.position, Quaternion.Euler(new Vector3(0, 0, 0)));
        ragdoll.GetComponent<AddForce>().AddRbForce(currentDirection == Direction.Left ? killForce : killForce * -1f, ForceMode.Impulse);
        yield return new WaitForSeconds(2.0f);
    }

    /// <summary>
    /// Cuts any playing idle02 sound. It clears waitFromBeginning so that a waiting enemy can move
    /// afterwards, and holds Move through wait and screaming until StopScream clears them about 1.9
    /// s later.
    /// </summary>
    private IEnumerator ScreamRoutine()
    {
        if(idle02AnimSound != null)
        {
            if (idle02AnimSound.IsPlaying)
            {
                if (debugMe)
                    Debug.Log("Stop idle 02 sound");

                idle02AnimSound.Stop();
            }
        }

        if (debugMe)
            Debug.Log("Scream! Time: " + Time.time);

        // waitFromBeginning is cleared permanently here; only a reset restores it from the
        // snapshot.
        waitFromBeginning = false;
        wait = true;
        screaming = true;
        state = "Screaming";
        SetState(ToriningenState.Scream);
        animator.SetBool("Scream", true);

        yield return StartCoroutine(StopScream());
    }

    /// <summary>
    /// The enemy keeps chasing until its x lies within 1.5 of the last seen position. With a last
    /// seen x of 10, it stops once x is in 8.5..11.5. It then ends the chase, notifies the
    /// DocksManager, screams and goes back to walking. ScreamRoutine and WaitForTimeRoutine each
    /// clear the shared wait flag when they finish, so with a scream the hold lasts about as long
    /// as the scream and not necessarily stopUntilPatrole.
    /// </summary>
    private IEnumerator StopChasingDelayed()
    {
        float offset = 1.5f;

        while (transform.position.x < lastSeenPlayerPos.x - offset || transform.position.x > lastSeenPlayerPos.x + offset)
        {
            state = "(StopChasingDelayed) run til last point";
            yield return null;
        }

        stopping = false;
        chase = false;

        DocksManager man = (DocksManager)levelManager;
        man.StopChase();

        StopRunning();
        Scream();
        WaitForTime(stopUntilPatrole);
        StartWalking();
    }

    private IEnumerator StartChasingDelayed(GameObject objectToChase)
    {
        // chase is set before any waiting, so HearedPlayer, StartChasing and Move already treat
        // the enemy as chasing while it waits out a turn or scream.
        chase = true;

        if (debugMe)
            Debug.Log("Wait for rotation " + Rotating + " Time: " + Time.time);

        // The side of the target is decided by x alone. A target at x 3 with the enemy at x 5
        // counts as Left.
        Direction lastPlayerSeenDirection = objectToChase.transform.position.x < transform.position.x ? Direction.Left : Direction.Right;
        Direction toriDirectionWhenSeen = currentDirection;

        bool debugedRot = false;

        while (Rotating || screaming)
        {
            state = "rot/scream StartChasingDelayed";

            if(debugMe && !debugedRot)
            {
                debugedRot = true;
                Debug.Log("Rotating || Screaming");
            }

            yield return null;
        }

        bool shouldRotate = false;
        bool rotated = false;

        // A target on the other side but on a different level is turned towards only after the
        // scream, and only if the same-level check below has not already turned.
        if (currentDirection != lastPlayerSeenDirection)
        {
            if (!ObjectOnSameLevel(objToChase.transform))
            {
                if (debugMe)
                    Debug.Log("Should rotate");

                shouldRotate = true;
            }
        }

        if (!levelManager.PlayerDead)
        {
            StopWalking();

            if (!killing)
            {
                if (debugMe)
                    Debug.Log("Start screaming and then chasing. Time: " + Time.time);

                yield return StartCoroutine(ScreamRoutine());
            }

            if (debugMe)
                Debug.Log("Need to check where the player is: " + ObjectOnSameLevel(objToChase.transform));

            // Position is checked again after the scream because the player may have moved behind
            // the enemy in the meantime.
            if ((objectToChase.transform.position.x < transform.position.x && currentDirection == Direction.Right) || (objectToChase.transform.position.x > transform.position.x && currentDirection == Direction.Left))
            {
                if (ObjectOnSameLevel(objToChase.transform)) // player went behind us and we need to rotate
                {
                    yield return StartCoroutine(RotateToriningenRoutine(false));
                    rotated = true;
                }
            }

            Debug.Log("<b>Used umbrella:</b> " + usedUmbrella);

            // usedUmbrella is latched by Update during the scream or while this routine is
            // pending. Consuming it drops the chase, and StartWalking also clears chase.
            if (usedUmbrella)
            {
                usedUmbrella = false;
                startChasingDelayedRunning = false;
                StartWalking();
                yield break;
            }

            // chase may have been cleared while this routine waited, for example by a hearing
            // reaction, in which case the enemy returns to walking.
            if (chase)
            {
                if (shouldRotate && !rotated)
                {
                    yield return StartCoroutine(RotateToriningenRoutine(false));
                }

                if (debugMe)
                    Debug.Log("Start chasing now! Time: " + Time.time);

                waitFromBeginning = false;
                StartRunning();
            }
            else
            {
                StartWalking();
            }
        }
        else
        {
            if (debugMe)
                Debug.Log("Cancel delayed chasing.");

            chase = false;
            objToChase = null;
        }

        // Cleared on every path that runs to the end, so StartChasing accepts the next call.
        startChasingDelayedRunning = false;
    }

    /// <summary>
    /// The Scream animator bool is held for 1.3 s and the flags for another 0.6 s, so Move stays
    /// blocked for about 1.9 s in total.
    /// </summary>
    private IEnumerator StopScream()
    {
        yield return new WaitForSeconds(1.3f);

        if (debugMe)
            Debug.Log("Stop screaming. Time: " + Time.time);

        animator.SetBool("Scream", false);
        yield return new WaitForSeconds(.6f);
        screaming = false;
        wait = false;
    }

    /// <summary>
    /// The player counts as behind when the yaw is about 270 (facing Left) and the player is to the
    /// right, or about 90 with the player to the left. chase is set true during the turn so that it
    /// skips the look phase and uses the fast turn. It is cleared afterwards because StartChasing
    /// refuses to run while chase is set.
    /// </summary>
    private IEnumerator HearedPlayerRoutine(GameObject player)
    {
        if((transform.localEulerAngles.y >= 269.9f && transform.localEulerAngles.y <= 270.1f && player.transform.position.x > transform.position.x) || (transform.localEulerAngles.y >= 89.9f && transform.localEulerAngles.y <= 90.1f && player.transform.position.x < transform.position.x))
        {
            if (!Rotating)
            {

                if (debugMe)
                    Debug.Log("Heared player, rotate");

                wait = true;
                chase = true;
                yield return StartCoroutine(RotateToriningenRoutine(false));

                if (debugMe)
                    Debug.Log("Heared player rotation done");
            }
        }

        hearedPlayer = false;
        chase = false;

        // HearedPlayer stopped walking, so this normally leads to a chase, unless something
        // restarted walking meanwhile.
        if(!walk)
            StartChasing(player);
    }

    /// <summary>
    /// An optional look phase lasts up to 3.3 s and ends early once chase is set. The turn then
    /// waits out any scream, plays a wind-up of 0.8 s (slow) or 0.4 s (fast), and turns exactly 180
    /// degrees about -Y. A chasing enemy turns three times faster. With rotationSpeed 90 at 60 fps,
    /// a slow turn moves 1.5 degrees a frame (120 frames) and a fast turn 4.5 degrees (40 frames).
    /// </summary>
    private IEnumerator RotateToriningenRoutine(bool waitBeforeRotate = true)
    {
        state = "Rotating";

        Rotating = true;

        if (waitBeforeRotate)
        {
            animator.SetBool("Look", true);
            SetState(ToriningenState.Looking);

            float waitTimer = 0f;
            while (waitTimer < 3.3f && !chase)
            {
                waitTimer += Time.deltaTime;
                yield return null;
            }

            animator.SetBool("Look", false);
        }

        while (screaming)
            yield return null;

        SetState(ToriningenState.Rotating);

        Vector3 currentRotation = transform.localEulerAngles;
        float rotatedAngles = 0f;

        // rotatedAngles is still 0 here, so a chasing enemy always gets the fast wind-up.
        if (!chase)
        {
            animator.SetBool("RotateSlow", true);
            yield return new WaitForSeconds(.8f);
        }
        else if (chase && rotatedAngles < 160)
        {
            animator.SetBool("RotateFast", true);
            yield return new WaitForSeconds(.4f);
        }

        while (rotatedAngles < 180)
        {
            if (!chase)
            {
                animator.SetBool("RotateSlow", true);
            }
            else if (chase && rotatedAngles < 160)
            {
                animator.SetBool("RotateFast", true);
            }

            float rotateBy = chase ? rotationSpeed * Time.deltaTime * 3 : rotationSpeed * Time.deltaTime;

            // The last step is trimmed so the total lands on 180. At 178 degrees with a step of
            // 4.5, only 2 more are turned.
            if (rotatedAngles + rotateBy > 180)
            {
                rotateBy = 180 - rotatedAngles;
            }

            transform.Rotate(Vector3.up, rotateBy * -1f);
            rotatedAngles += rotateBy;

            yield return null;
        }

        // The yaw is snapped onto exact side-facing values. -90 reads back as 270 in
        // localEulerAngles, which matches Update's direction test.
        if (transform.localEulerAngles.y > 89 && transform.localEulerAngles.y < 91)
            transform.localEulerAngles = new Vector3(0, 90, 0);

        if (transform.localEulerAngles.y > 269 && transform.localEulerAngles.y < 271)
            transform.localEulerAngles = new Vector3(0, -90, 0);

        animator.SetBool("RotateSlow", false);
        animator.SetBool("RotateFast", false);

        // After turning, the view box depth is shortened to the nearest clamp ahead. The centre
        // here is half the depth, without the 0.5 offset used on reset.
        float distance = GetDistanceToClosestViewClamp();
        viewTriggerBox.size = new Vector3(viewTriggerBox.size.x, viewTriggerBox.size.y, distance);
        viewTriggerBox.center = new Vector3(viewTriggerBox.center.x, viewTriggerBox.center.y, distance * .5f);

        waitBeforeRotate = false;
        wait = false;

        Rotating = false;
    }

    /// <summary>
    /// Counts down using frame time. With a time of zero or less the loop is skipped and wait is
    /// cleared in the same frame it was set.
    /// </summary>
    private IEnumerator WaitForTimeRoutine(float time)
    {
        wait = true;
        float timer = time;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        wait = false;
    }

    /// <summary>
    /// Started once per airborne phase by Update. It measures how long jumping stays true. Only
    /// landings after more than 0.2 s react: a 0.5 s pause if a jump node was hit, then, while
    /// chasing with the player behind, a 0.3 s pause and a fast 180 degree turn.
    /// </summary>
    private IEnumerator WaitForLanding()
    {
        float fallingTime = 0f;

        while (jumping)
        {
            fallingTime += Time.deltaTime;

            yield return null;
        }

        waitForLanding = false;

        if (debugMe)
            Debug.Log("Falling time: " + fallingTime);

        if (fallingTime > 0.2f)
        {
            if (hitJumpNode)
                yield return StartCoroutine(WaitForTimeRoutine(.5f));

            if (chase)
            {
                if ((transform.localEulerAngles.y >= 269.9f && transform.localEulerAngles.y <= 270.1f && player.transform.position.x > transform.position.x) || (transform.localEulerAngles.y >= 89.9f && transform.localEulerAngles.y <= 90.1f && player.transform.position.x < transform.position.x))
                {
                    if (!Rotating)
                    {

                        if (debugMe)
                            Debug.Log("Rotate");

                        wait = true;
                        yield return new WaitForSeconds(.3f);
                        yield return StartCoroutine(RotateToriningenRoutine(false));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns distanceView when no ray origin is set. Otherwise it returns the distance to the
    /// nearest hit tagged as a waypoint, view clamp or puzzle box. With an untagged hit at 12 and a
    /// ViewClampNode at 7, the result is 7.
    /// </summary>
    public float GetDistanceToClosestViewClamp()
    {
        if (rayCastOrig == null)
            return distanceView;

        float distance = distanceView;

        // RaycastAll does not return hits in distance order, so they are sorted and the nearest
        // tagged hit is used. With no tagged hit the full distanceView applies.
        RaycastHit[] rays = Physics.RaycastAll(rayCastOrig.position, rayCastOrig.forward, distanceView);
        System.Array.Sort(rays, (a, b) => a.distance.CompareTo(b.distance));

        for (int i = 0; i < rays.Length; i++)
        {
            if (rays[i].collider.gameObject.tag == "WaypointNode" || rays[i].collider.gameObject.tag == "ViewClampNode" || rays[i].collider.gameObject.tag == "PuzzleBox")
            {
                distance = rays[i].distance;
                break;
            }
        }

        return distance;
    }

    /// <summary>
    /// Casts from rayCastOrig towards the player over a length that ignores the depth offset. The
    /// enemy's position has its z replaced by the player's, so self (0,0,0) and player (4,3,2) give
    /// a length of 5. It returns true for any ViewClampNode hit, and also when no ray origin is
    /// set, which makes Update ignore the player's noise.
    /// </summary>
    public bool IsViewClampBeforePlayer()
    {
        if (rayCastOrig == null)
            return true;

        RaycastHit[] rays;
        float distance = Vector3.Distance(new Vector3(transform.position.x, transform.position.y, player.transform.position.z), player.position);
        rays = Physics.RaycastAll(rayCastOrig.position, player.position - transform.position, distance);

        for (int i = 0; i < rays.Length; i++)
        {
            if (rays[i].collider.gameObject.tag == "ViewClampNode")
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same level means within one unit vertically, inclusive: with the enemy at y 2, targets at y
    /// 1 through 3 qualify.
    /// </summary>
    public bool ObjectOnSameLevel(Transform obj)
    {
        if(obj.position.y >= transform.position.y - 1)
        {
            if(obj.position.y <= transform.position.y + 1)
            {
                return true;
            }
        }

        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && GetCurrentLedgeClimb().UseIK)
        {
        }
    }

    /// <summary>
    /// Draws the listening range, a short ray towards the player, the follow-height lines and, when
    /// set, the last seen point. It needs rayCastOrig and player to be assigned.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, listenDistance);
        Gizmos.color = Color.magenta;
        Gizmos.DrawRay(rayCastOrig.position, (player.position - transform.position).normalized * 2f);
        Gizmos.DrawRay(new Vector3(transform.position.x, transform.position.y + MaxHeightFollowOffset, transform.position.z), Vector3.right * 2.5f);
        Gizmos.DrawRay(new Vector3(transform.position.x, transform.position.y + MaxHeightFollowOffset, transform.position.z), Vector3.left * 2.5f);

        if(setLastSeenPos)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(lp, 1f);
        }
    }

    /// <summary>
    /// Checks layer 0 for the scream state, which catches a scream animation still playing after
    /// the screaming flag has been cleared.
    /// </summary>
    private bool IsScreaming()
    {
        return animator.GetCurrentAnimatorStateInfo(0).IsName("TN_Scream");
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so any blocking flag stops movement unless the enemy is
    /// jumping, which lets a jump finish, and falling while killing always stops it. A speed of -1
    /// selects the built-in speeds. A chasing jump uses a fixed 2.5. With chasingSpeed 6 and a
    /// frame time of 0.02, the enemy advances 0.12 units along its forward.
    /// </summary>
    public void Move(float speed = -1f)
    {
        if ((wait || waitFromBeginning || Rotating || screaming || IsScreaming() || levelManager.PlayerDead || killing) && !jumping || (falling && killing))
            return;

        // A patrolling enemy that has been stopped restarts its walk animation the first time it
        // moves again.
        if(!wait && !chase && !jumping)
        {
            if(!walk)
            {
                walk = true;
                animator.SetBool("Walk", walk);
            }
        }
        if (speed == -1f)
        {
            if (jumping)
            {
                transform.position += transform.forward * (chase ? 2.5f : patrolSpeed) * Time.deltaTime;
            }
            else
                transform.position += transform.forward * (chase ? chasingSpeed : patrolSpeed) * Time.deltaTime;
        }
        else
        {
            transform.position += transform.forward * speed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Idle here means neither chasing nor screaming; it gates only the idle sound timer in Update.
    /// </summary>
    private bool IsIdle()
    {
        if (!chase && !screaming)
            return true;

        return false;
    }

    /// <summary>
    /// Latched by Update when the player uses the umbrella during a scream or a pending chase, and
    /// consumed by StartChasingDelayed.
    /// </summary>
    private bool usedUmbrella;

    private void Update()
    {
        // An open popup freezes the animator and skips all of this frame's logic.
        if (CanvasManager.Instance != null && CanvasManager.Instance.OtherPopupOpen)
        {
            animator.speed = 0;
            return;
        }
        else
        {
            animator.speed = 1;
        }

        // Hearing requires the player to be within listenDistance, on the same level and running,
        // with the enemy not jumping and no view clamp between them.
        if(Vector3.Distance(transform.position, Player.transform.position) < listenDistance && ObjectOnSameLevel(Player.transform) && !jumping)
        {
            if(Vector3.Distance(transform.position, new Vector3(Player.transform.position.x, transform.position.y, transform.position.z)) <= listenDistance && PlayerBehaviour.PlayerBehaviourInstance.IsRunning())
            {
                if (!IsViewClampBeforePlayer())
                {
                    HearedPlayer(PlayerTransform.gameObject);
                }
            }

        }

        // Idle time accumulates while no idle02 sound plays. Once it reaches
        // timeBetweenIdleSounds, the next idle frame plays a random idle sound and restarts the
        // count. With the default of 2, that is about one sound every 2 s.
        if (IsIdle() && !idle02AnimSound.IsPlaying && idleSoundTimer < timeBetweenIdleSounds)
        {
            idleSoundTimer += Time.deltaTime;
        }
        else if(IsIdle() && !idle02AnimSound.IsPlaying)
        {
            idleSoundTimer = 0f;
            if (idleSounds.Count > 0)
                idleSounds[Random.Range(0, idleSounds.Count)].Play();
        }
        else if(!IsIdle())
        {
            idleSoundTimer = 0f;
        }

        // Facing comes only from a yaw near 270 (Left) or near 90 (Right). Any other yaw, such as
        // in the middle of a turn, keeps the previous direction.
        if (transform.localEulerAngles.y >= 269.9f && transform.localEulerAngles.y <= 270.1f)
        {
            currentDirection = Direction.Left;
        }

        if (transform.localEulerAngles.y >= 89.9f && transform.localEulerAngles.y <= 90.1f)
        {
            currentDirection = Direction.Right;
        }

        // The waitForLanding guard starts only one landing watcher per jump.
        if (jumping && !waitForLanding)
        {
            waitForLanding = true;
            StartCoroutine(WaitForLanding());
        }

        if(Player.UmbrellaJump)
        {
            canSeePlayer = false;
        }

        if (screaming || startChasingDelayedRunning)
        {
            if(Player.IsUsingEffect("Umbrella"))
            {
                usedUmbrella = true;
            }
        }

        // While running after a target, a climbing player ends the chase at the climb position,
        // and an umbrella jump ends it where the enemy stands. A target on the same level but
        // behind the enemy triggers a fast turn. A player at or above the follow height ends the
        // chase where the enemy stands. For example, with the enemy at y 0 and
        // MaxHeightFollowOffset 2, a player at y 2.5 ends it.
        if (chase && running)
        {
            state = "Chasing";

            if (GetCurrentLedgeClimb().UseIK)
            {
                if (debugMe)
                    Debug.Log("(ToriningenLogic) Stop chasing, player is climbing.");

                StopChasing(GetCurrentLedgeClimb().transform.position);
            }
            else if (Player.UmbrellaJump)
            {
                StopChasing(transform.position);
            }
            else if (objToChase != null && ObjectOnSameLevel(objToChase.transform))
            {
                if ((transform.localEulerAngles.y >= 269.9f && transform.localEulerAngles.y <= 270.1f && player.transform.position.x > transform.position.x) || (transform.localEulerAngles.y >= 89.9f && transform.localEulerAngles.y <= 90.1f && player.transform.position.x < transform.position.x))
                {
                    if (!Rotating)
                    {

                        if (debugMe)
                            Debug.Log("Rotate");

                        wait = true;
                        StartCoroutine(RotateToriningenRoutine(false));
                    }
                }
            }
            else if(player.transform.position.y >= transform.position.y + MaxHeightFollowOffset)
            {
                StopChasing(transform.position);
            }
        }
        else if(walk)
        {
            state = "Walking";
        }
        else
        {
            state = "Idle";
        }

    }

    /// <summary>
    /// Turns towards the given target and then waits until the active climber stops using IK. The
    /// wait ends only in a debug log.
    /// </summary>
    private IEnumerator KillPlayerAfterClimb(Transform playerPos)
    {
        yield return StartCoroutine(RotateTowardsObj(playerPos));
        StartCoroutine(WaitForClimbingDone());
    }

    private IEnumerator WaitForClimbingDone()
    {
        while (GetCurrentLedgeClimb().UseIK)
        {
            state = "Wait for climbing done";
            yield return null;
        }

        if (debugMe)
            Debug.Log("KILL");
    }

    /// <summary>
    /// Stops every coroutine on this component, leaving flags such as screaming, Rotating, wait and
    /// stopping as they were at that moment.
    /// </summary>
    public void StopCoroutines()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Turns towards yaw 90 if the target is to the right, or 270 if it is to the left, at the fast
    /// speed. The step sign comes from target minus current yaw. From 90 towards 270 the difference
    /// is 180, so the enemy turns negatively until 180 degrees have been covered. It then resizes
    /// the view box the same way as RotateToriningenRoutine.
    /// </summary>
    private IEnumerator RotateTowardsObj(Transform obj)
    {
        state = "Rotate towards obj";
        Rotating = true;
        float targetRotationY = 90f;

        if (obj.position.x < transform.position.x)
            targetRotationY = 270f;

        Vector3 currentRotation = transform.localEulerAngles;
        float rotatedAngles = 0f;
        float anglesToRotate = targetRotationY - currentRotation.y;

        if (debugMe)
            Debug.Log("Target rotation: " + targetRotationY + " angles to rotate: " + anglesToRotate);

        while (rotatedAngles < Mathf.Abs(anglesToRotate))
        {
            float rotateBy = rotationSpeed * Time.deltaTime * 3 * (anglesToRotate < 0 ? 1 : -1);

            if (rotatedAngles + rotateBy > 180)
            {
                rotateBy = 180 - rotatedAngles;
            }

            transform.Rotate(Vector3.up, rotateBy);
            rotatedAngles += Mathf.Abs(rotateBy);

            yield return null;
        }

        float distance = GetDistanceToClosestViewClamp();
        viewTriggerBox.size = new Vector3(viewTriggerBox.size.x, viewTriggerBox.size.y, distance);
        viewTriggerBox.center = new Vector3(viewTriggerBox.center.x, viewTriggerBox.center.y, distance * .5f);

        wait = false;
        Rotating = false;
    }
}
