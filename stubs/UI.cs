// Unity の UI (UnityEngine.UI) の代役 (stand-in)。src/ が呼ぶメンバーだけを持つ。
namespace UnityEngine.UI
{
    /// 画像
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    /// 文字
    public class Text : Component
    {
        public string text = "";
    }
}
