/*
 * Runs two independent timers from Start. One swaps the night object for the day object after
 * ChangeCycleAfterSeconds; the other waits fadeToBlackTime and then raises the black panel's
 * material alpha until it is opaque.
 */
using System.Collections;

using UnityEngine;

public class LastSceneCycleChange : MonoBehaviour
{
    public float fadeToBlackTime = 10;
    public GameObject NightCycle;
    public GameObject DayCycle;
    public float ChangeCycleAfterSeconds;
    public GameObject BlackPanel;


    WaitForSeconds fadeToBlackWait;
    WaitForSeconds cycleTransitionWait;
    WaitForSeconds shortWait = new WaitForSeconds(0.05f);

    Material panelMaterial;

    void Start()
    {
        // The waits are built here, so changing the delays after Start has no effect.
        fadeToBlackWait = new WaitForSeconds(fadeToBlackTime);
        cycleTransitionWait = new WaitForSeconds(ChangeCycleAfterSeconds);
        panelMaterial = BlackPanel.GetComponent<MeshRenderer>().materials[0];
        StartCoroutine(ChangeCycle());
        StartCoroutine(FadeToBlack());
    }

    IEnumerator ChangeCycle()
    {
        yield return cycleTransitionWait;
        NightCycle.SetActive(false);
        DayCycle.SetActive(true);
    }

    IEnumerator FadeToBlack()
    {
        yield return fadeToBlackWait;

        float time = 0f;
        float alpha = 0f;
        // Each pass adds 0.025 alpha and then waits 0.05 s, so reaching full black takes about 40
        // passes, roughly 2 s. Time gains only one frame's delta per pass, so at 60 fps it is near
        // 0.7 by then, and the alpha check ends the loop.
        while (time < 4f)
        {
            time += Time.deltaTime;
            if (alpha < 1f)
            {
                alpha += 0.025f;
                panelMaterial.color = new Color(0f, 0f, 0f, alpha);
                yield return shortWait;
            }
            else
            {
                break;
            }
        }
    }
}
