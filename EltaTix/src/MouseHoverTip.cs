using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 鼠标悬停提示：指针停在对象上时在MainCanvas上显示一行提示文字，离开时移除
    /// </summary>
    public class MouseHoverTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private string _tip;
        private TextAnchor _anchor;
        private bool _followMouse;
        private GameObject _tipObj;

        /// <summary>
        /// Adds the tip to go, or replaces the text of the tip it has, so SetLanguage can call it
        /// again; a null go is ignored.
        /// </summary>
        public static MouseHoverTip AddMouseHoverTip(GameObject go, string tip, TextAnchor anchor = TextAnchor.MiddleCenter, bool followMouse = false)
        {
            if (go == null)
            {
                return null;
            }
            MouseHoverTip hoverTip = go.GetOrAddComponent<MouseHoverTip>();
            hoverTip._tip = tip;
            hoverTip._anchor = anchor;
            hoverTip._followMouse = followMouse;
            return hoverTip;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (string.IsNullOrEmpty(_tip))
            {
                return;
            }
            GameObject canvas = GameObject.FindGameObjectWithTag("MainCanvas");
            HideTip();
            _tipObj = new GameObject("MouseHoverTip", typeof(RectTransform));
            _tipObj.transform.SetParent(canvas != null ? canvas.transform : transform, false);
            Text text = _tipObj.AddComponent<Text>();
            text.text = _tip;
            text.raycastTarget = false;
            // The anchor names the tip's point that is placed at the pointer when it follows the
            // mouse, else at this element: MiddleLeft puts the tip to the right.
            int anchor = (int)_anchor;
            ((RectTransform)_tipObj.transform).pivot = new Vector2(anchor % 3 * 0.5f, 1f - anchor / 3 * 0.5f);
            _tipObj.transform.position = _followMouse ? (Vector3)eventData.position : transform.position;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            HideTip();
        }

        private void OnDisable()
        {
            HideTip();
        }

        private void HideTip()
        {
            if (_tipObj != null)
            {
                Destroy(_tipObj);
                _tipObj = null;
            }
        }
    }
}
