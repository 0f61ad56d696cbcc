/*
 * While no menu is open, each Act grows both eye objects (OptionalGameObjects[0] and [1]) by
 * EyeScaleSpeed per second. It also raises the Fade float on the Animator of
 * OptionalGameObjects[2] by six times EyeScaleSpeed.x per second and eases Time.timeScale down
 * toward 0.1 until Fade passes 1, after which Fade is pinned at 1.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "PluggableAI/Actions/AlleyDemon/StartKillAction")]
public class AlleyDemonStartKillAction : AIAction
{
    public Vector3 EyeScaleSpeed;

    public override void Act(StateController m_Controller)
    {
        StartKill(m_Controller);
    }

    public void StartKill(StateController m_Controller)
    {
        if (GameManagerScript.Instant.IsMenuOpen()) return;


        m_Controller.OptionalGameObjects[0].transform.localScale += EyeScaleSpeed * Time.deltaTime;
        m_Controller.OptionalGameObjects[1].transform.localScale += EyeScaleSpeed * Time.deltaTime;

        if (m_Controller.OptionalGameObjects[2].GetComponent<Animator>().GetFloat("Fade") <= 1)
        {
            m_Controller.OptionalGameObjects[2].GetComponent<Animator>().SetFloat("Fade", m_Controller.OptionalGameObjects[2].GetComponent<Animator>().GetFloat("Fade") + EyeScaleSpeed.x * 6 * Time.deltaTime);


            // Clamps the slowdown at 0.1. With timeScale 0.15 and deltaTime 0.1, the result 0.05
            // would fall below the floor, so 0.1 is set instead; deltaTime itself shrinks as
            // timeScale drops.
            if ((Time.timeScale - Time.deltaTime) <= 0.1f)
            {
                Time.timeScale = 0.1f;
            }
            else
            {
                Time.timeScale -= Time.deltaTime;
            }
        }
        else
        {
            m_Controller.OptionalGameObjects[2].GetComponent<Animator>().SetFloat("Fade", 1);
        }
    }
}
