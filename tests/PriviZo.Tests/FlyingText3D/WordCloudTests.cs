using System;
using System.Linq;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.DataConvert;
using PriviZo.FlyingText3D;
using PriviZo.WordCloud;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.FlyingText3D
{
    public class WordCloudTests
    {
        private static ItemWordCloud Create(ItemDataWordCloud data)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemWordCloud");
            return (ItemWordCloud)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), new GameObject("Page"));
        }

        [Fact]
        public void WordCloudPutsItsWordsOnTheSphereAndTurnsItFacingTheCamera()
        {
            TextTests.StartTextModule();
            EngineLoop.Reset();
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(0, 30, 0);
            WordCloudUtility.SetCamera(camera);
            var data = new ItemDataWordCloud { Radius = 5, LoopTime = 4 };
            foreach (var word in new[] { "one", "two", "three", "four" })
            {
                data.Texts.Add(new WordCloudText { text = word, size = 18 });
            }

            var cloud = Create(data);

            var sphere = cloud.Root.transform.Find("Sphere");
            var words = sphere.GetComponentsInChildren<TextObjectInfo>();
            Assert.Equal(new[] { "one", "two", "three", "four" }, words.Select(w => w.textInfo.text));
            Assert.All(words, w => Assert.Equal(5f, w.transform.localPosition.magnitude, 3));
            Assert.All(words, w => Assert.True(w.GetComponent<MeshFilter>().mesh.vertexCount > 0));

            // A loop time of 4 seconds turns the sphere a quarter turn a second; the words keep facing the camera.
            var start = Time.time;
            EngineLoop.RunFor(1f);
            Assert.Equal((Time.time - start) * 90f, sphere.localEulerAngles.y, 1);
            Assert.All(words, w => Assert.Equal(30f, w.transform.eulerAngles.y, 1));
            WordCloudUtility.SetCamera(null);
        }

        [Fact]
        public void ZeroLoopTimeTurnsOnceASecondAndMissingSettingsAreRejected()
        {
            TextTests.StartTextModule();
            EngineLoop.Reset();
            var data = new ItemDataWordCloud { LoopTime = 0 };
            data.Texts.Add(new WordCloudText { text = "a", size = 18 });
            data.Texts.Add(new WordCloudText { text = "b", size = 18 });
            var sphere = Create(data).Root.transform.Find("Sphere");

            var start = Time.time;
            EngineLoop.RunFor(0.25f);
            Assert.Equal((Time.time - start) * 360f, sphere.localEulerAngles.y, 1);

            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemWordCloud");
            Assert.Throws<ArgumentNullException>(() => factory.Create(null, new GameObject("Page")));
            Assert.Throws<ArgumentNullException>(() => factory.Create("{}", null));
        }
    }
}
