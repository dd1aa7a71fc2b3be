/*
 * Subclasses Unity's LayoutElement without adding behavior beyond the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleNix.UISystem
{
    /// <summary>
    ///继承自LayoutElement,添加一些控件内容
    /// </summary>
    public class FrameworkLayoutElement : LayoutElement
    {
        public FrameworkLayoutElement()
            : base()
        { }
    }
}
