using System.Linq;
using BirdsComponent;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Scene
{
    public class BirdsTests
    {
        [Fact]
        public void ModelManagerPlacesAFlockByTheCameraAndSwitchBirdRebuildsIt()
        {
            EngineLoop.Reset();
            var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            cam.transform.localPosition = new Vector3(0, 1, -10);
            var manager = new GameObject("ExternalModel").AddComponent<ExternalModelManager>();
            EngineLoop.Frames(3);

            // A static bird and the flock, placed before the camera.
            Assert.Equal(2, manager.transform.childCount);
            GameObject flock = BirdManager.Instance.CurObj;
            Assert.True(Vector3.Distance(new Vector3(-4.12f, 0.59f, -8.4f), flock.transform.localPosition) < 1e-4f);
            AssertFlock(flock);

            for (int i = 0; i < 3; i++)
            {
                BirdManager.Instance.SwitchBird();
                EngineLoop.Frames(2);
                AssertFlock(flock);
            }

            // Without a current flock, switching does nothing.
            BirdManager.Instance.CurObj = null;
            BirdManager.Instance.SwitchBird();
            EngineLoop.Frames(2);
            AssertFlock(flock);
        }

        // Ten birds of one kind, each textured with one of its kind's seven textures.
        private static void AssertFlock(GameObject flock)
        {
            string kind = BirdManager.Instance.CurIndex == 0 ? "Crow" : "Sparrow";
            Assert.Equal(10, flock.transform.childCount);
            string texture = null;
            for (int i = 0; i < flock.transform.childCount; i++)
            {
                var render = flock.transform.GetChild(i).GetComponentInChildren<SkinnedMeshRenderer>();
                Assert.Equal("VertexLit", render.material.shader.name);
                texture = texture ?? render.material.mainTexture.name;
                Assert.Equal(texture, render.material.mainTexture.name);
            }
            Assert.Contains(texture, Enumerable.Range(1, 7).Select(n => kind + n));
            Assert.Equal(kind == "Crow" ? "CrowFlap" : "Flap", flock.GetComponent<FlockController>()._flapAnimation);
        }
    }
}
