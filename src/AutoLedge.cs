/*
 * Starts a scripted ledge climb for the object named Player while it stays in this trigger. On
 * entry it moves its own z to the player's when UpdateZPoistion is set, caches the player's
 * components, and records the entered side as a facing rotation and side flags. On each stay,
 * LedgeUpFuncition checks grab, ceiling and space, mirrors the offsets for that side, and hands
 * start, target and rotation to the animator's LedgeUpAnimatorState around the Ledge trigger.
 * LedgeUpEnd then keeps ClimbBox true for four seconds, guarded by CR.
 */
using UnityEngine;
using UnityEngine.Events;

public class AutoLedge : MonoBehaviour
{
    /// <summary>
    /// Skips both the ceiling check and the free-space cast in LedgeUpFuncition.
    /// </summary>
    public bool DisableAviableSpaceCalculation;
    /// <summary>
    /// A value of -1 sets every bit, so by default the space cast tests all layers.
    /// </summary>
    public LayerMask RayCastLayerMask = -1;
    /// <summary>
    /// Caps the space cast, so a wall beyond this distance counts as no hit; with the default 2, a
    /// wall must be at least 1.15 away for the climb to go ahead.
    /// </summary>
    public float RayDistanceForSpeceCalucaltion = 2f;
    public bool UpdateZPoistion = true;
    /// <summary>
    /// Both offsets are added to this object's position after EnteredSideOffset has mirrored them
    /// for the entered side.
    /// </summary>
    public Vector3 FinalPosOffSetRelativeToThis;
    public Vector3 StartPositionOffSetRelativeToThis;
    /// <summary>
    /// Set at each climb start and cleared four seconds later by LedgeUpEnd; this class never reads
    /// it.
    /// </summary>
    public bool ClimbBox;
    /// <summary>
    /// OnTriggerEnter tests ForwardAndBack first, while EnteredSideOffset tests LeftAndRight first.
    /// </summary>
    public bool LeftAndRight;
    public bool ForwardAndBack;
    public UnityEvent OnLedgeUp;
    public bool DrawGizmos;

