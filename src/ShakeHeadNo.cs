/*
 * Plays a head-shake animation and a sound delayed by 0.15 seconds, holding
 * InputManager.DeactiveInputs true for 0.983 seconds. If the object is deactivated during the
 * wait, the coroutine stops and the flag stays set.
 */
using UnityEngine;
using System.Collections;

public class ShakeHeadNo : MonoBehaviour {
    public Animator playerAnimator;
    public AudioSource AudioNo;
    // Use this for initialization
    void Start () {
	
	}
	
    public void ShakeHead()
    {
        StartCoroutine(ShakeHeadAndWait());
    }

    IEnumerator ShakeHeadAndWait()
    {
        InputManager.DeactiveInputs = true;
        playerAnimator.Play("ShakeHeadNo");
        AudioNo.PlayDelayed(0.15f);
        yield return new WaitForSeconds(0.983f);

        InputManager.DeactiveInputs = false;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
