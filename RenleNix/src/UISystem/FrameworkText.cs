/*
 * Subclasses Unity's Text with an empty constructor and no added behavior.
 */
using UnityEngine;
using UnityEngine.UI;
namespace RenleNix.UISystem
{
    /// <summary>
    /// 继承Text类
    /// </summary>
    public class FrameworkText : Text
    {
        public FrameworkText()
        {

        }
    }
}
