using HighlightingSystem;
using PriviZo.ThreeDChart;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.ThreeDChart
{
    public class SelectedEffMgrTests
    {
        [Fact]
        public void SelectHighlightsOneObjectAtATimeAndNullTurnsTheRendererOff()
        {
            EngineLoop.Reset();
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var first = new GameObject("column 1");
            var second = new GameObject("column 2");

            SelectedEffMgr.Instance.Select(first);
            var renderer = camera.GetComponent<HighlightingRenderer>();
            Assert.True(renderer.enabled);
            Assert.True(first.GetComponent<Highlighter>().highlighted);

            SelectedEffMgr.Instance.Select(second);
            Assert.False(first.GetComponent<Highlighter>());
            Assert.True(second.GetComponent<Highlighter>().highlighted);

            SelectedEffMgr.Instance.Select(null);
            Assert.False(second.GetComponent<Highlighter>());
            Assert.False(renderer.enabled);
        }
    }
}
