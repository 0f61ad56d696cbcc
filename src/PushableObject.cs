/*
 * Lets the player push a box sideways by parenting the box's parent object to the player, then
 * returning it to its grandparent when pushing stops. Trigger callbacks run SetUpPusher to cache
 * the player's components and side, and Update checks input, facing, grounding and raycast
 * clearance each frame, then attaches or calls StopPusher. An optional LedgeZoneImproved on the
 * same object takes over for a ledge climb, after which a one-second timer delays re-attaching.
 * Fade coroutines drive a looping moving sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class PushableObject : RaycastController
{
    [Space]
    [Header( "Audio" )]
    private AudioSource m_AudioSource;
    public AudioMixerGroup MyAudioMixerGroup;
    public AudioClip BoxMovingAudioClip;
    public ScriptableFloat BoxMovingSoundSpeedIn;
    public ScriptableFloat BoxMovingSoundSpeedOut;
    public ScriptableFloat BoxMovingSoundVolume;

    public float PushSpeed = 1.2f;

    public Transform ToPush;

    public float AddictionalRaySpaceing;

    public float RayZOffeset;

    public float SideCollisionDistace = 1.0f;

    [HideInInspector]
    public bool isPushing;
    /// <summary>
    /// Shared by every instance, so IsPushing reports whichever box last ran SetUpPusher or
    /// StopPusher.
    /// </summary>
    private static bool isPushingStatic = false;

    public static bool IsPushing
    {
        get
        {
            return isPushingStatic;
        }
    }

    private Transform m_Pusher;
    private Vector3 m_StartPosition = Vector3.zero;
    private Vector3 m_PrePushPosition = Vector3.zero;
    private Vector3 m_MoveVect;

    private bool m_Left;

    /// <summary>
    /// Where the box's parent returns in StopPusher; cached in Awake and refreshed by UpdateParent.
    /// </summary>
    private Transform m_MyFather;
    private Animator m_PusherAnim;
    private PlayerBehaviour m_PusherBehaviour;
    private Controller2D m_Controller2D;
    private Transform m_PusherModelTransform;

    private LedgeZoneImproved m_LedgeZone;

    /// <summary>
    /// Time of the last ledge-up handoff, or of Awake; OnTriggerStay waits one second past it.
    /// </summary>
    private float m_LedgeTimer;

    public override void Awake()
    {
        base.Awake();
        m_MyFather = transform.parent.parent;
        m_AudioSource = GetComponent<AudioSource>();

        // A created source loops and does not auto-play, so the fade coroutines always have one to
        // drive.
        if ( m_AudioSource == null )
        {
            m_AudioSource = gameObject.AddComponent<AudioSource>();
            m_AudioSource.loop = true;
            m_AudioSource.playOnAwake = false;
        }
        
        m_AudioSource.outputAudioMixerGroup = MyAudioMixerGroup;

        m_LedgeZone = GetComponent<LedgeZoneImproved>();

        m_LedgeTimer = Time.time;        
    }

    /// <summary>
    /// Call after the box is moved under a new grandparent, or StopPusher restores it to the old
    /// one.
    /// </summary>
    public void UpdateParent()
    {
        m_MyFather = transform.parent.parent;
    }

    void OnTriggerEnter( Collider other )
    {
        if ( other.tag == "Player" )
        {
            SetUpPusher( other );
        }
    }
    void OnTriggerExit( Collider other )
    {
        if ( other.tag == "Player" )
        {
            StopPusher();
        }
    }

    void Update()
    {
        // Clears x and y rotation each frame; z is set from transform.up.z.
        transform.rotation = Quaternion.Euler( new Vector3( 0, 0, transform.up.z ) );
        if ( isPushing )
        {
            // True during the four-second ClimbBox window after a ledge-up, when pushing is held
            // off.
            bool _existAndEnabled = m_LedgeZone != null && m_LedgeZone.ClimbBox;
            if ( !InputManager.LedgeUp && !_existAndEnabled && m_Controller2D.collisions.below )
            {
                // && binds tighter than ||, so this reads (m_Left, facing 90, stick right) or (not
                // m_Left, facing 270, stick left); facing is compared exactly.
                if ( m_Left && ( m_PusherModelTransform.eulerAngles.y == 90 && InputManager.LeftX > 0 ) ||
                !m_Left && ( m_PusherModelTransform.eulerAngles.y == 270 && InputManager.LeftX < 0 ) )
                {
                    if ( m_Left )
                    {

                        // A player on the left pushes toward +x, so clearance is measured on the
                        // right; at or under SideCollisionDistace the push stops.
                        if ( RightDistance( AddictionalRaySpaceing, RayZOffeset ) > SideCollisionDistace )
                        {

                            m_PusherAnim.SetFloat( "isPushing", Mathf.Abs( InputManager.LeftX ) );
                            // Attaches once; afterwards the box rides along as the player's child.
                            if ( transform.parent.parent != m_Pusher )
                            {
                                transform.parent.gameObject.layer = 18;
                                m_PusherBehaviour.ChangeSpeed( PushSpeed );
                                m_PusherAnim.SetBool( "Push", true );
                                m_PusherAnim.Play( "Push" );
                                transform.parent.SetParent( m_Pusher );
                            }
                        }
                        else
                        {
                            StopPusher();
                        }
                    }
                    else
                    {
                        if ( LeftDistance( AddictionalRaySpaceing, RayZOffeset ) > SideCollisionDistace )
                        {

                            m_PusherAnim.SetFloat( "isPushing", Mathf.Abs( InputManager.LeftX ) );
                            if ( transform.parent.parent != m_Pusher )
                            {
                                transform.parent.gameObject.layer = 18;
                                m_PusherBehaviour.ChangeSpeed( PushSpeed );
                                m_PusherAnim.SetBool( "Push", true );
                                m_PusherAnim.Play( "Push" );
                                transform.parent.SetParent( m_Pusher );
                            }
                        }
                        else
                        {
                            StopPusher();
                        }
                    }
                }
                else
                {
                    StopPusher();
                }
            }
            else
            {
                // Ledge-up input, an open ClimbBox window or leaving the ground ends the push;
                // with ledge-up pressed the climb starts and m_LedgeTimer restarts.
                StopPusher();
                if ( InputManager.LedgeUp && m_LedgeZone != null )
                {
                    m_LedgeZone.LedgeUpFuncition();
                    m_PusherAnim.Play( "LedgeUp" );
                    m_LedgeTimer = Time.time;
                }
            }
        }
    }

    void OnTriggerStay( Collider other )
    {
        // Re-attaches after StopPusher while the player stays inside; e.g. a handoff at t=10
        // blocks this until t=11.
        if ( !isPushing )
            if ( other.tag == "Player" && !InputManager.LedgeUp )
            {
                if ( Time.time - m_LedgeTimer < 1.0f )
                    return;
                SetUpPusher( other );
            }
    }

    void SetUpPusher( Collider other )
    {
        // Runs on every attach, so the side is re-read each time: player x below box x sets
        // m_Left.
        m_PrePushPosition = transform.position;
        isPushing = true;
        isPushingStatic = true;
        m_Pusher = other.transform;
        m_StartPosition = m_Pusher.position;
        m_PusherModelTransform = m_Pusher.GetChild( 0 );
        m_PusherAnim = m_PusherModelTransform.GetComponent<Animator>();
        m_PusherBehaviour = m_Pusher.GetComponent<PlayerBehaviour>();
        m_Controller2D = m_Pusher.GetComponent<Controller2D>();
        m_Left = m_StartPosition.x < m_PrePushPosition.x;
    }

    /// <summary>
    /// Needs SetUpPusher first for the cached components; worldPositionStays true leaves the box
    /// where it was pushed.
    /// </summary>
    public void StopPusher()
    {
        transform.parent.gameObject.layer = 9;
        m_PusherBehaviour.ResetSpeed();
        m_PusherAnim.SetBool( "Push", false );
        transform.parent.SetParent( m_MyFather, true );
        isPushing = false;
        isPushingStatic = false;
    }

    /// <summary>
    /// StopAllCoroutines cancels any running fade, so fade-in and fade-out never fight over the
    /// volume.
    /// </summary>
    public void BoxSoundFadeIn()
    {
        StopAllCoroutines();
        StartCoroutine( AudioFadeInCR( BoxMovingAudioClip, BoxMovingSoundSpeedIn.MyValue, BoxMovingSoundVolume.MyValue ) );
    }

    public void BoxSoundFadeOut()
    {
        StopAllCoroutines();
        StartCoroutine( AudioFadeOutCR( BoxMovingSoundSpeedOut.MyValue, 0f ) );
    }

    /// <summary>
    /// Restarts the clip from silence and raises volume by speed per second, clamped; e.g. speed
    /// 0.5 to 1.0 takes two seconds. A finalVolume of zero or less leaves it playing silent.
    /// </summary>
    IEnumerator AudioFadeInCR( AudioClip clip, float speed = 1.0f, float finalVolume = 1.0f )
    {
        m_AudioSource.volume = 0.0f;
        m_AudioSource.clip = clip;
        m_AudioSource.Play();
        while ( m_AudioSource.volume < finalVolume )
        {
            m_AudioSource.volume += Time.deltaTime * speed;
            if ( m_AudioSource.volume >= finalVolume )
            {
                m_AudioSource.volume = finalVolume;
            }
            yield return null;
        }
    }

    /// <summary>
    /// E.g. volume 0.8 at speed 2 reaches 0 in 0.4 s; playback stops only when the target is
    /// exactly 0.
    /// </summary>
    IEnumerator AudioFadeOutCR( float speed = 1.0f, float finalVolume = 0.0f )
    {
        while ( m_AudioSource.volume > finalVolume )
        {
            m_AudioSource.volume -= Time.deltaTime * speed;
            if ( m_AudioSource.volume <= finalVolume )
            {
                m_AudioSource.volume = finalVolume;
            }
            yield return null;
        }
        if ( finalVolume == 0f )
        {
            m_AudioSource.Stop();
        }
    }
}
