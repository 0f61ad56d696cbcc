/*
 * Runs the title menu. Awake takes the Fade component from the main camera and sets its value to
 * 0. StartBtm swaps the title canvas for the button canvas, and the next input after that starts
 * loading NextSceneName while fading out. Update also restores the event system's selection when
 * it is cleared and plays a sound whenever the selection changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public string NextSceneName;
    public GameObject CanvasMenu;
    public GameObject CanvasButtons;


    private float timer;
    public EventSystem Es;
    GameObject StarSelected;
    bool loading;
    public Slider LoadScreen;
    public Fade Fade;


    public AudioClip EndClip;
    public AudioSource MainAudioSource;

    public AudioSource Menu1;
    public AudioSource Menu2;

    public void PlayMenu1()
    {
        Menu1.Play();

    }
    public void PlayMenu2()
    {
        Menu2.Play();

    }
    
    GameObject LastSelected;
    bool firstTimeOpen = true;
   
  
    void Awake()
    {
        this.Fade = Camera.main.gameObject.GetComponent<Fade>();
        this.Fade.FadeValue = 0f;
        StarSelected = Es.firstSelectedGameObject;
    }
    
    // Update is called once per frame
    void Update()
    {
        // A cleared selection is put back to the last known one; any other change is tracked.
        if (Es.currentSelectedGameObject != StarSelected)
        {
            if (Es.currentSelectedGameObject == null)
            {
                Es.SetSelectedGameObject(StarSelected);
            }
            else
            {
                StarSelected = Es.currentSelectedGameObject;
            }
        }


        // LastSelected starts null, so the first frame always looks like a change; firstTimeOpen
        // swallows it so no sound plays on open.
        if (LastSelected != Es.currentSelectedGameObject)
        {
            if (firstTimeOpen)
            {
                firstTimeOpen = false;
            }
            else
            {
                PlayMenu2();

            }
        }

        LastSelected = Es.currentSelectedGameObject;

        // Input within 0.2 s of StartBtm is ignored, and loading lets this branch run only once.
        if (CanvasButtons.gameObject.activeSelf && Time.time - timer > 0.2f && InputManager.Any && !loading)
        {
           
                loading = true;
                MainAudioSource.Stop();
                MainAudioSource.PlayOneShot(EndClip);
                StartCoroutine(LoadBar());
                StartCoroutine(FadeOut());
           

        }
    }



    IEnumerator FadeOut()
    {
        Fade.enabled = true;

        while (this.Fade.FadeValue < 1)
        {

            // Steps of 0.1 reach 1 after ten waits, each lasting at least one frame, so the fade
            // takes about ten frames at 60 fps.
            this.Fade.FadeValue += 0.1f;
            yield return new WaitForSeconds(0.01f);


        }
    }
    IEnumerator LoadBar()
    {

        var AsyncOp = SceneManager.LoadSceneAsync(NextSceneName);

        while (!AsyncOp.isDone)
        {

            yield return null;

        }

    }
    public void StartBtm()
    {

        this.timer = Time.time;
        CanvasMenu.gameObject.SetActive(false);
        CanvasButtons.gameObject.SetActive(true);
    }

    public void ExitBtm()
    {
        Application.Quit();
    }
}
