using System.IO;
using System.Linq;
using PriviZo.PPTSceneModule;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Scene
{
    public class SceneThemeTests
    {
        private static readonly string Scenes = Application.streamingAssetsPath + "/PPTScene/";

        [Fact]
        public void TrackPairsEachSlidePointWithItsCameraPoint()
        {
            var tracks = SceneTrackManager.Instance;
            tracks.Clear();
            tracks.Load(Scenes + "Scenes/Harbour", "PathPoint.json", "CameraPoint.json");

            Assert.Equal(2, tracks.GetSceneTrackCount());
            Assert.True(tracks.isWorld);
            Assert.Equal(2, tracks.Version);
            SceneTrack second = tracks.GetSceneTrack(1);
            Assert.Equal(new Vector3(15, 1, 5), second.GetCameraPos());
            Assert.Equal(new Vector3(0, 90, 0), second.GetCameraRot());
            Assert.Equal(45f, second.GetCameraFOV());
            Assert.Equal(2000f, second.CamPoint.ClippingPlaneFar);
            Assert.Equal(new Vector3(20, 1, 5), second.GetPPTPointPos());
            Assert.True(Vector3.Distance(new Vector3(2.4f, 1.35f, 1.5f), second.GetPPTPointScaleWithRatio()) < 1e-5f);
            Assert.Null(tracks.GetSceneTrack(2));
            tracks.Clear();
        }

        [Fact]
        public void TrackKeepsThePairsItHasCameraPointsFor()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.Copy(Scenes + "Scenes/Harbour/PathPoint.json", Path.Combine(dir, "PathPoint.json"));
            File.WriteAllText(Path.Combine(dir, "CameraPoint.json"), "{\"CamPointInfos\":[{\"Position\":{\"x\":1}}]}");
            var tracks = SceneTrackManager.Instance;
            tracks.Clear();

            tracks.Load(dir, "PathPoint.json", "");
            Assert.Equal(0, tracks.GetSceneTrackCount());
            tracks.Load(dir, "PathPoint.json", "CameraPoint.json");
            Assert.Equal(1, tracks.GetSceneTrackCount());
            Assert.Equal(new Vector3(1, 0, 0), tracks.GetSceneTrack(0).GetCameraPos());
            tracks.Clear();
        }

        [Fact]
        public void AdditiveSceneLoadsEachPartUnderOneRoot()
        {
            EngineLoop.Reset();
            GameObject root = null;
            AdditivePPTSceneController.Instance.CreateScene(Scenes + "Additive/Harbour", go => root = go);
            Assert.True(EngineLoop.RunUntil(() => root != null, 5f));

            Assert.Equal(new[] { "Ground(Clone)", "Water(Clone)", "Lighthouse(Clone)" },
                Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).name));
            Assert.Equal("Harbour", AdditivePPTSceneManager.Instance.PPTSceneSet[0].Data.SceneName);
            Assert.Equal(2, AdditivePPTSceneManager.Instance.GetPartNum());
            AdditivePPTSceneController.Instance.Release();
            Assert.Equal(0, AdditivePPTSceneManager.Instance.GetPartNum());
        }

        [Fact]
        public void ASceneLoadedAfterAnotherCompletesWithAllItsParts()
        {
            EngineLoop.Reset();
            GameObject lagoon = null, harbour = null;
            AdditivePPTSceneController.Instance.CreateScene(Scenes + "Additive/Lagoon", go => lagoon = go);
            Assert.True(EngineLoop.RunUntil(() => lagoon != null, 5f));
            AdditivePPTSceneController.Instance.CreateScene(Scenes + "Additive/Harbour", go => harbour = go);
            Assert.True(EngineLoop.RunUntil(() => harbour != null, 5f));

            Assert.Equal(new[] { "Ground(Clone)", "Water(Clone)", "Lighthouse(Clone)" },
                Enumerable.Range(0, harbour.transform.childCount).Select(i => harbour.transform.GetChild(i).name));
            AdditivePPTSceneController.Instance.Release();
        }
    }
}
