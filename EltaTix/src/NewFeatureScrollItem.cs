/*
 * Displays one feature card in the looping list: a description and a looping video whose progress
 * drives a read-only slider. SetData only flags a new video, and the next Update performs the
 * load, so several SetData calls in one frame cause a single load of the latest data. A ready
 * event starts playback, an error stops it, and disabling the item stops the player; setting the
 * same data again resumes it.
 */
using UnityEngine;
using UnityEngine.UI;
using ND.PPT.MediaPlayer;
using System;
using SylaTec;

namespace EltaTix
{
    internal class NewFeatureScrollItem : BaseLoopItem<NewFeatureData>
    {
        private PPTMediaPlayerWarp _player;
        private Text _detail;
        private Slider _slider;
        private bool _loadVideo;
        
        protected override void Awake()
        {
            base.Awake();
            _detail = ExtensionMethod.FindDeepChildComponent<Text>(transform, "Detail", true);
            _slider = transform.Find("Slider").GetComponent<Slider>();
            // The slider only reflects progress, so user input on it is turned off.
            _slider.interactable = false;
            _player = new PPTMediaPlayerWarp(ExtensionMethod.FindDeepChildComponent<PPTMediaPlayer>(transform, "Video", true));
            _player.Isloop = true;
            _player.OnMovieReady.AddListener(OnMovieReadyEvent);
            _player.OnProgressChanged.AddListener(ProgressValueChanged);
            _player.OnMovieErrorOccurred.AddListener(OnMovieErrorOccurred);
        }

        /// <summary>
        /// Listeners are removed before the player is disposed.
        /// </summary>
        protected override void OnDestroy()
        {
            _player.OnMovieReady.RemoveListener(OnMovieReadyEvent);
            _player.OnProgressChanged.RemoveListener(ProgressValueChanged);
            _player.OnMovieErrorOccurred.RemoveListener(OnMovieErrorOccurred);
            _player.Dispose();
            base.OnDestroy();
        }

        protected override void OnDisable()
        {
            _player?.Stop();
            base.OnDisable();
        }

        void ProgressValueChanged(float arg0)
        {
            _slider.value = arg0;
        }
        
        public void Update()
        {
            if (_loadVideo)
            {
                _loadVideo = false;
                _player.Load(GetData().video);
            }
        }

        public override void SetData(NewFeatureData data)
        {
            // New data replaces the current data and defers the load to Update. The same data only
            // resumes playback when no load is pending or running and the player is not already
            // playing, as after OnDisable stopped it.
            if (!data.Equals(GetData()))
            {
                base.SetData(data);
                _loadVideo = true;
            }
            else if(!_loadVideo && !_player.IsLoadingVideo && _player.CurrentStates != MediaPlayStates.PLAY)
            {
                _player.Play();
            }
            // The text is refreshed in both cases.
            _detail.text = data.detail;
        }

        void OnMovieReadyEvent()
        {
            _player.Play();
        }

        void OnMovieErrorOccurred(Exception ex)
        {
            _player.Stop();
        }
    }
}