    /// <summary>
    /// Side flags are written in OnTriggerEnter; LeftEnter and RightEnter change only when
    /// LeftAndRight is set.
    /// </summary>
    private bool LeftEnter;
    private bool RightEnter;
    private bool ForwardEnter;
    private bool BackEnter;
    private Vector3 m_FinalPosition;
    private Vector3 m_StartRotation;
    private Vector3 m_StartPosition;
    private Animator anim;
    private RaycastController raycastController;
    private LedgeClimb ledgeClimb;
    private Controller2D controller2D;
    private GameObject character;
    private PlayerBehaviour playerBehaviour;
    private Transform model;
    private bool CR;
    /// <summary>
    /// A single four-second wait object that every run of LedgeUpEnd reuses.
    /// </summary>
    private WaitForSeconds m_WaitForSeconds = new WaitForSeconds(4f);
        // Use this for initialization
    void Start()
    {
        // Aligns z first so the positions computed below use the moved transform.
        UpdatePositionRelativeToPlayer();
        character = GameObject.Find("Player");
        controller2D = character.GetComponent<Controller2D>();
        playerBehaviour = character.GetComponent<PlayerBehaviour>();
        model = character.transform.GetChild(0);
        anim = model.GetComponent<Animator>();
        raycastController = character.GetComponent<RaycastController>();
        ledgeClimb = model.GetComponent<LedgeClimb>();
        m_FinalPosition = FinalPosOffSetRelativeToThis + transform.position;
        m_StartPosition = StartPositionOffSetRelativeToThis + transform.position;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            // A dead player's entry is ignored, so the side flags and rotation keep their earlier
            // values.
            if (PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead == true)
            {
                return;
            }
            UpdatePositionRelativeToPlayer();
            m_FinalPosition = FinalPosOffSetRelativeToThis + transform.position;
            m_StartPosition = StartPositionOffSetRelativeToThis + transform.position;

            // Re-caches from the collider that actually entered, replacing the lookup made in
            // Start.
            character = other.gameObject;
            controller2D = character.GetComponent<Controller2D>();
            playerBehaviour = character.GetComponent<PlayerBehaviour>();
            model = character.transform.GetChild(0);
            anim = model.GetComponent<Animator>();
            raycastController = character.GetComponent<RaycastController>();
            ledgeClimb = model.GetComponent<LedgeClimb>();
            if (ForwardAndBack == true)
            {
                // A model with lower z than this object, say 2 against 5, gets rotation (0,0,0)
                // and ForwardEnter; equal z falls to 180 and BackEnter.
                if (model.position.z < transform.position.z)
                {
                    m_StartRotation = new Vector3(0, 0, 0);
                }
                else
                {
                    m_StartRotation = new Vector3(0, 180, 0);
                }
                if (m_StartRotation.y == 0)
                {
                    Debug.Log("ForwardEnter");
                    ForwardEnter = true;
                    BackEnter = false;
                }
                else
                {
                    Debug.Log("BackEnter");
                    ForwardEnter = false;
                    BackEnter = true;
                }

            }
            else
            {
                // Model x below this object's x, say 3 against 5, gives 90 and LeftEnter;
                // otherwise it gives 270 and RightEnter.
                if (model.position.x < transform.position.x)
                {
                    m_StartRotation = new Vector3(0, 90, 0);

                }
                else
                {
                    m_StartRotation = new Vector3(0, 270, 0);
                }
                if (LeftAndRight == true)
                {
                    if (m_StartRotation.y == 90)
                    {
                        LeftEnter = true;
                        RightEnter = false;
                    }
                    else
                    {
                        RightEnter = true;
                        LeftEnter = false;
                    }
                }
            }
        }
    }
    void OnTriggerStay(Collider other)
    {
        // Runs on every physics step while the player is inside, so the climb checks repeat until
        // one passes.
        if (other.name == "Player")
        {
            if (PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead == true)
            {
                return;
            }
            LedgeUpFuncition();
        }
    }

    /// <summary>
    /// Casts from the start offset raised to the target height toward the target; the distance to
    /// the first hit is the free space. It returns 9 on no hit, which always passes the 1.15 check.
    /// </summary>
    /// <summary>
    /// Entering from the left mirrors an offset's x, and entering from the front its z, so one
    /// setup serves both sides; an offset x of 1 becomes a target 1 unit left of this object.
    /// </summary>
    private Vector3 EnteredSideOffset(Vector3 offset)
    {
        // The parameter is a struct copy, so the serialized offsets are unchanged; with neither
        // flag set, or the other side entered, it comes back as given.
        if (LeftAndRight == true)
        {
            if (LeftEnter == true)
            {
                offset.x = -offset.x;
            }
        }
        else if (ForwardAndBack == true)
        {
            if (ForwardEnter == true)
            {
                offset.z = -offset.z;
            }
        }
        return offset;
    }

    private float CalculateAviableSpace()
    {
        RaycastHit m_Hit;
        var startOffset = EnteredSideOffset(StartPositionOffSetRelativeToThis);
        var finalOffset = EnteredSideOffset(FinalPosOffSetRelativeToThis);
        var forward = startOffset + transform.position;
        // Giving the origin the target's height zeroes the direction's y, so the ray runs level:
        // start (1,0,0) and final (-1,2,0) on an object at the origin cast from (1,2,0) along -x.
        forward.y = (finalOffset + transform.position).y;
        var direction = (finalOffset + transform.position) - forward;
        // Physics.Raycast normalizes the direction, so only its heading matters.
        if (Physics.Raycast(forward, direction, out m_Hit, RayDistanceForSpeceCalucaltion, RayCastLayerMask.value) == true)
        {
            Debug.DrawLine(forward, m_Hit.point, Color.red, 0.5f);
            Debug.Log(Vector3.Distance(forward, m_Hit.point));
            return Vector3.Distance(forward, m_Hit.point);
        }
        return 9;
    }
    public void UpdatePositionRelativeToPlayer()
    {
        if (UpdateZPoistion == false)
        {
            return;
        }

        var NewPos = transform.position;
        // Reads z from the static player instance, not from the cached character.
        NewPos.z = PlayerBehaviour.PlayerBehaviourInstance.transform.position.z;
        transform.position = NewPos;
    }
    public void LedgeUpFuncition()
    {
        // LeftHandIK must be set and UseIK clear; a climb sets UseIK, so later stays do not
        // restart it.
        if (ledgeClimb.LeftHandIK == true && ledgeClimb.UseIK == false)
        {
            if (DisableAviableSpaceCalculation == false)
            {
                if (raycastController.CeilingDistance() < 1.5f)
                {
                    return;
                }
                if (CalculateAviableSpace() < 0.15f + 1f)
                {
                    return;
                }
            }
            // When grounded, the climb waits for the LedgeUp input; when airborne, it starts at
            // once with the same steps.
            if (controller2D.collisions.below == true)
            {
                if (InputManager.LedgeUp)
                {
                    // The offsets are mirrored now so that the side from the latest entry applies.
                    m_FinalPosition = transform.position + EnteredSideOffset(FinalPosOffSetRelativeToThis);
                    m_StartPosition = transform.position + EnteredSideOffset(StartPositionOffSetRelativeToThis);
                    ClimbBox = true;
                    // A call while CR is set ends at once, so the four-second ClimbBox window is
                    // not extended.
                    StartCoroutine(LedgeUpEnd());
                    anim.SetBool("isJumping", false);
                    anim.GetBehaviour<LedgeUpAnimatorState>().StartingPosition = m_StartPosition;
                    anim.SetTrigger("Ledge");
                    OnLedgeUp.Invoke();
                    anim.GetBehaviour<LedgeUpAnimatorState>().TargetPosition = m_FinalPosition;
                    anim.GetBehaviour<LedgeUpAnimatorState>().TargetRotation = m_StartRotation;
                    ledgeClimb.UseIK = true;
                    // Movement and falling stay disabled here; nothing in this class turns them
                    // back on.
                    controller2D.DisableMovements = true;
                    playerBehaviour.DisableMovements = true;
                    playerBehaviour.AbleToFall = false;
                    anim.SetFloat("isMoving", 0f);
                }

            }
            else
            {

                m_FinalPosition = transform.position + EnteredSideOffset(FinalPosOffSetRelativeToThis);
                m_StartPosition = transform.position + EnteredSideOffset(StartPositionOffSetRelativeToThis);
                ClimbBox = true;
                StartCoroutine(LedgeUpEnd());
                anim.SetBool("isJumping", false);
                anim.GetBehaviour<LedgeUpAnimatorState>().StartingPosition = m_StartPosition;
                anim.SetTrigger("Ledge");
                OnLedgeUp.Invoke();
                anim.GetBehaviour<LedgeUpAnimatorState>().TargetPosition = m_FinalPosition;
                anim.GetBehaviour<LedgeUpAnimatorState>().TargetRotation = m_StartRotation;
                ledgeClimb.UseIK = true;
                controller2D.DisableMovements = true;
                playerBehaviour.DisableMovements = true;
                playerBehaviour.AbleToFall = false;
                anim.SetFloat("isMoving", 0f);
            }
        }
    }
    System.Collections.IEnumerator LedgeUpEnd()
    {
        if (CR == true) yield break;
        CR = true;
        Debug.Log("LedgeUp");
        yield return m_WaitForSeconds;
        ClimbBox = false;
        CR = false;
    }
}
