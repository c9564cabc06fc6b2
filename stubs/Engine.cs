// Unity エンジン (UnityEngine) の代役 (stand-in): シーンの読み込みとフレームの実行。エンジンそのものではない。
// 例とテストがシーンを登録し、フレームを回す。
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// シーンとフレームを回す
    public static class Engine
    {
        /// <summary>シーンの名前と、その物を作るコード</summary>
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();

        /// <summary>フレームの終わりに読み込むシーン</summary>
        internal static string _nextScene;

        /// <summary>今のフレーム番号</summary>
        internal static int _frameCount;

        /// <summary>今のシーンの名前</summary>
        public static string SceneName { get; private set; }

        /// <summary>今のシーンの物</summary>
        public static List<GameObject> Objects { get; private set; } = new List<GameObject>();

        // シーンを登録する
        public static void Register(string name, Action build) => _scenes[name] = build;

        // シーンを読み込む: 前の物 (とそのコルーチン) を捨てて作り直し、Awake と OnEnable を送る
        public static void Load(string name)
        {
            SceneName = name;
            Objects = new List<GameObject>();
            _scenes[name]();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                // Start is never sent, unlike Unity, which calls it before a script's first
                // Update.
                behaviour.Call("Awake");
                behaviour.Call("OnEnable");
            }
        }

        // 1 フレーム: FixedUpdate、Update、コルーチン、そして頼まれたシーンの読み込み
        public static void Frame()
        {
            _frameCount++;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                // Exactly once per frame, unlike Unity's fixed timestep, which may run it zero or
                // several times a frame.
                behaviour.Call("FixedUpdate");
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                behaviour.Call("Update");
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                behaviour.StepCoroutines();
            }
            if (_nextScene != null)
            {
                string next = _nextScene;
                _nextScene = null;
                Load(next);
            }
        }

        // 動いている物のスクリプト
        private static List<MonoBehaviour> Behaviours() =>
            Objects.Where(o => o.activeSelf).SelectMany(o => o._components).OfType<MonoBehaviour>().ToList();
    }
}
