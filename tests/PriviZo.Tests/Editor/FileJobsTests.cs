using System;
using System.IO;
using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.PPTFile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class FileJobsTests
    {
        // The start bar's open button, with the pick the (Windows) file dialog answers.
        private static void OpenWithTheStartBar(MonoBehaviour startBar, string path)
        {
            PickFile(path);
            Application.platform = RuntimePlatform.WindowsPlayer;
            try
            {
                Click(startBar, "LeftContainer/EditCommonPanel/BtnOpenPanel/BtnOpen");
            }
            finally
            {
                Application.platform = RuntimePlatform.LinuxPlayer;
            }
        }

        // The title bar's save menu, opened with its more button, and the menu's button.
        private static void SaveMenu(string button)
        {
            Click(UIManager.Instance.GetExistDlg<DlgMain>(), "Titlebar/BtnMenuPanel/BtnSavePanel/BtnSaveMore");
            Click(UIManager.Instance.GetExistDlg(EditorType("DlgSaveMenu")), button);
        }

        private static bool Opened(string path)
        {
            // The editor keeps the path among the files opening until the open completes.
            return EngineLoop.RunUntil(() => FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.FilePath == path
                && !FileOpeningCache.Instance.Contains(path), 5f);
        }

        private static void SaveOpenEditSaveReopen()
        {
            string path = TempPath("two-pages.3dpx");
            MonoBehaviour startBar = StartMenuBar();
            MonoBehaviour tabs = FileTabList();
            FileInstance file = FileManager.Instance.CurrentFile;
            // A second page after the first, and an item on each.
            CreatePage(startBar);
            FileManager.Instance.AddItem(file, file.GetPage(0), ExtendFile("a.txt"));
            FileManager.Instance.AddItem(file, file.GetPage(1), ExtendFile("b.txt"));
            string[] ids = PageIds(file);

            // Save as, from the title bar's save menu: the dialog gives the path without its extension.
            PickFile(path.Substring(0, path.Length - ".3dpx".Length));
            SaveMenu("BtnSaveAs");
            Set("savedAs", File.Exists(path) && file.FilePath == path);
            Set("dirtyAfterSave", FileManager.Instance.GetFileIsDirty(file));
            Click(Tab(tabs, file).Find("BtnClose"));
            Set("closed", FileManager.Instance.GetFile(path) == null && UIManager.Instance.GetExistDlg<DlgAlertBox>() == null);

            OpenWithTheStartBar(startBar, path);
            Set("opened", Opened(path));
            file = FileManager.Instance.CurrentFile;
            Set("openedIds", PageIds(file));
            Set("openedItems", Items(file));

            // An edit: a new page after the current (first) one. The save menu's save writes it to the
            // file's path, asking for none.
            CreatePage(startBar);
            Set("dirtyAfterEdit", FileManager.Instance.GetFileIsDirty(file));
            SaveMenu("BtnSave");
            EngineLoop.Frames(2);
            Set("dirtyAfterSecondSave", FileManager.Instance.GetFileIsDirty(file));
            string[] editedIds = PageIds(file);
            FileManager.Instance.CloseFile(file);

            OpenWithTheStartBar(startBar, path);
            Set("reopened", Opened(path));
            Set("ids", ids);
            Set("editedIds", editedIds);
            Set("reopenedIds", PageIds(FileManager.Instance.CurrentFile));
            Set("reopenedItems", Items(FileManager.Instance.CurrentFile));
        }

        [Fact]
        public void AFileOfTwoPagesIsSavedAsClosedOpenedEditedSavedAndReopenedWithItsContent()
        {
            Run(SaveOpenEditSaveReopen, domain =>
            {
                string[] ids = (string[])domain.GetData("ids");
                Assert.True((bool)domain.GetData("savedAs"));
                Assert.False((bool)domain.GetData("dirtyAfterSave"));
                // Clean: closed without a question.
                Assert.True((bool)domain.GetData("closed"));
                Assert.True((bool)domain.GetData("opened"));
                Assert.Equal(ids, (string[])domain.GetData("openedIds"));
                Assert.Equal(new[] { new[] { "a.txt" }, new[] { "b.txt" } }, (string[][])domain.GetData("openedItems"));
                Assert.True((bool)domain.GetData("dirtyAfterEdit"));
                Assert.False((bool)domain.GetData("dirtyAfterSecondSave"));
                Assert.True((bool)domain.GetData("reopened"));
                string[] editedIds = (string[])domain.GetData("editedIds");
                Assert.Equal(3, editedIds.Length);
                Assert.Equal(editedIds, (string[])domain.GetData("reopenedIds"));
                Assert.Equal(new[] { ids[0], ids[1] }, new[] { editedIds[0], editedIds[2] });
                Assert.Equal(new[] { new[] { "a.txt" }, new string[0], new[] { "b.txt" } }, (string[][])domain.GetData("reopenedItems"));
            });
        }

        private static void CloseADirtyFile()
        {
            string path = TempPath("dirty.3dpx");
            MonoBehaviour startBar = StartMenuBar();
            MonoBehaviour tabs = FileTabList();
            FileInstance file = FileManager.Instance.CurrentFile;
            CreatePage(startBar);
            Set("dirty", FileManager.Instance.GetFileIsDirty(file));

            // Cancel: the question goes, the file stays open.
            Click(Tab(tabs, file).Find("BtnClose"));
            DlgAlertBox alert = UIManager.Instance.GetExistDlg<DlgAlertBox>();
            Set("asked", alert != null && alert.gameObject.activeSelf);
            Click(alert, "Buttons/BtnRight");
            Set("openAfterCancel", FileManager.Instance.GetFileIndex(file) >= 0 && UIManager.Instance.GetExistDlg<DlgAlertBox>() == null);

            // Yes: saved where the dialog says, then closed.
            Click(Tab(tabs, file).Find("BtnClose"));
            PickFile(path);
            Click(UIManager.Instance.GetExistDlg<DlgAlertBox>(), "Buttons/BtnLeft");
            Set("savedAndClosed", File.Exists(path) && FileManager.Instance.GetFileIndex(file) < 0);
        }

        [Fact]
        public void ADirtyFileAsksBeforeClosingCancelKeepsItAndYesSavesItFirst()
        {
            Run(CloseADirtyFile, domain =>
            {
                Assert.True((bool)domain.GetData("dirty"));
                Assert.True((bool)domain.GetData("asked"));
                Assert.True((bool)domain.GetData("openAfterCancel"));
                Assert.True((bool)domain.GetData("savedAndClosed"));
            });
        }

        private static void CloseAllFromATabsMenu()
        {
            MonoBehaviour startBar = StartMenuBar();
            MonoBehaviour tabs = FileTabList();
            FileInstance clean = FileManager.Instance.CurrentFile;
            // A second file, as the title bar's add button makes it, with an unsaved new page.
            FileManager.Instance.Create(true);
            FileInstance dirty = FileManager.Instance.CurrentFile;
            CreatePage(startBar);

            MouseClick(Tab(tabs, clean), 1);
            MouseClick(MenuRow("关闭所有文档"));
            EngineLoop.Frames(3);
            DlgAlertBox alert = UIManager.Instance.GetExistDlg<DlgAlertBox>();
            Set("cleanClosed", FileManager.Instance.GetFileIndex(clean) < 0);
            Set("askedForDirty", alert != null && alert.gameObject.activeSelf);
            // No: closed without saving.
            Click(alert, "Buttons/BtnCenter");
            EngineLoop.Frames(3);
            Set("dirtyClosed", FileManager.Instance.GetFileIndex(dirty) < 0 && string.IsNullOrEmpty(dirty.FilePath));
        }

        [Fact]
        public void CloseAllOnATabsMenuClosesACleanFileAndAsksForTheDirtyOne()
        {
            Run(CloseAllFromATabsMenu, domain =>
            {
                Assert.True((bool)domain.GetData("cleanClosed"));
                Assert.True((bool)domain.GetData("askedForDirty"));
                Assert.True((bool)domain.GetData("dirtyClosed"));
            });
        }

        private static void SaveAllFromATabsMenu()
        {
            string first = TempPath("first.3dpx"), second = TempPath("second.3dpx");
            MonoBehaviour startBar = StartMenuBar();
            MonoBehaviour tabs = FileTabList();
            FileInstance saved = FileManager.Instance.CurrentFile;
            PickFile(first);
            SaveMenu("BtnSaveAs");
            CreatePage(startBar);
            long size = new FileInfo(first).Length;
            FileManager.Instance.Create(true);
            FileInstance unsaved = FileManager.Instance.CurrentFile;

            // The saved file goes to its path, the unsaved one to the path its dialog gives.
            PickFile(second);
            MouseClick(Tab(tabs, unsaved), 1);
            MouseClick(MenuRow("保存所有文档"));
            EngineLoop.Frames(3);
            Set("firstRewritten", new FileInfo(first).Length != size && !FileManager.Instance.GetFileIsDirty(saved));
            Set("secondSaved", File.Exists(second) && unsaved.FilePath == second);
        }

        [Fact]
        public void SaveAllOnATabsMenuSavesAChangedFileToItsPathAndAsksWhereForANewOne()
        {
            Run(SaveAllFromATabsMenu, domain =>
            {
                Assert.True((bool)domain.GetData("firstRewritten"));
                Assert.True((bool)domain.GetData("secondSaved"));
            });
        }

        private static void OpenWhatCannotBeOpened()
        {
            MonoBehaviour startBar = StartMenuBar();
            int files = FileManager.Instance.FileCount;
            string missing = TempPath("missing.3dpx");
            OpenWithTheStartBar(startBar, missing);
            DlgToast toast = UIManager.Instance.GetExistDlg<DlgToast>();
            Set("toast", toast == null ? null : toast.transform.Find("Content").GetComponent<Text>().text);
            Set("missingOpened", FileManager.Instance.FileCount != files || FileManager.Instance.GetFile(missing) != null);

            // A file the dialog's filter does not list is refused as the dialog's cancel is.
            string text = TempPath("notes.txt");
            File.WriteAllText(text, "notes");
            OpenWithTheStartBar(startBar, text);
            EngineLoop.RunFor(0.5f);
            Set("textOpened", FileManager.Instance.FileCount != files);
        }

        [Fact]
        public void AMissingFileIsReportedAndAFileOfAnotherTypeIsNotOpened()
        {
            Run(OpenWhatCannotBeOpened, domain =>
            {
                Assert.Equal("本地文件不存在", (string)domain.GetData("toast"));
                Assert.False((bool)domain.GetData("missingOpened"));
                Assert.False((bool)domain.GetData("textOpened"));
            });
        }
    }
}
