using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using PriviZo.AssimpTriLib;
using PriviZo.Panorama;
using PriviZo.Tests.Plugins;
using UnityEngine;
using Xunit;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Images
{
    public class PanoramaTests
    {
        private class Result
        {
            public bool Success;
            public Texture2D Texture;
            public int Error;
        }

        // As FileManager (GalroRo/) starts it, then SceneTrackController (SylaTec/) loads each page's image.
        private static Dictionary<string, Result> Load(params KeyValuePair<string, string>[] images)
        {
            EngineLoop.Reset();
            SceneThemePanoramaMgr.Initialize(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Panorama/panorama.ab"));
            EngineLoop.Frames(3);
            var results = new Dictionary<string, Result>();
            SceneThemePanoramaMgr.OnLoadTextureComplete = (ok, key, tex, error) => results[key] = new Result { Success = ok, Texture = tex, Error = error };
            foreach (var image in images)
                SceneThemePanoramaMgr.LoadTexture(image.Value, image.Key);
            EngineLoop.RunUntil(() => results.Count == images.Length, 5f);
            return results;
        }

        [Fact]
        public void PanoramasGetTheirImageOnAMirroredSphereWithThreeCameraViews()
        {
            string dir = ImageFiles.NewDir("panorama");
            string png = ImageFiles.Write(Path.Combine(dir, "sea.png"), 64, 32, SColor.Red, SColor.Blue, ImageFormat.Png);
            string bmp = ImageFiles.Write(Path.Combine(dir, "hill.bmp"), 20, 10, SColor.Lime, SColor.Blue, ImageFormat.Bmp);

            var results = Load(new KeyValuePair<string, string>("sea", png), new KeyValuePair<string, string>("hill", bmp));

            Assert.True(results["sea"].Success, "sea " + results["sea"].Error);
            Assert.Equal(new[] { 64, 32 }, new[] { results["sea"].Texture.width, results["sea"].Texture.height });
            // The BMP comes through DevIL as RGBA with its bottom row first.
            var hill = results["hill"].Texture;
            Assert.True(results["hill"].Success, "hill " + results["hill"].Error);
            Assert.Equal(new[] { 20, 10 }, new[] { hill.width, hill.height });
            Assert.Equal(TextureFormat.RGBA32, hill.format);
            Assert.Equal(new Color32(0, 0, 255, 255), (Color32)hill.GetPixel(0, 0));
            Assert.Equal(new Color32(0, 255, 0, 255), (Color32)hill.GetPixel(19, 9));

            var tracks = SceneThemePanoramaMgr.GetTrackInfos("sea");
            Assert.Equal(3, tracks.Length);
            var center = tracks[0].CameraPosition;
            Assert.All(tracks, t => Assert.Equal(center, t.CameraPosition));
            Assert.Equal(new Vector3(0, 120, 0), tracks[1].CameraEulerAngles);
            Assert.True(Vector3.Distance(center + Quaternion.Euler(0, -120, 0) * new Vector3(0, 0, SceneThemePanoramaMgr.trackOffset), tracks[2].Position) < 1e-4f);
            var hillCenter = SceneThemePanoramaMgr.GetTrackInfos("hill")[0].CameraPosition;
            Assert.Equal(SceneThemePanoramaMgr.radius * 9, Mathf.Abs(hillCenter.y - center.y), 3);

            var sphere = GameObject.FindObjectsOfType<MeshRenderer>();
            var seaSphere = System.Array.Find(sphere, r => r.transform.position == center);
            Assert.Equal(new Vector3(-40, 40, 40), seaSphere.transform.localScale);
            Assert.Same(results["sea"].Texture, seaSphere.sharedMaterial.GetTexture("_MainTex"));
            SceneThemePanoramaMgr.DeletePanorama("sea");
            SceneThemePanoramaMgr.DeletePanorama("hill");
        }

        [Fact]
        public void FileThatIsNoImageFailsWithReadError()
        {
            string dir = ImageFiles.NewDir("panorama-bad");
            string bad = Path.Combine(dir, "bad.png");
            File.WriteAllText(bad, "no picture here");
            string badBmp = Path.Combine(dir, "bad.bmp");
            File.WriteAllText(badBmp, "no picture here");

            var results = Load(new KeyValuePair<string, string>("bad", bad), new KeyValuePair<string, string>("badbmp", badBmp));

            Assert.False(results["bad"].Success);
            Assert.Equal((int)DevIL.ImageError.VfmRead, results["bad"].Error);
            Assert.False(results["badbmp"].Success);
            Assert.Equal((int)DevIL.ImageError.VfmRead, results["badbmp"].Error);
            Assert.False(SceneThemePanoramaMgr.HasPanorama("bad"));
        }

        [Fact]
        public void SideOverTheLimitFailsWithExceedLimitAndTheLimitItselfLoads()
        {
            string dir = ImageFiles.NewDir("panorama-size");
            string wide = ImageFiles.Write(Path.Combine(dir, "wide.png"), 8193, 2, SColor.Red, SColor.Red, ImageFormat.Png);
            string wideBmp = ImageFiles.Write(Path.Combine(dir, "wide.bmp"), 8193, 2, SColor.Red, SColor.Red, ImageFormat.Bmp);
            string edge = ImageFiles.Write(Path.Combine(dir, "edge.png"), 8192, 2, SColor.Red, SColor.Red, ImageFormat.Png);

            var results = Load(new KeyValuePair<string, string>("wide", wide), new KeyValuePair<string, string>("widebmp", wideBmp),
                new KeyValuePair<string, string>("edge", edge));

            Assert.Equal((int)DevIL.ImageError.ExceedLimit, results["wide"].Error);
            Assert.Equal((int)DevIL.ImageError.ExceedLimit, results["widebmp"].Error);
            Assert.False(results["widebmp"].Success);
            Assert.True(results["edge"].Success);
            Assert.Equal(8192, results["edge"].Texture.width);
            SceneThemePanoramaMgr.DeletePanorama("edge");
        }

        private static T Pooled<T>(string name)
        {
            // The pool is internal to the build: read it as the model loader would.
            var pool = typeof(AssimpComponent).Assembly.GetType("PriviZo.ExtendFileData.ObjectPool`1").MakeGenericType(typeof(T));
            return (T)pool.GetMethod("Get").Invoke(null, new object[] { name });
        }

        [Fact]
        public void ModelModuleFromTheLoaderPoolsTheBundlesBaseMaterialsAndTextures()
        {
            // ModelModule (PriviZoModelPlugin/) has run AssimpComponent.Initialize when the loader started it.
            Assert.NotNull(ModuleLoaderTests.Started);
            foreach (var name in new[] { "StandardMaterial", "StandardSpecularMaterial", "StandardBaseAlphaMaterial", "StandardSpecularAlphaMaterial", "StandardBaseCutoutMaterial", "StandardSpecularCutoutMaterial" })
                Assert.Equal(name, Pooled<Material>(name).name);
            Assert.Equal(new[] { 2, 2 }, new[] { Pooled<Texture2D>("NotFoundTexture").width, Pooled<Texture2D>("NormalBase").height });
        }

        [Fact]
        public void AssimpBundleGivenAsFileUriIsReadAndAMissingOneChangesNothing()
        {
            var before = Pooled<Material>("StandardMaterial");
            new AssimpComponent().Initialize("file://" + Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DModel/assimp.ab"));
            var after = Pooled<Material>("StandardMaterial");
            Assert.NotSame(before, after);
            new AssimpComponent().Initialize(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DModel/none.ab"));
            Assert.Same(after, Pooled<Material>("StandardMaterial"));
        }
    }
}
