using System;
using System.Linq;
using EvvoTix.MicroBlog;
using PriviZo.Network.Login;
using PriviZo.Tests.Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Server = MicroblogServer.MicroblogServer;

namespace PriviZo.Tests.Web
{
    // The micro-blog timeline as the editor shows it: the module of EvvoTixMicroBlog/ opens the panel from
    // ThirdPlugins/Weibo/weibo.ab and fetches the signed-in user's timeline, avatars and pictures
    // from the stand-in servers behind the sign-in stand-in's proxy.
    public class MicroblogTests
    {
        private static Button Button(GameObject root, string name)
        {
            return UIUtility.FindDeepChildComp<Button>(root, name);
        }

        private static void Fill(Server server, string prefix, int count)
        {
            server.Posts.Clear();
            for (int i = 1; i <= count; i++)
                server.Posts.Add(new Server.Post { Id = prefix + i, Uid = 100 + i, Name = prefix + " poster " + i, Content = "post " + i, Date = "2026-12-0" + i });
        }

        [Fact]
        public void TheTimelineShowsPagesOfPostsWithTheirPictures()
        {
            using (var fixture = new SignInFixture())
            {
                fixture.Server.Accounts["alice"] = new[] { "s3cret", "u-1001" };
                var server = new Server(fixture.Server);
                Fill(server, "a", 6);
                server.Posts[0].Pictures.Add(new Server.Picture { Id = "pic1", Extension = "jpg", Width = 400, Height = 300 });
                server.Posts[0].Pictures.Add(new Server.Picture { Id = "pic2", Extension = "png", Width = 200, Height = 200 });
                bool loggedIn = false;
                UnityAction<object[]> done = args => loggedIn = true;
                LoginModule.Instance.onLoginComplete += done;
                LoginModule.Instance.CLogin("alice", "s3cret");
                Assert.True(EngineLoop.RunUntil(() => loggedIn, 20));
                LoginModule.Instance.onLoginComplete -= done;

                var parent = new GameObject("Canvas", typeof(RectTransform));
                MicroblogsModule.Instance.ShowMicroblogs(parent.transform);
                GameObject panel = MicroblogsModule.Instance.DlgMbPanel.uiPanel.gameObject;
                Transform content = MicroblogsModule.Instance.DlgMbPanel.RectMicroblogContent;
                Func<Transform, UIMicroblogItem> item = t => t.GetComponent<UIMicroblogItem>();
                Assert.True(EngineLoop.RunUntil(() => content.childCount == 5
                    && item(content.GetChild(0)).ImgListComp.All(i => i.GetComponent<RawImage>().texture != null)
                    && item(content.GetChild(4)).Info.faceTex != null, 20),
                    "items " + content.childCount + " received " + string.Join(" ", fixture.Server.Received.Select(r => r.Path + ":" + (r.Headers.ContainsKey("Authorization") ? "signed" : "unsigned"))));

                // Five posts a page of six; the first is shown with its text, avatar and thumbnails.
                Assert.Equal(new[] { "a poster 1", "a poster 2", "a poster 3", "a poster 4", "a poster 5" },
                    Enumerable.Range(0, 5).Select(i => UIUtility.FindDeepChildComp<Text>(content.GetChild(i).gameObject, "TxtName").text));
                Assert.Equal(new[] { true, false, false, false, false }, Enumerable.Range(0, 5).Select(i => content.GetChild(i).gameObject.activeSelf));
                Assert.Equal("post 1", UIUtility.FindDeepChildComp<Text>(content.GetChild(0).gameObject, "TxtContent").text);
                Assert.Equal(80, UIUtility.FindDeepChildComp<RawImage>(content.GetChild(0).gameObject, "ImgFace").texture.width);
                var thumbs = item(content.GetChild(0)).ImgListComp.Select(i => i.GetComponent<RawImage>().texture).ToList();
                Assert.Equal(new[] { 240, 180, 240, 240 }, new[] { thumbs[0].width, thumbs[0].height, thumbs[1].width, thumbs[1].height });

                Button(panel, "BtnNext").onClick.Invoke();
                Assert.True(content.GetChild(1).gameObject.activeSelf);
                Assert.False(content.GetChild(0).gameObject.activeSelf);
                Button(panel, "BtnPre").onClick.Invoke();
                Assert.True(content.GetChild(0).gameObject.activeSelf);
                Assert.False(Button(panel, "BtnPre").interactable);

                // A thumbnail opens the picture at preview size.
                item(content.GetChild(0)).ImgListComp[0].GetComponent<Button>().onClick.Invoke();
                RawImage preview = null;
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    var p = GameObject.Find("DlgMbPreviewImgPanel(Clone)");
                    preview = p != null ? UIUtility.FindDeepChildComp<RawImage>(p, "PreviewImage") : null;
                    return preview != null && preview.texture != null;
                }, 20));
                Assert.Equal(new[] { 960, 720 }, new[] { preview.texture.width, preview.texture.height });

                // Refresh fetches the timeline again and shows what the server holds now.
                Fill(server, "b", 5);
                Button(panel, "BtnRefresh").onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => content.childCount == 5 && item(content.GetChild(0)) != null
                    && item(content.GetChild(0)).Info.name == "b poster 1", 20));
                // A timeline shorter than a page shows all its posts.
                Fill(server, "c", 2);
                Button(panel, "BtnRefresh").onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => content.childCount == 2 && item(content.GetChild(1)) != null
                    && item(content.GetChild(1)).Info.name == "c poster 2", 20), "items " + content.childCount);

                Button(panel, "BtnClose").onClick.Invoke();
                Assert.False(panel.activeSelf);
            }
        }
    }
}
