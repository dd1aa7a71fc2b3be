using System.Linq;
using EltaTix;
using PriviZo.Tests.Document;
using PriviZo.Tests.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // The import report of a .pptx opened in a started editor: its tip's button opens the detail, whose upload button
    // opens the upload.
    public class ReportDialogsTests
    {
        private const string DeckVariable = "PRIVIZO_TEST_REPORT_DECK";

        private static void ReportDetailToUpload()
        {
            string path = System.Environment.GetEnvironmentVariable(DeckVariable);
            int start = Log.Count;
            OpenFile.Open(path);
            EngineLoop.RunUntil(() => Dlg("DlgParseReportTip") != null, 20f);
            MouseClick(Dlg("DlgParseReportTip").Find("ViewBtn"));
            Transform detail = Dlg("DlgParseReportDetail");
            // A row for the deck's text, whose font (none named in its runs) is not among the editor's.
            Set("fonts", detail.Find("BG/BG/ShowPanel/Panel/FontPanel/BG/Scroll View/Viewport/Content").Cast<Transform>()
                .Count(row => row.gameObject.activeSelf && row.Find("OldFontName").GetComponent<Text>() != null));
            MouseClick(detail.Find("BG/BG/UploadBtn"));
            Set("upload", Dlg("DlgUploadPPT") != null);
            Set("errors", Faults(start).Concat(Log.Skip(start).Where(l => l.Contains("LoadAsset failed"))).ToArray());
        }

        [Fact]
        public void TheImportReportsDetailListsTheTextWithAMissingFontAndLeadsToTheUpload()
        {
            // The deck is written here, so that the document library is loaded in the test's own domain before a
            // started editor's domain loads and unloads it (Mono then fails the test domain's first use of it).
            string path = DocumentTests.TempPath("report.pptx");
            PptxDeck.Write(path);
            System.Environment.SetEnvironmentVariable(DeckVariable, path);
            Run(ReportDetailToUpload, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(1, (int)domain.GetData("fonts"));
                Assert.True((bool)domain.GetData("upload"));
            });
        }
    }
}
