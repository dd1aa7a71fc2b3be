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
            if (Open("NewFeatureGuide") != null)
                shown.Add("what's new");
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

        private static string ShowFlagPath { get { return Application.streamingAssetsPath + "/Config/Guide/NewFeatureGuideShowConfig.json"; } }

        private static bool ShowFlag()
        {
            return (bool)JObject.Parse(File.ReadAllText(ShowFlagPath))["show"];
        }

        // Starts the program with the what's-new dialog's show flag set in its StreamingAssets, as an update sets it;
        // the build output's flag is put back after, as the tests share it.
        private static void AfterAnUpdate(Action starts)
        {
            string shipped = File.Exists(ShowFlagPath) ? File.ReadAllText(ShowFlagPath) : null;
            File.WriteAllText(ShowFlagPath, "{\"show\": true}");
            try
            {
                starts();
            }
            finally
            {
                if (shipped == null)
                    File.Delete(ShowFlagPath);
                else
                    File.WriteAllText(ShowFlagPath, shipped);
            }
        }

        // The page the what's-new list shows (the item centred in its viewport) and the dot that is on.
        private static string Showing(Transform scroll)
        {
            Transform viewport = scroll.Find("Viewport");
            Transform page = viewport.Find("Content").Cast<Transform>().First(t => t.gameObject.activeSelf && Mathf.Abs(t.position.x - viewport.position.x) < 1f);
            Toggle dot = scroll.Find("Group").GetComponentsInChildren<Toggle>().Single(t => t.isOn);
            return "page " + page.name + " dot " + dot.transform.GetSiblingIndex();
        }

        // The what's-new dialog a start opens: a page and a dot a feature; a drag to the left moves to the next page, a
        // dot back to its page, and the complete button closes the dialog (the close button, which the mouse reaches too,
        // takes the same handler). Each step is with the mouse, through the input module.
        private static void WalkTheNewFeatures()
        {
            EngineLoop.Frame();
            EngineLoop.Frame();
            var steps = new List<string>();
            Transform dlg = Dialogs.Views.Dlg("NewFeatureGuide");
            steps.AddRange(Dialogs.Views.Unreached(dlg));
            Transform scroll = dlg.Find("BG/Scroll View");
            Transform content = scroll.Find("Viewport/Content");
            steps.Add(string.Join(", ", content.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.name).Select(t => t.Find("Detail").GetComponent<Text>().text)));
            steps.Add(scroll.Find("Group").Cast<Transform>().Count(t => t.gameObject.activeSelf) + " dots");
            Vector2 centre = RectTransformUtility.WorldToScreenPoint(null, scroll.Find("Viewport").position);
            MouseEditTests.DragFromTo(centre, centre - new Vector2(500f, 0f));
            for (int i = 0; i < 5; i++)
                EngineLoop.Frame();
            steps.Add(Showing(scroll));
            MouseClick(scroll.Find("Group").GetChild(0));
            for (int i = 0; i < 5; i++)
                EngineLoop.Frame();
            steps.Add(Showing(scroll));
            MouseClick(dlg.Find("BG/CompleteBtn"));
            steps.Add(Dialogs.Views.Dlg("NewFeatureGuide") == null ? "closed" : "left open");
            steps.AddRange(Dialogs.Views.Faults(0));
            Set("steps", steps.ToArray());
        }

        // An update sets the show flag: the next start opens the dialog over the shipped feature list, and marks it
        // shown, so the start after shows none.
        [Fact]
        public void AfterAnUpdateAStartShowsEachNewFeatureOnceAndTheStartAfterShowsNone()
        {
            JArray features = JArray.Parse(File.ReadAllText(Application.streamingAssetsPath + "/Config/Guide/NewFeatureGuide.json"));
            string[] enabled = features.Where(f => (bool)f["enable"]).Select(f => (string)f["detail"]).ToArray();
            var expected = new[] { string.Join(", ", enabled), enabled.Length + " dots", "page 1 dot 1", "page 0 dot 0", "closed" };
            AfterAnUpdate(() =>
            {
                Run(WalkTheNewFeatures, domain => Assert.Equal(expected, (string[])domain.GetData("steps")));
                Assert.False(ShowFlag());
                Run(SelectAgain, domain => Assert.Empty((string[])domain.GetData("shown")));
            });
        }

        [Fact]
        public void AFirstStartWalksEachGuideOnceAndTheNextStartShowsNone()
        {
            string roaming = TempPath("first-start");
            // Even after an update, a new user gets no what's-new dialog; it is marked shown.
            AfterAnUpdate(() =>
            {
                Run(WalkTheStartGuides, domain =>
                {
                    Assert.Equal(new[] { "intro", "walked", "scene preview walked", "basic operation", "transition walked" }, (string[])domain.GetData("shown"));
                    Assert.Equal(new string[0], (string[])domain.GetData("unreached"));
                }, roaming);
                Assert.False(ShowFlag());
            });
            string guide = Path.Combine(roaming, "PriviZo", "Config", "Guide");
            JObject flags = JObject.Parse(File.ReadAllText(Path.Combine(guide, "GuideConfig.json")));
            Assert.False((bool)flags["CoreFeatureIntro"]);
            Assert.False((bool)flags["OperationIntro"]);
            Assert.True((bool)JObject.Parse(File.ReadAllText(Path.Combine(guide, "DetailGuideConfig.json")))["DetailGuide"]["Transition"]);

            Run(SelectAgain, domain => Assert.Empty((string[])domain.GetData("shown")), roaming);
        }
    }
}
