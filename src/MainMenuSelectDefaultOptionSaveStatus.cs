/*
 * Keeps the menu selection on a fixed set of buttons and picks the default according to whether
 * any save exists. OnEnable checks slots 1 to 5 through GameManagerScript and chooses
 * DefaultOptionToSelectNoSave only when all five are empty, otherwise DefaultOptionToSelectSave.
 * It then runs HighlightButton. From there the logic matches MainMenuSelectDefaultOption: Update
 * keeps any selection listed in SelectableObjects and otherwise reselects the default, or the
 * first active listed object if the default is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuSelectDefaultOptionSaveStatus : MonoBehaviour
{
    public GameObject MainButtonsPanel;
    public GameObject DefaultOptionToSelectSave;
    public GameObject DefaultOptionToSelectNoSave;

    /// <summary>
    /// Chosen in OnEnable, which runs before Start, so Start selects the chosen button.
    /// </summary>
    GameObject DefaultOptionToSelect;
    public GameObject[] SelectableObjects;

    EventSystem Es;
    CanvasShow canvasShow;
    GameObject lastSelected;
    bool firstTime = true;

    void Awake()
    {
        Es = FindObjectOfType<EventSystem>();
        canvasShow = FindObjectOfType<CanvasShow>();
    }
    private void Start()
    {
        Es.SetSelectedGameObject(DefaultOptionToSelect);
        lastSelected = DefaultOptionToSelect;
    }
    // Update is called once per frame
    void Update()
    {
        if (MainButtonsPanel.activeSelf)
        {
            // Check for selection change
            if ((Es.currentSelectedGameObject == null ||
                Es.currentSelectedGameObject != lastSelected))
            {
                // A null selection fails this test too, so a lost selection is restored.
                if (!GameObjectIsValidSelectable(Es.currentSelectedGameObject))
                {
                    StartCoroutine(HighlightButton());
                }
                else
                {
                    lastSelected = Es.currentSelectedGameObject;
                }

            }
        }

    }
    private void OnEnable()
    {
        // Evaluation stops at the first non-empty slot; e.g. a save only in slot 4 makes the
        // fourth check false, so the save default is used.
        if(GameManagerScript.Instant.IsSaveSlotEmpty(1) && GameManagerScript.Instant.IsSaveSlotEmpty(2) &&
            GameManagerScript.Instant.IsSaveSlotEmpty(3) && GameManagerScript.Instant.IsSaveSlotEmpty(4) &&
            GameManagerScript.Instant.IsSaveSlotEmpty(5))
        {
            DefaultOptionToSelect= DefaultOptionToSelectNoSave;
        }
        else
        {
            DefaultOptionToSelect = DefaultOptionToSelectSave;
        }
        StartCoroutine(HighlightButton());
    }
    private IEnumerator HighlightButton()
    {
        // Deselect the current selected object
        Es.SetSelectedGameObject(null);
        // Wait for the UI system to update its state
        yield return new WaitForEndOfFrame();
        // Select the new Highlight UI object
        if (DefaultOptionToSelect.activeSelf)
        {
            Es.SetSelectedGameObject(DefaultOptionToSelect);
            lastSelected = DefaultOptionToSelect;
        }
        else
        {
            GameObject templastSelected = null;
            // The first active entry in array order wins; if none is active the selection stays
            // empty.
            foreach (GameObject obj in SelectableObjects)
            {
                if (obj.activeSelf)
                {
                    templastSelected = obj;
                    break;
                }

            }
            if (templastSelected != null)
            {
                Es.SetSelectedGameObject(templastSelected);
                lastSelected = templastSelected;
            }
        }
    }
    private IEnumerator HighlightButtonLastSelected()
    {
        Es.SetSelectedGameObject(null);
        // Wait for the UI system to update its state
        yield return new WaitForEndOfFrame();
        Es.SetSelectedGameObject(DefaultOptionToSelect);
    }
    private bool GameObjectIsValidSelectable(GameObject obj)
    {
        // Plain reference comparison; a button not listed returns false.
        foreach (GameObject selectableObj in SelectableObjects)
        {
            if (selectableObj == obj)
            {
                return true;
            }
        }
        return false;
    }
}
