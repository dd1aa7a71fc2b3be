using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    /// <summary>
    /// Drag handle of the note panel. Without scale data it moves the panel; with scale data it
    /// resizes the panel from the handle's side (the opposite corner stays) and raises
    /// OnChangeScaleEvent. A handle without a panel does nothing.
    /// </summary>
    public class ScaleNoteEvent : MonoBehaviour, IDragHandler
    {
        public RectTransform notePanel;
        public ScaleData scaleData;
        public event Action OnChangeScaleEvent;

        public void OnDrag(PointerEventData eventData)
        {
            if (notePanel == null)
            {
                return;
            }
            if (scaleData == null)
            {
                notePanel.anchoredPosition += eventData.delta;
                return;
            }
            // The handle's side of the panel centre decides which edges follow the pointer.
            Vector3 local = notePanel.InverseTransformPoint(transform.position) - (Vector3)notePanel.rect.center;
            float signX = local.x >= 0 ? 1f : -1f;
            float signY = local.y >= 0 ? 1f : -1f;
            notePanel.sizeDelta += new Vector2(eventData.delta.x * signX, eventData.delta.y * signY);
            notePanel.anchoredPosition += new Vector2(eventData.delta.x * 0.5f, eventData.delta.y * 0.5f);
            scaleData.LastPivot = signX > 0
                ? (signY > 0 ? ScaleDirection.LeftAndBottom : ScaleDirection.LeftAndTop)
                : (signY > 0 ? ScaleDirection.RightAndBottom : ScaleDirection.RightAndTop);
            OnChangeScaleEvent?.Invoke();
        }
    }
}
