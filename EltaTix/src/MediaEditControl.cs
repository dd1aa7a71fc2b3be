using System.Collections.Generic;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// Edit side of the video items: bound to the video toolbar while it is open, it applies the
    /// toolbar's play mode, show type, window, effect, loop, hide and style choices to the selected
    /// videos.
    /// </summary>
    [Autofac.Register(Singleton = true)]
    public class MediaEditControl
    {
        private VideoMenuBar _menuBar;

        public void Init(VideoMenuBar menuBar)
        {
            _menuBar = menuBar;
            _menuBar.AddPlrModeDropdownValChangedListener(OnPlayModeChanged);
            _menuBar.AddShowTypeDropdownValChangedListener(OnShowTypeChanged);
            _menuBar.AddPlrInWindowToggleValChangedListener(OnPlayInWindowChanged);
            _menuBar.AddPlrEfctModeToggleValChangedListener(OnSwitchEffectChanged);
            _menuBar.AddPlrLoopToggleValChangedListener(OnLoopChanged);
            _menuBar.AddHidePlayerToggleValChangedListener(OnHidePlayerChanged);
            _menuBar.SetVideoStyleChangedListener(OnPreviewVideoStyle, OnCancelPreviewVideoStyle, OnChooseVideoStyle);
        }

        public void Release()
        {
            _menuBar = null;
        }

        private void OnPlayModeChanged(int value)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.SetMediaPlrStartMode((PLAYING_SETTING)value);
            }
        }

        private void OnShowTypeChanged(int value)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.SetMediaPlrMode((MEDIA_MODE)value);
            }
        }

        private void OnPlayInWindowChanged(bool isOn)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                // FullScreenMode 1 is window play, 0 full screen.
                item.SetMediaPlrFullScreenData(isOn ? 1 : 0);
            }
        }

        private void OnSwitchEffectChanged(bool isOn)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.SetMediaPlrSwitchEffect(isOn);
            }
        }

        private void OnLoopChanged(bool isOn)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.SetMediaPlrLoop(isOn);
            }
        }

        private void OnHidePlayerChanged(bool isOn)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.SetMediaPlrCtrlHide(isOn);
            }
        }

        private void OnPreviewVideoStyle(int id)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.PreviewVideoStyle(id);
            }
        }

        private void OnCancelPreviewVideoStyle(int id)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.CancelPreviewVideoStyle();
            }
        }

        private void OnChooseVideoStyle(int id)
        {
            foreach (ItemVideo item in GetSelectedVideos())
            {
                item.SetVideoStyle(id);
            }
        }

        /// <summary>
        /// The selected videos; empty unless every selected item is a video.
        /// </summary>
        private List<ItemVideo> GetSelectedVideos()
        {
            List<ItemVideo> videos = new List<ItemVideo>();
            List<BaseInstance> items = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (items != null)
            {
                foreach (BaseInstance item in items)
                {
                    ItemVideo video = item as ItemVideo;
                    if (video == null)
                    {
                        videos.Clear();
                        break;
                    }
                    videos.Add(video);
                }
            }
            return videos;
        }
    }
}
