/*
 * Each fact writes progress through GameManagerScript, then checks the diary slot texts, the
 * ObscuredPrefs keys or the scene that loads. The round-trip fact saves to a slot, starts a fresh
 * run with NewRun and relaunches, then loads that slot to see the progress come back. Launch gives
 * every run the same owned-item catalogue, and DiarySlot, SlotText and Pages find the diary's
 * children by their object paths. The diary facts open each diary mode, confirm or cancel slots,
 * and watch Time.timeScale and the tabs. The last fact checks the components that unlock flags on
 * enable against those that react to flags once they are set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Level = DreamUnlockables.DreamLevel;

/// <summary>Save slots, the diary menu and the progress flags, through PersistentScene's GameManagerScript.</summary>
public class SaveLoadTests : EngineTest
{
    /// <summary>Launches PersistentScene with one effect, one collectible and one art reward the game can own.</summary>
    static GameManagerScript Launch()
    {
        GameManagerScript gm = PersistentScene.Launch();
        gm.EffectsObtained.AvailableItemList.Add(NewItem("Umbrella", Item.ItemCategory.Effects));
        gm.CollectiblesObtained.AvailableItemList.Add(NewItem("Photo", Item.ItemCategory.Collectibles));
        gm.ArtRewardsObtained.AvailableItemList.Add(NewItem("ArtReward_Street", Item.ItemCategory.Art));
        Frames(10);
        return gm;
    }

    /// <summary>
    /// The name is set both as ItemName and as the ScriptableObject's own name.
    /// </summary>
    static Item NewItem(string name, Item.ItemCategory category)
    {
        Item item = ScriptableObject.CreateInstance<Item>();
        item.ItemName = name;
        item.name = name;
        item.Category = category;
        return item;
    }

    static GameObject DiarySlot(GameManagerScript gm, int slot)
    {
        // The slot is found by path, InGameDiaryPanel/Diary/SlotN. If a child is missing,
        // Transform.Find returns null and reading gameObject throws.
        return gm.InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot).gameObject;
    }

    static string SlotText(GameManagerScript gm, int slot, string text)
    {
        // text names a Text child of the slot, such as Title, Effects, Collectibles or Empty.
        return DiarySlot(gm, slot).transform.Find(text).GetComponent<Text>().text;
    }

    static DiaryUnlockablesPageSet Pages(GameManagerScript gm)
    {
        return gm.InGameDiaryPanel.transform.Find("Unlockables").GetComponent<DiaryUnlockablesPageSet>();
    }

    [Fact]
    public void WhatOneRunSavesInASlotTheNextRunLoads()
    {
        GameManagerScript gm = Launch();
        gm.UnlockLevel(Level.STREET_LEVEL_UNLOCKS, false);
        gm.SetLevelComplete(Level.STREET_LEVEL_UNLOCKS);
        gm.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN, false);
        gm.AddEffect("Umbrella", false);
        gm.AddCollectible("Photo", false);
        gm.AddLevelToDiary(Level.SCHOOL_LEVEL_UNLOCKS, false);
        gm.SaveNasuHighscore(1200);
        gm.SaveOniHighscore(7);
        gm.SaveWitchHighscore(930);
        // Everything set above uses the false argument and is only written to slot 3 by this save,
        // which also records 3 as the last used slot.
        gm.SaveProgressData(3);

        Assert.False(gm.IsSaveSlotEmpty(3));
        Assert.Equal("Page 3", SlotText(gm, 3, "Title"));
        // The slot labels use tab characters, and Effects takes two of them, so 100% follows one
        // owned effect out of the single one Launch makes available.
        Assert.Equal("Effects\t\t100%", SlotText(gm, 3, "Effects"));
        Assert.Equal("Collectibles\t50%", SlotText(gm, 3, "Collectibles"));
        Assert.Equal(3, ObscuredPrefs.GetInt("LastUsedSaveSlot"));

        NewRun();
        gm = Launch();
        // After a new run, the main menu summary of slot 3 is read from the saved data. The
        // progress itself stays unloaded until LoadProgressData is called.
        Assert.Equal("Page 3\nEffects\t\t100%\tCollectibles\t50%\tDreams  14%",
            gm.MainMenuPannel.transform.Find("Diary/Slot3/Text").GetComponent<Text>().text);
        Assert.False(gm.HasUnlockedLevel(Level.STREET_LEVEL_UNLOCKS));
        gm.LoadProgressData(3);
        Seconds(3);

        Assert.Equal("Room", SceneManager.GetActiveScene().name);
        Assert.Equal(3, gm.CurrentSaveSlot);
        Assert.True(gm.HasUnlockedLevel(Level.STREET_LEVEL_UNLOCKS));
        Assert.True(gm.HasCompletedLevel(Level.STREET_LEVEL_UNLOCKS));
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN));
        // An event that was never unlocked before saving stays locked after the load.
        Assert.False(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_START_SCHOOL));
        Assert.True(gm.IsEffectPresent("Umbrella"));
        Assert.True(gm.HasObtainedCollectible("Photo"));
        // The school level added to the diary before saving comes back as page 1 of the selectable
        // pages.
        Assert.Equal(new[] { 1 }, Pages(gm).SelectablePagesOrder);
        Assert.Equal(1200, gm.GetNasuHighscore());
        Assert.Equal(7, gm.GetOniHighscore());
        Assert.Equal(930, gm.GetWitchHighscore());
    }

    [Fact]
    public void ClearingSlotsAndResettingWipeWhatWasSaved()
    {
        GameManagerScript gm = Launch();
        gm.AddEffect("Umbrella", false);
        gm.SaveProgressData(1);
        gm.SaveProgressData(2);
        gm.ChangeLanguage("ドイツ語");

        gm.ClearSaveSlotData(1);
        Assert.True(gm.IsSaveSlotEmpty(1));
        // Per-slot keys join a name with the slot number, so Umbrella1 is the effect's entry in
        // slot 1. Clearing slot 1 removes it but leaves slot 2 untouched.
        Assert.False(ObscuredPrefs.HasKey("Umbrella1"));
        Assert.Equal("- - / - - / - -", SlotText(gm, 1, "Empty"));
        Assert.Equal("Page 2", SlotText(gm, 2, "Title"));

        gm.ClearAllSaveSlots();
        Assert.True(gm.IsSaveSlotEmpty(2));
        Assert.Equal(" ", SlotText(gm, 2, "Title"));

        // ResetData also removes settings such as the language, not only progress.
        gm.ResetData();
        Assert.False(ObscuredPrefs.HasKey("Language"));
        Assert.False(gm.IsEffectPresent("Umbrella"));
    }

    [Fact]
    public void AnEmptyOrOutOfRangeSlotIsNotLoaded()
    {
        GameManagerScript gm = Launch();
        gm.UnlockLevel(Level.MALL_LEVEL_UNLOCKS, false);

        // Slot 4 was never saved and slot 9 is out of range. Neither load may change the scene,
        // the current slot (still 1) or the unlocked Mall level, and the 120 frames give a load
        // time to start.
        gm.LoadProgressData(4);
        gm.LoadProgressData(9);
        Frames(120);

        Assert.Equal("MainMenuBackGround", SceneManager.GetActiveScene().name);
        Assert.True(gm.HasUnlockedLevel(Level.MALL_LEVEL_UNLOCKS));
        Assert.Equal(1, gm.CurrentSaveSlot);

        // The diary's load page refuses an empty slot: no confirmation opens.
        gm.OpenInGameDiary(InGameDiaryMenu.DiaryType.ONLY_LOAD, false, false);
        GameObject slot = DiarySlot(gm, 4);
        gm.InGameDiaryPanel.GetComponent<InGameDiaryMenu>().StartSaveDialog(slot);
        Assert.False(slot.transform.Find("ConfirmationDialogue").gameObject.activeSelf);
    }

    [Fact]
    public void TheDiaryOpensInEachModeAndItsConfirmationSavesLoadsOrStartsAGame()
    {
        GameManagerScript gm = Launch();
        InGameDiaryMenu diary = gm.InGameDiaryPanel.GetComponent<InGameDiaryMenu>();

        // Save page: open with the fade and blur, ask, confirm, close.
        gm.OpenInGameDiary(InGameDiaryMenu.DiaryType.ONLY_SAVE);
        Frames(90);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(diary.SavesMenuObject.activeSelf);
        Assert.Equal("Choose a page to write", diary.ChoosePageText.text);
        GameObject slot2 = DiarySlot(gm, 2);
        diary.StartSaveDialog(slot2);
        Assert.True(slot2.transform.Find("ConfirmationDialogue").gameObject.activeSelf);
        // While the confirmation is open, the slot's title turns into the question and its button
        // stops taking clicks; cancelling restores the button and saves nothing.
        Assert.Equal("<color=black>Save game on page 2?</color>", SlotText(gm, 2, "Title"));
        Assert.False(slot2.GetComponent<Button>().interactable);
        diary.CancelSaveDialog(slot2);
        Assert.True(gm.IsSaveSlotEmpty(2));
        Assert.True(slot2.GetComponent<Button>().interactable);
        diary.StartSaveDialog(slot2);
        diary.ConfirmedSaveDialog(slot2);
        Assert.False(gm.IsSaveSlotEmpty(2));
        Assert.Equal("Page 2", SlotText(gm, 2, "Title"));
        diary.CloseDiary();
        Frames(90);
        Assert.False(gm.InGameDiaryPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Both tabs: the unlocks page first, the tab switch shows the save page.
        gm.OpenInGameDiary(InGameDiaryMenu.DiaryType.SAVE_AND_UNLOCKS, false, false);
        Assert.True(diary.UnlocksMenuObject.activeSelf);
        diary.SelectTab(1);
        Assert.True(diary.SavesMenuObject.activeSelf);
        Assert.False(diary.UnlocksMenuObject.activeSelf);
        diary.CloseDiary();

        gm.OpenInGameDiary(InGameDiaryMenu.DiaryType.ONLY_UNLOCKS, false, false);
        Assert.True(diary.UnlocksMenuObject.activeSelf);
        // The unlocks-only mode hides TabYume, so there is no way to switch to the save page.
        Assert.False(diary.TabYume.gameObject.activeSelf);
        diary.CloseDiary();

        // New game on page 4: resets, saves page 4 and goes to SavingMessage.
        gm.UnlockLevel(Level.MALL_LEVEL_UNLOCKS, false);
        gm.OpenNewGameDiary();
        // Confirming a slot in the new-game diary resets progress (the Mall unlock is gone), saves
        // the fresh state to page 4, closes the diary and loads SavingMessage.
        diary.ConfirmedSaveDialog(DiarySlot(gm, 4));
        Assert.False(gm.InGameDiaryPanel.activeSelf);
        Seconds(3);
        Assert.Equal("SavingMessage", SceneManager.GetActiveScene().name);
        Assert.False(gm.IsSaveSlotEmpty(4));
        Assert.False(gm.HasUnlockedLevel(Level.MALL_LEVEL_UNLOCKS));

        // Load page 2, saved above before the street was unlocked: back to SavingMessage on slot 2.
        gm.OpenLoadGameDiary();
        // In the load diary, the same confirmation loads the slot and makes it current.
        diary.ConfirmedSaveDialog(DiarySlot(gm, 2));
        Seconds(3);
        Assert.Equal(2, gm.CurrentSaveSlot);
        Assert.False(gm.InGameDiaryPanel.activeSelf);
    }

    [Fact]
    public void TheDiaryPagesShowUnlockedEventPicturesAndOwnedArt()
    {
        GameManagerScript gm = Launch();
        DiaryUnlockablesPageSet pages = Pages(gm);
        Item art = gm.ArtRewardsObtained.AvailableItemList[0];
        // The first unlockables page gets one concept-art pair, and the owned art reward fills its
        // left side.
        pages.Unlockables[0].ArtRewardPairs = new[] { new DiaryUnlockables.ArtRewardPair { LeftConceptArt = art } };
        gm.UnlockEvent(DreamUnlockables.StreetEvent.STREET_SECRET_TRIGGER, false);
        gm.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_START_SCHOOL, false);
        gm.AddCollectible(art.ItemName, false);
        gm.AddLevelToDiary(Level.STREET_LEVEL_UNLOCKS, false);
        gm.AddLevelToDiary(Level.SCHOOL_LEVEL_UNLOCKS, false);

        gm.OpenInGameDiary(InGameDiaryMenu.DiaryType.ONLY_UNLOCKS, false, false);
        Assert.Equal(Level.STREET_LEVEL_UNLOCKS, pages.SelectedDiaryPages);
        // On the street page, pool slot 0 stays hidden while slot 1 shows the page's second image.
        Assert.False(pages.ImageObjectPool[0].gameObject.activeSelf);
        Assert.True(pages.ImageObjectPool[1].gameObject.activeSelf);
        Assert.Same(pages.Unlockables[0].Images[1], pages.ImageObjectPool[1].texture);

        // Moving forward within the street level goes to sub page 1, the concept-art page, where
        // the event pictures are hidden.
        pages.GoToNextPage();
        Assert.Equal(1, pages.CurrentSubPage);
        Assert.True(pages.LeftConceptArtImage.gameObject.activeSelf);
        Assert.False(pages.ImageObjectPool[1].gameObject.activeSelf);

        // Holding D moves on to the school level's pages. This shows its picture, hides the
        // concept art and plays the page-turn sound.
        EngineHost.SetKey(KeyCode.D, true);
        Frames(1);
        Assert.Equal(Level.SCHOOL_LEVEL_UNLOCKS, pages.SelectedDiaryPages);
        Assert.True(pages.ImageObjectPool[0].gameObject.activeSelf);
        Assert.False(pages.LeftConceptArtImage.gameObject.activeSelf);
        Assert.True(pages.PageAudio.isPlaying);

        // Going back from the school returns to the street's sub page 1, not 0.
        pages.GoToPreviousPage();
        Assert.Equal(Level.STREET_LEVEL_UNLOCKS, pages.SelectedDiaryPages);
        Assert.Equal(1, pages.CurrentSubPage);
    }

    [Fact]
    public void ProgressFlagsAreWrittenAndSavedAndSceneObjectsFollowThem()
    {
        GameManagerScript gm = Launch();

        Assert.True(gm.UnlockEvent(DreamUnlockables.MallEvent.MALL_GET_FLUTE));
        // Event flags are kept per level under the level's name plus the slot number. With only
        // the flute unlocked, the stored value is that flag alone, and locking it again brings the
        // value back to 0.
        Assert.Equal((uint)DreamUnlockables.MallEvent.MALL_GET_FLUTE, ObscuredPrefs.GetUInt("MALL_LEVEL_UNLOCKS1"));
        Assert.True(gm.LockEvent(DreamUnlockables.MallEvent.MALL_GET_FLUTE));
        Assert.False(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_GET_FLUTE));
        Assert.Equal(0u, ObscuredPrefs.GetUInt("MALL_LEVEL_UNLOCKS1"));
        Assert.True(gm.UnlockLevel(Level.DOCKS_LEVEL_UNLOCKS));
        Assert.False(gm.UnlockLevel(Level.DOCKS_LEVEL_UNLOCKS));
        // Levels are stored as a comma-terminated list per slot. A second UnlockLevel on the same
        // level returns false, and INVALID_LEVEL is refused.
        Assert.Equal(((int)Level.DOCKS_LEVEL_UNLOCKS) + ",", ObscuredPrefs.GetString("UnlockedLevels1"));
        Assert.True(gm.LockLevel(Level.DOCKS_LEVEL_UNLOCKS));
        Assert.False(gm.HasUnlockedLevel(Level.DOCKS_LEVEL_UNLOCKS));
        Assert.False(gm.UnlockLevel(Level.INVALID_LEVEL));

        // Entering a School_ scene puts the school in the diary and records its start.
        gm.LoadNewScene("School_Entrance");
        Seconds(3);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_START_SCHOOL));
        Assert.Contains(1, Pages(gm).SelectablePagesOrder);

        // Writers.
        GameObject writers = new GameObject("Writers");
        EventUnlocker unlocker = writers.AddComponent<EventUnlocker>();
        unlocker.unlockableEvent = Entry(Level.DOCKS_LEVEL_UNLOCKS, docks: DreamUnlockables.DocksEvent.DOCKS_YUKI_ONNA);
        unlocker.Unlock();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_YUKI_ONNA));
        GameObject onEnable = new GameObject("OnEnable");
        onEnable.SetActive(false);
        // Both on-enable writers are added while their object is inactive, so they act when
        // SetActive(true) runs.
        onEnable.AddComponent<UnlockEventOnEnable>().EventToUnlock = Entry(Level.SEWERS_LEVEL_UNLOCKS, sewers: DreamUnlockables.SewersEvent.SEWERS_MAIN_CAT);
        onEnable.AddComponent<SetLevelFinishedOnEnable>().Level = Level.BASEMENT_LEVEL_UNLOCKS;
        onEnable.SetActive(true);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_MAIN_CAT));
        Assert.True(gm.HasCompletedLevel(Level.BASEMENT_LEVEL_UNLOCKS));
        Assert.NotEqual(0u, ObscuredPrefs.GetUInt("SEWERS_LEVEL_UNLOCKS1"));

        // Readers, enabled after the unlock.
        DreamUnlockableEntry yuki = Entry(Level.DOCKS_LEVEL_UNLOCKS, docks: DreamUnlockables.DocksEvent.DOCKS_YUKI_ONNA);
        GameObject readers = new GameObject("Readers");
        readers.SetActive(false);
        GameObject hidden = new GameObject("Hidden");
        hidden.SetActive(false);
        hidden.AddComponent<DeactivateOnEventUnlock>().MyUnlockable = yuki;
        GameObject destination = new GameObject("Destination");
        destination.transform.position = new Vector3(4f, 5f, 6f);
        // The readers are wired while inactive and checked once activated. The Yuki Onna event is
        // unlocked, so the object moves, the music mutes and the trigger fires once. The flute
        // event is locked again, so the trigger then ends disabled. The basement is completed, so
        // the readers object deactivates.
        MoveOnEventUnlocked mover = readers.AddComponent<MoveOnEventUnlocked>();
        mover.MyUnlockable = yuki;
        mover.ObjectToMove = readers.transform;
        mover.DestinationTransform = destination.transform;
        AudioSource music = readers.AddComponent<AudioSource>();
        music.volume = 1f;
        readers.AddComponent<MuteOnEventUnlocked>().MyUnlockable = yuki;
        int triggered = 0;
        TriggerOnEventUnlocked trigger = readers.AddComponent<TriggerOnEventUnlocked>();
        trigger.MyUnlockable = yuki;
        trigger.EventsToTrigger.AddListener(() => triggered++);
        ActivateDeactivateOnEventUnlocked onEvent = readers.AddComponent<ActivateDeactivateOnEventUnlocked>();
        onEvent.EventToCheck = Entry(Level.MALL_LEVEL_UNLOCKS, mall: DreamUnlockables.MallEvent.MALL_GET_FLUTE);
        onEvent.ScriptsToDeactivateIfLocked = new MonoBehaviour[] { trigger };
        ActivateDeactivateOnLevelCompleted onLevel = readers.AddComponent<ActivateDeactivateOnLevelCompleted>();
        onLevel.LevelToCheck = Level.BASEMENT_LEVEL_UNLOCKS;
        onLevel.DeactivateGameObjectIfUnlocked = true;
        onLevel.DeactivateComponentIfUnlocked = false;
        readers.SetActive(true);
        hidden.SetActive(true);

        Assert.False(hidden.activeSelf);
        Assert.Equal(new Vector3(4f, 5f, 6f), readers.transform.position);
        Assert.Equal(0f, music.volume);
        Assert.Equal(1, triggered);
        Assert.False(trigger.enabled);
        Assert.False(readers.activeSelf);
    }

    /// <summary>
    /// Events not passed stay at their enum's zero value; each call passes only the event matching
    /// its level.
    /// </summary>
    static DreamUnlockableEntry Entry(Level level, DreamUnlockables.MallEvent mall = 0, DreamUnlockables.DocksEvent docks = 0,
        DreamUnlockables.SewersEvent sewers = 0)
    {
        DreamUnlockableEntry entry = new DreamUnlockableEntry();
        entry.Level = level;
        entry.MallEvent = mall;
        entry.DocksEvent = docks;
        entry.SewersEvent = sewers;
        return entry;
    }
}
