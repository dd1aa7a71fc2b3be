using System;
using System.Drawing.Imaging;
using System.IO;
using _3DPPT_IMAGE;
using _3DPPT_IMAGE_PLUGIN;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Hyperlink;
using PriviZo.Tests.Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Images
{
    public class ImageItemTests
    {
        // The program's module loader has started the image module (ModuleLoaderTests runs it once),
        // and EltaTix sets its cache folder as AppManager.Init_ImageModule does.
        internal static string StartImageModule(string name)
        {
            Assert.NotNull(ModuleLoaderTests.Started);
            EngineLoop.Reset();
            string dir = ImageFiles.NewDir(name);
            DependencyInjection.Container.Resolve<ImageModule>().SetCachePath(dir);
            return dir;
        }

        internal static BaseInstance Build(string key, BaseData data, GameObject parent)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>(key);
            return factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), parent);
        }

        [Fact]
        public void ImageItemsTakeTextureFromTheirFileAndSizeFrameAndLinkFromTheirData()
        {
            string dir = StartImageModule("items");
            var page = new GameObject("page");
            var png = new ItemDataImage
            {
                AbsolutePath = ImageFiles.Write(Path.Combine(dir, "a.png"), 40, 30, SColor.Red, SColor.Blue, ImageFormat.Png),
                Width = 200, Height = 100, LocalPosition = new Vector3(5, 6, 0), Frameid = "2", Framesize = 0.5f,
                Hyperlink = new HyperlinkOpenURLData { Url = "http://127.0.0.1/a" }
            };
            var jpg = new ItemDataImage
            {
                AbsolutePath = ImageFiles.Write(Path.Combine(dir, "b.jpg"), 16, 64, SColor.White, SColor.Black, ImageFormat.Jpeg),
                Width = 50, Height = 200
            };

            var first = (ItemImageComp)Build("ItemImageComp", png, page);
            var second = (ItemImageComp)Build("ItemImageComp", jpg, page);

            Assert.Equal(2, page.transform.childCount);
            Assert.Equal("Image" + png.Id, first.Root.name);
            Assert.Equal(new Vector3(5, 6, 0), first.Root.transform.localPosition);
            var texture = (Texture2D)first.Root.GetComponent<RawImage>().texture;
            Assert.Equal(new[] { 40, 30 }, new[] { texture.width, texture.height });
            Assert.Equal(new Color32(0, 0, 255, 255), (Color32)texture.GetPixel(0, 0));
            Assert.Equal(new Color32(255, 0, 0, 255), (Color32)texture.GetPixel(0, 29));
            Assert.Equal(new Vector2(200, 100), first.Root.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(0.5f, first.frame.GetBorderFactor());
            Assert.Equal(new Vector2(20, 20), first.Root.transform.Find("frame").GetComponent<RectTransform>().sizeDelta);
            Assert.Equal("http://127.0.0.1/a", first.GetCopyHyperlinkData().Content);

            var texture2 = (Texture2D)second.Root.GetComponent<RawImage>().texture;
            Assert.Equal(new[] { 16, 64 }, new[] { texture2.width, texture2.height });
            Assert.Equal(new Vector2(50, 200), second.Root.GetComponent<RectTransform>().sizeDelta);
            Assert.Null(second.frame);
            Assert.True(second.Root.activeSelf);
        }

        [Fact]
        public void FrameIdTheFrameBundleLacksLeavesTheImageWithoutFrame()
        {
            string dir = StartImageModule("noframe");
            var data = new ItemDataImage
            {
                AbsolutePath = ImageFiles.Write(Path.Combine(dir, "a.png"), 8, 8, SColor.Red, SColor.Red, ImageFormat.Png),
                Width = 80, Height = 80, Frameid = "99"
            };

            var item = (ItemImageComp)Build("ItemImageComp", data, new GameObject("page"));

            Assert.Null(item.frame);
            Assert.Equal(8, item.Root.GetComponent<RawImage>().texture.width);
        }

        [Fact]
        public void FileThatIsNoImageIsReportedAndTheItemStaysHidden()
        {
            string dir = StartImageModule("noimage");
            string path = Path.Combine(dir, "notes.png");
            File.WriteAllText(path, "not a picture");
            string reported = null;
            UnityEngine.Events.UnityAction<ItemImageComp, string> onFailed = (item, message) => reported = message;
            ItemImageComp.OnLoadImageFailed += onFailed;
            try
            {
                var built = (ItemImageComp)Build("ItemImageComp", new ItemDataImage { AbsolutePath = path }, new GameObject("page"));
                Assert.NotNull(reported);
                Assert.False(built.Root.activeSelf);
            }
            finally
            {
                ItemImageComp.OnLoadImageFailed -= onFailed;
            }
        }

        [Fact]
        public void FactoriesRejectEmptyBuildStringAndMissingParent()
        {
            foreach (var key in new[] { "ItemImageComp", "ItemMathComp", "PhotoWallComp" })
            {
                var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>(key);
                Assert.Throws<ArgumentNullException>(() => factory.Create("", new GameObject("page")));
                Assert.Throws<ArgumentNullException>(() => factory.Create("{}", null));
            }
        }

        [Fact]
        public void FormulaIsShownFromItsImageFile()
        {
            string dir = StartImageModule("math");
            var page = new GameObject("page");
            // As EltaTix inserts a formula: the data takes its size from the rendered image.
            string f1 = ImageFiles.Write(Path.Combine(dir, "f1.png"), 120, 40, SColor.Black, SColor.Black, ImageFormat.Png);
            string f2 = ImageFiles.Write(Path.Combine(dir, "f2.png"), 60, 90, SColor.Black, SColor.Black, ImageFormat.Png);
            var a = new ItemDataMath(f1) { Formula = "a+b", AbsolutePath = f1 };
            var b = new ItemDataMath(f2) { Formula = "x^2", AbsolutePath = f2 };

            var first = (ItemMathComp)Build("ItemMathComp", a, page);
            var second = (ItemMathComp)Build("ItemMathComp", b, page);

            Assert.Equal("a+b", first.itemDataMath.Formula);
            Assert.Equal(120, first.Root.GetComponent<RawImage>().texture.width);
            Assert.Equal(new Vector2(120, 40), first.Root.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new Vector2(60, 90), second.Root.GetComponent<RectTransform>().sizeDelta);
        }

        [Fact]
        public void PhotoWallFillsItsSizeWithAGridOfItsImagesInOrder()
        {
            string dir = StartImageModule("wall");
            var data = new ItemDataPhotoWall { Width = 300, Height = 200, ImgPathList = new System.Collections.Generic.List<string>() };
            for (int i = 0; i < 5; i++)
                data.ImgPathList.Add(ImageFiles.Write(Path.Combine(dir, i + ".png"), 10 + i, 10, SColor.Green, SColor.Green, ImageFormat.Png));

            var wall = (PhotoWallComp)Build("PhotoWallComp", data, new GameObject("page"));

            Assert.Equal(5, wall.Root.transform.childCount);
            for (int i = 0; i < 5; i++)
            {
                var cell = wall.Root.transform.GetChild(i);
                Assert.Equal(10 + i, cell.GetComponent<RawImage>().texture.width);
                Assert.Equal(new Vector2(100, 100), ((RectTransform)cell).sizeDelta);
            }
            Assert.Equal(new Vector2(-100, 50), ((RectTransform)wall.Root.transform.GetChild(0)).anchoredPosition);
            Assert.Equal(new Vector2(0, -50), ((RectTransform)wall.Root.transform.GetChild(4)).anchoredPosition);
        }

        [Fact]
        public void PhotoWallResourcesAreItsResFilesAndOtherDataIsRejected()
        {
            var element = DependencyInjection.Container.ResolveKeyed<IResourceElement>("PhotoWallComp");
            var data = new ItemDataPhotoWall { ResFiles = new System.Collections.Generic.List<string> { "r1", "r2" } };
            Assert.Equal(new[] { "r1", "r2" }, element.GetElementRes(data));
            Assert.Throws<ArgumentException>(() => element.GetElementRes(new ItemDataImage()));
        }
    }
}
