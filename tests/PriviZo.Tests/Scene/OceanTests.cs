using OceanEffect;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Scene
{
    public class OceanTests
    {
        [Fact]
        public void EffectsTakeTheirShadersAndMaterialsFromTheCetoBundle()
        {
            EngineLoop.Reset();
            var caustics = new GameObject("Caustics").AddComponent<CausticsProjector>();
            caustics.images = new[] { new Texture2D(4, 4), new Texture2D(4, 4) };
            Assert.Equal("Hidden/Ocean/Blit/Blur", caustics.shader.name);
            EngineLoop.Frames(2);

            Material material = null;
            ResourcesPool.Instance.GetMaterial("OceanCaustics", m => material = m);
            Assert.Equal("Hidden/Ocean/Caustics", material.shader.name);

            // A name the bundle lacks gives no shader, and no material callback.
            Assert.Null(ResourcesPool.Instance.GetShader("Hidden/Ocean/None"));
            bool called = false;
            ResourcesPool.Instance.GetMaterial("Hidden/Ocean/Sonar", m => called = true);
            Assert.False(called);
        }

        [Fact]
        public void SonarPulseRunsOutToItsDistanceAndReportsTheEnd()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.1f;
            var go = new GameObject("Sonar");
            go.SetActive(false);
            go.AddComponent<Projector>();
            var sonar = go.AddComponent<SonarProjector>();
            sonar.shader = ResourcesPool.Instance.GetShader("Hidden/Ocean/Sonar");
            sonar.maxDistance = 50;
            go.SetActive(true);
            Assert.Equal(Mathf.Sqrt(2) * 50, go.GetComponent<Projector>().orthographicSize, 3);

            int ends = 0;
            sonar.completeCb = () => ends++;
            sonar.running = true;
            EngineLoop.Frames(3);
            Assert.True(go.GetComponent<Projector>().enabled);
            EngineLoop.Frames(5);   // speed 100 over 50: the pulse takes 0.5 s
            EngineLoop.FixedStep = 0f;
            Assert.Equal(1, ends);
            Assert.False(sonar.running);
            Assert.False(go.GetComponent<Projector>().enabled);
        }
    }
}
