using System;
using System.IO;
using Autofac;
using CalsaVoCommon;
using ND.PPT.MediaPlayer;
using PriviZo.MediaComponent;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Media
{
    public class MediaFactoryTests : IDisposable
    {
        public MediaFactoryTests()
        {
            MediaFiles.FreshStart();
            EngineLoop.FixedStep = 0.1f;
        }

        public void Dispose()
        {
            EngineLoop.FixedStep = 0f;
        }

        [Fact]
        public void VideosAreBuiltThroughTheKeyedFactoryFromTheModulesBundle()
        {
            Assert.Equal(Path.Combine(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Media/"), "3dppt_media.ab"), EnvironmentConfig.ABBundlePath);
            var page = new GameObject("page");
            var wide = new ItemDataVideo { AbsolutePath = MediaFiles.WriteMp4("wide.mp4", 4, 640, 360), LocalPosition = new Vector3(1f, 2f, 3f) };
            var small = new ItemDataVideo { AbsolutePath = MediaFiles.WriteMp4("small.mp4", 75, 320, 240), volumn = 8 };

            var first = MediaFiles.Create<ItemVideo>("ItemVideo", wide, page);
            var second = MediaFiles.Create<ItemVideo>("ItemVideo", small, page);
            EngineLoop.Frames(3);

            Assert.Same(page.transform, first.Root.transform.parent);
            Assert.Equal(new Vector3(1f, 2f, 3f), first.Root.transform.localPosition);
            Assert.Same(first, ItemManager.Instance.GetItemVideo(first.Root));
            Assert.Same(second, MediaModule.Instance.GetVideo(second.Root));
            // Ready: the size of the video becomes the item's scale, its length the panel's total.
            Assert.True(first.VideoPlayer.MpCtrl.infoReady);
            Assert.Equal(MediaPlayStates.STOP, first.VideoPlayer.MpCtrl.CurState);
            Assert.Equal(new Vector3(640f, 360f, 1f), first.Root.transform.localScale);
            Assert.Equal(new Vector3(320f, 240f, 1f), second.Root.transform.localScale);
            Assert.Equal("00:04", first.VideoPlayer.MpCtrl.MediaPlayerView.PlayerPanel.txtTotalTime.text);
            Assert.Equal("01:15", second.VideoPlayer.MpCtrl.MediaPlayerView.PlayerPanel.txtTotalTime.text);
            Assert.Equal(8f, second.VideoPlayer.MpCtrl.MediaPlayerView.PlayerPanel.GetVol());
        }

        [Fact]
        public void AudiosAreBuiltThroughTheKeyedFactoryAndAnAutoStartOnePlays()
        {
            var page = new GameObject("page");
            var auto = new ItemDataAudio { AbsolutePath = MediaFiles.WriteMp4("song.m4a", 3, 0, 0), startType = AudioStartType.auto, volume = 4 };
            var click = new ItemDataAudio { AbsolutePath = MediaFiles.WriteMp4("talk.m4a", 9, 0, 0), isLoop = true };

            var played = MediaFiles.Create<ItemAudio>("ItemAudio", auto, page);
            var waiting = MediaFiles.Create<ItemAudio>("ItemAudio", click, page);
            EngineLoop.RunFor(1f);

            var autoPlayer = played.Root.GetComponent<PPTMediaPlayer>();
            var clickPlayer = waiting.Root.GetComponent<PPTMediaPlayer>();
            Assert.Same(played, MediaModule.Instance.GetAudio(played.Root));
            Assert.Equal(MediaPlayStates.PLAY, autoPlayer.CurrentStates);
            Assert.InRange(autoPlayer.SeekTimeMs, 700f, 1100f);
            Assert.Equal(0.4f, played.Root.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>().Control.GetVolume(), 3);
            Assert.Equal(MediaPlayStates.STOP, clickPlayer.CurrentStates);
            Assert.Equal(9000f, clickPlayer.mediaInfo.duration);
            Assert.True(clickPlayer.Isloop);

            // The auto one plays to its end and stops there.
            EngineLoop.RunFor(2.5f);
            Assert.Equal(MediaPlayStates.STOP, autoPlayer.CurrentStates);
        }

        [Fact]
        public void AMissingFileLeavesTheItemsUnreadyAndTheirPlayDoesNothing()
        {
            var page = new GameObject("page");
            var video = MediaFiles.Create<ItemVideo>("ItemVideo", new ItemDataVideo { AbsolutePath = Path.Combine(MediaFiles.Dir, "gone.mp4") }, page);
            var audio = MediaFiles.Create<ItemAudio>("ItemAudio", new ItemDataAudio { AbsolutePath = Path.Combine(MediaFiles.Dir, "gone.mp3"), startType = AudioStartType.auto }, page);

            video.Play();
            EngineLoop.Frames(5);

            Assert.False(video.VideoPlayer.MpCtrl.infoReady);
            Assert.Equal(MediaPlayStates.NONE, video.VideoPlayer.MpCtrl.CurState);
            Assert.Equal(MediaPlayStates.NONE, audio.Root.GetComponent<PPTMediaPlayer>().CurrentStates);
            Assert.Equal(2, page.transform.childCount);
        }

        [Fact]
        public void FactoriesRefuseAnEmptyParamOrNoParent()
        {
            var page = new GameObject("page");
            foreach (var key in new[] { "ItemVideo", "ItemAudio" })
            {
                var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>(key);
                Assert.Throws<ArgumentNullException>(() => factory.Create("", page));
                Assert.Throws<ArgumentNullException>(() => factory.Create("{}", null));
            }
        }

        [Fact]
        public void DestroyRemovesTheItemAndItsPanel()
        {
            var page = new GameObject("page");
            var video = MediaFiles.Create<ItemVideo>("ItemVideo", new ItemDataVideo { AbsolutePath = MediaFiles.WriteMp4("gone-soon.mp4", 2, 64, 48) }, page);
            var audio = MediaFiles.Create<ItemAudio>("ItemAudio", new ItemDataAudio { AbsolutePath = MediaFiles.WriteMp4("gone-soon.m4a", 2, 0, 0) }, page);
            EngineLoop.Frames(2);
            GameObject root = video.Root;

            video.Destroy();
            audio.Destroy();
            // The view takes its panel along when it goes, a frame later.
            EngineLoop.Frames(2);

            Assert.Null(ItemManager.Instance.GetItemVideo(root));
            Assert.Empty(ItemManager.Instance.DicItemAudio);
            Assert.Equal(0, page.transform.childCount);
            Assert.Equal(0, MediaResources.UIFollow.transform.childCount);
        }
    }
}
