using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameMenu : MonoBehaviour
{
    //Inspector variables
    public GameObject StarSelected, MainButtons, SettingsButtons, AudioButtons, LanguageButtons, ControlsButtons;

    //Systems variables
    private EventSystem Es;
    private CanvasShow canvasShow;

    //Getting needed components
    void Awake()
    {
        Es = FindObjectOfType<EventSystem>();
        canvasShow = FindObjectOfType<CanvasShow>();
    }

    void Start()
    {
        //Setting initial selected object
        Es.SetSelectedGameObject(StarSelected);
    }

    void OnEnable()
    {
        SettingsButtons.SetActive(false);
        AudioButtons.SetActive(false);
        LanguageButtons.SetActive(false);
        ControlsButtons.SetActive(false);
        MainButtons.SetActive(true);

        // Clears the selection and waits a frame before selecting again, so the EventSystem
        // redraws the highlight on the re-enabled button.
        StartCoroutine(HighlightButton());
    }

    void OnDisable()
    {
        canvasShow.enabled = true;
    }

    //Updated way of showing which button is selected
    void Update()
    {

        // The last selected button is kept so that a click on empty space does not leave nothing
        // highlighted.
        if (Es.currentSelectedGameObject != StarSelected)
        {
            //If nothing is selected
            if (Es.currentSelectedGameObject == null)
            {
                //Go back to default highlight
                Es.SetSelectedGameObject(StarSelected);
            }

            //If we are seleting a new button
            else
            {
                // Following the current selection means the next opening highlights the last
                // button used.
                StarSelected = Es.currentSelectedGameObject;
            }
        }
    }

    IEnumerator HighlightButton()
    {
        //Reset selected
        Es.SetSelectedGameObject(null);
        //Wait one frame
        yield return new WaitForEndOfFrame();
        //Highlight button
        Es.SetSelectedGameObject(StarSelected);
    }
}
