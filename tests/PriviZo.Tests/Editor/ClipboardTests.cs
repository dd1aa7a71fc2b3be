using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.ExtendFileData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using SylaTec;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class ClipboardTests
    {
        private static void CopyPasteAnItem()
        {
            MonoBehaviour startBar = StartMenuBar();
            FileInstance file = FileManager.Instance.CurrentFile;
            PageInstance page = file.CurrentPage;
            BaseInstance item = ExtendFile("x.txt");
            item.Data.LocalPosition = new Vector3(100f, 50f, 0f);
            FileManager.Instance.AddItem(file, page, new List<BaseInstance> { item, ExtendFile("y.txt") });
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });

            Click(startBar, "LeftContainer/EditCommonPanel/Panel/BtnCopy");
            Click(startBar, "LeftContainer/EditCommonPanel/Panel/BtnPaste");
            Click(startBar, "LeftContainer/EditCommonPanel/Panel/BtnPaste");
            Set("pasted", Items(file)[0]);
            Set("positions", page.ListItems.Select(i => new[] { i.Data.LocalPosition.x, i.Data.LocalPosition.y }).ToArray());
            Set("ids", page.ListItems.Select(i => i.Data.Id).Distinct().Count());
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("afterUndo", Items(file)[0]);
        }

        [Fact]
        public void ACopiedItemIsPastedAsANewItemOneStepFurtherEachTimeAndUndoTakesThePasteBack()
        {
            Run(CopyPasteAnItem, domain =>
            {
                Assert.Equal(new[] { "x.txt", "y.txt", "x.txt", "x.txt" }, (string[])domain.GetData("pasted"));
                Assert.Equal(new[] { new[] { 100f, 50f }, new[] { 0f, 0f }, new[] { 120f, 30f }, new[] { 140f, 10f } }, (float[][])domain.GetData("positions"));
                Assert.Equal(4, (int)domain.GetData("ids"));
                Assert.Equal(new[] { "x.txt", "y.txt", "x.txt" }, (string[])domain.GetData("afterUndo"));
            });
        }

        // Two items cut together; undo brings both back, each selected once.
        private static void CutTwoItemsAndUndo()
        {
            MonoBehaviour startBar = StartMenuBar();
            FileInstance file = FileManager.Instance.CurrentFile;
            var items = new List<BaseInstance> { ExtendFile("x.txt"), ExtendFile("y.txt") };
            FileManager.Instance.AddItem(file, file.CurrentPage, items);
            DependencyInjection.Container.Resolve<ItemSelection>().Select(items);

            Click(startBar, "LeftContainer/EditCommonPanel/Panel/BtnCut");
            Set("cut", file.CurrentPage.ListItems.Count);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("selected", DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems().Select(i => ((ItemDataExtendFile)i.Data).fileName).ToArray());
        }

        [Fact]
        public void TwoItemsCutTogetherAreUndoneEachSelectedOnce()
        {
            Run(CutTwoItemsAndUndo, domain =>
            {
                Assert.Equal(0, (int)domain.GetData("cut"));
                Assert.Equal(new[] { "x.txt", "y.txt" }, (string[])domain.GetData("selected"));
            });
        }
    }
}
