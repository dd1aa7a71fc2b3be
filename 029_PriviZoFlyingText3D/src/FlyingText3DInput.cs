using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 3D文字的输入框：编辑时有焦点，结束编辑时失去焦点
    /// </summary>
    public class FlyingText3DInput : MonoBehaviour
    {
        public class EndEditEvent : UnityEvent<string> { }

        public class ValueChangeEvent : UnityEvent<Transform, string> { }

        public EndEditEvent onEndEdit = new EndEditEvent();
        public ValueChangeEvent onValueChange = new ValueChangeEvent();

        public bool IsFocus { get; private set; }

        public void DeactivateInputField()
        {
            IsFocus = false;
        }
    }
}
