using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格外框的一条边，鼠标进出时通知表格
    /// </summary>
    public class OutBorderListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public ItemFormComp Form;

        public void OnPointerEnter(PointerEventData eventData)
        {
            Form.OnEnterBorder(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Form.OnExitBorder(eventData);
        }
    }
}
