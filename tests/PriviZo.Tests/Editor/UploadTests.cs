using System;
using System.IO;
using EltaTix;
using GalroRo;
using Newtonsoft.Json.Linq;
using ResClassifyServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // The import report's upload as its detail dialog starts it: DlgUploadPPT opened through the UIManager, its confirm
    // button clicked; the presentation the current file was imported from goes in chunks to the content service that
    // StreamingAssets/Config/ParseReport/ppt3d_server.json names, the stand-in server started here.
    public class UploadTests
    {
        private static readonly string s_Dir = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid().ToString("N"));

        private static JObject Service()
        {
            return JObject.Parse(File.ReadAllText(Application.streamingAssetsPath + "/Config/ParseReport/ppt3d_server.json"));
        }

        // The dialog's class is internal to the editor: it is reached by name, as the UIManager makes it.
        private static readonly Type s_Dlg = typeof(UIManager).Assembly.GetType("EltaTix.DlgUploadPPT");

        private static DlgBase OpenForImported(byte[] presentation)
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(s_Dir);
            string path = Path.Combine(s_Dir, "report.pptx");
            File.WriteAllBytes(path, presentation);
            FileManager.Instance.Create(false);
            // As the main window records a .pptx when it starts opening it.
            PPTFileRecord.Instance.Add(FileManager.Instance.CurrentFile, path);
            // As the detail dialog does before it opens the upload.
            s_Dlg.GetMethod("ClearUploadQueue").Invoke(null, null);
            DlgBase dlg = UIManager.Instance.Open(s_Dlg);
            EngineLoop.Frame();
            dlg.transform.Find("BG/BG/OperatePanel/SureBtn").GetComponent<Button>().onClick.Invoke();
            return dlg;
        }

        private static bool Shown(DlgBase dlg, string panel)
        {
            return dlg.transform.Find("BG/BG/" + panel).gameObject.activeSelf;
        }

        [Fact]
        public void TheImportedPresentationReachesTheServerInChunksInOrder()
        {
            using (var server = new CatalogueServer("http://" + (string)Service()["host"]))
            {
                // Three chunks of 2 MiB, the last one shorter.
                byte[] presentation = new byte[(5 << 20) + 12345];
                new System.Random(3).NextBytes(presentation);
                DlgBase dlg = OpenForImported(presentation);
                Assert.True(EngineLoop.RunUntil(() => Shown(dlg, "SuccessPanel") || Shown(dlg, "FailedPanel"), 30f), "no answer");

                Assert.True(Shown(dlg, "SuccessPanel"));
                Assert.Equal(1f, dlg.transform.Find("BG/BG/UploadingPanel/Progress").GetComponent<Slider>().value);
                // The service's folder, then the version (none is installed here).
                Assert.Equal(presentation, server.Files["/" + (string)Service()["service_name"] + "/1.0.0.0/report.pptx"]);
            }
        }

        [Fact]
        public void WithTheServerDownTheUploadIsReportedFailed()
        {
            DlgBase dlg = OpenForImported(new byte[] { 1, 2, 3 });
            Assert.True(EngineLoop.RunUntil(() => Shown(dlg, "SuccessPanel") || Shown(dlg, "FailedPanel"), 30f), "no answer");
            Assert.True(Shown(dlg, "FailedPanel"));
        }
    }
}
