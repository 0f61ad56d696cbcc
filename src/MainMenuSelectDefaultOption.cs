/*
 * Keeps the menu selection on one of a fixed set of buttons. While MainButtonsPanel is active,
 * Update accepts a new selection only if it is in SelectableObjects. Anything else, including no
 * selection, starts HighlightButton. That routine clears the selection, waits for the end of the
 * frame, and selects DefaultOptionToSelect, or the first active entry of SelectableObjects when
 * the default is hidden. OnEnable runs the same routine, so re-enabling the menu resets the
 * selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuSelectDefaultOption : MonoBehaviour
{
    public GameObject MainButtonsPanel;
    public GameObject DefaultOptionToSelect;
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
        // OnEnable has already started HighlightButton, which selects the default again at the end
        // of this frame.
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
                // A null selection fails this test as well, so losing the selection also
                // reselects.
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
            // Array order sets priority: the first active entry wins, and if none is active the
            // selection stays empty.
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
