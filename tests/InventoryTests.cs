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
        return Array.ConvertAll(PersistentScene.Languages, l => new Language { LanguageName = l, RelatedText = text, RelatedSize = 30 });
    }

    public static Item NewItem(InventoryItemList list, string name, Item.ItemCategory category, int accumIndex = -1)
    {
        Item item = ScriptableObject.CreateInstance<Item>();
        item.name = item.ItemName = name;
        item.Category = category;
        item.NameLanguages = Names(name);
        item.DescriptionLanguages = Names(name + " text|line two");
        item.ItemIcon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        item.canBeAccumulated = accumIndex >= 0;
        item.accumulableIndex = Math.Max(accumIndex, 0);
        list.AvailableItemList.Add(item);
        return item;
    }

    /// <summary>PersistentScene launched and a game in play (the main menu closed, Start run).</summary>
    public static GameManagerScript InPlay()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(2);
        gm.MainMenuPannel.SetActive(false);
        return gm;
    }

    /// <summary>The level's main camera with the follow rig and its post-processing.</summary>
    public static CameraBehaviour MainCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        PostProcessingBehaviour post = cam.AddComponent<PostProcessingBehaviour>();
        post.profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        CameraBehaviour behaviour = cam.AddComponent<CameraBehaviour>();
        behaviour.StaticCamera = true;
        behaviour.MyTarget = new GameObject("CameraTarget").transform;
        behaviour.ItemPsotProcessing = ScriptableObject.CreateInstance<PostProcessingProfile>();
        return behaviour;
    }

    public static GameObject Player(Vector3 at)
    {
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
        go.AddComponent<SetTextLanguage>().Translations = Names("GET!");
        return text;
    }

    /// <summary>The level canvas's item popup (CanvasShow).</summary>
    public static CanvasShow ItemPopup(GameManagerScript gm)
    {
        GameObject canvas = new GameObject("ItemCanvas");
        canvas.SetActive(false);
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
        GameObject root = new GameObject("MenuItem", typeof(RectTransform));
        GameObject button = new GameObject("Button", typeof(RectTransform));
        button.transform.SetParent(root.transform, false);
        button.AddComponent<Button>();
        button.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        PersistentScene.Child(button, "Text").AddComponent<Text>();
        PersistentScene.Child(button, "Image").AddComponent<Image>();
        root.SetActive(false);
        return root;
    }

    /// <summary>Fills the PersistentScene's closed selection panel with what InventoryCollectablesMenu reads.</summary>
    public static InventoryCollectablesMenu CollectiblesMenu(GameManagerScript gm)
    {
        GameObject panel = gm.CurrentCollectiblesInventoryPanel;
        PersistentScene.Child(panel, "InventoryIsEmptyText", false);
        GameObject grid = PersistentScene.Child(PersistentScene.Child(panel, "Collectibles"), "Grid");
        grid.AddComponent<RectTransform>();
        grid.AddComponent<GridLayoutGroup>();
        InventoryCollectablesMenu menu = panel.AddComponent<InventoryCollectablesMenu>();
        menu.gameSettings = gm.CurrentGameSettings;
        menu.Collectibles = gm.CollectiblesObtained;
        menu.MenuItemPrefab = MenuItemPrefab();
        menu.FadeToMenu = gm.ItemFadeImage;
        menu.ScrollLeftButton = PersistentScene.Child(panel, "Left");
        menu.ScrollRightButton = PersistentScene.Child(panel, "Right");
        return menu;
    }

    // ---- jobs ----

    [Fact]
    public void ObtainedItemsAreCountedMarkedUsedAndSavedInTheSlot()
    {
        GameManagerScript gm = InPlay();
        NewItem(gm.EffectsObtained, "Kobito", Item.ItemCategory.Effects);
        NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);
        for (int i = 0; i < 3; i++)
            NewItem(gm.CollectiblesObtained, "10 Yen Coin", Item.ItemCategory.Collectibles, i);

        gm.AddEffect("Kobito");
        gm.AddCollectible("Key");
        gm.AddCollectible("Key");
        gm.AddCollectible("10 Yen Coin", 0);
        gm.AddCollectible("10 Yen Coin", 2);

        Assert.True(gm.IsEffectPresent("Kobito"));
        Assert.True(gm.HasObtainedCollectible("Key"));
        Assert.False(gm.HasObtainedCollectible("Blood Bag"));
        Assert.Equal(1, gm.GetCollectibleCount("Key"));
        Assert.Equal(2, gm.GetCollectibleCount("10 Yen Coin"));

        Assert.Equal(1, gm.SetCollectibleUsed("10 Yen Coin", true, 1));
        Assert.Equal(1, gm.GetAccumulableCollectibleUsed("10 Yen Coin"));
        gm.SetCollectibleUsed("Key");
        Assert.True(gm.GetCollectibleUsed("Key"));

        Assert.True(ObscuredPrefs.HasKey("Kobito1"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Key1"));
        Assert.Equal(1, ObscuredPrefs.GetInt("10 Yen Coin*0*1") + ObscuredPrefs.GetInt("10 Yen Coin*2*1"));
    }

    [Fact]
    public void AJellyfishSetsItsLevelEventAndItsAchievementReachesTheSteamCheck()
    {
        GameManagerScript gm = InPlay();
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

        GameObject prompt = new GameObject("Prompt");
        prompt.AddComponent<LookAtObj>();
        PersistentScene.Child(prompt, "ShowBtmKeyboard", false);
        PersistentScene.Child(prompt, "ShowBtmPS4", false);
        GameObject pickup = new GameObject("KeyPickup");
        pickup.SetActive(false);
        pickup.AddComponent<BoxCollider>().isTrigger = true;
        Collectable collectable = pickup.AddComponent<Collectable>();
        collectable.ThisItem = key;
        collectable.InventoryList = gm.CollectiblesObtained;
        collectable.Button = prompt;
        pickup.SetActive(true);
        Player(Vector3.zero);
        Frames(5);

        EngineHost.SetButton("KeyboardE", true);
        Frames(5);

        Assert.True(gm.HasObtainedCollectible("Key"));
        Assert.False(pickup.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(cam.ItemPsotProcessing, cam.GetComponent<PostProcessingBehaviour>().profile);
        Assert.True(popup.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Key", popup.transform.GetChild(0).Find("Name").GetComponent<Text>().text);
    }

    static void PressSelectedButton()
    {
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
        door.SetActive(false);
        CollectiblesMenuBeforeUsingItem use = door.AddComponent<CollectiblesMenuBeforeUsingItem>();
        use.RequiredItem = key;
        bool opened = false;
        use.EventOnCorrect.AddListener(() => opened = true);
        door.SetActive(true);

        Assert.True(gm.CurrentCollectiblesInventoryPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Frames(2);
        Assert.Equal("Key", EventSystem.current.currentSelectedGameObject.name);
        PressSelectedButton();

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
        gm.AddCollectible("Stone");
        gm.AddCollectible("Blood Bag");
        gm.SetCollectibleUsed("Blood Bag");
        string result = "";

        gm.StartCollectibleSelection(key, () => result += "correct", () => result += "wrong", () => result += "+always", () => result += "cancel", 0f, true);
        Frames(2);
        Assert.Equal("Stone", EventSystem.current.currentSelectedGameObject.name);
        Assert.False(gm.CurrentCollectiblesInventoryPanel.transform.Find("Collectibles/Grid/Blood Bag").gameObject.activeSelf);
        PressSelectedButton();
        Assert.Equal("wrong+always", result);

        result = "";
        gm.StartCollectibleSelection(key, () => result += "correct", () => result += "wrong", null, () => result += "cancel");
        Frames(2);
        EngineHost.SetButton(gm.standaloneInputModule.cancelButton, true);
        Frames(1);
        Assert.Equal("cancel", result);
        Assert.False(gm.CurrentCollectiblesInventoryPanel.activeSelf);
        Seconds(2.5f);
        Assert.False(InputManager.DeactiveInputs);
    }

    static InventorySpecificItemsMenu CartridgeMenu(GameManagerScript gm, params Item[] cartridges)
    {
        GameObject panel = gm.CartridgeSelectionPanel;
        PersistentScene.Child(panel, "InventoryIsEmptyText", false);
        GameObject grid = PersistentScene.Child(PersistentScene.Child(panel, "Collectibles"), "Grid");
        grid.AddComponent<RectTransform>();
        grid.AddComponent<GridLayoutGroup>();
        InventorySpecificItemsMenu menu = panel.AddComponent<InventorySpecificItemsMenu>();
        menu.gameSettings = gm.CurrentGameSettings;
        menu.Collectibles = gm.CollectiblesObtained;
        menu.MenuItemPrefab = MenuItemPrefab();
        menu.FadeToMenu = gm.ItemFadeImage;
        menu.ScrollLeftButton = PersistentScene.Child(panel, "Left");
        menu.ScrollRightButton = PersistentScene.Child(panel, "Right");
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
        gm.AddCollectible("Key");
        gm.AddCollectible("Nasu Cartridge");
        gm.AddCollectible("Witch Cartridge");
        Item chosen = null;

        gm.StartCartridgeSelection(item => chosen = item);
        Frames(2);
        Assert.Null(gm.CartridgeSelectionPanel.transform.Find("Collectibles/Grid/Key"));
        EventSystem.current.SetSelectedGameObject(gm.CartridgeSelectionPanel.transform.Find("Collectibles/Grid/Witch Cartridge/Witch Cartridge").gameObject);
        Frames(1);
        PressSelectedButton();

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
        reward.SetActive(false);
        reward.AddComponent<GiveItemOnEnable>().ItemToGive = photo;
        GameObject pickupCollider = new GameObject("PickupCollider");
        reward.AddComponent<ItemActivation>().MyCollider = pickupCollider;
        reward.SetActive(true);
        Assert.True(gm.HasObtainedCollectible("Torn Photograph"));
        reward.SetActive(false);
        Assert.False(pickupCollider.activeSelf);

        GameObject access = new GameObject("JellyfishAccess");
        access.AddComponent<BoxCollider>().isTrigger = true;
        JellyfishAccessor accessor = access.AddComponent<JellyfishAccessor>();
        accessor.ColliderToToggle = new GameObject("Wall");
        accessor.CameraClampToToggle = new GameObject("Clamp");
        GameObject player = Player(Vector3.zero);
        Frames(3);
        Assert.False(accessor.ColliderToToggle.activeSelf);
        Assert.False(accessor.CameraClampToToggle.activeSelf);
        player.transform.position = new Vector3(10f, 0f, 0f);
        Frames(3);
        Assert.True(accessor.ColliderToToggle.activeSelf);
        Assert.False(accessor.CameraClampToToggle.activeSelf);
    }
}
