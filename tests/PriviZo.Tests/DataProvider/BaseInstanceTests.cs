using System.IO;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ExtendFileData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.DataProvider
{
    public class BaseInstanceTests
    {
        // The item template as the drag-file plug-in's dragfile.ab holds it: the icon and the name under the root.
        private const string Bundle = "{\"bundle\":\"test-dragfile.ab\",\"assets\":[{\"name\":\"ItemDragExternalFile\",\"type\":\"GameObject\"," +
            "\"children\":[{\"name\":\"IconImg\",\"components\":[{\"type\":\"UnityEngine.UI.RawImage\"}]},{\"name\":\"FileName\",\"components\":[{\"type\":\"UnityEngine.UI.Text\"}]}]}]}";

        // What DragFileModule.Initialize (PriviZoDragFilePlugin/) does with the bundle under StreamingAssets.
        internal static void LoadItemTemplate()
        {
            string dir = Path.Combine(Path.GetTempPath(), "privizo-dragfile-" + System.Diagnostics.Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "dragfile.ab"), Bundle);
            ExtendFileDataModule.Initialize(Path.Combine(dir, "dragfile.ab"));
        }

        [Fact]
        public void ExtendFileElementIsCreatedUnderItsPageAndDestroyedAsDragFileFactoryDoes()
        {
            EngineLoop.Reset();
            LoadItemTemplate();

            var saved = new ItemDataExtendFile { fileName = "averyverylongreport.docx", LocalPosition = new Vector3(1f, 2f, 3f) };
            string buildParam = DataConvertUtility.ConvertInstanceToJsonString(saved);
            var page = new GameObject("page");
            page.transform.position = new Vector3(10f, 0f, 0f);

            // DragFileFactory.Create: the data from the build string, then Create under the parent.
            var item = new ItemExtendFile(buildParam.ConvertJsonStringToInstance<ItemDataExtendFile>());
            item.Create(page);

            Assert.Same(page.transform, item.Root.transform.parent);
            Assert.Equal(new Vector3(1f, 2f, 3f), item.Root.transform.localPosition);
            Assert.Equal("averyveryl...ort.docx", item.Root.transform.Find("FileName").GetComponent<Text>().text);
            Assert.Equal(saved.Id, item.Data.Id);

            item.Destroy();
            EngineLoop.Frame();
            Assert.True(item.Root == null);
            Assert.Equal(0, page.transform.childCount);
        }
    }
}
