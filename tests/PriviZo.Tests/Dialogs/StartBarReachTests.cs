using System.Collections.Generic;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using Xunit;
using ItemSelection = SylaTec.ItemSelection;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Dialogs
{
    public class StartBarReachTests
    {
        // With two pages (the page list's gap between them is its content's), every control of the main window takes the mouse
        // at its centre: with nothing selected, and with a typed text selected on the Format tab and on the Start tab, whose
        // Bold then bolds it.
        private static void ReachTheBars()
        {
            Transform startBar = Views.Main.Find("EditPanelMask/EditPanel/StartMenuBar/LeftContainer");
            MouseClick(startBar.Find("EditCommonPanel/BtnCreatePanel/BtnCreate"));
            Assert.Empty(Views.Unreached(Views.Main));

            MouseClick(startBar.Find("shortcutinsertmenubar(Clone)/InsertText/BtnInsertText"));
            var text = (ItemText)FileManager.Instance.CurrentFile.CurrentPage.ListItems.Last();
            Input.TypeText("Hello");
            EngineLoop.RunFor(0.2f);
            Text3DInputUtility.Instance.DeactivateInput();
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { text });
            EngineLoop.Frame();
            Assert.Empty(Views.Unreached(Views.Main));

            MouseClick(Views.Main.Find("ToggleMenuPanel/StartToggle"));
            Assert.Empty(Views.Unreached(Views.Main));
            MouseClick(startBar.Find("textmenubar(Clone)/BtnBold"));
            Assert.All(text.ParagraphInfo.SelectMany(p => p.charInfos), c => Assert.True(c.richInfo.isBold));
        }

        [Fact]
        public void TheStartAndFormatBarsTakeTheMouseAndBoldASelectedText()
        {
            Run(ReachTheBars, domain => { });
        }
    }
}
