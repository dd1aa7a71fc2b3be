using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using _3DPPT_IMAGE;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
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
            // The format tab has woken once before (its bar registers its child bars then), as the
            // Windows player checks each bar's view file there.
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
        }

        [Fact]
        public void APictureKeepsItsProportionsAndTheImageBarFramesAndCropsIt()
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
            });
        }
    }
}
