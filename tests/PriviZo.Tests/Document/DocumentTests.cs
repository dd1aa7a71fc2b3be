using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using ObleRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.ExtendFileData;
using PriviZo.Model;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Tests.DataProvider;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Document
{
    public class DocumentTests
    {
        // A document built as FileManager and FileOeration build one: each instance gets its scene
        // node from the adapter, and the node's guid becomes its id.
        internal static FileInstance NewFile(IFileAdapter adapter)
        {
            var file = new FileInstance();
            adapter.AddFile(file, (go, id) => { file.Root = go; file.Data.Id = id; });
            return file;
        }

        internal static PageInstance NewPage(IFileAdapter adapter, FileInstance file, int index)
        {
            PageInstance page = file.CreateBlankPage(index);
            adapter.AddPage(file, page, (go, id) => { page.Root = go; page.Data.Id = id; page.PageID = id; });
            return page;
        }

        internal static T NewItem<T>(IFileAdapter adapter, PageInstance page, T item) where T : BaseInstance
        {
            page.AddItem(item, "");
            adapter.AddItem(page, item, (go, id) => item.Data.Id = id);
            return item;
        }

        internal static string TempPath(string name)
        {
            return Path.Combine(Path.GetTempPath(), "privizo-doc-" + Guid.NewGuid().ToString("N") + "-" + name);
        }

        private static AdapterEvents Open(AdapterEvents events, string path)
        {
            events.Adapter.Load(path);
            Assert.True(EngineLoop.RunUntil(() => events.Opened.Count > 0, 5f));
            return events;
        }

        [Fact]
        public void AFileWithTwoPagesAndSeveralKindsOfItemOpensAgainAsItWasSaved()
        {
            EngineLoop.Reset();
            BaseInstanceTests.LoadItemTemplate();
            string objPath = TempPath("cube.obj");
            File.WriteAllText(objPath, "o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            string path = TempPath("two-pages.3dpx");
            using (var events = new AdapterEvents())
            {
                FileInstance file = NewFile(events.Adapter);
                file.RecordHistoryColor(new Color32(10, 20, 30, 128));
                file.RecordHistoryColor(new Color32(200, 0, 0, 255));
                PageInstance first = NewPage(events.Adapter, file, 0);
                PageInstance second = NewPage(events.Adapter, file, 1);
                first.pageData.Width = 1920f;
                second.pageData.Height = 1080f;
                var note = NewItem(events.Adapter, first, new ItemExtendFile(new ItemDataExtendFile { fileName = "plan.docx", LocalPosition = new Vector3(1f, 2f, 3f) }));
                var report = NewItem(events.Adapter, first, new ItemExtendFile(new ItemDataExtendFile { fileName = "report.pdf" }));
                var model = NewItem(events.Adapter, second, new ItemModel(new ItemDataModel { AbsolutePath = objPath, thumbPath = "cube.png", nTotalNum = 2 }));
                first.AddAction(new List<ActionData> { ActionModule.Instance.CreateAction(report.Data.Id, ActionTypeID.None) });

                events.Adapter.Save(file, new List<BaseInstance> { first, second }, file.SceneThemeId, path);

                Assert.True(Assert.Single(events.Saved).Result);
                Open(events, path);

                FileOpenCompeletedEventArgs opened = Assert.Single(events.Opened);
                Assert.True(opened.Result);
                var openedFile = Assert.IsType<FileInstance>(opened.FileInstance);
                Assert.NotSame(file, openedFile);
                Assert.Equal(file.Data.Id, openedFile.Data.Id);
                Assert.Equal(new[] { new Color32(200, 0, 0, 255), new Color32(10, 20, 30, 255) }, openedFile.HistoryColors);

                Assert.Equal(new[] { 0, 1 }, events.Pages.Select(e => e.PageIndex));
                Assert.All(events.Pages, e => Assert.True(e.Result));
                var page1 = Assert.IsType<PageInstance>(events.Pages[0].PageInstance);
                var page2 = Assert.IsType<PageInstance>(events.Pages[1].PageInstance);
                Assert.Equal(first.PageID, page1.PageID);
                Assert.Equal(1920f, page1.pageData.Width);
                Assert.Equal(1080f, page2.pageData.Height);
                Assert.Same(openedFile.Root.transform, page1.Root.transform.parent.parent);
                ActionData action = Assert.Single(page1.Actions);
                Assert.Equal(report.Data.Id, action.itemId);

                Assert.Equal(2, events.Items.Count);
                Assert.Same(page1, events.Items[0].PageInstance);
                Assert.Equal(new[] { "plan.docx", "report.pdf" }, events.Items[0].Items.Select(i => ((ItemDataExtendFile)i.Data).fileName));
                Assert.Equal(new[] { note.Data.Id, report.Data.Id }, events.Items[0].Items.Select(i => i.Data.Id));
                BaseInstance openedNote = events.Items[0].Items[0];
                Assert.Same(page1.Root.transform, openedNote.Root.transform.parent.parent);
                Assert.Equal(new Vector3(1f, 2f, 3f), openedNote.Root.transform.localPosition);
                var openedModel = Assert.IsType<ItemModel>(Assert.Single(events.Items[1].Items));
                Assert.Equal(model.Data.Id, openedModel.Data.Id);
                Assert.Equal(objPath, openedModel.ItemModelData.AbsolutePath);
                Assert.Equal("cube.png", openedModel.ItemModelData.thumbPath);
                Assert.Equal(2, openedModel.ItemModelData.nTotalNum);
            }
        }

        [Fact]
        public void AFileThatIsMissingOrIsNoPackageFailsToOpen()
        {
            EngineLoop.Reset();
            string text = TempPath("notes.3dpx");
            File.WriteAllText(text, "not a package");
            string emptyZip = TempPath("empty.3dpx");
            using (var zip = new ZipOutputStream(File.Create(emptyZip)))
            {
                zip.PutNextEntry(new ZipEntry("readme.txt"));
                zip.WriteByte(65);
            }
            using (var events = new AdapterEvents())
            {
                // A missing path is answered at once, without queueing an open.
                events.Adapter.Load(TempPath("missing.3dpx"));
                Assert.False(Assert.Single(events.Opened).Result);

                foreach (string path in new[] { text, emptyZip })
                {
                    events.Opened.Clear();
                    Open(events, path);
                    FileOpenCompeletedEventArgs opened = Assert.Single(events.Opened);
                    Assert.Equal(path, opened.FilePath);
                    Assert.False(opened.Result);
                    Assert.Null(opened.FileInstance);
                }
                Assert.Empty(events.Pages);
            }
        }

        [Fact]
        public void OpeningAFileThatIsStillQueuedOpensItOnce()
        {
            EngineLoop.Reset();
            string path = TempPath("twice.3dpx");
            using (var events = new AdapterEvents())
            {
                FileInstance file = NewFile(events.Adapter);
                NewPage(events.Adapter, file, 0);
                events.Adapter.Save(file, new List<BaseInstance> { file.GetPage(0) }, file.SceneThemeId, path);

                events.Adapter.Load(path);
                Open(events, path);
                EngineLoop.RunFor(0.5f);

                Assert.True(Assert.Single(events.Opened).Result);
                Assert.Single(events.Pages);
            }
        }

        [Fact]
        public void DeletedItemsAndPagesAreNotSaved()
        {
            EngineLoop.Reset();
            BaseInstanceTests.LoadItemTemplate();
            string path = TempPath("deleted.3dpx");
            using (var events = new AdapterEvents())
            {
                FileInstance file = NewFile(events.Adapter);
                PageInstance kept = NewPage(events.Adapter, file, 0);
                PageInstance dropped = NewPage(events.Adapter, file, 1);
                NewItem(events.Adapter, dropped, new ItemExtendFile(new ItemDataExtendFile { fileName = "gone.txt" }));
                var keptItem = NewItem(events.Adapter, kept, new ItemExtendFile(new ItemDataExtendFile { fileName = "kept.txt" }));
                var removed = NewItem(events.Adapter, kept, new ItemExtendFile(new ItemDataExtendFile { fileName = "removed.txt" }));

                events.Adapter.DeleteItem(kept, removed);
                events.Adapter.DeletePage(dropped);
                events.Adapter.Save(file, new List<BaseInstance> { kept, dropped }, file.SceneThemeId, path);
                Open(events, path);

                Assert.True(Assert.Single(events.Opened).Result);
                Assert.Equal(kept.PageID, ((PageInstance)Assert.Single(events.Pages).PageInstance).PageID);
                Assert.Equal(keptItem.Data.Id, Assert.Single(Assert.Single(events.Items).Items).Data.Id);
            }
        }
    }
}
