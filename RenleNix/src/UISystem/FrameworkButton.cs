/*
 * Subclasses Unity's Button without adding behavior beyond the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleNix.UISystem
{
    /// <summary>
    /// 继承Button添加控件内容
    /// </summary>
    public class FrameworkButton : Button 
    {
        public FrameworkButton()
            : base()
        { }
    }
}
