using PriviZo.FlyingText3D;
using PriviZo.Form.Drag;
using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格的鼠标处理：再次点中已选中的同一个单元格时开始输入该单元格的文字
    /// </summary>
    public class FormMouseEventHandler : MouseEventHandler
    {
        //正在输入文字的单元格
        public FormItem curInputedTextItem;

        public void OnMouseDownForm(FormItemDrag.SelectedItemCellData oldSelected)
        {
            ItemFormComp form = FormDisplayManager.Instance.CurrentSelect;
            if (form == null || form.FormItemDrag == null)
            {
                return;
            }
            FormItemDrag.SelectedItemCellData selected = form.FormItemDrag.SelectedCellData;
            bool sameCell = oldSelected.isSelected && selected.isSelected
                && selected.startCol == selected.endCol && selected.startRow == selected.endRow
                && oldSelected.startCol == selected.startCol && oldSelected.startRow == selected.startRow
                && oldSelected.endCol == selected.endCol && oldSelected.endRow == selected.endRow;
            if (!sameCell)
            {
                DeactivateInputField();
                return;
            }
            FormItem item = form.VerticalContentList[selected.startCol - 1].FormItemList[selected.startRow - 1];
            if (item.GetFatherItem() != null)
            {
                item = item.GetFatherItem();
            }
            curInputedTextItem = item;
            FormDisplayManager.Instance.ShowTextInput(item);
        }

        public void DeactivateInputField()
        {
            if (curInputedTextItem != null)
            {
                curInputedTextItem.DeactivateInput();
                curInputedTextItem = null;
            }
            FormInsertControl.DeactivateInputField();
        }

        /// <summary>
        /// 光标颜色取该行底色的反色，使其在单元格上可见
        /// </summary>
        public void ChangeCareColor(ItemFormComp form, int row)
        {
            Color32 back = form.GetCellColor(row);
            FlyingText3DInput.caretColor = new Color32((byte)(255 - back.r), (byte)(255 - back.g), (byte)(255 - back.b), 255);
        }
    }
}
