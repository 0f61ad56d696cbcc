/*
 * A debug panel. On Start it fills each dropdown with a placeholder at index 0, followed by names
 * from several sources: scenes in the build settings, item lists, level lists, enums and the save
 * presets. The UI callbacks take a selected index, read that option's text back and pass it to
 * GameManagerScript, StartHandler or SteamManager, so the text must stay parseable by whatever
 * receives it. Scene changes share the sceneToChangeTo field, which the delayed coroutine reads
 * only after its wait. Update copies time scale and player speed into text fields and, while
 * forcing is on, pushes the stored speed back onto the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MalbersAnimations;
using UnityEngine.SceneManagement;

public class DebugMenu : MonoBehaviour
{
    public Dropdown ScenesDropdown;
    public Dropdown EffectsDropdown;
    public Dropdown CollectiblesDropdown;
    public Dropdown ConceptArtDropdown;
    public Dropdown UnlockablesDropdown;
    public Dropdown AddLevelToDiaryDropdown;
    public Dropdown UnlockLevelDropdown;
    public Dropdown CompleteLevelDropdown;
    public Dropdown RoomActionDropdown;
    public Dropdown SavePresetDropdown;
    /// <summary>
    /// Listed in SavePresetDropdown by PresetName. ApplySavePreset looks presets up by that name,
    /// so if two presets share a name, the first one in the list is always used.
    /// </summary>
    public List<CustomSavePreset> SavePresets;
    public GameObject DebugLights;
    public Dropdown SteamAchievementsDropdown;
    public Dropdown SteamResetAchievementsDropdown;

    public float FadeSpeed = 2.0f;

    public Color FadeColorToSet;

    public GameObject OptionsPanel;
    public GameObject DebugButton;


    /// <summary>
    /// Last time scale written to TimeScaleText. Because it starts at 1, the text is not written
    /// until the time scale first differs from 1.
    /// </summary>
    private float previousTimeScale = 1.0f;
    /// <summary>
    /// Serves two roles: the last player speed shown, and the speed restored each frame while
    /// ForcePlayerSpeed is set. ChangePlayerSpeed writes it directly.
    /// </summary>
    private float previousPlayerSpeed = 4.5f;
    public bool ForcePlayerSpeed = false;

    public Text TimeScaleText;
    public Text PlayerSpeedNumberText;

    /// <summary>
    /// Target of the next delayed scene load. It is read when the coroutine finishes waiting, not
    /// when the load is requested.
    /// </summary>
    private string sceneToChangeTo = string.Empty;

    /// <summary>
    /// The dropdowns are built only once here, so items, presets or levels added later do not
    /// appear until the component starts again.
    /// </summary>
    void Start()
    {
        UpdateScenesDropdown();
        UpdateEffectsDropdown();
        UpdateCollectiblesDropdown();
        UpdateConceptArtsDropdown();
        UpdateUnlockablesDropdown();
        UpdateAddLevelToDiaryDropdown();
        UpdateUnlockLevelDropdown();
        UpdateCompleteLevelDropdown();
        UpdateSteamAchievementsDropdown();
        UpdateRoomActionDropdown();
        UpdateSavePresetsDropdown();
    }

    private void Update()
    {
        
        // Rewrites the label only on a change, so the string is not rebuilt every frame.
        if(Time.timeScale != this.previousTimeScale)
        {
            this.previousTimeScale = Time.timeScale;
            this.TimeScaleText.text = this.previousTimeScale.ToString();
        }

        // When forcing is on, any speed change made by other code is undone on the next frame.
        // When it is off, the player's new speed is adopted and displayed.
        if(PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.moveSpeed != this.previousPlayerSpeed)
        {
            if (this.ForcePlayerSpeed)
            {
                PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = this.previousPlayerSpeed;
            }
            else
            {
                this.previousPlayerSpeed = PlayerBehaviour.PlayerBehaviourInstance.moveSpeed;
                this.PlayerSpeedNumberText.text = PlayerBehaviour.PlayerBehaviourInstance.moveSpeed.ToString();
            }

        }
    }

    void OnEnable()
    {
    }

    public void SetFadeColor() {
        GameManagerScript.Instant.SetFadeColor(this.FadeColorToSet);
    }

    /// <summary>
    /// Every scene-change request goes through this path, after first setting sceneToChangeTo.
    /// </summary>
    private void ChangeSceneAfterDelay(float seconds)
    {
        StartCoroutine( ChangeSceneAfterDelayCoroutine(seconds));
    }

    private IEnumerator ChangeSceneAfterDelayCoroutine(float seconds)
    {
        // Real time is used, so the 0.5 s delay still elapses when Time.timeScale is 0 or has been
        // changed from this menu.
        yield return new WaitForSecondsRealtime(seconds);

        // Hides the options panel's parent and shows the debug button again, but only when both
        // references are assigned.
        if (OptionsPanel != null && DebugButton != null)
        {
            OptionsPanel.transform.parent.gameObject.SetActive(false);
            DebugButton.SetActive(true);

        }
        AudioManager.AudioManagerInstant.StopAllWithFade(0.4f);
        LevelAudioManager LevelAudio = FindObjectOfType<LevelAudioManager>();
        // The StartDestroy flag keeps the level audio from being faded and flagged a second time
        // if a load is already in progress.
        if (LevelAudio != null && !LevelAudio.StartDestroy)
        {
            LevelAudio.StopAllWithFade(0.4f);
            LevelAudio.StartDestroy = true;
        }
        // The name is read at this point, so if two loads are requested within the delay, both
        // coroutines load whichever name was assigned last.
        GameManagerScript.Instant.LoadNewScene(this.sceneToChangeTo);
    }

    public void CustomFadeIn()
    {
        StartCoroutine(FadeInOut());
    }

    /// <summary>
    /// A fixed sequence: fade in over 3, then after 2 scaled seconds start a fade out over 3. These
    /// waits use scaled time, so they stretch or stall with Time.timeScale.
    /// </summary>
    private IEnumerator FadeInOut()
    {
        GameManagerScript.Instant.CustomFadeIn(3f);
        yield return new WaitForSeconds(2f);
        GameManagerScript.Instant.CustomFadeOut(3f);
        yield return new WaitForSeconds(2f);

    }

    public void CustomFadeOut()
    {
        // Uses FadeSpeed, which is 2 unless ChangeFadeSpeed has changed it.
        GameManagerScript.Instant.CustomFadeOut(this.FadeSpeed);
    }


    public void ChangeFadeSpeed(float newSpeed)
    {
        this.FadeSpeed = newSpeed;
    }

    public void Die()
    {
        if(PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            // Applies 1000 damage in one call to kill the player. Nothing happens when no player
            // instance exists.
            PlayerBehaviour.PlayerBehaviourInstance.MyHealth.LostHealth(1000);
        }
    }

    public void KillTokuto()
    {
        // Acts only on the first TokutoLogic found in the scene.
        TokutoLogic tokuto = FindObjectOfType<TokutoLogic>();
        if (tokuto != null)
        {
            tokuto.Suicide();
        }
    }
    

    private void UpdateRoomActionDropdown()
    {
        this.RoomActionDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));

        // GetValues returns the members in value order. SetRoomAction does not rely on that order,
        // because it parses the option text back into the enum.
        RoomAction[] actions = (RoomAction[])(System.Enum.GetValues(typeof(RoomAction)));
        foreach(RoomAction a in actions)
        {
            options.Add(new Dropdown.OptionData(a.ToString()));
        }

        this.RoomActionDropdown.AddOptions(options);
    }
    
    private void UpdateSavePresetsDropdown()
    {
        this.SavePresetDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));

        // Each preset name becomes one option, so option i maps to SavePresets[i - 1] unless names
        // repeat.
        foreach(CustomSavePreset preset in this.SavePresets)
        {
            options.Add(new Dropdown.OptionData(preset.PresetName));
        }

        this.SavePresetDropdown.AddOptions(options);
    }

    private void UpdateScenesDropdown()
    {
        this.ScenesDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));
        // Strips the folder and extension from each build-settings path. Example: for
        // "Assets/Scenes/Room.unity" the last '/' is at 13 and the last '.' is at 18, so start =
        // 14 and length = 18 - 13 - 1 = 4, giving "Room". That short name is what LoadScene later
        // passes to LoadNewScene.
        for (int sceneBuildIndex = 0; sceneBuildIndex < SceneManager.sceneCountInBuildSettings; sceneBuildIndex++)
        {
            string scenePath = SceneUtility.GetScenePathByBuildIndex(sceneBuildIndex);
            int start = scenePath.LastIndexOf('/') + 1;
            int length = scenePath.LastIndexOf('.') - scenePath.LastIndexOf('/') - 1;
            string sceneName = scenePath.Substring(start, length);
            options.Add(new Dropdown.OptionData(sceneName));
        }

        this.ScenesDropdown.AddOptions(options);
    }
    
    private void UpdateAddLevelToDiaryDropdown()
    {
        this.AddLevelToDiaryDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));

        // Names are turned back into DreamLevel values by DreamUnlockables.GetLevelFromString in
        // AddLevelToDiary.
        string[] allNames = DreamUnlockables.GetNameListOfAllLevels();
        for (int levelIndex = 0; levelIndex < allNames.Length; levelIndex++)
        {
            options.Add(new Dropdown.OptionData(allNames[levelIndex]));
        }

        this.AddLevelToDiaryDropdown.AddOptions(options);
    }

    private void UpdateUnlockLevelDropdown()
    {
        this.UnlockLevelDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));

        // The unlock and complete lists come from GameManagerScript.AllLevels, while the diary
        // list comes from DreamUnlockables. All three are converted back through the same
        // GetLevelFromString.
        string[] allNames = GameManagerScript.Instant.AllLevels;
        for (int levelIndex = 0; levelIndex < allNames.Length; levelIndex++)
        {
            options.Add(new Dropdown.OptionData(allNames[levelIndex]));
        }

        this.UnlockLevelDropdown.AddOptions(options);
    }

    private void UpdateCompleteLevelDropdown()
    {
        this.CompleteLevelDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));

        string[] allNames = GameManagerScript.Instant.AllLevels;
        for (int levelIndex = 0; levelIndex < allNames.Length; levelIndex++)
        {
            options.Add(new Dropdown.OptionData(allNames[levelIndex]));
        }

        this.CompleteLevelDropdown.AddOptions(options);
    }

    private void UpdateEffectsDropdown()
    {
        this.EffectsDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));
        // Only items present in EffectsObtained.AvailableItemList appear. Their ItemName is the
        // string later handed to GameManagerScript.AddEffect.
        foreach (Item i in GameManagerScript.Instant.EffectsObtained.AvailableItemList)
        {
            options.Add(new Dropdown.OptionData(i.ItemName));
        }

        this.EffectsDropdown.AddOptions(options);
    }

    private void UpdateCollectiblesDropdown()
    {
        this.CollectiblesDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));
        foreach (Item i in GameManagerScript.Instant.CollectiblesObtained.AvailableItemList)
        {
            options.Add(new Dropdown.OptionData(i.ItemName));
        }

        this.CollectiblesDropdown.AddOptions(options);
    }
    private void UpdateConceptArtsDropdown()
    {
        this.ConceptArtDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));
        // Concept art names are later registered through AddCollectible, the same call used for
        // ordinary collectibles.
        foreach (Item i in GameManagerScript.Instant.ArtRewardsObtained.AvailableItemList)
        {
            options.Add(new Dropdown.OptionData(i.ItemName));
        }

        this.ConceptArtDropdown.AddOptions(options);
    }

    private void UpdateUnlockablesDropdown()
    {
        this.UnlockablesDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));

        // Each name must be resolvable by DreamUnlockables.GetEventTypeFromString, because
        // AddUnlockable parses it inside the enum type that call returns.
        List<string> allNames = DreamUnlockables.GetNameListOfAllUnlockables();
        foreach (string unlockable in allNames)
        {
            options.Add(new Dropdown.OptionData(unlockable));
        }

        this.UnlockablesDropdown.AddOptions(options);
    }

    private void UpdateSteamAchievementsDropdown()
    {
        this.SteamAchievementsDropdown.ClearOptions();
        this.SteamResetAchievementsDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("NONE/EMPTY ENTRY"));

        // The achievement enum's member names are listed in declaration order.
        string[] allNames = System.Enum.GetNames(typeof(SteamManager.Achievements));
        for (int i = 0; i < allNames.Length; i++)
        {
            options.Add(new Dropdown.OptionData(allNames[i]));
        }

        this.SteamAchievementsDropdown.AddOptions(options);
        // Both dropdowns receive the same list, so a given index names the same achievement in
        // either one.
        this.SteamResetAchievementsDropdown.AddOptions(options);
    }

    public void LoadScene(int dropdownIndex)
    {
        // Index 0 is the placeholder entry, so choosing it does nothing.
        if(dropdownIndex == 0)
        {
            return;
        }

        // Hides the main menu panel if it is open, so it does not stay over the loaded scene.
        if(GameManagerScript.Instant.MainMenuPannel.activeSelf)
        {
            GameManagerScript.Instant.MainMenuPannel.SetActive(false);
        }

        sceneToChangeTo = ScenesDropdown.options[dropdownIndex].text; 
        // The button sound plays at once; the load itself follows 0.5 s later in real time.
        AudioManager.AudioManagerInstant.Play("ButtonPressed"); 
        ChangeSceneAfterDelay(0.5f);
    }

    public void LoadSceneFromInputString(InputField field)
    {
        if (GameManagerScript.Instant.MainMenuPannel.activeSelf)
        {
            GameManagerScript.Instant.MainMenuPannel.SetActive(false);
        }
        // The typed text is used as is, with no empty check and no check against the build scenes.
        sceneToChangeTo = field.text;
        ChangeSceneAfterDelay(0.5f);
    }

    public void ReloadCurrentScene()
    {
        // Reloads by setting the target to the scene name GameManagerScript currently reports.
        sceneToChangeTo = GameManagerScript.Instant.CurrentSceneName;
        ChangeSceneAfterDelay(0.5f);
    }

    public void SetRoomAction(int dropdownIndex)
    {
        if(dropdownIndex == 0)
        {
            return;
        }

        string name = RoomActionDropdown.options[dropdownIndex].text;
        // Enum.Parse throws if the text is not a member name. The options are built from the
        // enum's own ToString values, so they match as long as the dropdown is not edited.
        StartHandler.SetLastAction((RoomAction)System.Enum.Parse(typeof(RoomAction), name));
    }
    
    public void AddUnlockable(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }

        string name = UnlockablesDropdown.options[dropdownIndex].text;

        // First picks which event enum the name belongs to, then parses the name inside that enum.
        // The log shown depends on the bool UnlockEvent returns.
        System.Type enumType = DreamUnlockables.GetEventTypeFromString(name);
        if (GameManagerScript.Instant.UnlockEvent(System.Enum.Parse(enumType, name), true))
        {
            Debug.Log("Unlocked event " + name + " of type " + enumType);
        }
        else
        {
            Debug.LogError("Couldn't unlock selected event.");
        }
    }

    public void AddAllUnlockables()
    {
        // Starts at 1 to skip the placeholder. Each call logs its own success or error.
        for(int i = 1; i < UnlockablesDropdown.options.Count; i++)
        {
            AddUnlockable(i);
        }
    }

    public void ApplySavePreset(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }

        string presetName = SavePresetDropdown.options[dropdownIndex].text;
        // Find returns the first preset whose name matches the option text.
        CustomSavePreset preset = SavePresets.Find(t => t.PresetName == presetName);
        Debug.Log("<Color=Green>Starting load of save preset with name: </Color>" + preset.name);

        // The current slot is cleared first, so the preset replaces existing progress instead of
        // being merged with it.
        GameManagerScript.Instant.ClearSaveSlotData(GameManagerScript.Instant.CurrentSaveSlot);


        foreach (Item i in preset.Effects)
        {
            GameManagerScript.Instant.AddEffect(i.ItemName, true);
        }


        foreach (Item i in preset.Collectibles)
        {
            
            GameManagerScript.Instant.AddCollectible(i.ItemName, true);

        }


        // Runs after the collectibles are added. With SetAllItemsAsUsed, every preset collectible
        // is marked used except those flagged dontShowInCollectibleSelection. Otherwise only the
        // items in CollectiblesAlreadyUsed are marked used.
        if (preset.SetAllItemsAsUsed)
        {
            foreach (Item i in preset.Collectibles)
            {
                if (!i.dontShowInCollectibleSelection)
                {
                    GameManagerScript.Instant.SetCollectibleUsed(i.ItemName, true);
                }
            }
        }
        else
        {
            foreach(Item i in preset.CollectiblesAlreadyUsed)
            {
                GameManagerScript.Instant.SetCollectibleUsed(i.ItemName, true);
            }
        }




        // Concept arts and jellyfish are both registered through AddCollectible, like ordinary
        // collectibles.
        foreach (Item i in preset.ConceptArts)
        {
            GameManagerScript.Instant.AddCollectible(i.ItemName, true);
        }

        foreach (Item i in preset.Jellyfish)
        {
            GameManagerScript.Instant.AddCollectible(i.ItemName, true);
        }

        // Unlocked, completed and diary levels are applied in three separate passes, each from its
        // own preset list.
        foreach (DreamUnlockables.DreamLevel l in preset.UnlockedLevels)
        {
            GameManagerScript.Instant.UnlockLevel(l, true);
        }

        foreach (DreamUnlockables.DreamLevel l in preset.CompletedLevels)
        {
            GameManagerScript.Instant.SetLevelComplete(l);
        }

        foreach (DreamUnlockables.DreamLevel l in preset.LevelsInDiary)
        {
            GameManagerScript.Instant.AddLevelToDiary(l, true);
        }

        // Each area has its own event enum and preset list, and every event is passed to
        // UnlockEvent with the flag set to true.
        foreach (DreamUnlockables.DocksEvent e in preset.DocksEvents)
        {
            GameManagerScript.Instant.UnlockEvent(e, true);
        }

        foreach (DreamUnlockables.ShotengaiEvent e in preset.ShotengaiEvents)
        {
            GameManagerScript.Instant.UnlockEvent(e, true);
        }

        foreach (DreamUnlockables.MallEvent e in preset.MallEvents)
        {
            GameManagerScript.Instant.UnlockEvent(e, true);
        }

        foreach (DreamUnlockables.SchoolEvent e in preset.SchoolEvents)
        {
            GameManagerScript.Instant.UnlockEvent(e, true);
        }

        foreach (DreamUnlockables.StreetEvent e in preset.StreetEvents)
        {
            GameManagerScript.Instant.UnlockEvent(e, true);
        }

        foreach (DreamUnlockables.SewersEvent e in preset.SewersEvents)
        {
            GameManagerScript.Instant.UnlockEvent(e, true);
        }
        foreach (DreamUnlockables.WildernessEvent e in preset.FieldsEvents)
        {
            GameManagerScript.Instant.UnlockEvent(e, true);
        }


        if (GameManagerScript.Instant.MainMenuPannel.activeSelf)
        {
            GameManagerScript.Instant.MainMenuPannel.SetActive(false);
        }

        // Whichever preset is applied, the game then loads the "Room" scene through the usual
        // delayed path.
        sceneToChangeTo = "Room";
        AudioManager.AudioManagerInstant.Play("ButtonPressed");
        ChangeSceneAfterDelay(0.5f);
        
    }

    public void AddEffect(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }
        // Registers the effect in the save data first. The player flag below only updates a player
        // who is already in the scene.
        GameManagerScript.Instant.AddEffect(EffectsDropdown.options[dropdownIndex].text, true);

        PlayerBehaviour player = FindObjectOfType<PlayerBehaviour>();
        if (player != null)
        {
            // Maps item names to player flags, with "UboaMask" setting MaskOn. An effect name not
            // listed here is only registered.
            switch (EffectsDropdown.options[dropdownIndex].text)
            {
                case "Flute":
                    player.FluteOn = true;
                    break;
                case "Hamsa":
                    player.HamsaOn = true;
                    break;
                case "Lantern":
                    player.LanternOn = true;
                    break;
                case "Knife":
                    player.KnifeOn = true;
                    break;
                case "Temari":
                    player.TemariOn = true;
                    break;
                case "Umbrella":
                    player.UmbrellaOn = true;
                    break;
                case "Mafura":
                    player.MafuraOn = true;
                    break;
                case "UboaMask":
                    player.MaskOn = true;
                    break;
            }
        }
    }
    public void AddAllEffects()
    {
        // Starts at 1 so the placeholder is never passed to AddEffect.
        for (int i = 1; i < EffectsDropdown.options.Count; i++)
        {
            AddEffect(i);
        }
    }

    public void AddCollectible(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }
        GameManagerScript.Instant.AddCollectible(CollectiblesDropdown.options[dropdownIndex].text, true);
    }

    public void AddAllCollectibles()
    {
        for (int i = 1; i < CollectiblesDropdown.options.Count; i++)
        {
            AddCollectible(i);
        }
    }

    public void AddConceptArt(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }
        // Concept arts are added with the same AddCollectible call as collectibles, using the text
        // from the concept art dropdown.
        GameManagerScript.Instant.AddCollectible(ConceptArtDropdown.options[dropdownIndex].text, true);
    }

    public void AddAllConceptArts()
    {
        for (int i = 1; i < ConceptArtDropdown.options.Count; i++)
        {
            AddConceptArt(i);
        }
    }
    /// <summary>
    /// Looks up the item by the collectibles option text and returns its canBeCombined flag. It
    /// returns false when the lookup gives null. This method has no placeholder guard;
    /// AddAllCombinables avoids index 0 by starting at 1.
    /// </summary>
    public bool CheckIfCombinable(int dropdownIndex)
    {
        Item combinableItem = GameManagerScript.Instant.GetItemFromName(CollectiblesDropdown.options[dropdownIndex].text);
        if (combinableItem != null)
        {
            Debug.Log("Adding combinable item: " + combinableItem.ItemName);
            return combinableItem.canBeCombined;
        }
        return false;
    }

    public void AddAllCombinables()
    {
        // Adds only the collectibles whose item reports canBeCombined.
        for (int i = 1; i < CollectiblesDropdown.options.Count; i++)
        {
            if (CheckIfCombinable(i))
            {
                AddCollectible(i);
            }
        }
    }


    public void AddLevelToDiary(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }
        string name = AddLevelToDiaryDropdown.options[dropdownIndex].text;
        // The diary, unlock and complete handlers all convert the option text into a DreamLevel
        // the same way and differ only in the GameManagerScript call.
        DreamUnlockables.DreamLevel level = DreamUnlockables.GetLevelFromString(name);
        GameManagerScript.Instant.AddLevelToDiary(level, true);
    }

    public void UnlockLevel(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }
        string name = UnlockLevelDropdown.options[dropdownIndex].text;
        DreamUnlockables.DreamLevel level = DreamUnlockables.GetLevelFromString(name);
        GameManagerScript.Instant.UnlockLevel(level, true);
    }

    public void CompleteLevel(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }
        string name = CompleteLevelDropdown.options[dropdownIndex].text;
        DreamUnlockables.DreamLevel level = DreamUnlockables.GetLevelFromString(name);
        GameManagerScript.Instant.SetLevelComplete(level);
    }
    
    /// <summary>
    /// The text and stored speed are updated even when no player exists. While forcing is on,
    /// Update then applies the stored speed once a player appears.
    /// </summary>
    public void ChangePlayerSpeed(float speed)
    {
        this.PlayerSpeedNumberText.text = speed.ToString();

        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            
            PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = speed;
        }
        this.previousPlayerSpeed = speed;
        
    }

    /// <summary>
    /// Only stores the value on GameManagerScript; no range is checked here.
    /// </summary>
    public void ChangeTheRoomProbability(float probability)
    {
        GameManagerScript.Instant.TheRoomProbability = probability;


    }

    public void ForcePlayerSpeedToggle(bool force)
    {
        this.ForcePlayerSpeed = force;
    }

    public void DisableInputs()
    {
        // These are static flags on InputManager, so they stay set across scene loads until the
        // matching Enable method clears them.
        InputManager.DeactiveInputs = true;
    }

    public void EnableInputs()
    {
        InputManager.DeactiveInputs = false;
    }

    public void DisableMovements()
    {
        InputManager.DisableMovements = true;
    }

    public void EnableMovements()
    {
        InputManager.DisableMovements = false;
    }

    public void ToggleDebugLights(bool On)
    {

        // One overload takes an explicit state, the other toggles the current one; both act
        // directly on the DebugLights object.
        DebugLights.SetActive(On);

    }
    
    public void ToggleDebugLights()
    {

        DebugLights.SetActive(!DebugLights.activeSelf);

    }

    /// <summary>
    /// Only positive integers are applied. For example, "60" sets 60, while "0", "-5" and "abc"
    /// each log the same error and leave the frame rate unchanged.
    /// </summary>
    public void SetTargetFramerate(string value)
    {
        int result = 0;
        if(int.TryParse(value, out result))
        {
            if (result > 0)
            {
                Application.targetFrameRate = result;
            }
            else
            {
                Debug.LogError("Tried to set an invalid fps value.");
            }
        }
        else
        {
            Debug.LogError("Tried to set an invalid fps value.");
        }
    }

    public void ToggleDebugMenuActivation()
    {
        // The new state is the opposite of isActiveAndEnabled, so calling this while the menu is
        // running hides it.
        this.gameObject.SetActive(!this.isActiveAndEnabled);
    }

    /// <summary>
    /// Sets any float value, with no lower bound, unlike DecreaseTimeScale.
    /// </summary>
    public void SetTimeScale(float value)
    {
        Time.timeScale = value;
    }

    public void ShowPlayerToggle(bool show)
    {
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            // When no PlayerBehaviour instance exists, the animator object of
            // CharacterController3D.Instance is shown or hidden instead.
            PlayerBehaviour.PlayerBehaviourInstance.Anim.gameObject.SetActive(show);
        }
        else { 
            CharacterController3D.Instance.anim.gameObject.SetActive(show);
        }
    }

    public void UnlockAchievement(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }

        string name = SteamAchievementsDropdown.options[dropdownIndex].text;
        // The option text is parsed back into the achievement enum before it is passed to
        // GameManagerScript.
        SteamManager.Achievements achievement = (SteamManager.Achievements)System.Enum.Parse(typeof(SteamManager.Achievements), name);
        GameManagerScript.Instant.UnlockAchievement(achievement);
    }


    public void ResetAchievement(int dropdownIndex)
    {
        if (dropdownIndex == 0)
        {
            return;
        }


        // The name is read from SteamAchievementsDropdown, not SteamResetAchievementsDropdown. The
        // two lists were filled identically, so the index still refers to the same achievement.
        string name = SteamAchievementsDropdown.options[dropdownIndex].text;
        SteamManager.Achievements achievement = (SteamManager.Achievements)System.Enum.Parse(typeof(SteamManager.Achievements), name);
        SteamManager.Instance.ResetAchievement(achievement);
    }

    public void ResetAllStatsAndAchievements()
    {
        // Resets stats and achievements together through SteamManager, passing true.
        SteamManager.Instance.ResetAchievementStats(true);
    }

    public void OpenCollectibleSelectionMenu()
    {
        GameManagerScript.Instant.StartCollectibleSelection(null, null, null, null, null, 2.0f);
    }

    public void IncreaseQualityLevel()
    {
        // Passing true tells Unity to also apply quality changes that are expensive to switch,
        // such as anti-aliasing.
        QualitySettings.IncreaseLevel(true);
    }

    public void DecreaseQualityLevel()
    {
        QualitySettings.DecreaseLevel(true);
    }

    public void IncreaseTimeScale()
    {
        // No upper limit; each call adds 0.1.
        Time.timeScale += 0.1f;
    }

    public void DecreaseTimeScale()
    {
        // Floors at 0.1, so the game never pauses this way. Example: from 0.15 the result is
        // Max(0.1, 0.05) = 0.1.
        Time.timeScale = Mathf.Max(0.1f, Time.timeScale - 0.1f);
    }

    /// <summary>
    /// An integer overload for whole-number scales; 0 pauses scaled time entirely.
    /// </summary>
    public void SetTimeScale(int value)
    {
        Time.timeScale = value;
    }
}
