using System;
using System.IO;
using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Hyperlink;
using PriviZo.PPTFile;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Dialogs.Views;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Hyperlink
{
    // A link on some characters of a 3D text being edited, from Ctrl+K and the insert bar's button, shown in the
    // text's menu, saved and opened again in a new start, where the mouse resting on a linked character shows its
    // tip and in play a click on it follows the link; on an unlinked character neither.
    public class TextHyperlinkTests
    {
        private const string Bar = "EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/";

        private static string InHome(string name)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), name);
        }

        // The page's text with each character that carries no link shown as '_', and the links' addresses.
        private static string Linked(FileInstance file)
        {
            var chars = file.GetPage(0).ListItems.OfType<ItemText>().Single().ParagraphInfo.SelectMany(p => p.charInfos).ToList();
            return new string(chars.Select(c => c.hasHyperlink ? c.charStr : '_').ToArray()) + " "
                + string.Join(",", chars.Where(c => c.hasHyperlink).Select(c => ((IHyperlinkOpenURLData)c.hyperlinkInfo.hyperlinkData).Url).Distinct());
        }

        // "Harbour map" of a typed text selected with Shift+Left; Ctrl+K opens the link dialog (cancelled), the
        // insert bar's button opens it again and its address is confirmed; the text's menu then; saved.
        private static void LinkAndSave()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            MouseClick(Main.Find("ToggleMenuPanel/InsertToggle"));
            MouseClick(Main.Find(Bar + "Top/InsertText/BtnInsertText"));
            var text = (ItemText)file.CurrentPage.ListItems.Last();
            Input.TypeText("Harbour map and more");
            EngineLoop.RunFor(0.2f);
            for (int i = 0; i < 9; i++)
                Keys(KeyCode.LeftArrow);
            for (int i = 0; i < 11; i++)
                Keys(KeyCode.LeftShift, KeyCode.LeftArrow);
            Keys(KeyCode.LeftControl, KeyCode.K);
            Set("ctrlK", Dlg("DlgHyperlinkMain") != null);
            MouseClick(Dlg("DlgHyperlinkMain").Find("BtnCancel"));
            MouseClick(Main.Find("ToggleMenuPanel/InsertToggle"));
            MouseClick(Main.Find(Bar + "Top/InsertHyperlink/BtnInsertHyperlink"));
            Transform link = Dlg("DlgHyperlinkMain");
            Set("button", link != null);
            MouseClick(link.Find("UrlInput"));
            Input.TypeText("http://127.0.0.1/harbour");
            EngineLoop.Frame();
            MouseClick(link.Find("BtnConfirm"));
            Set("text", text.Text);
            Set("linked", Linked(file));

            Input.mousePosition = Editor.MouseEditTests.LeftPart(text);
            EngineLoop.Frame();
            Input.SetMouseButton(1, true);
            EngineLoop.Frame();
            Input.SetMouseButton(1, false);
            EngineLoop.RunFor(0.2f);
            Transform menu = Dlg("DlgContextMenu");
            Set("rows", menu == null ? new string[0] : menu.Cast<Transform>().Where(row => row.Find("Container/Name") != null)
                .Select(row => row.Find("Container/Name").GetComponent<UnityEngine.UI.Text>().text).ToArray());
            Set("linkRows", new[] { "SETHYPERLINK", "OPENHYPERLINK", "COPYHYPERLINK", "CANCELHYPERLINK" }
                .Select(id => MultiLanguage.MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_" + id)).ToArray());

            PickFile(InHome("harbour.3dpx"));
            Click(Main.Find("Titlebar/BtnMenuPanel/BtnSavePanel/BtnSave"));
            Set("saved", RunUntil(() => file.FilePath == InHome("harbour.3dpx") && !FileManager.Instance.GetFileIsDirty(file)));
            Set("home", InHome(""));
        }

        // The middle of the text's character at index on the screen, from the text's layout.
        private static Vector2 OnChar(FileInstance file, int index)
        {
            TextObjectInfo info = file.GetPage(0).ListItems.OfType<ItemText>().Single().Root.GetComponent<TextObjectInfo>();
            WordInfo word = info.lineInfos.SelectMany(l => l.wordInfos).ElementAt(index);
            Vector3 local = info.addPos + new Vector3(word.positionX + word.meshOffset.x + word.width * 0.5f, word.positionY + word.meshOffset.y + word.height * 0.5f, 0);
            return Camera.main.WorldToScreenPoint(info.transform.TransformPoint(local));
        }

        // The file opened; the mouse rests on "map", then on "more"; in play each is clicked, the linked one first.
        private static void Reopen()
        {
            int start = Log.Count;
            string path = InHome("harbour.3dpx");
            PickFile(path);
            Click(Main.Find("Titlebar/BtnMenuPanel/BtnOpen"));
            FileInstance file = null;
            Set("opened", RunUntil(() => (file = FileManager.Instance.GetFile(path)) != null && !FileOpeningCache.Instance.Contains(path)));
            Set("linked", Linked(file));

            Input.mousePosition = OnChar(file, 9);
            EngineLoop.RunFor(1.2f);
            Set("tipOnLink", CharHyperlinkTests.Tip());
            Input.mousePosition = OnChar(file, 17);
            EngineLoop.RunFor(1.2f);
            Set("tipOff", CharHyperlinkTests.Tip());

            MouseClick(Main.Find("Titlebar/BtnMenuPanel/BtnPlay"));
            EngineLoop.RunFor(1f);
            Editor.ContextMenuTests.Press(0, OnChar(file, 9));
            Set("clicked", string.Concat(file.GetPage(0).ListItems.OfType<ItemText>().Single().ParagraphInfo
                .SelectMany(p => p.charInfos).Select(c => c.hyperlinkInfo.isClicked ? '1' : '0')));
            // A click off a link turns the page (here to the show's end).
            Editor.ContextMenuTests.Press(0, OnChar(file, 17));
            Set("followed", Log.Skip(start).Count(l => l.Contains("开始执行网址超链接")));
        }

        // "map" of a typed text linked from Ctrl+K; the mouse passes over it for two frames on its way to "more".
        private static void PassOverALink()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            MouseClick(Main.Find("ToggleMenuPanel/InsertToggle"));
            MouseClick(Main.Find(Bar + "Top/InsertText/BtnInsertText"));
            Input.TypeText("Harbour map and more");
            EngineLoop.RunFor(0.2f);
            for (int i = 0; i < 9; i++)
                Keys(KeyCode.LeftArrow);
            for (int i = 0; i < 3; i++)
                Keys(KeyCode.LeftShift, KeyCode.LeftArrow);
            Keys(KeyCode.LeftControl, KeyCode.K);
            Transform link = Dlg("DlgHyperlinkMain");
            MouseClick(link.Find("UrlInput"));
            Input.TypeText("http://127.0.0.1/harbour");
            EngineLoop.Frame();
            MouseClick(link.Find("BtnConfirm"));

            Input.mousePosition = OnChar(file, 9);
            EngineLoop.Frame();
            EngineLoop.Frame();
            Input.mousePosition = OnChar(file, 17);
            EngineLoop.RunFor(1.2f);
            Set("linked", Linked(file));
            Set("tip", CharHyperlinkTests.Tip());
        }

        [Fact]
        public void TheMousePassingOverALinkLeavesNoTip()
        {
            Run(PassOverALink, domain =>
            {
                Assert.Equal("________map_________ http://127.0.0.1/harbour", (string)domain.GetData("linked"));
                Assert.Null((string)domain.GetData("tip"));
            });
        }

        [Fact]
        public void CharactersOfAnEditedTextTakeALinkThatItsMenuShowsAndANewStartOpens()
        {
            // The second start is the same user's, in the first start's roaming folder.
            string home = null;
            Run(LinkAndSave, domain =>
            {
                Assert.True((bool)domain.GetData("ctrlK"));
                Assert.True((bool)domain.GetData("button"));
                Assert.Equal("Harbour map and more", (string)domain.GetData("text"));
                Assert.Equal("Harbour map_________ http://127.0.0.1/harbour", (string)domain.GetData("linked"));
                string[] rows = (string[])domain.GetData("rows");
                Assert.Equal((string[])domain.GetData("linkRows"), rows.Skip(rows.Length - 4));
                Assert.True((bool)domain.GetData("saved"));
                home = (string)domain.GetData("home");
            });
            Run(Reopen, domain =>
            {
                Assert.True((bool)domain.GetData("opened"));
                Assert.Equal("Harbour map_________ http://127.0.0.1/harbour", (string)domain.GetData("linked"));
                Assert.Equal("http://127.0.0.1/harbour\n按住Crtl并单击可访问链接", (string)domain.GetData("tipOnLink"));
                Assert.Null((string)domain.GetData("tipOff"));
                Assert.Equal("00000000010000000000", (string)domain.GetData("clicked"));
                Assert.Equal(1, (int)domain.GetData("followed"));
            }, home);
        }
    }
}
