// Unity のシーン管理 (UnityEngine.SceneManagement) の代役 (stand-in)。src/ が呼ぶメンバーだけを持つ。
namespace UnityEngine.SceneManagement
{
    /// シーンの切り替え
    public static class SceneManager
    {
        // このフレームの終わりに読み込む
        public static void LoadScene(string sceneName) => Engine._nextScene = sceneName;
    }
}
