using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.PPTFile;
using SylaTec;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class TextEditTests
    {
        // A text inserted from the main window's insert bar on a new second page, then two lines typed. While an
        // empty vertical text from the format bar's more-text panel is in edit mode, another from the insert bar is
        // the selection (the empty one goes), and Escape ends its input.
        private static void InsertAndType()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            CreatePage(StartMenuBar());
            Click(ChartEditTests.InsertBar(), "InsertPanel/Top/InsertText/BtnInsertText");
            Set("focused", Text3DInputUtility.Instance.isFocus);
            Input.TypeText("Hello\rWorld!\b");
            EngineLoop.RunFor(0.2f);
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            MouseClick(main.transform.Find("EditPanelMask/EditPanel/FormatMenuBar").GetComponentsInChildren<Transform>().First(t => t.name == "BtnMoreText"));
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgMoreText")).transform.Find("container/items/BtnVerticalText"));
            MouseClick(main.transform.Find("ToggleMenuPanel/InsertToggle"));
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertText/BtnInsertText"));
            var selected = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            Keys(KeyCode.Escape);
            Set("inserted", (selected?.Count == 1 && selected[0] == file.CurrentPage.ListItems.Last()) + " " + Text3DInputUtility.Instance.isFocus);
            Set("texts", file.CurrentPage.ListItems.ConvertAll(item => item is ItemText ? ((ItemText)item).itemDataText.Text : item.GetType().Name).ToArray());
            Set("firstPage", file.GetPage(0).ListItems.Count);
        }

        [Fact]
        public void TextInsertedFromTheBarTakesTwoTypedLines()
        {
            Run(InsertAndType, domain =>
            {
                Assert.True((bool)domain.GetData("focused"));
                Assert.Equal(new[] { "Hello\nWorld", "" }, (string[])domain.GetData("texts"));
                Assert.Equal("True False", (string)domain.GetData("inserted"));
                Assert.Equal(0, (int)domain.GetData("firstPage"));
            });
        }
    }
}
