/*
 * Places a humanoid's feet and hands with Unity's animator IK. In automatic mode, Update casts a
 * short downward ray under each foot bone and stores the ground point, a slope-aligned rotation
 * and a miss flag. OnAnimatorIK then reads those fields and blends each foot toward the ground,
 * using weights taken from the animator float parameters LeftFootIk and RightFootIk. In custom
 * mode, the inspector weights and target transforms drive the feet instead. The hands can be
 * driven the same way in either mode, and custom targets use knee and elbow hints.
 */
using UnityEngine;

public class IkHandling : MonoBehaviour {

    /// <summary>
    /// If this is left empty in the inspector, Start falls back to the Animator on this same
    /// object.
    /// </summary>
    [Header("   The player Animator (Optional)")]
    [SerializeField] private Animator m_Animator = null;

    /// <summary>
    /// Ground layers that the foot rays in AutoFootIk can hit.
    /// </summary>
    [Header("   Legs weights and targets")] [Space]
    public LayerMask SetpsLayerMask;

    /// <summary>
    /// When true, Update skips the ground rays and OnAnimatorIK uses the foot weight and target
    /// fields below instead.
    /// </summary>
    public bool UseCustomFootsPosition;
    /// <summary>
    /// One weight per limb drives the goal position, the goal rotation and the knee or elbow hint
    /// together. Unity IK weights run from 0 (pure animation) to 1 (fully on target).
    /// </summary>
    public float LeftFootWeight = 0;
    public float RightFootWeight = 0;
    public Transform LeftFootIkTarget;
    public Transform RightFootIkTarget;
    public Transform LeftKneeIkTarget;
    public Transform RightKneeIkTarget;

    [Header("   Arms weights and targets")] [Space]
    public LayerMask ArmsLayerMask;

    /// <summary>
    /// This is checked separately from the foot mode, so hand targets can be combined with either
    /// custom or automatic feet.
    /// </summary>
    public bool UseCustomHandsPosition;
    public float LeftHandWeight = 0;
    public float RightHandWeight = 0;
    public Transform LeftHandIkTarget;
    public Transform RightHandIkTarget;
    public Transform LeftElbowIkTarget;
    public Transform RightElbowIkTarget;

    /// <summary>
    /// Per-frame foot weight sent to the animator: 0 when the last ray missed, otherwise the
    /// animator parameter's value.
    /// </summary>
    private float currentFrameFootstepLeft;
    private Vector3 LeftFootPosition;
    private Quaternion LeftFootRotation;
    private Transform LeftFoot;
    /// <summary>
    /// Set by AutoFootIk when the ray under this foot found no ground. Position and rotation then
    /// keep their last hit values, but get weight 0.
    /// </summary>
    private bool LeftNotHit;

    private float currentFrameFootstepRight;
    private Vector3 RightFootPosition;
    private Quaternion RightFootRotation;
    private Transform RightFoot;
    private bool RightNotHit;

    // Use this for animator setup and variables init.
    void Start() {
        if (m_Animator == null) m_Animator = GetComponent < Animator >();
        // GetBoneTransform only resolves bones on a humanoid avatar. The cached bones are the ray
        // origins used by AutoFootIk.
        LeftFoot = m_Animator.GetBoneTransform(HumanBodyBones.LeftFoot);
        RightFoot = m_Animator.GetBoneTransform(HumanBodyBones.RightFoot);
        // Seeds the IK rotations with the bones' start pose, so the fields hold a valid rotation
        // before any ray has hit.
        LeftFootRotation = LeftFoot.rotation;
        RightFootRotation = RightFoot.rotation;
    }

    //Define forced step position for move the player with the terrain.
    void Update() {
        // Update runs before the animator evaluates, so the ground data written here is ready when
        // OnAnimatorIK reads it in the same frame.
        if (!UseCustomFootsPosition) AutoFootIk();
    }

    //Maintain the hands and feets on terrain.
    //IMPORTANT: You need to have the weights as multiple firsts then will get prefered (Hands are first because the animation overrides the feets)
    void OnAnimatorIK(int layerIndex) {
        // Unity calls OnAnimatorIK during the animation pass for each layer with IK Pass enabled.
        // IK goals take effect only when they are set from there.
        if (UseCustomHandsPosition) {
            SetArmsIk();
        }

        if (UseCustomFootsPosition) {
            SetLegsIk();
        } else {
            if (RightNotHit) {
                currentFrameFootstepRight = 0;
            } else {
                // The foot weight comes from an animator float parameter, so the animator decides
                // how strongly a foot is pulled to the ground at each moment.
                currentFrameFootstepRight = m_Animator.GetFloat("RightFootIk");
            }

            if (LeftNotHit) {
                currentFrameFootstepLeft = 0;
            } else {
                currentFrameFootstepLeft = m_Animator.GetFloat("LeftFootIk");
            }

            m_Animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, currentFrameFootstepRight);
            m_Animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, currentFrameFootstepLeft);

            // The goal is placed 0.15 world units above the ground point: a hit at y = 2.0 puts
            // the foot goal at y = 2.15.
            m_Animator.SetIKPosition
                (AvatarIKGoal.RightFoot, RightFootPosition + new Vector3(0, 0.15f, 0));
            m_Animator.SetIKPosition
                (AvatarIKGoal.LeftFoot, LeftFootPosition + new Vector3(0, 0.15f, 0));

