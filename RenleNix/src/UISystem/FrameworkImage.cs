/*
 * Subclasses Unity's Image without adding behavior beyond the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleNix.UISystem
{
    /// <summary>
    /// 可以修改控件的显示内容
    /// </summary>
    public class FrameworkImage : Image
    {
        public FrameworkImage()
            : base()
        { }
    }
}
