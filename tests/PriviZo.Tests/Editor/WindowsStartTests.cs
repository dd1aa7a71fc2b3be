using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using EltaTix;
using GalroRo;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Tests.Images;
using PriviZo.Tests.Voice;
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

        [DllImport("ClipboardWin")]
        private static extern void HostStandIn_SetClipboard(byte[] data, int type, int length);

        // A text (type 1), then a PNG (type 8) copied in another program, each pasted with Ctrl+V.
        private static void PasteWhatAnotherProgramCopied()
        {
            var page = FileManager.Instance.CurrentFile.CurrentPage;
            byte[] text = Encoding.UTF8.GetBytes("Copied elsewhere");
            HostStandIn_SetClipboard(text, 1, text.Length);
            EditorRun.Keys(KeyCode.LeftControl, KeyCode.V);
            byte[] png = File.ReadAllBytes(ImageFiles.Write(EditorRun.TempPath("copied.png"), 60, 40, SColor.Red, SColor.Blue, ImageFormat.Png));
            HostStandIn_SetClipboard(png, 8, png.Length);
            EditorRun.Keys(KeyCode.LeftControl, KeyCode.V);
            EngineLoop.RunUntil(() => page.ListItems.Count == 2, 10f);
            // The host's clipboard outlives the program: later starts find it empty.
            HostStandIn_SetClipboard(null, 0, 0);
            EditorRun.Set("items", page.ListItems.Select(i => i is ItemText ? "text " + ((ItemText)i).Text : i.GetType().Name + " " + PictureSize(i.Data.AbsolutePath)).ToArray());
        }

        private static string PictureSize(string path)
        {
            using (var picture = new System.Drawing.Bitmap(path))
                return picture.Width + "x" + picture.Height;
        }

        [Fact]
        public void ATextAndAPictureCopiedInAnotherProgramArePastedOntoThePage()
        {
            EditorRun.Run(PasteWhatAnotherProgramCopied, domain =>
                Assert.Equal(new[] { "text Copied elsewhere", "ItemImageComp 60x40" }, (string[])domain.GetData("items")));
        }

        // The title bar's voice button starts the speech tool; a microphone command goes to its window.
        private static void OpenTheSpeechTool()
        {
            int start = HostRecords.Count;
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            EditorRun.Click(dlgMain.GetComponentsInChildren<Button>(true).First(b => b.name == "BtnVoice").transform);
            VoiceComponent.ExternalExeModule.Instance.SpeechShell.SetMicroPhoneEnable(true);
            EditorRun.Set("records", HostRecords.Since(start).ToArray());
        }

        [Fact]
        public void TheVoiceButtonOpensTheSpeechToolWhichTakesACommand()
        {
            EditorRun.Run(OpenTheSpeechTool, domain =>
            {
                var records = (string[])domain.GetData("records");
                Assert.StartsWith("StartProcess ", records[0]);
                Assert.Contains("|SpeechTool.exe|", records[0]);
                Assert.Matches("^SendMessage \\d+ WM_COPYDATA ", records[1]);
            });
        }
    }
}
