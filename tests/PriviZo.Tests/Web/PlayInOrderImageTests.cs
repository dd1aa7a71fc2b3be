using System.Collections.Generic;
using CEF;
using EvvoTix;
using EvvoTix.CefHelper;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Web
{
    // The play-in-order web image: the manager of EvvoTix/ opens the display page of the device code in
    // StreamingAssets/PackageSetting.json into a RawImage under the given parent, hides it on
    // request and shows it again 60 s after SetTimeShowImage.
    public class PlayInOrderImageTests
    {
        [Fact]
        public void TheDisplayPageShowsHidesAndComesBackAfterAMinute()
        {
            EngineLoop.Reset();
            var parent = new GameObject("Stage", typeof(RectTransform));
            new GameObject("Other", typeof(RectTransform)).transform.SetParent(parent.transform, false);
            var manager = PlayInOrderImageManager.Instance;

            manager.SetImgActive(true, parent.transform);
            var urls = new List<string>();
            manager.WebGo.GetComponent<NdrWebUIComponent>().OnUrlResponse.AddListener(r =>
            {
                if (r.action == ResponseAct.FinishLoad)
                    urls.Add((string)Newtonsoft.Json.Linq.JObject.Parse((string)r.data)["url"]);
            });
            EngineLoop.Frames(2);

            Assert.Equal(new[] { "http://display-web.example/#/?device_code=device-001" }, urls);
            Texture tex = manager.WebGo.GetComponent<RawImage>().texture;
            Assert.Equal(1080, tex.width);
            Assert.Equal(1920, tex.height);
            Assert.False(manager.WebGo.GetComponent<RawImage>().raycastTarget);
            Assert.Equal(0, manager.WebGo.transform.GetSiblingIndex());
            Assert.True(manager.CurActive);

            manager.SetImgActive(false, parent.transform);
            manager.SetTimeShowImage();
            manager.SetTimeShowImage();
            EngineLoop.RunFor(30);
            Assert.False(manager.WebGo.activeSelf);
            EngineLoop.RunFor(31);
            Assert.True(manager.WebGo.activeSelf);
            Assert.True(manager.CurActive);
            Assert.Single(urls);
        }
    }
}
