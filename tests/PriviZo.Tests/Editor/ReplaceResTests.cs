using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using _3DPPT_IMAGE;
using Autofac;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Tests.Document;
using PriviZo.Tests.Images;
using PriviZo.UndoRedo;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Editor
{
    public class ReplaceResTests
    {
        // The host stand-in hands this path to the next file dialog as the user's choice.
        [DllImport("Comdlg32", CharSet = CharSet.Unicode)]
        private static extern void HostStandIn_PickFile(string path);

        // What the context menu's "replace with image" entry runs once the menu has closed.
        private static void ClickReplaceToImage()
        {
            Type type = typeof(EltaTix.ResReplacer.ItemResReplacer).Assembly.GetType("EltaTix.MenuItemReplaceToImage");
            object menuItem = Activator.CreateInstance(type, true);
            var run = (IEnumerator)type.GetMethod("DelayExecute", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menuItem, null);
            while (run.MoveNext())
            {
            }
        }

        private static Vector2 Size(BaseInstance item)
        {
            return item.Root.GetComponent<RectTransform>().sizeDelta;
        }

        [Fact]
        public void SelectedImagesAreReplacedInPlaceWithTheNewPictureAndUndoBringsTheOldOnesBack()
        {
            string dir = ImageItemTests.StartImageModule("replace");
            _ = FileManagerTests.s_Initialized.Value;
            FileManager manager = FileManager.Instance;
            manager.Create(true);
            FileInstance file = manager.CurrentFile;
            PageInstance page = file.GetPage(0);
            string oldPath = ImageFiles.Write(Path.Combine(dir, "old.png"), 40, 30, SColor.Red, SColor.Blue, ImageFormat.Png);
            var first = new ItemImageComp(new ItemDataImage { AbsolutePath = oldPath, Width = 200, Height = 150, LocalPosition = new Vector3(-3, 2, 0), Frameid = "" });
            var second = new ItemImageComp(new ItemDataImage { AbsolutePath = oldPath, Width = 80, Height = 60, LocalPosition = new Vector3(4, -1, 0), Frameid = "" });
            manager.AddItem(file, page, new List<BaseInstance> { first, second });
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { first, second });

            HostStandIn_PickFile(ImageFiles.Write(Path.Combine(dir, "new.png"), 16, 64, SColor.White, SColor.Black, ImageFormat.Png));
            ClickReplaceToImage();

            List<BaseInstance> replaced = page.ListItems.ToList();
            Assert.Equal(2, replaced.Count);
            Assert.DoesNotContain(first, replaced);
            Assert.DoesNotContain(second, replaced);
            Assert.Equal(new[] { new Vector3(-3, 2, 0), new Vector3(4, -1, 0) }, replaced.Select(i => i.Root.transform.localPosition));
            foreach (BaseInstance item in replaced)
            {
                var texture = (Texture2D)item.Root.GetComponent<RawImage>().texture;
                Assert.Equal(new[] { 16, 64 }, new[] { texture.width, texture.height });
                Assert.Equal(new Vector2(16, 64), Size(item));
            }

            UndoRedoManager.Instance.Undo();

            List<BaseInstance> restored = page.ListItems.ToList();
            Assert.Equal(2, restored.Count);
            Assert.Empty(restored.Intersect(replaced));
            Assert.Equal(new[] { new Vector3(-3, 2, 0), new Vector3(4, -1, 0) }, restored.Select(i => i.Root.transform.localPosition));
            Assert.Equal(new[] { new Vector2(200, 150), new Vector2(80, 60) }, restored.Select(Size));
            Assert.All(restored, i => Assert.Equal(oldPath, i.Data.AbsolutePath));
            manager.CloseFile(file);
        }
    }
}
