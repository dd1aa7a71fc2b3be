using System.Collections.Generic;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using SylaTec;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class LayoutTests
    {
        // The bottom (corner 0) or top (corner 1) of the row on screen.
        private static float Edge(Transform t, int corner)
        {
            var corners = new Vector3[4];
            ((RectTransform)t).GetWorldCorners(corners);
            return corners[corner].y;
        }

        // As a user with the mouse: the page list collapsed and expanded, each page's thumbnail clicked at its centre, the second one's page menu, the
        // menu's delete row clicked, then a click on the stage and an arrow key for a selected item.
        private static void ClickThumbnailsMenuRowAndArrowKey()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            FileManager.Instance.CreateBlankPage(file);
            FileManager.Instance.CreateBlankPage(file);
            EngineLoop.Frames(3);
            Transform list = GameObject.FindGameObjectWithTag("MainCanvas").transform.Find("DlgMain/OptionPanel/Left/LeftContainer/PageViewList");
            // The page list stands at the screen's left, and its collapse and expand take clicks.
            var corners = new Vector3[4];
            ((RectTransform)list).GetWorldCorners(corners);
            MouseClick(list.Find("BtnCollapse"));
            EngineLoop.RunFor(0.6f);
            MouseClick(list.Find("BtnExpand"));
            EngineLoop.RunFor(0.6f);
            Set("listX", new[] { corners[0].x, corners[2].x, list.localPosition.x });
            Transform content = list.Find("Scroll View/Viewport/Content");
            List<Transform> thumbnails = content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
            var picked = new List<int>();
            foreach (int i in new[] { 1, 0, 2 })
            {
                MouseClick(thumbnails[i]);
                picked.Add(FileManager.Instance.GetPageIndex(file, file.CurrentPage));
            }
            Set("picked", picked.ToArray());

            string[] ids = PageIds(file);
            MouseClick(thumbnails[1], 1);
            Transform menu = UIManager.Instance.GetExistDlg(EditorType("DlgContextMenu")).transform;
            // The menu's layout group stacks its rows down from the pointer, each starting where the one above ends.
            Set("rowGaps", Enumerable.Range(1, menu.childCount - 1).Select(i => Edge(menu.GetChild(i - 1), 0) - Edge(menu.GetChild(i), 1)).Distinct().ToArray());
            MouseClick(MenuRow(MultiLanguage.MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_DELETE")));
            Set("left", PageIds(file).SequenceEqual(new[] { ids[0], ids[2] }));

            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            EngineLoop.Frame();
            Input.SetMouseButton(0, true);
            EngineLoop.Frame();
            Input.SetMouseButton(0, false);
            EngineLoop.Frame();
            BaseInstance item = ExtendFile("x.txt");
            FileManager.Instance.AddItem(file, file.CurrentPage, new List<BaseInstance> { item });
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
            EngineLoop.Frame();
            float x = item.Root.transform.localPosition.x;
            Keys(KeyCode.RightArrow);
            Set("moved", item.Root.transform.localPosition.x - x);
        }

        [Fact]
        public void ClicksLandOnEachThumbnailAndOnTheMenuRowAndArrowKeysMoveWithTheMouseOverTheStage()
        {
            Run(ClickThumbnailsMenuRowAndArrowKey, domain =>
            {
                Assert.Equal(new[] { 0f, 220f, 0f }, (float[])domain.GetData("listX"));
                Assert.Equal(new[] { 1, 0, 2 }, (int[])domain.GetData("picked"));
                Assert.Equal(new[] { 0f }, (float[])domain.GetData("rowGaps"));
                Assert.True((bool)domain.GetData("left"));
                Assert.Equal(10f, (float)domain.GetData("moved"), 3);
            });
        }

        // In the page list a click in the gap between the first two thumbnails, then a shift click on the third, picks the
        // pages from the gap down: the second and the third.
        private static void ClickTheGapThenShiftClick()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            FileManager.Instance.CreateBlankPage(file);
            FileManager.Instance.CreateBlankPage(file);
            EngineLoop.Frames(3);
            Transform content = UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("OptionPanel/Left/LeftContainer/PageViewList/Scroll View/Viewport/Content");
            List<Transform> thumbnails = content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
            Vector3 gap = (new Vector3(thumbnails[0].position.x, Edge(thumbnails[0], 0)) + new Vector3(thumbnails[1].position.x, Edge(thumbnails[1], 1))) / 2;
            Input.mousePosition = RectTransformUtility.WorldToScreenPoint(null, gap);
            EngineLoop.Frame();
            Input.SetMouseButton(0, true);
            EngineLoop.Frame();
            Input.SetMouseButton(0, false);
            EngineLoop.Frame();
            Input.SetKey(KeyCode.LeftShift, true);
            MouseClick(thumbnails[2]);
            Input.SetKey(KeyCode.LeftShift, false);
            Set("picked", UIManager.Instance.GetExistDlg<PageViewList>().GetSelectedPages().Select(page => FileManager.Instance.GetPageIndex(file, page)).OrderBy(i => i).ToArray());
        }

        [Fact]
        public void AShiftClickAfterAClickBetweenThumbnailsPicksThePagesFromThatGap()
        {
            Run(ClickTheGapThenShiftClick, domain => Assert.Equal(new[] { 1, 2 }, (int[])domain.GetData("picked")));
        }
    }
}
