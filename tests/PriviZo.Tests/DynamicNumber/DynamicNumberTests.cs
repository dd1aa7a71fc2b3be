using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriviZo.DynamicNumber;
using PriviZo.FlyingText3D;
using PriviZo.Tests.FlyingText3D;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.DynamicNumber
{
    public class DynamicNumberTests
    {
        private readonly List<string> _events = new List<string>();

        private T Create<T>(string start, string end, float time = 1) where T : PriviZo.DynamicNumber.DynamicNumber
        {
            TextTests.StartTextModule();
            EngineLoop.Reset();
            var number = new GameObject(typeof(T).Name).AddComponent<T>();
            number.onPlayUpdate.AddListener(d => _events.Add("update"));
            number.onPlayOver.AddListener(d => _events.Add("over"));
            number.onPlayStop.AddListener(d => _events.Add("stop"));
            number.SetData(new DynamicNumberData { startValue = start, endValue = end, time = time });
            return number;
        }

        private static string Shown(Component number)
        {
            return string.Concat(number.GetComponentsInChildren<TextObjectInfo>()
                .Where(t => t.gameObject.activeInHierarchy).Select(t => t.textInfo.text));
        }

        [Fact]
        public void DislocationRollsEachDigitToTheEndValueInItsTime()
        {
            var number = Create<DislocationDynamicNumber>("0", "352", 1);
            Assert.Equal("000", Shown(number));

            number.Play();
            Assert.Equal(AnimationState.Play, number.aniState);
            EngineLoop.RunFor(0.5f);
            Assert.DoesNotContain("over", _events);
            Assert.Contains("update", _events);

            EngineLoop.RunFor(1f);
            Assert.Equal("352", Shown(number));
            Assert.Equal(1, _events.Count(e => e == "over"));
        }

        [Fact]
        public void ClockCountsOneValueASecondAndPauseHoldsIt()
        {
            var number = Create<ClockDynamicNumber>("8", "11");
            Assert.Equal("8", Shown(number));

            number.Play();
            EngineLoop.RunFor(1.5f);
            number.Pause();
            Assert.Equal(AnimationState.Pause, number.aniState);
            // Paused for longer than the whole count: nothing moves on.
            EngineLoop.RunFor(5f);
            Assert.DoesNotContain("over", _events);

            number.Resume();
            EngineLoop.RunFor(3.5f);
            Assert.Equal("11", Shown(number));
            Assert.Equal(AnimationState.Stop, number.aniState);
            // One update for each of 8, 9, 10 and 11, then the end.
            Assert.Equal(new[] { "update", "update", "update", "update", "over" }, _events);
        }

        [Fact]
        public void ClockGrowsFromItsStartScaleToItsEndScaleOverTheWholeCount()
        {
            var number = Create<ClockDynamicNumber>("8", "11");
            number.SetData(new DynamicNumberData { startValue = "8", endValue = "11", startScale = 1, endScale = 2 });

            number.Play();
            EngineLoop.RunFor(5f);
            Assert.Equal("11", Shown(number));
            Assert.Equal(2f, number.transform.Find("NumberRoot").localScale.x, 3);
        }

        [Fact]
        public void GrowthClockStoppedMidwayGoesBackToItsStartAndReportsTheStop()
        {
            // The growth clock shares its whole time among the values: 4 values in 4 seconds.
            var number = Create<GrowthClockDynamicNumber>("8", "11", 4);
            number.Play();
            EngineLoop.RunFor(1.5f);
            Assert.Equal(2, _events.Count(e => e == "update"));

            number.Stop();

            Assert.Equal(AnimationState.Stop, number.aniState);
            Assert.Equal("stop", _events.Last());
            Assert.DoesNotContain("over", _events);
            // The flip cards go at the end of the frame, as Destroy does.
            EngineLoop.Frame();
            Assert.Equal("8", Shown(number));
        }

        [Fact]
        public void SoundComesFromTheDataPathAndAMissingPathOnlyLeavesItSilent()
        {
            var soundPath = "DynamicNumber/test-tick.wav";
            var file = Path.Combine(Application.streamingAssetsPath, soundPath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[64]);
            var number = Create<ClockDynamicNumber>("1", "2");
            number.SetData(new DynamicNumberData { startValue = "1", endValue = "2", isSound = true, soundPath = soundPath });
            number.Play();
            Assert.Equal("test-tick", number.GetComponent<AudioSource>().clip.name);

            var silent = Create<ClockDynamicNumber>("1", "2");
            silent.SetData(new DynamicNumberData { startValue = "1", endValue = "2", isSound = true, soundPath = "" });
            silent.Play();
            EngineLoop.RunFor(2.5f);
            Assert.Null(silent.GetComponent<AudioSource>());
            Assert.Equal("2", Shown(silent));
        }
    }
}
