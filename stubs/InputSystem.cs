// Unity の入力システム (UnityEngine.InputSystem) の代役 (stand-in)。src/ が呼ぶメンバーだけを持つ。
namespace UnityEngine.InputSystem
{
    /// OnMove などに届く入力の値
    public class InputValue
    {
        private readonly object _value;

        public InputValue(object value)
        {
            _value = value;
        }

        public T Get<T>() => (T)_value;
    }
}
