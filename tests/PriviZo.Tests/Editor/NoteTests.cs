using EltaTix;
using GalroRo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    public class NoteTests
    {
        private const string Input = "DlgNotePanel/ScrollView/ViewPort/InputArea";

        // The main window's bottom panel with its note buttons (dlgmain.ab), handed to the note manager as
        // DlgMain's OnEnter does; the note panel opens beside the right container.
        private static Transform EnterNote()
        {
            var main = new GameObject("DlgMain", typeof(RectTransform)).transform;
            Transform bottom = EditSession.Node(main, "BottomPanel").transform;
            foreach (string toggle in new[] { "Note_Hide/BtnNote", "Note_Hide/BtnArrow", "Note_Light/BtnNote", "Note_Light/BtnArrow", "NoteMenuPanel/ShowOrHideNote" })
            {
                // The note toggles start on (the panel hidden), the arrows off (the menu closed).
                EditSession.Node(bottom, toggle, typeof(Toggle)).GetComponent<Toggle>().isOn = !toggle.EndsWith("BtnArrow");
                EditSession.Node(bottom, toggle + "/Background", typeof(Image));
                EditSession.Node(bottom, toggle + "/Background/Icon", typeof(Image));
                EditSession.Node(bottom, toggle + "/Background/Checkmark", typeof(Image));
            }
            foreach (string button in new[] { "NoteMenuPanel/DeleteCurNote", "NoteMenuPanel/DeleteAllNote" })
            {
                EditSession.Node(bottom, button, typeof(Image), typeof(Button));
                EditSession.Node(bottom, button + "/Label", typeof(Text));
            }
            NoteManager.Instance.EnterNote(bottom, EditSession.Node(main, "OptionPanel/Right").transform);
            return bottom;
        }

        private static void ExitNote()
        {
            UIManager.Instance.Close<NotePanelView>();
            NoteManager.Instance.ExitNote();
        }

        private static void Click(GameObject target)
        {
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        [Fact]
        public void NoteTypedInTheNotePanelIsStoredOnTheCurrentPage()
        {
            using (var session = new EditSession("note"))
            {
                Transform bottom = EnterNote();
                try
                {
                    Click(bottom.Find("Note_Hide/BtnNote").gameObject);
                    var view = UIManager.Instance.GetExistDlg<NotePanelView>();
                    Assert.NotNull(view);
                    var input = view.transform.Find(Input).GetComponent<TMP_InputField>();
                    ExecuteEvents.Execute(input.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
                    Assert.True(input.isFocused);

                    UnityEngine.Input.TypeText("first line\rsecondd\b");
                    EngineLoop.RunFor(0.5f);

                    Assert.Equal("first line\nsecond", session.File.CurrentPage.NoteContent);
                    Assert.Equal("first line\nsecond", input.textComponent.text);
                    Assert.Equal(string.Empty, session.File.GetPage(0).NoteContent ?? string.Empty);
                    // A page with a note lights the note button.
                    Assert.True(bottom.Find("Note_Light").gameObject.activeSelf);
                    Assert.False(bottom.Find("Note_Hide").gameObject.activeSelf);

                    // The first page's (empty) note is shown when it becomes current, and the typed one again after.
                    FileManager.Instance.SwitchCurrentPage(session.File, 0);
                    EngineLoop.RunFor(0.2f);
                    Assert.Equal(string.Empty, input.text);
                    FileManager.Instance.SwitchCurrentPage(session.File, 1);
                    EngineLoop.RunFor(0.2f);
                    Assert.Equal("first line\nsecond", input.text);
                }
                finally
                {
                    ExitNote();
                }
            }
        }

        [Fact]
        public void DeletingAllNotesFromTheNoteMenuClearsEveryPage()
        {
            using (var session = new EditSession("notes"))
            {
                Transform bottom = EnterNote();
                try
                {
                    Click(bottom.Find("Note_Hide/BtnNote").gameObject);
                    var input = UIManager.Instance.GetExistDlg<NotePanelView>().transform.Find(Input).GetComponent<TMP_InputField>();
                    ExecuteEvents.Execute(input.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
                    UnityEngine.Input.TypeText("second page");
                    EngineLoop.RunFor(0.5f);
                    FileManager.Instance.SwitchCurrentPage(session.File, 0);
                    ExecuteEvents.Execute(input.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
                    UnityEngine.Input.TypeText("first page");
                    EngineLoop.RunFor(0.5f);
                    Assert.Equal(new[] { "first page", "second page" }, new[] { session.File.GetPage(0).NoteContent, session.File.GetPage(1).NoteContent });

                    var deleteAll = bottom.Find("NoteMenuPanel/DeleteAllNote").GetComponent<Button>();
                    Assert.True(deleteAll.interactable);
                    Click(bottom.Find("Note_Light/BtnArrow").gameObject);
                    Click(deleteAll.gameObject);
                    var popup = UIManager.Instance.GetExistDlg<DlgPopupWindowView>();
                    Assert.NotNull(popup);
                    Click(popup.transform.Find("Panel/WindowDown/BtnConfirm").gameObject);

                    Assert.Equal(new[] { "", "" }, new[] { session.File.GetPage(0).NoteContent, session.File.GetPage(1).NoteContent });
                    Assert.Equal(string.Empty, input.text);
                    Assert.Null(UIManager.Instance.GetExistDlg<DlgPopupWindowView>());
                }
                finally
                {
                    ExitNote();
                }
            }
        }
    }
}
