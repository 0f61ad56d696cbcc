/*
 * Runs the umbrella-closing state on the ground. Entry fades out the "Rain1" sound through
 * AudioManager. Each frame it keeps inputs locked, when enabled, and keeps InputManager.Umbrella
 * false, then stops the UmbrellaRain once after AudioStopDelay seconds. Exit hides the umbrella,
 * plays its close sound with the same PlayerBehaviour or CharacterController3D choice as
 * UmbrellaInOnGround, and unlocks input.
 */
using UnityEngine;

public class UmbrellaOutOnGround : StateMachineBehaviour
{
    private UmbrellaRain m_Rain;
    private float m_Timer;
    public bool DactivateInputs = true;
    bool m_IsRaining = true;
    public float AudioStopDelay = 1;
    public float AudioFadeSpeed = 1f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_Rain = FindObjectOfType<UmbrellaRain>();
        m_Timer = Time.time;
        // Set on every entry so each entry stops the rain once.
        m_IsRaining = true;

        // The audio fade starts at once; the rain object itself is stopped later, in
        // OnStateUpdate.
        AudioManager.AudioManagerInstant.StopWithFade("Rain1", AudioFadeSpeed);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.SetActive(false);
        else if (CharacterController3D.Instance != null)
            CharacterController3D.Instance.GetEffect("Umbrella").SetActive(false);

        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            PlayerBehaviour.PlayerBehaviourInstance.MyAudioEvents.UmbrellaSoundOut();
        }
        else if (CharacterController3D.Instance != null)
        {
            // Uses the Mafurako audio events whenever MafuraIsOn is true on the 3D controller.
            if (!CharacterController3D.Instance.MafurakoController.MafuraIsOn)
                CharacterController3D.Instance.MyAudioEvents.UmbrellaSoundOut();
            else
                CharacterController3D.Instance.MafurakoAudioEvents.UmbrellaSoundOut();
        }



        if (DactivateInputs == true)
        {
            InputManager.DeactiveInputs = false;
            InputManager.LeftX = 0;
        }

        // Cleared here as well as every frame, so the flag raised by UmbrellaInOnGround is down
        // after the state ends.
        InputManager.Umbrella = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (DactivateInputs == true)
        {
            InputManager.DeactiveInputs = true;
            InputManager.LeftX = 0;
        }

        InputManager.Umbrella = false;

        // If the state ends before AudioStopDelay seconds have passed, this behaviour never calls
        // StopRain.
        if (Time.time - m_Timer > AudioStopDelay && m_IsRaining == true)
        {
            m_IsRaining = false;
            m_Rain.StopRain();

        }
    }
}
