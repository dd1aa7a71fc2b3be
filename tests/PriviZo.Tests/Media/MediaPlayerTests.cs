using System;
using System.Collections.Generic;
using ND.PPT.MediaPlayer;
using PriviZo.MediaComponent;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Media
{
    public class MediaPlayerTests : IDisposable
    {
        private readonly GameObject _page;

        public MediaPlayerTests()
        {
            MediaFiles.FreshStart();
            EngineLoop.FixedStep = 0.1f;
            _page = new GameObject("page");
        }

        public void Dispose()
        {
            EngineLoop.FixedStep = 0f;
        }

        private ItemVideo Video(string name, double seconds, Action<ItemDataVideo> set = null)
        {
            var data = new ItemDataVideo { AbsolutePath = MediaFiles.WriteMp4(name, seconds, 320, 240) };
            if (set != null)
            {
                set(data);
            }
            var item = MediaFiles.Create<ItemVideo>("ItemVideo", data, _page);
            EngineLoop.Frames(2);
            return item;
        }

        // The players sit under "VideoPlayerList" in the order the items were made.
        private static PPTMediaPlayer PlayerOf(int index)
        {
            return GameObject.Find("VideoPlayerList").transform.GetChild(index).GetComponent<PPTMediaPlayer>();
        }

        private static UIMediaPlayerCtrlPanel Panel(ItemVideo item)
        {
            return item.VideoPlayer.MpCtrl.MediaPlayerView.PlayerPanel;
        }

        [Fact]
        public void PlayPauseAndStopMoveThePlayerAndThePanel()
        {
            var item = Video("ten.mp4", 10);
            var other = Video("three.mp4", 3);

            item.Play();
            EngineLoop.RunFor(2f);
            Assert.Equal(MediaPlayStates.PLAY, item.VideoPlayer.MpCtrl.CurState);
            Assert.InRange(PlayerOf(0).SeekTimeMs, 1800f, 2200f);
            Assert.True(Panel(item).btnPause.gameObject.activeSelf);
            Assert.False(Panel(item).btnPlay.gameObject.activeSelf);
            Assert.Equal(MediaPlayStates.STOP, other.VideoPlayer.MpCtrl.CurState);

            item.Pause();
            float paused = PlayerOf(0).SeekTimeMs;
            EngineLoop.RunFor(1f);
            Assert.Equal(MediaPlayStates.PAUSE, item.VideoPlayer.MpCtrl.CurState);
            Assert.Equal(paused, PlayerOf(0).SeekTimeMs);
            Assert.Equal(Panel(item).txtTimer.text, RenderHeads.Media.AVProVideo.Helper.GetTimeString(paused / 1000f));

            item.Stop();
            Assert.Equal(MediaPlayStates.STOP, item.VideoPlayer.MpCtrl.CurState);
            Assert.Equal(0f, PlayerOf(0).SeekTimeMs);
            Assert.Equal("00:00", Panel(item).txtTimer.text);
            Assert.True(Panel(item).btnPlay.gameObject.activeSelf);
        }

        [Fact]
        public void AClipEndsRewoundOrOnItsLastFrameAndALoopKeepsPlaying()
        {
            var rewound = Video("rewound.mp4", 3);
            var kept = Video("kept.mp4", 3, d => d.bRewindAfterEnding = false);
            var looped = Video("looped.mp4", 3);
            int ends = 0;
            rewound.AddMediaPlayEndEvent(() => ends++);
            kept.AddMediaPlayEndEvent(() => ends++);
            looped.AddMediaPlayEndEvent(() => ends++);
            looped.SetMediaPlrLoop(true);

            rewound.Play();
            kept.Play();
            looped.Play();
            EngineLoop.RunFor(4f);

            Assert.Equal(2, ends);
            Assert.Equal(MediaPlayStates.STOP, rewound.VideoPlayer.MpCtrl.CurState);
            Assert.Equal(0f, PlayerOf(0).SeekTimeMs);
            Assert.Equal(3000f, PlayerOf(1).SeekTimeMs);
            Assert.Equal("00:00", Panel(rewound).txtTimer.text);
            Assert.Equal("00:03", Panel(kept).txtTimer.text);
            Assert.Equal(MediaPlayStates.PLAY, looped.VideoPlayer.MpCtrl.CurState);
            Assert.InRange(PlayerOf(2).SeekTimeMs, 700f, 1300f);
            Assert.True(looped.ItemVideoData.bLoop);

            // Played again after its end, the clip starts from the beginning.
            kept.Play();
            EngineLoop.RunFor(1f);
            Assert.InRange(PlayerOf(1).SeekTimeMs, 800f, 1200f);
        }

        [Fact]
        public void VolumeGoesToThePlayerAndTheDataAndAMutedModeComesBack()
        {
            var item = Video("loud.mp4", 5);
            var other = Video("quiet.mp4", 5, d => d.volumn = 2);
            var avpro = PlayerOf(0).GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
            var manual = new List<float[]>();
            MediaModuleEvent.VideoVolumeManualChanged.AddListener((v, from, to) => manual.Add(new[] { from, to }));
            try
            {
                item.SetMediaVolume(8);
                Assert.Equal(8f, item.ItemVideoData.volumn);
                Assert.Equal(0.8f, avpro.Control.GetVolume(), 3);
                Assert.Equal(8f, Panel(item).GetVol());
                Assert.Equal(0.2f, PlayerOf(1).GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>().Control.GetVolume(), 3);
                Assert.Empty(manual);

                // The user drags the volume slider.
                Panel(item).sliderVolume.value = 3;
                Assert.Equal(new[] { 8f, 3f }, Assert.Single(manual));
                Assert.Equal(3f, item.ItemVideoData.volumn);
                Assert.Equal(0.3f, avpro.Control.GetVolume(), 3);

                // Playing without sound mutes; another mode brings the volume back.
                item.SetMediaPlrMode(MEDIA_MODE.PLAY_WITHOUTAUDIO);
                Assert.Equal(0f, avpro.Control.GetVolume());
                Assert.Equal(MEDIA_MODE.PLAY_WITHOUTAUDIO, item.ItemVideoData.MediaMode);
                item.SetMediaPlrMode(MEDIA_MODE.STOP_FIRSTFRAME);
                Assert.Equal(0.3f, avpro.Control.GetVolume(), 3);
                Assert.Single(manual);
            }
            finally
            {
                MediaModuleEvent.VideoVolumeManualChanged.RemoveAllListeners();
            }
        }

        [Fact]
        public void DraggingTheProgressSliderSeeksAndACutClipPlaysItsPart()
        {
            var item = Video("seek.mp4", 10);
            var cut = Video("cut.mp4", 10, d => { d.bCutMedia = true; d.startLocation = 2000; d.endLocation = 3000; });
            float dragged = -1;
            MediaModuleEvent.OnVideoSliderDragEndAction = (v, val) => dragged = val;
            try
            {
                Panel(item).sliderProgress.value = 0.5f;
                Assert.Equal(5000f, PlayerOf(0).SeekTimeMs);
                Assert.Equal(0.5f, dragged);

                item.Play();
                EngineLoop.RunFor(1f);
                Assert.InRange(Panel(item).sliderProgress.value, 0.58f, 0.62f);

                // The cut keeps 2 s to 7 s: 5 s long, starting at 2 s, stopped at 7 s.
                Assert.Equal("00:05", Panel(cut).txtTotalTime.text);
                Assert.Equal(2000f, PlayerOf(1).SeekTimeMs);
                EngineLoop.FixedStep = 0.05f;
                cut.Play();
                EngineLoop.RunFor(6f);
                Assert.Equal(MediaPlayStates.STOP, cut.VideoPlayer.MpCtrl.CurState);
                Assert.Equal(2000f, PlayerOf(1).SeekTimeMs);

                // Frames that step over the cut's end stop it there too.
                EngineLoop.FixedStep = 0.07f;
                cut.Play();
                EngineLoop.RunFor(6f);
                Assert.Equal(MediaPlayStates.STOP, cut.VideoPlayer.MpCtrl.CurState);
                Assert.Equal(2000f, PlayerOf(1).SeekTimeMs);
            }
            finally
            {
                MediaModuleEvent.OnVideoSliderDragEndAction = null;
            }
        }

        [Fact]
        public void AStyleFramesThePlayerAndNoStyleTakesItAway()
        {
            var item = Video("styled.mp4", 5);
            Video("plain.mp4", 5);

            item.SetVideoStyle(2);
            var view = item.VideoPlayer.MpCtrl.MediaPlayerView;
            Assert.NotNull(item.Root.transform.Find("Monitor(Clone)"));
            Assert.Equal(new Vector2(0.95f, 0.68f), view.ScreenRatio);
            Assert.False(view.FreeRatio);
            Assert.Equal(2, item.ItemVideoData.videoStyleID);
            Assert.Equal(240f, item.Root.transform.localScale.y, 3);

            item.SetVideoStyle(0);
            EngineLoop.Frame();
            Assert.Null(item.Root.transform.Find("Monitor(Clone)"));
            Assert.Equal(Vector2.one, view.ScreenRatio);
            Assert.True(view.FreeRatio);
            Assert.Equal(new Vector3(320f, 240f, 1f), item.Root.transform.localScale);
        }

        [Fact]
        public void InPlayModeTheFullScreenButtonAndTheWindowButtonMoveThePlayer()
        {
            var item = Video("full.mp4", 5);
            Video("window.mp4", 5);
            var view = item.VideoPlayer.MpCtrl.MediaPlayerView;
            var entered = new List<ItemVideo>();
            var exited = new List<ItemVideo>();
            MediaModuleEvent.OnItemEnterFullScreenPlayEvent.AddListener(entered.Add);
            MediaModuleEvent.OnItemExitFullScreenPlayEvent.AddListener(exited.Add);
            try
            {
                Assert.False(Panel(item).btnFullScreen.gameObject.activeSelf);
                MediaModule.Instance.CurPPTState = PPT_MODE.PLAY_MODE;
                MediaModuleEvent.OnEnterPlayEvent.Invoke();
                Assert.True(Panel(item).btnFullScreen.gameObject.activeSelf);

                Panel(item).btnFullScreen.onClick.Invoke();
                EngineLoop.Frames(2);
                Assert.True(view.isFullScreen);
                Assert.Same(MediaResources.FullScreenCanvas.transform, view.transform.parent);
                Assert.Equal(5f, MediaResources.MediaCamera.depth);
                Assert.Equal(new[] { item }, entered);
                Assert.True(Panel(item).btnWindow.gameObject.activeSelf);

                Panel(item).btnWindow.onClick.Invoke();
                EngineLoop.RunFor(1.5f);
                Assert.False(view.isFullScreen);
                Assert.Same(item.Root.transform, view.transform.parent);
                Assert.Equal(0f, MediaResources.MediaCamera.depth);
                Assert.Equal(new[] { item }, exited);
            }
            finally
            {
                MediaModuleEvent.OnItemEnterFullScreenPlayEvent.RemoveAllListeners();
                MediaModuleEvent.OnItemExitFullScreenPlayEvent.RemoveAllListeners();
            }
        }

        [Fact]
        public void TheCoverShowsUntilPlayAndAgainAfterStop()
        {
            var item = Video("covered.mp4", 5, d => d.coverImagePath = MediaFiles.WritePng("cover.png", 16, 9));
            var bare = Video("bare.mp4", 5);

            var cover = item.Root.transform.Find("MediaPlayer_UI/VideoCover");
            Assert.NotNull(cover);
            Assert.Equal(16, cover.GetComponent<UnityEngine.UI.RawImage>().texture.width);
            Assert.Null(bare.Root.transform.Find("MediaPlayer_UI/VideoCover"));

            item.Play();
            Assert.False(cover.gameObject.activeSelf);
            EngineLoop.Frames(2);
            item.Stop();
            Assert.True(cover.gameObject.activeSelf);
        }

        [Fact]
        public void ButtonsRaiseTheHubsEventsAndASelectionHidesTheOtherPanels()
        {
            var item = Video("hub.mp4", 5);
            var other = Video("hub2.mp4", 5);
            var raised = new List<bool>();
            MediaModuleEvent.OnPlayOrPauseVideoAction = (v, play) => raised.Add(play && v == item || !play && v == item);
            try
            {
                Panel(item).btnPlay.onClick.Invoke();
                Assert.Equal(MediaPlayStates.PLAY, item.VideoPlayer.MpCtrl.CurState);
                Panel(item).btnPause.onClick.Invoke();
                Assert.Equal(MediaPlayStates.PAUSE, item.VideoPlayer.MpCtrl.CurState);
                Assert.Equal(new[] { true, true }, raised);

                item.SetMediaPlrCtrlsVisible(true);
                other.SetMediaPlrCtrlsVisible(true);
                MediaModuleEvent.OnSelectedObjListChangeEvent.Invoke(new List<GameObject> { other.Root });
                Assert.False(Panel(item).gameObject.activeSelf);
                Assert.True(Panel(other).gameObject.activeSelf);
                MediaModuleEvent.OnSelectedObjListChangeEvent.Invoke(new List<GameObject>());
                Assert.False(Panel(other).gameObject.activeSelf);
            }
            finally
            {
                MediaModuleEvent.OnPlayOrPauseVideoAction = null;
            }
        }

        [Fact]
        public void AFileThatHoldsNoMediaIsShownInvalidAndDoesNotPlay()
        {
            var data = new ItemDataVideo { AbsolutePath = MediaFiles.WriteText("notes.mp4", "not a movie") };
            var item = MediaFiles.Create<ItemVideo>("ItemVideo", data, _page);
            var good = Video("good.mp4", 5);
            EngineLoop.Frames(2);

            // Ready without a video or sound track: the panel shows at once, and play is refused.
            Assert.True(item.VideoPlayer.MpCtrl.infoReady);
            Assert.True(Panel(item).gameObject.activeSelf);
            item.Play();
            EngineLoop.RunFor(1f);
            Assert.Equal(MediaPlayStates.STOP, item.VideoPlayer.MpCtrl.CurState);
            Assert.Equal(0f, PlayerOf(0).SeekTimeMs);
            good.Play();
            Assert.Equal(MediaPlayStates.PLAY, good.VideoPlayer.MpCtrl.CurState);
        }
    }
}
