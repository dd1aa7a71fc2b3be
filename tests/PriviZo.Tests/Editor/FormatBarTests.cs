using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.PPTPage;
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ExecuteEvents = UnityEngine.EventSystems.ExecuteEvents;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class FormatBarTests
    {
        private static MonoBehaviour Bar(string type)
        {
            return ChartEditTests.Bar(type);
        }

        // Selected as the user's click on it selects it; the format tab shows the item's bar.
        private static void Select(BaseInstance item)
        {
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
            UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("ToggleMenuPanel/FormatToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
        }

        private static void InsertATable()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            Click(ChartEditTests.InsertBar(), "InsertPanel/Top/InsertTable/BtnInsertTable");
            Transform grid = UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content");
            // The grid's cell of the second column, third row (ten to a row, after the hidden prefab).
            Transform cell = grid.GetChild(1 + 2 * 10 + 1);
            ExecuteEvents.Execute(cell.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.Execute(cell.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EngineLoop.Frame();
            var form = (ItemFormComp)page.ListItems.Last();
            Set("table", form.FormRowCount + "x" + form.FormColumnCount);
            EngineLoop.RunFor(1f);
            Select(form);
            Click(Bar("FormFormatMenuBar"), "BtnInsertRowDown");
            Set("tableAfter", form.FormRowCount + "x" + form.FormColumnCount + " " + form.itemDataForm.RowHeightList.Count);

            // The grid's button for a size of the user's own: the insert dialog, with its row count typed.
            Click(ChartEditTests.InsertBar(), "InsertPanel/Top/InsertTable/BtnInsertTable");
            Click(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Button"));
            Transform dialog = UIManager.Instance.GetExistDlg(EditorType("DlgFormInsert")).transform.Find("Container");
            InputField rows = dialog.Find("InputGroup/RowInputField").GetComponent<InputField>();
            rows.text = "2";
            rows.onEndEdit.Invoke("2");
            Click(dialog.Find("BtnSure"));
            form = (ItemFormComp)page.ListItems.Last();
            Set("customTable", page.ListItems.Count + " " + form.FormRowCount + "x" + form.FormColumnCount);
            Set("log", string.Join("\n", Log.Where(l => l.Contains("Exception")))); System.IO.File.WriteAllText("/tmp/wtchart-log.txt", string.Join("\n", Log));
        }

        [Fact]
        public void Table()
        {
            Run(InsertATable, domain =>
            {
                Assert.Equal("", (string)domain.GetData("log"));
                Assert.Equal("3x2", (string)domain.GetData("table"));
                Assert.Equal("4x2 4", (string)domain.GetData("tableAfter"));
                Assert.Equal("2 2x3", (string)domain.GetData("customTable"));
            });
        }
    }
}
