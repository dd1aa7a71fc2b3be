using System;
using System.Collections.Generic;
using System.IO;
using DynamicSkyComponent;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Media
{
    public class VideoBackGroundTests : IDisposable
    {
        // The backdrop prefab: the AVPro player and the image that is fitted to the camera.
        private const string Bundle = "{\"bundle\":\"test-dynamicsky\",\"assets\":[{\"name\":\"VideoBg\",\"type\":\"GameObject\",\"children\":[" +
            "{\"name\":\"AVPro\",\"components\":[{\"type\":\"RenderHeads.Media.AVProVideo.MediaPlayer\"}]}," +
            "{\"name\":\"Image\",\"components\":[{\"type\":\"UnityEngine.RectTransform\"},{\"type\":\"DynamicSkyComponent.FitInCamera\"}]}]}]}";

        private readonly Camera _camera;
        private readonly VideoBackGroundManager _manager;
        private readonly List<MediaPlayer> _applied = new List<MediaPlayer>();

        public VideoBackGroundTests()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.1f;
            string videos = Path.Combine(Application.streamingAssetsPath, "ExternalVideo");
            MediaFiles.WriteMp4("wash painting.mp4", 6, 1920, 1080, videos);
            MediaFiles.WriteMp4("aurora.mov", 8, 1280, 720, videos);
            _camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            _camera.transform.position = new Vector3(0f, 1f, -10f);

            string path = Path.Combine(MediaFiles.Dir, "dynamicsky");
            Directory.CreateDirectory(MediaFiles.Dir);
            File.WriteAllText(path, Bundle);
            var bundle = AssetBundle.LoadFromFile(path);
            _manager = VideoBackGroundManager.Instance;
            _manager.Init(bundle.LoadAsset<GameObject>("VideoBg"));
            bundle.Unload(false);
            _manager.OnVideoSceneAppliedEvent = _applied.Add;
        }

        public void Dispose()
        {
            EngineLoop.FixedStep = 0f;
        }

        // The view's height at a distance, from the camera's vertical field of view; 1% more to hide the edges.
        private Vector2 ViewSize(float distance)
        {
            float height = 2f * distance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(height * _camera.aspect, height) * 1.01f;
        }

        private static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.InRange((expected - actual).magnitude, 0f, expected.magnitude * 1e-4f + 1e-4f);
        }

        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.InRange((expected - actual).magnitude, 0f, 1e-3f);
        }

        [Fact]
        public void EachPageGetsItsVideoOrSkyPlayingAndFittedToTheView()
        {
            var page1 = new GameObject("page1");
            var page2 = new GameObject("page2");

            _manager.OnSetVideoSceneBG(0, page1, 0);
            _manager.OnSetVideoSceneBG(1, page2, 1);
            EngineLoop.Frames(3);

            var video = _manager.PageVideoBgs[page1];
            var sky = _manager.PageVideoBgs[page2];
            Assert.NotSame(video.videoBg, sky.videoBg);
            Assert.Equal("ExternalVideo/wash painting.mp4", _manager.GetVideoPath(page1));
            Assert.Equal(0, _manager.GetVideoType(page1));
            Assert.Equal(1, _manager.GetVideoType(page2));
            Assert.Equal(new[] { video.player, sky.player }, _applied);
            Assert.True(video.player.Control.IsPlaying());
            Assert.Equal(6000f, video.player.Info.GetDurationMs());
            Assert.Equal(8000f, sky.player.Info.GetDurationMs());
            Assert.False(_manager.TerrainBg.activeSelf);

            // The video 2 units before the camera, the sky 1200, each covering the whole view.
            var videoRect = video.fitCamera.GetComponent<RectTransform>();
            var skyRect = sky.fitCamera.GetComponent<RectTransform>();
            Near(_camera.transform.position + _camera.transform.forward * 2f, videoRect.position);
            Near(ViewSize(2f), videoRect.sizeDelta);
            Near(_camera.transform.position + _camera.transform.forward * 1200f, skyRect.position);
            Near(ViewSize(1200f), skyRect.sizeDelta);

            // The camera moves and turns: the backdrops follow it.
            _camera.transform.position = new Vector3(5f, 1f, -10f);
            _camera.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
            EngineLoop.Frame();
            Near(_camera.transform.position + _camera.transform.forward * 2f, videoRect.position);
            Assert.Equal(_camera.transform.rotation, videoRect.rotation);
        }

        [Fact]
        public void APageKeepsItsBackdropWhenItsKindChangesAndClosesOnlyItsKind()
        {
            var page1 = new GameObject("page1");
            var page2 = new GameObject("page2");
            _manager.OnSetVideoSceneBG(0, page1, 0);
            _manager.OnSetVideoSceneBG(0, page2, 0);
            EngineLoop.Frames(2);
            var first = _manager.GetVideoGo(page1);

            _manager.OnSetVideoSceneBG(1, page1, 1);
            EngineLoop.Frames(2);

            Assert.Same(first, _manager.GetVideoGo(page1));
            Assert.Equal(1, _manager.GetVideoType(page1));
            var entry = _manager.PageVideoBgs[page1];
            Assert.Equal("ExternalVideo/aurora.mov", entry.player.m_VideoPath);
            Assert.Equal(8000f, entry.player.Info.GetDurationMs());
            Near(ViewSize(1200f), entry.fitCamera.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(3, _applied.Count);

            _manager.OnCloseVideoBg(page1);
            Assert.True(first.activeSelf);
            _manager.OnCloseDynamicSky(page1);
            Assert.False(first.activeSelf);
            _manager.OnCloseDynamicSky(page2);
            Assert.True(_manager.GetVideoGo(page2).activeSelf);
            _manager.OnCloseVideoBg(page2);
            Assert.False(_manager.GetVideoGo(page2).activeSelf);
        }

        [Fact]
        public void AnUnknownBackdropIdGivesABackdropThatPlaysNothing()
        {
            var page = new GameObject("page");
            var other = new GameObject("other");

            _manager.OnSetVideoSceneBG(42, page, 0);
            _manager.OnSetVideoSceneBG(0, other, 0);
            EngineLoop.Frames(3);

            var entry = _manager.PageVideoBgs[page];
            Assert.Equal("ExternalVideo/", entry.videoPath);
            Assert.False(entry.player.Control.IsPlaying());
            Assert.Equal(new[] { _manager.PageVideoBgs[other].player }, _applied);
            Assert.Equal(-1, _manager.GetVideoType(new GameObject("no backdrop")));
        }
    }
}
