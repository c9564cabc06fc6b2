// 例のシーンを代役エンジンで動かし、スクリプトのフィールドと static を読んで確かめる。
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static state (the engine's scene and objects, input axes, the random generator,
/// Train._anomaly and Scene statics), so they run one at a time and the constructor resets what
/// they depend on.
/// </summary>
public class GameTests
{
    /// <summary>部屋の切り替え (フェードアウトとフェードイン) のフレーム数</summary>
    private const int RoomChange = 170;

    // 各テストの前に、頼る static を戻す
    public GameTests()
    {
        // xUnit builds a new instance for each test, so this runs before every one of them.
        Program.RegisterScenes();
        // Seed 1 fixes the sequence of rooms drawn, so tests that need an anomaly or the horror
        // room to turn up see the same rooms on every run.
        UnityEngine.Random.InitState(1);
        Scene._gamemode = 0;
        Cursor.lockState = CursorLockMode.Locked;
        // Axis values outlive a test in a static dictionary, so they are zeroed here.
        Mouse(0, 0, 0);
    }

    private static void Mouse(float x, float y, float scroll)
    {
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        Input.SetAxis("Mouse ScrollWheel", scroll);
    }

    private static void Run(int frames)
    {
        for (int c = 0; c < frames; c++)
        {
            Engine.Frame();
        }
    }

    private static GameObject Obj(string name) => GameObject.Find(name);

    private static Player Player => Obj("Player").GetComponent<Player>();

    private static void Door(string tag) => Obj("Player").SendMessage("OnCollisionEnter", new Collision(Obj(tag)));

    // 今の部屋の正しいドア
    private static string RightDoor() => Train._anomaly > Program.NormalRoom ? "DoorR" : "DoorN";

    private static void AssertClose(float expected, float actual) => Assert.Equal(expected, actual, 0.001f);

    [Fact]
    public void TitleShowsWithTheCursorFree()
    {
        Engine.Load("StartClearScene");

        Assert.True(Obj("GameTitle").activeSelf);
        Assert.False(Obj("Congratulation").activeSelf);
        Assert.False(Obj("Find").activeSelf);
        Assert.False(Obj("Fade").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void StartButtonFadesToBlackThenLoadsTheGameAfterAWait()
    {
        Engine.Load("StartClearScene");
        Scene scene = Obj("Scene").GetComponent<Scene>();
        Image fade = Obj("Fade").GetComponent<Image>();

        // A second press 10 frames into the fade must leave the alpha where it was, so the fade is
        // not restarted.
        scene.newGameStart();
        Run(10);
        float alpha = fade.color.a;
        scene.newGameStart();
        Assert.Equal(alpha, fade.color.a);
        // After 130 frames the screen is opaque black but the title scene is still loaded; the
        // game scene appears within 60 further frames.
        Run(120);
        Assert.Equal("StartClearScene", Engine.SceneName);
        Assert.True(fade.color.a >= 1f && fade.color.r == 0f);

        Run(60);
        Assert.Equal("GameScene", Engine.SceneName);
    }

    [Fact]
    public void MoveWalksAlongTheFacingAndTheBodyTakesTheCameraYaw()
    {
        Engine.Load("GameScene");
        Run(2);
        Obj("Player").SendMessage("OnMove", new InputValue(new Vector2(0, 1)));
        Vector3 before = Player.transform.position;

        Run(1);

        // Forward input (0, 1) moves the player by -MoveSpeed along x only, so it faces -x,
        // matching the body's yaw of -90 degrees, while the pitch stays on the camera.
        Vector3 step = Player.transform.position - before;
        AssertClose(-Program.MoveSpeed, step.x);
        AssertClose(0, step.y);
        AssertClose(0, step.z);
        Quaternion yaw = Quaternion.Euler(0, -90, 0);
        AssertClose(yaw.y, Player.transform.rotation.y);
        AssertClose(yaw.w, Player.transform.rotation.w);
        Assert.NotEqual(0, Player.Camera.transform.rotation.x);
    }

    [Fact]
    public void MouseTurnsTheCameraAndScrollZoomsWithin20And60()
    {
        Engine.Load("GameScene");
        Camera camera = Obj("Camera").GetComponent<Camera>();

        Mouse(2, 1, 1);
        Run(1);
        Quaternion expected = Quaternion.Euler(-(15 + 2), -90 + 4, 0);
        Quaternion rotation = Player.Camera.transform.rotation;
        AssertClose(expected.x, rotation.x);
        AssertClose(expected.y, rotation.y);
        AssertClose(expected.z, rotation.z);
        AssertClose(50, camera.fieldOfView);

        // Ten more frames at 10 per frame would reach -50, so 20 shows the lower clamp; the same
        // run with scroll -1 stops at the upper clamp of 60.
        Run(10);
        AssertClose(20, camera.fieldOfView);
        Mouse(0, 0, -1);
        Run(10);
        AssertClose(60, camera.fieldOfView);
    }

    [Theory]
    [InlineData(0, "DoorN", 1)]
    [InlineData(0, "DoorR", 0)]
    [InlineData(1, "DoorR", 1)]
    [InlineData(1, "DoorN", 0)]
    public void RightDoorGoesToTheNextRoomAndTheWrongOneBackToRoom0(int offset, string door, int room)
    {
        Engine.Load("GameScene");
        Run(1);
        // Offset 0 puts _anomaly at NormalRoom, which is not above it, so the room is normal and
        // DoorN is right; with offset 1 DoorR is right. The right door leads to room 1, the wrong
        // one leaves the player in room 0.
        Train._anomaly = Program.NormalRoom + offset;

        Door(door);
        Run(RoomChange);

        Assert.Equal(room, Player._roomNumber);
        Assert.True(Obj("RoomNumber" + room).activeSelf);
        Assert.False(Obj("RoomNumber" + (1 - room)).activeSelf);
    }

    [Fact]
    public void AnomalyShowsItsChangeAndEachKindIsCountedOnce()
    {
        Engine.Load("GameScene");
        Run(1);
        Assert.True(Obj("Guide1").activeSelf);
        Assert.Equal(0, Scene._fCount);

        Train._anomaly = Program.NormalRoom + 8;
        Run(1);
        Assert.False(Obj("Guide1").activeSelf);
        Assert.True(Obj("Guide2").activeSelf);
        // Leaving kind 8 and coming back to it keeps the count at 1; only the new kind 4 raises it
        // to 2.
        Train._anomaly = 0;
        Run(1);
        Train._anomaly = Program.NormalRoom + 8;
        Run(1);
        Assert.Equal(1, Scene._fCount);
        Train._anomaly = Program.NormalRoom + 4;
        Run(1);
        Assert.Equal(2, Scene._fCount);
    }

    [Fact]
    public void NinthRightDoorClearsAndShowsTheCountOfKindsFound()
    {
        Engine.Load("GameScene");
        Run(1);
        HashSet<int> kinds = new HashSet<int>();
        // Nine right doors in a row end the game; each anomaly value met on the way is collected
        // so the count on the clear screen can be checked.
        for (int room = 0; room < 9; room++)
        {
            Assert.Equal("GameScene", Engine.SceneName);
            if (Train._anomaly > Program.NormalRoom)
            {
                kinds.Add(Train._anomaly);
            }
            Door(RightDoor());
            Run(RoomChange);
        }

        Assert.Equal("StartClearScene", Engine.SceneName);
        Assert.True(Obj("Congratulation").activeSelf);
        Assert.False(Obj("GameTitle").activeSelf);
        Assert.True(Obj("Find").activeSelf);
        Assert.Equal(kinds.Count + " 個", Obj("FindText").GetComponent<Text>().text);
        // Relies on seed 1 giving at least one anomaly in the nine rooms.
        Assert.NotEmpty(kinds);
    }

    // 普通の部屋と違うところ
    private static string Changes()
    {
        // A normal room has the first list active, the second inactive, both checked doors at z 5,
        // Black with red 0 and the player at y scale 1; anything else is listed.
        string[] shown = { "Strap", "Guide1", "Advertisement1", "Smoke1", "Detective1" };
        string[] hidden = { "ReturnText", "Guide2", "Smoke2", "Smoke3", "Detective2", "Detective3" };
        List<string> changes = shown.Where(n => !Obj(n).activeSelf).Concat(hidden.Where(n => Obj(n).activeSelf)).ToList();
        if (Obj("RightDoor0").transform.position.z != 5f || Obj("LeftDoor1").transform.position.z != 5f)
        {
            changes.Add("doors");
        }
        if (Obj("Black").GetComponent<Image>().color.r != 0f)
        {
            changes.Add("flash");
        }
        if (Obj("Player").transform.localScale.y != 1f)
        {
            changes.Add("height" + Obj("Player").transform.localScale.y);
        }
        // Ordinal order makes the joined string fixed, e.g. Advertisement1 before Detective1; a
        // normal room gives the empty string.
        return string.Join(" ", changes.OrderBy(c => c, StringComparer.Ordinal));
    }

    /// <summary>
    /// Offset 5 changes none of the objects Changes looks at; the horror-room test checks its panel
    /// instead.
    /// </summary>
    [Theory]
    [InlineData(1, "doors")]
    [InlineData(2, "Strap")]
    [InlineData(3, "flash")]
    [InlineData(4, "ReturnText")]
    [InlineData(5, "")]
    [InlineData(6, "height0.5")]
    [InlineData(7, "height1.5")]
    [InlineData(8, "Guide1 Guide2")]
    [InlineData(9, "Smoke1 Smoke2")]
    [InlineData(10, "Detective1 Detective2")]
    [InlineData(11, "Detective1 Detective3")]
    [InlineData(12, "Advertisement1 Detective1 Guide1 Smoke1 Smoke3")]
    public void EachAnomalySetsItsOwnObjectsAndTheNormalRoomPutsThemBack(int offset, string changes)
    {
        Engine.Load("GameScene");
        Run(1);
        Train._anomaly = Program.NormalRoom + offset;
        Run(1);
        Assert.Equal(changes, Changes());

        Train._anomaly = 0;
        // 240 frames back in a normal room must put every object back, doors included.
        Run(240);
        Assert.Equal("", Changes());
    }

    [Fact]
    public void DoorsOfCase1OpenAndComeBackToWhereTheyStarted()
    {
        Engine.Load("GameScene");
        Run(1);
        Train._anomaly = Program.NormalRoom + 1;

        // After 100 frames the two doors stand 1 unit from z 5 in opposite directions, and after
        // 200 they are back at 5.
        Run(100);
        AssertClose(4f, Obj("RightDoor0").transform.position.z);
        AssertClose(6f, Obj("LeftDoor1").transform.position.z);
        Run(100);
        AssertClose(5f, Obj("RightDoor0").transform.position.z);
        AssertClose(5f, Obj("LeftDoor1").transform.position.z);
    }

    [Fact]
    public void RoomChangesNeverRepeatAnAnomalyAndTheHorrorRoomSwapsThePanel()
    {
        Engine.Load("GameScene");
        Run(1);
        int last = 0;
        bool horror = false;
        // Sixty changes through the wrong door keep the player in room 0 while a new room is drawn
        // each time.
        for (int c = 0; c < 60; c++)
        {
            // 間違ったドアで部屋 0 のまま切り替える
            Door(RightDoor() == "DoorN" ? "DoorR" : "DoorN");
            Run(RoomChange);
            // An anomaly kind may never follow itself; normal values may repeat.
            Assert.False(Train._anomaly == last && last > Program.NormalRoom);
            last = Train._anomaly;
            // Offset 5 is the horror room, where AnomalyRoomNumber0 replaces RoomNumber0.
            bool isHorror = Train._anomaly - Program.NormalRoom == 5;
            horror |= isHorror;
            Assert.Equal(isHorror, Obj("AnomalyRoomNumber0").activeSelf);
            Assert.Equal(!isHorror, Obj("RoomNumber0").activeSelf);
        }
        // Relies on seed 1 drawing the horror room within the sixty changes.
        Assert.True(horror);
    }

    [Fact]
    public void InputIsFrozenWhileTheRoomChangeFades()
    {
        Engine.Load("GameScene");
        Run(2);
        Vector3 position = Player.transform.position;
        Quaternion look = Player.Camera.transform.rotation;

        // Move and mouse input given right after touching a door must have no effect for the first
        // 80 frames of the change.
        Door("DoorN");
        Obj("Player").SendMessage("OnMove", new InputValue(new Vector2(0, 1)));
        Mouse(1, 1, 0);
        Run(80);
        Assert.Equal(position.x, Player.transform.position.x);
        Assert.Equal(look.y, Player.Camera.transform.rotation.y);

        // One frame after the change ends, with no new move sent, the player, which started at x
        // 0, has moved.
        Run(RoomChange - 80 + 1);
        Assert.NotEqual(0f, Player.transform.position.x);
    }
}
