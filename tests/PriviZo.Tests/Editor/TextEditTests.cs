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
        // A text inserted from the main window's insert bar on a new second page, then two lines typed.
        private static void InsertAndType()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            CreatePage(StartMenuBar());
            Click(ChartEditTests.InsertBar(), "InsertPanel/Top/InsertText/BtnInsertText");
            Set("focused", Text3DInputUtility.Instance.isFocus);
            Input.TypeText("Hello\rWorld!\b");
            EngineLoop.RunFor(0.2f);
            Set("texts", file.CurrentPage.ListItems.ConvertAll(item => item is ItemText ? ((ItemText)item).itemDataText.Text : item.GetType().Name).ToArray());
            Set("firstPage", file.GetPage(0).ListItems.Count);
        }

        [Fact]
        public void TextInsertedFromTheBarTakesTwoTypedLines()
        {
            Run(InsertAndType, domain =>
            {
                Assert.True((bool)domain.GetData("focused"));
                Assert.Equal(new[] { "Hello\nWorld" }, (string[])domain.GetData("texts"));
                Assert.Equal(0, (int)domain.GetData("firstPage"));
            });
        }
    }
}
