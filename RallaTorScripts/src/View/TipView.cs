/*
 * Shows a popup message by writing it into the first Text found on this object or its children,
 * which Awake caches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    /// <summary>
    /// 提示弹窗视图
    /// </summary>
    public class TipView : MonoBehaviour
    {
        private Text _tipText;

        private void Awake()
        {
            _tipText = GetComponentInChildren<Text>();
        }
        /// <summary>
        /// 设置提示文本
        /// </summary>
        /// <param name="str">显示的文本</param>
        public void SetTip(string str)
        {
            // The Unity object check is false when no Text was found or it has been destroyed, and
            // in that case the call does nothing.
            if (_tipText)
            {
                _tipText.text = str;
            }
        }

    }
}
