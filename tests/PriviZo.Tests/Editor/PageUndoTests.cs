using System;
using System.Collections.Generic;
using System.Linq;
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
        // Clicks the one item of a context menu made of it, as the page list's right click shows them.
        private static void MenuClick(object item)
        {
            ContextMenu(item);
            MouseClick(MenuRow(0));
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

            MenuClick(MenuItem("MenuItemCopyPages", new List<PageInstance> { b }));
            FileManager.Instance.SwitchCurrentPage(file, a);
            MenuClick(MenuItem("MenuItemPastePages", true));
            orders.Add(order());
            Set("pastedItems", Items(file));
            MenuClick(MenuItem("MenuItemDeletePages", new List<PageInstance> { a }));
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
