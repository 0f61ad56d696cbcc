using UnityEngine;

/// <summary>
/// On entering an umbrella double jump, plays the umbrella-open sound and records on
/// PlayerBehaviour where and when the umbrella jump started. Then, after UmbrellaInDelay seconds,
/// it shows the umbrella object.
/// </summary>
public class UmbrellaDoubleJump : StateMachineBehaviour
{
    private float m_Timer;
    public float UmbrellaInDelay = 0.1f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerBehaviour.PlayerBehaviourInstance.MyAudioEvents.UmbrellaSoundIn();

        m_Timer = Time.time;

        // Start height and time are recorded only on the first entry while UmbrellaJump is false;
        // later entries keep the first values, because this behaviour never clears the flag.
        if (PlayerBehaviour.PlayerBehaviourInstance.UmbrellaJump == false)
        {
            PlayerBehaviour.PlayerBehaviourInstance.StartJumpHeight = animator.transform.parent.position.y;
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaEnterTime = Time.time;
        }

        PlayerBehaviour.PlayerBehaviourInstance.UmbrellaJump = true;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Called every frame after the delay, so the umbrella object stays active while the state
        // lasts.
        if (Time.time - m_Timer > UmbrellaInDelay)
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.SetActive(true);
    }
}
