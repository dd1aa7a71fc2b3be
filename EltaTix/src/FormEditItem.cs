using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// One cell of the table-size grid of DlgFormEdit: reports hover, leave and click with its
    /// column and row.
    /// </summary>
    public class FormEditItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public Action<int, int> onMouseEnter;
        public Action<int, int> onMouseExit;
        public Action<int, int> onMouseClick;

        public int ColumnIndex { get; private set; }
        public int RowIndex { get; private set; }

        public void SetData(int columnIndex, int rowIndex)
        {
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
        }

        public void SetColor(Color color)
        {
            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.color = color;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onMouseEnter?.Invoke(ColumnIndex, RowIndex);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onMouseExit?.Invoke(ColumnIndex, RowIndex);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            onMouseClick?.Invoke(ColumnIndex, RowIndex);
        }
    }
}
