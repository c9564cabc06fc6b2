// 例: エンジンの代わりに二つのシーンを組み、フレームを回し、標準入力のコマンドをプレイヤーの操作として渡す。
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Program
{
    /// <summary>インスペクターの値: 普通の部屋の数</summary>
    public const int NormalRoom = 12;

    /// <summary>インスペクターの値: 1 フレームの移動距離</summary>
    public const float MoveSpeed = 0.05f;

    private const string Usage = "usage: start | move X Y | mouse X Y SCROLL | door N|R | wait FRAMES | show";

    // 二つのシーンを、src/ が読み込む名前で登録する
    public static void RegisterScenes()
    {
        // The builders run later, inside Engine.Load; registering a name again just replaces its
        // builder, which is what happens when each test calls this again.
        Engine.Register("StartClearScene", BuildStartClearScene);
        Engine.Register("GameScene", BuildGameScene);
    }

    // タイトルとクリアのシーン
    private static void BuildStartClearScene()
    {
        // Engine.Load clears the object list before calling this builder, and every GameObject
        // constructor adds itself to that list, so each object made here belongs to the new scene.
        Scene scene = new GameObject("Scene").AddComponent<Scene>();
        scene.GameTitle = new GameObject("GameTitle");
        scene.Congratulation = new GameObject("Congratulation");
        scene.Find = new GameObject("Find");
        scene.FindText = new GameObject("FindText");
        // Show prints this text, and the clear test reads it to check the count of anomaly kinds
        // found.
        scene.FindText.AddComponent<Text>();
        scene.Fade = new GameObject("Fade");
        scene.Fade.AddComponent<Image>();
    }

    // 列車のシーン (Train の Awake が先に _anomaly を戻す)
    private static void BuildGameScene()
    {
        Train train = new GameObject("Train").AddComponent<Train>();
        GameObject playerObject = new GameObject("Player");
        playerObject.transform.position = new Vector3(0, 1, -6);
        Player player = playerObject.AddComponent<Player>();
        player._moveSpeed = MoveSpeed;
        player._cameraSpeed = new Vector2(1, 1);
        player._zoomSpeed = 0;
        player.Camera = new GameObject("Camera");
        player.Camera.AddComponent<Camera>();
        player.Fade = new GameObject("Fade");
        player.Fade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        player.RoomNumber = Panels("RoomNumber");
        player.AnomalyRoomNumber = Panels("AnomalyRoomNumber");

        train._normalroom = NormalRoom;
        train.RightDoor = new[] { new GameObject("RightDoor0"), new GameObject("RightDoor1") };
        train.LeftDoor = new[] { new GameObject("LeftDoor0"), new GameObject("LeftDoor1") };
        train.Strap = new GameObject("Strap");
        train.Black = new GameObject("Black");
        train.Black.AddComponent<Image>();
        train.ReturnText = new GameObject("ReturnText");
        train.Player = playerObject;
        train.Guide1 = new GameObject("Guide1");
        train.Guide2 = new GameObject("Guide2");
        train.Advertisement1 = new GameObject("Advertisement1");
        train.Smoke1 = new GameObject("Smoke1");
        train.Smoke2 = new GameObject("Smoke2");
        train.Smoke3 = new GameObject("Smoke3");
        train.Detective1 = new GameObject("Detective1");
        train.Detective2 = new GameObject("Detective2");
        train.Detective3 = new GameObject("Detective3");

        // Command and the tests find these by the name "Door" plus N or R and pass them as the
        // collision partner; each carries a tag equal to its name.
        new GameObject("DoorN").tag = "DoorN";
        new GameObject("DoorR").tag = "DoorR";
    }

    // 部屋 0 から 8 の番号パネル
    private static GameObject[] Panels(string name)
    {
        GameObject[] panels = new GameObject[9];
        for (int c = 0; c < panels.Length; c++)
        {
            panels[c] = new GameObject(name + c);
        }
        return panels;
    }

    // 引数があれば乱数の種にする
    public static void Main(string[] args)
    {
        // Without a seed argument the generator keeps its unseeded state; a non-numeric argument
        // makes int.Parse throw before any scene loads.
        if (args.Length > 0)
        {
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        RegisterScenes();
        Engine.Load("StartClearScene");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries lets words be separated by several spaces; an empty line yields
            // no words, matches no case and prints the usage.
            if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine(Usage);
            }
        }
    }

    // 一行のコマンドを行う。読めなければ false
    private static bool Command(string[] words)
    {
        // Looked up on each command because a scene load replaces every object; in the title scene
        // there is no Player, so move and door do nothing yet still return true.
        GameObject player = GameObject.Find("Player");
        switch (words.Length > 0 ? words[0] : "")
        {
            case "start" when words.Length == 1:
                GameObject.Find("Scene")?.GetComponent<Scene>().newGameStart();
                return true;
            case "move" when Numbers(words, 2, out float[] move):
                // For example "move 0 1" delivers Vector2(0, 1) to the player's OnMove.
                player?.SendMessage("OnMove", new InputValue(new Vector2(move[0], move[1])));
                return true;
            case "mouse" when Numbers(words, 3, out float[] mouse):
                // The axis values stay stored until the next mouse command, so they apply on every
                // later frame, not just one.
                Input.SetAxis("Mouse X", mouse[0]);
                Input.SetAxis("Mouse Y", mouse[1]);
                Input.SetAxis("Mouse ScrollWheel", mouse[2]);
                return true;
            case "door" when words.Length == 2 && (words[1] == "N" || words[1] == "R"):
                player?.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("Door" + words[1])));
                return true;
            // A count of zero or less runs no frame; a non-integer count rejects the line.
            case "wait" when words.Length == 2 && int.TryParse(words[1], out int frames):
                for (int c = 0; c < frames; c++)
                {
                    // Time passes only here; a scene asked for with SceneManager.LoadScene is
                    // loaded at the end of the frame.
                    Engine.Frame();
                }
                return true;
            case "show" when words.Length == 1:
                Show(player);
                return true;
            default:
                return false;
        }
    }

    // コマンドのあとの count 個の数を読む
    private static bool Numbers(string[] words, int count, out float[] values)
    {
        values = new float[count];
        for (int c = 0; c < count; c++)
        {
            // A wrong word count fails at the first pass, so "move 1" (two words where three are
            // needed) is rejected; the invariant culture makes "0.5" parse the same in every
            // locale.
            if (words.Length != count + 1 || !float.TryParse(words[c + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out values[c]))
            {
                return false;
            }
        }
        return true;
    }

    // 今のシーンを表示する
    private static void Show(GameObject player)
    {
        Console.WriteLine("scene " + Engine.SceneName);
        // Lists inactive objects as well, with activeSelf showing which ones are off.
        foreach (GameObject o in Engine.Objects)
        {
            string line = $"  {o.name} active={o.activeSelf} position={o.transform.position} scale={o.transform.localScale}";
            Image image = o.GetComponent<Image>();
            Text text = o.GetComponent<Text>();
            Camera camera = o.GetComponent<Camera>();
            line += image != null ? " color=" + image.color : "";
            line += text != null ? $" text=\"{text.text}\"" : "";
            line += camera != null ? FormattableString.Invariant($" rotation={o.transform.rotation} fieldOfView={camera.fieldOfView:F1}") : "";
            Console.WriteLine(line);
        }
        if (player != null)
        {
            Console.WriteLine($"room {player.GetComponent<Player>()._roomNumber} anomaly {Train._anomaly}");
        }
    }
}