            m_Animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, currentFrameFootstepRight);
            m_Animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, currentFrameFootstepLeft);
            // These rotations come from the surface normal found in AutoFootIk and are blended by
            // the same weight as the position.
            m_Animator.SetIKRotation(AvatarIKGoal.RightFoot, RightFootRotation);
            m_Animator.SetIKRotation(AvatarIKGoal.LeftFoot, LeftFootRotation);
        }
    }

    public void SetArmsIk() {
        SetLeftHandIk();
        SetRightHandIk();
    }

    public void SetLegsIk() {
        SetLeftFootIk();
        SetRightFootIk();
    }

    /// <summary>
    /// Needs LeftFootIkTarget and LeftKneeIkTarget assigned. The knee hint steers which way the leg
    /// bends on its way to the target.
    /// </summary>
    public void SetLeftFootIk() {
        m_Animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, LeftFootWeight);
        m_Animator.SetIKPosition(AvatarIKGoal.LeftFoot, LeftFootIkTarget.position);

        m_Animator.SetIKHintPositionWeight(AvatarIKHint.LeftKnee, LeftFootWeight);
        m_Animator.SetIKHintPosition(AvatarIKHint.LeftKnee, LeftKneeIkTarget.position);

        m_Animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, LeftFootWeight);
        m_Animator.SetIKRotation(AvatarIKGoal.LeftFoot, LeftFootIkTarget.rotation);
    }

    /// <summary>
    /// Same pattern as SetLeftFootIk, for the right leg and knee.
    /// </summary>
    public void SetRightFootIk() {
        m_Animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, RightFootWeight);
        m_Animator.SetIKPosition(AvatarIKGoal.RightFoot, RightFootIkTarget.position);

        m_Animator.SetIKHintPositionWeight(AvatarIKHint.RightKnee, RightFootWeight);
        m_Animator.SetIKHintPosition(AvatarIKHint.RightKnee, RightKneeIkTarget.position);

        m_Animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, RightFootWeight);
        m_Animator.SetIKRotation(AvatarIKGoal.RightFoot, RightFootIkTarget.rotation);
    }

    /// <summary>
    /// Same pattern for the left arm, with the elbow as the hint. It needs LeftHandIkTarget and
    /// LeftElbowIkTarget assigned.
    /// </summary>
    public void SetLeftHandIk() {
        m_Animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, LeftHandWeight);
        m_Animator.SetIKPosition(AvatarIKGoal.LeftHand, LeftHandIkTarget.position);

        m_Animator.SetIKHintPositionWeight(AvatarIKHint.LeftElbow, LeftHandWeight);
        m_Animator.SetIKHintPosition(AvatarIKHint.LeftElbow, LeftElbowIkTarget.position);

        m_Animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, LeftHandWeight);
        m_Animator.SetIKRotation(AvatarIKGoal.LeftHand, LeftHandIkTarget.rotation);
    }

    /// <summary>
    /// Same pattern for the right arm and elbow.
    /// </summary>
    public void SetRightHandIk() {
        m_Animator.SetIKPositionWeight(AvatarIKGoal.RightHand, RightHandWeight);
        m_Animator.SetIKPosition(AvatarIKGoal.RightHand, RightHandIkTarget.position);

        m_Animator.SetIKHintPositionWeight(AvatarIKHint.RightElbow, RightHandWeight);
        m_Animator.SetIKHintPosition(AvatarIKHint.RightElbow, RightElbowIkTarget.position);

        m_Animator.SetIKRotationWeight(AvatarIKGoal.RightHand, RightHandWeight);
        m_Animator.SetIKRotation(AvatarIKGoal.RightHand, RightHandIkTarget.rotation);
    }

    public void AutoFootIk() {
        RaycastHit hit1, hit2;

        Vector3 letfBoneHeight = LeftFoot.TransformPoint(Vector3.zero);
        Vector3 rightBoneHeight = RightFoot.TransformPoint(Vector3.zero);

        // Each ray starts 0.5 units above the foot bone origin and is 1 unit long, so ground is
        // found only within 0.5 units above or below the bone. For a bone at y = 1.0, the ray
        // tests from y = 1.5 down to y = 0.5.
        bool HitToLeft = Physics.Raycast(letfBoneHeight + new Vector3(0, 0.5f, 0),
            -Vector3.up, out hit1, 1, SetpsLayerMask);
        if (HitToLeft) {
            LeftFootPosition = hit1.point;
            // FromToRotation turns the character's up axis onto the surface normal and is applied
            // on top of the character's rotation. On flat ground with an upright character it is
            // identity, so the foot simply takes the character's facing.
            LeftFootRotation = Quaternion.FromToRotation(transform.up, hit1.normal) * transform.rotation;
            Debug.DrawLine(letfBoneHeight, hit1.point);
            LeftNotHit = false;
        } else {
            // Nothing is overwritten on a miss. OnAnimatorIK zeroes the weight instead, which lets
            // the animation drive the foot.
            LeftNotHit = true;
        }

        bool HitToRight = Physics.Raycast(rightBoneHeight + new Vector3(0, 0.5f, 0),
            -Vector3.up, out hit2, 1, SetpsLayerMask);
        if (HitToRight) {
            RightFootPosition = hit2.point;
            RightFootRotation = Quaternion.FromToRotation(transform.up, hit2.normal) * transform.rotation;
            Debug.DrawLine(rightBoneHeight, hit2.point);
            RightNotHit = false;
        } else {
            RightNotHit = true;
        }
    }

    public void AutoHandIk() {

    }

    /// <summary>
    /// Casts an unlimited-length ray straight down from rayStart. OutPutPosition is written only on
    /// a hit and keeps the caller's value when the method returns false.
    /// </summary>
    public bool RayHitPosition(Vector3 rayStart, LayerMask layer, ref Vector3 OutPutPosition) {
        RaycastHit hit1;

        if (Physics.Raycast(rayStart, Vector3.down, out hit1, Mathf.Infinity, layer)) {
            Debug.DrawRay(rayStart, Vector3.down, Color.magenta);
            OutPutPosition = hit1.point;
            return true;
        }

        return false;
    }
}
