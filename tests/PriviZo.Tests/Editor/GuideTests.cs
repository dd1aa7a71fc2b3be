using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using Newtonsoft.Json.Linq;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class GuideTests
    {
        private static DlgBase Open(string name)
        {
            return UIManager.Instance.GetExistDlg(EditorType(name));
        }

        private static void ClickIn(string dialog, string path)
        {
            Click(Open(dialog).transform.Find(path));
        }

        // A first start: the core feature intro, the open-file prompt (its pick cancelled), the toolbar walkthrough
        // and its ending, each through its own buttons; then the first selection's tip and the transition dialog's
        // guide.
        private static void WalkTheStartGuides()
        {
            var shown = new List<string>();
            shown.Add(Open("CoreFeatureIntroduceGuide") != null ? "intro" : "no intro");
            ClickIn("CoreFeatureIntroduceGuide", "BG/NextBtn");
            ClickIn("CoreFeatureIntroduceGuide", "BG/CompleteBtn");
            ClickIn("DlgGuideOpenFile", "OpenFileGuide");
            ClickIn("CoreFeatureGuide", "GuidePanel/NextBtn");
            ClickIn("CoreFeatureGuide", "GuidePanel/CompleteBtn");
            ClickIn("CoreFeatureEndingGuide", "CompleteBtn");
            shown.Add(Open("CoreFeatureEndingGuide") == null ? "walked" : "left open");

            FileInstance file = FileManager.Instance.CurrentFile;
            BaseInstance item = ExtendFile("x.txt");
            FileManager.Instance.AddItem(file, file.CurrentPage, new List<BaseInstance> { item });
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
            EngineLoop.Frame();
            ClickIn("OperationIntroGuide", "Panel/CompleteBtn");

            var main = UIManager.Instance.GetExistDlg<DlgMain>();
            Click(main.GetComponentsInChildren<Transform>(true).First(t => t.name == "StartMenuBar").Find("RightContainer/BtnTransition"));
            EngineLoop.Frame();
            foreach (string step in new[] { "EffectContent/Button", "DirectionContent/Button", "ApplyContent/Button" })
                ClickIn("DlgGuideTransition", step);
            shown.Add(Open("DlgGuideTransition") == null ? "transition walked" : "transition left open");
            Set("shown", shown.ToArray());
        }

        private static void SelectAgain()
        {
            var shown = new List<string>();
            FileInstance file = FileManager.Instance.CurrentFile;
            BaseInstance item = ExtendFile("x.txt");
            FileManager.Instance.AddItem(file, file.CurrentPage, new List<BaseInstance> { item });
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
            EngineLoop.Frame();
            foreach (string name in new[] { "CoreFeatureIntroduceGuide", "OperationIntroGuide", "NewFeatureGuide" })
                if (Open(name) != null)
                    shown.Add(name);
            Set("shown", shown.ToArray());
        }

        [Fact]
        public void AFirstStartWalksEachGuideOnceAndTheNextStartShowsNone()
        {
            string roaming = TempPath("first-start");
            Run(WalkTheStartGuides, domain =>
                Assert.Equal(new[] { "intro", "walked", "transition walked" }, (string[])domain.GetData("shown")), roaming);
            string guide = Path.Combine(roaming, "PriviZo", "Config", "Guide");
            JObject flags = JObject.Parse(File.ReadAllText(Path.Combine(guide, "GuideConfig.json")));
            Assert.False((bool)flags["CoreFeatureIntro"]);
            Assert.False((bool)flags["OperationIntro"]);
            Assert.True((bool)JObject.Parse(File.ReadAllText(Path.Combine(guide, "DetailGuideConfig.json")))["DetailGuide"]["Transition"]);

            Run(SelectAgain, domain => Assert.Empty((string[])domain.GetData("shown")), roaming);
        }
    }
}
