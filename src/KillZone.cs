/*
 * Handles a death zone. ResetPlayer reports the death to the LevelManager and, when the game
 * manager's own game-over is not used, fades the screen and moves the player back to the save
 * point. Separately, OnTriggerStay removes AI objects that sink below a height: it tells the docks
 * manager to stop the chase and drop them, and spawns a short-lived splash effect. The fade
 * sequence is timed by WaitForSeconds objects built in Start and watches the game manager's fade
 * image alpha to fire FadeInDone and FadeOutDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class KillZone : MonoBehaviour
{
    public LevelManager levelManager;
    public bool UseGameManagerGameOver = true;
    public float WaitTilFadeOut = 1;

    public UnityEvent FadeInDone = new UnityEvent();
    public UnityEvent FadeOutDone = new UnityEvent();

    [Header("Toriningen needs")]
    public AudioTriggerSystem splashSound;
    public DocksManager docksManager;    
    public GameObject waterSplash;

    [Header("OptionalFader setup")]
    public FadeScreenBoolean OptionalFade;
    public AudioTriggerSystem FadeSound;
    public float FadeInDelay;

    private WaitForSeconds WaitFadeIn;
    private WaitForSeconds WaitFadeOut;
    private GameObject lastSplash;
    private UnityEvent RemoveListener = new UnityEvent();

    private void Start()
    {
        // The WaitForSeconds instances are built once, so changing FadeInDelay or WaitTilFadeOut
        // after Start has no effect on the fade timing.
        WaitFadeIn = new WaitForSeconds(FadeInDelay);
        WaitFadeOut = new WaitForSeconds(WaitTilFadeOut);

        RemoveListener.AddListener(RemoveEventListener);
    }

    public void ResetPlayer()
    {
        Debug.Log("(ResetPlayer)");

        if (levelManager != null)
        {
            Debug.Log("LevelManager.PlayerDied(); UseGameManagerGameOver: " + UseGameManagerGameOver);
            levelManager.PlayerDied(true, UseGameManagerGameOver);

            if (!UseGameManagerGameOver)
            {
                // The teleport runs from FadeInDone, that is, only once the fade image is fully
                // opaque.
                FadeInDone.AddListener(ResetPl);
                StartCoroutine(FadeScreen());
            }
        }
    }

    /// <summary>
    /// Order: sound, wait FadeInDelay, start watching for full opacity, fade in, wait
    /// WaitTilFadeOut, start watching for zero alpha, fade out. Each watcher starts before its fade
    /// call, so it is already polling when the alpha begins to change.
    /// </summary>
    IEnumerator FadeScreen()
    {
        if (FadeSound != null)
        {
            FadeSound.Play();
        }

        yield return WaitFadeIn;

        StartCoroutine(WaitForFadeInDone());        

        OptionalFade.FadeTo();

        yield return WaitFadeOut;

        StartCoroutine(WaitForFadeOutDone());

        OptionalFade.FadeOut();
    }

    IEnumerator WaitForFadeInDone()
    {
        // Polls the shared fade image every frame; the event fires on the first frame that alpha
        // reaches 1.
        while (GameManagerScript.Instant.FadeImage.color.a < 1)
        {
            yield return null;
        }

        FadeInDone.Invoke();
    }

    IEnumerator WaitForFadeOutDone()
    {
        while (GameManagerScript.Instant.FadeImage.color.a > 0)
        {
            yield return null;
        }

        FadeOutDone.Invoke();        
    }

    void ResetPl()
    {
        Debug.Log("Reset the player");

        PlayerBehaviour.PlayerBehaviourInstance.transform.position = PlayerBehaviour.PlayerBehaviourInstance.MyHealth.SavePoint.position;
    }

    void RemoveEventListener()
    {
        Debug.Log("Remove all event listener");

        OptionalFade.RemoveFadeInDoneListener(FadeInDone);
        OptionalFade.RemoveFadeOutDoneListener(FadeOutDone);
    }

    private void OnTriggerStay(Collider other)
    {
        if(other.tag == "AI")
        {
            // Only AI objects below a world height of -4 count as fallen; OnTriggerStay keeps
            // checking on every physics step while they stay inside.
            if(other.transform.position.y < -4)
            {
                docksManager.StopChase();

                ToriningenLogic toriningen = other.GetComponent<ToriningenLogic>();
                if(toriningen == null)
                {
                    // Falls back to the parent for colliders on a child object; if neither has the
                    // component, null is passed to RemoveToriningen and nothing is destroyed.
                    toriningen = other.transform.parent.GetComponent<ToriningenLogic>();
                }

                docksManager.RemoveToriningen(toriningen);

                if(toriningen != null && toriningen.gameObject != null)
                {
                    Destroy(toriningen.gameObject);
                }

                if(splashSound != null)
                {
                    splashSound.Play();
                }

                // dropped into the water
                lastSplash = Instantiate(waterSplash, other.transform.position, Quaternion.identity);
                lastSplash.SetActive(true);

                // Each splash copy is destroyed after 4 seconds; lastSplash refers only to the
                // latest one.
                Destroy(lastSplash, 4f);
            }
        }
    }
}
