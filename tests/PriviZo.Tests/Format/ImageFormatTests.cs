using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using _3DPPT_IMAGE;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.ItemCut;
using PriviZo.ShapeComponent;
using PriviZo.PPTFile;
using PriviZo.Tests.Images;
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using ExecuteEvents = UnityEngine.EventSystems.ExecuteEvents;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Format
{
    public class ImageFormatTests
    {
        [DllImport("Comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern void HostStandIn_PickFiles(char[] list);

        // The main window's bar of the tab: the toggle's click shows it.
        internal static MenuBarBase Tab(string toggle)
        {
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            dlgMain.transform.Find("ToggleMenuPanel/" + toggle).GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
            return dlgMain.GetComponentsInChildren<MenuBarBase>().Last();
        }

        // Selects the items through the editor's selection, which opens the format tab on their bar.
        internal static MenuBarBase FormatBar(params BaseInstance[] items)
        {
            DependencyInjection.Container.Resolve<ItemSelection>().Select(items.ToList());
            EngineLoop.Frame();
            return UIManager.Instance.GetExistDlg<DlgMain>().GetComponentsInChildren<MenuBarBase>().Last();
        }

        // Picks the file in the insert bar's picker of the button (a Windows player's, for the click only)
        // and waits for its item on the page.
        internal static BaseInstance Insert(string button, string file)
        {
            // The format tab wakes first on this Linux player (its bar registers its child bars then):
            // on a Windows player the registration checks every bar's view file, the text bars' too.
            UIManager.Instance.GetExistDlg<DlgMain>().OnSwitchToMenuBar(EditorType("FormatMenuBar"));
            Application.platform = RuntimePlatform.WindowsPlayer;
            PriviZo.PPTPage.PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            int count = page.ListItems.Count;
            PickFile(file);
            Click(Tab("InsertToggle"), "InsertPanel/Top/" + button);
            Application.platform = RuntimePlatform.LinuxPlayer;
            EngineLoop.RunUntil(() => page.ListItems.Count > count, 5f);
            return page.ListItems.Last();
        }

        private static void InsertAndFormatAPicture()
        {
            string png = ImageFiles.Write(TempPath("photo.png"), 320, 240, SColor.Red, SColor.Blue, ImageFormat.Png);
            var image = (ItemImageComp)Insert("InsertImage/BtnInsertImage", png);
            var data = (ItemDataImage)image.Data;
            Set("size", new[] { data.Width, data.Height });

            MenuBarBase bar = FormatBar(image);
            Set("bar", bar.GetType().Name);
            Transform style = bar.transform.Find("BorderStyleGroupPanel/2");
            ExecuteEvents.Execute(style.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            Click(style);
            Set("frame", data.Frameid);
            Click(bar, "BtnBorderFactor");
            Click(bar, "ThickPanel/BtnSub");
            Set("frameSize", data.Framesize);
            Click(bar, "BtnClearBorder");
            Set("cleared", data.Frameid);

            Click(bar, "BtnImageCut");
            Click(bar, "BtnImageCut");
            Set("cut", data.CutImageData);

            // A photo wall of two pictures from the insert bar's image drop-down, in the style chosen
            // in its dialog (both clicked with the mouse), then the style from the photo wall bar.
            PriviZo.PPTPage.PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            MouseClick(Tab("InsertToggle").transform.Find("InsertPanel/Top/InsertImage/BtnMoreImage"));
            MouseClick(UIManager.Instance.GetExistDlg<DlgMoreImage>().transform.Find("BtnPhotoWall"));
            DlgBase dialog = UIManager.Instance.GetExistDlg<DlgSelectPhotoWall>();
            // The user sees the style's preview before confirming.
            Set("preview", RunUntil(() => dialog.transform.Find("Panel/Body/PanelRight/GifContent").GetComponentsInChildren<RawImage>().Any(r => r.texture != null)));
            string second = ImageFiles.Write(TempPath("second.png"), 200, 100, SColor.Green, SColor.Red, ImageFormat.Png);
            HostStandIn_PickFiles((Path.GetDirectoryName(png) + "\0" + Path.GetFileName(png) + "\0" + Path.GetFileName(second) + "\0\0").ToCharArray());
            Application.platform = RuntimePlatform.WindowsPlayer;
            MouseClick(dialog.transform.Find("Panel/BtnConfirm"));
            Application.platform = RuntimePlatform.LinuxPlayer;
            var wall = (PhotoWallComp)page.ListItems.Last();
            Set("wall", new object[] { wall.itemDataPhotoWall.ImgPathList.Count, wall.itemDataPhotoWall.ShowType.ToString() });
            bar = FormatBar(wall);
            Set("wallBar", bar.GetType().Name);
            Click(bar, "BtnStyle");
            ExecuteEvents.Execute(bar.transform.Find("StylePanel/Group/order1").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Set("wallStyle", wall.itemDataPhotoWall.ShowType.ToString() + " " + bar.transform.Find("StylePanel").gameObject.activeSelf);
            // A picture never framed, selected after the wall, takes the image bar anew.
            var plain = Insert("InsertImage/BtnInsertImage", second);
            FormatBar(wall);
            FormatBar(plain);
            Set("log", string.Join("\n", Log.Where(l => l.Contains("Exception"))));
        }

        // A framed picture made thinner, then selected together with a picture never framed.
        private static void SelectAThinnerFramedPictureWithAPlainOne()
        {
            string png = ImageFiles.Write(TempPath("photo.png"), 320, 240, SColor.Red, SColor.Blue, ImageFormat.Png);
            var framed = (ItemImageComp)Insert("InsertImage/BtnInsertImage", png);
            var plain = Insert("InsertImage/BtnInsertImage", png);
            MenuBarBase bar = FormatBar(framed);
            Transform style = bar.transform.Find("BorderStyleGroupPanel/2");
            ExecuteEvents.Execute(style.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            Click(style);
            Click(bar, "BtnBorderFactor");
            Click(bar, "ThickPanel/BtnSub");
            FormatBar(framed, plain);
            Set("frameSize", ((ItemDataImage)framed.Data).Framesize);
        }

        // Hovers the open menu's row with the mouse, which opens its child menu.
        private static void Hover(Transform row)
        {
            Input.mousePosition = RectTransformUtility.WorldToScreenPoint(null, row.position);
            EngineLoop.Frame();
            EngineLoop.Frame();
        }

        // The picture's saved crop: its mode, proportion, shape and size.
        private static string Cut(ItemDataImage data)
        {
            using (var stream = new MemoryStream(System.Convert.FromBase64String(data.CutImageData)))
            {
                var cut = (ItemCutSaveData)new BinaryFormatter().Deserialize(stream);
                return Cut(cut.CutMode, cut.CutProportion, cut.CutShapeId) + cut.CutSize.x + "x" + cut.CutSize.y;
            }
        }

        private static string Cut(ImageCutMode mode, CutProportionType proportion, ShapeBasicType shape)
        {
            return (int)mode + " " + (int)proportion + " " + (int)shape + " ";
        }

        private static void CropAPictureInProportionAndByAShape()
        {
            string png = ImageFiles.Write(TempPath("photo.png"), 320, 240, SColor.Red, SColor.Blue, ImageFormat.Png);
            var image = (ItemImageComp)Insert("InsertImage/BtnInsertImage", png);
            var data = (ItemDataImage)image.Data;
            MenuBarBase bar = FormatBar(image);
            float side = Mathf.Min(data.Width, data.Height);
            Set("side", side + "x" + side);

            Click(bar, "BtnMoreImageCut");
            Transform ratioRow = MenuRow(1);
            Hover(ratioRow);
            MouseClick(ratioRow.Find("ImageCutSecondRank").GetChild(1));
            Click(bar, "BtnImageCut");
            Set("ratio", Cut(data));

            bar = FormatBar(image);
            Click(bar, "BtnMoreImageCut");
            Transform shapeRow = MenuRow(2);
            Hover(shapeRow);
            Transform panel = shapeRow.GetComponentsInChildren<Transform>(true).First(t => t.name.StartsWith("DlgImageCutShapeView"));
            Click(panel.GetComponentsInChildren<Transform>().First(t => t.name == "3_13"));
            Click(bar, "BtnImageCut");
            Set("shape", Cut(data));
        }

        [Fact]
        public void TheImageBarsMoreCropMenuCropsInProportionAndByAShape()
        {
            Run(CropAPictureInProportionAndByAShape, domain =>
            {
                // 1:1 from the 320 by 240 picture as the insert placed it (fitted to the free space beside the page list):
                // a square of its shorter side; then the oval the shape panel offers (its basic shapes' group, 3_13).
                Assert.Equal(Cut(ImageCutMode.InProportion, CutProportionType.InOneByOne, ShapeBasicType.star_FivePoint) + domain.GetData("side"), domain.GetData("ratio"));
                Assert.StartsWith(Cut(ImageCutMode.ByShape, CutProportionType.InOneByOne, ShapeBasicType.ellipse), (string)domain.GetData("shape"));
            });
        }

        [Fact]
        public void SelectingPicturesTogetherKeepsTheirFrameThickness()
        {
            Run(SelectAThinnerFramedPictureWithAPlainOne, domain => Assert.Equal(0.9f, (float)domain.GetData("frameSize"), 3));
        }

        [Fact]
        public void APictureKeepsItsProportionsAndTheImageAndPhotoWallBarsFormatThem()
        {
            Run(InsertAndFormatAPicture, domain =>
            {
                var size = (float[])domain.GetData("size");
                Assert.Equal(320f / 240f, size[0] / size[1], 3);
                Assert.Equal("ImageMenuBar", domain.GetData("bar"));
                Assert.Equal("2", domain.GetData("frame"));
                Assert.Equal(0.9f, (float)domain.GetData("frameSize"), 3);
                Assert.Equal("", domain.GetData("cleared"));
                Assert.NotEmpty((string)domain.GetData("cut"));
                Assert.Equal(new object[] { 2, "order1" }, (object[])domain.GetData("wall"));
                Assert.Equal("PhotoWallBar", domain.GetData("wallBar"));
                Assert.Equal("order1 False", domain.GetData("wallStyle"));
                Assert.True((bool)domain.GetData("preview"));
                // Pictures selected framed and not, and the photo wall inserted, log no exception.
                Assert.Equal("", domain.GetData("log"));
            });
        }
    }
}
