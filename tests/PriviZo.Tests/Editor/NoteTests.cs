using EltaTix;
using GalroRo;
using PriviZo.PPTFile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class NoteTests
    {
        private static string[] Notes(FileInstance file)
        {
            return new[] { file.GetPage(0).NoteContent ?? string.Empty, file.GetPage(1).NoteContent ?? string.Empty };
        }

        // On a new second page: the main window's note button opens the note panel, a note is typed, the
        // first page gets one too, then the note menu's delete-all clears both.
        private static void TypeAndDeleteNotes()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            CreatePage(StartMenuBar());
            Transform bottom = UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("BottomPanel");
            MouseClick(bottom.Find("Note_Hide/BtnNote"));
            var input = UIManager.Instance.GetExistDlg<NotePanelView>().transform.Find("DlgNotePanel/ScrollView/ViewPort/InputArea").GetComponent<TMP_InputField>();
            MouseClick(input.textViewport);
            Set("focused", input.isFocused);
            Input.TypeText("first line\rsecondd\b");
            EngineLoop.RunFor(0.5f);
            Set("typed", new[] { Notes(file)[0], Notes(file)[1], input.textComponent.text });
            // A page with a note lights the note button.
            Set("lit", new[] { bottom.Find("Note_Light").gameObject.activeSelf, bottom.Find("Note_Hide").gameObject.activeSelf });

            // The first page's (empty) note is shown when it becomes current.
            FileManager.Instance.SwitchCurrentPage(file, 0);
            EngineLoop.RunFor(0.2f);
            Set("shown", input.text);
            MouseClick(input.textViewport);
            Input.TypeText("first page");
            EngineLoop.RunFor(0.5f);
            Set("both", Notes(file));

            // The arrow opens the note menu and, clicked again, closes it.
            Transform menu = bottom.Find("NoteMenuPanel");
            MouseClick(bottom.Find("Note_Light/BtnArrow"));
            bool opened = menu.gameObject.activeSelf;
            MouseClick(bottom.Find("Note_Light/BtnArrow"));
            Set("menu", new[] { opened, menu.gameObject.activeSelf });
            MouseClick(bottom.Find("Note_Light/BtnArrow"));
            MouseClick(bottom.Find("NoteMenuPanel/DeleteAllNote"));
            MouseClick(UIManager.Instance.GetExistDlg<DlgPopupWindowView>().transform.Find("Panel/WindowDown/BtnConfirm"));
            Set("deleted", new[] { Notes(file)[0], Notes(file)[1], input.text });
            Set("popupClosed", UIManager.Instance.GetExistDlg<DlgPopupWindowView>() == null);
        }

        [Fact]
        public void NotesTypedInTheNotePanelAreStoredOnTheirPagesAndDeleteAllClearsEveryPage()
        {
            Run(TypeAndDeleteNotes, domain =>
            {
                Assert.True((bool)domain.GetData("focused"));
                Assert.Equal(new[] { "", "first line\nsecond", "first line\nsecond" }, (string[])domain.GetData("typed"));
                Assert.Equal(new[] { true, false }, (bool[])domain.GetData("lit"));
                Assert.Equal("", (string)domain.GetData("shown"));
                Assert.Equal(new[] { "first page", "first line\nsecond" }, (string[])domain.GetData("both"));
                Assert.Equal(new[] { true, false }, (bool[])domain.GetData("menu"));
                Assert.Equal(new[] { "", "", "" }, (string[])domain.GetData("deleted"));
                Assert.True((bool)domain.GetData("popupClosed"));
            });
        }

        // A backspace as the keyboard gives it: the key goes down with its character typed, then up.
        private static void Backspace()
        {
            Input.SetKey(KeyCode.Backspace, true);
            Input.TypeText("\b");
            EngineLoop.Frame();
            Input.SetKey(KeyCode.Backspace, false);
            EngineLoop.Frame();
        }

        // A note with a tag at its very start and one not next to it: a backspace after the closing tag's end
        // breaks it, the next one cuts out what is left of that tag, at its place, and then the letter before
        // it, in the note panel and then in the narrow panel its minimise button opens.
        private static void BackspaceAfterTagEnds()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            CreatePage(StartMenuBar());
            Transform bottom = UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("BottomPanel");
            MouseClick(bottom.Find("Note_Hide/BtnNote"));
            Transform view = UIManager.Instance.GetExistDlg<NotePanelView>().transform;
            var input = view.Find("DlgNotePanel/ScrollView/ViewPort/InputArea").GetComponent<TMP_InputField>();
            MouseClick(input.textViewport);
            Input.TypeText("<b>ab</b>c");
            EngineLoop.Frame();
            Backspace();
            Backspace();
            Set("broken", input.text);
            Backspace();
            EngineLoop.RunFor(0.5f);
            Set("full", new[] { input.text, Notes(file)[1] });

            MouseClick(view.Find("DlgNotePanel/BtnMin"));
            FileManager.Instance.SwitchCurrentPage(file, 0);
            EngineLoop.RunFor(0.2f);
            var narrow = view.Find("DlgNoteNarrowPanel/ViewPort/InputField").GetComponent<TMP_InputField>();
            MouseClick(narrow.textViewport);
            Set("narrowFocused", narrow.isFocused);
            Input.TypeText("<i>xy</i>z");
            EngineLoop.Frame();
            Backspace();
            Backspace();
            Backspace();
            EngineLoop.RunFor(0.5f);
            Set("narrow", new[] { narrow.text, Notes(file)[0] });
        }

        [Fact]
        public void BackspaceAfterATagsEndCutsOutOnlyThatTagInBothNotePanels()
        {
            Run(BackspaceAfterTagEnds, domain =>
            {
                Assert.Equal("<b>ab</b", (string)domain.GetData("broken"));
                Assert.Equal(new[] { "<b>a", "<b>a" }, (string[])domain.GetData("full"));
                Assert.True((bool)domain.GetData("narrowFocused"));
                Assert.Equal(new[] { "<i>x", "<i>x" }, (string[])domain.GetData("narrow"));
            });
        }

        // The note panel's corner handle, dragged in, makes the panel smaller and its text box with it.
        private static void ResizeTheNotePanel()
        {
            Transform bottom = UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("BottomPanel");
            MouseClick(bottom.Find("Note_Hide/BtnNote"));
            var panel = (RectTransform)UIManager.Instance.GetExistDlg<NotePanelView>().transform.Find("DlgNotePanel");
            var input = (RectTransform)panel.Find("ScrollView/ViewPort/InputArea");
            Vector2 corner = RectTransformUtility.WorldToScreenPoint(null, panel.Find("DragArea/RightBottom").position);
            MouseEditTests.DragFromTo(corner, corner + new Vector2(-60, 40));
            Set("panel", new[] { panel.sizeDelta.x, panel.sizeDelta.y });
            Set("input", new[] { input.sizeDelta.x, input.sizeDelta.y });
        }

        [Fact]
        public void DraggingTheNotePanelsCornerResizesItsTextBoxWithIt()
        {
            Run(ResizeTheNotePanel, domain =>
            {
                float[] panel = (float[])domain.GetData("panel");
                Assert.True(panel[0] < 400 && panel[1] < 300);
                Assert.Equal(new[] { panel[0] - 36, panel[1] - 54 }, (float[])domain.GetData("input"));
            });
        }
    }
}
