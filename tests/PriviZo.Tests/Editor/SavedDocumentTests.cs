using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.Form;
using PriviZo.PPTFile;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Editor
{
    public class SavedDocumentTests
    {
        private const string Insert = "EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/";

        // The document and its source files, in the roaming folder both starts share.
        private static string InHome(string name)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), name);
        }

        private static void Tab(DlgMain main, string toggle)
        {
            main.transform.Find("ToggleMenuPanel/" + toggle).GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
        }

        // The first start: a picture and a table (by its outer border) dragged by the mouse on the first page, a video and a
        // dynamic number on the next two, inserted from the main window's insert bar, then saved with the title bar's save button.
        private static void MakeAndSave()
        {
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            FileInstance file = FileManager.Instance.CurrentFile;
            string png = ImageFiles.Write(InHome("photo.png"), 30, 20, SColor.Red, SColor.Blue, ImageFormat.Png);
            string mp4 = MediaFiles.WriteMp4("clip.mp4", 3, 64, 36, Path.GetDirectoryName(png));
            Application.platform = RuntimePlatform.WindowsPlayer;
            Tab(main, "InsertToggle");
            PickFile(png);
            Click(main, Insert + "Top/InsertImage/BtnInsertImage");
            RunUntil(() => file.GetPage(0).ListItems.Count == 1);
            Tab(main, "InsertToggle");
            MouseClick(main.transform.Find(Insert + "Top/InsertTable/BtnInsertTable"));
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content").GetChild(1 + 2 * 10 + 1));
            EngineLoop.RunFor(1f);
            Keys(KeyCode.Escape);
            string before = Place(file);
            Vector2 at = MouseEditTests.OnTopBorder(file.GetPage(0).ListItems[1]);
            MouseEditTests.DragFromTo(at, at + new Vector2(80f, -50f));
            // Where the table stands after the drag (none if the drag left it where it was).
            Set("stood", Place(file) == before ? null : Place(file));
            for (int page = 1; page < 3; page++)
            {
                Tab(main, "StartToggle");
                Click(main, "EditPanelMask/EditPanel/StartMenuBar/LeftContainer/EditCommonPanel/BtnCreatePanel/BtnCreate");
                Tab(main, "InsertToggle");
            }
            FileManager.Instance.SwitchCurrentPage(file, 1);
            PickFile(mp4);
            Click(main, Insert + "Top/InsertVedio/BtnInsertVedio");
            RunUntil(() => file.GetPage(1).ListItems.Count == 1);
            FileManager.Instance.SwitchCurrentPage(file, 2);
            Click(main, Insert + "Second/InsertDynamicNumber/BtnInsertDynamicNumber");
            Click(UIManager.Instance.GetExistDlg<DlgDynamicNumberEntry>().transform.Find("ItemGroup").GetChild(1));

            PickFile(InHome("made.3dpx"));
            Click(main, "Titlebar/BtnMenuPanel/BtnSavePanel/BtnSave");
            Set("saved", RunUntil(() => file.FilePath == InHome("made.3dpx") && !FileManager.Instance.GetFileIsDirty(file)));
            Set("made", Kinds(file));
            Set("home", InHome(""));
        }

        // Where the first page's table shows on the screen: its lower left and upper right corners.
        private static string Place(FileInstance file)
        {
            var corners = new Vector3[4];
            ((ItemFormComp)file.GetPage(0).ListItems[1]).FormObjRectTrans.GetWorldCorners(corners);
            return Camera.main.WorldToScreenPoint(corners[0]) + " " + Camera.main.WorldToScreenPoint(corners[2]);
        }

        private static string[] Kinds(FileInstance file)
        {
            return Enumerable.Range(0, file.PageCount).Select(i => string.Join(",", file.GetPage(i).ListItems.Select(item => item.GetType().Name))).ToArray();
        }

        // The second start opens it with the title bar's open button.
        private static void OpenIt()
        {
            string path = InHome("made.3dpx");
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            Application.platform = RuntimePlatform.WindowsPlayer;
            PickFile(path);
            Click(main, "Titlebar/BtnMenuPanel/BtnOpen");
            FileInstance file = null;
            Set("opened", RunUntil(() => (file = FileManager.Instance.GetFile(path)) != null && !FileOpeningCache.Instance.Contains(path)));
            Set("kinds", Kinds(file));
            Set("stands", Place(file));
            // Each item's file, as the cache gives it back, by the source file it holds.
            Set("files", Enumerable.Range(0, file.PageCount).SelectMany(i => file.GetPage(i).ListItems).Where(item => !string.IsNullOrEmpty(item.Data.ResFile))
                .Select(item => new[] { "photo.png", "clip.mp4" }.FirstOrDefault(name => File.Exists(item.Data.AbsolutePath)
                    && File.ReadAllBytes(item.Data.AbsolutePath).SequenceEqual(File.ReadAllBytes(InHome(name))))).ToArray());
            Set("dirty", FileManager.Instance.GetFileIsDirty(file));
            Set("alert", UIManager.Instance.GetExistDlg<DlgAlertBox>() != null);
        }

        [Fact]
        public void ADocumentSavedInOneStartOpensInANewStartWithItsPagesItemsAndFiles()
        {
            // Both starts are the same user's, who has been through the start guides: one roaming folder, whose
            // resource cache the first start's quit cleans.
            string home = null;
            string[] made = null;
            string stood = null;
            Run(MakeAndSave, domain =>
            {
                Assert.True((bool)domain.GetData("saved"));
                made = (string[])domain.GetData("made");
                stood = (string)domain.GetData("stood");
                Assert.NotNull(stood);
                home = (string)domain.GetData("home");
            });
            Assert.Equal(new[] { "ItemImageComp,ItemFormComp", "ItemVideo", "ItemDynamicNumber" }, made);
            Run(OpenIt, domain =>
            {
                Assert.True((bool)domain.GetData("opened"));
                Assert.Equal(made, (string[])domain.GetData("kinds"));
                Assert.Equal(stood, (string)domain.GetData("stands"));
                Assert.Equal(new[] { "photo.png", "clip.mp4" }, (string[])domain.GetData("files"));
                Assert.False((bool)domain.GetData("dirty"));
                Assert.False((bool)domain.GetData("alert"));
            }, home);
        }
    }
}
