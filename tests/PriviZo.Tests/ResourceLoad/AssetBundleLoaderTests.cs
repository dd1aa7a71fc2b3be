using System;
using System.IO;
using System.Linq;
using Resource_Load;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace PriviZo.Tests.ResourceLoad
{
    public class AssetBundleLoaderTests
    {
        // A bundle's view file: a prefab with a child, its material and its texture.
        private const string View = "{\"assets\":["
            + "{\"name\":\"Globe\",\"type\":\"GameObject\",\"components\":[{\"type\":\"MeshRenderer\"}],\"children\":[{\"name\":\"Stand\"}]},"
            + "{\"name\":\"Assets/Props/GlobeSkin.mat\",\"type\":\"Material\"},"
            + "{\"name\":\"Assets/Props/Earth.png\",\"type\":\"Texture2D\",\"width\":64,\"height\":32}]}";

        private static string WriteBundle(string text)
        {
            EngineLoop.Reset();
            string path = Path.Combine(Path.GetTempPath(), "globe-" + Guid.NewGuid().ToString("N") + ".ab");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void LoadAllAssetsHandsEveryAssetOfTheViewToTheCallback()
        {
            string path = WriteBundle(View);
            Object[] assets = null;
            AssetBundleLoader.Instance.LoadAllAssetFromAssetBundleAsync(path, a => assets = a, e => Assert.Fail(e));
            Assert.True(EngineLoop.RunUntil(() => assets != null, 2f));

            Assert.Equal(new[] { "Earth", "Globe", "GlobeSkin" }, assets.Select(a => a.name).OrderBy(n => n));
            var globe = assets.OfType<GameObject>().Single();
            Assert.NotNull(globe.GetComponent<MeshRenderer>());
            Assert.Equal("Stand", globe.transform.GetChild(0).name);
            Assert.Equal(64, assets.OfType<Texture2D>().Single().width);

            // The bundle was unloaded after the callback, so it loads again, here on the calling frame.
            Object[] again = null;
            AssetBundleLoader.Instance.LoadAllAssetFromAssetBundleSync(path, a => again = a);
            Assert.Equal(3, again.Length);
        }

        [Fact]
        public void ABundleHandedToTheCallerStaysLoadedUntilItUnloadsIt()
        {
            string path = WriteBundle(View);
            AssetBundle bundle = null;
            AssetBundleLoader.Instance.LoadAssetBundle(path, b => bundle = (AssetBundle)b);
            Assert.True(EngineLoop.RunUntil(() => bundle != null, 2f));
            Assert.Equal("GlobeSkin", AssetBundleLoader.Instance.LoadAsset(bundle, "GlobeSkin").name);
            Assert.Null(AssetBundleLoader.Instance.LoadAsset(bundle, "Moon.mat"));

            string error = null;
            AssetBundleLoader.Instance.LoadAssetBundle(path, b => Assert.Fail("loaded twice"), e => error = e);
            Assert.True(EngineLoop.RunUntil(() => error != null, 2f));
            Assert.StartsWith("AB包加载失败", error);

            bundle.Unload(false);
            AssetBundle reloaded = null;
            AssetBundleLoader.Instance.LoadAssetBundle(path, b => reloaded = (AssetBundle)b);
            Assert.True(EngineLoop.RunUntil(() => reloaded != null, 2f));
            reloaded.Unload(false);
        }

        [Fact]
        public void AMissingOrUnreadableFileGoesToTheErrorCallback()
        {
            string path = WriteBundle("not a bundle");
            string missing = null, unreadable = null;
            AssetBundleLoader.Instance.LoadAllAssetFromAssetBundleAsync(path + ".gone", a => Assert.Fail("loaded"), e => missing = e);
            Assert.Equal("assetbundle doesn't exist:" + path + ".gone", missing);

            AssetBundleLoader.Instance.LoadAllAssetFromAssetBundleAsync(path, a => Assert.Fail("loaded"), e => unreadable = e);
            Assert.True(EngineLoop.RunUntil(() => unreadable != null, 2f));
            Assert.Equal("AB包加载失败:" + path, unreadable);
        }
    }
}
