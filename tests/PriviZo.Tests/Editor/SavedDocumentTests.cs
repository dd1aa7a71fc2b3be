using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.PPTFile;
using PriviZo.Tests.Document;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using SylaTec.LO;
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
        private const string DeckVariable = "PRIVIZO_TEST_SAVED_DECK";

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

            // Then the test's .pptx, opened with the open button and saved as a document.
            bool parsed = false;
            LOParseManager.Instance.OnParseCompletedEvent += (sender, e) => parsed = true;
            PickFile(Environment.GetEnvironmentVariable(DeckVariable));
            Click(main, "Titlebar/BtnMenuPanel/BtnOpen");
            RunUntil(() => parsed);
            FileInstance deck = FileManager.Instance.CurrentFile;
            PickFile(InHome("deck.3dpx"));
            Click(main, "Titlebar/BtnMenuPanel/BtnSavePanel/BtnSave");
            Set("deckSaved", RunUntil(() => deck.FilePath == InHome("deck.3dpx") && !FileManager.Instance.GetFileIsDirty(deck)));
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

            // Then the saved deck, page by page: each text's paragraphs (text, line spacing and its format), whether each
            // line is higher than 0 and the text higher than its padding; and the exceptions its open logged.
            int start = Log.Count;
            path = InHome("deck.3dpx");
            PickFile(path);
            Click(main, "Titlebar/BtnMenuPanel/BtnOpen");
            RunUntil(() => (file = FileManager.Instance.GetFile(path)) != null && !FileOpeningCache.Instance.Contains(path));
            var texts = new System.Collections.Generic.List<string>();
            for (int page = 0; page < file.PageCount; page++)
            {
                FileManager.Instance.SwitchCurrentPage(file, page);
                EngineLoop.Frame();
                texts.AddRange(file.GetPage(page).ListItems.OfType<ItemText>().Select(text => string.Join(" | ", text.ParagraphInfo.Select(p =>
                    string.Concat(p.charInfos.Select(c => c.charStr)).Trim() + " " + p.lineSpacing + " " + p.paragraphExtend.lineSpacingFormat))
                    + " " + text.Root.GetComponentInChildren<TextObjectInfo>().lineInfos.All(line => line.height > 0) + " " + (text.Height > text.VerticalPaddingWidth)));
            }
            Set("texts", texts.ToArray());
            Set("faults", Log.Skip(start).Where(line => line.Contains("Exception")).ToArray());
        }

        [Fact]
        public void ADocumentSavedInOneStartOpensInANewStartWithItsPagesItemsAndFiles()
        {
            // Both starts are the same user's, who has been through the start guides: one roaming folder, whose
            // resource cache the first start's quit cleans.
            string home = null;
            string[] made = null;
            string stood = null;
            // The deck is written here, before a started editor's domain loads the document library (ReportDialogsTests).
            string deck = DocumentTests.TempPath("saved.pptx");
            PptxDeck.Write(deck);
            Environment.SetEnvironmentVariable(DeckVariable, deck);
            Run(MakeAndSave, domain =>
            {
                Assert.True((bool)domain.GetData("saved"));
                Assert.True((bool)domain.GetData("deckSaved"));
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
                Assert.Equal(new[] { "Quarterly Report 1 Single True True", "Second page 1 Single | Line two 1.5 OneAndAHalf True True" }, (string[])domain.GetData("texts"));
                Assert.Empty((string[])domain.GetData("faults"));
            }, home);
        }
    }
}
