using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    // Colors all texts under the button by pointer state (see ExtensionMethod.LinkAllButtonTextColor).
    public class ButtonTextColorLink : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        private Color _normal;
        private Color _highlighted;
        private Color _pressed;
        private bool _over;

        public void SetColors(Color normal, Color highlighted, Color pressed)
        {
            _normal = normal;
            _highlighted = highlighted;
            _pressed = pressed;
            Apply(_normal);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _over = true;
            Apply(_highlighted);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _over = false;
            Apply(_normal);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Apply(_pressed);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Apply(_over ? _highlighted : _normal);
        }

        private void Apply(Color color)
        {
            foreach (Text text in GetComponentsInChildren<Text>(true))
            {
                text.color = color;
            }
        }
    }
}
