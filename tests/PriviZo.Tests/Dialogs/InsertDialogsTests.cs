using System.IO;
using System.Linq;
using _3DPPT_IMAGE;
using Autofac;
using EltaTix;
using GalroRo;
using Newtonsoft.Json.Linq;
using PriviZo.DataProvider.BaseData;
using PriviZo.Hyperlink;
using PriviZo.PPTPage;
using ResClassifyServer;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // The insert bar's dialogs in a started editor: its model menu (to the resource centre, and a local model with the
    // import dialog), its formula and its hyperlink.
    public class InsertDialogsTests
    {
        private const string Bar = "EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/";

        private static void ModelFormulaAndHyperlink()
        {
            int start = Log.Count;
            var unreached = new System.Collections.Generic.List<string>();
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            Main.Find("ToggleMenuPanel/InsertToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();

            // The model menu's online button opens the resource centre; a model inserted there lands on the page.
            string host = (string)JObject.Parse(File.ReadAllText(Application.streamingAssetsPath + "/ResClassify/ResClassifyConfig.json"))["CsHost"];
            using (var server = new CatalogueServer(host))
            {
                server.Files["/resources/ThreeModel.1-1"] = System.Text.Encoding.ASCII.GetBytes("o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
                MouseClick(Main.Find(Bar + "Second/ThreeModelResources/BtnMoreModel"));
                Set("menu", Dlg("DlgMoreModel") != null);
                unreached.AddRange(Unreached(Dlg("DlgMoreModel")));
                MouseClick(Dlg("DlgMoreModel").Find("Items/BtnInsertNDR"));
                Set("menuClosed", Dlg("DlgMoreModel") == null);
                Transform items = Dlg("ShowMoreView").Find("ShowMore/Content/RightPanel/DataPanel/Scroll View/Viewport/Content");
                EngineLoop.RunUntil(() => items.childCount == 20, 20f);
                unreached.AddRange(Unreached(Dlg("ShowMoreView")));
                MouseClick(items.GetChild(1).Find("Bottom/Menu/InsertBtn"));
                EngineLoop.RunUntil(() => page.ListItems.Count == 1, 20f);
                Set("model", page.ListItems.Select(i => i.GetType().Name).ToArray());
                // The title bar's download list, opened after the download, lists it on its downloaded page.
                MouseClick(Main.Find("Titlebar/TitleRightBtnPanel/BtnDownLoad"));
                Transform list = Dlg("DownloadListView");
                unreached.AddRange(Unreached(list));
                MouseClick(list.Find("Tabs/Downloaded"));
                Set("downloads", list.Find("List").Cast<Transform>().Where(row => row.gameObject.activeSelf)
                    .Select(row => row.name + " " + row.Find("Name").GetComponent<Text>().text).ToArray());
                MouseClick(Main.Find("Titlebar/TitleRightBtnPanel/BtnDownLoad"));
                MouseClick(Dlg("ShowMoreView").Find("ShowMore/TitlePanel/BtnClose"));
            }

            // The model menu's local button: the picked model is imported with the import dialog shown.
            string obj = TempPath("local.obj");
            File.WriteAllText(obj, "o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            PickFile(obj);
            MouseClick(Main.Find(Bar + "Second/ThreeModelResources/BtnMoreModel"));
            MouseClick(Dlg("DlgMoreModel").Find("Items/BtnInsertLocal"));
            bool importShown = false;
            EngineLoop.RunUntil(() =>
            {
                if (!importShown && (importShown = Dlg("DlgImportModel") != null))
                    unreached.AddRange(Unreached(Dlg("DlgImportModel")));
                return importShown && page.ListItems.Count == 2 && Dlg("DlgImportModel") == null;
            }, 20f);
            Set("local", importShown + " " + page.ListItems.Count);

            // The formula button opens the formula page and inserts its default formula.
            Click(Main.Find(Bar + "Top/InsertMath/BtnInsertMath"));
            EngineLoop.RunUntil(() => page.ListItems.Count == 3, 5f);
            Set("formula", page.ListItems.Count == 3 && page.ListItems[2] is ItemMathComp && Dlg("DlgMathWeb") != null);
            UIManager.Instance.Close(UIManager.Instance.GetExistDlg(EditorType("DlgMathWeb")));

            // The hyperlink button on the selected formula, with the mouse: the link typed is stored on it.
            BaseInstance formula = page.ListItems[2];
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new System.Collections.Generic.List<BaseInstance> { formula });
            EngineLoop.Frame();
            MouseClick(Main.Find("ToggleMenuPanel/InsertToggle"));
            MouseClick(Main.Find(Bar + "Top/InsertHyperlink/BtnInsertHyperlink"));
            Transform link = Dlg("DlgHyperlinkMain");
            Set("linkUnreached", Unreached(link));
            MouseClick(link.Find("UrlInput"));
            Input.TypeText("http://127.0.0.1/lesson");
            MouseClick(link.Find("TipInput"));
            Input.TypeText("the lesson");
            EngineLoop.Frame();
            MouseClick(link.Find("BtnConfirm"));
            var data = ((IHyperlinkInstance)formula).GetHyperlinkData() as IHyperlinkOpenURLData;
            Set("link", data == null ? null : data.Url + " " + data.HyperlinkTipText);
            Set("linkClosed", Dlg("DlgHyperlinkMain") == null);
            // The item menu's open-link row follows it, as far as this host's opener goes (README).
            ContextMenu(MenuItem("MenuItemHyperlinkOpen", formula));
            EngineLoop.Frame();
            MouseClick(MenuRow(0));
            EngineLoop.RunFor(1f);
            Set("followed", Log.Skip(start).Any(l => l.Contains("开始执行网址超链接")));
            Set("errors", Faults(start));
            Set("unreached", unreached.ToArray());
        }

        [Fact]
        public void TheModelMenuReachesTheResourceCentreAndTheFormulaAndHyperlinkButtonsDoTheirJobs()
        {
            Run(ModelFormulaAndHyperlink, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(new string[0], (string[])domain.GetData("unreached"));
                Assert.True((bool)domain.GetData("menu"));
                Assert.True((bool)domain.GetData("menuClosed"));
                Assert.Equal(new[] { "ItemModel" }, (string[])domain.GetData("model"));
                Assert.Equal(new[] { "ThreeModel.1-1  1" }, (string[])domain.GetData("downloads"));
                Assert.Equal("True 2", (string)domain.GetData("local"));
                Assert.True((bool)domain.GetData("formula"));
                Assert.Equal(new string[0], (string[])domain.GetData("linkUnreached"));
                Assert.Equal("http://127.0.0.1/lesson the lesson", (string)domain.GetData("link"));
                Assert.True((bool)domain.GetData("linkClosed"));
                Assert.True((bool)domain.GetData("followed"));
            });
        }
    }
}
