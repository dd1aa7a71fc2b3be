using System.Collections.Generic;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.Form
{
    /// <summary>
    /// 一个单元格的显示：背景、选中遮罩和文字；行列号从1开始
    /// </summary>
    public class FormItem
    {
        private Image _background;
        private Image _mask;

        public FormItem(ItemFormComp itemForm)
        {
            ItemForm = itemForm;
        }

        public ItemFormComp ItemForm { get; private set; }
        public int ColumnId { get; private set; }
        public int RowId { get; private set; }
        public RectTransform CurrentTrans { get; private set; }
        public ItemFormCell itemFormCell { get; private set; }
        public bool IsDragingAndSelected { get; set; }

        public CellData cellData
        {
            get { return ItemForm.VerticalContentDataList[ColumnId - 1].FormCellDataList[RowId - 1]; }
        }

        /// <summary>
        /// 放到 (x, y)（单元格左下角，相对表格左上角），按合并区定宽高；被合并的单元格隐藏
        /// </summary>
        public void RegistData(float x, float y, int col, int row)
        {
            ColumnId = col;
            RowId = row;
            if (CurrentTrans == null)
            {
                GameObject go = new GameObject("FormItem");
                CurrentTrans = go.AddComponent<RectTransform>();
                CurrentTrans.SetParent(ItemForm.ItemGrid, false);
                CurrentTrans.anchorMin = new Vector2(0, 1);
                CurrentTrans.anchorMax = new Vector2(0, 1);
                CurrentTrans.pivot = Vector2.zero;
                _background = go.AddComponent<Image>();
                go.AddComponent<FormItemListener>().Item = this;
                _mask = new GameObject("Mask").AddComponent<Image>();
                _mask.rectTransform.SetParent(CurrentTrans, false);
                _mask.gameObject.SetActive(false);
            }
            CellData data = cellData;
            CurrentTrans.gameObject.SetActive(data.FatherRow == 0);
            float width = 0;
            for (int i = col - 1; i < col + data.ContiansAddColumn; i++)
            {
                width += FormDisplayManager.Instance.GetCellWidth(ItemForm, i);
            }
            float height = 0;
            for (int j = row - 1; j < row + data.ContiansAddRow; j++)
            {
                height += FormDisplayManager.Instance.GetCellHeight(ItemForm, j);
            }
            // y is the lower edge of this row; a merge reaches further down. A preview's sizes are
            // the display manager's, as its lists are empty until the table is inserted.
            CurrentTrans.anchoredPosition = new Vector2(x, y - (height - FormDisplayManager.Instance.GetCellHeight(ItemForm, row - 1)));
            CurrentTrans.sizeDelta = new Vector2(width, height);
            _mask.rectTransform.sizeDelta = CurrentTrans.sizeDelta;
            UpdateColor();

            // The text's box (and collider) leaves the lines on the cell's sides free.
            data.CellFillStr.Text.Width = width - ItemForm.Style.NormalPartLineWidth;
            data.CellFillStr.Text.Height = height;
            if (itemFormCell == null)
            {
                // The text stands at the cell's centre, where its own place is zero (as a row's growth leaves it).
                GameObject centre = new GameObject("TextCentre");
                centre.transform.SetParent(CurrentTrans, false);
                ItemText text = new ItemText(data.CellFillStr.Text);
                text.Create(centre);
                itemFormCell = new ItemFormCell(text);
                FormUtility.SetLayer(CurrentTrans.gameObject, FormLayerID.LayerForm, true);
            }
            else
            {
                itemFormCell.itemText.Data = data.CellFillStr.Text;
                itemFormCell.itemText.UpdateText(false);
            }
            // The text stays in the table's plane; the grid holding the cell lies 0.01 in front of it (form.ab).
            itemFormCell.itemText.Root.transform.parent.localPosition = new Vector3(width / 2, height / 2, 0.01f);
        }

        public void SetItemMaskDisplay(bool isShow)
        {
            if (_mask != null)
            {
                _mask.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// 结束该单元格的文字输入
        /// </summary>
        public void DeactivateInput()
        {
            if (FormDisplayManager.Instance.CurrentEditeCell == this)
            {
                FormInsertControl.DeactivateInputField();
                FormDisplayManager.Instance.CurrentEditeCell = null;
            }
        }

        public void SetAlpha(float value)
        {
            cellData.Filling.alpha = value;
            UpdateColor();
        }

        /// <summary>
        /// 设置单元格颜色；isClear 时恢复为样式的行颜色
        /// </summary>
        public void SetCellColor(Color color, bool isClear)
        {
            cellData.Filling.isSetColor = !isClear;
            cellData.Filling.color = color;
            UpdateColor();
        }

        public void ChangeTextProperty(RichTextTagType richTagType)
        {
            CellData data = cellData;
            ItemDataText text = data.CellFillStr.Text;
            switch (richTagType)
            {
                case RichTextTagType.BOLD:
                    data.IsSetTextBoldFormat = !data.IsSetTextBoldFormat;
                    text.RichInfo.isBold = data.IsSetTextBoldFormat;
                    break;
                case RichTextTagType.ITALIC:
                    data.IsSetTextItalicFormat = !data.IsSetTextItalicFormat;
                    text.RichInfo.isItalic = data.IsSetTextItalicFormat;
                    break;
                case RichTextTagType.COLOR:
                    data.IsSetTextColor = true;
                    break;
            }
            foreach (Paragraph paragraph in text.ParagraphInfo)
            {
                foreach (CharInfo charInfo in paragraph.charInfos)
                {
                    charInfo.richInfo.isBold = text.RichInfo.isBold;
                    charInfo.richInfo.isItalic = text.RichInfo.isItalic;
                }
            }
            if (itemFormCell != null)
            {
                itemFormCell.itemText.UpdateText(false);
            }
        }

        /// <summary>
        /// 被合并的单元格返回合并区左上角的单元格，否则返回 null
        /// </summary>
        public FormItem GetFatherItem()
        {
            CellData data = cellData;
            if (data.FatherRow == 0)
            {
                return null;
            }
            return ItemForm.VerticalContentList[data.FatheCol - 1].FormItemList[data.FatherRow - 1];
        }

        /// <summary>
        /// 合并区里的全部单元格（含自己）
        /// </summary>
        public List<FormItem> GetAllChildItem()
        {
            List<FormItem> childs = new List<FormItem>();
            CellData data = cellData;
            for (int i = ColumnId - 1; i < ColumnId + data.ContiansAddColumn; i++)
            {
                for (int j = RowId - 1; j < RowId + data.ContiansAddRow; j++)
                {
                    childs.Add(ItemForm.VerticalContentList[i].FormItemList[j]);
                }
            }
            return childs;
        }

        /// <summary>
        /// 清空单元格的文字，单元格本身保留；重新排版后显示
        /// </summary>
        public void ClearItemFormCellData()
        {
            cellData.CellFillStr = new CellFillStr();
        }

        /// <summary>
        /// 隐藏该单元格（行列减少时），对象留作再用
        /// </summary>
        public void ClearUp()
        {
            if (CurrentTrans != null)
            {
                CurrentTrans.gameObject.SetActive(false);
            }
        }

        private void UpdateColor()
        {
            CellFilling filling = cellData.Filling;
            Color color = filling.isSetColor ? (Color)filling.color : (Color)ItemForm.GetCellColor(RowId);
            color.a *= filling.alpha;
            _background.color = color;
        }
    }
}
