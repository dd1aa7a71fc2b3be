/*
 * Subclasses Unity's Toggle without adding behavior beyond the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleNix.UISystem
{
    /// <summary>
    /// 继承Toggle来修复一些问题
    /// </summary>
    public class FrameworkToggle : Toggle
    {
        public FrameworkToggle()
            : base()
        { }
    }
}
