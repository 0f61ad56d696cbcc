/*
 * Runs a pause-style popup that lets the player pick one item. Awake builds one button per menu
 * item found in the collectible list. OnEnable freezes time, shows the buttons for items currently
 * obtained and selects one; when only one item is usable it picks that item and closes at once.
 * While the menu is open, Update keeps the EventSystem selection on this menu's buttons, enlarges
 * the highlighted button and restores the previous one, and closes on cancel. ScrollRight and
 * ScrollLeft slide a window of at most MaxItemsOnScreen buttons over the usable ones. Every close
 * goes through OnDisable, which fires the callbacks set by SetCallbacks, clears them, and starts a
 * coroutine that restores time scale and keeps movement off for a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.EventSystems;

public class InventorySpecificItemsMenu : MonoBehaviour
{
    /// <summary>
    /// Pairs an item this menu offers with an event that OnDisable invokes when that item is the
    /// final selection.
    /// </summary>
    [Serializable]
    public class ItemWithFunction
    {
        public Item ItemEntry;
        public UnityEvent ItemCallback;
    }

    /// <summary>
    /// Only items whose ItemEntry appears here get a button in Awake; OnEnable searches this list
    /// by ItemName, and OnDisable searches it by reference.
    /// </summary>
    public List<ItemWithFunction> ItemsAvailable;

    public GameSettings gameSettings;

    public InventoryItemList Collectibles;

    public Color ImageNotSelectedColor;
    public Image FadeToMenu;

    /// <summary>
    /// Awake and Update expect the prefab's Button, EventTrigger and "Image"/"Text" children under
    /// its first child, reached through GetChild(0) and Find.
    /// </summary>
    public GameObject ScrollRightButton, ScrollLeftButton, MenuItemPrefab;

    /// <summary>
    /// When true, OnExitDisableInputs clears DeactiveInputs even after an item was chosen;
    /// otherwise inputs stay deactivated whenever FinalSelection is non-null.
    /// </summary>
    public bool AlwaysReenableInputs;

    public float TextScalingFactor = 1;
    /// <summary>
    /// LoadCurrentObtainedCollectibles activates at most this many usable buttons, and scrolling
    /// keeps that count while shifting the window by one.
    /// </summary>
    public int MaxItemsOnScreen = 5;
    /// <summary>
    /// Grid spacing used for one usable item or for five or more; two to four items derive their
    /// spacing from it.
    /// </summary>
    public float spacingFor5 = 126.1f;

    /// <summary>
    /// Realtime seconds that movement stays disabled after closing; a caller may change it for one
    /// closing, because OnExitDisableInputs resets it to defaultTimeDisabledAfterClosing
    /// afterwards.
    /// </summary>
    public float TimeDisabledAfterClosing = 2;
    private float defaultTimeDisabledAfterClosing = 2;

    private bool textureHasBeenApplied = false;

    private GameObject Inventory;
    private GridLayoutGroup InventoryGrid;
    private GameObject InventoryEmptyText;
    [HideInInspector]
    public GameObject lastCollectibleSelected;

    /// <summary>
    /// One entry per menu button, in Awake order; the FindSelectable methods scan it in this order.
    /// </summary>
    private List<GameObject> CollectiblesButtonsList = new List<GameObject>();
    /// <summary>
    /// Buttons whose item is currently obtained, kept in button order and rebuilt by
    /// LoadCurrentObtainedCollectibles.
    /// </summary>
    private LinkedList<GameObject> UsableCollectiblesList = new LinkedList<GameObject>();
    /// <summary>
    /// A contiguous run of UsableCollectiblesList that is currently active; the scroll methods
    /// depend on it staying contiguous.
    /// </summary>
    private LinkedList<GameObject> VisibleCollectiblesList = new LinkedList<GameObject>();


    private EventSystem Es;

    /// <summary>
    /// The last non-null selection Update saw, used to restore focus when the EventSystem selection
    /// becomes null.
    /// </summary>
    private GameObject lastSelected;

    private Sprite Empty;

    private float initialInventoryWidth;

    private float originalTimeScale = 1;

    private Animator playerAnim;
    /// <summary>
    /// Static, so every instance shares it; OnEnable saves it and OnExitDisableInputs restores it.
    /// </summary>
    private static AnimatorUpdateMode originalUpdateMode;

    private bool m_menuIsClosed = true;

    /// <summary>
    /// Scroll methods store their target here, and the next Update applies it, instead of selecting
    /// immediately.
    /// </summary>
    private bool markedForSelectionFlag;
    private GameObject markedForSelectionObj;

    private endCallback AlwaysCallback;
    private endCallback CancelCallback;

    public delegate void endCallback(Item selectedItem = null);

    private bool cancelled;

    /// <summary>
    /// Keeps the press that opened the menu from cancelling or selecting; OnEnable clears it, and
    /// the first Update or LateUpdate afterwards sets it.
    /// </summary>
    private bool AtLeastOneFrameHasPassed = false;

    private Item m_finalSelection;

    public Item FinalSelection { get { return m_finalSelection; } }
    public bool MenuIsClosed { get { return m_menuIsClosed; } }

    void Awake()
    {
        InventoryEmptyText = transform.Find("InventoryIsEmptyText").gameObject;

        Inventory = transform.Find("Collectibles").GetChild(0).gameObject;
        InventoryGrid = Inventory.GetComponent<GridLayoutGroup>();

        Es = FindObjectOfType<EventSystem>();

        foreach (Transform t in Inventory.transform)       //Destruir hijos previos en caso de que los haya
            Destroy(t.gameObject);

        foreach (Item i in Collectibles.AvailableItemList)
        {
            Debug.Log("Checking item " + i.ItemName);
            if ((i.canBeAccumulated && i.accumulableIndex != 0) || //if it is an accumulated collectible that's not the first from the list, skip it
                ItemsAvailable.Find(t => t.ItemEntry == i) == null) //and if it is't one of the items available in this menu, skip it
                continue;

            Debug.Log(i.ItemName + " will be added. ");
            GameObject MenuItem = Instantiate(MenuItemPrefab);
            // Both the outer object and its first child take the item name, because Update and
            // SelectAndClose match the selected child by name, and LoadCurrentObtainedCollectibles
            // matches the outer object.
            MenuItem.name = i.ItemName;
            MenuItem.transform.GetChild(0).gameObject.name = i.ItemName;

            MenuItem.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate { SelectAndClose(); });
            ///Esta es la solución al cambio del Event System en la versión actual de Unity.
            UnityEngine.EventSystems.EventTrigger t = MenuItem.transform.GetChild(0).GetComponent<UnityEngine.EventSystems.EventTrigger>();
            UnityEngine.EventSystems.EventTrigger.Entry e = new UnityEngine.EventSystems.EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerEnter;
            // Pointer hover moves the EventSystem selection to the button, so mouse and controller
            // go through the same highlight logic in Update.
            e.callback.AddListener((data) => { Es.SetSelectedGameObject(MenuItem.transform.GetChild(0).gameObject); });
            // Clearing first makes this hover entry the trigger's only one.
            t.triggers.Clear();
            t.triggers.Add(e);
            MenuItem.transform.parent = Inventory.transform;
            MenuItem.GetComponent<RectTransform>().parent = Inventory.transform.GetComponent<RectTransform>();
            MenuItem.GetComponent<RectTransform>().SetAsLastSibling();
            ///Si no se hace esta reconversión al transform local, entonces el ítem en cuestión aparece corrido a la
            ///derecha, y se pierde el anchoring. Es la única forma que it's. En serio que me quedé trabado en esto por
            ///mucho más tiempo del que me gustaría admitir ;o;)
            MenuItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            CollectiblesButtonsList.Add(MenuItem);
        }
        Empty = Resources.Load<Sprite>("Sprites/Collectable/Empty");

        initialInventoryWidth = Inventory.GetComponent<RectTransform>().sizeDelta.x;
    }

    /// <summary>
    /// Called from the upper tab menu to select the first active button at the end of the frame.
    /// </summary>
    public void SetDefaultSelected()
    {
        StartCoroutine(FindSelectable());
    }

    public void Start()
    {
    }

    void Update()
    {
        // Applies the selection deferred by FindSelectableFirstVisible or
        // FindSelectableLastVisible.
        if(markedForSelectionFlag)
        {
            markedForSelectionFlag = false;
            Es.SetSelectedGameObject(markedForSelectionObj);
        }

        if(GameManagerScript.Instant.GetMenuCancelButtonDown())
        {
            // Until the flag is set, a cancel press only sets it, so the same press that opened
            // the menu cannot close it.
            if(!AtLeastOneFrameHasPassed)
            {
                AtLeastOneFrameHasPassed = true;
            }
            else
            {
                AudioManager.AudioManagerInstant.Play("ButtonCancel");
                InputManager.SkipCurrentJump = true;
                cancelled = true;
                gameObject.SetActive(false);
            }
        }

        // The block runs only when the selection changed; a lost selection is restored from
        // lastSelected, or else a new search starts and the rest of this frame is skipped.
        if (Es.currentSelectedGameObject != lastSelected)
        {
            if (Es.currentSelectedGameObject == null)
            {
                if (lastSelected == null)
                {
                    StartCoroutine(FindSelectable());
                    return;
                }
                else
                    Es.SetSelectedGameObject(lastSelected);
            }
            else
            {
                lastSelected = Es.currentSelectedGameObject;
            }

            GameObject selected = Es.currentSelectedGameObject;

            if (Collectibles.ObtainedItemList.Count != 0)
            {
                Debug.Log("Selected.name : " + selected.name);
                Item i = FindItem(Collectibles, selected.name);
                // A selection outside this menu counts as not found, so focus is sent back below.
                if (selected.transform.GetComponentInParent<InventorySpecificItemsMenu>() == null)
                {
                    i = null;
                }
                if (i != null)
                {
                    Debug.Log("Selected: " + selected);
                    Debug.Log("Sons: " + selected.transform.childCount);
                    selected.transform.Find("Text").gameObject.SetActive(true);
                    selected.transform.Find("Image").GetComponent<Image>().color = Color.white;
                    // Highlight doubles the button scale and halves the text scale so the label
                    // keeps its size, while the font grows with TextScalingFactor: a RelatedSize
                    // of 20 with factor 1.5 gives 30.
                    selected.transform.localScale = new Vector3(2, 2, 1);
                    selected.transform.Find("Text").localScale = new Vector3(0.5f, 0.5f, 1);
                    selected.transform.Find("Text").GetComponent<Text>().fontSize =
                        (int)(System.Array.Find(i.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize * TextScalingFactor);

                    RectTransform rt = selected.GetComponent<RectTransform>();
                    // Zero vertical offsets put the enlarged button back on the row, undoing the
                    // shift applied to unselected buttons.
                    rt.offsetMin = new Vector2(rt.offsetMin.x, 0);
                    rt.offsetMax = new Vector2(rt.offsetMax.x, 0);

                    // Returns the previously highlighted button to its unselected look and plays
                    // the move sound only when a different button took focus.
                    if (lastCollectibleSelected != null && lastCollectibleSelected != selected)
                    {
                        lastCollectibleSelected.transform.Find("Text").gameObject.SetActive(false);
                        lastCollectibleSelected.transform.Find("Image").GetComponent<Image>().color = ImageNotSelectedColor;                       
                        lastCollectibleSelected.transform.localScale = Vector3.one;
                        lastCollectibleSelected.transform.Find("Text").localScale = new Vector3(1, 1, 1);
                        lastCollectibleSelected.transform.Find("Text").GetComponent<Text>().fontSize = System.Array.Find(i.NameLanguages,
                            lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize;

                        rt = lastCollectibleSelected.GetComponent<RectTransform>();
                        RectTransform parent = lastCollectibleSelected.transform.parent.GetComponent<RectTransform>();

                        float childHeight = lastCollectibleSelected.transform.Find("Image").GetComponent<RectTransform>().sizeDelta.y;
                        float parentHeight = parent.sizeDelta.y;
                        // Both edges move down by half the height difference: a 200-high parent
                        // with a 100-high image gives offsets of -50.
                        rt.offsetMin = new Vector2(rt.offsetMin.x, -(parentHeight - childHeight) / 2);
                        rt.offsetMax = new Vector2(rt.offsetMax.x, -(parentHeight - childHeight) / 2);
                        AudioManager.AudioManagerInstant.Play("ButtonSelected");
                    }
                    lastCollectibleSelected = selected;
                }
                else
                {
                    // Focus that landed outside this menu goes back to the last highlighted
                    // button, or to the first active one if none was highlighted yet.
                    if (lastCollectibleSelected != null)
                        Es.SetSelectedGameObject(lastCollectibleSelected);
                    else
                        StartCoroutine(FindSelectable());
                }
            }
        }
    }

    void LateUpdate()
    {
        // Sets the flag on frames without a cancel press, so SelectAndClose works from the frame
        // after opening.
        if(!AtLeastOneFrameHasPassed)
        {
            AtLeastOneFrameHasPassed = true;
        }
    }

    void OnEnable()
    {
        // The popup-open flag set here is cleared only at the end of OnExitDisableInputs.
        CanvasManager.Instance.SetOtherPopupOpen(true);
        AtLeastOneFrameHasPassed = false;
        originalTimeScale = Time.timeScale;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        playerAnim = null;
        if (player != null)
        {
            Transform aux = player.transform.GetChild(0);
            if(aux != null)
            {
                playerAnim = aux.GetComponent<Animator>();
                if (playerAnim != null)
                {
                    // The player's mode is saved and then changed; OnExitDisableInputs puts it
                    // back.
                    originalUpdateMode = playerAnim.updateMode;
                    playerAnim.updateMode = AnimatorUpdateMode.AnimatePhysics;
                }
            } 
        }

        // Pauses the game; OnExitDisableInputs restores the time scale saved above.
        Time.timeScale = 0;

        if(PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("isJumping", false);
        }

        m_finalSelection = null;
        m_menuIsClosed = false;
        cancelled = false;

        LoadCurrentObtainedCollectibles();
        // Runs one selection pass on the freshly loaded lists; since the frame flag was just
        // cleared, a held cancel only sets it here.
        Update();

        // Forgets the previous opening's selection so Update cannot restore a stale button.
        lastSelected = null;

        StartCoroutine(FindSelectable());

        if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
            Camera.main.GetComponent<CameraBehaviour>().ItemPostPro();
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }

        FadeToMenu.gameObject.SetActive(true);
        FadeToMenu.color = Color.white;

        // With exactly one usable item, it is matched by button name, chosen without input, and
        // the menu closes at once, which runs OnDisable and its callbacks.
        if (UsableCollectiblesList.Count == 1)
        {
            m_finalSelection = ItemsAvailable.Find(t => t.ItemEntry.ItemName == UsableCollectiblesList.First.Value.name).ItemEntry;
            gameObject.SetActive(false);
        }
        else
            AudioManager.AudioManagerInstant.Play("ButtonPressed");
    }

    void OnDisable()
    {       
        gameObject.SetActive(false);
        if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
            Camera.main.GetComponent<CameraBehaviour>().ItemBackPostPro();
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }
        FadeToMenu.gameObject.SetActive(false);
        FadeToMenu.color = Color.clear;

        m_menuIsClosed = true;
        InputManager.SkipCurrentJump = true;

        // Only OnExitDisableInputs clears this later, depending on AlwaysReenableInputs and
        // FinalSelection.
        InputManager.DeactiveInputs = true;

        // The cancel callback gets no argument, so its selectedItem takes the default null.
        if(cancelled && CancelCallback != null)
        {
            Debug.Log("Item was cancelled");
            CancelCallback.Invoke();
        }

        if (AlwaysCallback != null)
        {
            Debug.Log("Calling the always callback.");
            // Receives the selection, which OnEnable reset to null, so it is null after a cancel.
            AlwaysCallback.Invoke(m_finalSelection);
        }
        
        ItemWithFunction i = ItemsAvailable.Find(f => f.ItemEntry == FinalSelection);
        if(i != null)
        {
            i.ItemCallback.Invoke();
        }

        // Clearing here makes callbacks apply to a single opening.
        SetCallbacks(null, null);

        // Runs on GameManagerScript because Unity cannot start a coroutine on this now inactive
        // object.
        GameManagerScript.Instant.StartCoroutine(OnExitDisableInputs());
    }

    /// <summary>
    /// Restores time and the animator mode right away, then keeps movement disabled for
    /// TimeDisabledAfterClosing seconds before releasing inputs and the popup flag.
    /// </summary>
    private IEnumerator OnExitDisableInputs()
    {
        InputManager.DisableMovements = true;
        InputManager.SkipCurrentJump = true;

        Time.timeScale = originalTimeScale;
        if (playerAnim != null)
            playerAnim.updateMode = originalUpdateMode;

        Debug.Log("Waiting on disable inputs");
        // Realtime wait, so the delay does not depend on the time scale.
        yield return new WaitForSecondsRealtime(this.TimeDisabledAfterClosing);
        Debug.Log("Done waiting");

        TimeDisabledAfterClosing = defaultTimeDisabledAfterClosing;

        InputManager.DisableMovements = false;
        if (AlwaysReenableInputs)
        {
            InputManager.DeactiveInputs = false;
        }
        else if (FinalSelection == null)
        {
            InputManager.DeactiveInputs = false;
        }
        InputManager.SkipCurrentJump = true;

        CanvasManager.Instance.SetOtherPopupOpen(false);
    }

    /// <summary>
    /// Linear search of the obtained list; returns the first name match, or null.
    /// </summary>
    private Item FindItem(InventoryItemList itemListData, string itemName)
    {
        foreach (Item i in itemListData.ObtainedItemList)
        {
            if (i.ItemName == itemName)
                return i;
        }
        return null;
    }

    /// <summary>
    /// Right is offered only while the last visible button is not the last usable one, and left
    /// mirrors this; an empty window hides both.
    /// </summary>
    private void UpdateScrollButtonsStatus()
    {
        if (VisibleCollectiblesList.Count == 0)
        {
            ScrollRightButton.SetActive(false);
            ScrollLeftButton.SetActive(false);
        }
        else
        {
            LinkedListNode<GameObject> aux = UsableCollectiblesList.Find(VisibleCollectiblesList.Last.Value);
            ScrollRightButton.SetActive(aux.Value != UsableCollectiblesList.Last.Value);

            aux = UsableCollectiblesList.Find(VisibleCollectiblesList.First.Value);
            ScrollLeftButton.SetActive(aux.Value != UsableCollectiblesList.First.Value);
        }
    }

    /// <summary>
    /// Deactivates every button, rebuilds the usable list from obtained items, activates the first
    /// MaxItemsOnScreen of them, and sets grid spacing and scroll buttons.
    /// </summary>
    public void LoadCurrentObtainedCollectibles()
    {
        if (Collectibles.ObtainedItemList.Count == 0)
        {
            foreach (GameObject go in CollectiblesButtonsList)
                go.gameObject.SetActive(false);

            VisibleCollectiblesList.Clear();
            UsableCollectiblesList.Clear();
            InventoryEmptyText.SetActive(true);

        }
        else
        {
            VisibleCollectiblesList.Clear();
            UsableCollectiblesList.Clear();
            InventoryEmptyText.SetActive(false);
            foreach (GameObject Collectible in CollectiblesButtonsList)
            {
                Collectible.gameObject.SetActive(false);
                // Buttons are matched to obtained items by name, and each match is relabelled in
                // the current language and reset to the unselected look.
                if (Collectibles.ObtainedItemList.Exists(x => x.ItemName == Collectible.gameObject.name))
                {                    
                    Item i = Collectibles.ObtainedItemList.Find(x => x.ItemName == Collectible.gameObject.name);
                    
                    Text txt = Collectible.transform.Find(Collectible.gameObject.name).Find("Text").GetComponent<Text>();
                    txt.font = System.Array.Find<Language>(i.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedFont;                    
                    txt.fontSize = System.Array.Find<Language>(i.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize;                    

                    // Three obtained entries with the same name label an accumulable item " x3";
                    // non-accumulable items get no suffix.
                    int itemCountInList = 0;
                    if (i.canBeAccumulated)
                    {
                        itemCountInList = CountItemAccumOnObtainedList(i.ItemName);
                    }

                    txt.text = System.Array.Find<Language>(i.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedText +
                    (itemCountInList > 0 ? " x" + itemCountInList : string.Empty);
                    Collectible.transform.Find(Collectible.gameObject.name).Find("Image").GetComponent<Image>().sprite = i.ItemIcon;
                    Collectible.transform.Find(Collectible.gameObject.name).Find("Image").GetComponent<Image>().color = ImageNotSelectedColor;
                    Collectible.transform.Find(Collectible.gameObject.name).Find("Text").gameObject.SetActive(false);
                    Collectible.transform.Find(Collectible.gameObject.name).transform.localScale = new Vector3(1, 1, 1);
                   
                    RectTransform rt = Collectible.transform.Find(Collectible.gameObject.name).GetComponent<RectTransform>();
                    RectTransform parent = Collectible.transform.GetComponent<RectTransform>();

                    float childHeight = Collectible.transform.Find(Collectible.gameObject.name).transform.Find("Image").GetComponent<RectTransform>().sizeDelta.y;
                    float parentHeight = parent.sizeDelta.y;
                    rt.offsetMin = new Vector2(rt.offsetMin.x, -(parentHeight - childHeight) / 2);
                    rt.offsetMax = new Vector2(rt.offsetMax.x, -(parentHeight - childHeight) / 2);

                    UsableCollectiblesList.AddLast(Collectible);
                }
            }

            // The remaining usable buttons stay inactive until scrolling reaches them.
            foreach (GameObject go in UsableCollectiblesList)
            {
                if (VisibleCollectiblesList.Count >= MaxItemsOnScreen)
                    break;

                VisibleCollectiblesList.AddLast(go);
                go.gameObject.SetActive(true);
            }

            //El siguiente código sirve para corregir el espacio entre items en el grid, 
            // sólo para el caso de los 4 y 5 items
            //Esto se hace vital, ya que el GridLayout no suma el último anchor hacia la derecha,
            //sino que sólo suma el ancho del grid
            if (UsableCollectiblesList.Count > 1 && UsableCollectiblesList.Count < 5)
            {
                //4.5f y no 5 porque el tamaño de os objetos también es importante, y el 5 de los 5 ocupa cada gameshock un
                //tercio de la pantalla, por lo que el grid "real" es como 4.5 veces más grande.
                InventoryGrid.spacing = new Vector2((spacingFor5 * 4.5f) / (UsableCollectiblesList.Count - 1), 0);
            }
            else
                InventoryGrid.spacing = new Vector2(spacingFor5, 0);

            // Worked spacing: three usable items with spacingFor5 of 126.1 give 126.1 × 4.5 / 2 ≈
            // 283.7.
            Debug.Log("Collectibles spacing set to: " + InventoryGrid.spacing);          
        }

        // This also covers obtained items of which none is offered by this menu.
        if (UsableCollectiblesList.Count == 0)
            InventoryEmptyText.SetActive(true);

        UpdateScrollButtonsStatus();
    }

    /// <summary>
    /// Each accumulated copy is a separate obtained entry, so counting entries by name gives the
    /// quantity.
    /// </summary>
    private int CountItemAccumOnObtainedList(string itemName)
    {
        int count = 0;
        foreach (Item i in Collectibles.ObtainedItemList)
        {
            if (i.ItemName == itemName)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Drops the first visible button and activates the usable one after the last visible, then
    /// queues selection of the new last visible button.
    /// </summary>
    public void ScrollRight()
    {
        LinkedListNode<GameObject> aux = UsableCollectiblesList.Find(VisibleCollectiblesList.Last.Value);
        if (aux.Value != UsableCollectiblesList.Last.Value)
        {
            VisibleCollectiblesList.First.Value.SetActive(false);
            VisibleCollectiblesList.RemoveFirst();        
            VisibleCollectiblesList.AddLast(aux.Next.Value);
            VisibleCollectiblesList.Last.Value.SetActive(true);

            UpdateScrollButtonsStatus();

            FindSelectableLastVisible();
        }
    }

    /// <summary>
    /// Mirror of ScrollRight: drops the last visible button, activates the usable one before the
    /// first, and queues selection of the first visible button.
    /// </summary>
    public void ScrollLeft()
    {
        LinkedListNode<GameObject> aux = UsableCollectiblesList.Find(VisibleCollectiblesList.First.Value);
        if (aux.Value != UsableCollectiblesList.First.Value)
        {
            VisibleCollectiblesList.Last.Value.SetActive(false);
            VisibleCollectiblesList.RemoveLast();
            VisibleCollectiblesList.AddFirst(aux.Previous.Value);
            VisibleCollectiblesList.First.Value.SetActive(true);

            UpdateScrollButtonsStatus();

            FindSelectableFirstVisible();
        }
    }

    /// <summary>
    /// Matches the current selection's name against obtained items; it is ignored until the frame
    /// flag is set, so the opening press cannot choose.
    /// </summary>
    public void SelectAndClose()
    {
        if (AtLeastOneFrameHasPassed == false)
            return;

        m_finalSelection = Collectibles.ObtainedItemList.Find(x => x.ItemName == Es.currentSelectedGameObject.name);
        Debug.Log("User has selected the following item: " + (m_finalSelection != null? m_finalSelection.ItemName : null ));

        AudioManager.AudioManagerInstant.Play("ButtonPressed");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the selection and waits for the end of the frame so activations made this frame
    /// apply, then selects the first active button in list order; with none active, the selection
    /// stays null.
    /// </summary>
    private IEnumerator FindSelectable()
    {
        Es.SetSelectedGameObject(null);
        yield return new WaitForEndOfFrame();
        foreach (GameObject go in CollectiblesButtonsList)
        {
            Debug.Log("Finding collectible for selection: " + go.transform.GetChild(0).gameObject);
            if (go.activeSelf)
            {
                Debug.Log("Found collectible for selection: " + go.transform.GetChild(0).gameObject);
                Es.SetSelectedGameObject(go.transform.GetChild(0).gameObject);
                yield break;
            }
        }
    }

    /// <summary>
    /// The visible buttons are a contiguous run in list order and are the only active ones, so the
    /// first active one is the leftmost on screen.
    /// </summary>
    private void FindSelectableFirstVisible()
    {
        foreach (GameObject go in CollectiblesButtonsList)
        {
            if (go.activeSelf)
            {
                markedForSelectionFlag = true;
                markedForSelectionObj = go.transform.GetChild(0).gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// Keeps the last active button found, which is the rightmost visible one.
    /// </summary>
    private void FindSelectableLastVisible()
    {
        GameObject test = null;
        foreach (GameObject go in CollectiblesButtonsList)
        {
            if (go.activeSelf)
            {
                test = go.transform.GetChild(0).gameObject;
            }
        }

        if(test != null)
        {
            markedForSelectionFlag = true;
            markedForSelectionObj = test;
        }
    }

    /// <summary>
    /// Must be called before enabling the menu, since OnDisable uses and then clears these.
    /// </summary>
    public void SetCallbacks(endCallback alwaysCallback, endCallback cancelCallback)
    {
        this.AlwaysCallback = alwaysCallback;
        this.CancelCallback = cancelCallback;
    }
}
