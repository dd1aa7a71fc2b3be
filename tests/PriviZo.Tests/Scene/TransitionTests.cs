using System.Collections.Generic;
using PriviZo.TransitionEffect;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Scene
{
    public class TransitionTests
    {
        private const string Out = "TransitionEffect/CameraPath/Out.xml";
        private const string In = "TransitionEffect/CameraPath/In.xml";
        private static readonly Vector3 StartPos = new Vector3(10, 0, 0), DestPos = new Vector3(0, 5, 20);
        private static readonly Vector3 StartRot = new Vector3(0, 90, 0), DestRot = new Vector3(0, 180, 0);

        private readonly List<string> _events = new List<string>();

        // The component as the slide show's transition manager joins it: one host, the listeners set once.
        private TransitionEffectComponent Begin()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.02f;
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().fieldOfView = 50;
            var component = TransitionEffectComponent.Instance;
            component._rootGObj = null;
            component.OnTransEffectPathStartListener = cam => _events.Add("path start " + cam.name);
            component.OnTransitEffectStartListener = () => _events.Add("in");
            component.OnTransEffectMidListener = () => _events.Add("mid");
            component.OnTransitEffectEndListener = () => _events.Add("out");
            component.OnTransitEfctCompletedListener = t => _events.Add("completed");
            component.Initialize(Application.streamingAssetsPath + "/ThirdPlugins/Transition");
            return component;
        }

        private void RunToEnd(TransitionEffectComponent component)
        {
            Assert.True(component.IsPlaying());
            Assert.True(EngineLoop.RunUntil(() => _events.Contains("completed") && _events.Contains("out"), 10f), string.Join(",", _events));
            EngineLoop.Frames(5);
            EngineLoop.FixedStep = 0f;
            Assert.False(component.IsPlaying());
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
        }

        [Theory]
        [InlineData(EffectType.ST_CamBlurEffect)]
        [InlineData(EffectType.ST_CamDirectionWipeEffect)]
        [InlineData(EffectType.ST_CamRadialBlurEffect)]
        public void CameraPathEffectLeavesTheStartViewAndArrivesAtTheDestination(EffectType type)
        {
            var component = Begin();
            component.StartEffect(type, StartPos, DestPos, StartRot, DestRot, Out, In, "base");
            // The first camera starts at the start view, on the first path placed there.
            Camera cam00 = component.EffectMgr.EffectCamCompl00, cam01 = component.EffectMgr.EffectCamCompl01;
            AssertNear(StartPos, cam00.transform.position);
            RunToEnd(component);

            Assert.Equal(new[] { "path start Effect Camera 01", "in", "mid", "out", "completed" }, _events);
            AssertNear(DestPos, cam01.transform.position);
            AssertNear(DestRot, cam01.transform.eulerAngles);
            Assert.False(cam00.gameObject.activeSelf);
            Assert.False(cam01.gameObject.activeSelf);
        }

        [Fact]
        public void MovingBackRunsTheBackPathsToTheDestination()
        {
            var component = Begin();
            component.StartEffect(EffectType.ST_CamBlurEffect, StartPos, DestPos, StartRot, DestRot,
                "TransitionEffect/CameraPath/BackOut.xml", "TransitionEffect/CameraPath/BackIn.xml", "base", true);
            AssertNear(StartPos, component.EffectMgr.EffectCamCompl00.transform.position);
            RunToEnd(component);

            Assert.Equal(new[] { "path start Effect Camera 01", "in", "mid", "out", "completed" }, _events);
            AssertNear(DestPos, component.EffectMgr.EffectCamCompl01.transform.position);
        }

        [Fact]
        public void TwoDMoveSlidesTheCameraAndTwoDFadeRunsItsPaths()
        {
            var component = Begin();
            var items = new List<GameObject> { new GameObject("last page item"), new GameObject("page item") };
            component.StartTwoDMoveEffect(StartPos, DestPos, StartRot, DestRot, items);
            // A second start while one is playing is ignored.
            component.StartEffect(EffectType.ST_CamBlurEffect, StartPos, DestPos, StartRot, DestRot, Out, In, "base");
            RunToEnd(component);
            Assert.Equal(new[] { "path start Effect Camera 01", "in", "mid", "completed", "out" }, _events);
            AssertNear(DestPos, component.EffectMgr.EffectCamCompl00.transform.position);

            _events.Clear();
            EngineLoop.FixedStep = 0.02f;
            component.StartTwoDFadeEffect(StartPos, DestPos, StartRot, DestRot, Out, In, "base", items);
            RunToEnd(component);
            Assert.Equal(new[] { "path start Effect Camera 01", "in", "mid", "out", "completed" }, _events);
            AssertNear(DestPos, component.EffectMgr.EffectCamCompl01.transform.position);
        }

        [Fact]
        public void NoEffectReportsEveryStepAtOnce()
        {
            var component = Begin();
            component.StartEffect(EffectType.ST_NONE, StartPos, DestPos, StartRot, DestRot, Out, In, "base");
            EngineLoop.FixedStep = 0f;
            Assert.Equal(new[] { "path start Effect Camera 01", "out", "mid", "in", "completed" }, _events);
            Assert.False(component.IsPlaying());
        }
    }
}
