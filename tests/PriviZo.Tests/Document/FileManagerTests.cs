using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalroRo;
using GarreLor;
using PriviZo.DataProvider.BaseData;
using PriviZo.ExtendFileData;
using PriviZo.Model;
using PriviZo.Panorama;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Tests.DataProvider;
using PriviZo.Tests.Res;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Document
{
    // Listens to FileManager as the editor's windows do; its events hold handlers weakly.
    internal sealed class FileManagerEvents : IDisposable
    {
        public readonly List<FileOpenedEventArgs> Opened = new List<FileOpenedEventArgs>();
        public readonly List<FileSavedEventArgs> Saved = new List<FileSavedEventArgs>();
        public readonly List<float> SaveProgress = new List<float>();

        public FileManagerEvents()
        {
            FileManager.Instance.OnFileOpenCompeleted += OnOpened;
            FileManager.Instance.OnFileSaveCompeleted += OnSaved;
            FileManager.Instance.OnFileSaveProgressChanged += OnSaveProgress;
        }

        private void OnOpened(object sender, FileOpenedEventArgs e) { Opened.Add(e); }
        private void OnSaved(object sender, FileSavedEventArgs e) { Saved.Add(e); }
        private void OnSaveProgress(object sender, FileSaveProgressEventArgs e) { SaveProgress.Add(e.Progress); }

        public void Dispose()
        {
            FileManager.Instance.OnFileOpenCompeleted -= OnOpened;
            FileManager.Instance.OnFileSaveCompeleted -= OnSaved;
            FileManager.Instance.OnFileSaveProgressChanged -= OnSaveProgress;
        }
    }

    public class FileManagerTests
    {
        // Initialize subscribes FileOeration each time it runs, so it runs once in the process. It
        // moves the process's one resource cache into its directory and sizes the editor's panorama
        // sphere; the resource and panorama tests get theirs back after it.
        internal static readonly Lazy<bool> s_Initialized = new Lazy<bool>(() =>
        {
            string root = ResFactoryTests.s_Root.Value;
            float radius = SceneThemePanoramaMgr.radius;
            float trackOffset = SceneThemePanoramaMgr.trackOffset;
            Vector3 originPosition = SceneThemePanoramaMgr.originPosition;
            FileManager.Instance.Initialize(DocumentTests.TempPath("cache"));
            ResFactory.Instance.ResetCachePath(root);
            SceneThemePanoramaMgr.radius = radius;
            SceneThemePanoramaMgr.trackOffset = trackOffset;
            SceneThemePanoramaMgr.originPosition = originPosition;
            return true;
        });

        private static bool IsHeld(string path)
        {
            try
            {
                File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        [Fact]
        public void ACreatedFileIsSavedClosedAndOpenedAgainWithItsPagesAndItems()
        {
            EngineLoop.Reset();
            BaseInstanceTests.LoadItemTemplate();
            _ = s_Initialized.Value;
            string path = DocumentTests.TempPath("manager.3dpx");
            string objPath = DocumentTests.TempPath("m.obj");
            File.WriteAllText(objPath, "o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            FileManager manager = FileManager.Instance;
            using (var events = new FileManagerEvents())
            {
                manager.Create(true);
                FileInstance file = manager.CurrentFile;
                PageInstance first = file.GetPage(0);
                PageInstance second = manager.CreateBlankPage(file);
                manager.AddItem(file, first, new ItemExtendFile(new ItemDataExtendFile { fileName = "a.txt" }));
                manager.AddItem(file, second, new List<BaseInstance>
                {
                    new ItemExtendFile(new ItemDataExtendFile { fileName = "b.txt" }),
                    new ItemModel(new ItemDataModel { AbsolutePath = objPath, thumbPath = "m.png" })
                });

                manager.Save(file, path);

                Assert.True(Assert.Single(events.Saved).Result);
                // The adapter's progress reaches the editor as a save's, not a backup's: one step a scene, then done.
                Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, events.SaveProgress);
                Assert.Equal(path, file.FilePath);
                Assert.True(IsHeld(path));
                manager.CloseFile(path);
                Assert.False(IsHeld(path));
                Assert.Null(manager.GetFile(path));

                manager.Open(path);
                Assert.True(EngineLoop.RunUntil(() => events.Opened.Count > 0, 5f));

                FileOpenedEventArgs opened = Assert.Single(events.Opened);
                Assert.True(opened.Result);
                Assert.Same(opened.File, manager.CurrentFile);
                Assert.Equal(file.Data.Id, opened.File.Data.Id);
                Assert.Equal(2, opened.File.PageCount);
                Assert.Equal(new[] { first.PageID, second.PageID }, new[] { opened.File.GetPage(0).PageID, opened.File.GetPage(1).PageID });
                Assert.Equal("a.txt", ((ItemDataExtendFile)Assert.Single(opened.File.GetPage(0).ListItems).Data).fileName);
                Assert.Equal(new[] { typeof(ItemExtendFile), typeof(ItemModel) }, opened.File.GetPage(1).ListItems.Select(i => i.GetType()));
                Assert.Equal("m.png", ((ItemDataModel)opened.File.GetPage(1).ListItems[1].Data).thumbPath);
                Assert.True(IsHeld(path));
                manager.CloseFile(opened.File);
                Assert.False(IsHeld(path));
            }
        }

        [Fact]
        public void ASaveWithoutPathFailsAndAFileThatIsNoPackageOpensEmptyWithAFailure()
        {
            EngineLoop.Reset();
            _ = s_Initialized.Value;
            string text = DocumentTests.TempPath("text.3dpx");
            File.WriteAllText(text, "plain text");
            FileManager manager = FileManager.Instance;
            using (var events = new FileManagerEvents())
            {
                manager.Create(false);
                manager.Save(manager.CurrentFile, "");
                Assert.False(Assert.Single(events.Saved).Result);

                // A missing file raises nothing.
                manager.Open(DocumentTests.TempPath("missing.3dpx"));
                EngineLoop.RunFor(0.2f);
                Assert.Empty(events.Opened);

                manager.Open(text);
                Assert.True(EngineLoop.RunUntil(() => events.Opened.Count > 0, 5f));
                FileOpenedEventArgs opened = Assert.Single(events.Opened);
                Assert.False(opened.Result);
                Assert.Equal(0, opened.File.PageCount);
                manager.CloseFile(text);
                Assert.False(IsHeld(text));
            }
        }
    }
}
