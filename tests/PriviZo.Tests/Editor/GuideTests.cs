using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using BasicOperation;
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

        private static readonly List<string> s_Unreached = new List<string>();

        // Clicks the guide's button with the mouse, once what the mouse cannot reach in the guide is noted.
        private static void ClickIn(string dialog, string path)
        {
            EngineLoop.Frame();
            s_Unreached.AddRange(Dialogs.Views.Unreached(Open(dialog).transform));
            MouseClick(Open(dialog).transform.Find(path));
        }

        // A first start: the core feature intro, the open-file prompt (its pick cancelled), the toolbar walkthrough
        // and its ending, each through its own buttons; the scene preview's guide; then the first selection's tip, the
        // basic operations' guide a press on the gizmo's rotate handle opens, and the transition dialog's guide.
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
            MouseClick(Dialogs.Views.Main.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/EditBackgroundPanel"));
            foreach (string step in new[] { "TitleContent/Button", "DetailContent/Button", "ApplyContent/Button" })
                ClickIn("DlgGuideScenePreview", step);
            shown.Add(Open("DlgGuideScenePreview") == null ? "scene preview walked" : "scene preview left open");
            MouseClick(Open("DlgScenePreview").transform.Find("Top/Close"));

            FileInstance file = FileManager.Instance.CurrentFile;
            BaseInstance item = ExtendFile("x.txt");
            FileManager.Instance.AddItem(file, file.CurrentPage, new List<BaseInstance> { item });
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
            EngineLoop.Frame();
            ClickIn("OperationIntroGuide", "Panel/CompleteBtn");
            int mark = Log.Count;
            MouseClick(EasyGizmoManager.Instance.GetGizmo2DObjList()[0].GetComponent<MonGizmoScript>().GizmoComponent.RotateByZAxis);
            shown.Add(Open("DlgGuideBasicOperation") != null ? "basic operation" : "no basic operation");
            ClickIn("DlgGuideBasicOperation", "Guide/PassBtn");
            shown.AddRange(Dialogs.Views.Faults(mark));

            var main = UIManager.Instance.GetExistDlg<DlgMain>();
            Click(main.GetComponentsInChildren<Transform>(true).First(t => t.name == "StartMenuBar").Find("RightContainer/BtnTransition"));
            EngineLoop.Frame();
            foreach (string step in new[] { "EffectContent/Button", "DirectionContent/Button", "ApplyContent/Button" })
                ClickIn("DlgGuideTransition", step);
            shown.Add(Open("DlgGuideTransition") == null ? "transition walked" : "transition left open");
            Set("shown", shown.ToArray());
            Set("unreached", s_Unreached.ToArray());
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
            {
                Assert.Equal(new[] { "intro", "walked", "scene preview walked", "basic operation", "transition walked" }, (string[])domain.GetData("shown"));
                Assert.Equal(new string[0], (string[])domain.GetData("unreached"));
            }, roaming);
            string guide = Path.Combine(roaming, "PriviZo", "Config", "Guide");
            JObject flags = JObject.Parse(File.ReadAllText(Path.Combine(guide, "GuideConfig.json")));
            Assert.False((bool)flags["CoreFeatureIntro"]);
            Assert.False((bool)flags["OperationIntro"]);
            Assert.True((bool)JObject.Parse(File.ReadAllText(Path.Combine(guide, "DetailGuideConfig.json")))["DetailGuide"]["Transition"]);

            Run(SelectAgain, domain => Assert.Empty((string[])domain.GetData("shown")), roaming);
        }
    }
}
