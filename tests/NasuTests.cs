/*
 * Plays the Nasu minigame end to end inside the launched PersistentScene. BuildScene constructs
 * the title menu, the game screen, the managers and their prefabs. It is registered with
 * EngineHost under the scene name, so LoadNewScene builds the scene the way a stored scene would
 * be loaded. Each fact resets the minigame's static flags, loads the scene and drives the title
 * with keys and the submit button. It then steers, shoots or drops nasu directly, and reads score,
 * hit points and scene names. The managers reach one another only through the fields BuildScene
 * assigns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Yumenikki_MiniGame;

public class NasuTests : EngineTest
{
    const string Scene = "minigame_NasuScene";

    static Sprite NewSprite(string name)
    {
        // A 16x16 texture with a centred pivot; the name is set so that sprites can be told apart.
        Sprite s = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0, bool rect = false)
    {
        // With rect set, the object gets a RectTransform for UI layout. It is parented with
        // worldPositionStays false, and the position is then set in world space.
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A solid 0.8-unit box with one hit point and jump power 5, plus one jump sound and one hit
    /// sound; a single shot destroys it.
    /// </summary>
    static GameObject EnemyPrefab(GameObject prefabs, string name, EnemyType type)
    {
        GameObject go = Obj(prefabs, name);
        go.AddComponent<SpriteRenderer>();
        Box(go, 0.8f, 0.8f, false);
        minigame_Enemy enemy = go.AddComponent<minigame_Enemy>();
        enemy.rb = go.AddComponent<Rigidbody2D>();
        enemy.type = type;
        enemy.jumpPower = 5;
        enemy.hitPoints = 1;
        enemy.JumpSounds.Add(go.AddComponent<AudioTriggerSystem>());
        enemy.HitSounds.Add(go.AddComponent<AudioTriggerSystem>());
        return go;
    }

    /// <summary>What minigame_NasuScene holds: the title menu, the game screen and the minigame's managers
    /// with their prefabs (kept under an inactive holder, as assets the scene points at).</summary>
    static void BuildScene()
    {
        // Objects under this inactive holder stay inactive in the hierarchy, so the prefabs never
        // run Awake or Update while they serve as templates.
        GameObject prefabs = Obj(null, "Prefabs");
        prefabs.SetActive(false);
        GameObject camera = Obj(null, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographic = true;
        // A solid ground strip 20 units wide at y -3.5, below the spawn point at y -2.5.
        Box(Obj(null, "Ground", 0, -3.5f), 20, 1, false);

        GameObject managers = Obj(null, "Managers");
        minigame_SoundHandler sound = managers.AddComponent<minigame_SoundHandler>();
        sound.nasuIntro = Clip("NasuIntro"); sound.nasuLoop = Clip("NasuLoop");
        sound.gameIntro = Clip("GameIntro"); sound.gameLoop = Clip("GameLoop"); sound.gameOver = Clip("GameOver");
        sound.menuCancel = Clip("Cancel"); sound.menuMove = Clip("Move"); sound.menuSelect = Clip("Select");
        sound.hurt = Clip("Hurt"); sound.die = Clip("Die"); sound.goldenNasuGet = Clip("Gold"); sound.nasuGet = Clip("Get");
        sound.nasuHitGround = Clip("Ground"); sound.walk = Clip("Walk"); sound.shoot = Clip("Shoot"); sound.eagleAppears = Clip("Eagle");
        sound.hitEnemy = new List<AudioClip> { Clip("Hit") };
        sound.bounce = new List<AudioClip> { Clip("Bounce") };
        minigame_GameLogic logic = managers.AddComponent<minigame_GameLogic>();
        minigame_UiManager ui = managers.AddComponent<minigame_UiManager>();
        minigame_InputHandler input = managers.AddComponent<minigame_InputHandler>();
        minigame_EnemyFactory enemies = managers.AddComponent<minigame_EnemyFactory>();
        minigame_MenuHandler menu = managers.AddComponent<minigame_MenuHandler>();

        logic.uiManager = ui; logic.soundHandler = sound; logic.enemyFactory = enemies;
        logic.randomBirdTimeMin = 7; logic.randomBirdTimeMax = 8; logic.birdSpeed = 3;
        logic.goldenNasuChance = 30; logic.nasuSpeed = 3; logic.moveSpeed = 2; logic.shotsPerSecond = 5;
        // The facts rely on some of these numbers: playerStartHitPoints 3 caps healing,
        // normalNasuScore 50 and goldNasuScore 100 set catch scores, and mochiPoints_Small 30 is
        // the kill score behind the 45 asserted after a shot.
        logic.playerStartHitPoints = 3; logic.invincibleTimer = 1; logic.baseBulletSpeed = 8;
        logic.enemySpawnTime = 10; logic.minSpawnTime = 4; logic.reduceSpawnTimeAfterSeconds = 20; logic.reduceSpawnTimeBy = 1;
        logic.increaseEnemyPossibleMoveSpeedBy = 0.2f; logic.increaseSpeedWithEveryXenemy = 2;
        logic.bonusTime = 10; logic.additiveBonusTime = 5; logic.enemyBonusTime = 3;
        logic.activateBonusWhen = new List<BonusTrigger> { BonusTrigger.CatchNasu5, BonusTrigger.CatchGoldenNasu, BonusTrigger.KilledEnemies_10 };
        logic.bonusType = BonusType.Points;
        logic.mochiPoints_Big = 10; logic.mochiPoints_Middle = 20; logic.mochiPoints_Small = 30;
        logic.mandarinPoints = 10; logic.smallMandarinPoints = 15; logic.normalNasuScore = 50; logic.goldNasuScore = 100;

        // Title menu.
        GameObject menuScene = Obj(null, "MenuScene", 0, 0, true);
        GameObject gameScene = Obj(null, "GameScene", 0, 0, true);
        gameScene.SetActive(false);
        menu.gameLogic = logic; menu.soundHandler = sound; menu.uiManager = ui;
        menu.menuScene = menuScene; menu.gameScene = gameScene;
        // The title images start at y 6, above their final positions at y 2 and 3; the submenus
        // and the selector start hidden.
        menu.nasuTitle = Obj(menuScene, "NasuTitle", 0, 6); menu.nasuFinalPos = Obj(menuScene, "NasuFinal", 0, 2).transform;
        menu.superTitle = Obj(menuScene, "SuperTitle", 0, 6); menu.superFinalPos = Obj(menuScene, "SuperFinal", 0, 3).transform;
        menu.pressStartScreen = Obj(menuScene, "PressStart"); menu.pressStartScreen.SetActive(false);
        menu.menuSelection = Obj(menuScene, "MenuSelection"); menu.menuSelection.SetActive(false);
        menu.instructionsMenu = Obj(menuScene, "Instructions"); menu.instructionsMenu.SetActive(false);
        menu.keyBoardInstructions = Obj(menu.instructionsMenu, "Keyboard");
        menu.controlerInstructions = Obj(menu.instructionsMenu, "Xbox");
        menu.ps4Instructions = Obj(menu.instructionsMenu, "PS4");
        menu.exitMenu = Obj(menuScene, "ExitMenu"); menu.exitMenu.SetActive(false);
        menu.exitYes = Obj(menu.exitMenu, "Yes", 0, 0, true).transform; menu.exitNo = Obj(menu.exitMenu, "No", 0, -1, true).transform;
        menu.selector = Obj(menuScene, "Selector", 0, 0, true).transform; menu.selector.gameObject.SetActive(false);
        foreach (string entry in new[] { "Start", "Instructions", "Quit" })
            menu.selectorStations.Add(Obj(menu.menuSelection, entry, 0, -menu.selectorStations.Count, true).transform);
        for (int i = 0; i < 5; i++)
            menu.scoreSprites.Add(Obj(menuScene, "HiScore" + i, 0, 0, true).AddComponent<Image>());

        // Game screen and the objects the game spawns.
        ui.gameLogic = logic; ui.inputHandler = input; ui.soundHandler = sound;
        ui.activeObjects = Obj(null, "ActiveObjects").transform; ui.inactiveObjects = Obj(null, "InactiveObjects").transform;
        ui.playerContainer = Obj(gameScene, "PlayerContainer").transform;
        ui.spawnPoint = Obj(gameScene, "SpawnPoint", 0, -2.5f).transform;
        GameObject player = Obj(prefabs, "Player");
        minigame_Player playerScript = player.AddComponent<minigame_Player>();
        // The material uses the Sprites/Flash shader, looked up by name.
        player.AddComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Flash"));
        player.AddComponent<Animator>();
        Box(player, 1, 1, true);
        playerScript.ObjectRenderer.Add(player.GetComponent<SpriteRenderer>());
        ui.playerPrefab = player;
        ui.initialNormalSprite = NewSprite("Player"); ui.initialSpecialSprite = NewSprite("PlayerSpecial");
        // Six score digit images, plus ten digit sprites whose list index equals the digit they
        // are named after.
        for (int i = 0; i < 6; i++)
            ui.scoreSprites.Add(Obj(gameScene, "Score" + i, 0, 0, true).AddComponent<Image>());
        for (int i = 0; i < 10; i++)
            ui.numberSprites.Add(NewSprite(i.ToString()));
        ui.scoreTextSprite = Obj(gameScene, "ScoreText", 0, 0, true).AddComponent<Image>();
        ui.highScoreTextSprite = Obj(gameScene, "HighScoreText", 0, 0, true).AddComponent<Image>();
        ui.gameOverImage = Obj(gameScene, "GameOver", 0, 0, true).AddComponent<Image>();
        ui.groundImage = Obj(gameScene, "GroundImage", 0, 0, true).AddComponent<Image>();
        ui.backgroundImage = Obj(gameScene, "Background", 0, 0, true).AddComponent<Image>();
        ui.lifeHolder = Obj(gameScene, "LifeHolder", 0, 0, true).transform;
        ui.readySprite = NewSprite("Ready"); ui.goSprite = NewSprite("Go");
        ui.warmupImage = Obj(gameScene, "Warmup", 0, 0, true).AddComponent<Image>();
        ui.bonusTextSprite = Obj(gameScene, "BonusText").AddComponent<SpriteRenderer>();
        ui.pauseMenu = Obj(gameScene, "PauseMenu"); ui.pauseMenu.SetActive(false);
        ui.selectorContainer = Obj(gameScene, "PauseSelector", 0, 0, true); ui.selectorContainer.SetActive(false);
        ui.yesPos = Obj(ui.pauseMenu, "Yes", 0, 0, true).transform; ui.noPos = Obj(ui.pauseMenu, "No", 0, -1, true).transform;
        ui.emptyLife = NewSprite("Empty"); ui.halfLife = NewSprite("Half"); ui.fullLife = NewSprite("Full");
        GameObject bird = Obj(prefabs, "Bird");
        bird.AddComponent<SpriteRenderer>();
        Box(bird, 1, 1, true);
        minigame_Bird birdScript = bird.AddComponent<minigame_Bird>();
        birdScript.birdAnimator = bird.AddComponent<Animator>();
        birdScript.nasuTrail = Obj(bird, "Trail");
        ui.birdPrefab = bird;
        ui.lifeContainerPrefab = Obj(prefabs, "Life", 0, 0, true);
        ui.lifeContainerPrefab.AddComponent<Image>();
        ui.coughtNasuPrefab = Obj(prefabs, "CaughtNasu");
        ui.goldenNasuTrail = Obj(prefabs, "GoldenTrail");
        ui.goldenNasuTrail.AddComponent<minigame_ObjectBase>();
        // A half-second clip is attached for the caught-nasu animation.
        ui.coughtNasuAnim = new AnimationClip("Caught", 0.5f);
        ui.birdWaypointA = Obj(gameScene, "BirdA", 6, 2).transform;
        ui.birdWaypointB = Obj(gameScene, "BirdB", -6, 2).transform;
        ui.nasuDestroyPoint = Obj(gameScene, "NasuDestroy", 0, -3.5f).transform;
        ui.smokeAnimClip = new AnimationClip("Smoke", 0.5f);
        ui.smokePrefab = Obj(prefabs, "Smoke");
        ui.smokePrefab.AddComponent<minigame_ObjectBase>();
        ui.cloudFactory.cloudSprites.Add(NewSprite("Cloud"));
        ui.cloudFactory.cloudSpeedMin = 1; ui.cloudFactory.cloudSpeedMax = 4; ui.cloudFactory.cloudCount = 3;
        ui.cloudFactory.cloudScaleMin = 3; ui.cloudFactory.cloudScaleMax = 6; ui.cloudFactory.moveDirection = MoveDirection.Left;
        ui.cloudFactory.highestCloud = Obj(gameScene, "CloudHigh", 0, 4).transform;
        ui.cloudFactory.lowestCloud = Obj(gameScene, "CloudLow", 0, 2).transform;
        ui.cloudFactory.cloudWayPointA = Obj(gameScene, "CloudA", 8, 3).transform;
        ui.cloudFactory.cloudWayPointB = Obj(gameScene, "CloudB", -8, 3).transform;
        ui.bulletFactory.bulletMaxHeight = Obj(gameScene, "BulletMax", 0, 4).transform;
        ui.bulletFactory.normalShotSprite = NewSprite("Shot"); ui.bulletFactory.specialShotSprite = NewSprite("SpecialShot");
        ui.nasuFactory.goldNasuSprite = NewSprite("GoldNasu"); ui.nasuFactory.normalNasuSprite = NewSprite("Nasu");
        ui.nasuFactory.nasuTextSprite = NewSprite("NasuText"); ui.nasuFactory.getNasuTextSprite = NewSprite("GetText");
        // The nasu factory shares the UI's destroy point at y -3.5, level with the ground.
        ui.nasuFactory.nasuDestroyPoint = ui.nasuDestroyPoint;
        ui.debugUI = Obj(gameScene, "DebugUI");

        input.gameLogic = logic; input.uiManager = ui; input.soundHandler = sound;
        input.playerMaxLeft = Obj(gameScene, "MaxLeft", -5, -2.5f).transform;
        input.playerMaxRight = Obj(gameScene, "MaxRight", 5, -2.5f).transform;
        input.shootAnim = new AnimationClip("Shoot", 0.2f);

        enemies.soundHandler = sound; enemies.gameLogic = logic;
        enemies.enemyPrefab_Mochi_Big = EnemyPrefab(prefabs, "Mochi_Big", EnemyType.Mochi_Big);
        enemies.enemyPrefab_Mochi_Middle = EnemyPrefab(prefabs, "Mochi_Middle", EnemyType.Mochi_Middle);
        enemies.enemyPrefab_Mochi_Small = EnemyPrefab(prefabs, "Mochi_Small", EnemyType.Mochi_Small);
        enemies.mandarineEnemyPrefab = EnemyPrefab(prefabs, "Mandarine", EnemyType.Mandarine);
        enemies.smallMandarineEnemyPrefab = EnemyPrefab(prefabs, "Mandarine_Small", EnemyType.SmallMandarine);
        enemies.enemyDestroyPrefab = Obj(prefabs, "EnemyDestroy");
        enemies.enemyDestroyPrefab.AddComponent<minigame_ObjectBase>();
        enemies.enemyDestroyClip = new AnimationClip("EnemyDestroy", 0.3f);
        // The enemy factory uses the same two containers as the UI manager, so spawned and retired
        // objects of both move between one pair of parents.
        enemies.inactiveObjects = ui.inactiveObjects; enemies.activeObjects = ui.activeObjects;
        // The bounding boxes sit at 3 above, 3 below and 6 to each side of the origin.
        enemies.topBoundingBox = Obj(gameScene, "Top", 0, 3).transform;
        enemies.bottomBoundingBox = Obj(gameScene, "Bottom", 0, -3).transform;
        enemies.leftBoundingBox = Obj(gameScene, "Left", -6, 0).transform;
        enemies.rightBoundingBox = Obj(gameScene, "Right", 6, 0).transform;
    }

    static void Press(System.Action<bool> set)
    {
        set(true);
        Frames(1);
        set(false);
        Frames(1);
    }

    static GameManagerScript LaunchIntoNasu()
    {
        // Static fields survive between facts, so both flags are cleared before each launch.
        minigame_GameLogic.runGame = false;
        minigame_GameLogic.warmupDone = false;
        GameManagerScript gm = PersistentScene.Launch();
        // The builder is registered after launch; ten frames let the persistent scene settle
        // before the load is requested.
        EngineHost.RegisterScene(Scene, BuildScene);
        Frames(10);
        gm.LoadNewScene(Scene);
        // Polls for up to 600 frames until the active scene changes; the 30 frames after that let
        // the minigame's objects start.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != Scene; i++)
            Frames(1);
        Frames(30);
        return gm;
    }

    /// <summary>Through the title: any key skips the intro, another opens the menu, submit on Start runs Init; then the warm-up.</summary>
    static minigame_GameLogic StartGame(GameManagerScript gm)
    {
        Press(b => EngineHost.SetKey(KeyCode.Return, b));
        Frames(5);
        Press(b => EngineHost.SetKey(KeyCode.Return, b));
        Press(b => EngineHost.SetButton(gm.standaloneInputModule.submitButton, b));
        // The 2.1-second wait covers the warm-up, after which the loaded scene's logic is fetched.
        Seconds(2.1f);
        return Object.FindObjectOfType<minigame_GameLogic>();
    }

    static int HitPoints(minigame_GameLogic logic)
    {
        // Reads the private playerHitPoints field by reflection; the cast fails if that field is
        // renamed or changes type.
        return (int)typeof(minigame_GameLogic).GetField("playerHitPoints", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(logic);
    }

    [Fact]
    public void NasuIsPlayedFromTheTitleToGameOverAndSavesTheHighScore()
    {
        GameManagerScript gm = LaunchIntoNasu();
        Assert.Equal(Scene, SceneManager.GetActiveScene().name);
        string submit = gm.standaloneInputModule.submitButton;
        minigame_GameLogic logic = StartGame(gm);
        Assert.True(minigame_GameLogic.runGame);

        minigame_Player player = Object.FindObjectOfType<minigame_Player>();
        float x = player.transform.position.x;
        // Holding full right for half a second must move the player more than half a unit.
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(0.5f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Assert.True(player.transform.position.x > x + 0.5f);

        // At most 2400 shoot presses of two frames each, stopping as soon as gameOver is set. The
        // run must end within that bound with a positive score.
        for (int i = 0; i < 60 * 40 && !logic.gameOver; i++)
            Press(b => EngineHost.SetButton("KeyboardF", b));
        Assert.True(logic.gameOver);
        Assert.True(logic.Score > 0);
        // The final score becomes the stored Nasu high score.
        Assert.Equal(logic.Score, gm.GetNasuHighscore());

        // 7.5 seconds pass before a key is accepted on the game-over screen.
        Seconds(7.5f);
        Press(b => EngineHost.SetKey(KeyCode.Return, b));   // any key plays again
        // The old logic compares equal to null once the reloaded scene has destroyed it, through
        // Unity's overloaded equality; the loop waits for that, for up to 600 frames.
        for (int i = 0; i < 600 && logic != null; i++)
            Frames(1);
        Frames(30);
        Assert.Equal(Scene, SceneManager.GetActiveScene().name);

        // The title's Quit entry, then Yes, goes back to the Room.
        Press(b => EngineHost.SetKey(KeyCode.Return, b));
        Frames(5);
        Press(b => EngineHost.SetKey(KeyCode.Return, b));
        // Moving up from Start wraps to Quit; after submit, the exit prompt starts on No.
        Press(b => EngineHost.SetAxis("KeyboardVertical", b ? 1f : 0f));   // up wraps to Quit
        Press(b => EngineHost.SetButton(submit, b));
        Press(b => EngineHost.SetAxis("KeyboardVertical", b ? 1f : 0f));   // No -> Yes
        Press(b => EngineHost.SetButton(submit, b));
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != "Room"; i++)
            Frames(1);
        Assert.Equal("Room", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CatchesKillsAndBonusesScoreAndHealAndAScorePast5000AsksSteam()
    {
        minigame_GameLogic logic = StartGame(LaunchIntoNasu());
        minigame_UiManager ui = logic.uiManager;
        Vector3 at = Object.FindObjectOfType<minigame_Player>().transform.position;
        // Drops a nasu at the player's position and waits four frames for it to fall onto the
        // player.
        System.Action<bool> catchNasu = gold => { ui.nasuFactory.DropNasu(at, gold); Frames(4); };

        // A small mochi spawned on top of the player takes one hit point within two frames, from 3
        // down to 2.
        logic.enemyFactory.SpawnEnemy(EnemyType.Mochi_Small, 3f, at, MoveDirection.Right);
        Frames(2);
        Assert.Equal(2, HitPoints(logic));
        catchNasu(false);                                   // +50 and a life back
        Assert.Equal(3, HitPoints(logic));
        catchNasu(false);
        Assert.False(logic.bonusActive);
        catchNasu(false);                                   // the third catch starts the bonus (points x1.5)
        Assert.True(logic.bonusActive);
        // Three catches at 50 each make 150, so the third catch, which starts the bonus, is not
        // multiplied.
        Assert.Equal(150, logic.Score);
        Assert.Equal(3, HitPoints(logic));                  // capped at the start hit points

        // The mochi spawns one unit above the player, in the path of the shot; one hit destroys
        // it.
        logic.enemyFactory.SpawnEnemy(EnemyType.Mochi_Small, 0f, at + new Vector3(0, 1f, 0), MoveDirection.Left);
        Press(b => EngineHost.SetButton("KeyboardF", b));
        Frames(10);
        Assert.Equal(150 + 45, logic.Score);                // 30 points x1.5, rounded down
        catchNasu(true);
        // The golden catch adds 100: 195 becomes 295.
        Assert.Equal(295, logic.Score);
        Assert.True(ui.highScoreTextSprite.gameObject.activeSelf);

        // Golden catches repeat until the score passes 5000 or a quit is requested. Both
        // conditions are asserted afterwards, so crossing 5000 must request the quit in the same
        // catch.
        while (logic.Score <= 5000 && !EngineHost.QuitRequested)
            catchNasu(true);
        Assert.True(EngineHost.QuitRequested);              // NASU_HISCORE reached SteamManager, whose licence check quits
        Assert.True(logic.Score > 5000);
    }

    [Fact]
    public void AGoldenNasuLosesItsTrailWhenCaughtAndTheSamePooledNasuTakesANewOne()
    {
        minigame_GameLogic logic = StartGame(LaunchIntoNasu());
        minigame_UiManager ui = logic.uiManager;
        Vector3 at = Object.FindObjectOfType<minigame_Player>().transform.position;
        GameObject first = null;
        for (int i = 0; i < 2; i++)
        {
            // The first golden drop is remembered, and each later drop must return that same
            // object.
            GameObject nasu = ui.nasuFactory.DropNasu(at, true);
            if (first == null) first = nasu;
            Assert.Same(first, nasu);                           // the pool hands the same fruit back
            // The nasu gets a trail. After the catch, the trail compares equal to null because it
            // was destroyed along with the catch.
            GameObject trail = ui.AttachNasuTrail(nasu.transform);
            Frames(4);                                          // caught by the player
            Assert.False(nasu.activeSelf);
            Assert.True(trail == null);                         // its trail went with it
        }
        // Two golden catches at 100 each make 200, with no bonus active.
        Assert.Equal(200, logic.Score);
    }
}
