using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using CalsaVoCommon;
using GarreLor;
using ICSharpCode.SharpZipLib.Zip;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Tests.Res;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Document
{
    public class FileAndPageTests
    {
        [Fact]
        public void TheKeyedFactoriesBuildAFileAndAPageFromTheirJson()
        {
            EngineLoop.Reset();
            string soundPath = Path.Combine(Path.GetTempPath(), "privizo-doc-click-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".wav");
            File.WriteAllBytes(soundPath, new byte[] { 82, 73, 70, 70, 7 });
            _ = ResFactoryTests.s_Root.Value;
            string soundId = null;
            ResFactory.Instance.SaveLocalResourceToCache(soundPath, (resDic, error) => soundId = resDic.Keys.Single());
            var fileData = new FileData { sceneThemeId = "theme-1", historyColors = new List<Color32> { new Color32(1, 2, 3, 255) } };
            var pageData = new PageData { panoramaKey = "pano-1" };
            pageData.ActionDatas.Add(new ActionData { itemId = "item-1", soundId = soundId });
            pageData.ActionDatas.Add(new ActionData { itemId = "item-2" });

            var file = (FileInstance)DependencyInjection.Container.ResolveKeyed<IElementFactory>("PPTFile")
                .Create(DataConvertUtility.ConvertInstanceToJsonString(fileData), null);
            var page = (PageInstance)DependencyInjection.Container.ResolveKeyed<IElementFactory>("PPTPage")
                .Create(DataConvertUtility.ConvertInstanceToJsonString(pageData), file.Root);

            Assert.Equal("FileRoot", file.Root.name);
            Assert.Equal("theme-1", file.SceneThemeId);
            Assert.Equal(new[] { new Color32(1, 2, 3, 255) }, file.HistoryColors);
            Assert.Equal("PageRoot", page.Root.name);
            Assert.Same(file.Root.transform, page.Root.transform.parent);
            // The sound of an action is looked up in the resource cache; an action without one keeps no path.
            Assert.Equal(ResFactory.Instance.GetFilePathByResourceId(soundId), page.Actions[0].soundPath);
            Assert.Equal("", page.Actions[1].soundPath);
            Assert.Equal(new List<string> { "pano-1", soundId },
                DependencyInjection.Container.ResolveKeyed<IResourceElement>("PPTPage").GetElementRes(page.Data));
        }

        [Fact]
        public void PagesAreInsertedRemovedAndMovedByIndex()
        {
            EngineLoop.Reset();
            var file = new FileInstance();
            PageInstance a = file.CreateBlankPage(0);
            PageInstance c = file.CreateBlankPage(1);
            PageInstance b = file.CreateBlankPage(1);
            PageInstance d = new PageInstance();

            Assert.False(file.InsertPage(d, 5));
            Assert.Equal(new[] { a, b, c }, Enumerable.Range(0, file.PageCount).Select(file.GetPage));
            Assert.Same(b, file.GetPageById(b.PageID));

            Assert.True(file.MovePage(new List<PageInstance> { a }, new List<int> { 2 }));
            Assert.Equal(new[] { b, c, a }, Enumerable.Range(0, file.PageCount).Select(file.GetPage));

            // Indexes name pages of the list as it was before any of them is removed.
            List<PageInstance> removed = null;
            List<int> removedIndexs = null;
            file.RemovePage(new List<int> { 0, 1, 7 }, ref removed, ref removedIndexs);
            Assert.Equal(new[] { b, c }, removed);
            Assert.Equal(new[] { 0, 1 }, removedIndexs);
            Assert.Equal(1, file.PageCount);
            Assert.Same(a, file.GetPage(0));
        }

        [Fact]
        public void SwappingTheFirstAndLastPageKeepsEveryPage()
        {
            EngineLoop.Reset();
            var file = new FileInstance();
            PageInstance a = file.CreateBlankPage(0);
            PageInstance b = file.CreateBlankPage(1);
            PageInstance c = file.CreateBlankPage(2);

            Assert.True(GalroRo.FileManager.Instance.MovePage(file, new List<PageInstance> { a, c }, new List<int> { 0, 2 }, new List<int> { 2, 0 }));
            Assert.Equal(new[] { c, b, a }, Enumerable.Range(0, file.PageCount).Select(file.GetPage));
        }

        [Fact]
        public void TheLastTenColoursAreKeptNewestFirstIgnoringAlpha()
        {
            var file = new FileInstance();
            for (byte i = 0; i < 11; i++)
            {
                file.RecordHistoryColor(new Color32(i, i, i, 255));
            }
            file.RecordHistoryColor(new Color32(5, 5, 5, 10));

            Assert.Equal(10, file.HistoryColors.Count);
            Assert.Equal(new byte[] { 5, 10, 9, 8, 7, 6, 4, 3, 2, 1 }, file.HistoryColors.Select(c => c.r));
            Assert.All(file.HistoryColors, c => Assert.Equal(255, c.a));
        }

        [Fact]
        public void ThePackageCarriesTheFilesOfThePagesResources()
        {
            EngineLoop.Reset();
            string imagePath = Path.Combine(Path.GetTempPath(), "privizo-doc-backdrop-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".png");
            File.WriteAllBytes(imagePath, new byte[] { 137, 80, 78, 71, 9 });
            _ = ResFactoryTests.s_Root.Value;
            string imageId = null;
            ResFactory.Instance.SaveLocalResourceToCache(imagePath, (resDic, error) => imageId = resDic.Keys.Single());
            string path = DocumentTests.TempPath("backdrop.3dpx");
            using (var events = new AdapterEvents())
            {
                FileInstance file = DocumentTests.NewFile(events.Adapter);
                var page = new PageInstance(new PageData { imageScenePath = imageId });
                file.InsertPage(page, 0);
                events.Adapter.AddPage(file, page, (go, id) => page.PageID = id);

                events.Adapter.Save(file, new List<BaseInstance> { page }, file.SceneThemeId, path);

                using (var zip = new ZipFile(path))
                {
                    ZipEntry entry = zip.Cast<ZipEntry>().Single(e => e.Name.StartsWith("res/" + imageId + "/"));
                    using (var input = zip.GetInputStream(entry))
                    using (var bytes = new MemoryStream())
                    {
                        input.CopyTo(bytes);
                        Assert.Equal(new byte[] { 137, 80, 78, 71, 9 }, bytes.ToArray());
                    }
                }
                events.Adapter.Load(path);
                Assert.True(EngineLoop.RunUntil(() => events.Opened.Count > 0, 5f));
                var opened = (PageInstance)Assert.Single(events.Pages).PageInstance;
                Assert.Equal(imageId, opened.pageData.imageScenePath);
                Assert.Equal(new List<string> { imageId }, opened.Root.GetComponent<CalsaVo.SceneNodeDataComponent>().DataResList);
            }
        }
    }
}
