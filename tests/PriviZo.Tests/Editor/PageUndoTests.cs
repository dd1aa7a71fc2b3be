using System;
using System.Collections.Generic;
using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class PageUndoTests
    {
        // The page's thumbnail in the main window's page list clicked, then right-clicked, and the row of the
        // page menu that opens clicked, through the input module.
        private static void MenuClick(FileInstance file, PageInstance page, string row)
        {
            Transform content = UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("OptionPanel/Left/LeftContainer/PageViewList/Scroll View/Viewport/Content");
            Transform thumbnail = content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ElementAt(FileManager.Instance.GetPageIndex(file, page));
            MouseClick(thumbnail);
            MouseClick(thumbnail, 1);
            MouseClick(MenuRow(MultiLanguage.MultiLanguageManager.Instance.GetStringByID(row)));
        }

        private static void AddCopyPasteDeleteUndoRedo()
        {
            MonoBehaviour startBar = StartMenuBar();
            FileInstance file = FileManager.Instance.CurrentFile;
            CreatePage(startBar);
            PageInstance a = file.GetPage(0), b = file.GetPage(1);
            FileManager.Instance.AddItem(file, b, ExtendFile("b.txt"));
            var orders = new List<string[]>();
            // The pages by name: a page put back in gets a new scene node, and so a new id.
            Func<string[]> order = () => Enumerable.Range(0, file.PageCount).Select(i => file.GetPage(i) == a ? "a" : file.GetPage(i) == b ? "b" : "copy").ToArray();

            MenuClick(file, b, "RM_MENUCONST_COPY");
            MenuClick(file, a, "RM_MENUCONST_PASTE");
            orders.Add(order());
            Set("pastedItems", Items(file));
            MenuClick(file, a, "RM_MENUCONST_DELETE");
            orders.Add(order());
            for (int i = 0; i < 3; i++)
            {
                Keys(KeyCode.LeftControl, KeyCode.Z);
                orders.Add(order());
            }
            for (int i = 0; i < 3; i++)
            {
                Keys(KeyCode.LeftControl, KeyCode.Y);
                orders.Add(order());
            }
            Set("orders", orders.ToArray());
        }

        [Fact]
        public void PagesAddedPastedAndDeletedComeBackInOrderWithUndoAndGoAgainWithRedo()
        {
            Run(AddCopyPasteDeleteUndoRedo, domain =>
            {
                string[][] orders = (string[][])domain.GetData("orders");
                // The copy of b goes in after the current page, a, with b's item.
                Assert.Equal(new[] { new string[0], new[] { "b.txt" }, new[] { "b.txt" } }, (string[][])domain.GetData("pastedItems"));
                Assert.Equal(new[]
                {
                    new[] { "a", "copy", "b" },
                    new[] { "copy", "b" },
                    // Undo: the deleted page back in its place, then the pasted page gone, then the added one.
                    new[] { "a", "copy", "b" },
                    new[] { "a", "b" },
                    new[] { "a" },
                    // Redo in the same steps' order.
                    new[] { "a", "b" },
                    new[] { "a", "copy", "b" },
                    new[] { "copy", "b" },
                }, orders);
            });
        }
    }
}
