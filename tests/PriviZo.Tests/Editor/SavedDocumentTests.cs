using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.PPTFile;
using PriviZo.Tests.Document;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using SylaTec;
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
        private const string DeckVariable = "PRIVIZO_TEST_TABLE_DECK";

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

        // The first start: a picture and a table (by its outer border) dragged by the mouse on the first page, its cells typed
        // in first (a text that wraps, two lines, one line; a 3D text of two lines copied with Ctrl+C, deleted, pasted with
        // Ctrl+V onto a cell pressed once, that cell pressed again and typed), a video and a dynamic number on the next two,
        // inserted from the main window's insert bar, then saved with the title bar's save button.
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
            var table = (ItemFormComp)file.GetPage(0).ListItems[1];
            FormatBarTests.TypeIntoCell(table, 1, 1, "Harbour survey of the northern quay and the old pier at dawn");
            FormatBarTests.TypeIntoCell(table, 2, 2, "Pier\rDock");
            FormatBarTests.TypeIntoCell(table, 1, 3, "Quay");
            Tab(main, "InsertToggle");
            Click(main, Insert + "Top/InsertText/BtnInsertText");
            Input.TypeText("Beacon\rQuay");
            EngineLoop.RunFor(0.2f);
            Keys(KeyCode.Escape);
            Keys(KeyCode.LeftControl, KeyCode.C);
            Keys(KeyCode.Delete);
            ContextMenuTests.Press(0, FormatBarTests.CellOnScreen(table, 2, 3));
            Keys(KeyCode.LeftControl, KeyCode.V);
            Set("pasted", Rows(table));
            ContextMenuTests.Press(0, FormatBarTests.CellOnScreen(table, 2, 3));
            Input.TypeText(" light");
            EngineLoop.RunFor(0.2f);
            Keys(KeyCode.Escape);
            Set("rows", Rows(table));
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
            SaveTheDeck();
        }

        // The deck (PRIVIZO_TEST_TABLE_DECK) opened with the title bar's open button, each page's table dragged by its middle,
        // a text typed on its second page, then saved as deck.3dpx.
        private static void SaveTheDeck()
        {
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            PickFile(Environment.GetEnvironmentVariable(DeckVariable));
            Click(main, "Titlebar/BtnMenuPanel/BtnOpen");
            FileInstance file = null;
            RunUntil(() => (file = FileManager.Instance.CurrentFile).PageCount == 2 && Tables(file).Length == 2);
            var escaped = new System.Collections.Generic.List<string>();
            for (int page = 0; page < 2; page++)
            {
                FileManager.Instance.SwitchCurrentPage(file, page);
                EngineLoop.RunFor(0.5f);
                Vector2 middle = Camera.main.WorldToScreenPoint(file.GetPage(page).ListItems.OfType<ItemFormComp>().Single().Root.transform.position);
                MouseEditTests.DragFromTo(middle, middle + new Vector2(80f, -50f));
                // Escape with the table the drag selected: what it logged, and whether the table is still selected.
                int start = Log.Count;
                Keys(KeyCode.Escape);
                escaped.AddRange(Log.Skip(start).Where(line => line.Contains("Exception")));
                var selected = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                escaped.Add((selected != null && selected.SequenceEqual(file.GetPage(page).ListItems.Where(i => i is ItemFormComp))).ToString());
            }
            Set("escaped", escaped.ToArray());
            Set("defaults", file.GetPage(0).ListItems.Concat(file.GetPage(1).ListItems).OfType<ItemText>().All(t => Sides(t.itemDataText.defaultPadding) == Sides(t.itemDataText.padding)));
            Tab(main, "InsertToggle");
            Click(main, Insert + "Top/InsertText/BtnInsertText");
            Input.TypeText("Typed");
            EngineLoop.RunFor(0.2f);
            Keys(KeyCode.Escape);
            Set("padded", Padded(file));
            PickFile(InHome("deck.3dpx"));
            Click(main, "Titlebar/BtnMenuPanel/BtnSavePanel/BtnSave");
            Set("deckSaved", RunUntil(() => file.FilePath == InHome("deck.3dpx") && !FileManager.Instance.GetFileIsDirty(file)));
            Set("tables", Tables(file));
        }

        // Each table: a picture (its own handler, no cells), its collider's size and its place, and the size of its picture.
        private static string[] Tables(FileInstance file)
        {
            return Enumerable.Range(0, file.PageCount).SelectMany(i => file.GetPage(i).ListItems.OfType<ItemFormComp>()).Select(t => t.itemDataForm.IsSVGForm + " "
                + (t.Root.GetComponent<FormSVGHandler>() != null) + " " + t.VerticalContentList.Count + " " + t.Root.GetComponent<BoxCollider>().size + " " + (Vector2)t.Data.LocalPosition
                + " " + System.Text.RegularExpressions.Regex.Match(t.itemDataForm.svgContent, "viewBox=\"[^\"]*\"").Value).ToArray();
        }

        // Each text's padding, height and line count.
        private static string[] Padded(FileInstance file)
        {
            return Enumerable.Range(0, file.PageCount).SelectMany(i => file.GetPage(i).ListItems.OfType<ItemText>()).Select(t => Sides(t.itemDataText.padding) + " " + t.Height + " " + t.Root.GetComponentInChildren<TextObjectInfo>(true).lineInfos.Count).ToArray();
        }

        private static string Sides(Padding padding)
        {
            return padding.left + "," + padding.right + "," + padding.top + "," + padding.bottom;
        }

        // Where the first page's table shows on the screen: its lower left and upper right corners.
        private static string Place(FileInstance file)
        {
            var corners = new Vector3[4];
            ((ItemFormComp)file.GetPage(0).ListItems[1]).FormObjRectTrans.GetWorldCorners(corners);
            return Camera.main.WorldToScreenPoint(corners[0]) + " " + Camera.main.WorldToScreenPoint(corners[2]);
        }

        // The table's row heights, its size, whether each typed or pasted cell's letters lie within the cell, and the pasted cell's text.
        private static string Rows(ItemFormComp table)
        {
            return string.Join(",", Enumerable.Range(1, table.FormRowCount).Select(row => FormDisplayManager.Instance.GetRealCellHeight(table, row))) + " "
                + ((RectTransform)table.Root.transform).sizeDelta + " " + FormatBarTests.TextInCell(table, 1, 1) + FormatBarTests.TextInCell(table, 2, 2) + FormatBarTests.TextInCell(table, 1, 3)
                + FormatBarTests.TextInCell(table, 2, 3) + " " + ParagraphHelper.GetText(table.VerticalContentDataList[1].FormCellDataList[2].CellFillStr.Text.ParagraphInfo);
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
            Set("rows", Rows((ItemFormComp)file.GetPage(0).ListItems[1]));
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
            Set("tables", Tables(file));
            Set("padded", Padded(file));
        }

        [Fact]
        public void ADocumentSavedInOneStartOpensInANewStartWithItsPagesItemsAndFiles()
        {
            // Both starts are the same user's, who has been through the start guides: one roaming folder, whose
            // resource cache the first start's quit cleans.
            string home = null;
            string[] made = null;
            string stood = null;
            string[] tables = null;
            string[] padded = null;
            string rows = null;
            // PptxImportTests' deck with a table on each slide, written before a started editor's domain loads the document library.
            string deck = DocumentTests.TempPath("tables.pptx");
            PptxDeck.WriteWithTable(deck, 2, 3, 480, 360, 360, 120);
            PptxDeck.AddTable(deck, false, 3, 2, 560, 100, 240, 150);
            Environment.SetEnvironmentVariable(DeckVariable, deck);
            Run(MakeAndSave, domain =>
            {
                Assert.True((bool)domain.GetData("saved"));
                Assert.True((bool)domain.GetData("deckSaved"));
                made = (string[])domain.GetData("made");
                stood = (string)domain.GetData("stood");
                rows = (string)domain.GetData("rows");
                Assert.Equal("72.85938,51.90625,51.90625 (600.0, 176.7) TrueTrueTrueTrue Beacon\nQuay", (string)domain.GetData("pasted"));
                Assert.Equal("72.85938,51.90625,51.90625 (600.0, 176.7) TrueTrueTrueTrue Beacon\nQuay light", rows);
                Assert.NotNull(stood);
                home = (string)domain.GetData("home");
                Assert.True((bool)domain.GetData("deckSaved"));
                tables = (string[])domain.GetData("tables");
                Assert.Equal(new[] { "True", "True" }, (string[])domain.GetData("escaped"));
                Assert.True((bool)domain.GetData("defaults"));
                padded = (string[])domain.GetData("padded");
                Assert.Equal(new[] { "7.2,7.2,3.6,3.6", "20,7.2,3.6,3.6", "10,10,10,10" }, padded.Select(text => text.Split(' ')[0]));
            });
            Assert.Equal(new[] { "ItemImageComp,ItemFormComp", "ItemVideo", "ItemDynamicNumber" }, made);
            Assert.Equal(new[] { "True True 0 (360.0, 120.0, 0.0) (260.0, -200.0) viewBox=\"0 0 360 120\"", "True True 0 (240.0, 150.0, 0.0) (280.0, 45.0) viewBox=\"0 0 240 150\"" }, tables);
            Run(OpenIt, domain =>
            {
                Assert.True((bool)domain.GetData("opened"));
                Assert.Equal(made, (string[])domain.GetData("kinds"));
                Assert.Equal(stood, (string)domain.GetData("stands"));
                Assert.Equal(rows, (string)domain.GetData("rows"));
                Assert.Equal(new[] { "photo.png", "clip.mp4" }, (string[])domain.GetData("files"));
                Assert.False((bool)domain.GetData("dirty"));
                Assert.False((bool)domain.GetData("alert"));
                Assert.Equal(new[] { "Quarterly Report 1 Single True True", "Second page 1 Single | Line two 1.5 OneAndAHalf True True", "Typed 1 Multiple True True" }, (string[])domain.GetData("texts"));
                Assert.Empty((string[])domain.GetData("faults"));
                Assert.Equal(tables, (string[])domain.GetData("tables"));
                Assert.Equal(padded, (string[])domain.GetData("padded"));
            }, home);
        }
    }
}
