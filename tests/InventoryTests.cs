/*
 * Drives the inventory through GameManagerScript in a launched PersistentScene. Helpers build what
 * a level normally holds: item assets, the camera rig, the player, the popup canvas and the menus.
 * Each fact then calls the manager or feeds input through EngineHost, advances with Frames or
 * Seconds, and asserts on the resulting state. An item has to be registered in one of the
 * manager's obtained lists through NewItem before AddEffect or AddCollectible can find it by name.
 * Scene objects are usually built inactive and switched on last, so their components wake with
 * every field already set.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : EngineTest
{
    // ---- what the scenes hold: item assets, the launched game in play, the camera, the player ----

    public static Language[] Names(string text)
    {
        // Makes one Language entry for each entry in PersistentScene.Languages, all with the same
        // text and size 30, so a lookup in any language returns the given text.
        return Array.ConvertAll(PersistentScene.Languages, l => new Language { LanguageName = l, RelatedText = text, RelatedSize = 30 });
    }

    /// <summary>
    /// Creates an Item asset, fills in its names, descriptions and a 1x1 icon, and registers it in
    /// the given list. An accumIndex below zero makes a plain item. Zero or more makes an
    /// accumulable copy with that index: -1 gives canBeAccumulated false and index 0 through
    /// Math.Max, while 2 gives true and index 2.
    /// </summary>
    public static Item NewItem(InventoryItemList list, string name, Item.ItemCategory category, int accumIndex = -1)
    {
        Item item = ScriptableObject.CreateInstance<Item>();
        // The object name and ItemName are set to the same string, which is the string the facts
        // pass to AddEffect, AddCollectible and the query calls.
        item.name = item.ItemName = name;
        item.Category = category;
        item.NameLanguages = Names(name);
        // The '|' is the separator that the inventory fact expects to be rendered as a line break.
        item.DescriptionLanguages = Names(name + " text|line two");
        item.ItemIcon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        item.canBeAccumulated = accumIndex >= 0;
        item.accumulableIndex = Math.Max(accumIndex, 0);
        // Adding the item to the list is what lets the manager find its name; Blood Bag in the
        // first fact is never added this way and reads as not obtained.
        list.AvailableItemList.Add(item);
        return item;
    }

    /// <summary>PersistentScene launched and a game in play (the main menu closed, Start run).</summary>
    public static GameManagerScript InPlay()
    {
        // Two frames let the launched scene run Start; hiding the main menu panel afterwards puts
        // the game in play.
        GameManagerScript gm = PersistentScene.Launch();
        Frames(2);
        gm.MainMenuPannel.SetActive(false);
        return gm;
    }

    /// <summary>The level's main camera with the follow rig and its post-processing.</summary>
    public static CameraBehaviour MainCamera()
    {
        // Tagged MainCamera so Unity's Camera.main lookup finds it.
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        PostProcessingBehaviour post = cam.AddComponent<PostProcessingBehaviour>();
        post.profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        CameraBehaviour behaviour = cam.AddComponent<CameraBehaviour>();
        // The rig is given a static flag and a bare target object so it has something to follow
        // without a real player.
        behaviour.StaticCamera = true;
        behaviour.MyTarget = new GameObject("CameraTarget").transform;
        // The item profile is a separate instance from the base profile, so the pickup fact can
        // tell by reference that the popup swapped it in.
        behaviour.ItemPsotProcessing = ScriptableObject.CreateInstance<PostProcessingProfile>();
        return behaviour;
    }

    public static GameObject Player(Vector3 at)
    {
        // Tagged Player, with a box collider and a kinematic rigidbody, so trigger volumes
        // register it while physics never moves it; the Model child carries the Animator.
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.transform.position = at;
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>().isKinematic = true;
        PersistentScene.Child(player, "Model").AddComponent<Animator>();
        return player;
    }

    static Text LanguageText(GameObject parent, string name)
    {
        GameObject go = PersistentScene.Child(parent, name);
        Text text = go.AddComponent<Text>();
        // Every label gets a SetTextLanguage whose translations are the same in every language.
        go.AddComponent<SetTextLanguage>().Translations = Names("GET!");
        return text;
    }

    /// <summary>The level canvas's item popup (CanvasShow).</summary>
    public static CanvasShow ItemPopup(GameManagerScript gm)
    {
        // The canvas stays inactive while it is wired, so CanvasShow's Awake and OnEnable wait
        // until gameSettings and the three texts are assigned.
        GameObject canvas = new GameObject("ItemCanvas");
        canvas.SetActive(false);
        // The panel is the canvas's first child and starts hidden; the pickup and vending facts
        // assert that child 0 becomes active and that it shows the item's name.
        GameObject panel = PersistentScene.Child(canvas, "Panel", false);
        PersistentScene.Child(panel, "Name").AddComponent<Text>();
        PersistentScene.Child(panel, "ShowObject").AddComponent<Image>();
        CanvasShow show = canvas.AddComponent<CanvasShow>();
        show.gameSettings = gm.CurrentGameSettings;
        show.gettoText = LanguageText(canvas, "Getto");
        show.gettoArtText = LanguageText(canvas, "GettoArt");
        show.gettoArt2Text = LanguageText(canvas, "GettoArt2");
        canvas.SetActive(true);
        return show;
    }

    /// <summary>A menu button prefab: root / item-named child (Button, EventTrigger) / Text and Image.</summary>
    public static GameObject MenuItemPrefab()
    {
        return PersistentScene.MenuItemPrefab();
    }

    /// <summary>The PersistentScene's closed selection panel and its InventoryCollectablesMenu.</summary>
    public static InventoryCollectablesMenu CollectiblesMenu(GameManagerScript gm)
    {
        // Fetches the component from the persistent scene's own collectibles panel; this helper
        // builds nothing.
        return gm.CurrentCollectiblesInventoryPanel.GetComponent<InventoryCollectablesMenu>();
    }

    // ---- jobs ----

    [Fact]
    public void ObtainedItemsAreCountedMarkedUsedAndSavedInTheSlot()
    {
        GameManagerScript gm = InPlay();
        NewItem(gm.EffectsObtained, "Kobito", Item.ItemCategory.Effects);
        NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);
        // Three copies share one name, with accumulable indexes 0, 1 and 2; an indexed
        // AddCollectible marks one specific copy.
        for (int i = 0; i < 3; i++)
            NewItem(gm.CollectiblesObtained, "10 Yen Coin", Item.ItemCategory.Collectibles, i);

        gm.AddEffect("Kobito");
        // Key is added twice, yet its count is asserted as 1, so a plain item is held only once.
        gm.AddCollectible("Key");
        gm.AddCollectible("Key");
        // Copies 0 and 2 are obtained, which gives the count of 2 below and leaves copy 1 missing.
        gm.AddCollectible("10 Yen Coin", 0);
        gm.AddCollectible("10 Yen Coin", 2);

        Assert.True(gm.IsEffectPresent("Kobito"));
        Assert.True(gm.HasObtainedCollectible("Key"));
        Assert.False(gm.HasObtainedCollectible("Blood Bag"));
        Assert.Equal(1, gm.GetCollectibleCount("Key"));
        Assert.Equal(2, gm.GetCollectibleCount("10 Yen Coin"));

        // Marks one coin used, with the extra arguments passed as given; the call returns 1 and
        // the used tally then reads 1.
        Assert.Equal(1, gm.SetCollectibleUsed("10 Yen Coin", true, 1));
        Assert.Equal(1, gm.GetAccumulableCollectibleUsed("10 Yen Coin"));
        // With only a name, SetCollectibleUsed sets the item's used flag, which GetCollectibleUsed
        // reads back.
        gm.SetCollectibleUsed("Key");
        Assert.True(gm.GetCollectibleUsed("Key"));

        // The stored keys are read directly through ObscuredPrefs: a plain item's key is its name
        // followed by 1, and a coin's key is name*index*1. Summing the two obtained copies accepts
        // either one carrying the used mark.
        Assert.True(ObscuredPrefs.HasKey("Kobito1"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Key1"));
        Assert.Equal(1, ObscuredPrefs.GetInt("10 Yen Coin*0*1") + ObscuredPrefs.GetInt("10 Yen Coin*2*1"));
    }

    [Fact]
    public void AJellyfishSetsItsLevelEventAndItsAchievementReachesTheSteamCheck()
    {
        GameManagerScript gm = InPlay();
        // The jellyfish goes in the jellyfish list with Level School, so adding it by name is
        // expected to unlock the school's jellyfish event.
        Item jellyfish = NewItem(gm.JellyfishObtained, "School Jellyfish", Item.ItemCategory.Jellyfish);
        jellyfish.Level = Item.ItemFoundLevel.School;

        gm.AddCollectible("School Jellyfish");

        Assert.True(gm.HasObtainedCollectible("School Jellyfish"));
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_GET_JELLYFISH));
        // GET_JELLYFISH goes through SteamManager, whose launch licence check refuses: the game quits.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ACollectablePickedUpWithInteractAddsItsItemAndShowsThePopup()
    {
        GameManagerScript gm = InPlay();
        CanvasShow popup = ItemPopup(gm);
        CameraBehaviour cam = MainCamera();
        Item key = NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);

        // The prompt carries LookAtObj and two hidden children, one for the keyboard button hint
        // and one for the PS4 button hint; it becomes the collectable's Button.
        GameObject prompt = new GameObject("Prompt");
        prompt.AddComponent<LookAtObj>();
        PersistentScene.Child(prompt, "ShowBtmKeyboard", false);
        PersistentScene.Child(prompt, "ShowBtmPS4", false);
        GameObject pickup = new GameObject("KeyPickup");
        // The pickup is built inactive so that Collectable and FloatingItem wake with ThisItem,
        // InventoryList, Button and torque already set.
        pickup.SetActive(false);
        pickup.AddComponent<BoxCollider>().isTrigger = true;
        Rigidbody body = pickup.AddComponent<Rigidbody>();
        FloatingItem floating = pickup.AddComponent<FloatingItem>();
        // Torque about the Y axis is what produces the spin that the euler-angle check reads.
        floating.torque = new Vector3(0f, 1f, 0f);
        Collectable collectable = pickup.AddComponent<Collectable>();
        collectable.ThisItem = key;
        collectable.InventoryList = gm.CollectiblesObtained;
        collectable.Button = prompt;
        pickup.SetActive(true);
        // The player spawns at the origin, inside the pickup's trigger box; five frames let the
        // item rise and turn.
        Player(Vector3.zero);
        Frames(5);
        Assert.True(body.velocity.y > 0f && pickup.transform.eulerAngles.y > 0f);   // floats up, spinning

        // Pressing KeyboardE while the player is inside the trigger collects the item.
        EngineHost.SetButton("KeyboardE", true);
        Frames(5);

        Assert.True(gm.HasObtainedCollectible("Key"));
        Assert.False(pickup.activeSelf);
        // After the pickup the game is paused at time scale 0, the camera uses the item profile,
        // and the popup panel shows the item's name.
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(cam.ItemPsotProcessing, cam.GetComponent<PostProcessingBehaviour>().profile);
        Assert.True(popup.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Key", popup.transform.GetChild(0).Find("Name").GetComponent<Text>().text);
    }

    static void PressSelectedButton()
    {
        // Invokes onClick on whatever the EventSystem has selected. It throws if nothing is
        // selected or the selection has no Button, so every menu fact first depends on the right
        // selection.
        EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void UsingTheRequiredItemRunsTheCorrectActionsAndMarksItUsed()
    {
        GameManagerScript gm = InPlay();
        InventoryCollectablesMenu menu = CollectiblesMenu(gm);
        Item key = NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);
        gm.AddCollectible("Key");

        GameObject door = new GameObject("Door");
        // The door is inactive while RequiredItem and the listener are set. Activating it opens
        // the collectibles panel at once and pauses time, as the two asserts that follow show.
        door.SetActive(false);
        CollectiblesMenuBeforeUsingItem use = door.AddComponent<CollectiblesMenuBeforeUsingItem>();
        use.RequiredItem = key;
        bool opened = false;
        use.EventOnCorrect.AddListener(() => opened = true);
        door.SetActive(true);

        Assert.True(gm.CurrentCollectiblesInventoryPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Two frames let the menu build its grid and select the first entry, whose button is named
        // after the only obtained item.
        Frames(2);
        Assert.Equal("Key", EventSystem.current.currentSelectedGameObject.name);
        PressSelectedButton();

        // After the correct item is chosen, the panel closes, the selection is finished with Key,
        // EventOnCorrect has fired, Key is marked used and the component disables itself. Time
        // resumes while inputs stay deactivated.
        Assert.False(gm.CurrentCollectiblesInventoryPanel.activeSelf);
        Assert.True(gm.HasCollectibleSelectionFinished());
        Assert.Same(key, gm.GetFinalSelectedCollectible());
        Assert.True(opened);
        Assert.True(gm.GetCollectibleUsed("Key"));
        Assert.False(use.enabled);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(InputManager.DeactiveInputs);
    }

    [Fact]
    public void AWrongItemOrACancelRunsTheWrongCallbacksAndHidesUsedItems()
    {
        GameManagerScript gm = InPlay();
        CollectiblesMenu(gm);
        Item key = NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);
        NewItem(gm.CollectiblesObtained, "Stone", Item.ItemCategory.Collectibles);
        NewItem(gm.CollectiblesObtained, "Blood Bag", Item.ItemCategory.Collectibles);
        // Stone and Blood Bag are obtained but Blood Bag is marked used, so its grid entry is
        // hidden and Stone is selected first; Key is required but never obtained, so any press is
        // a wrong choice.
        gm.AddCollectible("Stone");
        gm.AddCollectible("Blood Bag");
        gm.SetCollectibleUsed("Blood Bag");
        string result = "";

        // The arguments are the required item and the correct, wrong, always and cancel callbacks,
        // with 0f and true passed as given. Appending to one string records the order, and
        // "wrong+always" shows that wrong runs before always.
        gm.StartCollectibleSelection(key, () => result += "correct", () => result += "wrong", () => result += "+always", () => result += "cancel", 0f, true);
        Frames(2);
        Assert.Equal("Stone", EventSystem.current.currentSelectedGameObject.name);
        Assert.False(gm.CurrentCollectiblesInventoryPanel.transform.Find("Collectibles/Grid/Blood Bag").gameObject.activeSelf);
        PressSelectedButton();
        Assert.Equal("wrong+always", result);

        result = "";
        // The second run passes null for the always callback and leaves the trailing arguments at
        // their defaults.
        gm.StartCollectibleSelection(key, () => result += "correct", () => result += "wrong", null, () => result += "cancel");
        Frames(2);
        // The input module's cancel button closes the panel and runs only the cancel callback.
        EngineHost.SetButton(gm.standaloneInputModule.cancelButton, true);
        Frames(1);
        Assert.Equal("cancel", result);
        Assert.False(gm.CurrentCollectiblesInventoryPanel.activeSelf);
        // Input deactivation is still expected right after cancelling; after 2.5 seconds it has
        // been lifted.
        Seconds(2.5f);
        Assert.False(InputManager.DeactiveInputs);
    }

    internal static InventorySpecificItemsMenu CartridgeMenu(GameManagerScript gm, params Item[] cartridges)
    {
        // Appends each cartridge to the cartridge panel's ItemsAvailable with a fresh empty
        // UnityEvent. The argument order sets the list index, so witch, passed second, is entry 1.
        InventorySpecificItemsMenu menu = gm.CartridgeSelectionPanel.GetComponent<InventorySpecificItemsMenu>();
        foreach (Item cartridge in cartridges)
            menu.ItemsAvailable.Add(new InventorySpecificItemsMenu.ItemWithFunction { ItemEntry = cartridge, ItemCallback = new UnityEngine.Events.UnityEvent() });
        return menu;
    }

    [Fact]
    public void CartridgeSelectionHandsTheChosenCartridgeToItsCallbacks()
    {
        GameManagerScript gm = InPlay();
        Item nasu = NewItem(gm.CollectiblesObtained, "Nasu Cartridge", Item.ItemCategory.Collectibles);
        Item witch = NewItem(gm.CollectiblesObtained, "Witch Cartridge", Item.ItemCategory.Collectibles);
        NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);
        InventorySpecificItemsMenu menu = CartridgeMenu(gm, nasu, witch);
        bool witchStarted = false;
        menu.ItemsAvailable[1].ItemCallback.AddListener(() => witchStarted = true);
        // Key is obtained but not listed in ItemsAvailable, so the cartridge grid makes no entry
        // for it.
        gm.AddCollectible("Key");
        gm.AddCollectible("Nasu Cartridge");
        gm.AddCollectible("Witch Cartridge");
        Item chosen = null;

        gm.StartCartridgeSelection(item => chosen = item);
        Frames(2);
        Assert.Null(gm.CartridgeSelectionPanel.transform.Find("Collectibles/Grid/Key"));
        // The button is the item-named child of the item-named root, the MenuItemPrefab layout. It
        // is selected directly, and one frame lets the menu react before the press.
        EventSystem.current.SetSelectedGameObject(gm.CartridgeSelectionPanel.transform.Find("Collectibles/Grid/Witch Cartridge/Witch Cartridge").gameObject);
        Frames(1);
        PressSelectedButton();

        // The chosen cartridge reaches both the delegate given to StartCartridgeSelection and its
        // own ItemCallback; the menu then closes and time resumes.
        Assert.Same(witch, chosen);
        Assert.True(witchStarted);
        Assert.True(menu.MenuIsClosed);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ItemsGivenOnEnableAndTheJellyfishAccessToggleTheirObjects()
    {
        GameManagerScript gm = InPlay();
        Item photo = NewItem(gm.CollectiblesObtained, "Torn Photograph", Item.ItemCategory.Collectibles);
        GameObject reward = new GameObject("Reward");
        // Inactive while ItemToGive and MyCollider are set; activating the reward grants the photo
        // immediately, with no frame in between.
        reward.SetActive(false);
        reward.AddComponent<GiveItemOnEnable>().ItemToGive = photo;
        GameObject pickupCollider = new GameObject("PickupCollider");
        reward.AddComponent<ItemActivation>().MyCollider = pickupCollider;
        reward.SetActive(true);
        Assert.True(gm.HasObtainedCollectible("Torn Photograph"));
        // Disabling the reward turns its pickup collider object off.
        reward.SetActive(false);
        Assert.False(pickupCollider.activeSelf);

        GameObject access = new GameObject("JellyfishAccess");
        // The trigger box sits at the origin, so a player placed there is inside it.
        access.AddComponent<BoxCollider>().isTrigger = true;
        JellyfishAccessor accessor = access.AddComponent<JellyfishAccessor>();
        accessor.ColliderToToggle = new GameObject("Wall");
        accessor.CameraClampToToggle = new GameObject("Clamp");
        GameObject player = Player(Vector3.zero);
        // Inside the volume the wall and the camera clamp are both off. After the player moves 10
        // units away, the wall comes back but the clamp stays off.
        Frames(3);
        Assert.False(accessor.ColliderToToggle.activeSelf);
        Assert.False(accessor.CameraClampToToggle.activeSelf);
        player.transform.position = new Vector3(10f, 0f, 0f);
        Frames(3);
        Assert.True(accessor.ColliderToToggle.activeSelf);
        Assert.False(accessor.CameraClampToToggle.activeSelf);
    }

    /// <summary>The PersistentScene's inventory panel: the effects and collectibles tabs, the selected item's
    /// image and description, and the upper menu that switches the tabs.</summary>
    static InventoryItemsManager Inventory(GameManagerScript gm)
    {
        GameObject panel = gm.canvasManager.InventoryObj;
        // Builds the hierarchy the manager expects: Effects/Viewport/Content, an inactive
        // Collectibles tab with a scrollbar and ScrollMenu/Content, CurrentSelectedItem with Image
        // and Description, and Upper/Menu with the two tab labels. The manager component is added
        // only after all of these exist.
        PersistentScene.Child(PersistentScene.Child(PersistentScene.Child(panel, "Effects"), "Viewport"), "Content").AddComponent<RectTransform>();
        GameObject collectibles = PersistentScene.Child(panel, "Collectibles", false);
        GameObject scrollbar = PersistentScene.Child(collectibles, "Scrollbar");
        scrollbar.AddComponent<Scrollbar>();
        PersistentScene.Child(scrollbar, "SlidingArea");
        PersistentScene.Child(scrollbar, "Handle");
        GameObject content = PersistentScene.Child(PersistentScene.Child(collectibles, "ScrollMenu"), "Content");
        GameObject selected = PersistentScene.Child(panel, "CurrentSelectedItem");
        PersistentScene.Child(selected, "Image").AddComponent<Image>();
        PersistentScene.Child(selected, "Description").AddComponent<Text>();
        GameObject upper = PersistentScene.Child(PersistentScene.Child(panel, "Upper"), "Menu");
        PersistentScene.Child(upper, "Background");
        PersistentScene.Child(upper, "EffectsText").AddComponent<Text>();
        PersistentScene.Child(upper, "CollectiblesText").AddComponent<Text>();
        InventoryItemsManager inventory = panel.AddComponent<InventoryItemsManager>();
        inventory.gameSettings = gm.CurrentGameSettings;
        // The manager shares the game's own obtained lists, so the tabs show exactly what
        // AddEffect and AddCollectible recorded.
        inventory.Effects = gm.EffectsObtained;
        inventory.Collectibles = gm.CollectiblesObtained;
        inventory.MenuItemPrefab = MenuItemPrefab();
        inventory.CollectiblesScrollbar = scrollbar;
        inventory.CollectiblesScrollTextRect = content.AddComponent<RectTransform>();
        // The upper menu is linked back to the manager so that its tab switch can drive it.
        upper.AddComponent<InventoyUpperMenu>().InventoryItems = inventory;
        return inventory;
    }

    [Fact]
    public void TheInventoryShowsTheObtainedEffectsAndCollectiblesInItsTabs()
    {
        GameManagerScript gm = InPlay();
        Item mafura = NewItem(gm.EffectsObtained, "Mafura", Item.ItemCategory.Effects);
        // Replaces the default description with one that tests the separator and the trailing
        // newline.
        mafura.DescriptionLanguages = Names("Hold X|to glide");
        // Kobito is listed but not obtained, so its entry exists and is inactive.
        NewItem(gm.EffectsObtained, "Kobito", Item.ItemCategory.Effects);
        Item key = NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);
        for (int i = 0; i < 3; i++)
            NewItem(gm.CollectiblesObtained, "10 Yen Coin", Item.ItemCategory.Collectibles, i);
        gm.AddEffect("Mafura");
        gm.AddCollectible("Key");
        // Two of the three coin copies are obtained; they appear as one entry labelled x2.
        gm.AddCollectible("10 Yen Coin", 0);
        gm.AddCollectible("10 Yen Coin", 1);
        InventoryItemsManager inventory = Inventory(gm);
        Transform panel = inventory.transform;
        Image image = panel.Find("CurrentSelectedItem/Image").GetComponent<Image>();
        Text description = panel.Find("CurrentSelectedItem/Description").GetComponent<Text>();

        // Opens the inventory; three frames let it build both tabs and select the first obtained
        // effect.
        gm.canvasManager.Inventory();
        Frames(3);
        Assert.Equal("Mafura", EventSystem.current.currentSelectedGameObject.name);
        Assert.False(panel.Find("Effects/Viewport/Content/Kobito").gameObject.activeSelf);
        Assert.Same(mafura.ItemIcon, image.sprite);
        // Each '|' becomes a newline and each line ends with one. The X in the text is expected to
        // appear as W inside the bold and color tags shown.
        Assert.Equal("Hold <b><color=#924dc8FF>W</color></b>\nto glide\n", description.text);

        // The right arrow switches to the collectibles tab, hiding Effects and selecting the first
        // collectible.
        EngineHost.SetKey(KeyCode.RightArrow, true);
        Frames(3);
        Assert.False(panel.Find("Effects").gameObject.activeSelf);
        Assert.Equal("Key", EventSystem.current.currentSelectedGameObject.name);
        Assert.Same(key.ItemIcon, image.sprite);
        Assert.Equal("Key text\nline two\n", description.text);
        // The path repeats the item name because the entry is the menu prefab: root, button child,
        // then Text.
        Assert.Equal("10 Yen Coin x2", panel.Find("Collectibles/ScrollMenu/Content/10 Yen Coin/10 Yen Coin/Text").GetComponent<Text>().text);
    }

    static AudioTriggerSystem Sound(string name)
    {
        AudioTriggerSystem sound = new GameObject(name).AddComponent<AudioTriggerSystem>();
        // 4410 mono samples at 44100 Hz make a clip one tenth of a second long.
        sound.audioFile = AudioClip.Create(name, 4410, 1, 44100, false);
        return sound;
    }

    [Fact]
    public void TheVendingMachineSpendsTenCoinsOnADrink()
    {
        GameManagerScript gm = InPlay();
        CanvasShow popup = ItemPopup(gm);
        MainCamera();
        // Twelve coin copies exist, with indexes 0 to 11, and copies 0 to 9 are obtained. That
        // gives ten coins, later shown as ¥100.
        for (int i = 0; i < 12; i++)
            NewItem(gm.CollectiblesObtained, "10 Yen Coin", Item.ItemCategory.Collectibles, i);
        Item drink = NewItem(gm.CollectiblesObtained, "Blood Bag", Item.ItemCategory.Collectibles);
        for (int i = 0; i < 10; i++)
            gm.AddCollectible("10 Yen Coin", i);

        GameObject machineObject = new GameObject("VendingMachine");
        VendingMachine machine = machineObject.AddComponent<VendingMachine>();
        machine.showHide = machineObject.AddComponent<ShowAndHide>();
        machine.blockInput = machineObject.AddComponent<BlockInput>();
        machine.selector = PersistentScene.Child(machineObject, "Selector").transform;
        machine.coinsAmount = PersistentScene.Child(machineObject, "Coins").AddComponent<Text>();
        machine.backgroundImage = PersistentScene.Child(machineObject, "Background").AddComponent<Image>();
        machine.playerInput = PersistentScene.Child(null, "PlayerInput", false).AddComponent<PlayerInput>();
        machine.levelCamera = new GameObject("LevelCamera").AddComponent<Camera>();
        machine.statusTrue = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        machine.statusFalse = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        machine.vendingReceiveDrink = Sound("ReceiveDrink");
        machine.vendingCoinsBeep = Sound("CoinsBeep");
        machine.vendingBeep = Sound("Beep");
        machine.vendingSelect = Sound("Select");
        for (int i = 0; i < 2; i++)
            machine.vendings.Add(new Vending { item = drink, coinsRequired = 10, statusImage = PersistentScene.Child(machineObject, "Status" + i).AddComponent<Image>() });
        // The machine is switched off and on again so that its enable logic runs with every field
        // assigned.
        machineObject.SetActive(false);

        machineObject.SetActive(true);
        // After 2.1 seconds the machine is open, and player movement and jumping are blocked.
        Seconds(2.1f);
        Assert.Equal("¥100", machine.coinsAmount.text);
        Assert.Same(machine.statusTrue, machine.vendings[1].statusImage.sprite);
        Assert.True(InputManager.DisableMovements);
        Assert.True(machine.playerInput.DisableJump);
        // Submit is held for one frame and then released, which buys from the selected slot. A
        // second later the drink is obtained, all ten coins count as used, and the popup names the
        // drink.
        EngineHost.SetButton(gm.standaloneInputModule.submitButton, true);
        Frames(1);
        EngineHost.SetButton(gm.standaloneInputModule.submitButton, false);
        Seconds(1f);

        Assert.True(gm.HasObtainedCollectible("Blood Bag"));
        Assert.Equal(10, gm.GetAccumulableCollectibleUsed("10 Yen Coin"));
        Assert.Equal("Blood Bag", popup.transform.GetChild(0).Find("Name").GetComponent<Text>().text);

        machine.showHide.Hide();                     // what its cancel does
        Assert.False(InputManager.DisableMovements);
        // Hiding the machine restores movement and gives the level camera back its MainCamera tag.
        Assert.Equal("MainCamera", machine.levelCamera.tag);
    }
}
