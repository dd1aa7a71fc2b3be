/*
 * Provides a 10×10 grid picker for inserting a table into the current page. Hovering a cell builds
 * or resizes one preview form on the page and re-snapshots the page; clicking keeps that form,
 * records it as an added item and closes the dialog. The preview form is held in _itemForm from
 * first hover until a click clears it, and OnExit deletes any form still held there, so closing by
 * any other route leaves the page unchanged. Any PPT state transition also closes the dialog.
 */
using Autofac;
using ND3DPPTCommon;
using GalroRo;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgformedit.ab")]
    class DlgFormEdit : DlgModelBase, IModal
    {
        /// <summary>
        /// Grid size; each of the 10 rows gets 10 clickable cells, 100 in all.
        /// </summary>
        private const int RowNum = 10;
        private const int ColumnNum = 10;

        RectTransform _containerRT;
        Text _txtTitle;
        Transform _itemPrefab;
        private List<FormEditItem> _itemList = new List<FormEditItem>();
        /// <summary>
        /// Preview form shared by the hover, click and exit handlers; null until the first hover,
        /// and set back to null by a click so OnExit keeps the inserted form.
        /// </summary>
        private ItemFormComp _itemForm = null;

        /// <summary>
        /// Alpha 0 makes unselected cells fully transparent; hover and press share one RGB and
        /// differ only in alpha, 0.5 versus 0.75.
        /// </summary>
        private static Color NormalColor = new Color(1, 1, 1, 0f);
        private static Color HoverColor = new Color(0.4921875F, 0.8046875f, 0.95686f, 0.5f);
        private static Color PressColor = new Color(0.4921875F, 0.8046875f, 0.95686f, 0.75f);

        private float _tempFormCellHeight;//处理格式开启穿透时需要  缓存一下原本的格子高度

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;

            // Captured before any preview is built so OnExit can put the page's cell height back
            // however the preview changed it.
            _tempFormCellHeight = FormSetting.CellHeight;

            _containerRT = transform.Find("Container") as RectTransform;
            _txtTitle = _containerRT.Find("Title/Text").GetComponent<Text>();
            _itemPrefab = _containerRT.Find("Content/ItemPrefab");
            // The template is hidden, so each clone must be activated explicitly below.
            _itemPrefab.gameObject.SetActive(false);

            var btnInsert = _containerRT.Find("Button").GetComponent<Button>();
            btnInsert.onClick.AddListener(OnCustomInsert);

            // Cells are created row by row; SetData receives (column, row), so the item at list
            // index 23 is column 3, row 2.
            for (int j = 0; j < RowNum; j++)
            {
                for (int i = 0; i < ColumnNum; i++)
                {
                    var tf = Instantiate(_itemPrefab.gameObject);
                    tf.gameObject.SetActive(true);
                    // Passing false keeps the prefab's local layout values instead of preserving
                    // its world position under the new parent.
                    tf.transform.SetParent(_itemPrefab.parent, false);

                    var item = tf.AddComponent<FormEditItem>();
                    item.SetData(i, j);
                    item.onMouseEnter = OnMouseEnterItem;
                    item.onMouseExit = OnMouseExitItem;
                    item.onMouseClick = OnMouseClickItem;
                    _itemList.Add(item);
                }
            }

            // Unsubscribed in OnExit; until then any state change closes the dialog and so
            // discards the preview.
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;

            RegisterModal();
        }

        protected override void OnExit()
        {
            base.OnExit();

            FormSetting.CellHeight = _tempFormCellHeight;//还原原有格子高度

            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
            FormDisplayManager.Instance.IsPreView = false;
            // A non-null _itemForm here means no click confirmed the table, so the preview is
            // taken off the page and the snapshot rebuilt.
            if (_itemForm != null && FileManager.Instance != null && FileManager.Instance.CurrentFile != null)
            {
                var fm = FileManager.Instance;
                var file = FileManager.Instance.CurrentFile;
                var page = FileManager.Instance.CurrentFile.CurrentPage;


                List<BaseInstance> list = new List<BaseInstance>();
                list.Add(_itemForm);

                fm.RemoveItem(file, page, list);

                RefreshSnapshot();
            }

            UnregisterModal();
        }

        /// <summary>
        /// Each coordinate is rounded to the nearest integer, e.g. (10.6, -3.4) becomes (11, -3).
        /// </summary>
        public void SetAnchorPosition(Vector2 anchorPosition)
        {
            anchorPosition.x = Mathf.RoundToInt(anchorPosition.x);
            anchorPosition.y = Mathf.RoundToInt(anchorPosition.y);
            _containerRT.anchoredPosition = anchorPosition;
        }

        private void OnCustomInsert()
        {
            // Closing first runs OnExit, which removes the preview before the custom insert dialog
            // opens.
            CloseSelf();
            UIManager.Instance.Open<DlgFormInsert>();
        }

        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            CloseSelf();
        }

        private void OnMouseEnterItem(int columnIndex, int rowIndex)
        {
            SetItemsColor(columnIndex, rowIndex, HoverColor);
            // Indices are zero-based, so hovering column 2, row 1 shows 2 rows by 3 columns and
            // builds a 3×2 preview.
            _txtTitle.text = $"{rowIndex + 1}行 * {columnIndex + 1}列 表格";
            RefreshForm(columnIndex + 1, rowIndex + 1);
            RefreshSnapshot();
        }

        private void OnMouseExitItem(int columnIndex, int rowIndex)
        {
            SetItemsColor(columnIndex, rowIndex, NormalColor);
            _txtTitle.text = "插入表格";
            // Shrinks the preview to zero rows and columns but keeps the form object for the next
            // hover.
            RefreshForm(0, 0);
            RefreshSnapshot();
        }

        private void OnMouseClickItem(int columnIndex, int rowIndex)
        {
            SetItemsColor(columnIndex, rowIndex, PressColor);

            //插入表格
            RefreshForm(columnIndex + 1, rowIndex + 1);
            if (_itemForm != null)
            {
                FormOperation.RegistWidthHeight(_itemForm, _itemForm.FormColumnCount, _itemForm.FormRowCount);
                _itemForm.UpdateCollider();
                _itemForm.SyncData();
                // The form is already on the page from CreateFormInScene; this reports it through
                // the Autofac-resolved ArtificialOperationItem as a newly added item.
                DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(FileManager.Instance.CurrentFile,FileManager.Instance.CurrentFile.CurrentPage,_itemForm);
                RefreshSnapshot();
                FormOperation.SelectFirstCell(_itemForm);
            }

            // Cleared before closing so OnExit does not remove the form just inserted.
            _itemForm = null;
            CloseSelf();
        }

        /// <summary>
        /// Colors the rectangle from (0,0) to (columnIndex,rowIndex) inclusive and resets every
        /// other cell, e.g. (2,1) colors 6 cells and resets the other 94.
        /// </summary>
        private void SetItemsColor(int columnIndex, int rowIndex, Color color)
        {
            var list = _itemList.Where(a => a.ColumnIndex <= columnIndex && a.RowIndex <= rowIndex);
            foreach (var item in list)
            {
                item.SetColor(color);
            }

            list = _itemList.Where(a => a.ColumnIndex > columnIndex || a.RowIndex > rowIndex);
            foreach (var item in list)
            {
                item.SetColor(NormalColor);
            }
        }

        private void RefreshForm(int columnNum, int rowNum)
        {
            if (_itemForm == null)
            {
                _itemForm = CreateFormInScene();
            }

            // OnExit turns preview mode back off.
            FormDisplayManager.Instance.IsPreView = true;
            FormDisplayManager.Instance.RefreshColumnRow(_itemForm,columnNum, rowNum);
        }

        ItemFormComp CreateFormInScene()
        {
            // Returns null without a current file or page; the click and exit handlers check for
            // that.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                // Starts with zero rows and columns and empty lists; RefreshForm sets the real
                // size afterwards.
                ItemDataForm data = new ItemDataForm();
                data.Width = FormSetting.FormWidth;
                data.FormColumnCount = 0;
                data.FormRowCount = 0;
                data.ColumnWidthList = new List<float>();
                data.RowHeightList = new List<float>();
                data.LimitHeightForStr = new List<float>();
                data.VerticalContentDataList = new List<VerticalContentData>();

                var item = new ItemFormComp(data);

                FileManager.Instance.AddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, item);
                
                ItemHelper.AdaptionPosition(item, FileManager.Instance.CurrentFile.CurrentPage.ListItems);
                FormOperation.AdjustFormSize(item);
                // Overrides the adapted position: x becomes minus half the form width, e.g. width
                // 800 gives -400, y becomes 200, and z is kept.
                item.TransModel.localPosition = new Vector3(-FormSetting.FormWidth * 0.5f, 200f, item.TransModel.localPosition.z);

                return item;
            }
            return null;
        }

        private void CloseSelf()
        {
            UIManager.Instance.Close(this);
        }

        private void RefreshSnapshot()
        {
            SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
        }

        #region ModalMethod
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
        #endregion
    }
}
