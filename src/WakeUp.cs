/*
 * Once its state reaches 95% normalized time outside the Room scene, raises OnWakeUP, records a
 * Sleep action, loads Room and freezes the animator. AlreadyLaunchedLoadScene is never reset here,
 * so this happens at most once per behaviour instance. Leaving the state clears
 * InputManager.DeactiveInputs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WakeUp : StateMachineBehaviour {

    bool AlreadyLaunchedLoadScene;

	public GameEvent OnWakeUP;

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)  {
        if (stateInfo.normalizedTime >= 0.95f && !AlreadyLaunchedLoadScene)
        {
            if (SceneManager.GetActiveScene().name != "Room")
            {
                OnWakeUP.Raise();
                StartHandler.SetLastAction(RoomAction.Sleep);

                GameManagerScript.Instant.LoadNewScene("Room");
                animator.speed = 0;
                AlreadyLaunchedLoadScene = true;
            }
            else
            {

            }
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.DeactiveInputs = false;
    }
}
