using PriviZo.Form.Drag;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo.Form
{
    /// <summary>
    /// A cell's mouse handling: a press selects the cell, a drag moves the selection's end to the cell under the
    /// mouse; the rest goes to the table's FormItemDrag. The cell the mouse enters is the table's hovered cell.
    /// </summary>
    public class FormItemListener : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public FormItem Item;

        private FormItemDrag Drag
        {
            get { return Item.ItemForm.FormItemDrag; }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Item.ItemForm.CurrentMouseHoverFormItem = Item;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            FormItemDrag.SelectedItemCellData oldSelected = Drag.SelectedCellData;
            FormItemDrag.SelectedItemCellData selected = oldSelected;
            selected.isSelected = true;
            selected.startCol = selected.endCol = Item.ColumnId;
            selected.startRow = selected.endRow = Item.RowId;
            Drag.SetSelectedCellData(selected);
            Drag.OnPointerDown(eventData, oldSelected);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Drag.OnPointerUp(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Drag.OnPointerClick(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Drag.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            GameObject over = eventData.pointerCurrentRaycast.gameObject;
            FormItemListener cell = over != null ? over.GetComponentInParent<FormItemListener>() : null;
            if (cell != null && cell.Item.ItemForm == Item.ItemForm)
            {
                FormItemDrag.SelectedItemCellData selected = Drag.SelectedCellData;
                selected.endCol = cell.Item.ColumnId;
                selected.endRow = cell.Item.RowId;
                Drag.SetSelectedCellData(selected);
            }
            Drag.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Drag.OnEndDrag(eventData);
        }
    }
}
