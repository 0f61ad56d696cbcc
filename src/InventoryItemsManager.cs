/*
 * Builds and runs a two-tab inventory screen for effects and collectibles, with one shared image
 * and description panel. Awake clones one menu button per available item into each tab's content
 * container. The Load methods show only the buttons whose items are obtained and give them
 * localized labels. Update watches the EventSystem selection each frame, restores a usable
 * selection when it is lost, and fills the panel from the selected item; effect descriptions get
 * key labels for the current controller from GetEffectDescriptionText. FindSelectable is a
 * coroutine that clears the selection, waits for the end of the frame and then reselects a visible
 * button, while OnEnable and OnDisable switch the player's animator update mode and set it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;


/* This Script is attached to Inventory GameObject and main screen element of the inventory that directs character's actions */
public class InventoryItemsManager : MonoBehaviour
{

    /// <summary>
    /// Static copy of the key-label colour, needed because GetEffectDescriptionText is static and
    /// has no instance to read from. Start overwrites it with the inspector value
    /// ButtonTextColorString, so descriptions built before any Start use this initializer.
    /// </summary>
    public static string ButtonTextColorStringStatic = "#924dc8FF";

    /// <summary>
    /// Supplies CurrentLanguage for matching language entries in the panel and the button labels.
    /// GetEffectDescriptionText reads the language from GameManagerScript.Instant instead.
    /// </summary>
    public GameSettings gameSettings;     //the game setting data to initialize graphics settings

    //Lists to hold current available Items and Collectibles
    public InventoryItemList Effects;
    /// <summary>
    /// AvailableItemList decides which buttons exist and ObtainedItemList decides which are shown.
    /// An accumulable item can appear several times in ObtainedItemList, and CountExtraItems counts
    /// those repeats.
    /// </summary>
    public InventoryItemList Collectibles;

    /// <summary>
    /// Its first two children are switched on only when the collectibles list has more than 7 rows.
    /// </summary>
    public GameObject CollectiblesScrollbar;
    public RectTransform CollectiblesScrollTextRect;
    /// <summary>
    /// Content height for 7 rows. LoadCurrentObtainedCollectibles scales it per row, so 10 rows
    /// give 602.2 / 7 × 10 ≈ 860.3.
    /// </summary>
    public float InitialCollectiblesScrollTextHeight = 602.2f;
    /// <summary>
    /// Handle size that ResetScrollbarSize reapplies after every scroll position change and list
    /// reload.
    /// </summary>
    public float ScrollbarSize = 0.6f;

    public string ButtonTextColorString = "#924dc8FF";

    /// <summary>
    /// The code expects the prefab's child 0 to be the selectable object that gets named after the
    /// item, with a Text component under it on a child called "Text".
    /// </summary>
    public GameObject MenuItemPrefab;

    //Game Objects for active items in the scene
    EventSystem Es;
    /// <summary>
    /// Last selection that was seen active. Update falls back to it when the EventSystem selection
    /// becomes null or inactive.
    /// </summary>
    GameObject lastSelected;
    GameObject ItemScreen;
    Image ItemImage;
    Text ItemDescription;
    InventoyUpperMenu upperMenu;
    /// <summary>
    /// Both lists follow AvailableItemList order. FindSelectable picks the first active entry in
    /// this order, and GetEnabledSiblingIndex relies on the order matching sibling order.
    /// </summary>
    List<GameObject> EffectsButtonsList = new List<GameObject>();
    List<GameObject> CollectiblesButtonsList = new List<GameObject>();
    /// <summary>
    /// Goes true once ItemImage holds a sprite, and OnEnable sets it back to false. While it is
    /// true, reloads and new selections make the image opaque again.
    /// </summary>
    bool textureHasBeenApplied = false;

    //Sprite of initial image in the inventory.
    Sprite Empty;

    //Inventory structure on different modes and priorities
    bool oldEffectsSelected = true;

    //Keep the initial time scale of the game while inventory is on
    private float originalTimeScale = 1f;

    /// <summary>
    /// Number of duplicate accumulable entries in the obtained collectibles. It is subtracted from
    /// the list count so that counts are in rows, and OnEnable recounts it.
    /// </summary>
    private int extraItems = 0;

    /// <summary>
    /// Scale for the description font. A language entry of size 30 gives (int)(30 × 0.66) = 19,
    /// since 19.8 is truncated.
    /// </summary>
    public float fontSizePercentageForSelected = 0.66f;
    /// <summary>
    /// Subtracted from the language font size for button labels, so an entry of size 30 gives 20.
    /// </summary>
    public int fontSizeDifferenceForSlots = 10;

