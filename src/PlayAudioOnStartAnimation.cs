/*
 * Each time the state is entered, searches the scene for the object named "Player" and plays its
 * AudioSource with whatever clip that source already holds.
 */
using UnityEngine;

public class PlayAudioOnStartAnimation : StateMachineBehaviour
{
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject.Find("Player").GetComponent<AudioSource>().Play();

        
    }

}
