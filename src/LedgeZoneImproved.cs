using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LedgeZoneImproved : MonoBehaviour
{
    [SerializeField]
    public LayerMask RayCastLayerMask = -1;
    public bool DisableAviableSpaceCalculation;
    public float RayDistanceForSpeceCalucaltion = 2;
    public bool UpdateZPoistion = true;
    public Vector3 FinalPosOffSetRelativeToThis;
    public Vector3 StartPositionOffSetRelativeToThis;
    public bool ClimbBox;
    public bool LeftAndRight;
    public bool ForwardAndBack;
    public UnityEvent OnLedgeUp;
    public bool Resize;
    public bool DrawGizmos;

    bool LeftEnter;
    bool RightEnter;

    bool ForwardEnter;
    bool BackEnter;

    private Vector3 m_FinalPosition;
    private Vector3 m_StartRotation;
    private Vector3 m_StartPosition;

    Animator anim;
    RaycastController raycastController;
    LedgeClimb ledgeClimb;
    Controller2D controller2D;
    GameObject character;
    PlayerBehaviour playerBehaviour;
    Transform model;

    WaitForSeconds m_WaitForSeconds = new WaitForSeconds( 4 );

    bool CR;

    void Start()
    {
        UpdatePositionRelativeToPlayer();

        character = GameObject.Find( "Player" );
        controller2D = character.GetComponent<Controller2D>();
        playerBehaviour = character.GetComponent<PlayerBehaviour>();
        model = character.transform.GetChild( 0 );
        anim = model.GetComponent<Animator>();
        raycastController = character.GetComponent<RaycastController>();
        ledgeClimb = model.GetComponent<LedgeClimb>();
        m_FinalPosition = FinalPosOffSetRelativeToThis + transform.position;
        m_StartPosition = StartPositionOffSetRelativeToThis + transform.position;
    }

    void OnTriggerEnter( Collider other )
    {
        if ( other.name == "Player" )
        {
            if ( PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead )
                return;

            UpdatePositionRelativeToPlayer();
            m_FinalPosition = FinalPosOffSetRelativeToThis + transform.position;
            m_StartPosition = StartPositionOffSetRelativeToThis + transform.position;

            character = other.gameObject;
            controller2D = character.GetComponent<Controller2D>();
            playerBehaviour = character.GetComponent<PlayerBehaviour>();
            model = character.transform.GetChild( 0 );
            anim = model.GetComponent<Animator>();
            raycastController = character.GetComponent<RaycastController>();
            ledgeClimb = model.GetComponent<LedgeClimb>();
            if ( ForwardAndBack )
            {
                m_StartRotation = model.position.z < transform.position.z ? new Vector3( 0, 0, 0 ) : new Vector3( 0, 180, 0 );
                if ( m_StartRotation.y == 0 )
                {
                    Debug.Log( "ForwardEnter" );
                    ForwardEnter = true;
                    BackEnter = false;
                }
                else
                {
                    Debug.Log( "BackEnter" );
                    ForwardEnter = false;
                    BackEnter = true;
                }
            }
            else
            {
                m_StartRotation = model.position.x < transform.position.x ? new Vector3( 0, 90f, 0 ) : new Vector3( 0, 270f, 0 );
                if ( !LeftAndRight )
                    return;

                if ( m_StartRotation.y == 90 )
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

    void OnTriggerStay( Collider other )
    {
        if ( other.name == "Player" )
        {
            if ( PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead )
                return;

            LedgeUpFuncition();
        }
    }

    /// <summary>
    /// Entering from the left mirrors an offset's x, and entering from the front its z, so one
    /// setup serves both sides.
    /// </summary>
    Vector3 EnteredSideOffset( Vector3 offset )
    {
        if ( LeftAndRight )
        {
            if ( LeftEnter )
                offset.x = -offset.x;
        }
        else if ( ForwardAndBack && ForwardEnter )
        {
            offset.z = -offset.z;
        }
        return offset;
    }

    float CalculateAviableSpace()
    {
        Vector3 startOffset = EnteredSideOffset( StartPositionOffSetRelativeToThis );
        Vector3 finalOffset = EnteredSideOffset( FinalPosOffSetRelativeToThis );
        Vector3 newRayStartPosition = startOffset + transform.position;
        newRayStartPosition.y = ( finalOffset + transform.position ).y;
        Vector3 newDir = ( finalOffset + transform.position ) - newRayStartPosition;
        RaycastHit hit;
        Physics.Raycast( newRayStartPosition, newDir, out hit, RayDistanceForSpeceCalucaltion, RayCastLayerMask.value );
        if ( hit.collider != null )
        {
            Debug.DrawLine( newRayStartPosition, hit.point, Color.red, 0.5f );
            Debug.Log( Vector3.Distance( newRayStartPosition, hit.point ) );
            return Vector3.Distance( newRayStartPosition, hit.point );
        }
        return 9;
    }


#if UNITY_EDITOR
    void OnDrawGizmosSelected()
    {
        if ( DrawGizmos )
        {
            UpdatePositionRelativeToPlayer();

            Vector3 newRayStartPosition = StartPositionOffSetRelativeToThis + transform.position;
            newRayStartPosition.y = ( FinalPosOffSetRelativeToThis + transform.position ).y;

            Debug.DrawLine( StartPositionOffSetRelativeToThis + transform.position, FinalPosOffSetRelativeToThis + transform.position, Color.red );

            Debug.DrawRay( newRayStartPosition, ( FinalPosOffSetRelativeToThis + transform.position ) - newRayStartPosition, Color.blue );
        }
    }
#endif

    public void UpdatePositionRelativeToPlayer()
    {
        if ( !UpdateZPoistion )
            return;

        Vector3 newPos = transform.position;
        newPos.z = PlayerBehaviour.PlayerBehaviourInstance.transform.position.z;
        transform.position = newPos;
    }

    public void LedgeUpFuncition()
    {
        if ( ledgeClimb.LeftHandIK && !ledgeClimb.UseIK )
        {
            if ( !DisableAviableSpaceCalculation )
            {
                if ( raycastController.CeilingDistance() < 1.5f ) return;
                if ( CalculateAviableSpace() < 1.15f )
                {
                    return;
                }
            }
            if ( controller2D.collisions.below )
            {
                if ( InputManager.LedgeUp )
                {



                    m_FinalPosition = transform.position + EnteredSideOffset( FinalPosOffSetRelativeToThis );
                    m_StartPosition = transform.position + EnteredSideOffset( StartPositionOffSetRelativeToThis );

                    ClimbBox = true;
                    StartCoroutine( LedgeUpEnd() );
                    anim.SetBool( "isJumping", false );
                    anim.GetBehaviour<LedgeUpAnimatorState>().StartingPosition = m_StartPosition;
                    anim.SetTrigger( "Ledge" );
                    OnLedgeUp.Invoke();
                    anim.GetBehaviour<LedgeUpAnimatorState>().TargetPosition = m_FinalPosition;
                    anim.GetBehaviour<LedgeUpAnimatorState>().TargetRotation = m_StartRotation;

                    ledgeClimb.UseIK = true;
                    controller2D.DisableMovements = true;
                    playerBehaviour.DisableMovements = true;
                    playerBehaviour.AbleToFall = false;
                    anim.SetFloat( "isMoving", 0.0f );

                }
            }
            else
            {
                m_FinalPosition = transform.position + EnteredSideOffset( FinalPosOffSetRelativeToThis );
                m_StartPosition = transform.position + EnteredSideOffset( StartPositionOffSetRelativeToThis );

                ClimbBox = true;
                StartCoroutine( LedgeUpEnd() );
                anim.SetBool( "isJumping", false );
                anim.GetBehaviour<LedgeUpAnimatorState>().StartingPosition = m_StartPosition;
                anim.SetTrigger( "Ledge" );
                OnLedgeUp.Invoke();
                anim.GetBehaviour<LedgeUpAnimatorState>().TargetPosition = m_FinalPosition;
                anim.GetBehaviour<LedgeUpAnimatorState>().TargetRotation = m_StartRotation;

                ledgeClimb.UseIK = true;
                controller2D.DisableMovements = true;
                playerBehaviour.DisableMovements = true;
                playerBehaviour.AbleToFall = false;
                anim.SetFloat( "isMoving", 0.0f );

            }
        }
    }

    IEnumerator LedgeUpEnd()
    {
        if ( CR )
            yield break;
        CR = true;
        Debug.Log( "LedgeUp" );
        yield return m_WaitForSeconds;
        ClimbBox = false;
        CR = false;
    }
}
