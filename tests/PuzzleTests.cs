/*
 * Tests the puzzle components through their public methods and through the keyboard, mouse and UI
 * selection of the engine host. Each test wires its scene in code, often keeping a GameObject
 * inactive until its fields are set. It then checks the puzzle's state, the events it raises and
 * the unlocks or collectibles the game manager records. The static helpers build digits, music,
 * event triggers, piece settings, material switchers and glyph slots. Press, Note, Click and
 * Choose each turn one input into a short press followed by a wait, and the flute test reuses the
 * player rig from the movement tests.
 */
using System.Collections.Generic;
using TriggerSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : EngineTest
{
    /// <summary>
    /// A digit is a renderer with a Standard material; the lock test later reads the digit back as
    /// that material's mainTexture.
    /// </summary>
    static ChangeShaderProperty Digit(Texture[] textures)
    {
        GameObject go = new GameObject("Digit");
        go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        ChangeShaderProperty digit = go.AddComponent<ChangeShaderProperty>();
        digit.MyTextures = textures;
        return digit;
    }

    [Fact]
    public void TheSlaughterhouseLockOpensOnItsCodeAndResetsOnOverflow()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        // Each texture is named after its index, so the assertion below can tell which one a digit
        // shows.
        Texture[] textures = new Texture[13];
        for (int i = 0; i < textures.Length; i++)
            textures[i] = new Texture2D(1, 1) { name = "Digit" + i };
        GameObject go = new GameObject("Lock");
        // The lock stays inactive until its digits, target code, unlock entry and listeners are
        // set, and starts when activated.
        go.SetActive(false);
        Shotengai_Slaughterhouse_Minigame lockGame = go.AddComponent<Shotengai_Slaughterhouse_Minigame>();
        lockGame.NumbersOnScreen = new[] { Digit(textures), Digit(textures), Digit(textures) };
        lockGame.FinalSequence = new[] { 1, 8, 4 };
        lockGame.EventToCheck = new DreamUnlockableEntry { Level = DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS, ShotengaiEvent = DreamUnlockables.ShotengaiEvent.SHOTENGAI_EXIT_SLAUGHTERHOUSE };
        int won = 0, lost = 0;
        lockGame.OnGameWinEvent.AddListener(() => won++);
        // Two lost events are given and only the first is counted; the overflow below is expected
        // to raise it exactly once.
        lockGame.OnGameLostEvents = new[] { new UnityEvent(), new UnityEvent() };
        lockGame.OnGameLostEvents[0].AddListener(() => lost++);
        go.SetActive(true);
        Frames(1);

        // Division truncates, so 123 / 2 gives 61 and 549 / 2 gives 274; each call updates
        // CurrentSequence at once, with no frame in between.
        lockGame.DividedBy2();          // 123 -> 61
        lockGame.MultiplyBy3();         // 61 -> 183 ... 
        lockGame.MultiplyBy3();         // 183 -> 549
        lockGame.DividedBy2();          // 549 -> 274
        lockGame.DividedBy2();          // 274 -> 137
        Assert.Equal(new[] { 1, 3, 7 }, lockGame.CurrentSequence);
        lockGame.MultiplyBy3();         // 411
        lockGame.MultiplyBy3();         // 1233: overflow, back to 123 with the red digits
        Assert.Equal(new[] { 1, 2, 3 }, lockGame.CurrentSequence);
        Assert.Equal(1, lost);
        lockGame.MultiplyBy3();         // 369
        lockGame.DividedBy2();          // 184
        // 184 matches FinalSequence {1, 8, 4}; after two seconds the middle digit is expected to
        // show texture 8, the index equal to its digit.
        Seconds(2f);
        Assert.Same(textures[8], lockGame.NumbersOnScreen[1].GetComponent<Renderer>().material.mainTexture);
        // After the reset the test expects exactly one win and still only the one loss from the
        // overflow.
        lockGame.ResetToStart();
        Assert.Equal(1, won);
        Assert.Equal(1, lost);
    }

    [Fact]
    public void WalkingAMapsDirectionsShowsItsArea()
    {
        GameObject start = new GameObject("Section_Regular");
        GameObject hidden = new GameObject("Section_Hidden");
        hidden.SetActive(false);
        GameObject puzzleObject = new GameObject("MapPuzzle");
        MapPuzzle puzzle = puzzleObject.AddComponent<MapPuzzle>();
        puzzle.CurrentArea = start;
        // The hidden map needs Up, Right, Down; the test walks West, North, East, South and
        // expects the switch only after South, so the stray leading West does not stop the match.
        puzzle.AccessableMaps.Add(new NextMap { name = "Hidden", RelativeArea = hidden, Directions = new List<Direction> { Direction.Up, Direction.Right, Direction.Down } });

        puzzle.West(); puzzle.North(); puzzle.East(); puzzle.CheckMap();
        // After the first three steps the path does not match yet, so CheckMap leaves the start
        // area shown.
        Assert.True(start.activeSelf);
        puzzle.South(); puzzle.CheckMap();

        Assert.False(start.activeSelf);
        Assert.True(hidden.activeSelf);
        Assert.Same(hidden, puzzle.CurrentArea);
        // All four steps, the leading West included, are still in WalkedDirection after the
        // switch.
        Assert.Equal(4, puzzle.WalkedDirection.Count);
    }

    static EventTriggerSystem Calls(GameObject on, MonoBehaviour target, string method)
    {
        EventTriggerSystem events = on.AddComponent<EventTriggerSystem>();
        // Each call adds a separate EventTriggerSystem with one OnCall command naming a method on
        // target, so one object ends up with several independent trigger lists.
        events.eventCommands.Add(new MallTrigger { triggerScript = target, triggerMethod = method, startCondition = EventCondition.OnCall });
        return events;
    }

    static AudioTriggerSystem Music(string name)
    {
        GameObject go = new GameObject(name);
        AudioTriggerSystem music = go.AddComponent<AudioTriggerSystem>();
        // A 60-second mono clip: 44100 samples a second for 60 seconds, set to play at once and
        // loop.
        music.audioFile = AudioClip.Create(name, 44100 * 60, 1, 44100, false);
        music.playInstant = true;
        music.loop = true;
        return music;
    }

    static void Note(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        Frames(1);
        // The key is down for one frame only, then 0.4 seconds pass so the next note is read as a
        // separate press.
        EngineHost.SetKey(key, false);
        Seconds(0.4f);
    }

    [Fact]
    public void PlayingMasadasMelodyTwiceOnTheFluteSolvesThePiano()
    {
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(0f, 1.1f, 0f), "Flute");
        GameManagerScript gm = GameManagerScript.Instant;
        gm.MainMenuPannel.SetActive(false);
        Frames(2);

        GameObject masadaObject = new GameObject("Masada");
        // Masada stays inactive while wired; the checker and its FluteControl are disabled as
        // well, and the checker is enabled only after the object is active.
        masadaObject.SetActive(false);
        MasadaController masada = masadaObject.AddComponent<MasadaController>();
        masada.MasadaAnimator = masadaObject.AddComponent<Animator>();
        masada.MasadaTriggerCollider = masadaObject.AddComponent<BoxCollider>();
        masada.InputBlocker = masadaObject.AddComponent<BlockInput>();
        FluteMelodyChecker flute = masadaObject.AddComponent<FluteMelodyChecker>();
        flute.enabled = false;
        flute.FluteController = masadaObject.AddComponent<FluteControl>();
        flute.FluteController.enabled = false;
        // The solution is two note indices, 0 then 1, which the test plays as Up then Right.
        flute.SolutionInput = new List<int> { 0, 1 };
        flute.MyUnlockable = new DreamUnlockableEntry { Level = DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS, MallEvent = DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE };
        GameObject notePrefab = new GameObject("Note");
        PersistentScene.Child(notePrefab, "Sprite").AddComponent<SpriteRenderer>();
        flute.NotePrefab = notePrefab;
        flute.MelodySounds = new List<AudioSource>();
        flute.NoteSprites = new List<Sprite>();
        // Four sounds and four sprites are added, one pair per note index.
        for (int i = 0; i < 4; i++)
        {
            flute.MelodySounds.Add(new GameObject("Sound" + i).AddComponent<AudioSource>());
            flute.NoteSprites.Add(Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero));
        }
        SpaceShipMusicHandler music = masadaObject.AddComponent<SpaceShipMusicHandler>();
        music.IntroMusic = Music("Intro");
        music.LoopMusic = Music("Loop");
        music.OnStart = true;
        masada.FluteMelodyLogic = flute;
        masada.BackgroundMusicHandler = music;
        // The five trigger lists chain the puzzle: the intro calls Interact, the start plays the
        // melody, cancel and shown make Masada interactable again, and solving calls PlayMusic.
        masada.PuzzleIntroEvents = Calls(masadaObject, masada, "Interact");
        masada.OnPuzzleStartEvents = Calls(masadaObject, flute, "PlayMelody");
        masada.OnPuzzleCanceledEvents = Calls(masadaObject, masada, "InteractableAgain");
        masada.OnPuzzleShownEvents = Calls(masadaObject, masada, "InteractableAgain");
        masada.OnPuzzleSolvedEvents = Calls(masadaObject, masada, "PlayMusic");
        masadaObject.SetActive(true);
        flute.enabled = true;
        Frames(2);
        // With OnStart set, the intro music is playing two frames after activation.
        Assert.True(music.IntroMusic.IsPlaying);

        masada.StartPuzzleIntro();
        // Starting the intro turns the trigger collider off at once; 1.5 seconds later the intro
        // music is at volume 0 and the checker is listening.
        Assert.False(masada.MasadaTriggerCollider.enabled);
        Seconds(1.5f);
        Assert.Equal(0f, music.IntroMusic.targetSource.volume);
        Assert.True(flute.IsListening);

        // R is held through both melodies and released only at the end; 0.6 seconds pass before
        // the first note.
        EngineHost.SetButton("KeyboardR", true);
        Seconds(0.6f);
        Note(KeyCode.UpArrow);
        Note(KeyCode.RightArrow);
        // The first correct melody already records the unlock and stops listening; 3 seconds later
        // the checker listens again for the second playing.
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE));
        Assert.False(flute.IsListening);
        Seconds(3f);
        Assert.True(flute.IsListening);
        Note(KeyCode.UpArrow);
        Note(KeyCode.RightArrow);
        EngineHost.SetButton("KeyboardR", false);
        Seconds(3f);

        // After the second melody the checker reports the melody completed and the intro music is
        // back at volume 1.
        Assert.True(flute.MelodyCompleted);
        Assert.Equal(1f, music.IntroMusic.targetSource.volume);
    }

    static void Press(string button)
    {
        // The button is down for one frame, then two more frames let the UI respond.
        EngineHost.SetButton(button, true);
        Frames(1);
        EngineHost.SetButton(button, false);
        Frames(2);
    }

    static CombineMinigamePieceSettings PieceSettings(string id, Item item, float x, string neighbour, float offsetX)
    {
        // Each piece names one neighbour and an offset to it; the two pieces below give each other
        // opposite offsets, -100 and 100, so they agree on a 100-unit gap.
        return new CombineMinigamePieceSettings
        {
            pieceID = id, AssociatedItem = item, InitialPosition = new Vector2(x, 0f), IsSelectable = true,
            AssociatedObjectsPieceIDs = new List<string> { neighbour }, AssociatedDistancesToObjects = new[] { new Vector2(offsetX, 0f) },
        };
    }

    [Fact]
    public void JoiningThePhotoFragmentsInTheCombineMinigameGivesTheTornPhotograph()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        InventoryTests.MainCamera();
        Item left = InventoryTests.NewItem(gm.CollectiblesObtained, "Photo Fragment 1", Item.ItemCategory.Collectibles);
        Item right = InventoryTests.NewItem(gm.CollectiblesObtained, "Photo Fragment 2", Item.ItemCategory.Collectibles);
        InventoryTests.NewItem(gm.CollectiblesObtained, "Torn Photograph", Item.ItemCategory.Collectibles);
        gm.AddCollectible("Photo Fragment 1");
        gm.AddCollectible("Photo Fragment 2");

        CombineMinigame game = gm.CombineMiniGame.AddComponent<CombineMinigame>();
        game.FadeToMenu = gm.ItemFadeImage;
        game.RotationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        // CompletedPieces and the two piece slots are built under the minigame object as UI
        // objects with a RectTransform and an Image.
        game.CompletedPieces = new GameObject("CompletedPieces", typeof(RectTransform));
        game.CompletedPieces.transform.SetParent(gm.CombineMiniGame.transform, false);
        game.CompletedPieces.AddComponent<Image>();
        GameObject pieces = PersistentScene.Child(gm.CombineMiniGame, "Pieces");
        for (int i = 0; i < 2; i++)
        {
            GameObject piece = new GameObject("Piece" + i, typeof(RectTransform));
            piece.transform.SetParent(pieces.transform, false);
            piece.AddComponent<Image>();
            piece.AddComponent<CombineMinigamePiece>().CombineMinigameController = game;
        }
        CombineMinigameSettings photo = ScriptableObject.CreateInstance<CombineMinigameSettings>();
        photo.Pieces.Add(PieceSettings("Left", left, 0f, "Right", -100f));
        photo.Pieces.Add(PieceSettings("Right", right, 200f, "Left", 100f));
        photo.Pieces[0].InitialRotation = 358f;       // the fragments lie 2 degrees either side of upright, the
        photo.Pieces[1].InitialRotation = 2f;         // left one moved in at 358: aligned, and upright on average, across the 0/360 wrap
        game.SavedSettings.Add(photo);

        gm.StartCombineMinigame("PhotoFragments");
        // Starting the minigame stops time; cancelling ends it with a false result and brings the
        // time scale back to 1.
        Assert.Equal(0f, Time.timeScale);
        Press(gm.standaloneInputModule.cancelButton);
        Frames(10);
        Assert.True(gm.HasCombineMiniGameFinished());
        Assert.False(gm.GetCombineMiniGameResult());
        Assert.Equal(1f, Time.timeScale);

        gm.StartCombineMinigame("PhotoFragments");
        EngineHost.SetAxis("MainMenuXAxis", 1f);     // the left piece is selected first: 3 units a frame
        // 33 frames at 3 units a frame move the left piece 99 units, from x 0 to 99, leaving it
        // 101 units from the right piece at 200, one unit off the 100-unit gap the settings ask
        // for.
        Frames(33);
        EngineHost.SetAxis("MainMenuXAxis", 0f);
        Seconds(1.5f);
        // Joining the pieces gives the Torn Photograph and marks both fragments used.
        Assert.True(gm.GetCombineMiniGameResult());
        Assert.True(gm.HasObtainedCollectible("Torn Photograph"));
        Assert.True(gm.GetCollectibleUsed("Photo Fragment 1") && gm.GetCollectibleUsed("Photo Fragment 2"));
        // Seven more seconds close the minigame object with time running again.
        Seconds(7f);
        Assert.False(gm.CombineMiniGame.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    static SwitchMaterial Switcher(string name, Material[] materials)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        SwitchMaterial switcher = go.AddComponent<SwitchMaterial>();
        // Every switcher gets the same material array, so a test can compare a renderer's
        // sharedMaterial against an index in it.
        switcher.MyMaterials = materials;
        return switcher;
    }

    static GlyphPosition Slot(string name, GlyphMiniGame puzzle)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<BoxCollider>();
        GlyphPosition slot = go.AddComponent<GlyphPosition>();
        slot.MyGlyphMiniGame = puzzle;
        return slot;
    }

    /// <summary>A left click with the pointer over the slot's collider: the engine sends it OnMouseOver that frame.</summary>
    static void Click(GlyphPosition slot)
    {
        EngineHost.SetMouseButton(0, true);
        Frames(1);
        // RequireReceiver makes SendMessage log an error if nothing on the slot handles
        // OnMouseOver; the message is sent while the mouse button is still down.
        slot.gameObject.SendMessage("OnMouseOver", null, SendMessageOptions.RequireReceiver);
        EngineHost.SetMouseButton(0, false);
        Frames(2);
    }

    /// <summary>Picks a collectible in the open selection menu.</summary>
    static void Choose(GameManagerScript gm, string item)
    {
        // Each item sits at Collectibles/Grid/<name>/<name> in the collectibles panel; selecting
        // it and invoking its button's onClick picks it.
        EventSystem.current.SetSelectedGameObject(gm.CurrentCollectiblesInventoryPanel.transform.Find("Collectibles/Grid/" + item + "/" + item).gameObject);
        Frames(1);
        EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
        Frames(3);
    }

    [Fact]
    public void GlyphsPlacedInTheirOwnSlotsSolveTheGlyphPuzzle()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        Item[] items = { InventoryTests.NewItem(gm.CollectiblesObtained, "Glyph1", Item.ItemCategory.Collectibles),
                         InventoryTests.NewItem(gm.CollectiblesObtained, "Glyph2", Item.ItemCategory.Collectibles) };
        gm.AddCollectible("Glyph1");
        gm.AddCollectible("Glyph2");
        // A Key collectible is owned too, so the selection also offers an item that is no glyph.
        InventoryTests.NewItem(gm.CollectiblesObtained, "Key", Item.ItemCategory.Collectibles);
        gm.AddCollectible("Key");
        Material[] materials = new Material[5];
        for (int i = 0; i < materials.Length; i++)
            materials[i] = new Material(Shader.Find("Standard")) { name = "Glyph" + i };
        GlyphMiniGame puzzle = new GameObject("GlyphPuzzle").AddComponent<GlyphMiniGame>();
        puzzle.PuzzleUI = new GameObject("PuzzleUI");
        // Each glyph pairs an item with a button switcher, a slot switcher and a slot named Pos1
        // or Pos2, in the order of the items array.
        for (int i = 0; i < 2; i++)
            puzzle.Glyphs.Add(new Glyph { RelativeItem = items[i], MyMaterialSwitcher = Switcher("Button" + i, materials),
                GlyphMaterialSwitcher = Switcher("Slot" + i, materials), GlyphPos = Slot("Pos" + (i + 1), puzzle) });
        int won = 0;
        puzzle.OnWin.AddListener(() => won++);
        Frames(1);
        // Playing is set only after one frame has passed since the puzzle was built.
        puzzle.Playing = true;
        string submit = gm.standaloneInputModule.submitButton;

        Press(submit);                                // slot 1 opens the item selection: Glyph2 there is wrong
        Assert.False(puzzle.PuzzleUI.activeSelf);
        // Glyph2 is picked here with the same steps Choose performs.
        EventSystem.current.SetSelectedGameObject(gm.CurrentCollectiblesInventoryPanel.transform.Find("Collectibles/Grid/Glyph2/Glyph2").gameObject);
        Frames(1);
        EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
        Frames(3);
        Assert.Equal(GlyphState.Wrong, puzzle.Glyphs[0].State);
        Assert.Same(materials[1], puzzle.Glyphs[0].GlyphMaterialSwitcher.GetComponent<Renderer>().sharedMaterial);
        Press(submit);                                // takes it back
        Assert.Equal(GlyphState.Empty, puzzle.Glyphs[0].State);
        // Taking the glyph back returns Glyph2 to unused.
        Assert.False(items[1].hasBeenUsed);

        Click(puzzle.Glyphs[0].GlyphPos);             // a mouse click on the empty slot opens the selection: the key is no glyph
        Assert.False(puzzle.PuzzleUI.activeSelf);
        Choose(gm, "Key");
        Assert.False(puzzle.Glyphs[0].GlyphPos.Setted);
        Click(puzzle.Glyphs[0].GlyphPos);             // so the slot is still empty and the next click opens the selection again
        Assert.False(puzzle.PuzzleUI.activeSelf);
        Choose(gm, "Glyph2");
        Assert.Equal(GlyphState.Wrong, puzzle.Glyphs[0].State);
        Assert.True(items[1].hasBeenUsed);
        Click(puzzle.Glyphs[0].GlyphPos);             // a click takes it back and frees the glyph placed, not the slot's own
        Assert.Equal(GlyphState.Empty, puzzle.Glyphs[0].State);
        Assert.False(items[1].hasBeenUsed);

        // With both slots empty, they are filled in order; before the second, one frame of
        // MainMenuXAxis moves the selection on to the second slot.
        for (int slot = 0; slot < 2; slot++)
        {
            if (slot == 1)
            {
                EngineHost.SetAxis("MainMenuXAxis", 1f);
                Frames(1);
                EngineHost.SetAxis("MainMenuXAxis", 0f);
            }
            Press(submit);                            // the first item shown is the slot's own glyph
            // The selection opens on the slot's own glyph, Glyph1 for the first slot and Glyph2
            // for the second, so invoking it places the right one.
            Assert.Equal("Glyph" + (slot + 1), EventSystem.current.currentSelectedGameObject.name);
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
            Frames(3);
        }

        // With both glyphs correct, the test expects OnWin raised at least once and the puzzle UI
        // shown again.
        Assert.Equal(GlyphState.Correct, puzzle.Glyphs[1].State);
        Assert.True(won > 0);
        Assert.True(puzzle.PuzzleUI.activeSelf);
        Seconds(2.1f);                                // the selection menu hands the movement back
        Assert.False(InputManager.DisableMovements);
    }
}
