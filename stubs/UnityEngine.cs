// Unity エンジン (UnityEngine) の代役 (stand-in)。エンジンそのものではない。
// src/ が呼ぶメンバーと、例とテストがそれを動かすためのものだけを持つ。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.FormattableString;

namespace UnityEngine
{
    /// 三次元のベクトル
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    /// 二次元のベクトル
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// 回転
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        // 度で与えたオイラー角の回転: Z、X、Y の順に回す
        public static Quaternion Euler(float x, float y, float z) =>
            Multiply(Multiply(Axis(0, 1, 0, y), Axis(1, 0, 0, x)), Axis(0, 0, 1, z));

        // 一つの軸まわりの回転
        private static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float s = MathF.Sin(degrees * MathF.PI / 360f);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(degrees * MathF.PI / 360f));
        }

        // 回転の積 (b のあとに a)
        private static Quaternion Multiply(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // ベクトルを回す
        internal Vector3 Rotate(Vector3 v)
        {
            Quaternion p = Multiply(Multiply(this, new Quaternion(v.x, v.y, v.z, 0)), new Quaternion(-x, -y, -z, w));
            return new Vector3(p.x, p.y, p.z);
        }

        // 長さ 1 にする
        internal Quaternion Normalized()
        {
            float n = MathF.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / n, y / n, z / n, w / n);
        }

        public override string ToString() => Invariant($"({x:F3}, {y:F3}, {z:F3}, {w:F3})");
    }

    /// 色 (0 から 1)
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color operator +(Color c, Color d) => new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);

        public static Color operator -(Color c, Color d) => new Color(c.r - d.r, c.g - d.g, c.b - d.b, c.a - d.a);

        public override string ToString() => Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    /// 色 (0 から 255)
    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    /// 数の関数
    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    /// 乱数
    public static class Random
    {
        private static System.Random _random = new System.Random();

        // 種を決める
        public static void InitState(int seed) => _random = new System.Random(seed);

        // max は出ない
        public static int Range(int min, int max) => _random.Next(min, max);

        /// <summary>
        /// The result stays below max, unlike Unity's float Range, which can also return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public enum CursorLockMode
    {
        None,
        Locked,
    }

    /// マウスカーソル
    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    /// アプリの設定 (代役のフレームは常に 1/60 秒)
    public static class Application
    {
        public static int targetFrameRate;
    }

    /// 入力の軸
    public static class Input
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        /// <summary>
        /// An axis never set reads as 0 here, unlike Unity, which throws for an axis name it does
        /// not know.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float value) ? value : 0f;

        // 軸の値を決める (例とテストが呼ぶ)
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;
    }

    /// コルーチンを秒数だけ待たせる
    public class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// 位置、回転、大きさ
    public class Transform
    {
        public Vector3 position;

        public Vector3 localScale = Vector3.one;

        private Quaternion _rotation = new Quaternion(0, 0, 0, 1);

        // 代入された回転は正規化する
        public Quaternion rotation
        {
            get => _rotation;
            set => _rotation = value.Normalized();
        }

        public Vector3 forward => _rotation.Rotate(new Vector3(0, 0, 1));

        public Vector3 right => _rotation.Rotate(new Vector3(1, 0, 0));
    }

    /// シーンの物
    public class GameObject
    {
        public string name;

        public string tag = "Untagged";

        public Transform transform = new Transform();

        public bool activeSelf { get; private set; } = true;

        internal readonly List<Component> _components = new List<Component>();

        // 今読み込んでいるシーンに作る
        public GameObject(string name)
        {
            this.name = name;
            Engine.Objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes; OnEnable and OnDisable are not sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        // 部品を付ける (シーンを組むときに)
        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable are not sent here, only by Engine.Load, unlike Unity, which sends
            // them as soon as a component is added to an active object.
            T component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        // スクリプトのメソッドを名前で呼ぶ (入力や物理からのメッセージ)
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>())
            {
                // A receiver with no parameters would make Invoke throw, and a missing receiver
                // passes silently, unlike Unity, which allows a parameterless receiver and by
                // default reports a missing one.
                behaviour.Call(methodName, value);
            }
        }

        // 今のシーンの物を名前で探す
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);
    }

    /// 物に付く部品
    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;
    }

    /// カメラ
    public class Camera : Component
    {
        public float fieldOfView = 60f;
    }

    /// ぶつかった相手
    public class Collision
    {
        public GameObject gameObject { get; }

        public Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    /// スクリプト
    public class MonoBehaviour : Component
    {
        /// <summary>動いているコルーチンと、次に進めるフレーム</summary>
        private readonly Dictionary<IEnumerator, int> _routines = new Dictionary<IEnumerator, int>();

        // 最初の yield まではすぐ進める
        public void StartCoroutine(IEnumerator routine) => Step(routine);

        // 次の yield まで進める: null は次のフレーム、WaitForSeconds は 1/60 秒を 1 フレームとして待つ
        private void Step(IEnumerator routine)
        {
            if (!routine.MoveNext())
            {
                _routines.Remove(routine);
                return;
            }
            // Unlike Unity, which waits on scaled game time, the wait is rounded to whole frames
            // and is never under one.
            int wait = routine.Current is WaitForSeconds w ? (int)MathF.Round(w._seconds * 60) : 1;
            _routines[routine] = Engine._frameCount + Math.Max(wait, 1);
        }

        // このフレームで待ちの終わったコルーチンを進める
        internal void StepCoroutines()
        {
            foreach (IEnumerator routine in _routines.Where(r => r.Value <= Engine._frameCount).Select(r => r.Key).ToList())
            {
                Step(routine);
            }
        }

        // メソッドがあれば呼ぶ (private も)
        internal void Call(string methodName, params object[] args) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }
}
