/*
 * Plays one resource-center audio entity in a dialog and reports the player's state back to the
 * list row that started it. OnEnter finds the PPTMediaPlayer on the same object, sets it to play
 * once at full volume and subscribes to its end, ready, error and progress events. SetData must
 * follow, because it records the entity and the handler and starts playback from the resolved
 * local file. Each event reaches the handler only while both the entity and the handler are set,
 * and OnExit unsubscribes before it runs the end path.
 */
using System;
using ND.PPT.MediaPlayer;
using EltaTix.ResourcesCenterData;
using EltaTix.ResourcesCenterData.DataModel;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
	[UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "AudioPreview.prefab")]
	public class AudioPreview : DlgModelBase
	{
		private PPTMediaPlayer _audioPlayer;

		public PPTMediaPlayer AudioPlayer
		{
			get
			{
				return _audioPlayer;
			}
		}

		public ResourceEntity CurrentEntity = null;

		private ListViewAudioHandler currentHandler;

		protected override void OnEnter()
		{
			base.OnEnter();

			_audioPlayer = gameObject.GetComponent<PPTMediaPlayer>();
			if (_audioPlayer != null)
			{
				_audioPlayer.Isloop = false;
				_audioPlayer.Volume = 1.0f;
				_audioPlayer.OnMovieEnd.AddListener(OnAudioEnd);
				_audioPlayer.OnMovieReady.AddListener(OnAudioReady);
				_audioPlayer.OnMovieErrorOccurred.AddListener(OnAudioError);
				_audioPlayer.OnProgressChanged.AddListener(OnAudioProgress);
			}
		}

		/// <summary>
		/// Stops playback, sets the row back to its paused state, then closes this dialog; OnExit
		/// also calls it, so closing the dialog resets the row in the same way.
		/// </summary>
		public void OnAudioEnd()
		{
			_audioPlayer.Stop();
			if (CurrentEntity != null)
			{
				if (currentHandler != null)
				{
					currentHandler.setAudioPause(CurrentEntity);
				}
			}
			UIManager.Instance.Close(this);
		}

		void OnAudioReady()
		{
			if (CurrentEntity != null)
			{
				if (currentHandler != null)
				{
					currentHandler.setAudioReady(CurrentEntity);
				}
			}
		}

		private void OnAudioError(Exception e)
		{
			if (CurrentEntity != null)
			{
				if (currentHandler != null)
				{
					currentHandler.setAudioPause(CurrentEntity);
				}
			}
		}


		protected override void OnExit()
		{
			if (_audioPlayer != null)
			{
				_audioPlayer.OnMovieEnd.RemoveListener(OnAudioEnd);
				_audioPlayer.OnMovieReady.RemoveListener(OnAudioReady);
				_audioPlayer.OnMovieErrorOccurred.RemoveListener(OnAudioError);
				_audioPlayer.OnProgressChanged.RemoveListener(OnAudioProgress);
			}
			OnAudioEnd();
			base.OnExit();
		}

		public void SetData(ResourceEntity entity, ListViewAudioHandler listViewAudioHandler)
		{
			currentHandler = listViewAudioHandler;
			CurrentEntity = entity;
			// The path comes from the data manager for the "Audio" category. When no file exists
			// there, an error is logged and the row is not told.
			string path = ResourcesCenterDataMgr.Instance.LoadFile("Audio", entity.Identifier);

			if (System.IO.File.Exists(path))
			{
				_audioPlayer.Load(path);
				_audioPlayer.Play();
			}
			else
			{
				Debug.LogError("音频文件不存在！！ ");
			}
		}

		public void SetAudioItemStatePause()
		{
			
		}

		/// <summary>
		/// Updates the row only while the player is playing. The label is "current/total", with the
		/// two time strings joined by a slash.
		/// </summary>
		public void OnAudioProgress(float progress)
		{
			if (_audioPlayer != null && _audioPlayer.CurrentStates == MediaPlayStates.Playing)
			{
				if (CurrentEntity != null)
				{
					if (currentHandler != null)
					{
						currentHandler.ChangAudioTime(CurrentEntity, GetCurrentTimeString() + '/' + GetTotalTimeString());
					}
				}
			}
		}


		public string GetCurrentTimeString()
		{
			float current = 0;
			if (_audioPlayer != null)
			{
				current = _audioPlayer.SeekTimeMs;
			}

			// SeekTimeMs is in milliseconds and the helper takes seconds, so 65000 ms becomes 65.
			current /= 1000;
			return RenderHeads.Media.AVProVideo.Helper.GetTimeString(current, false);
		}

		public string GetTotalTimeString()
		{
			float total = 0;
			if (_audioPlayer != null && _audioPlayer.mediaInfo != null)
			{
				total = _audioPlayer.mediaInfo.duration;
			}

			// The duration is divided in the same way. With no player or no media info, the total
			// shows as zero.
			total /= 1000;
			return RenderHeads.Media.AVProVideo.Helper.GetTimeString(total, false);
		}
	}
}
