/*
 * Turns stick and jump input into commands on the PlayerBehaviour singleton once per frame. The
 * horizontal axis is reduced to three levels (run, walk or idle) and passed to
 * SetDirectionalInput. In three-dimensional mode the full stick is also written to
 * MovementVector3D. A jump is requested only on a press edge, and only while the animator is in a
 * grounded state. ForceInput replaces the live horizontal axis with forcedInput, and lastJumpInput
 * carries the previous frame's button state for edge detection.
 */
using UnityEngine;
[RequireComponent(typeof(PlayerBehaviour))]
public class PlayerInput : MonoBehaviour
{
    private static PlayerInput m_PlayerInput;

    public bool DisableRun;
    public bool DisableJump;
    bool lastJumpInput;
    float xApp;
    float zApp;

    private Vector3 directionalInput;

    public bool ForceInput;
    public bool UseForwardAndBack;
    public float forcedInput;

    /// <summary>
    /// Lazily finds the first PlayerInput in the scene and caches it; if none exists it logs an
    /// error and returns null.
    /// </summary>
    public static PlayerInput Instance
    {
        get
        {
            if (!m_PlayerInput)
            {
                m_PlayerInput = FindObjectOfType(typeof(PlayerInput)) as PlayerInput;

                if (!m_PlayerInput)
                {
                    Debug.LogError("There needs to be one active PlayerInput script on your character.");
                }

            }

            return m_PlayerInput;
        }
    }

    void Start()
    {
        lastJumpInput = false;
    }

    void Update()
    {
        // While paused, nothing is read and lastJumpInput is not updated, so a jump held through
        // the pause can register as a new press on resume.
        if (Time.timeScale == 0)
            return;
        xApp = InputManager.LeftX;
        if (ForceInput)
            xApp = forcedInput;
        if (PlayerBehaviour.PlayerBehaviourInstance.ThreeDimensions)
        {
            if (ForceInput)
            {
                // UseForwardAndBack moves the forced value onto the z axis and drops x; otherwise
                // the forced value replaces x and the live LeftY is kept.
                if (UseForwardAndBack)
                    PlayerBehaviour.PlayerBehaviourInstance.MovementVector3D = new Vector3(0, 0, forcedInput);
                else
                    PlayerBehaviour.PlayerBehaviourInstance.MovementVector3D = new Vector3(forcedInput, 0, InputManager.LeftY);
            }
            else
            {
                PlayerBehaviour.PlayerBehaviourInstance.MovementVector3D = new Vector3(InputManager.LeftX, 0, InputManager.LeftY);
            }
        }

        // Worked values: xApp -0.95 gives (-1,0,0), or (-0.3,0,0) when DisableRun is set; 0.5
        // gives (0.3,0,0); 0.2 gives zero.
        if (Mathf.Abs(xApp) > 0.9f && !DisableRun)
        {
            directionalInput = new Vector3(Mathf.Sign(xApp) * 1f, 0);
        }
        else if (Mathf.Abs(xApp) >= 0.3f)
        {
            directionalInput = new Vector3(Mathf.Sign(xApp) * 0.3f, 0);
        }
        else
        {
            directionalInput = new Vector3(0, 0, 0);
        }
        PlayerBehaviour.PlayerBehaviourInstance.SetDirectionalInput(directionalInput);

        // Each early return below skips the lastJumpInput update at the end of the method.
        if(CheckItems())
        {
            return;
        }

        if (PlayerBehaviour.PlayerBehaviourInstance.IsCrawl)
            return;

        if (DisableJump)
            return;

        // Combined with the InputManager.Jump check below, this acts only on the frame the button
        // changes from released to pressed.
        if (InputManager.Jump != lastJumpInput)
        {
            // Jumps are accepted only in these layer-0 states or transitions.
            if (PlayerBehaviour.PlayerBehaviourInstance.Anim.GetAnimatorTransitionInfo(0).IsName("Fall -> MovingLocomotion") ||
                 PlayerBehaviour.PlayerBehaviourInstance.Anim.GetAnimatorTransitionInfo(0).IsName("Jump -> Land") ||
                 PlayerBehaviour.PlayerBehaviourInstance.Anim.GetCurrentAnimatorStateInfo(0).IsName("MovingLocomotion") ||
                 PlayerBehaviour.PlayerBehaviourInstance.Anim.GetCurrentAnimatorStateInfo(0).IsName("WaterMovingLocomotion") ||
                 PlayerBehaviour.PlayerBehaviourInstance.Anim.GetCurrentAnimatorStateInfo(0).IsName("Land") ||
                 PlayerBehaviour.PlayerBehaviourInstance.Anim.GetAnimatorTransitionInfo(0).IsName("Land -> MovingLocomotion"))
            {
                if (InputManager.Jump && !InputManager.SkipCurrentJump)
                {
                    PlayerBehaviour.PlayerBehaviourInstance.OnJumpInputDown(0);

                }
            }
        }



        lastJumpInput = InputManager.Jump;

    }

    /// <summary>
    /// True when any of the six held-item objects is active; while true, crawl and jump handling
    /// are skipped.
    /// </summary>
    bool CheckItems()
    {
        return (PlayerBehaviour.PlayerBehaviourInstance.TemariItem.activeSelf ||
                PlayerBehaviour.PlayerBehaviourInstance.LanternItem.activeSelf || 
                PlayerBehaviour.PlayerBehaviourInstance.KnifeItem.activeSelf||
                PlayerBehaviour.PlayerBehaviourInstance.HamsaItem.activeSelf || 
                PlayerBehaviour.PlayerBehaviourInstance.FluteItem.activeSelf || 
                PlayerBehaviour.PlayerBehaviourInstance.KokeshiItem.activeSelf);
    }
}
