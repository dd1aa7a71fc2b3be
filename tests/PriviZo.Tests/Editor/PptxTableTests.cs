using System.Collections.Generic;
using System.Linq;
using GalroRo;
using PriviZo.Form;
using SylaTec.LO;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // A .pptx whose slide holds a table, opened in the started editor (a Windows player): the table's picture comes
    // from the render SDK (stubs/WindowsHost's stand-in), and the page is reported done with the table's item.
    public class PptxTableTests
    {
        private static void OpenADeckWithATable()
        {
            string path = EditorRun.TempPath("table.pptx");
            PptxDeck.WriteWithTable(path, 2, 3, 100, 400, 300, 90);
            var done = new List<string>();
            LOParseManager.Instance.OnParsePageCompletedEvent += (fileId, pageId) => done.Add(pageId);
            EltaTix.OpenFile.Open(path);
            EngineLoop.RunUntil(() => done.Count == 2, 30f);
            var page = FileManager.Instance.CurrentFile.GetPage(0);
            EditorRun.Set("done", done.Contains(page.PageID));
            EditorRun.Set("svg", page.ListItems.OfType<ItemFormComp>().Select(f => f.itemDataForm.svgContent).SingleOrDefault());
        }

        [Fact]
        public void APageHoldingATableIsDoneWithTheTablesItemAndAPictureOfItsSize()
        {
            EditorRun.Run(OpenADeckWithATable, domain =>
            {
                Assert.True((bool)domain.GetData("done"));
                Assert.Contains("viewBox=\"0 0 300 90\"", (string)domain.GetData("svg"));
            });
        }
    }
}
