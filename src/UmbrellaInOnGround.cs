/*
 * Runs the umbrella-opening state on the ground. On entry it shows the umbrella and plays its open
 * sound through PlayerBehaviour, or through CharacterController3D when that singleton is absent.
 * It also blocks movement input if DactivateInputs is set and raises InputManager.Umbrella. After
 * AudioStartDelay seconds it starts the UmbrellaRain found in the scene, once per entry.
 * UmbrellaOutOnGround later lowers the Umbrella flag and stops the rain.
 */
using UnityEngine;

public class UmbrellaInOnGround : StateMachineBehaviour
{
    private Vector3 m_NewPosition;
    private UmbrellaRain m_Rain;
    private float m_Timer;
    public bool DactivateInputs = true;
    public float AudioStartDelay = 1;
    bool m_IsRaining = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // PlayerBehaviour is checked first; the 3D controller is used only when no PlayerBehaviour
        // instance exists.
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.SetActive(true);
        else if(CharacterController3D.Instance != null)
            CharacterController3D.Instance.GetEffect("Umbrella").SetActive(true);

        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            PlayerBehaviour.PlayerBehaviourInstance.MyAudioEvents.UmbrellaSoundIn();
        }
        else if (CharacterController3D.Instance != null)
        {
            // On the 3D controller, the Mafurako audio events play instead whenever MafuraIsOn is
            // true.
            if(!CharacterController3D.Instance.MafurakoController.MafuraIsOn)
                CharacterController3D.Instance.MyAudioEvents.UmbrellaSoundIn();
            else
                CharacterController3D.Instance.MafurakoAudioEvents.UmbrellaSoundIn();
        }

        // Looked up in the scene on each entry; OnStateUpdate uses it to start the rain.
        m_Rain = FindObjectOfType<UmbrellaRain>();

        if (DactivateInputs == true)
        {
            InputManager.DeactiveInputs = true;
            // Zeroing LeftX stops any horizontal input already held from moving the character.
            InputManager.LeftX = 0;
        }

        InputManager.Umbrella = true;

        m_Timer = Time.time;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Applied again every frame so the lock and the Umbrella flag hold for the whole state.
        if (DactivateInputs == true)
        {
            InputManager.DeactiveInputs = true;
            InputManager.LeftX = 0;
        }
        InputManager.Umbrella = true;

        // m_IsRaining makes StartRain run once per entry, the first frame after AudioStartDelay
        // seconds.
        if (Time.time - m_Timer > AudioStartDelay && m_IsRaining == false)
        {
            m_IsRaining = true;
            m_Rain.StartRain();
            
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reset so that the next entry can start the rain again, since this behaviour's fields
        // keep their values between entries.
        m_IsRaining = false;

        // Inputs are unlocked, but InputManager.Umbrella stays true after this state ends.
        if (DactivateInputs == true)
        {
            InputManager.DeactiveInputs = false;
        }
    }
}
