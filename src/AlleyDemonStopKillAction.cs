/*
 * While no menu is open, each Act undoes the kill build-up: both eye objects shrink toward
 * EyeScale, and the Animator Fade on OptionalGameObjects[2] falls by seven times EyeScaleSpeed.x
 * per second. Time.timeScale is forced back to 1 on every frame that Fade is still positive.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenuAttribute(menuName = "PluggableAI/Actions/AlleyDemon/StopKillAction")]
public class AlleyDemonStopKillAction : AIAction
{
    public Vector3 EyeScaleSpeed;
    public Vector3 EyeScale;

    public override void Act(StateController m_Controller)
    {
        StopKill(m_Controller);
    }

    public void StopKill(StateController m_Controller)
    {
        if (GameManagerScript.Instant.IsMenuOpen()) return;

        // Only the first eye's x scale is tested. Once it reaches EyeScale.x, both eyes snap to
        // EyeScale, so a shrink step that overshoots is corrected on the next frame.
        if (m_Controller.OptionalGameObjects[0].transform.localScale.x <= EyeScale.x)
        {
            m_Controller.OptionalGameObjects[0].transform.localScale = EyeScale;
            m_Controller.OptionalGameObjects[1].transform.localScale = EyeScale;
        }
        else
        {
            m_Controller.OptionalGameObjects[0].transform.localScale -= EyeScaleSpeed * Time.deltaTime;
            m_Controller.OptionalGameObjects[1].transform.localScale -= EyeScaleSpeed * Time.deltaTime;
        }

        if (m_Controller.OptionalGameObjects[2].GetComponent<Animator>().GetFloat("Fade") > 0)
        {
            m_Controller.OptionalGameObjects[2].GetComponent<Animator>().SetFloat("Fade", m_Controller.OptionalGameObjects[2].GetComponent<Animator>().GetFloat("Fade") - EyeScaleSpeed.x * 7 * Time.deltaTime);
            Time.timeScale = 1;
        }
        else
        {
            m_Controller.OptionalGameObjects[2].GetComponent<Animator>().SetFloat("Fade", 0);
        }
    }
}
