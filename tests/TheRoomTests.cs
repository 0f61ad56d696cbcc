/*
 * Plays the TheRoom minigame from start to finish. BuildScene runs when the TheRoom scene loads:
 * it lays out tile rooms from strings, links their exit tiles, and builds the player, the sound
 * manager and a RoomManager whose private fields are filled by reflection. The test forces the
 * room roll, waits for the fade, and then moves the player with one-frame axis pulses and Space
 * presses. It checks the room change, TV flicker, the kalimba event, the bed, the chair and the
 * door out to Nexus. Random seeds fix the kalimba roll, and Get reads RoomManager's private fields
 * back for the asserts.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Yumenikki_AoOniMiniGame;
using Yumenikki_TheRoom;
using eRoomType = Yumenikki_TheRoom.eRoomType;
using eState = Yumenikki_TheRoom.eState;
using eTileType = Yumenikki_TheRoom.eTileType;
using Player = Yumenikki_TheRoom.Player;
using Room = Yumenikki_TheRoom.Room;
using SoundManager = Yumenikki_TheRoom.SoundManager;
using Tile = Yumenikki_TheRoom.Tile;

public class TheRoomTests : EngineTest
{
    static GameManagerScript gm;

    /// <summary>
    /// The TheRoom scene: a balcony (one line: three floor tiles, a door tile into the bedroom, a wall) and
    /// the bedroom (5x5 tiles: TV, door and chair on the top line, the bed on the left, the tiles in front of
    /// them INTERACTION, a door tile back with a wall line below; a door tile acts once the tile beyond it
    /// exists), the player with its walking, chair-riding and fake sprites, the room's objects, sounds and
    /// the fade Image.
    /// </summary>
    static void BuildScene()
    {
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        string[][] layout =
        {
            new[] { "FLOOR FLOOR FLOOR PATH NONE" },
            new[] { "NONE TV NONE DOOR CHAIR", "BED INTERACTION FLOOR INTERACTION INTERACTION", "FLOOR FLOOR FLOOR FLOOR FLOOR", "NONE NONE PATH NONE NONE", "NONE NONE NONE NONE NONE" },
        };
        Room[] rooms = new Room[2];
        for (int r = 0; r < 2; r++)
        {
            // The index r is used both as the room type and as the x shift: room 1 sits 10 units
            // right, and its camera is at (10,0,-10).
            rooms[r] = new GameObject("Room_" + (eRoomType)r).AddComponent<Room>();
            rooms[r].roomType = (eRoomType)r;
            rooms[r].camPos = new Vector3(r * 10f, 0f, -10f);
            // mapHeight counts the lines, and mapWidth takes the last line's count, which matches
            // because every line has five names.
            rooms[r].mapHeight = layout[r].Length;
            for (int y = 0; y < layout[r].Length; y++)
            {
                // The names line_0N and tile_0N match what T looks up.
                GameObject line = Child(rooms[r].gameObject, "line_0" + (y + 1));
                string[] types = layout[r][y].Split(' ');
                rooms[r].mapWidth = types.Length;
                for (int x = 0; x < types.Length; x++)
                {
                    GameObject go = Child(line, "tile_0" + (x + 1));
                    // Tiles are 0.32 apart, with lines going down in y.
                    go.transform.position = new Vector3(r * 10f + x * 0.32f, -y * 0.32f, 0f);
                    go.AddComponent<SpriteRenderer>();
                    Tile tile = go.AddComponent<Tile>();
                    // Enum.Parse throws if a name in the layout is not an eTileType.
                    tile.type = (eTileType)Enum.Parse(typeof(eTileType), types[x]);
                    tile.bFloor = true;
                }
            }
        }
        T(rooms[0], 1, 4).NextMapStartTile = T(rooms[1], 3, 3);
        T(rooms[1], 4, 3).NextMapStartTile = T(rooms[0], 1, 3);

        GameObject playerGo = new GameObject("Player");
        Player player = playerGo.AddComponent<Player>();
        player.playerAnim = AoOniTests.Anim<CharacterAnimMove>(Child(playerGo, "Walk"));
        player.chairplayerAnim = AoOniTests.Anim<CharacterAnimMove>(Child(playerGo, "ChairRide"));
        player.chairplayerAnim.gameObject.SetActive(false);
        player.fakeplayerAnim = AoOniTests.Anim<CharacterAnimMove>(Child(null, "FakePlayer", false));

        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.gameObject.AddComponent<AudioSource>();
        sound.themes = AoOniTests.Sources(sound.gameObject, "Theme", 2);
        sound.SEs = AoOniTests.Sources(sound.gameObject, "SE", 9);

        GameObject objects = new GameObject("Objects");
        RoomManager manager = new GameObject("RoomManager").AddComponent<RoomManager>();
        manager.player = playerGo;
        manager.rooms = rooms;
        // The player starts at the left end of the balcony, so three steps right reach its PATH.
        manager.startTile = T(rooms[0], 1, 1);
        manager.fade = Child(Child(null, "Canvas"), "Fade").AddComponent<Image>();
        manager.speed = 2.4f;
        foreach (string background in new[] { "BGMorning", "BGAfternoon" })
        {
            SpriteRenderer renderer = Child(objects, background).AddComponent<SpriteRenderer>();
            renderer.enabled = false; // Start shows the one for the hour
            Set(manager, background, renderer);
        }
        Set(manager, "lights", Child(objects, "Lights", false));
        Set(manager, "bed", Child(objects, "BedWithPlayer", false));
        Set(manager, "chairAnim", Child(objects, "ChairSolo", false).AddComponent<Animator>());
        Set(manager, "chair", Child(objects, "Chair"));
        Set(manager, "chairSpriteR", Child(objects, "ChairWithPlayer", false).AddComponent<SpriteRenderer>());
        // Sprite names are the base name plus an index (Chair0 to Chair3), and the TV asserts rely
        // on these names.
        Set(manager, "chairSprites", Sprites("Chair", 4));
        Set(manager, "TVSpriteR", Child(objects, "TV").AddComponent<SpriteRenderer>());
        Set(manager, "TVSprites", Sprites("TV", 3));
        Set(manager, "doorSpriteR", Child(objects, "Door").AddComponent<SpriteRenderer>());
        Set(manager, "doorSprites", Sprites("Door", 2));
        Set(manager, "kalimba", Child(objects, "Kalimba", false));
    }

    static Tile T(Room room, int line, int tile)
    {
        return room.transform.Find("line_0" + line + "/tile_0" + tile).GetComponent<Tile>();
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        return PersistentScene.Child(parent, name, active);
    }

    static void Set(object target, string field, object value)
    {
        AoOniTests.Set(target, field, value);
    }

    static T Get<T>(string field)
    {
        // Reads a private RoomManager field by reflection, so it needs RoomManager.instance to
        // exist.
        return (T)AoOniTests.Field(RoomManager.instance, field).GetValue(RoomManager.instance);
    }

    static Sprite[] Sprites(string name, int count)
    {
        return AoOniTests.Many(count, i => AoOniTests.Sprite(name + i));
    }

    static void Space()
    {
        // The key is held for one frame and released for one, so each call counts as a single
        // press.
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.Space, false);
        Frames(1);
    }

    /// <summary>Pushes the stick one frame toward dir (a step, or a turn toward what stands there), then waits half a second.</summary>
    static void Walk(eMoveDir dir)
    {
        string axis = dir == eMoveDir.UP || dir == eMoveDir.DOWN ? "MainMenuYAxis" : "MainMenuXAxis";
        // UP and RIGHT push the axis to +1, and DOWN and LEFT push it to -1.
        EngineHost.SetAxis(axis, dir == eMoveDir.UP || dir == eMoveDir.RIGHT ? 1f : -1f);
        Frames(1);
        EngineHost.SetAxis(axis, 0f);
        Frames(30);
    }

    [Fact]
    public void TheRoomRollOpensTheBedroomWithItsTvBedChairAndTheDoorToNexus()
    {
        gm = PersistentScene.Launch();
        EngineHost.RegisterScene("TheRoom", BuildScene);
        Frames(10);
        gm.TheRoomProbability = 1f;
        gm.LoadNewScene("Room Dream Version");
        // Waits up to 3000 frames until TheRoom is active and the fade cover is gone.
        for (int i = 0; i < 3000 && (SceneManager.GetActiveScene().name != "TheRoom" || gm.FadeImage.enabled); i++)
            Frames(1);
        Assert.Equal("TheRoom", SceneManager.GetActiveScene().name);
        // The expected background comes from the same local clock: 14:00 up to 18:00 is afternoon,
        // and any other hour is morning.
        bool afternoon = DateTime.Now.Hour >= 14 && DateTime.Now.Hour < 18;
        Assert.Equal(afternoon, Get<SpriteRenderer>("BGAfternoon").enabled);
        Assert.Equal(!afternoon, Get<SpriteRenderer>("BGMorning").enabled);

        RoomManager rm = RoomManager.instance;
        Player player = rm.player.GetComponent<Player>();
        for (int i = 0; i < 3; i++)
            Walk(eMoveDir.RIGHT); // along the balcony onto its door tile
        Frames(120);
        Assert.Equal(eRoomType.LINEAR, player.CurrentRoom);
        Assert.Equal(rm.rooms[1].camPos, Camera.main.transform.position);

        Walk(eMoveDir.UP);
        Walk(eMoveDir.LEFT);
        Walk(eMoveDir.UP); // faces the TV
        SpriteRenderer tv = Get<SpriteRenderer>("TVSpriteR");
        UnityEngine.Random.InitState(1); // no kalimba roll
        Space();
        Frames(60);
        string flicker = "";
        // Twelve frames of sprite names are joined so the alternation can be found in any phase.
        for (int i = 0; i < 12; i++, Frames(1))
            flicker += tv.sprite.name;
        Assert.Contains("TV1TV0", flicker); // the on picture and the off picture take turns
        Assert.Contains("TV0TV1", flicker);
        Space(); // off
        Frames(70);
        UnityEngine.Random.InitState(3); // the kalimba roll
        Space();
        Seconds(1.5f);
        Assert.True(Get<GameObject>("kalimba").activeSelf);
        // While the kalimba shows, the fade image is fully opaque.
        Assert.Equal(1f, rm.fade.color.a);
        Space();
        Seconds(2.6f);
        Assert.False(Get<GameObject>("kalimba").activeSelf);
        // Ending it clears the fade, leaves the TV off and plays theme 0.
        Assert.Equal(0f, rm.fade.color.a);
        Assert.Equal("TV0", tv.sprite.name);
        Assert.True(SoundManager.instance.themes[0].isPlaying);

        Walk(eMoveDir.LEFT); // faces the bed
        Space();
        Frames(50);
        Assert.Equal(eState.ON_BED, player.State);
        Assert.True(Get<GameObject>("bed").activeSelf);
        Space();
        Frames(40);
        Assert.Equal(eState.IDLE, player.State);

        for (int i = 0; i < 3; i++)
            Walk(eMoveDir.RIGHT);
        Walk(eMoveDir.UP); // faces the chair
        Space();
        Frames(40);
        Assert.Equal(eState.ON_CHAIR, player.State);
        Assert.True(Get<GameObject>("lights").activeSelf);
        Walk(eMoveDir.DOWN); // turns the chair, then stands up
        Space();
        Frames(40);
        Assert.Equal(eState.IDLE, player.State);

        Walk(eMoveDir.LEFT);
        Walk(eMoveDir.UP); // faces the door
        Space();
        Seconds(5f);
        // The door shows its second sprite, and the game moves on to Nexus.
        Assert.Equal("Door1", Get<SpriteRenderer>("doorSpriteR").sprite.name);
        Assert.Equal("Nexus", SceneManager.GetActiveScene().name);
    }
}