    /// <summary>
    /// Counts of visible buttons, set by the Load methods and returned by the two getters.
    /// </summary>
    int numberOfCollectiblesToShow;
    int numberOfEffectsToShow;

    private Animator playerAnim;
    /// <summary>
    /// Static, so it is shared by every instance. OnEnable stores the player's mode here and
    /// OnDisable writes it back.
    /// </summary>
    private static AnimatorUpdateMode originalUpdateMode;

    /// <summary>
    /// Remembered per tab so that switching tabs or reopening can return to the same entry.
    /// </summary>
    [HideInInspector]
    public GameObject lastEffectSelected;

    [HideInInspector]
    public GameObject lastCollectibleSelected;


    /// <summary>
    /// Each content container is emptied and refilled with fresh buttons. Object.Destroy is
    /// deferred to the end of the frame, so the old children still exist while the new ones are
    /// added; SetAsLastSibling puts each new button after them, in list order.
    /// </summary>
    private void Awake()
    {
        // Hierarchy paths the code depends on: the Effects content is Effects/child 0/child 0, and
        // the Collectibles content is child 0 of Collectibles/ScrollMenu.
        Transform ContentEffects = transform.Find("Effects").GetChild(0).GetChild(0);
        Transform ContentCollectibles = transform.Find("Collectibles").Find("ScrollMenu").GetChild(0);
      
        foreach (Transform child in ContentEffects)
        {
            GameObject.Destroy(child.gameObject);
        }

        // Both the root and its child 0 are named after ItemName, because FindItem and the Load
        // methods match items by GameObject name and the selected object is the child.
        foreach (Item item in Effects.AvailableItemList)
        {
            GameObject powerup1 = Instantiate(MenuItemPrefab);
            powerup1.name = item.ItemName;
            powerup1.transform.GetChild(0).gameObject.name = item.ItemName;
            powerup1.transform.parent = ContentEffects;
            // SetParent with worldPositionStays false keeps the prefab's local layout instead of
            // its world position, and the scale is then reset to 1.
            powerup1.GetComponent<RectTransform>().SetParent(ContentEffects.GetComponent<RectTransform>(), false);
            powerup1.GetComponent<RectTransform>().SetAsLastSibling();
            powerup1.GetComponent<RectTransform>().localScale = new Vector3(1F, 1F, 1F);
            EffectsButtonsList.Add(powerup1);
        }

        ContentCollectibles = transform.Find("Collectibles").Find("ScrollMenu").GetChild(0);

        foreach (Transform child in ContentCollectibles)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (Item item in Collectibles.AvailableItemList)
        {
            // An accumulable item gets a button only for its entry with accumulableIndex 0, so a
            // stack has a single row, and its count is shown later as an " xN" suffix.
            if (item.canBeAccumulated && item.accumulableIndex != 0)
                continue;

            GameObject ColItem = Instantiate(MenuItemPrefab);
            ColItem.name = item.ItemName;
            ColItem.transform.GetChild(0).gameObject.name = item.ItemName;
            ColItem.transform.parent = ContentCollectibles;
            // The raw ItemName is a placeholder label; LoadCurrentObtainedCollectibles replaces it
            // with the localized name.
            ColItem.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = item.ItemName;
            ColItem.GetComponent<RectTransform>().SetParent(ContentCollectibles.GetComponent<RectTransform>(), false);
            ColItem.GetComponent<RectTransform>().SetAsLastSibling();
            ColItem.GetComponent<RectTransform>().localScale = new Vector3(1F, 1F, 1F);
            CollectiblesButtonsList.Add(ColItem);
        }

        // The scene needs an InventoyUpperMenu, an EventSystem and the CurrentSelectedItem
        // children with Image and Description, since Update uses all of them without null checks.
        upperMenu = FindObjectOfType<InventoyUpperMenu>();
        ItemScreen = transform.Find("CurrentSelectedItem").gameObject;
        ItemImage = ItemScreen.transform.Find("Image").GetComponent<Image>();
        ItemDescription = ItemScreen.transform.Find("Description").GetComponent<Text>();
        Es = FindObjectOfType<EventSystem>();
      
        Empty = Resources.Load<Sprite>("Sprites/Collectable/Empty");
        //Effects
        LoadCurrentObtainedEffects();
        LoadCurrentObtainedCollectibles();

        //Fit the menu items accordingly in the inventory lists
        LayoutRebuilder.ForceRebuildLayoutImmediate(ContentEffects.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(ContentCollectibles.GetComponent<RectTransform>());

    }

    /// <summary>
    /// Public way to start the reselection coroutine; StartCoroutine needs this object to be
    /// active.
    /// </summary>
    public void SetDefaultSelected()
    {
        StartCoroutine(FindSelectable());
    }

    public void Start()
    {
        // Later calls to GetEffectDescriptionText colour key labels with the inspector value.
        ButtonTextColorStringStatic = ButtonTextColorString;

        // Resets the content to the 7-row height before any list has been loaded.
        CollectiblesScrollTextRect.sizeDelta = new Vector2(CollectiblesScrollTextRect.sizeDelta.x, InitialCollectiblesScrollTextHeight);
        ResetScrollbarSize();
    }


    /* Check for the current item the Main menu and display its texts and image accordingly on the main item screen*/
    private void Update()
    {
        // Unity's bool conversion of the sprite is false for null or destroyed sprites, so the
        // image turns opaque on the first frame a sprite has been assigned.
        if (!textureHasBeenApplied && ItemImage.sprite)
        {
            textureHasBeenApplied = true;
            ItemImage.color = Color.white;
        }
      

        // On a tab change, the newly shown tab is reloaded and a selection is searched for after
        // the end of the frame.
        if (oldEffectsSelected != upperMenu.EffectsSelected)
        {
            oldEffectsSelected = upperMenu.EffectsSelected;

            //Effects
            if (upperMenu.EffectsSelected)
                LoadCurrentObtainedEffects();
            else
                LoadCurrentObtainedCollectibles();

            StartCoroutine(FindSelectable());
        }

        // The panel is rewritten only when the selection is missing, has changed, or is inactive;
        // otherwise this frame does nothing.
        if (Es.currentSelectedGameObject == null || Es.currentSelectedGameObject != lastSelected || !Es.currentSelectedGameObject.activeSelf)
        {

            // When the current selection is unusable, lastSelected is restored. If that is gone
            // too, the search coroutine is started and the method returns, so the panel is filled
            // on a later frame once a selection exists.
            if (Es.currentSelectedGameObject == null || !Es.currentSelectedGameObject.activeSelf || !Es.currentSelectedGameObject.activeInHierarchy)
            {
                if (lastSelected == null || !lastSelected.activeSelf)
                {
                    StartCoroutine(FindSelectable());
                    return;
                }

                // After this call, selected below reads the restored object.
                Es.SetSelectedGameObject(lastSelected);
            }
            else
                lastSelected = Es.currentSelectedGameObject;

            GameObject selected = Es.currentSelectedGameObject;

            if (upperMenu.EffectsSelected)
            {
                if (Effects.ObtainedItemList.Count != 0)
                {
                    // FindItem only searches obtained effects. The name matches because the
                    // selected object is the button child named after the item.
                    Item foundItem = FindItem(Effects, selected.name);

                    // A selectable outside this inventory's hierarchy is treated as not found,
                    // even when its name matches an item.
                    if (selected.transform.GetComponentInParent<InventoryItemsManager>() == null)
                        foundItem = null;

                    if (foundItem != null)
                    {
        

                        ////Play the Sound
                        AudioManager.AudioManagerInstant.Play("ButtonSelectedInGame");

                        if (textureHasBeenApplied)
                        {
                            ItemImage.color = Color.white;
                        }

                        ItemImage.sprite = foundItem.ItemIcon;
                        // Every item needs a DescriptionLanguages entry whose LanguageName equals
                        // the current language, because the result of Array.Find is dereferenced
                        // directly.
                        ItemDescription.font = Array.Find(foundItem.DescriptionLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedFont;
                        ItemDescription.fontSize =  (int)(Array.Find(foundItem.DescriptionLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize * fontSizePercentageForSelected);

                        string[] words = Array.Find(foundItem.DescriptionLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedText.Split('|');

                        ItemDescription.text = string.Empty;

                        foreach (string line in words)
                            ItemDescription.text += line + "\n";

                        // The final text comes from GetEffectDescriptionText, which splits the
                        // same language entry on '|' and puts key labels in place of 'X'
                        // characters.
                        ItemDescription.text = GetEffectDescriptionText(foundItem);

                        // Stored so that a later unusable selection, or a return to this tab,
                        // comes back to this effect.
                        lastEffectSelected = selected;
                    }
                    else
                    {
                        // When the selection is not an obtained effect in this inventory, it is
                        // pulled back to the last effect or to a fresh search, so it cannot rest
                        // on an unrelated object while this tab is shown.
                        if (lastEffectSelected != null)
                            Es.SetSelectedGameObject(lastEffectSelected);
                        else
                            StartCoroutine(FindSelectable());
                    }
                }
                else
                {
                    // With no obtained effects, the panel is blanked.
                    ItemImage.color = Color.clear;
                    ItemDescription.text = string.Empty;
                }
            }
            else
            {
                if (Collectibles.ObtainedItemList.Count != 0)
                {
                    ItemDescription.text = string.Empty;
                    Item foundItem = FindItem(Collectibles, selected.name);

                    if (selected.transform.GetComponentInParent<InventoryItemsManager>() == null)
                        foundItem = null;

                    if (foundItem != null)
                    {
                        ////Play the Sound
                        AudioManager.AudioManagerInstant.Play("ButtonSelectedInGame");

                        if (textureHasBeenApplied)
                        {
                            ItemImage.color = Color.white;
                        }

                        ItemImage.sprite = foundItem.ItemIcon;
                        ItemDescription.font = Array.Find(foundItem.DescriptionLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedFont;
                        ItemDescription.fontSize =  (int)(Array.Find(foundItem.DescriptionLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize * fontSizePercentageForSelected);

                        string[] words = Array.Find(foundItem.DescriptionLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedText.Split('|');
                        ItemDescription.text = string.Empty;

                        // Each '|'-separated segment becomes one line, so "A|B" becomes "A\nB\n".
                        foreach (string line in words)
                            ItemDescription.text += line + "\n";

                        lastCollectibleSelected = selected;

                        // Scrolls the list so the selected row is in view.
                        UpdateScrollbarPosition(selected);
                    }
                    else
                    {
                        if (lastCollectibleSelected != null)
                            Es.SetSelectedGameObject(lastCollectibleSelected);
                        else
                            StartCoroutine(FindSelectable());

                        // Puts the handle size back after the selection has been moved.
                        ResetScrollbarSize();
                    }
                }
                else
                {
                    ItemImage.color = Color.clear;
                    ItemDescription.text = string.Empty;
                }
            }
                      
        }
    }

    /// <summary>
    /// Builds an effect's description from the current language entry by turning each '|' into a
    /// line break. For the listed item names it replaces the capital 'X' characters with bold,
    /// coloured key labels for InputManager.CurrentControllerType. Every capital X in the text is
    /// replaced, not only the intended ones, and items not listed return the plain text.
    /// </summary>
    public static string GetEffectDescriptionText(Item item)
    {
        string[] words = Array.Find(item.DescriptionLanguages, lang => lang.LanguageName == GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage).RelatedText.Split('|');


        string itemDescrText = string.Empty;

        foreach (string line in words)
            itemDescrText += line + "\n";

        string WhichControllerKeyIsForButton = string.Empty;
        string WhichControllerKeyIsForButton2 = string.Empty;

        string textBegin = string.Empty;
        string textEnd = string.Empty;

        // The switch uses the internal ItemName, not the localized name, so it works the same for
        // every language.
        switch (item.ItemName)
        {
            case "Umbrella":

                // Two-key items split the text just after the first 'X': the first part's X
                // becomes the first key and every X in the rest becomes the second. "Hold X, press
                // X" gives "Hold X" and ", press X\n". Without an 'X', IndexOf gives −1, so the
                // first part is empty and the text is unchanged.
                textBegin = itemDescrText.Substring(0, itemDescrText.IndexOf('X') + 1);
                textEnd = itemDescrText.Substring(itemDescrText.IndexOf('X') + 1);

                // Controller types with no case leave the labels empty, so Replace deletes the X
                // characters.
                switch (InputManager.CurrentControllerType)
                {
                    case InputManager.ControllerTypes.KeyBoard:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">D</color></b>";
                        WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">SPACE</color></b>";
                        break;
                    case InputManager.ControllerTypes.XBOX360:
                    case InputManager.ControllerTypes.XboxOne:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">LT</color></b>";
                        WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">A</color></b>";
                        break;
                    case InputManager.ControllerTypes.PS4:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">L2</color></b>";
                        // On the PS4 controller type, for one of four listed language names the
                        // second label uses a capital X, and otherwise a lowercase x.
                        if (GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "日本語" ||
                            GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "簡体字" ||
                            GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "繁体字" || 
                            GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "韓国語")
                            WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">X</color></b>";
                        else
                            WhichControllerKeyIsForButton2 = "<b><color="+ ButtonTextColorStringStatic + ">x</color></b>";
                        break;
                }

                // Each half is replaced in a single pass, so an X inside an inserted label is not
                // replaced again.
                itemDescrText = textBegin.Replace("X", WhichControllerKeyIsForButton) + textEnd.Replace("X", WhichControllerKeyIsForButton2);
                break;

            case "Hamsa":
                switch (InputManager.CurrentControllerType)
                {
                    case InputManager.ControllerTypes.KeyBoard:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">A</color></b>";
                        break;
                    case InputManager.ControllerTypes.XBOX360:
                    case InputManager.ControllerTypes.XboxOne:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">RS</color></b>";
                        break;
                    case InputManager.ControllerTypes.PS4:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">R3</color></b>";
                        break;
                }

                itemDescrText = itemDescrText.Replace("X", WhichControllerKeyIsForButton);
                break;

            case "Lantern":
                switch (InputManager.CurrentControllerType)
                {
                    case InputManager.ControllerTypes.KeyBoard:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">S</color></b>";
                        break;
                    case InputManager.ControllerTypes.XBOX360:
                    case InputManager.ControllerTypes.XboxOne:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">RT</color></b>";
                        break;
                    case InputManager.ControllerTypes.PS4:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">R2</color></b>";
                        break;
                }

                itemDescrText = itemDescrText.Replace("X", WhichControllerKeyIsForButton);
                break;

            case "Knife":
                switch (InputManager.CurrentControllerType)
                {
                    case InputManager.ControllerTypes.KeyBoard:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">F</color></b>";
                        break;
                    case InputManager.ControllerTypes.XBOX360:
                    case InputManager.ControllerTypes.XboxOne:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">X</color></b>";
                        break;
                    case InputManager.ControllerTypes.PS4:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">□</color></b>";
                        break;
                }

                itemDescrText = itemDescrText.Replace("X", WhichControllerKeyIsForButton);
                break;

            case "Flute":
                textBegin = itemDescrText.Substring(0, itemDescrText.IndexOf('X') + 1);
                textEnd = itemDescrText.Substring(itemDescrText.IndexOf('X') + 1);

                // For the same four listed language names, the two Flute labels are swapped: the
                // first X gets the R, LB or L1 label and the rest get the direction or face-button
                // label. Other languages use the opposite order.
                if (GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "日本語" ||
                            GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "簡体字" ||
                            GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "繁体字" ||
                            GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "韓国語")
                {
                    switch (InputManager.CurrentControllerType)
                    {
                        case InputManager.ControllerTypes.KeyBoard:
                            WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">←↑→↓</color></b>";
                            WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">R</color></b>";
                            break;
                        case InputManager.ControllerTypes.XBOX360:
                        case InputManager.ControllerTypes.XboxOne:
                            WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">X Y A B</color></b>";
                            WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">LB</color></b>";
                            break;
                        case InputManager.ControllerTypes.PS4:
                            WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">△ ○ □ X</color></b>";
                            WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">L1</color></b>";
                            break;
                    }
                }
                else
                {
                    switch (InputManager.CurrentControllerType)
                    {
                        case InputManager.ControllerTypes.KeyBoard:
                            WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">←↑→↓</color></b>";
                            WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">R</color></b>";
                            break;
                        case InputManager.ControllerTypes.XBOX360:
                        case InputManager.ControllerTypes.XboxOne:
                            WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">X Y A B</color></b>";
                            WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">LB</color></b>";
                            break;
                        case InputManager.ControllerTypes.PS4:
                            WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">△ ○ □ x</color></b>";
                            WhichControllerKeyIsForButton2 = "<b><color=" + ButtonTextColorStringStatic + ">L1</color></b>";
                            break;
                    }
                }

                itemDescrText = textBegin.Replace("X", WhichControllerKeyIsForButton) + textEnd.Replace("X", WhichControllerKeyIsForButton2);
                break;

            case "UboaMask":
                switch (InputManager.CurrentControllerType)
                {
                    case InputManager.ControllerTypes.KeyBoard:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">C</color></b>";
                        break;
                    case InputManager.ControllerTypes.XBOX360:
                    case InputManager.ControllerTypes.XboxOne:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">RB</color></b>";
                        break;
                    case InputManager.ControllerTypes.PS4:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">R1</color></b>";
                        break;
                }

                itemDescrText = itemDescrText.Replace("X", WhichControllerKeyIsForButton);
                break;

            case "Mafura":
                switch (InputManager.CurrentControllerType)
                {
                    case InputManager.ControllerTypes.KeyBoard:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">W</color></b>";
                        break;
                    case InputManager.ControllerTypes.XBOX360:
                    case InputManager.ControllerTypes.XboxOne:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">LS</color></b>";
                        break;
                    case InputManager.ControllerTypes.PS4:
                        WhichControllerKeyIsForButton = "<b><color=" + ButtonTextColorStringStatic + ">L3</color></b>";
                        break;
                }

                itemDescrText = itemDescrText.Replace("X", WhichControllerKeyIsForButton);
                break;
        }

        return itemDescrText;
    }

    /// <summary>
    /// Gives the selected collectible's row among the visible buttons. It takes the sibling index
    /// of obj's parent, since obj is the button's selectable child, and subtracts the hidden
    /// buttons earlier in CollectiblesButtonsList. A parent at sibling 5 with 2 hidden buttons
    /// before it gives row 3.
    /// </summary>
    private int GetEnabledSiblingIndex(GameObject obj)
    {
        int siblingIndex = obj.transform.parent.GetSiblingIndex();
        int heightRemoval = 0;
       

        for (int i = 0; i < CollectiblesButtonsList.Count; i++)
        {
            // The scan stops at the matching button, whether it is stored as the child or as its
            // root, so only earlier hidden buttons are counted.
            if (CollectiblesButtonsList[i] == obj || CollectiblesButtonsList[i] == obj.transform.parent.gameObject)
                break;

            if(!CollectiblesButtonsList[i].activeSelf)
                heightRemoval++;
        }

        return siblingIndex - heightRemoval;

    }

    /// <summary>
    /// Reapplies the fixed handle size; it is called after every change to the scrollbar value and
    /// after list reloads.
    /// </summary>
    private void ResetScrollbarSize()
    {
        CollectiblesScrollbar.GetComponent<Scrollbar>().size = ScrollbarSize;
    }

    /// <summary>
    /// Called from Update after each collectible selection, with the selected button child.
    /// </summary>
    private void UpdateScrollbarPosition(GameObject Selected)
    {
        // Scrolling only happens with more than 7 rows. Value 1 is the top of the list.
        // Stacked copies are taken out of the divisor so that it counts rows. For example, 10 rows
        // with the selection at row 3 gives 1 − 3/9 ≈ 0.667.
        if ((Collectibles.ObtainedItemList.Count - extraItems) > 7)
            CollectiblesScrollbar.GetComponent<Scrollbar>().value = 1f - ((float)GetEnabledSiblingIndex(Selected) / (float)(Collectibles.ObtainedItemList.Count - extraItems - 1));

        ResetScrollbarSize();
    }

    /// <summary>
    /// Counts how often one name occurs in the obtained collectibles, so each entry of a stack
    /// counts once.
    /// </summary>
    private int CountItemAccumOnObtainedList(string itemName)
    {
        int count = 0;
        foreach(Item item in Collectibles.ObtainedItemList)
        {
            if (item.ItemName == itemName)
                count++;
        }

        return count;
    }

    /// <summary>
    /// Adds, for each distinct accumulable name, its number of occurrences minus one. An obtained
    /// list A, A, A, B with A accumulable gives 2. The counted list keeps a name from being summed
    /// again.
    /// </summary>
    private int CountExtraItems()
    {
        int count = 0;

        List<string> counted = new List<string>();

        foreach(Item item in Collectibles.ObtainedItemList)
        {
            if (item.canBeAccumulated && !counted.Contains(item.ItemName))
            {
                count += CountItemAccumOnObtainedList(item.ItemName) - 1;
                counted.Add(item.ItemName);
            }
        }
        counted.Clear();
        return count;
    }

    private void OnEnable()
    {

        // Needs an object tagged Player with at least one child; that child's Animator, if
        // present, is switched to AnimatePhysics and its previous mode is saved for OnDisable.
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        playerAnim = null;

        if (player != null)
        {
            Transform playerModel = player.transform.GetChild(0);

            if (playerModel != null)
            {
                playerAnim = playerModel.GetComponent<Animator>();

                if (playerAnim != null)
                {

                    originalUpdateMode = playerAnim.updateMode;
                    playerAnim.updateMode = AnimatorUpdateMode.AnimatePhysics;
                }
            }
        }

        originalTimeScale = Time.timeScale;
        // Recounted on each opening because items may have been obtained in the meantime. It has
        // to come before the Load call, which uses it for the row count.
        extraItems = CountExtraItems();

        Debug.Log("Counted " + extraItems + " extra items.");

        if (upperMenu.EffectsSelected)
            LoadCurrentObtainedEffects();
        else
            LoadCurrentObtainedCollectibles();

        // Runs the selection logic once right away. The panel is then blanked and the search
        // coroutine started, so the panel stays empty until a selection is made after the end of
        // the frame.
        Update();

        ItemImage.color = Color.clear;
        textureHasBeenApplied = false;
        ItemDescription.text = string.Empty;
        StartCoroutine(FindSelectable());

    }

    private void OnDisable()
    {
        // Restores the mode saved in the static field by the latest OnEnable.
        if (playerAnim != null)
        {
            playerAnim.updateMode = originalUpdateMode;
        }
    }

    //Finds a given Item with the given name from the list provided
    private Item FindItem(InventoryItemList itemListData, string itemName)
    {
        // Returns the first obtained item with this name, or null, so the button of an item not
        // yet obtained yields null.
        foreach (Item currentItem in itemListData.ObtainedItemList)
        {
            if (currentItem.ItemName == itemName)
            {
                return currentItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Shows each effect button whose name matches an obtained effect and gives it a localized
    /// label in the smaller slot size, counting the shown buttons. With no obtained effects, it
    /// hides every button and makes the image transparent.
    /// </summary>
    public void LoadCurrentObtainedEffects()
    {
        numberOfEffectsToShow = 0;

        if (Effects.ObtainedItemList.Count == 0)
        {
            ItemImage.color = Color.clear;

            foreach (GameObject effect in EffectsButtonsList)
            {
                effect.gameObject.SetActive(false);
            }
        }
        else
        {
            if (textureHasBeenApplied)
            {
                ItemImage.color = Color.white;
            }

            foreach (GameObject effect in EffectsButtonsList)
            {
                if (Effects.ObtainedItemList.Exists(x => x.ItemName == effect.gameObject.name))
                {
                    Item foundItem = Effects.ObtainedItemList.Find(x => x.ItemName == effect.gameObject.name);

                    // The label is the child called "Text" under the button's child 0.
                    Text itemText = effect.transform.GetChild(0).Find("Text").GetComponent<Text>();

                    itemText.font = Array.Find(foundItem.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedFont;
                    itemText.fontSize = Array.Find(foundItem.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize - fontSizeDifferenceForSlots;
                    itemText.text = Array.Find(foundItem.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedText;

                    effect.gameObject.SetActive(true);
                    numberOfEffectsToShow++;
                }
                else
                {
                    effect.gameObject.SetActive(false);
                }
            }
        }
    }

    //Mainly used for photo fragments when combined with torn photo
    private bool CheckIfCombinableCompleted(Item item)
    {
        // Only items whose name contains "Photo Fragment" are treated as completed, and only once
        // "Torn Photograph" is obtained. Any other combinable item returns false and stays shown.
        if (!item.canBeCombined)
            return false;

        if(item.ItemName.Contains("Photo Fragment"))
        {
            return Collectibles.ObtainedItemList.Exists(x => x.ItemName == "Torn Photograph");
        }

        return false;
    }


    /// <summary>
    /// Labels every collectible button, hidden ones included, from AvailableItemList and shows a
    /// button only when its item is obtained and not used up by a combination. For more than 7 rows
    /// it shows the scrollbar children and sets the content height to match the row count.
    /// </summary>
    public void LoadCurrentObtainedCollectibles()
    {   
        numberOfCollectiblesToShow = 0;

        if (Collectibles.ObtainedItemList.Count == 0)
        {
            // With nothing obtained, the scrollbar children are hidden along with every button.
            CollectiblesScrollbar.transform.GetChild(0).gameObject.SetActive(false);
            CollectiblesScrollbar.transform.GetChild(1).gameObject.SetActive(false);

            ItemImage.color = Color.clear;

            foreach (GameObject Collectible in CollectiblesButtonsList)
            {
                Collectible.gameObject.SetActive(false);

            }
        }
        else
        {
            if (textureHasBeenApplied)
            {
                ItemImage.color = Color.white;
            }

            foreach (GameObject Collectible in CollectiblesButtonsList)
            {

                // The lookup uses AvailableItemList because every button was built from it, so a
                // match exists even for items not yet obtained.
                Item foundItem = Collectibles.AvailableItemList.Find(x => x.ItemName == Collectible.gameObject.name);

                // Finds the button child by the item name that Awake gave it.
                Text itemText = Collectible.transform.Find(Collectible.gameObject.name).Find("Text").GetComponent<Text>();

                itemText.font = Array.Find(foundItem.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedFont;
                itemText.fontSize = Array.Find(foundItem.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize - fontSizeDifferenceForSlots;

                string itemtextLocalized = Array.Find(foundItem.NameLanguages, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedText;

                if (foundItem.canBeAccumulated)
                {
                    // Accumulable items show their count from GameManagerScript, for example "Name
                    // x3".
                    itemtextLocalized += " x" + GameManagerScript.Instant.GetCollectibleCount(foundItem);
                }

                itemText.text = itemtextLocalized;

                if (Collectibles.ObtainedItemList.Exists(x => x.ItemName == Collectible.gameObject.name) && !CheckIfCombinableCompleted(foundItem))
                {
                    Collectible.gameObject.SetActive(true);
                    numberOfCollectiblesToShow++;
                }
                else
                {
                    Collectible.gameObject.SetActive(false);

                    // A remembered selection on a button that is now hidden, stored as either the
                    // root or its named child, is cleared so FindSelectable won't restore it.
                    if (lastCollectibleSelected == Collectible || lastCollectibleSelected == Collectible.transform.Find(Collectible.gameObject.name).gameObject)
                        lastCollectibleSelected = null;
                }
            }

            // Rows are obtained entries minus stack repeats. 10 entries with 2 extra give 8 rows,
            // more than 7, so the height becomes 602.2 / 7 × 8 ≈ 688.2.
            if ((Collectibles.ObtainedItemList.Count - extraItems) > 7)
            {
                CollectiblesScrollbar.transform.GetChild(0).gameObject.SetActive(true);
                CollectiblesScrollbar.transform.GetChild(1).gameObject.SetActive(true);

                CollectiblesScrollTextRect.sizeDelta = new Vector2(CollectiblesScrollTextRect.sizeDelta.x, (InitialCollectiblesScrollTextHeight / 7f) * (Collectibles.ObtainedItemList.Count - extraItems));
                ResetScrollbarSize();
            }
            else
            {
                CollectiblesScrollbar.transform.GetChild(0).gameObject.SetActive(false);
                CollectiblesScrollbar.transform.GetChild(1).gameObject.SetActive(false);

            }
        }
    }

    /// <summary>
    /// Both getters return the counts from the most recent Load call.
    /// </summary>
    public int  GetShownCollectiblesCount()
    {
        return numberOfCollectiblesToShow;
    }

    public int GetShownEffectsCount()
    {
        return numberOfEffectsToShow;
    }

    /// <summary>
    /// Clears the selection first, so no stale object is shown, and waits for the end of the frame
    /// so activations from the Load methods take effect. It then selects the remembered button of
    /// the current tab if it is active in the hierarchy, and otherwise child 0 of the first active
    /// button. If no button is active, nothing is selected.
    /// </summary>
    private IEnumerator FindSelectable()
    {
        Es.SetSelectedGameObject(null);
        ResetScrollbarSize();
        yield return new WaitForEndOfFrame();

        if (upperMenu.EffectsSelected)
        {
            foreach (var Effect in EffectsButtonsList)
            {
                if (Effect.activeSelf)
                {
                    if (lastEffectSelected != null && lastEffectSelected.activeSelf && lastEffectSelected.activeInHierarchy)
                    {
                        Es.SetSelectedGameObject(lastEffectSelected);
                    }
                    else
                    {
                        Es.SetSelectedGameObject(Effect.transform.GetChild(0).gameObject);
                    }
                    break;
                }
            }
        }
        else
        {
            foreach (var Collectible in CollectiblesButtonsList)
            {

                if (Collectible.activeSelf)
                {
                    // The handle size is reset before the selection moves.
                    ResetScrollbarSize();

                    if (lastCollectibleSelected != null && lastCollectibleSelected.activeSelf && lastCollectibleSelected.activeInHierarchy)
                    {
                        Es.SetSelectedGameObject(lastCollectibleSelected);

                        Debug.Log("Setting selected object to last: " + lastCollectibleSelected);
                    }
                    else
                    {
                        Es.SetSelectedGameObject(Collectible.transform.GetChild(0).gameObject);

                        Debug.Log("Setting selected object to: " + Collectible.transform.GetChild(0).gameObject);
                    }

                    break;
                }
            }
        }
    }
}
