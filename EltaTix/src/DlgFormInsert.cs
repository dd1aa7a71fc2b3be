/*
 * Runs a table-insert dialog with two spinner fields, one for rows and one for columns, each
 * starting at 3. OnEnter caches the cell height and wires the buttons and fields. Up, down and
 * typed input all feed one refresh method per field, which enables or disables the arrows against
 * the 1..25 bounds. Confirming closes the dialog, so OnExit restores the height first. It then
 * builds an empty table on the current page, sizes it to the chosen counts, registers it and
 * selects its first cell.
 */
using Autofac;
using ND3DPPTCommon;
using GalroRo;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using Tomato;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace EltaTix
{

    /// <summary>
    /// Dialog that inserts a table from typed row and column counts, each clamped to 1..25.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgforminsert.ab")]
    class DlgFormInsert : DlgModelBase
    {
        /// <summary>
        /// These are the default counts written into both fields in OnEnter.
        /// </summary>
        private const int RowNum = 3;
        private const int ColumnNum = 3;
        /// <summary>
        /// MinNum and MaxNum bound the arrow steps, the end-of-edit clamp and the final clamp in
        /// OnCreateForm.
        /// </summary>
        private const int MinNum = 1;
        private const int MaxNum = 25;

        InputField _inputRow;
        /// <summary>
        /// These are added at runtime in OnEnter, and their onTimingClock event drives each step.
        /// </summary>
        ButtonPressTimeClock _btnRowUpClock;
        ButtonPressTimeClock _btnRowDownClock;

        InputField _inputColumn;
        ButtonPressTimeClock _btnColumnUpClock;
        ButtonPressTimeClock _btnColumnDownClock;

        /// <summary>
        /// The cell height is restored on exit, the same way as in DlgFormEdit.
        /// </summary>
        private float _tempFormCellHeight;//处理格式开启穿透时需要  缓存一下原本的格子高度

        protected override void OnEnter()
        {
            base.OnEnter();

            // This is cached before anything else runs, so OnExit always has a value to write
            // back.
            _tempFormCellHeight = FormSetting.CellHeight;

            var tfContainer = transform.Find("Container");
            // The adapter is added at runtime rather than loaded with the resource.
            tfContainer.AddComponent<UIMiddleCenterAdapter>();

            var btnClose = tfContainer.Find("BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseSelf);


            var btnRowUp = tfContainer.Find("InputGroup/RowInputField/BtnUp");
            _btnRowUpClock = btnRowUp.AddComponent<ButtonPressTimeClock>();
            _btnRowUpClock.onTimingClock.AddListener(OnRowUp);
            var btnRowDown = tfContainer.Find("InputGroup/RowInputField/BtnDown");
            _btnRowDownClock = btnRowDown.AddComponent<ButtonPressTimeClock>();
            _btnRowDownClock.onTimingClock.AddListener(OnRowDown);
            _inputRow = tfContainer.Find("InputGroup/RowInputField").GetComponent<InputField>();
            _inputRow.onValueChanged.AddListener(OnRowInputValueChange);
            _inputRow.onEndEdit.AddListener(OnRowInputEnd);
            // Setting text after the listeners are attached fires onValueChanged. So "3" runs
            // RefreshRowButton, and both arrows end up enabled because 1 < 3 < 25.
            _inputRow.text = RowNum.ToString();

            var btnColumnUp = tfContainer.Find("InputGroup/ColumnInputField/BtnUp");
            _btnColumnUpClock = btnColumnUp.AddComponent<ButtonPressTimeClock>();
            _btnColumnUpClock.onTimingClock.AddListener(OnColumnUp);
            var btnColumnDown = tfContainer.Find("InputGroup/ColumnInputField/BtnDown");
            _btnColumnDownClock = btnColumnDown.AddComponent<ButtonPressTimeClock>();
            _btnColumnDownClock.onTimingClock.AddListener(OnColumnDown);
            _inputColumn = tfContainer.Find("InputGroup/ColumnInputField").GetComponent<InputField>();
            _inputColumn.onValueChanged.AddListener(OnColumnInputValueChange);
            _inputColumn.onEndEdit.AddListener(OnColumnInputEnd);
            _inputColumn.text = ColumnNum.ToString();

            var btnCancel = tfContainer.Find("BtnCancel").GetComponent<Button>();
            btnCancel.onClick.AddListener(OnCloseSelf);
            var btnSure = tfContainer.Find("BtnSure").GetComponent<Button>();
            btnSure.onClick.AddListener(OnCreateForm);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // OnCreateForm depends on this restore, because it closes the dialog before building
            // the table.
            FormSetting.CellHeight = _tempFormCellHeight;
        }

        private void OnRowUp()
        {
            int num;
            // A non-numeric text leaves the value unchanged; the buttons are still refreshed.
            if (int.TryParse(_inputRow.text, out num) && num < MaxNum)
            {
                // For example, "24" becomes "25". The text change also runs OnRowInputValueChange,
                // and the refresh then disables the up arrow; at "25" nothing changes.
                _inputRow.text = (++num).ToString();
            }
            RefreshRowButton();
        }

        private void OnRowDown()
        {
            int num;
            // For example, "2" becomes "1" and the down arrow is disabled; "1" stays as it is.
            if (int.TryParse(_inputRow.text, out num) && num > MinNum)
            {
                _inputRow.text = (--num).ToString();
            }
            RefreshRowButton();
        }

        private void OnRowInputValueChange(string text)
        {
            // This runs on every keystroke, so empty or partial text such as "-" leaves the arrows
            // in their last state.
            RefreshRowButton();
        }

        private void OnRowInputEnd(string text)
        {
            // Unparsable text gives 0, which the clamp raises to MinNum; for example "abc" becomes
            // 1 and "99" becomes 25.
            int.TryParse(text, out int num);
            num=Mathf.Clamp(num, MinNum, MaxNum);

            //防止重复修改数值，导致 OnRowInputValueChange 回调
            _inputRow.onValueChanged.RemoveListener(OnRowInputValueChange);
            // With the listener removed, this assignment skips the refresh, so the refresh is
            // called once explicitly below.
            _inputRow.text = num.ToString();
            _inputRow.onValueChanged.AddListener(OnRowInputValueChange);

            RefreshRowButton();
        }

        private void RefreshRowButton()
        {
            // When the text is not a number, the button states are left as they were.
            if (int.TryParse(_inputRow.text, out int num))
            {
                _btnRowUpClock.interactable = num < MaxNum;
                // At 25 only down is enabled, at 1 only up is enabled, and any value in between
                // enables both.
                _btnRowDownClock.interactable = num > MinNum;
            }
        }

        /// <summary>
        /// The column handlers mirror the row handlers, using the same bounds and refresh pattern.
        /// </summary>
        private void OnColumnUp()
        {
            int num;
            if (int.TryParse(_inputColumn.text, out num) && num < MaxNum)
            {
                _inputColumn.text = (++num).ToString();
            }
            RefreshColumnButton();
        }

        private void OnColumnDown()
        {
            int num;
            if (int.TryParse(_inputColumn.text, out num) && num > MinNum)
            {
                _inputColumn.text = (--num).ToString();
            }
            RefreshColumnButton();
        }

        private void OnColumnInputValueChange(string text)
        {
            RefreshColumnButton();
        }

        private void OnColumnInputEnd(string text)
        {
            int.TryParse(text, out int num);

            // An empty or non-numeric entry again becomes 0 and is raised to 1.
            num= Mathf.Clamp(num, MinNum, MaxNum);
            //防止重复修改数值，导致 OnColumnInputValueChange 回调
            _inputColumn.onValueChanged.RemoveListener(OnColumnInputValueChange);
            _inputColumn.text = num.ToString();
            _inputColumn.onValueChanged.AddListener(OnColumnInputValueChange);

            RefreshColumnButton();
        }

        private void RefreshColumnButton()
        {
            // A text that cannot be parsed keeps the column arrows as they were.
            if (int.TryParse(_inputColumn.text, out int num))
            {
                _btnColumnUpClock.interactable = num < MaxNum;
                _btnColumnDownClock.interactable = num > MinNum;
            }
        }

        private void OnCreateForm()
        {
            // Closing first also runs OnExit, which restores the cell height before the table is
            // built.
            OnCloseSelf();

            // The texts are parsed and clamped again, so the counts stay in 1..25 whatever the
            // fields hold at confirm time.
            int.TryParse(_inputRow.text, out int row);
            int.TryParse(_inputColumn.text, out int column);

            row = Mathf.Clamp(row, MinNum, MaxNum);
            column = Mathf.Clamp(column, MinNum, MaxNum);

            ItemDataForm data = new ItemDataForm();
            data.Width = FormSetting.FormWidth;
            // The counts start at zero and every list starts empty; RefreshColumnRow below fills
            // the table to the chosen size.
            data.FormColumnCount = 0;
            data.FormRowCount = 0;
            data.ColumnWidthList = new List<float>();
            data.RowHeightList = new List<float>();
            data.LimitHeightForStr = new List<float>();
            data.VerticalContentDataList = new List<VerticalContentData>();

            var item = new ItemFormComp(data);

            // The table is added to the current file's current page before it is sized.
            FileManager.Instance.AddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, item);
            ItemHelper.AdaptionPosition(item, FileManager.Instance.CurrentFile.CurrentPage.ListItems);

            // Preview mode is switched on only around sizing, then switched off before the width
            // and height are registered.
            FormDisplayManager.Instance.IsPreView = true;
            FormOperation.AdjustFormSize(item);
            // The column count is passed before the row count, which is the reverse of how they
            // are read above.
            FormDisplayManager.Instance.RefreshColumnRow(item,column, row);
            FormDisplayManager.Instance.IsPreView = false;
            // This registers the counts the item holds after the refresh, not the parsed values.
            FormOperation.RegistWidthHeight(item, item.FormColumnCount, item.FormRowCount);
            item.UpdateCollider();
            // Moves the table to the origin, replacing the position chosen by AdaptionPosition.
            item.TransModel.localPosition = new Vector3(0, 0, item.TransModel.localPosition.z);

            // The add is reported through an ArtificialOperationItem resolved from the dependency
            // container, using the same file, page and item.
            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(FileManager.Instance.CurrentFile,FileManager.Instance.CurrentFile.CurrentPage,item);

            // 插入表格
            FormOperation.SelectFirstCell(item);
        }

        private void OnCloseSelf()
        {
            // Closing through UIManager is what leads to OnExit and the cell-height restore.
            UIManager.Instance.Close(this);
        }
    }
}
