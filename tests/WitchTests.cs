/*
 * Plays the witch shooting minigame end to end. BuildScene assembles in code the objects the
 * WitchGame scene holds, filling private inspector fields by reflection through Set and Get.
 * LaunchIntoWitch registers that builder with EngineHost so the persistent game manager's
 * LoadNewScene can load it. Tests drive the menu with the submit button and MainMenuYAxis, hold
 * Space to fire, and pause with Escape. They then pop pooled objects onto chosen spots and read
 * private life, score and heart sprites to check hits, healing, deaths and the boss's return. A
 * game over is expected to reload WitchGame, which shows as a new StageManager.instance.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Yumenikki_WitchMiniGame;

public class WitchTests : EngineTest
{
    /// <summary>
    /// This name is used both to register the built scene and to wait for it to become active.
    /// </summary>
    const string Scene = "WitchGame";

    /// <summary>Sets an inspector field, private ones included, as the scene file does.</summary>
    static void Set(object target, string field, object value)
    {
        // The lookup walks up the type chain because GetField on a derived type does not return
        // private fields declared on a base class. A missing field throws ArgumentException with
        // its name, so a misspelled field fails the test at once.
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new System.ArgumentException(field);
    }

    static T Get<T>(object target, string field)
    {
        // Same lookup as Set. The cast must match the field's type exactly, and value-type fields
        // such as int are unboxed, so asking for the wrong type throws.
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new System.ArgumentException(field);
    }

    static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0, string tag = null)
    {
        // Every object gets a RectTransform so it can sit under the canvas. It is parented without
        // keeping world values and then given its world position, so x and y are world coordinates
        // either way. With no tag given, the default tag is left.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.position = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        return go;
    }

    static Image[] Images(GameObject parent, string name, int count)
    {
        Image[] images = new Image[count];
        // Names carry the index: Score0 to Score6 for a count of 7.
        for (int i = 0; i < count; i++) images[i] = Obj(parent, name + i).AddComponent<Image>();
        return images;
    }

    static ShipElements Ship(string name, int life, float speed, int score)
    {
        return new ShipElements { itemName = name, life = life, speed = speed, score = score };
    }

    static BulletElements Bullet(string name, int damage, float speed)
    {
        return new BulletElements { itemName = name, damage = damage, speed = speed };
    }

    /// <summary>A pooled prefab: an Image with its own flash material, a 2D trigger and the tag the collisions read.</summary>
    static GameObject Prefab<T>(GameObject prefabs, PoolManager pools, string name, string tag, float size) where T : Component
    {
        GameObject go = Obj(prefabs, name, 0, 0, tag);
        go.AddComponent<Image>().material = new Material(Shader.Find("UI/Flash"));
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        // Passing Transform adds no script, since every object already has one.
        if (typeof(T) != typeof(Transform)) go.AddComponent<T>();
        // The pool is given five copies of each prefab, parented under the PoolManager.
        pools.objectPool.Add(new PooledObj { itemName = name, prefab = go, poolCount = 5, parent = pools.transform });
        return go;
    }

    /// <summary>What WitchGame holds: the minigame's managers, the player ship, the menus and the pooled prefabs.</summary>
    static void BuildScene()
    {
        GameObject camera = Obj(null, "Main Camera", 0, 0, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographic = true;
        // An orthographic size of 5 shows 10 units vertically, which encloses the margins at y ±4.
        camera.GetComponent<Camera>().orthographicSize = 5;

        GameObject managers = Obj(null, "Managers");
        GameManager settings = managers.AddComponent<GameManager>();
        // The minigame reads these values at run time, while the prefabs below carry only their
        // pool names. The hit test expects lives and scores from here, such as three hits and 30
        // points for the vertical ship.
        settings.bossSpawnTime = 20; settings.spawnTime = 1; settings.fireRate = 3;
        settings.playerShip = Ship("Player", 3, 7, 0);
        settings.enemyShipHorizontal = Ship("", 1, 3, 10);
        settings.enemyShipSine = Ship("", 2, 3, 20); settings.sineAmplitude = 5;
        settings.enemyShipVertical = Ship("", 3, 3, 30);
        settings.bossShip = Ship("", 100, 2, 500); settings.bossInitialHealth = 20;
        settings.playerBullet = Bullet("", 1, 12);
        settings.enemyVerticalBullet = Bullet("", 1, 5);
        settings.bossBullet = Bullet("", 1, 5);
        settings.bossRestTime = 1; settings.bossLowerTimeLimit = 2; settings.bossUpperTimeLimit = 5;
        settings.heartSpeed = 1; settings.heartInitialTime = 10;
        settings.leftMargin = Obj(managers, "Left", -8, 0).transform; settings.rightMargin = Obj(managers, "Right", 8, 0).transform;
        settings.upMargin = Obj(managers, "Up", 0, 4).transform; settings.downMargin = Obj(managers, "Down", 0, -4).transform;

        PoolManager pools = Obj(null, "Pools").AddComponent<PoolManager>();
        GameObject prefabs = Obj(null, "Prefabs");
        // The holder is inactive, so the template objects themselves run no scripts and take part
        // in no collisions.
        prefabs.SetActive(false);
        Set(Prefab<PlayerBullet>(prefabs, pools, "PlayerBullet", "PlayerBullet", 0.3f).GetComponent<PlayerBullet>(), "bulletElements", Bullet("PlayerBullet", 0, 0));
        Set(Prefab<EnemyVerticalBullet>(prefabs, pools, "EnemyBullet_Vertical", "EnemyBullet", 0.3f).GetComponent<EnemyVerticalBullet>(), "bulletElements", Bullet("EnemyBullet_Vertical", 0, 0));
        Set(Prefab<EnemyBossBullet>(prefabs, pools, "EnemyBullet_Boss", "EnemyBullet", 0.3f).GetComponent<EnemyBossBullet>(), "bulletElements", Bullet("EnemyBullet_Boss", 0, 0));
        Set(Prefab<EnemyHorizontalShip>(prefabs, pools, "EnemyShip_Horizontal", "Enemy", 0.8f).GetComponent<EnemyHorizontalShip>(), "shipElements", Ship("EnemyShip_Horizontal", 0, 0, 0));
        foreach (string name in new[] { "EnemyShip_Sine", "EnemyShip_Vertical" })
        {
            GameObject ship = name == "EnemyShip_Sine" ? Prefab<EnemySineShip>(prefabs, pools, name, "Enemy", 0.8f) : Prefab<EnemyVerticalShip>(prefabs, pools, name, "Enemy", 0.8f);
            BaseShip script = ship.GetComponent<BaseShip>();
            Set(script, "shipElements", Ship(name, 0, 0, 0));
            // The sine and vertical ships each also get a child Image, assigned to their damaged
            // field.
            Set(script, "damaged", Obj(ship, "Damaged").AddComponent<Image>());
        }
        Set(Prefab<EnemyBossShip>(prefabs, pools, "EnemyShip_Boss", "Enemy", 1.5f).GetComponent<EnemyBossShip>(), "shipElements", Ship("EnemyShip_Boss", 0, 0, 0));
        GameObject heart = Prefab<HeartItem>(prefabs, pools, "Heart", "Untagged", 0.5f);
        Set(heart.GetComponent<HeartItem>(), "itemName", "Heart");
        Set(heart.GetComponent<HeartItem>(), "image", heart.GetComponent<Image>());
        Set(Prefab<EnemyDeath>(prefabs, pools, "EnemyDeath", "Untagged", 0.1f).GetComponent<EnemyDeath>(), "name", "EnemyDeath");
        // Only the EnemyDeath effect has its collider off, so it takes no part in hits.
        foreach (PooledObj pool in pools.objectPool)
            pool.prefab.GetComponent<BoxCollider2D>().enabled = pool.itemName != "EnemyDeath";

        GameObject player = Obj(null, "PlayerShip", -7, 0, "Player");
        player.AddComponent<Image>().material = new Material(Shader.Find("UI/Flash"));
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        player.GetComponent<BoxCollider2D>().isTrigger = true;
        PlayerShip ship0 = player.AddComponent<PlayerShip>();
        Set(ship0, "leftMargin", settings.leftMargin); Set(ship0, "rightMargin", settings.rightMargin);
        Set(ship0, "upMargin", settings.upMargin); Set(ship0, "downMargin", settings.downMargin);
        // The start position matches the ship's own placement at (-7, 0).
        Set(ship0, "startPosition", Obj(null, "Start", -7, 0).transform);
        Set(ship0, "shipElements", Ship("Player", 0, 0, 0));

        StageManager stage = managers.AddComponent<StageManager>();
        Set(stage, "playerShip", player);
        managers.AddComponent<EnemyManager>();
        GameObject soundObject = Obj(null, "Sound");
        soundObject.AddComponent<AudioSource>();
        SoundManager sound = soundObject.AddComponent<SoundManager>();
        sound.bgm = new AudioSource[2];
        sound.SEs = new AudioSource[9];
        // Background tracks are 44100 × 60 samples at 44100 Hz, which is 60 seconds. Sound effects
        // are 4410 samples, or 0.1 seconds.
        for (int i = 0; i < 2; i++) { sound.bgm[i] = Obj(soundObject, "Bgm" + i).AddComponent<AudioSource>(); sound.bgm[i].clip = AudioClip.Create("Bgm" + i, 44100 * 60, 1, 44100, false); }
        for (int i = 0; i < 9; i++) { sound.SEs[i] = Obj(soundObject, "SE" + i).AddComponent<AudioSource>(); sound.SEs[i].clip = AudioClip.Create("SE" + i, 4410, 1, 44100, false); }
        sound.shootSounds = new AudioClip[3];
        sound.enemydieSounds = new AudioClip[4];
        for (int i = 0; i < 4; i++) sound.enemydieSounds[i] = AudioClip.Create("Die" + i, 4410, 1, 44100, false);
        for (int i = 0; i < 3; i++) sound.shootSounds[i] = AudioClip.Create("Shoot" + i, 4410, 1, 44100, false);

        GameObject canvas = Obj(null, "Canvas");
        UIManager ui = canvas.AddComponent<UIManager>();
        Sprite[] numbers = new Sprite[10];
        // Ten digit sprites, indexed 0 to 9, feed the seven-image score displays.
        for (int i = 0; i < 10; i++) numbers[i] = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
        Set(ui, "numbers", numbers);
        Set(ui, "heartFilled", Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero));
        Set(ui, "heartEmpty", Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero));
        GameObject bigMenus = Obj(canvas, "BigMenus");
        GameObject gameScreen = Obj(canvas, "GameScreen");
        gameScreen.SetActive(false);
        Set(ui, "bigMenus", bigMenus); Set(ui, "gameScreen", gameScreen);
        Set(ui, "score", Images(gameScreen, "Score", 7)); Set(ui, "hiScore", Images(gameScreen, "HiScore", 7));
        Set(ui, "titleHiscore", Images(bigMenus, "TitleHiScore", 7)); Set(ui, "hearts", Images(gameScreen, "Heart", 5));
        Set(ui, "startMenuCursor", Obj(bigMenus, "StartCursor").GetComponent<RectTransform>());
        Set(ui, "quitMenuCursor", Obj(canvas, "QuitCursor").GetComponent<RectTransform>());
        // startMenus, instructionMenus and quitMenus go under bigMenus and the rest under the
        // canvas. Only startMenus starts active.
        foreach (string menu in new[] { "startMenus", "instructionMenus", "quitMenus", "quit2Menus", "readyMessg", "goMessg", "gameoverMessg", "gameoverBG" })
        {
            GameObject go = Obj(menu == "startMenus" || menu == "instructionMenus" || menu == "quitMenus" ? bigMenus : canvas, menu);
            go.SetActive(menu == "startMenus");
            Set(ui, menu, go);
        }
        GameObject instructions = Get<GameObject>(ui, "instructionMenus");
        Set(ui, "instructionKeyboard", Obj(instructions, "Keyboard")); Set(ui, "instructionPs4", Obj(instructions, "PS4")); Set(ui, "instructionXbox", Obj(instructions, "Xbox"));
        // Each entry sits one unit below the one before: y 0, -1 and -2 for the three start
        // entries.
        System.Func<GameObject, string, int, RectTransform[]> entries = (parent, name, count) =>
        {
            RectTransform[] list = new RectTransform[count];
            for (int i = 0; i < count; i++) list[i] = Obj(parent, name + i, 0, -i).GetComponent<RectTransform>();
            return list;
        };
        Set(ui, "startMenu", entries(Get<GameObject>(ui, "startMenus"), "Start", 3));
        Set(ui, "quitMenu", entries(Get<GameObject>(ui, "quitMenus"), "Quit", 2));
        Set(ui, "quitMenu2", entries(Get<GameObject>(ui, "quit2Menus"), "Pause", 2));
    }

    /// <summary>
    /// The input is down for one frame and up for one frame, so two calls in a row register as
    /// separate presses.
    /// </summary>
    static void Press(System.Action<bool> set)
    {
        set(true);
        Frames(1);
        set(false);
        Frames(1);
    }

    /// <summary>
    /// After 600 frames it returns without failing, and callers assert the scene name themselves.
    /// </summary>
    static void WaitForScene(string name)
    {
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != name; i++)
            Frames(1);
    }

    static GameManagerScript LaunchIntoWitch()
    {
        // The persistent manager starts first, and WitchGame is registered to be built by
        // BuildScene before LoadNewScene asks for it. The final 30 frames let the minigame's
        // objects wake before tests act.
        GameManagerScript gm = PersistentScene.Launch();
        EngineHost.RegisterScene(Scene, BuildScene);
        Frames(10);
        gm.LoadNewScene(Scene);
        WaitForScene(Scene);
        Frames(30);
        return gm;
    }

    /// <summary>
    /// The menu's vertical axis also steers the ship during play. At speed 7 it moves 1.4 units in
    /// 0.2 seconds, more than the one unit asserted. Holding Space for up to 3600 frames keeps
    /// firing until game over, and the score recorded then must be positive.
    /// </summary>
    [Fact]
    public void WitchIsPlayedFromTheMenuToGameOverAndQuitsToTheDreamRoom()
    {
        GameManagerScript gm = LaunchIntoWitch();
        string submit = gm.standaloneInputModule.submitButton;
        Press(b => EngineHost.SetButton(submit, b));        // Start
        Seconds(1.2f);
        Assert.True(StageManager.instance.IsPlaying());

        PlayerShip player = Object.FindObjectOfType<PlayerShip>();
        float y = player.transform.position.y;
        EngineHost.SetAxis("MainMenuYAxis", 1f);
        Seconds(0.2f);
        EngineHost.SetAxis("MainMenuYAxis", 0f);
        Assert.True(player.transform.position.y > y + 1f);

        EngineHost.SetKey(KeyCode.Space, true);             // hold fire
        for (int i = 0; i < 60 * 60 && !StageManager.instance.IsGameOver(); i++)
            Frames(1);
        EngineHost.SetKey(KeyCode.Space, false);
        Assert.True(StageManager.instance.IsGameOver());
        int score = gm.GetWitchHighscore();
        Assert.True(score > 0);

        StageManager old = StageManager.instance;
        // The reload is detected by a new StageManager.instance together with the scene name,
        // because the name is WitchGame both before and after.
        for (int i = 0; i < 600 && (StageManager.instance == old || SceneManager.GetActiveScene().name != Scene); i++)
            Frames(1);
        Assert.Equal(Scene, SceneManager.GetActiveScene().name);   // game over reloads WitchGame
        Frames(10);

        Press(b => EngineHost.SetAxis("MainMenuYAxis", b ? 1f : 0f));   // up wraps to Quit
        Press(b => EngineHost.SetButton(submit, b));
        Press(b => EngineHost.SetAxis("MainMenuYAxis", b ? -1f : 0f));  // No -> Yes
        Press(b => EngineHost.SetButton(submit, b));
        for (int i = 0; i < 600 && !SceneManager.GetActiveScene().name.Contains("Room"); i++)
            Frames(1);
        Assert.Contains(SceneManager.GetActiveScene().name, new[] { "Room Dream Version", "TheRoom" });   // 1% of loads swap in TheRoom
    }

    static GameObject Pop(string name, Vector3 at)
    {
        GameObject go = PoolManager.instance.PopFromPool(name);
        go.transform.position = at;
        go.SetActive(true);
        // Four frames let the 2D triggers report contact before the caller reads the result.
        Frames(4);
        return go;
    }

    [Fact]
    public void HitsCostLifeAndFlashHeartsRestoreItAndShipsDieAfterTheirLife()
    {
        GameManagerScript gm = LaunchIntoWitch();
        Press(b => EngineHost.SetButton(gm.standaloneInputModule.submitButton, b));
        Seconds(1.2f);
        Press(b => EngineHost.SetKey(KeyCode.Escape, b));   // the pause menu freezes the stage's spawning and motion
        Assert.False(StageManager.instance.IsPlaying());
        PlayerShip player = Object.FindObjectOfType<PlayerShip>();
        Image[] hearts = Get<Image[]>(UIManager.instance, "hearts");
        System.Func<BaseShip, int> life = ship => Get<ShipElements>(ship, "shipElements").life;
        System.Func<int> score = () => Get<int>(StageManager.instance, "score");

        // The player's life drops from 3 to 2, and the third heart, hearts[2], turns to the empty
        // sprite.
        Pop("EnemyShip_Horizontal", player.transform.position);  // rams the player
        Assert.Equal(2, life(player));
        Assert.Same(Get<Sprite>(UIManager.instance, "heartEmpty"), hearts[2].sprite);
        Seconds(0.25f);
        Assert.True(player.GetComponent<Image>().material.GetFloat("_FlashAmount") > 0.5f);   // DOTween flash
        Seconds(0.5f);
        Assert.Equal(2, life(player));                               // invincible after the respawn

        // Touching the heart restores life to 3, refills hearts[2], and deactivates the heart.
        GameObject heart = Pop("Heart", player.transform.position);
        Assert.Equal(3, life(player));
        Assert.Same(Get<Sprite>(UIManager.instance, "heartFilled"), hearts[2].sprite);
        Assert.False(heart.activeSelf);

        // The vertical ship has 3 life from the settings. Two bullets of damage 1 leave it at 1,
        // and the third kills it for 30 points.
        GameObject vertical = Pop("EnemyShip_Vertical", new Vector3(0, 2, 0));
        Pop("PlayerBullet", vertical.transform.position);
        Pop("PlayerBullet", vertical.transform.position);
        Assert.True(vertical.activeSelf);
        Assert.Equal(1, life(vertical.GetComponent<BaseShip>()));
        Pop("PlayerBullet", vertical.transform.position);
        Assert.False(vertical.activeSelf);                           // dies on its third hit, back in the pool
        Assert.Equal(30, score());

        // The boss starts with bossInitialHealth 20, so at most 20 bullets of damage 1 kill it.
        // Its 500 points bring the score from 30 to 530. The enemy spawn time must drop by 0.05,
        // and an active HeartItem must appear.
        float spawnTime = EnemyManager.instance.GetSpawnTime();
        GameObject boss = Pop("EnemyShip_Boss", new Vector3(7.5f, -2.5f, 0));
        for (int i = 0; i < 20 && boss.activeSelf; i++)
            Pop("PlayerBullet", boss.transform.position);
        Assert.False(boss.activeSelf);
        Assert.Equal(530, score());
        Assert.Equal(30, life(boss.GetComponent<BaseShip>()));       // comes back with 10 more life
        Assert.Equal(spawnTime - 0.05f, EnemyManager.instance.GetSpawnTime(), 4);
        Assert.True(System.Array.Exists(Object.FindObjectsOfType<HeartItem>(), h => h.gameObject.activeInHierarchy));
    }

    /// <summary>
    /// The player's life is set to 1, and two enemy bullets are placed on him in the same frame, so
    /// both hits land while his life is at its last point. Game over must still follow, and
    /// WitchGame must be reloaded with a new StageManager.
    /// </summary>
    [Fact]
    public void TwoBulletsHittingTheLastLifeTogetherStillEndTheGameAndReloadIt()
    {
        GameManagerScript gm = LaunchIntoWitch();
        Press(b => EngineHost.SetButton(gm.standaloneInputModule.submitButton, b));
        Seconds(1.2f);
        Press(b => EngineHost.SetKey(KeyCode.Escape, b));   // the pause menu freezes the stage's spawning and motion
        PlayerShip player = Object.FindObjectOfType<PlayerShip>();
        Set(player, "shipElements", Ship("Player", 1, 7, 0));
        StageManager old = StageManager.instance;

        foreach (GameObject bullet in new[] { PoolManager.instance.PopFromPool("EnemyBullet_Vertical"), PoolManager.instance.PopFromPool("EnemyBullet_Vertical") })
        {
            bullet.transform.position = player.transform.position;
            bullet.SetActive(true);
        }
        Frames(2);
        Assert.True(StageManager.instance.IsGameOver());

        for (int i = 0; i < 600 && (StageManager.instance == old || SceneManager.GetActiveScene().name != Scene); i++)
            Frames(1);
        Assert.NotSame(old, StageManager.instance);                 // game over reloads WitchGame
        Assert.Equal(Scene, SceneManager.GetActiveScene().name);
    }
}
