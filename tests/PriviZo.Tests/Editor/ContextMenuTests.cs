using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
    public class ContextMenuTests
    {
        // A right click on the page's empty space, through the editor's input module: the editor builds
        // its menu a frame after the mouse-up, in a coroutine run by MEC's Timing.
        private static string[] RightClickEmptySpace()
        {
            Dialogs.Views.RightClickEmptySpace();
            DlgBase menu = UIManager.Instance.GetExistDlg(EditorType("DlgContextMenu"));
            if (menu == null || !menu.gameObject.activeSelf)
                return new[] { "no menu" };
            var elements = (IList)menu.GetType().GetField("elementList", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(menu);
            var names = new List<string>();
            foreach (object element in elements)
            {
                FieldInfo active = element.GetType().GetField("isActive");
                names.Add(element.GetType().Name + (active != null && !(bool)active.GetValue(element) ? " (off)" : ""));
            }
            UIManager.Instance.Close(menu);
            EngineLoop.Frame();
            return names.ToArray();
        }

        private static void RightClickBeforeAndAfterACopy()
        {
            MonoBehaviour startBar = StartMenuBar();
            FileInstance file = FileManager.Instance.CurrentFile;
            Set("empty", RightClickEmptySpace());
            BaseInstance item = ExtendFile("x.txt");
            FileManager.Instance.AddItem(file, file.CurrentPage, new List<BaseInstance> { item });
            ItemSelection selection = DependencyInjection.Container.Resolve<ItemSelection>();
            selection.Select(new List<BaseInstance> { item });
            Click(startBar, "LeftContainer/EditCommonPanel/Panel/BtnCopy");
            selection.Select(new List<BaseInstance>());
            EngineLoop.Frame();
            Set("copied", RightClickEmptySpace());
        }

        [Fact]
        public void ARightClickOnEmptySpaceOpensThePageMenuWithPasteOnlyOnceSomethingIsCopied()
        {
            Run(RightClickBeforeAndAfterACopy, domain =>
            {
                Assert.Equal(new[] { "MenuItemCopyItems (off)", "MenuItemCutItems (off)", "MenuItemPasteItems (off)", "MenuItemSplitLine", "MenuItemOnTransition", "MenuItemChangeBackGround" },
                    (string[])domain.GetData("empty"));
                Assert.Equal(new[] { "MenuItemCopyItems (off)", "MenuItemCutItems (off)", "MenuItemPasteItems", "MenuItemSplitLine", "MenuItemOnTransition", "MenuItemChangeBackGround" },
                    (string[])domain.GetData("copied"));
            });
        }
    }
}
