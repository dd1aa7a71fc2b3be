/*
 * Subclasses Unity's InputField without adding behavior beyond the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleNix.UISystem
{
    /// <summary>
    /// 继承InputField,实现可以编辑的地方。
    /// </summary>
    public class FrameworkInputField : InputField
    {
        public FrameworkInputField()
            : base()
        { }
    }
}
