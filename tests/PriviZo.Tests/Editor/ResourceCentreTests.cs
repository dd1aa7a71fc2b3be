using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EltaTix;
using EltaTix.ResourcesCenterData;
using EltaTix.ResourcesCenterData.DataModel;
using GalroRo;
using Newtonsoft.Json.Linq;
using PriviZo.Model;
using PriviZo.Network.ContentManager;
using PriviZo.PPTPage;
using ResClassifyServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // The resource centre as its view asks it (ShowMoreView, SearchWidget, InsertPlaceholder): ResourcesCenterDataMgr over
    // the catalogue client, whose hosts (ResClassify/ResClassifyConfig.json) name the stand-in server started here, and
    // the download manager, whose records go under the download folder of the loaded settings.
    public class ResourceCentreTests
    {
        private static readonly string s_Roaming = Path.Combine(Path.GetTempPath(), "rescentre-" + Guid.NewGuid().ToString("N"));

        private static string Host()
        {
            return (string)JObject.Parse(File.ReadAllText(Application.streamingAssetsPath + "/ResClassify/ResClassifyConfig.json"))["CsHost"];
        }

        private static void Start()
        {
            EngineLoop.Reset();
            // As in the program, where sign-in has used BestHTTP first, BestHTTP is set going on the main thread.
            new BestHTTP.HTTPRequest(new Uri(Host() + "/v0.1/static/none")).Send();
            // As at the editor's start: the settings name the download folder, whose records the download manager reads.
            Directory.CreateDirectory(Path.Combine(s_Roaming, "Config"));
            PublicSettingManager.Instance.TempDirectory = Path.Combine(s_Roaming, "Temp");
            File.WriteAllText(PublicSettingManager.Instance.PublicSettingConfigPath,
                new JObject { ["downloadDirectory"] = Path.Combine(s_Roaming, "Downloads") }.ToString());
            PrivateResourcesManager.Instance.Init();
            PublicSettingManager.Instance.LoadConfig();
        }

        private static T Wait<T>(Action<Action<T>> call) where T : class
        {
            T result = null;
            call(r => result = r);
            Assert.True(EngineLoop.RunUntil(() => result != null, 20f), "no answer");
            return result;
        }

        [Fact]
        public void TheStoresCategoriesAPageAndASearchComeFromTheCatalogueAndAResourceDownloadsResumedAfterAPause()
        {
            using (var server = new CatalogueServer(Host()))
            {
                Start();
                ResourcesCenterDataMgr centre = ResourcesCenterDataMgr.Instance;

                List<ResourceTag> tags = Wait<List<ResourceTag>>(cb => centre.RefreshThreeModeCategories("ThreeModel", "", cb));
                Assert.Equal(new[] { "ThreeModel.1", "ThreeModel.2", "ThreeModel.3" }, tags.Select(t => t.Identifier));
                Assert.Equal("category 2 of ThreeModel", tags[1].Title);

                ResourceResultEntity page = Wait<ResourceResultEntity>(cb => centre.LoadThreeModes("ThreeModel", "ThreeModel.2", cb, 2, "castle"));
                Assert.Equal(0, page.StatusCode);
                Assert.Equal(20, page.Items.Count);
                Assert.Equal("ThreeModel.2-20", page.Items[0].Identifier);
                Assert.Equal("castle 21", page.Items[1].Title);
                Assert.Equal(3, page.TotalPage());
                Assert.Same(page, centre.CurrentResourceResultEntity);

                string[] words = null;
                int code = 0;
                code = centre.OnSearchAssoicate("cas", (c, text, found) => words = c == code && text == "cas" ? found : null, 3);
                Assert.True(EngineLoop.RunUntil(() => words != null, 20f));
                Assert.Equal(new[] { "cas 0", "cas 1", "cas 2" }, words);

                // The resource's file is big enough to be cut by a pause while it arrives.
                ResourceEntity entity = page.Items[1];
                byte[] file = new byte[24 << 20];
                new System.Random(7).NextBytes(file);
                server.Files["/resources/" + entity.Identifier] = file;
                List<string> done = null;
                int pausedAt = -1, lowestAfter = int.MaxValue;
                centre.AddDownloadFinishEventListener((id, paths) => done = id == entity.Identifier ? paths : done);
                centre.AddProgressEventListener((id, item) =>
                {
                    if (pausedAt < 0 && item.downloaded[0] > 0 && item.downloaded[0] < file.Length)
                    {
                        pausedAt = item.downloaded[0];
                        HttpDownloadBigFileManager.Instance.PauseObject(item);
                    }
                    else if (pausedAt >= 0 && item.downloadStatus == DownloadStatus.Downloading)
                    {
                        lowestAfter = Math.Min(lowestAfter, item.downloaded[0]);
                    }
                });
                centre.DownloadFile("ThreeModel", entity);
                Assert.True(EngineLoop.RunUntil(() => HttpDownloadBigFileManager.Instance.IsPause(entity.Identifier), 20f), "not paused");
                HttpDownloadBigFileManager.Instance.UnPauseObject(entity.Identifier);
                Assert.True(EngineLoop.RunUntil(() => done != null, 30f), "download did not finish");

                Assert.True(lowestAfter >= pausedAt, "the download started again from " + lowestAfter + " after a pause at " + pausedAt);
                Assert.Equal(Path.Combine(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory, "ThreeModel", entity.Identifier + ".obj"), done[0]);
                Assert.Equal(file, File.ReadAllBytes(done[0]));
                Assert.Equal(done[0], centre.LoadFile("ThreeModel", entity.Identifier));
            }
        }

        [Fact]
        public void TheResourceCentreListsTheFirstCategorysModelsAndInsertsADownloadedOneOnThePage()
        {
            using (var server = new CatalogueServer(Host()))
            {
                Start();
                // The resource cache as the editor's start sets it up.
                _ = PriviZo.Tests.Res.ResFactoryTests.s_Root.Value;
                FileManager.Instance.Create(true);
                PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
                // As the insert menu's resource button opens it.
                ShowMoreView dlg = UIManager.Instance.GetExistDlg<ShowMoreView>() ?? UIManager.Instance.Open<ShowMoreView>();
                EngineLoop.Frame();
                dlg.Init();
                Transform tags = dlg.transform.Find("ShowMore/Content/TagPanel/Scroll View/Viewport/Content");
                Transform items = dlg.transform.Find("ShowMore/Content/RightPanel/DataPanel/Scroll View/Viewport/Content");
                Assert.True(EngineLoop.RunUntil(() => items.childCount == 20, 20f), "no resources listed");

                Assert.Equal(new[] { "ThreeModel.1", "ThreeModel.2", "ThreeModel.3" }, Enumerable.Range(0, tags.childCount).Select(i => tags.GetChild(i).name));
                Assert.True(tags.GetChild(0).GetComponent<Toggle>().isOn);
                Assert.Equal(" 1", items.GetChild(1).Find("Mask/NameBg/Name").GetComponent<Text>().text);

                string obj = "o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n";
                server.Files["/resources/ThreeModel.1-1"] = System.Text.Encoding.ASCII.GetBytes(obj);
                items.GetChild(1).Find("Bottom/Menu/InsertBtn").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => page.ListItems.Count == 1, 20f), "nothing inserted");

                string path = Path.Combine(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory, "ThreeModel", "ThreeModel.1-1.obj");
                Assert.Equal(obj, File.ReadAllText(path));
                // The model is taken into the document's resource cache from the downloaded file.
                Assert.IsType<ItemModel>(page.ListItems[0]);
                Assert.EndsWith(".obj", ((ItemDataModel)page.ListItems[0].Data).AbsolutePath);
            }
        }

        [Fact]
        public void ASearchFromTheSecondPageListsTheFirstPageOfItsResults()
        {
            using (var server = new CatalogueServer(Host()))
            {
                Start();
                ShowMoreView dlg = UIManager.Instance.GetExistDlg<ShowMoreView>() ?? UIManager.Instance.Open<ShowMoreView>();
                EngineLoop.Frame();
                dlg.Init();
                Transform items = dlg.transform.Find("ShowMore/Content/RightPanel/DataPanel/Scroll View/Viewport/Content");
                Func<string> second = () => items.childCount > 1 ? items.GetChild(1).Find("Mask/NameBg/Name").GetComponent<Text>().text : null;
                Assert.True(EngineLoop.RunUntil(() => second() == " 1", 20f), "no resources listed");

                dlg.GetComponentInChildren<PageWidget>(true).transform.Find("Middle/Next").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => second() == " 21", 20f), "the second page is not listed");
                SearchWidget search = dlg.GetComponentInChildren<SearchWidget>(true);
                search._inputField.text = "castle";
                search.transform.Find("SearchBtn").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => second() != null && second().StartsWith("castle"), 20f), "no search results listed");

                Assert.Equal("castle 1", second());
            }
        }

        // In a started editor, a model row's preview opens the preview window on it, whose play button downloads the
        // model and shows it in the model control panel, whose controls take the mouse.
        private static void PreviewAModel()
        {
            int start = EditorRun.Log.Count;
            Transform main = UIManager.Instance.GetExistDlg<DlgMain>().transform;
            main.Find("ToggleMenuPanel/InsertToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
            using (var server = new CatalogueServer(Host()))
            {
                server.Files["/resources/ThreeModel.1-1"] = System.Text.Encoding.ASCII.GetBytes("o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
                EditorRun.MouseClick(main.Find("EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Second/ThreeModelResources/BtnMoreModel"));
                EditorRun.MouseClick(Dialogs.Views.Dlg("DlgMoreModel").Find("Items/BtnInsertNDR"));
                Transform items = Dialogs.Views.Dlg("ShowMoreView").Find("ShowMore/Content/RightPanel/DataPanel/Scroll View/Viewport/Content");
                EngineLoop.RunUntil(() => items.childCount == 20, 20f);
                EditorRun.MouseClick(items.GetChild(1).Find("Bottom/Menu/PreViewBtn"));
                Transform preview = Dialogs.Views.Dlg("ThreeDPreview");
                EditorRun.Set("title", preview == null ? null : preview.Find("Title").GetComponent<Text>().text);
                EditorRun.MouseClick(preview.Find("BtnPlay"));
                EditorRun.RunUntil(() => Dialogs.Views.Dlg("ModelControlPanel") != null);
                Transform panel = Dialogs.Views.Dlg("ModelControlPanel");
                EditorRun.Set("panel", panel != null && panel.IsChildOf(preview));
                // A drag across the preview turns its camera round the model, the slider's middle takes it half way out, the
                // panel's reset button puts it back.
                Transform camera = GameObject.Find("Preview Camera").transform;
                Vector3 from = camera.position, model = from + camera.forward * panel.Find("ModelInfoPanel/Panel/Slider").GetComponent<Slider>().value;
                Vector2 centre = RectTransformUtility.WorldToScreenPoint(null, panel.position);
                MouseEditTests.DragFromTo(centre, centre + new Vector2(100, 0));
                bool turned = camera.position != from;
                EditorRun.MouseClick(panel.Find("ModelInfoPanel/Panel/Slider"));
                EditorRun.Set("zoomed", Vector3.Distance(camera.position, model));
                EditorRun.MouseClick(panel.Find("ModelInfoPanel/Panel/Button"));
                EditorRun.Set("reset", turned && camera.position == from);
                EditorRun.MouseClick(panel.Find("ModelInfoPanel/SwitchIcon"));
                EditorRun.Set("hidden", !panel.Find("ModelInfoPanel/Panel").gameObject.activeSelf);
            }
            EditorRun.Set("errors", Dialogs.Views.Faults(start));
        }

        [Fact]
        public void AModelRowsPreviewPlaysTheModelInItsControlPanel()
        {
            EditorRun.Run(PreviewAModel, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(" 1", (string)domain.GetData("title"));
                Assert.True((bool)domain.GetData("panel"));
                Assert.Equal(5.05f, (float)domain.GetData("zoomed"), 3);
                Assert.True((bool)domain.GetData("reset"));
                Assert.True((bool)domain.GetData("hidden"));
            });
        }

        // A new user's settings, made when there are none, put downloads under the user's folders (here, where this
        // machine's drive root is the system's, the persistent data folder).
        [Fact]
        public void WithNewSettingsAResourceIsDownloadedUnderTheUsersFolders()
        {
            using (var server = new CatalogueServer(Host()))
            {
                Start();
                File.Delete(PublicSettingManager.Instance.PublicSettingConfigPath);
                PublicSettingManager.Instance.LoadConfig();
                ResourcesCenterDataMgr centre = ResourcesCenterDataMgr.Instance;
                ResourceEntity entity = Wait<ResourceResultEntity>(cb => centre.LoadThreeModes("ThreeModel", "ThreeModel.1", cb, 1, "")).Items[1];
                server.Files["/resources/" + entity.Identifier] = new byte[] { 1, 2, 3 };
                List<string> done = null;
                centre.AddDownloadFinishEventListener((id, paths) => done = id == entity.Identifier ? paths : done);
                centre.DownloadFile("ThreeModel", entity);
                Assert.True(EngineLoop.RunUntil(() => done != null, 20f), "download did not finish");
                Assert.StartsWith(Application.persistentDataPath + "/", done[0]);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(done[0]));
            }
        }

        // A second address given under a resource's identifier while its first one downloads is fetched too, and the
        // resource ends with both files.
        [Fact]
        public void APartAddedWhileAResourceDownloadsIsFetchedToo()
        {
            using (var server = new CatalogueServer(Host()))
            {
                Start();
                server.Files["/resources/parts-1"] = System.Text.Encoding.ASCII.GetBytes("first part");
                server.Files["/resources/parts-2"] = System.Text.Encoding.ASCII.GetBytes("second part");
                string folder = Path.Combine(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory, "ThreeModel");
                var urls = new List<string> { Host() + "/v0.1/static/resources/parts-1", Host() + "/v0.1/static/resources/parts-2" };
                var paths = new List<string> { Path.Combine(folder, "parts-1.obj"), Path.Combine(folder, "parts-2.obj") };
                List<string> done = null;
                HttpDownloadBigFileManager.Instance.OnDownloadCompleteEvent.AddListener((id, files) => done = id == "parts" ? files : done);
                HttpDownloadBigFileManager.Instance.LoadObjects("parts", "parts", "parts", urls.GetRange(0, 1), paths.GetRange(0, 1),
                    DownloadPriority.Middle, string.Empty, "ThreeModel", "obj", null, string.Empty, false);
                HttpDownloadBigFileManager.Instance.LoadObjects("parts", "parts", "parts", urls, paths,
                    DownloadPriority.Middle, string.Empty, "ThreeModel", "obj", null, string.Empty, false);
                Assert.True(EngineLoop.RunUntil(() => done != null, 20f), "download did not finish");
                Assert.Equal(paths, done);
                Assert.Equal("first part", File.ReadAllText(paths[0]));
                Assert.Equal("second part", File.ReadAllText(paths[1]));
            }
        }

        // A pause while a resource's second part downloads stops that part: the resource stays paused and unfinished.
        [Fact]
        public void APauseWhileTheSecondPartDownloadsStopsIt()
        {
            using (var server = new CatalogueServer(Host()))
            {
                Start();
                byte[] big = new byte[24 << 20];
                server.Files["/resources/paused-1"] = System.Text.Encoding.ASCII.GetBytes("first part");
                server.Files["/resources/paused-2"] = big;
                string folder = Path.Combine(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory, "ThreeModel");
                List<string> done = null;
                HttpDownloadBigFileManager.Instance.OnDownloadCompleteEvent.AddListener((id, files) => done = id == "paused" ? files : done);
                HttpDownloadBigFileManager.Instance.OnProgressChangeEvent.AddListener((id, item) =>
                {
                    if (id == "paused" && item.downloadStatus == DownloadStatus.Downloading && item.downloaded[1] > 0 && item.downloaded[1] < big.Length)
                    {
                        HttpDownloadBigFileManager.Instance.PauseObject(item);
                    }
                });
                DownloadObjectItem paused = HttpDownloadBigFileManager.Instance.LoadObjects("paused", "paused", "paused",
                    new List<string> { Host() + "/v0.1/static/resources/paused-1", Host() + "/v0.1/static/resources/paused-2" },
                    new List<string> { Path.Combine(folder, "paused-1.obj"), Path.Combine(folder, "paused-2.obj") },
                    DownloadPriority.Middle, string.Empty, "ThreeModel", "obj", null, string.Empty, false);
                Assert.True(EngineLoop.RunUntil(() => paused.downloadStatus == DownloadStatus.Pause, 20f), "not paused");
                Assert.False(EngineLoop.RunUntil(() => done != null, 5f), "the paused download finished");
                Assert.Equal(DownloadStatus.Pause, paused.downloadStatus);
            }
        }

        // An address the content service answers with "not found" ends the download in an error; the error page is
        // neither kept as the resource's file nor reported as its end.
        [Fact]
        public void AResourceTheServerDoesNotFindEndsInAnErrorWithoutAFile()
        {
            using (new CatalogueServer(Host()))
            {
                Start();
                string path = Path.Combine(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory, "ThreeModel", "gone.obj");
                List<string> done = null;
                HttpDownloadBigFileManager.Instance.OnDownloadCompleteEvent.AddListener((id, files) => done = id == "gone" ? files : done);
                DownloadObjectItem item = HttpDownloadBigFileManager.Instance.LoadObjects("gone", "gone", "gone",
                    new List<string> { Host() + "/v0.1/static/resources/gone" }, new List<string> { path },
                    DownloadPriority.Middle, string.Empty, "ThreeModel", "obj", null, string.Empty, false);
                Assert.True(EngineLoop.RunUntil(() => item.downloadStatus != DownloadStatus.Downloading, 20f), "download did not end");
                Assert.Equal(DownloadStatus.Error, item.downloadStatus);
                Assert.Null(done);
                Assert.False(File.Exists(path));
            }
        }

        [Fact]
        public void WithTheServerDownTheCategoriesAndAPageAreReportedFailed()
        {
            Start();
            ResourcesCenterDataMgr centre = ResourcesCenterDataMgr.Instance;
            bool answered = false;
            List<ResourceTag> tags = new List<ResourceTag>();
            centre.RefreshThreeModeCategories("ThreeModel", "", t => { tags = t; answered = true; });
            Assert.True(EngineLoop.RunUntil(() => answered, 20f), "no answer");
            Assert.Null(tags);

            ResourceResultEntity page = Wait<ResourceResultEntity>(cb => centre.LoadThreeModes("ThreeModel", "ThreeModel.1", cb, 1, ""));
            Assert.Equal(-1, page.StatusCode);
            Assert.Empty(page.Items);

            // Once the server is up, the next request starts the catalogue client again.
            using (new CatalogueServer(Host()))
            {
                page = Wait<ResourceResultEntity>(cb => centre.LoadThreeModes("ThreeModel", "ThreeModel.1", cb, 1, ""));
                Assert.Equal(0, page.StatusCode);
                Assert.Equal("ThreeModel.1-0", page.Items[0].Identifier);
            }
        }
    }
}
