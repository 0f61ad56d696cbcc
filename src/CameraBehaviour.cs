/*
 * Moves the camera every LateUpdate toward a tagged target plus configurable offsets, smoothing
 * each axis with SmoothDamp. Each frame ClampRayCast first casts short rays from the camera
 * against collisionMask to set the min/max bounds, then one of two follow modes runs:
 * UseCameraPosition clamps the whole desired point to those bounds, while the other mode clamps
 * only X and smooths Y and Z separately. Both modes read the player's Controller2D grounded flag
 * to decide how Y follows, and CheckLimits then applies the absolute inspector limits last. Other
 * public methods swap the post-processing profile, toggle depth of field and bloom, and change the
 * offsets at runtime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class CameraBehaviour : MonoBehaviour
{
    public bool StaticCamera = false;
    /// <summary>
    /// Velocity state for every Vector3.SmoothDamp call in both follow modes, carried across
    /// frames; the falling catch-up calls pass a smooth time of 0.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    public float y_offset = 3f;
    public float z_offset = -10f;
    [SerializeField]
    private float smooth = 0.3f;
    [SerializeField]
    private float smoothX = 0.3f;
    [SerializeField]
    private float smoothY = 0.3f;
    [SerializeField]
    private float smoothZ = 0.3f;
    /// <summary>
    /// Used twice: as the drop distance that makes OutOfRange true, and as the height added to the
    /// catch-up target while falling.
    /// </summary>
    [SerializeField]
    private float yfall_offset = 4f;
    public LayerMask collisionMask;
    public Transform MyTarget;
    /// <summary>
    /// Per-axis velocity refs for Mathf.SmoothDamp, kept between frames; z is used by the Z
    /// smoothing stored in posY.
    /// </summary>
    private float y;
    private float z;
    private float x;
    public float highestY;
    public float lowestY;
    public float x_offset;
    [SerializeField]
    private float RightStickOffSetIntensity = 1f;
    /// <summary>
    /// Each limit is subtracted from the matching raycast hit coordinate, e.g. a right wall hit at
    /// x = 10 with RightLimit 2 gives xMax = 8.
    /// </summary>
    [SerializeField]
    private float RightLimit;
    [SerializeField]
    private float LeftLimit;
    [SerializeField]
    private float ForwardLimit;
    [SerializeField]
    private float BackwardLimit;
    [SerializeField]
    private float UpLimit;
    [SerializeField]
    private float DownLimit;
    /// <summary>
    /// Absolute world bounds applied by CheckLimits after all smoothing; each side is enforced only
    /// when its own flag is set.
    /// </summary>
    [SerializeField]
    [Tooltip("Top,Down,Right,Left,Forward,Back")]
    ClampLimits LimitsEnds;

    public PostProcessingProfile ItemPsotProcessing;
    public bool UseCameraPosition;
    public bool FollowTargetZ = false;
    public bool UpdateYOnlyOnPlayerGrounded = true;
    public bool UseXOffset = false;
    /// <summary>
    /// Added to the desired position in the SmoothDamp calls; its Y is zeroed whenever the player
    /// is airborne.
    /// </summary>
    private Vector3 RightStickOffSet = Vector3.zero;

    /// <summary>
    /// Recomputed every frame by ClampRayCast; ±999 when no wall lies within 5 units, so the clamp
    /// then has no effect.
    /// </summary>
    protected float yMax, xMax, zMax, yMin, xMin, zMin;

    /// <summary>
    /// Offsets captured in Start so that ResetSetOffSet can undo SetOffSet and the per-axis
    /// setters.
    /// </summary>
    private float InitXoff;
    private float InitYoff;
    private float InitZoff;

    protected Vector3 Clamped;
    /// <summary>
    /// Its collisions.below flag is read on every follow frame, so a Controller2D has to exist once
    /// the target is found.
    /// </summary>
    private Controller2D m_PlayerController;
    protected PostProcessingProfile post;
    /// <summary>
    /// Profile that was active before ItemPostPro, restored by ItemBackPostPro.
    /// </summary>
    private PostProcessingProfile lastPost;
    protected PostProcessingBehaviour postBehaviour;

    public GameEvent GameEventOnApplyPostProcessing;
    public GameEvent GameEventOnRemovePostProcessing;

    void Awake()
    {
        // post stays null without a PostProcessingBehaviour, and the blur, bloom and item profile
        // methods all depend on it.
        postBehaviour = GetComponent<PostProcessingBehaviour>();
        if (postBehaviour != null)
        {
            post = postBehaviour.profile;
        }
    }
    void Start()
    {
        // Recorded before any runtime change so the reset has the inspector values.
        InitXoff = x_offset;
        InitYoff = y_offset;
        InitZoff = z_offset;
        if (MyTarget == null)
        {
            MyTarget = GameObject.FindGameObjectWithTag("PlayerCameraTarget").transform;
            Debug.Log("Found target (InstanceID: " + MyTarget.GetInstanceID());
        }
        m_PlayerController = FindObjectOfType<Controller2D>();
    }

    void LateUpdate()
    {
        // While the game is paused the camera does not move at all.
        if (Time.timeScale < 0.001f)
            return;

        if (StaticCamera)
            return;


        // The target is looked up again each frame while missing, and the controller is refreshed
        // together with it.
        if (MyTarget == null)
        {
            GameObject target = GameObject.FindGameObjectWithTag("PlayerCameraTarget");
            if (target)
            {
                MyTarget = target.transform;
                m_PlayerController = FindObjectOfType<Controller2D>();

            }

            // Let the user know what's going on!
            if (MyTarget == null)
            {
                Debug.LogError("PlayerCameraTarget not found!", this);
                // Exit early since we can't do anything.
                return;
            }
        }

        // Bounds must be current before the clamping below reads them.
        ClampRayCast();

        if (UseCameraPosition)
        {

            Clamped = MyTarget.position + new Vector3(x_offset, y_offset, z_offset);
            Clamped.x = Mathf.Clamp(Clamped.x, xMin, xMax);
            Clamped.y = Mathf.Clamp(Clamped.y, yMin, yMax);
            Clamped.z = Mathf.Clamp(Clamped.z, zMin, zMax);
            Vector3 desiredPosition = new Vector3(Clamped.x, Clamped.y, (Clamped.z));
            Vector3 position = new Vector3(0, 0, 0);
            if (UpdateYOnlyOnPlayerGrounded)
            {
                position = new Vector3(transform.position.x, m_PlayerController.collisions.below ? Mathf.SmoothDamp(transform.position.y, MyTarget.position.y + y_offset, ref y, smoothY) : transform.position.y, transform.position.z);
            }
            else
            {
                position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            }
            // Falling too far: the target is the camera's own position kept within ±2 of the
            // desired point, with Y raised by yfall_offset, e.g. camera y 10 and desired y 3 give
            // clamp(10, 1, 5) + 4 = 9, reached with zero smooth time.
            if (!m_PlayerController.collisions.below && OutOfRange())
            {
                position = (Vector3.SmoothDamp(transform.position, new Vector3(Mathf.Clamp(transform.position.x, desiredPosition.x - 2, desiredPosition.x + 2), Mathf.Clamp(transform.position.y, desiredPosition.y - 2, desiredPosition.y + 2) + yfall_offset, Mathf.Clamp(transform.position.z, desiredPosition.z - 2, desiredPosition.z + 2)), ref velocity, 0f));
            }
            else if (!m_PlayerController.collisions.below)
            {
                RightStickOffSet.y = 0.0f;
                if (UpdateYOnlyOnPlayerGrounded)
                {
                    desiredPosition.y = transform.position.y;
                    velocity.y = 0f;
                }
                position = Vector3.SmoothDamp(transform.position, desiredPosition + RightStickOffSet, ref velocity, smooth);
            }
            else
            {
                position = Vector3.SmoothDamp(transform.position, desiredPosition + RightStickOffSet, ref velocity, smooth);
            }
            transform.position = position;
        }
        else
        {
            // Only X is clamped to the ray bounds here; the desired Z is either the target's Z
            // plus z_offset or z_offset used as an absolute Z.
            Clamped = MyTarget.position;
            Clamped.x = Mathf.Clamp(UseXOffset ? MyTarget.position.x + x_offset : MyTarget.position.x, xMin, xMax);
            Vector3 desiredPosition = new Vector3(Clamped.x, transform.position.y, FollowTargetZ ? Clamped.z + z_offset : z_offset);
            // Despite its name, posY is the smoothed Z and uses the z velocity.
            float posY = Mathf.SmoothDamp(transform.position.z, desiredPosition.z, ref z, smoothZ);
            float posX = Mathf.SmoothDamp(transform.position.x, desiredPosition.x, ref x, smoothX);


            if (UpdateYOnlyOnPlayerGrounded)
            {
                if (m_PlayerController.collisions.below)
                {
                    float posYclamped = Mathf.SmoothDamp(transform.position.y, MyTarget.position.y + y_offset, ref y, smoothY);
                    // If SmoothDamp produced NaN the current Y is kept.
                    transform.position = new Vector3(UseXOffset ? posX : transform.position.x, float.IsNaN(posYclamped) ? transform.position.y : posYclamped, FollowTargetZ ? posY : transform.position.z);
                }
                else
                {
                    transform.position = new Vector3(UseXOffset ? posX : transform.position.x, transform.position.y, FollowTargetZ ? posY : transform.position.z);

                }
            }
            else
            {
                float posYclamped = Mathf.SmoothDamp(transform.position.y, MyTarget.position.y + y_offset, ref y, smoothY);

                transform.position = new Vector3(UseXOffset ? posX : transform.position.x, float.IsNaN(posYclamped) ? transform.position.y : posYclamped, FollowTargetZ ? posY : transform.position.z);
            }

            if (!m_PlayerController.collisions.below && OutOfRange())
            {
                // Unlike the other mode, the catch-up Y here is the target's Y plus yfall_offset
                // directly.
                transform.position = Vector3.SmoothDamp(transform.position, new Vector3(Mathf.Clamp(transform.position.x, desiredPosition.x - 2, desiredPosition.x + 2), MyTarget.position.y + yfall_offset, transform.position.z), ref velocity, 0f);
            }
            else if (!m_PlayerController.collisions.below)
            {
                RightStickOffSet.y = 0.0f;
                // This second SmoothDamp runs after the per-axis write above, so both adjustments
                // land in the same frame.
                transform.position = Vector3.SmoothDamp(transform.position, desiredPosition + RightStickOffSet, ref velocity, smooth);
            }
            else
            {
                transform.position = Vector3.SmoothDamp(transform.position, desiredPosition + RightStickOffSet, ref velocity, smooth);
            }
        }

        // Run last so the hard limits override every smoothing step.
        CheckLimits();
    }

    /// <summary>
    /// Each test reads the original position, so with Top below Down a Y between them ends at Down;
    /// the transform is written only if something changed.
    /// </summary>
    public void CheckLimits()
    {
        Vector3 temptPos = transform.position;

        if (LimitsEnds.LimitTop)
        {
            if (transform.position.y > LimitsEnds.Top)
            {
                temptPos.y = LimitsEnds.Top;
            }
        }

        if (LimitsEnds.LimitDown)
        {
            if (transform.position.y < LimitsEnds.Down)
            {
                temptPos.y = LimitsEnds.Down;
            }
        }

        if (LimitsEnds.LimitRight)
        {
            if (transform.position.x > LimitsEnds.Right)
            {
                temptPos.x = LimitsEnds.Right;
            }
        }

        if (LimitsEnds.LimitLeft)
        {
            if (transform.position.x < LimitsEnds.Left)
            {
                temptPos.x = LimitsEnds.Left;
            }
        }

        if (LimitsEnds.LimitForward)
        {
            if (transform.position.z > LimitsEnds.Forward)
            {
                temptPos.z = LimitsEnds.Forward;
            }
        }

        if (LimitsEnds.LimitBack)
        {
            if (transform.position.z < LimitsEnds.Back)
            {
                temptPos.z = LimitsEnds.Back;
            }
        }

        if (temptPos != transform.position)
            transform.position = temptPos;
    }

    public void ItemPostPro()
    {
        // Calling this twice before ItemBackPostPro overwrites lastPost with the item profile
        // itself.
        lastPost = post;
        postBehaviour.profile = ItemPsotProcessing;
        post = postBehaviour.profile;
        // Each event is raised only when one is assigned.
        if (GameEventOnApplyPostProcessing)
            GameEventOnApplyPostProcessing.Raise();
    }
    public void ItemBackPostPro()
    {
        postBehaviour.profile = lastPost;
        post = postBehaviour.profile;
        if (GameEventOnRemovePostProcessing)
            GameEventOnRemovePostProcessing.Raise();
    }

    /// <summary>
    /// Acts on the profile asset held in post, which follows the swaps made by ItemPostPro and
    /// ItemBackPostPro.
    /// </summary>
    public void StartBlur()
    {
        post.depthOfField.enabled = true;
    }
    public void StopBlur()
    {
        post.depthOfField.enabled = false;
    }

    public void StartBloom()
    {
        post.bloom.enabled = true;
    }
    public void StopBloom()
    {
        post.bloom.enabled = false;
    }

    /// <summary>
    /// 99 means leave that axis unchanged, so SetOffSet(y: 5) alters only y_offset; an offset of
    /// exactly 99 needs the single-axis setters.
    /// </summary>
    public void SetOffSet(float x = 99, float y = 99, float z = 99)
    {
        if (x != 99)
            x_offset = x;
        if (y != 99)
            y_offset = y;
        if (z != 99)
            z_offset = z;
    }

    public void ResetSetOffSet()
    {
        x_offset = InitXoff;
        y_offset = InitYoff;
        z_offset = InitZoff;
    }

    public void SetXOffSet(float x)
    {
        x_offset = x;
    }

    public void SetYOffSet(float y)
    {
        y_offset = y;
    }

    public void SetZOffSet(float z)
    {
        z_offset = z;
    }

    /// <summary>
    /// True when the target is more than yfall_offset below the camera, e.g. camera y 10 with
    /// yfall_offset 4 gives true at 5.9 and false at 6.
    /// </summary>
    bool OutOfRange()
    {
        if (MyTarget.position.y < transform.position.y - yfall_offset)
            return true;
        return false;
    }


    /// <summary>
    /// Rays of length 5 go along ±X and, only in UseCameraPosition mode, also along ±Z and ±Y,
    /// which that mode alone reads. A hit sets the bound to the hit coordinate minus the matching
    /// limit; a miss sets ±999. In the other mode the origin is lowered by 1, and Z is set to 0
    /// unless FollowTargetZ.
    /// </summary>
    void ClampRayCast()
    {
        RaycastHit hit;
        Vector3 temtPos = transform.position;
        if (!UseCameraPosition)
        {
            temtPos.y -= 1;
            if (!FollowTargetZ)
                temtPos.z = 0;
        }
        if (Physics.Raycast(temtPos, Vector3.left, out hit, 5f, collisionMask))
        {
            Debug.DrawLine(temtPos, hit.point, Color.yellow);
            xMin = hit.point.x - LeftLimit;

        }
        else
        {
            Debug.DrawRay(temtPos, Vector3.left, Color.yellow);
            xMin = -999;

        }
        if (Physics.Raycast(temtPos, Vector3.right, out hit, 5f, collisionMask))
        {
            xMax = hit.point.x - RightLimit;
            Debug.DrawLine(temtPos, new Vector2(xMax, transform.position.y), Color.cyan);

        }
        else
        {
            Debug.DrawRay(temtPos, Vector3.left, Color.cyan);
            xMax = 999;
        }
        if (UseCameraPosition)
        {

            if (Physics.Raycast(temtPos, Vector3.back, out hit, 5f, collisionMask))
            {
                zMin = hit.point.z - BackwardLimit;
                Debug.DrawLine(temtPos, hit.point, Color.green);
            }
            else
            {
                Debug.DrawRay(temtPos, Vector3.back, Color.green);
                zMin = -999;
            }
            if (Physics.Raycast(temtPos, Vector3.forward, out hit, 5f, collisionMask))
            {
                zMax = hit.point.z - ForwardLimit;
                Debug.DrawLine(temtPos, hit.point, Color.blue);
            }
            else
            {
                zMax = 999;
                Debug.DrawRay(temtPos, Vector3.forward, Color.blue);

            }
            if (Physics.Raycast(temtPos, Vector3.down, out hit, 5f, collisionMask))
            {
                yMin = hit.point.y - DownLimit;
                Debug.DrawLine(temtPos, hit.point, Color.red);
            }
            else
            {
                yMin = -999;
                Debug.DrawRay(temtPos, Vector3.down, Color.red);
            }
            if (Physics.Raycast(temtPos, Vector3.up, out hit, 5f, collisionMask))
            {
                yMax = hit.point.y - UpLimit;
                Debug.DrawLine(temtPos, hit.point, Color.yellow);
            }
            else
            {
                Debug.DrawRay(temtPos, Vector3.up, Color.yellow);
                yMax = 999;

            }
        }
    }

}
