using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using EltaTix;
using EltaTix.ResourcesCenterData;
using EltaTix.ResourcesCenterData.DataModel;
using GalroRo;
using Newtonsoft.Json.Linq;
using PriviZo.Tests.Images;
using ResClassifyServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Editor
{
    // The program as the Launcher starts it, a Windows player, with no platform set by the test: its Windows
    // branches run on the host stand-ins (stubs/WindowsHost).
    public class WindowsStartTests
    {
        // The insert bar's image button, as DlgMain binds it from its view, opens the host's open dialog.
        private static void InsertAPickedPicture()
        {
            string png = ImageFiles.Write(EditorRun.TempPath("photo.png"), 120, 80, SColor.Red, SColor.Blue, ImageFormat.Png);
            var page = FileManager.Instance.CurrentFile.CurrentPage;
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            dlgMain.transform.Find("ToggleMenuPanel/InsertToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
            EditorRun.PickFile(png);
            EditorRun.Click(dlgMain.GetComponentsInChildren<Button>(true).First(b => b.name == "BtnInsertImage").transform);
            EngineLoop.RunUntil(() => page.ListItems.Count == 1, 10f);
            EditorRun.Set("platform", Application.platform.ToString());
            EditorRun.Set("items", page.ListItems.Select(i => i.GetType().Name).ToArray());
        }

        [Fact]
        public void TheStartIsAWindowsPlayerWhoseInsertBarInsertsAPicturePickedInTheOpenDialog()
        {
            EditorRun.Run(InsertAPickedPicture, domain =>
            {
                Assert.Equal("WindowsPlayer", (string)domain.GetData("platform"));
                Assert.Equal(new[] { "ItemImageComp" }, (string[])domain.GetData("items"));
            });
        }

        // Alt+Ctrl+K, the editor's crash test, throws in the native crash hook, which calls the handler it was given.
        private static void CrashTheHost()
        {
            EditorRun.Set("dllMissing", EditorRun.Log.Any(l => l.Contains("DllNotFoundException")));
            EditorRun.Keys(KeyCode.LeftAlt, KeyCode.LeftControl, KeyCode.K);
            EditorRun.Set("crashed", EditorRun.Log.Any(l => l.StartsWith("Application Crash")));
        }

        [Fact]
        public void TheCrashHookIsSetAtTheStartAndACrashReachesItsHandler()
        {
            EditorRun.Run(CrashTheHost, domain =>
            {
                Assert.False((bool)domain.GetData("dllMissing"));
                Assert.True((bool)domain.GetData("crashed"));
            });
        }

        // A model downloaded from the resource centre, with the download folder the start chose in the new settings.
        private static void DownloadAResource()
        {
            string host = (string)JObject.Parse(File.ReadAllText(Application.streamingAssetsPath + "/ResClassify/ResClassifyConfig.json"))["CsHost"];
            using (var server = new CatalogueServer(host))
            {
                ResourcesCenterDataMgr centre = ResourcesCenterDataMgr.Instance;
                ResourceResultEntity page = null;
                centre.LoadThreeModes("ThreeModel", "ThreeModel.1", r => page = r, 1, "");
                EngineLoop.RunUntil(() => page != null, 20f);
                server.Files["/resources/" + page.Items[1].Identifier] = new byte[] { 1, 2, 3 };
                List<string> done = null;
                centre.AddDownloadFinishEventListener((id, paths) => done = paths);
                centre.DownloadFile("ThreeModel", page.Items[1]);
                EngineLoop.RunUntil(() => done != null, 20f);
                EditorRun.Set("path", done[0]);
            }
        }

        [Fact]
        public void AResourceDownloadedFromTheResourceCentreLandsUnderTheUsersFolders()
        {
            // A new user's roaming folder, so the settings are made anew at the start.
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", EditorRun.TempPath("home"));
            try
            {
                EditorRun.Run(DownloadAResource, domain =>
                {
                    string path = (string)domain.GetData("path");
                    Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/", path);
                    Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }
        }
    }
}
