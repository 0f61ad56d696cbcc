/*
 * Shows a pause-style picker of the player's obtained collectibles, lets the player choose one or
 * cancel, and reports the outcome through callbacks. Awake builds one button per eligible database
 * item. OnEnable freezes time, rebuilds which buttons are usable and visible, and starts selecting
 * the first one. Update follows the EventSystem selection, enlarging the chosen button and
 * handling cancel, while ScrollRight and ScrollLeft slide a window of at most MaxItemsOnScreen
 * buttons over the usable ones. Deactivating the object runs OnDisable, which fires the outcome
 * callbacks once, and a coroutine on the game manager restores time and inputs after a real-time
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Callers configure callbacks, RequiredItemReference and optionally TimeDisabledAfterClosing or
/// AlwaysReenableInputs, then activate the object. Closing is done by deactivating it, from
/// SelectAndClose or the cancel input.
/// </summary>
public class InventoryCollectablesMenu : MonoBehaviour
{
    /// <summary>
    /// Parameterless hook used for the correct, wrong, always and cancel outcomes passed to
    /// SetCallbacks.
    /// </summary>
    public delegate void endCallback();

    public GameSettings gameSettings;
    /// <summary>
    /// Item database: AvailableItemList decides which buttons exist, ObtainedItemList decides which
    /// are usable.
    /// </summary>
    public InventoryItemList Collectibles;
    public float TextScalingFactor = 1.0f;
    /// <summary>
    /// Size of the scrolling window; LoadCurrentObtainedCollectibles shows only this many usable
    /// buttons at once.
    /// </summary>
    public int MaxItemsOnScreen = 5;
    /// <summary>
    /// Grid spacing used when there are 5 or more usable items, and the base for the wider spacing
    /// used with 2 to 4 items.
    /// </summary>
    public float spacingFor5 = 126.1f;
    public Color ImageNotSelectedColor;
    [HideInInspector]
    public GameObject lastCollectibleSelected;
    public Image FadeToMenu;
    public GameObject ScrollRightButton, ScrollLeftButton;
    /// <summary>
    /// Real seconds during which movement stays disabled after closing. It is reset to
    /// defaultTimeDisabledAfterClosing after each close, so a caller's override lasts one opening.
    /// </summary>
    public float TimeDisabledAfterClosing = 2.0f;
    /// <summary>
    /// Compared with FinalSelection by ItemName, not by reference, to choose between the correct
    /// and wrong callbacks.
    /// </summary>
    public Item RequiredItemReference = null;
    public GameObject MenuItemPrefab;
    /// <summary>
    /// One-shot flag. When set, inputs are reenabled after closing even if the correct item was
    /// chosen; OnExitDisableInputs clears it again.
    /// </summary>
    public bool AlwaysReenableInputs = false;

    /// <summary>
    /// Every button built in Awake, in database order; its order decides which button
    /// FindSelectable picks first.
    /// </summary>
    private List<GameObject> CollectiblesButtonsList = new List<GameObject>();
    /// <summary>
    /// Buttons for obtained, unused items, in the same order as CollectiblesButtonsList.
    /// </summary>
    private LinkedList<GameObject> UsableCollectiblesList = new LinkedList<GameObject>();
    /// <summary>
    /// Contiguous run of UsableCollectiblesList that is currently active on screen; the scroll
    /// methods move it one button at a time.
    /// </summary>
    private LinkedList<GameObject> VisibleCollectiblesList = new LinkedList<GameObject>();
    private GameObject Inventory;
    private GridLayoutGroup InventoryGrid;
    private GameObject InventoryEmptyText;
    private EventSystem Es;
    private GameObject lastSelected;
    private Sprite Empty;
    private bool textureHasBeenApplied = false;
    private float initialInventoryWidth;
    private Animator playerAnim;
    /// <summary>
    /// Time scale captured on opening, restored in OnExitDisableInputs instead of assuming 1.
    /// </summary>
    private float originalTimeScale = 1f;
    /// <summary>
    /// Static, so the value captured on opening is shared by every instance of this menu.
    /// </summary>
    static private AnimatorUpdateMode originalUpdateMode;
    private float defaultTimeDisabledAfterClosing = 2.0f;
    private bool m_menuIsClosed = true;

    public Item FinalSelection
    {
        get { return m_finalSelection; }
    }

    public bool MenuIsClosed
    {
        get { return m_menuIsClosed; }
    }

    /// <summary>
    /// Deferred selection: the scroll helpers store a target here and the next Update applies it,
    /// instead of selecting during the scroll call.
    /// </summary>
    bool markedForSelectionFlag = false;
    GameObject markedForSelectionObj = null;
    /// <summary>
    /// Cleared after every close, so each set applies to one opening only.
    /// </summary>
    private endCallback CorrectCallback, WrongCallback, AlwaysCallback, CancelCallback;
    /// <summary>
    /// Set only by the cancel input; it suppresses the wrong callback for an empty choice and
    /// triggers CancelCallback.
    /// </summary>
    private bool cancelled = false;
    /// <summary>
    /// False for the first frame after opening. Cancel and SelectAndClose are ignored until it
    /// turns true, so a press reported in that first frame does not close the menu at once.
    /// </summary>
    private bool AtLeastOneFrameHasPassed = false;

    void Awake()
    {

        //Getting components
        InventoryEmptyText = transform.Find("InventoryIsEmptyText").gameObject;
        // The grid holding the buttons is the first child of the "Collectibles" child.
        Inventory = transform.Find("Collectibles").GetChild(0).gameObject;
        InventoryGrid = Inventory.GetComponent<GridLayoutGroup>();
        Es = FindObjectOfType<EventSystem>();

        //Destroying all current placeholders
        foreach (Transform child in Inventory.transform)
        {
            // Destroy is deferred to the end of the frame, so iterating the children while
            // destroying them does not skip any.
            GameObject.Destroy(child.gameObject);
        }

        //Creating X placeholders based on ingame database
        foreach (Item i in Collectibles.AvailableItemList)
        {
            //LOGIC FOR ACCUMULABLE ITEMS
            if (i.canBeAccumulated && i.accumulableIndex != 0)
                continue;
                
            // Accumulable items get one button, from their entry with accumulableIndex 0; the
            // count of copies is shown in its text later.
            if (i.dontShowInCollectibleSelection)
                continue;
                
            
            // The root and its first child both take the item name, because selection lookups
            // match the selected object's name against ItemName and
            // LoadCurrentObtainedCollectibles finds the child by that name.
            GameObject MenuItem = Instantiate(MenuItemPrefab);
            MenuItem.name = i.ItemName;
            MenuItem.transform.GetChild(0).gameObject.name = i.ItemName;
            // The child carries the Button and EventTrigger; its click picks the item and closes
            // the menu.
            MenuItem.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(SelectAndClose);
            UnityEngine.EventSystems.EventTrigger eventTrigger = MenuItem.transform.GetChild(0).GetComponent<UnityEngine.EventSystems.EventTrigger>();
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            // Hovering with the pointer selects the button, so mouse and keyboard share the same
            // highlight path in Update.
            entry.callback.AddListener((data) => { Es.SetSelectedGameObject(MenuItem.transform.GetChild(0).gameObject); });
            // Clearing first leaves the prefab's trigger with only this entry.
            eventTrigger.triggers.Clear();
            eventTrigger.triggers.Add(entry);
            MenuItem.transform.parent = Inventory.transform;
            MenuItem.GetComponent<RectTransform>().parent = Inventory.transform.GetComponent<RectTransform>();
            MenuItem.GetComponent<RectTransform>().SetAsLastSibling();
            MenuItem.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
            CollectiblesButtonsList.Add(MenuItem);
        }

        //Loading empty sprite
        Empty = Resources.Load<Sprite>("Sprites/Collectable/Empty");

        // Width of the grid as laid out in the prefab, stored before any item is loaded.
        initialInventoryWidth = Inventory.GetComponent<RectTransform>().sizeDelta.x;
    }

    public void SetDefaultSelected()
    {
        // Clears the selection, then on the next frame end selects the first active button.
        StartCoroutine(FindSelectable());
    }

    public void Start()
    {
    }

    void Update()
    {
        if (!textureHasBeenApplied)
        {
        }


        // Applies the target chosen by FindSelectableFirstVisible or FindSelectableLastVisible
        // after a scroll.
        if (markedForSelectionFlag)
        {
            markedForSelectionFlag = false;
            Es.SetSelectedGameObject(markedForSelectionObj);
        }


        //Getting the cancel input
        if (GameManagerScript.Instant.GetMenuCancelButtonDown())
        {
            // A cancel press in the menu's first frame only marks the frame as passed; a later
            // press closes the menu.
            if (!AtLeastOneFrameHasPassed)
            {
                AtLeastOneFrameHasPassed = true;
            }
            else
            {
                AudioManager.AudioManagerInstant.Play("ButtonCancel");

                // Marks the current jump to be skipped, so the cancel press does not also make the
                // player jump.
                InputManager.SkipCurrentJump = true; //Needed so the player don't jump after pressing frog later

                // Deactivating runs OnDisable, which sees cancelled set and calls CancelCallback
                // instead of WrongCallback.
                cancelled = true;
                //Removing menu
                gameObject.SetActive(false);
            }
        }

        //Updated way of showing which button is selected
        if (Es.currentSelectedGameObject != lastSelected)
        {
            //If nothing is selected
            if (Es.currentSelectedGameObject == null)
            {
                //If we are exiting the coroutine
                if (lastSelected == null)
                {
                    // Selection was lost with nothing remembered, so a fresh search starts;
                    // returning skips the item highlighting for this frame.
                    StartCoroutine(FindSelectable());
                    return;
                }

                //Go back to default highlight
                Es.SetSelectedGameObject(lastSelected);
            }
            //If we are selecting a new button
            else
            {
                // The remembered selection is what the EventSystem falls back to when it loses
                // focus.
                lastSelected = Es.currentSelectedGameObject;
            }

            // Not null here: either a new object was selected or lastSelected was just reselected.
            GameObject currentGameObject = Es.currentSelectedGameObject;

            //If there is a collectible selected
            if (Collectibles.ObtainedItemList.Count != 0)
            {
                // Matching is by object name, so only the button's child, named after the item,
                // resolves to an item; objects outside this menu are rejected by the next check
                // even if their name matches.
                Item item = FindItem(Collectibles, currentGameObject.name);
                if (currentGameObject.transform.GetComponentInParent<InventoryCollectablesMenu>() == null)
                    item = null;

                //If item selected is a valid one and not the same
                if (item != null)
                {
                    //Scaling new one up
                    Debug.Log("Selected: " + currentGameObject);
                    Debug.Log("Sons: " + currentGameObject.transform.childCount);
                    // The selected button is scaled by 2 and its text by 0.5, so the text keeps
                    // its normal size while the icon doubles. This relies on each item's
                    // NameLanguages holding an entry for the current language.
                    currentGameObject.transform.Find("Text").gameObject.SetActive(true);
                    currentGameObject.transform.Find("Image").GetComponent<Image>().color = Color.white;
                    currentGameObject.transform.localScale = new Vector3(2f, 2f, 1.0f);
                    currentGameObject.transform.Find("Text").localScale = new Vector3(0.5f, 0.5f, 1.0f);
                    currentGameObject.transform.Find("Text").GetComponent<Text>().fontSize = (int)(System.Array.Find(item.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize * TextScalingFactor);

                    // Zero vertical offsets stretch the selected button to its parent's full
                    // height.
                    RectTransform rectTransform = currentGameObject.GetComponent<RectTransform>();
                    rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, 0);
                    rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, 0);

                    //Setting transform of last selected one to default size and position if it exists
                    if (lastCollectibleSelected != null && lastCollectibleSelected != currentGameObject)
                    {
                        lastCollectibleSelected.transform.Find("Text").gameObject.SetActive(false);
                        lastCollectibleSelected.transform.Find("Image").GetComponent<Image>().color = ImageNotSelectedColor;
                        lastCollectibleSelected.transform.localScale = Vector3.one;
                        lastCollectibleSelected.transform.Find("Text").localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        lastCollectibleSelected.transform.Find("Text").GetComponent<Text>().fontSize = System.Array.Find(item.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize;

                        rectTransform = lastCollectibleSelected.GetComponent<RectTransform>();
                        RectTransform rectTransformParent = lastCollectibleSelected.transform.parent.GetComponent<RectTransform>();
                        float rectHeight = lastCollectibleSelected.transform.Find("Image").GetComponent<RectTransform>().sizeDelta.y;
                        float parentHeight = rectTransformParent.sizeDelta.y;
                        // Moves both edges down by half the spare height. Example: parent height
                        // 200 and image height 100 give -50, so the button shifts down 50 units.
                        rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, -(parentHeight - rectHeight) / 2);
                        rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -(parentHeight - rectHeight) / 2);

                        AudioManager.AudioManagerInstant.Play("ButtonSelected");

                    }
                    // Remembered so the next change can shrink it back and so focus can return to
                    // it.
                    lastCollectibleSelected = currentGameObject;
                }
                //If we exited to null or something not in the list
                else
                {
                    // Focus went to something that is not a collectible: it is pulled back to the
                    // last collectible, or the first active one is searched for.
                    if (lastCollectibleSelected != null)
                    {
                        Es.SetSelectedGameObject(lastCollectibleSelected);
                    }
                    else
                    {
                        StartCoroutine(FindSelectable());
                    }
                }
            }
        }
    }

    void LateUpdate()
    {
        // Ends the first-frame guard if no cancel press already ended it.
        if (!AtLeastOneFrameHasPassed)
        {
            AtLeastOneFrameHasPassed = true;
        }
    }

    void OnEnable()
    {
        // Opening sequence: the guard is reset, time is frozen, the player's animator is switched,
        // the buttons are rebuilt and a first selection is started.
        AtLeastOneFrameHasPassed = false;

        // Captured before freezing so OnExitDisableInputs can restore the exact previous scale.
        originalTimeScale = Time.timeScale;

        var player = GameObject.FindGameObjectWithTag("Player");
        // Cleared so an animator from an earlier opening is not restored if no player is found
        // now.
        playerAnim = null;
        if (player != null)
        {
            // Switching the player animation update mode while the game is paused
            Transform playerTransform = player.transform.GetChild(0);
            if (playerTransform != null)
            {
                playerAnim = playerTransform.GetComponent<Animator>();
                if (playerAnim != null)
                {
                    originalUpdateMode = playerAnim.updateMode;
                    // With timeScale at 0, physics steps stop, so the animator freezes with the
                    // game; the previous mode is stored in a static field and restored in
                    // OnExitDisableInputs.
                    playerAnim.updateMode = AnimatorUpdateMode.AnimatePhysics;
                }
            }
        }

        //Freezing time
        Time.timeScale = 0.0f;

        // Prevent bugs if the user opened the menu while 'grounded', but jumped before opening.
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            // Clears the jump flag so the animator does not stay in a jump state while paused.
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("isJumping", false);
        }

        //Resetting selection
        m_finalSelection = null;

        //Setting the toggle as not closed anymore
        m_menuIsClosed = false;

        //Reset cancelled flag
        cancelled = false;

        //Loading the current collectibles
        LoadCurrentObtainedCollectibles();

        //Updating states
        Update();

        //Set last selected to null
        lastSelected = null;

        //Setting default selected button
        StartCoroutine(FindSelectable());

        //Starting blur
        if (Camera.main != null && (Camera.main.GetComponent<CameraBehaviour>() != null))
        {
            // Starts the menu's camera effect; OnDisable calls ItemBackPostPro to revert it.
            Camera.main.GetComponent<CameraBehaviour>().ItemPostPro();
        }
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }

        // Shows the fade overlay at full white; OnDisable hides it and sets it clear.
        FadeToMenu.gameObject.SetActive(true);
        FadeToMenu.color = Color.white;

        AudioManager.AudioManagerInstant.Play("ButtonPressed");
    }

    void OnDisable()
    {
        // Closing sequence: the camera effect and fade are reverted, inputs are blocked, the
        // outcome callbacks run, and the delayed unfreeze starts.
        gameObject.SetActive(false);

        if (Camera.main != null && (Camera.main.GetComponent<CameraBehaviour>() != null))
        {
            Camera.main.GetComponent<CameraBehaviour>().ItemBackPostPro();
        }
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }

        FadeToMenu.gameObject.SetActive(false);
        FadeToMenu.color = Color.clear;

        //Restarting time, but disabling the input for a while
        m_menuIsClosed = true;
        // Inputs stay deactivated until OnExitDisableInputs decides whether to reenable them.
        InputManager.SkipCurrentJump = true;
        InputManager.DeactiveInputs = true;

        //Sending final choice to the desired callback
        if (FinalSelection != null && RequiredItemReference != null)
        {
            // Items are compared by name. Example: choosing "Key" when the required item is "Key"
            // calls CorrectCallback; any other name calls WrongCallback.
            if (FinalSelection.ItemName == RequiredItemReference.ItemName)
            {
                if (CorrectCallback != null)
                {
                    Debug.Log("Item was correct");
                    CorrectCallback();
                }
            }
            else
            {
                if (WrongCallback != null)
                {
                    Debug.Log("Item was wrong");
                    WrongCallback();
                }
            }
        }
        else
        {
            //When the proper item was not set up
            if (WrongCallback != null && !cancelled)
            {
                // Either nothing was chosen or no required item was set; this counts as wrong
                // unless the menu was cancelled.
                Debug.Log("Item was wrong 2");
                WrongCallback();
            }
        }


        // Runs after the correct or wrong branch, and AlwaysCallback runs last in every case.
        if (cancelled && CancelCallback != null)
        {
            Debug.Log("Item was cancelled");
            CancelCallback();
        }

        if (AlwaysCallback != null)
        {
            Debug.Log("Calling the always callback.");
            AlwaysCallback();
        }

        //Resetting callbacks
        SetCallbacks(null, null, null, null);

        // Started on the game manager because this object is now inactive and cannot run
        // coroutines itself.
        GameManagerScript.Instant.StartCoroutine(OnExitDisableInputs());

    }

    //using the time that the game was frozen to unfreeze inputs
    IEnumerator OnExitDisableInputs()
    {
        // Movement stays blocked for the delay even though time runs again immediately.
        InputManager.DisableMovements = true;
        InputManager.SkipCurrentJump = true;
        Time.timeScale = originalTimeScale;

        // Resume original Update mode.
        if (playerAnim != null)
        {
            // Restores the mode saved in OnEnable.
            playerAnim.updateMode = originalUpdateMode;
        }


        //Waiting for X secs in real time
        Debug.Log("Waiting on disable inputs");
        // Real-time wait, so the delay does not depend on the restored time scale.
        yield return new WaitForSecondsRealtime(TimeDisabledAfterClosing);

        Debug.Log("Done waiting");
        // Undoes any per-opening override of the delay.
        TimeDisabledAfterClosing = defaultTimeDisabledAfterClosing;
        InputManager.DisableMovements = false;
        if (AlwaysReenableInputs)
            InputManager.DeactiveInputs = false;
        else
        {
            // Without the one-shot override, inputs stay deactivated only when the required item
            // was chosen correctly; any other outcome reenables them.
            if (FinalSelection == null || RequiredItemReference == null || FinalSelection.ItemName != RequiredItemReference.ItemName)
                InputManager.DeactiveInputs = false;
        }
        AlwaysReenableInputs = false;
        //This is required since the DeactiveInputs could be false by the time this function is called
        InputManager.SkipCurrentJump = true;
    }

    /// <summary>
    /// Linear search of the obtained items by exact name; returns the first match or null.
    /// </summary>
    private Item FindItem(InventoryItemList itemListData, string itemName)
    {
        foreach (Item item in itemListData.ObtainedItemList)
        {
            if (item.ItemName == itemName)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Private methods below
    /// </summary>

    void UpdateScrollButtonsStatus()
    {
        // With no visible buttons, both scroll arrows are hidden.
        if (VisibleCollectiblesList.Count == 0)
        {
            ScrollRightButton.SetActive(false);
            ScrollLeftButton.SetActive(false);
        }
        else
        {
            // The right arrow shows only while the window's last button is not the last usable
            // one, and the left arrow likewise for the first. This assumes every visible button is
            // also in UsableCollectiblesList, as LoadCurrentObtainedCollectibles and the scroll
            // methods keep it.
            var lastVisibleListNode = UsableCollectiblesList.Find(VisibleCollectiblesList.Last.Value);
            //Logic to the scrollRight button
            ScrollRightButton.SetActive(lastVisibleListNode.Value != UsableCollectiblesList.Last.Value);

            var firstVisibleListNode = UsableCollectiblesList.Find(VisibleCollectiblesList.First.Value);
            //Logic to the scrollLeft button
            ScrollLeftButton.SetActive(firstVisibleListNode.Value != UsableCollectiblesList.First.Value);
        }
    }

    /// <summary>
    /// Rebuilds the usable and visible lists from the current inventory; OnEnable calls it on every
    /// opening so labels, icons and counts are current.
    /// </summary>
    public void LoadCurrentObtainedCollectibles()
    {
        //If current player inventory is empty
        if (Collectibles.ObtainedItemList.Count == 0)
        {
            //Disabling all item buttons if empty
            foreach (var collectible in CollectiblesButtonsList)
            {
                // Every button is hidden when the inventory is empty, and only the empty text
                // stays.
                collectible.gameObject.SetActive(false);
            }
            VisibleCollectiblesList.Clear();
            UsableCollectiblesList.Clear();

            InventoryEmptyText.SetActive(true);
        }
        else
        {
            VisibleCollectiblesList.Clear();
            UsableCollectiblesList.Clear();

            InventoryEmptyText.SetActive(false);

            //Checking if what player has is inside one of the buttons in this inventory menu
            foreach (var collectible in CollectiblesButtonsList)
            {
                // Every button starts hidden; only the first MaxItemsOnScreen usable ones are
                // shown again below.
                collectible.gameObject.SetActive(false);
                //Checking if returned collectable is in our button list
                if (Collectibles.ObtainedItemList.Exists(x => x.ItemName == collectible.gameObject.name))
                {
                    // Finds the first obtained entry with this name; if it is marked used the
                    // button stays hidden.
                    Item itemObtained = Collectibles.ObtainedItemList.Find(x => x.ItemName == collectible.gameObject.name);
                    //Not showing items that were already used
                    if (itemObtained.hasBeenUsed)
                        continue;

                    Text collectibleText = collectible.transform.Find(collectible.gameObject.name).Find("Text").GetComponent<Text>();
                    collectibleText.font = System.Array.Find(itemObtained.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedFont;
                    collectibleText.fontSize = System.Array.Find(itemObtained.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize;
                    //For the accumulated items
                    int accumulatedItems = 0;
                    if (itemObtained.canBeAccumulated)
                    {
                        // Counts every obtained entry with this name, used or not. Example: three
                        // "Coin" entries give a label with " x3" appended to the localized name.
                        accumulatedItems = CountItemAccumOnObtainedList(itemObtained.ItemName);
                    }
                    collectibleText.text = System.Array.Find(itemObtained.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedText + ((accumulatedItems > 0) ? " x" + accumulatedItems : string.Empty);
                    //Passing the icon to the respective image button
                    collectible.transform.Find(collectible.gameObject.name).Find("Image").GetComponent<Image>().sprite = itemObtained.ItemIcon;
                    //Showing the button as not selected
                    collectible.transform.Find(collectible.gameObject.name).Find("Image").GetComponent<Image>().color = ImageNotSelectedColor;
                    // Each usable button is reset to its unselected look, text hidden, scale 1 and
                    // centred vertically, so no highlight remains from an earlier opening.
                    collectible.transform.Find(collectible.gameObject.name).Find("Text").gameObject.SetActive(false);
                    collectible.transform.Find(collectible.gameObject.name).transform.localScale = Vector3.one;



                    RectTransform rectTransform = collectible.transform.Find(collectible.gameObject.name).GetComponent<RectTransform>();
                    RectTransform rectTransformParent = collectible.transform.GetComponent<RectTransform>();
                    float rectHeight = collectible.transform.Find(collectible.gameObject.name).transform.Find("Image").GetComponent<RectTransform>().sizeDelta.y;
                    float parentHeight = rectTransformParent.sizeDelta.y;
                    rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, -(parentHeight - rectHeight) / 2);
                    rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -(parentHeight - rectHeight) / 2);

                    UsableCollectiblesList.AddLast(collectible);

                }
            }

            //Updating the max index and max shown items in the inventory UI
            foreach (var collectible in UsableCollectiblesList)
            {
                // Fills the window from the front of the usable list until it holds
                // MaxItemsOnScreen buttons.
                if (VisibleCollectiblesList.Count >= MaxItemsOnScreen)
                {
                    break;
                }
                VisibleCollectiblesList.AddLast(collectible);
                collectible.gameObject.SetActive(true);
            }

            //This change the spacing based on how many collectibles we have
            if (UsableCollectiblesList.Count > 1 && UsableCollectiblesList.Count < 5)
                InventoryGrid.spacing = new Vector2(spacingFor5 * 4.5f / (UsableCollectiblesList.Count - 1), 0.0f);
            else
                InventoryGrid.spacing = new Vector2(spacingFor5, 0.0f);

            Debug.Log("Collectibles spacing set to: " + InventoryGrid.spacing);
        }

        // Covers inventories whose obtained items are all used, so no button became usable.
        if (UsableCollectiblesList.Count == 0) {
            InventoryEmptyText.SetActive(true);
        }

        // Updates the arrows for the new window.
        UpdateScrollButtonsStatus();
    }

    /// <summary>
    /// Counts obtained entries by exact name, used or not.
    /// </summary>
    private int CountItemAccumOnObtainedList(string itemName)
    {
        int count = 0;
        foreach (Item item in Collectibles.ObtainedItemList)
        {
            if (item.ItemName == itemName)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Slides the window one button right: the leftmost visible button is hidden and the usable
    /// button after the window's last is shown. Expects at least one visible button.
    /// </summary>
    public void ScrollRight()
    {
        var lastVisibleListNode = UsableCollectiblesList.Find(VisibleCollectiblesList.Last.Value);
        //Right most main if, prevent scrolling
        if (lastVisibleListNode.Value != UsableCollectiblesList.Last.Value) {
            //Getting the changes to the two buttons
            //Right one
            VisibleCollectiblesList.First.Value.SetActive(false);
            VisibleCollectiblesList.RemoveFirst();
            VisibleCollectiblesList.AddLast(lastVisibleListNode.Next.Value);
            VisibleCollectiblesList.Last.Value.SetActive(true);

            //Updating selected buttons
            UpdateScrollButtonsStatus();
            // Queues the new rightmost button for selection, applied in the next Update.
            FindSelectableLastVisible();
        }
    }

    /// <summary>
    /// Mirror of ScrollRight: the rightmost visible button is hidden and the usable button before
    /// the window's first is shown.
    /// </summary>
    public void ScrollLeft()
    {

        var firstVisibleListNode = UsableCollectiblesList.Find(VisibleCollectiblesList.First.Value);
        //Left most main if, prevent scrolling
        if (firstVisibleListNode.Value != UsableCollectiblesList.First.Value) {
            VisibleCollectiblesList.Last.Value.SetActive(false);
            VisibleCollectiblesList.RemoveLast();
            VisibleCollectiblesList.AddFirst(firstVisibleListNode.Previous.Value);
            VisibleCollectiblesList.First.Value.SetActive(true);

            //Updating selected buttons
            UpdateScrollButtonsStatus();
            // Queues the new leftmost button for selection, applied in the next Update.
            FindSelectableFirstVisible();
        }
    }


    /// <summary>
    /// The item the player chose; null until SelectAndClose finds a match, and reset to null on
    /// every opening.
    /// </summary>
    Item m_finalSelection;

    /// <summary>
    /// Click handler for every button. It is ignored in the menu's first frame, then records the
    /// obtained item named like the selected object and deactivates the menu so OnDisable reports
    /// the outcome.
    /// </summary>
    public void SelectAndClose()
    {
        if (!AtLeastOneFrameHasPassed)
            return;

        //Finding the item and sending it back to the component that called this menu
        m_finalSelection = Collectibles.ObtainedItemList.Find(x => x.ItemName == Es.currentSelectedGameObject.name);
        // FinalSelection is null when no obtained item matches the name; OnDisable then treats the
        // choice as wrong unless cancelled.
        Debug.Log("User has selected the following item: " + (FinalSelection != null ? FinalSelection.ItemName : null));

        AudioManager.AudioManagerInstant.Play("ButtonPressed");

        //Turning the menu off
        gameObject.SetActive(false);
    }

    //First of a list is assumed to be a button
    IEnumerator FindSelectable()
    {
        //If we are choosing another button, we set that one as NULL so that 
        //EventSystem doesnt get stuck with no where to choose
        Es.SetSelectedGameObject(null);
        //Waiting a frame
        yield return new WaitForEndOfFrame();

        //Searching for a active button
        foreach (var collectibles in CollectiblesButtonsList)
        {
            // Picks the first active button in database order, which is the leftmost visible one,
            // and selects its child, the object carrying the Button.
            if (collectibles.activeSelf)
            {
                Es.SetSelectedGameObject(collectibles.transform.GetChild(0).gameObject);
                break;
            }
        }

    }

    /// <summary>
    /// Unlike FindSelectable this does not wait a frame; it only queues the first active button for
    /// the next Update.
    /// </summary>
    void FindSelectableFirstVisible()
    {
        //Searching for a active button
        foreach (var collectibles in CollectiblesButtonsList)
        {
            if (collectibles.activeSelf)
            {
                markedForSelectionFlag = true;
                markedForSelectionObj = collectibles.transform.GetChild(0).gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// Walks all buttons and keeps the last active one, which is the rightmost visible button;
    /// nothing is queued if none are active.
    /// </summary>
    void FindSelectableLastVisible()
    {
        GameObject lastObject = null;
        foreach (var collectibles in CollectiblesButtonsList)
        {
            if (collectibles.activeSelf)
            {
                lastObject = collectibles.transform.GetChild(0).gameObject;
            }
        }
        if (lastObject != null)
        {
            markedForSelectionFlag = true;
            markedForSelectionObj = lastObject;
        }
    }

    /// <summary>
    /// Replaces all four callbacks at once; passing nulls, as OnDisable does after a close, clears
    /// them.
    /// </summary>
    public void SetCallbacks(endCallback correctCallback, endCallback wrongCallback, endCallback alwaysCallback, endCallback cancelCallback)
    {
        CorrectCallback = correctCallback;
        WrongCallback = wrongCallback;
        AlwaysCallback = alwaysCallback;
        CancelCallback = cancelCallback;
    }
}
