using System;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ExtendFileData;
using RenleNix.TomatoModule;
using Tomato.Modularity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.DragFile
{
    // The external-file element as the editor makes it: the module of PriviZoDragFilePlugin/ started
    // by the module loader with the shipped StreamingAssets/ThirdPlugins/DragFile/dragfile.ab, its
    // factory by the key "ItemExtendFile" from the container.
    public class DragFileTests
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dragfile-" + Guid.NewGuid().ToString("N"));

        public DragFileTests()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(dir);
            var catalog = new StaticModuleCatalog();
            catalog.Load();
            ModuleInfo info = catalog.Modules.Single(m => m.ModuleName == "DragFilePlugin");
            var builder = new ContainerBuilder();
            builder.RegisterType(Type.GetType(info.ModuleType, true));
            new StaticLoadModuleInitializer(builder.Build()).Initialize(info, null);
        }

        private static IElementFactory Factory
        {
            get { return DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemExtendFile"); }
        }

        private string Write(string name, string text, bool executable)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            if (executable)
            {
                using (var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("chmod", "+x \"" + path + "\"") { UseShellExecute = false }))
                    p.WaitForExit();
            }
            return path;
        }

        private static string Build(string path)
        {
            var data = new ItemDataExtendFile { AbsolutePath = path, fileName = Path.GetFileName(path), LocalPosition = new Vector3(1f, 2f, 0f) };
            return DataConvertUtility.ConvertInstanceToJsonString(data);
        }

        [Fact]
        public void DroppedFilesShowTheirIconAndNameAndOpenThroughTheSystem()
        {
            var page = new GameObject("page");
            string report = Write("quarterly sales report 2026.docx", "report", false);
            string tool = Write("tool.sh", "#!/bin/sh\necho \"$1\" > \"$(dirname \"$0\")/opened\"\n", true);

            var first = (ItemExtendFile)Factory.Create(Build(report), page);
            var second = (ItemExtendFile)Factory.Create(Build(tool), page);

            Assert.Equal(2, page.transform.childCount);
            Assert.Same(page.transform, first.Root.transform.parent);
            Assert.Equal(new Vector3(1f, 2f, 0f), first.Root.transform.localPosition);
            Assert.Equal("quarterly ...026.docx", first.Root.transform.Find("FileName").GetComponent<Text>().text);
            Assert.Equal("tool.sh", second.Root.transform.Find("FileName").GetComponent<Text>().text);
            Texture icon = first.Root.transform.Find("IconImg").GetComponent<RawImage>().texture;
            Assert.NotNull(icon);
            Assert.Equal(32, icon.width);

            // A program opens by running, with its name as the argument.
            second.OpenFile();
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(dir, "opened")), 5000));
            Assert.Equal("tool.sh\n", File.ReadAllText(Path.Combine(dir, "opened")));

            // A document the system cannot start goes to the "Open with" dialog, found on the PATH.
            string bin = Path.Combine(dir, "bin");
            Directory.CreateDirectory(bin);
            Write("bin/rundll32.exe", "#!/bin/sh\necho \"$*\" > \"$(dirname \"$0\")/asked\"\n", true);
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                first.OpenFile();
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(bin, "asked")), 5000));
            Assert.Equal("shell32,OpenAs_RunDLL " + report + "\n", File.ReadAllText(Path.Combine(bin, "asked")));
        }

        [Fact]
        public void NoParentOrNoBuildStringGivesNoElementAndAMissingFileIsNotOpened()
        {
            Assert.Null(Factory.Create(Build(Path.Combine(dir, "a.txt")), null));
            Assert.Null(Factory.Create("", new GameObject("page")));

            string gone = Path.Combine(dir, "gone.pdf");
            var item = (ItemExtendFile)Factory.Create(Build(gone), new GameObject("page"));
            Assert.Null(item.Root.transform.Find("IconImg").GetComponent<RawImage>().texture);
            item.OpenFile();
            Assert.Empty(Directory.GetFiles(dir));
        }
    }
}
