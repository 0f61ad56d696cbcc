/*
 * Spawns splash effects for objects entering the water once the docks manager reports the player
 * dead, ignoring puzzle boxes. The first "CanBeStabbed" collider shows snakes instead, and this
 * happens only once until ResetValues is called. Other entries spawn a splash on every second
 * trigger, each delayed 0.001 s longer than the last.
 */
using System.Collections;
using UnityEngine;

public class WaterSplashHandler : MonoBehaviour {
	public DocksLightHouseManager docksManager;
    public GameObject splashPref;

    private bool hadRagdollSplash;
    private float waitTime = 0.01f;
    private bool showNextSplash = true;

    public void ResetValues() {
        waitTime = 0.001f;
        hadRagdollSplash = false;
    }

    private void OnTriggerEnter(Collider other) {
        if (docksManager.PlayerDead && other.tag != "PuzzleBox") {
            if (other.tag == "CanBeStabbed" && !hadRagdollSplash) {

                hadRagdollSplash = true;
                docksManager.ShowSnakes(other.transform.position);
            } else {
                if(showNextSplash) {
                    showNextSplash = false;
                    StartCoroutine(DoSplash(waitTime, other.transform.position));
                    waitTime += 0.001f;
                } else {
                    showNextSplash = true;
                }
            }
        }
    }

    IEnumerator DoSplash(float wait, Vector3 pos) {
        yield return new WaitForSeconds(wait);
        // Each splash is a new instance at the entry point, scaled to 0.3 and activated.
        GameObject splash = Instantiate(splashPref, pos, Quaternion.identity);
        splash.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        splash.SetActive(true);
    }
}
