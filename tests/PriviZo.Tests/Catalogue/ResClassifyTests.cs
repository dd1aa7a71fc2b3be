using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ResClassify.Scripts;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Account;
using ResClassify.Scripts.Service;
using ResClassifyServer;
using UniRx;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Catalogue
{
    // The catalogue client as the program starts it: ResClassifyComponent.Init reads
    // StreamingAssets/ResClassify/ResClassifyConfig.json, whose hosts name the stand-in server started here.
    public class ResClassifyTests
    {
        private static string Host()
        {
            return (string)JObject.Parse(File.ReadAllText(Application.streamingAssetsPath + "/ResClassify/ResClassifyConfig.json"))["BsHost"];
        }

        private static void ResetEngine()
        {
            EngineLoop.Reset();
            // As in the program, where sign-in has used BestHTTP first, BestHTTP is set going on the main
            // thread before the catalogue's requests go out from the thread pool.
            new BestHTTP.HTTPRequest(new Uri(Host() + "/v0.1/static/none")).Send();
        }

        private static CatalogueServer StartServer()
        {
            var server = new CatalogueServer(Host());
            ResetEngine();
            return server;
        }

        private static void Init()
        {
            bool? ready = null;
            ResClassifyComponent.Instance.Init(ok => ready = ok);
            Assert.True(EngineLoop.RunUntil(() => ready != null, 10f), "Init gave no answer");
            Assert.True(ready.Value);
        }

        private static T Wait<T>(IObservable<T> call) where T : class
        {
            T result = null;
            Exception error = null;
            call.Subscribe(r => result = r, e => error = e);
            Assert.True(EngineLoop.RunUntil(() => result != null || error != null, 10f), "no answer");
            if (error != null)
                throw error;
            return result;
        }

        [Fact]
        public void InitLoadsTheProjectsTagsAndAResourcePageComesBackForTheFilter()
        {
            using (StartServer())
            {
                Init();
                Assert.Equal("privizo-desktop/ONLINE_OPUS", ResInfoConfig.Instance.GetCurrentTagByKey(ResInfoConfig.CATEGORY_ONLINE_OPUS));

                var filter = new FrontCategoryResFliter().SetDimensionId(ResInfoConfig.CATEGORY_ONLINE_OPUS).SettagId("maps")
                    .SetWords("castle").SetPage(1).SetSize(3).SetSorts("hot");
                BaseEntry<FrontCategoryResItem> page = Wait(ResClassifyData.Instance.GetFrontCategoryList(filter));

                Assert.Equal(new[] { "castle 3", "castle 4", "castle 5" }, page.GetItem().Select(i => i.name));
                Assert.Equal(new[] { "maps-3", "maps-4", "maps-5" }, page.GetItem().Select(i => i.id));
                Assert.Equal(9, page.total);
                Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), page.GetItem()[0].updateTime);

                var categories = Wait(ResClassifyData.Instance.GetFrontCategory(new FrontCategoryFliter().SetDimensionId(ResInfoConfig.CATEGORY_RESOURCE_STORE).SetTagId("models")));
                Assert.Equal(new[] { "models.1", "models.2", "models.3" }, categories.Select(c => c.id));
                Assert.All(categories, c => Assert.Equal("privizo-desktop/RESOURCE_STORE", c.dimensionId));
            }
        }

        [Fact]
        public void AnUnknownResourceComesBackAsTheServersNotFoundError()
        {
            using (StartServer())
            {
                Init();
                var related = Wait(ResClassifyData.Instance.GetRelationList("res-42", "3dpx"));
                Assert.Equal(new[] { "res-42.a", "res-42.b" }, related.Select(r => r.id));

                var error = Assert.Throws<ErrorMsgInfo>(() => Wait(ResClassifyData.Instance.GetRelationList("lost-7", "3dpx")));
                Assert.Equal("404", error.code);
                Assert.StartsWith("error code :404", error.Message);
                Assert.True(error.responseErrorMsgInfo.IsResourceNotFound());
            }
        }

        [Fact]
        public void TheDownloadAddressOfAResourceTheServerLacksComesBackAsAnError()
        {
            using (StartServer())
            {
                Init();
                var error = Assert.Throws<ErrorMsgInfo>(() => Wait(ResClassifyData.Instance.GetFrontCategoryResourcesUrl("res-9", "models", "")));
                Assert.Equal("404", error.code);
            }
        }

        [Fact]
        public void InitWithTheServerDownReportsFailure()
        {
            ResetEngine();
            bool? ready = null;
            ResClassifyComponent.Instance.Init(ok => ready = ok);
            Assert.True(EngineLoop.RunUntil(() => ready != null, 10f), "Init gave no answer");
            Assert.False(ready.Value);
        }

        [Fact]
        public void AFilterLeftOutIsRefusedBeforeAnyRequest()
        {
            EngineLoop.Reset();
            Assert.Null(ResClassifyData.Instance.GetFrontCategoryList(null));
            Assert.Null(ResClassifyData.Instance.GetFrontCategory(null));
        }

        [Fact]
        public void AnAvatarIsUploadedUnderItsSessionAndDownloadedAgain()
        {
            using (StartServer())
            {
                Init();
                var account = ResClassifyComponent.Instance.GetServerObj().AddComponent<AccountApiService>();
                SetAvatarSessionInfo session = Wait(account.GetCommonSession());

                string dir = Path.Combine(Path.GetTempPath(), "avatar-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                byte[] picture = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(Path.Combine(dir, "me.png"), picture);
                float progress = 0f;
                UpLoadResponseInfo uploaded = Wait(account.UploadAvatar(new FileInfo(Path.Combine(dir, "me.png")), session.session, session.path, p => progress = p));
                Assert.Equal(session.path + "/me.png", uploaded.path);
                Assert.Equal(1f, progress);

                bool saved = false;
                account.DownloadFile(ResInfoConfig.Instance.GetCsHost() + "/v0.1/static" + uploaded.path, Path.Combine(dir, "copy.png")).Subscribe(ok => saved = ok);
                Assert.True(saved);
                Assert.Equal(picture, File.ReadAllBytes(Path.Combine(dir, "copy.png")));

                // Outside the session's folder the content service refuses the file.
                Assert.ThrowsAny<System.Net.WebException>(() => Wait(account.UploadAvatar(new FileInfo(Path.Combine(dir, "me.png")), session.session, "/elsewhere")));
                // Without a session nothing is sent and no answer is given.
                UpLoadResponseInfo none = new UpLoadResponseInfo();
                account.UploadAvatar(new FileInfo(Path.Combine(dir, "me.png")), "", session.path).Subscribe(r => none = r);
                Assert.Null(none);
            }
        }

        [Fact]
        public void TheUpdateLogOfAVersionNamesItsDownload()
        {
            using (StartServer())
            {
                Init();
                var log = ResClassifyComponent.Instance.GetServerObj().AddComponent<UpdateLogApiService>();
                UpdateLogItem item = Wait(log.GetUpdateLogLaw("2.4.1", "exe"));
                Assert.Equal("PriviZo 2.4.1", item.name);
                Assert.EndsWith("/v0.1/static/setup/2.4.1.exe", item.downloadId);
            }
        }
    }
}
