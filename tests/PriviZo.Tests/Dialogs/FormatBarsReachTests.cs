using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTPage;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Dialogs.Views;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Editor.ChartEditTests;
using static PriviZo.Tests.Format.ImageFormatTests;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Dialogs
{
    // The format tab's bars of a picture, shape, chart, video and audio, the chart's data panel and the video's style list.
    public class FormatBarsReachTests
    {
        private static BaseInstance InsertAShape()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            Click(InsertBar(), "InsertPanel/Top/InsertShape/BtnInsertShape");
            Click(UIManager.Instance.GetExistDlg<DlgGeometryView>().transform.Find("ItemGroup/2_4"));
            PriviZo.ShapeComponent.Shape2DManager.Instance.OnMouseClick(Vector3.zero);
            return page.ListItems.Last();
        }

        private static BaseInstance InsertAChart()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            Click(InsertBar(), "InsertPanel/Top/Insert3DChart/BtnInsert3DChart");
            Transform tiles = UIManager.Instance.GetExistDlg<UIInsertChartPanel>().transform.Find("ItemGroup");
            Click(tiles.Cast<Transform>().First(t => t.gameObject.activeSelf).Find("InsertBtn"));
            return page.ListItems.Last();
        }

        // Each kind selected in turn: what the mouse can't click on its bar or in the right option panel, and whether
        // the chart's data panel is shown; the picture's thickness panel and the video's style list opened too.
        private static void SelectEachKind()
        {
            BaseInstance[] items =
            {
                InsertAChart(),
                Insert("InsertImage/BtnInsertImage", ImageFiles.Write(TempPath("photo.png"), 320, 240, SColor.Red, SColor.Blue, ImageFormat.Png)),
                InsertAShape(),
                Insert("InsertVedio/BtnInsertVedio", MediaFiles.WriteMp4("clip.mp4", 3, 640, 360, TempPath("video"))),
                Insert("InsertAudio/BtnInsertAudio", MediaFiles.WriteText("sound.mp3", "ID3")),
            };
            var unreached = new List<string>();
            var chartPanel = new List<string>();
            foreach (BaseInstance item in items)
            {
                MenuBarBase bar = FormatBar(item);
                string kind = bar.GetType().Name + ": ";
                unreached.AddRange(Unreached(Main.Find("EditPanelMask/EditPanel/FormatMenuBar")).Concat(Unreached(Main.Find("OptionPanel/Right"))).Select(c => kind + c));
                chartPanel.Add(kind + (Dlg("UIChartEdit") != null));
                if (bar.GetType().Name == "ImageMenuBar")
                {
                    MouseClick(bar.transform.Find("BtnBorderFactor"));
                    unreached.AddRange(Unreached(bar.transform.Find("ThickPanel")).Select(c => kind + c));
                }
                if (bar.GetType().Name == "VideoMenuBar")
                {
                    Click(bar.transform.Find("VideoStylePanel/StylePart/TurnPage/BtnMore"));
                    // The list's groups take their heights a frame after it opens.
                    EngineLoop.Frame();
                    EngineLoop.Frame();
                    unreached.AddRange(Unreached(Dlg("DlgVideoStyleList")).Select(c => kind + c));
                }
            }
            Set("unreached", unreached.ToArray());
            Set("chartPanel", chartPanel.ToArray());
        }

        [Fact]
        public void EachKindsFormatBarChartPanelAndStyleListTakeTheMouseAndTheChartPanelShowsOnlyForAChart()
        {
            Run(SelectEachKind, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("unreached"));
                Assert.Equal(new[] { "ChartMenuBar: True", "ImageMenuBar: False", "ShapeMenuBar: False", "VideoMenuBar: False", "AudioMenuBar: False" },
                    (string[])domain.GetData("chartPanel"));
            });
        }
    }
}
