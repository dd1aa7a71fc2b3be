using System.Linq;
using EltaTix;
using GalroRo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // The title bar's dialogs and the page's context menu in a started editor.
    public class MainWindowDialogsTests
    {
        private const string Right = "Titlebar/TitleRightBtnPanel/";

        private static void TitleBarAndContextMenu()
        {
            int start = Log.Count;
            // The logo's menu: about us shows the version and closes; contact us (a button the menu hides) lists its groups.
            Click(Main.Find("Titlebar/LogoPanel"));
            Click(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnContractUs").transform);
            Set("contact", Dlg("DlgContractUs").FindDeepChildComponent<Transform>("QqQunGroup").Cast<Transform>()
                .Select(row => row.GetComponentInChildren<Text>().text).ToArray());
            MouseClick(Dlg("DlgContractUs").FindDeepChildComponent<Button>("BtnClose").transform);
            // Clicked with the mouse, each of its buttons opens its own dialog.
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            MouseClick(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnPublicSetup").transform);
            Set("setup", Dlg("DlgPublicSetup") != null && Dlg("DlgAboutUs") == null);
            Click(Dlg("DlgPublicSetup").FindDeepChildComponent<Button>("BtnClose").transform);
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            MouseClick(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnAboutUs").transform);
            Set("version", Dlg("DlgAboutUs").Find("Background/TxtPPT/Version/Text").GetComponent<Text>().text);
            MouseClick(Dlg("DlgAboutUs").Find("Background/BtnClose"));
            Set("closed", Dlg("DlgAboutUs") == null && Dlg("DlgContractUs") == null);

            // The download button opens the download list and closes it again.
            Click(Main.Find(Right + "BtnDownLoad"));
            Set("downloads", Dlg("DownloadListView") != null);
            Click(Main.Find(Right + "BtnDownLoad"));
            Set("downloadsClosed", Dlg("DownloadListView") == null);

            // The file count's menu: a row for each open file, with its name.
            FileManager.Instance.Create(true);
            EngineLoop.Frame();
            Click(Main.Find(Right + "FilesCount"));
            Set("files", Dlg("DlgContextMenu").Cast<Transform>().Select(row => row.Find("Title").GetComponent<Text>().text).ToArray());
            Set("fileNames", Enumerable.Range(0, FileManager.Instance.FileCount).Select(i => FileManager.Instance.GetFile(i).FileName).ToArray());
            Click(Main.Find(Right + "FilesCount"));

            // The page's right-click menu: an object for each of its rows, the split line too, and each row's icon.
            RightClickEmptySpace();
            Transform menu = Dlg("DlgContextMenu");
            Set("rows", menu.Cast<Transform>().Select(row => row.Find("Container/Icon") == null ? "line"
                : row.Find("Container/Icon").GetComponent<Image>().sprite == null ? "no icon" : "row").ToArray());
            Set("errors", Faults(start).Concat(Log.Skip(start).Where(l => l.Contains("LoadAsset failed"))).ToArray());
        }

        [Fact]
        public void TheTitleBarsDialogsOpenAndCloseAndTheMenusHaveARowObjectAndIconForEachRow()
        {
            Run(TitleBarAndContextMenu, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(new[] { "1群（未开放）" }, (string[])domain.GetData("contact"));
                Assert.True((bool)domain.GetData("setup"));
                Assert.Equal("1.0.0.0", (string)domain.GetData("version"));
                Assert.True((bool)domain.GetData("closed"));
                Assert.True((bool)domain.GetData("downloads"));
                Assert.True((bool)domain.GetData("downloadsClosed"));
                Assert.Equal(2, ((string[])domain.GetData("files")).Length);
                Assert.Equal((string[])domain.GetData("fileNames"), (string[])domain.GetData("files"));
                Assert.Equal(new[] { "row", "row", "row", "line", "row", "row" }, (string[])domain.GetData("rows"));
            });
        }
    }
}
