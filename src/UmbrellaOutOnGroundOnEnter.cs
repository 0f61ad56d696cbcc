/*
 * Closes the umbrella all at once on entry: it stops the UmbrellaRain in the scene, fades "Rain1"
 * through AudioManager, and plays the close sound through PlayerBehaviour, with no delay and no
 * CharacterController3D path.
 */
using UnityEngine;

public class UmbrellaOutOnGroundOnEnter : StateMachineBehaviour
{
    private UmbrellaRain m_Rain;
    public float AudioFadeSpeed = 1f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_Rain = FindObjectOfType<UmbrellaRain>();
        m_Rain.StopRain();

        AudioManager.AudioManagerInstant.StopWithFade("Rain1", AudioFadeSpeed);
        PlayerBehaviour.PlayerBehaviourInstance.MyAudioEvents.UmbrellaSoundOut();


    }
}
