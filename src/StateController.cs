/*
 * Drives one pluggable-AI agent by handing itself to CurrentState.UpdateState: in Update for
 * non-physics movement, and in FixedUpdate when MoveType is WithPhysics. States change through
 * TransitionToState, and each change stamps Timer and clears every trigger and collision event
 * subscriber, so actions that hook those events must subscribe again in the new state. Actions
 * move the agent through MoveInDirection, MoveToDestination and GetNextNavMeshWayPoint, which
 * share m_CurrentDestination. ResetAI restores the start position, rotation and state captured in
 * Start, and Unity physics callbacks are forwarded to the events so that asset-based actions can
 * react to them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class StateController : AIBase
{
    #region Initialization Stuffs
    [Space]
    [Header("Stats and States")]
    public EnemyStats MyEnemyStats;
    public State CurrentState;
    /// <summary>
    /// Sentinel state: TransitionToState ignores a request for this state, so a decision can mean
    /// "stay" without resetting Timer or the event subscribers.
    /// </summary>
    public State RemainState;

    /// <summary>
    /// Captured from CurrentState in Start and restored by ResetAI when ResetState is set.
    /// </summary>
    private State m_StartingState;
    #endregion

    #region Ai Stuffs
    [Space]
    [SerializeField]
    [Header("Pluggable Ai")]
    private bool m_AiActive = true;
    public bool AiActive
    {
        get
        {
            return m_AiActive;
        }

        set
        {
            m_AiActive = value;
        }
    }

    [Space]
    [Header("Reference transform")]
    public Transform Eyes;
    /// <summary>
    /// Primary target. ChaseWithNavMeshAction prefers it over SecondaryTargets whenever it is
    /// within LookRange.
    /// </summary>
    public Transform Target;

    public bool UseMultipleTargets;
    public Transform[] SecondaryTargets;

    [Space]
    [Header("Optional Stuffs")]
    public Animator MyAnimator;
    public Rigidbody MyRigidbody;

    public bool FreezeRotationX;
    public bool FreezeRotationY;
    public bool FreezeRotationZ;

    /// <summary>
    /// Euler angles in degrees, written into the local rotation for each axis whose Freeze flag is
    /// set.
    /// </summary>
    public Vector3 FreezeRotation;

    public List<Transform> WayPoints;
    public AiPath AiPath;
    public int NextWayPoint;

    public List<Transform> SpawnPoints;
    public int NextSpawnPoint;

    public FieldOfView MyFieldOfView;

    public NavMeshAgent MyNavMeshAgent;
    /// <summary>
    /// Minimum number of seconds between SetDestination calls in MoveToDestination.
    /// </summary>
    public float m_NavMeshUpdate = 0.5f;

    /// <summary>
    /// Holds the last destination given to the agent or the last corner returned by
    /// GetNextNavMeshWayPoint; both methods write it.
    /// </summary>
    private Vector3 m_CurrentDestination;
    private NavMeshPath m_CurrentPath;

    /// <summary>
    /// Time.time of the last SetDestination call, used for the m_NavMeshUpdate throttle.
    /// </summary>
    private float m_UpdateDestinationTimer;

    public UnityEvent[] MyUnityEvents;

    /// <summary>
    /// Scene objects that actions use by index. The AlleyDemon kill actions expect at least three:
    /// they scale [0] and [1] and drive an Animator on [2].
    /// </summary>
    public GameObject[] OptionalGameObjects;

    public AudioSource[] MyAudios;

    /// <summary>
    /// Selects the branch taken in MoveInDirection and decides whether the state machine ticks in
    /// Update or FixedUpdate.
    /// </summary>
    public Movement MoveType = Movement.ByPosition;
    public enum Movement
    {
        WithPhysics,
        ByPosition,
        Translation,
        WithNavMesh
    }

    public PhysicsMovementTypes PhysicsType = PhysicsMovementTypes.Velocity;
    public enum PhysicsMovementTypes
    {
        Force,
        Velocity,
        Impulse
    }
    #endregion

    #region Checks
    [HideInInspector]
    public Vector3 StartingPosition;
    [HideInInspector]
    public Quaternion StartingRotation;

    private bool m_OptionalChangeStateCondition;
    public bool OptionalChangeStateCondition
    {
        get
        {
            return m_OptionalChangeStateCondition;
        }

        set
        {
            m_OptionalChangeStateCondition = value;
        }
    }

    private bool m_InvertDriection;
    /// <summary>
    /// When this is set, ChaseAction reverses its direction and moves away from Target.
    /// </summary>
    public bool InvertDriection
    {
        get
        {
            return m_InvertDriection;
        }

        set
        {
            m_InvertDriection = value;
        }
    }

    [HideInInspector]
    public GameObject OptionalRef;
    public StateController[] StateControllersRef;
    public OptioanlFloatingNumberClass[] OptioanlFloatingNumbers;

    private Vector3 Forward
    {
        get
        {
            return transform.forward;
        }
    }
    #endregion

    #region Movement Checks
    public bool Reseteable = true;

    public bool ResetState = true;
    public bool ResetPosition = true;
    public bool ResetRotation = true;

    #endregion

    #region Gizmo Stuffs
    [Space]
    [Header("Gizmo Stuffs")]
    [SerializeField]
    private float m_WaypointsSphereRadius = 0.2f;
    [SerializeField]
    private Color m_AgroArea = new Color(0, 1, 0, 0.1f);
    [SerializeField]
    private Color m_AttackArea = new Color(1, 0, 0, 0.5f);
    #endregion

    #region Stop Ai
    private bool m_StopMoving;
    /// <summary>
    /// While true, MoveInDirection does nothing and MoveToDestination stops the NavMeshAgent.
    /// </summary>
    public bool StopMoving
    {
        get
        {
            return m_StopMoving;
        }

        set
        {
            m_StopMoving = value;
        }
    }
    #endregion

    #region For Exchange Item And For Selection Done
    [Space]
    [Header("For Item Exchange")]
    public Item RequiredItem;
    public Item ItemToGive;
    public UnityEvent EventToGive;

    public InventoryItemList RelativeInventory;

    public UnityEvent OnSelectedCorrect;
    public UnityEvent OnSelectedWrong;
    public UnityEvent OnSelectionCancel;

    [HideInInspector]
    public float Timer;
    #endregion

    #region Reset Event
    [Space]
    [Header("Stats and States")]
    public bool ResetOnEnable;
    public bool GetSetResetOnEnable
    {
        get
        {
            return ResetOnEnable;
        }

        set
        {
            ResetOnEnable = value;
        }
    }

    /// <summary>
    /// With this set, ResetAI is skipped once MyAssignedDreamUnlockableEvent has been unlocked.
    /// </summary>
    public bool CheckEventBeforeReset = false;
    public DreamUnlockableEntry MyAssignedDreamUnlockableEvent;

    public UnityEvent ResetEvent;

    private bool m_CurrentDestinadionSphere;
    #endregion

    #region Custom Collision
    [SerializeField]
    private bool m_UseCubeArea;
    #endregion

    /// <summary>
    /// Start values are read here, after OnEnable has already run once, which is why the first
    /// OnEnable skips resetting.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        StartingPosition = transform.position;
        StartingRotation = transform.rotation;
        m_StartingState = CurrentState;
    }

    private void Update()
    {
        if (!m_AiActive) return;

        // Only one of Update and FixedUpdate ticks the state. Physics movers tick in FixedUpdate
        // so that their forces and velocity are applied on the physics step.
        if (MoveType != Movement.WithPhysics)
        {
            CurrentState.UpdateState(this);
        }
    }

    private void LateUpdate()
    {
        // Runs after the state's movement and rotation and overrides only the frozen axes. It also
        // runs when the AI is inactive.
        if (FreezeRotationX || FreezeRotationY || FreezeRotationZ)
        {
            transform.localEulerAngles = new Vector3(
                FreezeRotationX ? FreezeRotation.x : transform.localEulerAngles.x,
                FreezeRotationY ? FreezeRotation.y : transform.localEulerAngles.y,
                FreezeRotationZ ? FreezeRotation.z : transform.localEulerAngles.z);
        }
    }

    private void FixedUpdate()
    {
        if (!m_AiActive) return;

        if (MoveType == Movement.WithPhysics)
        {
            CurrentState.UpdateState(this);
        }
    }

    public void TransitionToState(State m_NextState)
    {
        // OnStateChange runs before the swap, so the outgoing state's event subscribers are
        // cleared before the next state's actions add theirs.
        if (m_NextState != RemainState)
        {
            OnStateChange();
            CurrentState = m_NextState;
        }
    }

    public void OnStateChange()
    {
        Timer = Time.time;
        // Drops every trigger and collision subscriber; actions in the new state must hook the
        // events again.
        ControllerResetDelegates();
    }

    #region Tool Functions

    protected override void ResetAI()
    {
        if (!Reseteable)
        {
            return;
        }

        // Both checks return before anything changes, leaving position, state and time scale as
        // they are.
        if (CheckEventBeforeReset && GameManagerScript.Instant.HasUnlockedEvent(MyAssignedDreamUnlockableEvent.GetEvent()))
        {
            return;
        }

        if (ResetPosition)
        {
            try
            {
                Debug.Log("StateController ResetPosition. " + StartingPosition + " StartingPosition this object name: " + gameObject.name);
                transform.position = StartingPosition;
            }
            catch (Exception ex)
            {
                Debug.LogError("Error, got this exception: " + ex);
            }
        }

        if (ResetRotation)
        {
            transform.rotation = StartingRotation;
        }

        // Goes through OnStateChange so that Timer restarts and the current state's event
        // subscribers are cleared before returning to m_StartingState.
        if (ResetState)
        {
            OnStateChange();
            CurrentState = m_StartingState;
        }

        NextWayPoint = 0;

        ResetEvent.Invoke();

        AiActive = true;

        // Restores normal time, undoing the slowdown that AlleyDemonStartKillAction applies.
        Time.timeScale = 1f;
    }

    bool m_FirstEnable = true;
    private void OnEnable()
    {
        Timer = Time.time;

        // Unity calls OnEnable before Start on the first activation, when the starting values are
        // not yet captured, so only later re-enables may reset.
        if (m_FirstEnable)
        {
            m_FirstEnable = false;
            return;
        }

        if (ResetOnEnable)
        {
            ResetAI();
        }
    }

    #region Delegate Events Example

    public delegate void onTriggerEn(Collider other, StateController stateController = null);
    public event onTriggerEn OnTriggerEn;
    /// <summary>
    /// Unity physics callbacks are forwarded to the matching event, with this controller as the
    /// second argument. Nothing happens when no one has subscribed.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (OnTriggerEn != null)
        {
            OnTriggerEn(other, this);
        }
    }

    public delegate void onTriggerSt(Collider other, StateController stateController = null);
    public event onTriggerSt OnTriggerSt;
    public void OnTriggerStay(Collider other)
    {
        if (OnTriggerSt != null)
        {
            OnTriggerSt(other, this);
        }
    }

    public delegate void onTriggerEx(Collider other, StateController stateController = null);
    public event onTriggerEx OnTriggerEx;
    public void OnTriggerExit(Collider other)
    {
        if (OnTriggerEx != null)
        {
            OnTriggerEx(other, this);
        }
    }

    public delegate void onCollisionEn(Collision collision, StateController stateController = null);
    public event onCollisionEn OnCollisionEn;
    public void OnCollisionEnter(Collision collision)
    {
        if (OnCollisionEn != null)
        {
            OnCollisionEn(collision, this);
        }
    }

    public delegate void onCollisionSt(Collision collision, StateController stateController = null);
    public event onCollisionSt OnCollisionSt;
    public void OnCollisionStay(Collision collision)
    {
        if (OnCollisionSt != null)
        {
            OnCollisionSt(collision, this);
        }
    }

    public delegate void onCollisionEx(Collision collision, StateController stateController = null);
    public event onCollisionEx OnCollisionEx;
    public void OnCollisionExit(Collision collision)
    {
        if (OnCollisionEx != null)
        {
            OnCollisionEx(collision, this);
        }
    }

    public void ControllerResetDelegates()
    {
        OnCollisionEn = null;
        OnCollisionEx = null;
        OnCollisionSt = null;

        OnTriggerEn = null;
        OnTriggerSt = null;
        OnTriggerEx = null;
    }

    #endregion

    #endregion

    #region Movement options
    /// <summary>
    /// Speed is MovementSpeed minus the deceleration. With MovementSpeed 4 and 1 here, ByPosition
    /// moves 3 units per second, scaled by deltaTime; the physics modes use the same value without
    /// deltaTime. WithNavMesh has no case here, so this call moves nothing for it.
    /// </summary>
    public void MoveInDirection(Vector3 direction, float otionalSpeedDeceleration = 0)
    {
        if (m_StopMoving) return;

        switch (MoveType)
        {
            case Movement.WithPhysics:
                if (MyRigidbody == null)
                {
                    return;
                }

                switch (PhysicsType)
                {
                    case PhysicsMovementTypes.Force:
                        MyRigidbody.AddForce(direction * (MyEnemyStats.MovementSpeed - otionalSpeedDeceleration));
                        break;
                    case PhysicsMovementTypes.Velocity:
                        // Velocity overwrites the Rigidbody's whole velocity on each call,
                        // including its vertical part.
                        MyRigidbody.velocity = direction * (MyEnemyStats.MovementSpeed - otionalSpeedDeceleration);
                        break;
                    case PhysicsMovementTypes.Impulse:
                        MyRigidbody.AddForce(direction * (MyEnemyStats.MovementSpeed - otionalSpeedDeceleration), ForceMode.Impulse);
                        break;
                    default:
                        break;
                }
                break;
            case Movement.ByPosition:
                transform.position += direction * (MyEnemyStats.MovementSpeed - otionalSpeedDeceleration) * Time.deltaTime;
                break;
            case Movement.Translation:
                // Ignores the direction argument and moves along the current facing; Forward is
                // already a world vector, so it is applied in world space.
                transform.Translate(Forward * (MyEnemyStats.MovementSpeed - otionalSpeedDeceleration) * Time.deltaTime, Space.World);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets a NavMeshAgent destination with throttling. It stops the agent while StopMoving is set
    /// and resumes it otherwise, then skips an unchanged destination or a call within
    /// m_NavMeshUpdate seconds of the last update. For example, with 0.5, an update at time 10.0
    /// blocks a new destination until 10.5.
    /// </summary>
    public void MoveToDestination(Vector3 destination, float otionalSpeedDeceleration = 0)
    {
        if (MyNavMeshAgent == null)
        {
            Debug.LogError("NavMeshAgent missing!", this);
            return;
        }
        if (m_StopMoving)
        {
            if (MyNavMeshAgent.isStopped)
            {
                return;
            }
            MyNavMeshAgent.isStopped = true;
            return;
        }
        if (MyNavMeshAgent.isStopped)
        {
            MyNavMeshAgent.isStopped = false;
        }

        // GetNextNavMeshWayPoint also writes m_CurrentDestination, so a point it has just returned
        // compares equal here and SetDestination is not called.
        if (m_CurrentDestination == destination)
        {
            return;
        }

        if ((Time.time - m_UpdateDestinationTimer) < m_NavMeshUpdate)
        {
            return;
        }

        MyNavMeshAgent.SetDestination(destination);
        m_CurrentDestination = destination;
        m_UpdateDestinationTimer = Time.time;
    }

    /// <summary>
    /// Returns the next point to head for on the way to destination, starting from Eyes.position.
    /// For a complete or invalid path, both ends are snapped to the NavMesh within 100 units and
    /// the path is recalculated: two or fewer corners return destination itself, otherwise
    /// corners[1], the first turn; for example, corners [start, A, end] give A. A partial path
    /// returns corners[1] when it has more than one corner.
    /// </summary>
    public Vector3 GetNextNavMeshWayPoint(Vector3 destination, bool justForCalculations = false)
    {
        m_CurrentPath = new NavMeshPath();

        NavMesh.CalculatePath(Eyes.position, destination, NavMesh.AllAreas, m_CurrentPath);

        NavMeshHit navMeshHitOriginal;
        NavMeshHit navMeshHitTarget;

        if (m_CurrentPath.status == NavMeshPathStatus.PathComplete || m_CurrentPath.status == NavMeshPathStatus.PathInvalid)
        {
            // navMeshHitOriginal receives the nearest NavMesh point to destination, and
            // navMeshHitTarget the nearest point to Eyes.
            if (NavMesh.SamplePosition(destination, out navMeshHitOriginal, 100f, NavMesh.AllAreas))
            {
                if (NavMesh.SamplePosition(Eyes.position, out navMeshHitTarget, 100f, NavMesh.AllAreas))
                {
                    NavMesh.CalculatePath(navMeshHitTarget.position, navMeshHitOriginal.position, NavMesh.AllAreas, m_CurrentPath);
                }
                else
                {
                    NavMesh.CalculatePath(Eyes.position, navMeshHitOriginal.position, NavMesh.AllAreas, m_CurrentPath);
                }

                if (m_CurrentPath.corners.Length <= 2)
                {
                    m_CurrentDestination = destination;
                }
                else
                {
                    m_CurrentDestination = m_CurrentPath.corners[1];
                }
            }
            else
            {
                // destination is returned unchanged when no NavMesh point lies within 100 units of
                // it.
                m_CurrentDestination = destination;
            }
        }
        else
        {
            m_CurrentDestination = m_CurrentPath.corners.Length > 1 ? m_CurrentPath.corners[1] : destination;
        }

        if (justForCalculations)
        {
            m_CurrentDestinadionSphere = true;
        }

        return m_CurrentDestination;
    }
    #endregion

    #region For Selection Status
    /// <summary>
    /// Each selection method invokes its matching UnityEvent; CorrectState also logs.
    /// </summary>
    public void CorrectState()
    {
        Debug.Log("Correct!");
        OnSelectedCorrect.Invoke();
    }

    public void WrongState()
    {
        OnSelectedWrong.Invoke();
    }

    public void CancelState()
    {
        OnSelectionCancel.Invoke();
    }
    #endregion
}
