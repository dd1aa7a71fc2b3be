using System;
using System.IO;
using EltaTix;
using GalroRo;
using Newtonsoft.Json.Linq;
using ResClassifyServer;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // The network check of a Windows player (NetMonitor of SylaTec/, pinging the address Config/NetCheck.json names)
    // as the import report's upload asks it before it sends (DlgUploadPPT, its confirm button clicked).
    public class NetworkCheckTests
    {
        private static readonly Type s_Dlg = typeof(UIManager).Assembly.GetType("EltaTix.DlgUploadPPT");

        private static string Setting { get { return Application.streamingAssetsPath + "/Config/NetCheck.json"; } }

        // The check, started with the setting naming the address; the shipped setting is put back at once.
        private static NetMonitor StartTheCheck(string address)
        {
            string shipped = File.ReadAllText(Setting);
            File.WriteAllText(Setting, new JObject { ["ServerIP"] = address }.ToString());
            try
            {
                return NetMonitor.Instance;
            }
            finally
            {
                File.WriteAllText(Setting, shipped);
            }
        }

        private static bool Shown(DlgBase dlg, string panel)
        {
            return dlg.transform.Find("BG/BG/" + panel).gameObject.activeSelf;
        }

        // 127.0.0.1 answers; 240.0.0.1 (of the block kept for future use) answers nowhere, and CI's network has
        // only the loopback.
        [Theory]
        [InlineData("127.0.0.1", true)]
        [InlineData("240.0.0.1", false)]
        public void AnUploadGoesOutWhileThePingedAddressAnswersAndIsRefusedOnceItStopsAnswering(string address, bool answers)
        {
            JObject service = JObject.Parse(File.ReadAllText(Application.streamingAssetsPath + "/Config/ParseReport/ppt3d_server.json"));
            Application.platform = RuntimePlatform.WindowsPlayer;
            try
            {
                using (var server = new CatalogueServer("http://" + (string)service["host"]))
                {
                    EngineLoop.Reset();
                    // Real time: the ping is answered off the main thread.
                    EngineLoop.FixedStep = 0f;
                    NetMonitor monitor = StartTheCheck(address);
                    // The checker pings 3 s after it starts and counts the ping failed after 4 s without a reply.
                    bool changed = EngineLoop.RunUntil(() => !monitor.HasNetwork, 12f);
                    Assert.Equal(answers, !changed);

                    string path = Path.Combine(EditorRun.TempPath("net"), "report.pptx");
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
                    FileManager.Instance.Create(false);
                    PPTFileRecord.Instance.Add(FileManager.Instance.CurrentFile, path);
                    s_Dlg.GetMethod("ClearUploadQueue").Invoke(null, null);
                    DlgBase dlg = UIManager.Instance.Open(s_Dlg);
                    EngineLoop.Frame();
                    dlg.transform.Find("BG/BG/OperatePanel/SureBtn").GetComponent<Button>().onClick.Invoke();
                    Assert.True(EngineLoop.RunUntil(() => Shown(dlg, "SuccessPanel") || Shown(dlg, "FailedPanel"), 30f), "no answer");
                    Assert.Equal(answers, Shown(dlg, "SuccessPanel"));
                    Assert.Equal(answers ? 1 : 0, server.Files.Count);
                }
            }
            finally
            {
                Application.platform = RuntimePlatform.LinuxPlayer;
            }
        }
    }
}
