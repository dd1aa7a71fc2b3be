using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.MediaComponent;
using PriviZo.Tests.Media;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Format.ImageFormatTests;
using ExecuteEvents = UnityEngine.EventSystems.ExecuteEvents;

namespace PriviZo.Tests.Format
{
    public class MediaFormatTests
    {
        private static void Toggle(MenuBarBase bar, string name)
        {
            Transform toggle = bar.GetComponentsInChildren<Toggle>(true).First(t => t.name == name).transform;
            ExecuteEvents.Execute(toggle.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EngineLoop.Frame();
        }

        private static void Choose(MenuBarBase bar, string dropdown, int option)
        {
            bar.GetComponentsInChildren<Dropdown>(true).First(d => d.name == dropdown).value = option;
            EngineLoop.Frame();
        }

        private static void InsertAndFormatAVideoAndAnAudio()
        {
            var video = (ItemVideo)Insert("InsertVedio/BtnInsertVedio", MediaFiles.WriteMp4("clip.mp4", 3, 640, 360, TempPath("video")));
            MenuBarBase bar = FormatBar(video);
            Set("videoBar", bar.GetType().Name);
            Choose(bar, "PlayModeDropdown", 1);
            Choose(bar, "ShowTypeDropdown", 1);
            Toggle(bar, "LoopToggle");
            Click(bar, "VideoStylePanel/StylePart/TurnPage/BtnMore");
            DlgBase styles = UIManager.Instance.GetExistDlg<DlgVideoStyleList>();
            Click(styles.transform.Find("Container/EntityGroup/GroupContent").GetChild(0));
            ItemDataVideo videoData = video.ItemVideoData;
            Set("video", new object[] { videoData.StartSetting, videoData.MediaMode, videoData.bLoop, videoData.videoStyleID });

            var audio = (ItemAudio)Insert("InsertAudio/BtnInsertAudio", MediaFiles.WriteText("sound.mp3", "ID3"));
            bar = FormatBar(audio);
            Set("audioBar", bar.GetType().Name);
            Choose(bar, "PlayModeDropdown", 1);
            Toggle(bar, "LoopToggle");
            Toggle(bar, "AcrossSliderToggle");
            Toggle(bar, "HideOnPlayToggle");
            Set("audio", new object[] { audio.StartType, audio.IsLoop, audio.IsCrossPPTPlay, audio.IsHideWhenPlay, bar.GetComponentsInChildren<Toggle>(true).First(t => t.name == "BackgroundToggle").isOn });
        }

        [Fact]
        public void TheVideoAndAudioBarsSetTheSelectedItemsPlay()
        {
            Run(InsertAndFormatAVideoAndAnAudio, domain =>
            {
                Assert.Equal("VideoMenuBar", domain.GetData("videoBar"));
                Assert.Equal(new object[] { PLAYING_SETTING.AUTO_PLAY, MEDIA_MODE.PLAY_WITHOUTAUDIO, true, 1 }, (object[])domain.GetData("video"));
                Assert.Equal("AudioMenuBar", domain.GetData("audioBar"));
                // All four on: the background-play preset lights up.
                Assert.Equal(new object[] { AudioStartType.auto, true, true, true, true }, (object[])domain.GetData("audio"));
            });
        }
    }
}
