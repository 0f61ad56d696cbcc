/*
 * After a random wait, sets one animator parameter to a configured value. The wait is a float
 * drawn once per entry between minRandomTime and maxRandomTime. Time counts only after the clip
 * has played through once, or from entry when interruptRunningAnimation is set.
 */
using UnityEngine;

public class WaitRandomTime : StateMachineBehaviour
{
    private float timer;
    private float randomTime;

    [Header("Random Time Setup")]
    public float minRandomTime = 1f;
    public float maxRandomTime = 2f;

    [Header("Animator Parameter Setting")]
    public string parameterName;
    public AnimatorParameters parameterType;
    public bool interruptRunningAnimation;

    public float targetParameterFloat;
    public int targetParameterInt;
    public bool targetParameterBool;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reset on each entry because the behaviour's fields keep their values between entries.
        timer = 0;
        randomTime = Random.Range(minRandomTime, maxRandomTime);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reduces to "clip finished once, or interrupting allowed"; normalizedTime keeps growing
        // past 1 in a looping state, so counting continues.
        if (stateInfo.normalizedTime >= 1f || (stateInfo.normalizedTime < 1f && interruptRunningAnimation == true))
        {
            timer = timer + Time.deltaTime;

            // Example: wait 1.4 s, clip 0.5 s, no interrupting: the parameter is set about 1.9 s
            // after entry. From then on it is set again every frame until the state is left.
            if (timer > randomTime)
            {
                switch (parameterType)
                {

                    case AnimatorParameters.Floating:
                        animator.SetFloat(parameterName, targetParameterFloat);
                        break;
                    case AnimatorParameters.Boolean:
                        animator.SetBool(parameterName, targetParameterBool);
                        break;
                    case AnimatorParameters.Integer:
                        animator.SetInteger(parameterName, targetParameterInt);
                        break;
                    case AnimatorParameters.Trigger:
                        animator.SetTrigger(parameterName);
                        break;

                    default:
                        break;
                }

            }
        }
    }
}
