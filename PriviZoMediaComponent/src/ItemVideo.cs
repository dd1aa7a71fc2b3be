/*
 * Wraps one video item around a VideoPlayerService: its data holds position, rotation, scale,
 * volume and player mode, and the service does the playback and control panel. Create builds the
 * player and its root object once under a parent, places it from the data, registers it with
 * ItemManager, subscribes to the edit and play mode events, hides the controls, applies volume and
 * mode, and schedules the creation callback for the end of the frame. Most other methods pass
 * straight to the player and do nothing while it is null, which it is before Create and after
 * Destroy. Destroy undoes Create's registrations and releases the player, and SyncData copies the
 * root's transform back into the data.
 */
using UnityEngine;
using System.Collections;
using System;
using PRIRAVEXCommon;
using RenderHeads.Media.AVProVideo;
using UnityEngine.Events;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;

namespace PriviZo.MediaComponent
{
    public class ItemVideo : BaseInstance {

		private bool isParsed = false;
		public bool IsParsed {
			get {
				return isParsed;
			}
		}

		[Regardless]
		private VideoPlayerService _videoPlayer = null;
		/// <summary>
		/// Set only by the third constructor, and run by VideoDelayCompleted at the end of the
		/// frame in which Create ran.
		/// </summary>
		UnityEngine.Events.UnityAction OnVideoCreateCompletedCallback;
		public ItemDataVideo ItemVideoData 
		{
			// Gives null when the base Data is not an ItemDataVideo.
			get { return base.Data as ItemDataVideo; }
		}

		/// <summary>
		/// Each transform setter writes the data first and touches the root only when it exists, so
		/// a value set before Create is applied later by SetRootParent.
		/// </summary>
		public Vector3 LocalPosition 
		{
			get { return base.Data.LocalPosition; }
			set
			{
				base.Data.LocalPosition = value;
				if (Root != null)
				{
					Root.transform.localPosition = value;
				}
			}
		}
		public Vector3 LocalRotation 
		{
			get { return base.Data.LocalRotation; }
			set
			{
				base.Data.LocalRotation = value;
				if (Root != null)
				{
					// Rotation is kept as Euler angles in degrees, the same form SetRootParent and
					// SyncData use.
					Root.transform.localEulerAngles = value;
				}
			}
		}
		public Vector3 LocalScale
		{
			get { return base.Data.LocalScale; }
			set
			{
				base.Data.LocalScale = value;
				if (Root != null)
				{
					Root.transform.localScale = value;
				}
			}
		}     
		public VideoPlayerService VideoPlayer
		{
			get { return _videoPlayer; }
		}
		
		/// <summary>
		/// Static, so one handler serves every ItemVideo; OnVideoError passes the item that failed
		/// as the second argument.
		/// </summary>
		static UnityAction<Exception, ItemVideo> _onLoadError;
		public static UnityAction<Exception, ItemVideo> OnLoadError
		{
			get { return _onLoadError; }
			set { _onLoadError = value; }
		}

		public bool CanSwitchPageOnClick
		{
			// Always false, whatever the item's settings.
			get {return false; }
		}

		#region Create/Destroy

		public ItemVideo ()
		{
			base.Data = new ItemDataVideo();
		}
		public ItemVideo (ItemDataVideo data)
		{
			base.Data = data;
		}
		public ItemVideo (ItemDataVideo data, UnityAction onVideoCreateCompletedActionCallback) {
			base.Data = data;
			OnVideoCreateCompletedCallback = onVideoCreateCompletedActionCallback;		
		}

		public override void Create (GameObject parent)
		{
			// Setup runs only while there is no root; a second call skips it and only reaches
			// base.Create.
			if (Root == null)
			{
				_videoPlayer = new VideoPlayerService();
				// The returned transform's object becomes Root, so everything below that reads
				// Root depends on this call.
				var rootTransform = _videoPlayer.CreateMediaPlayer(this,parent.transform,"","","");
				Root = rootTransform.gameObject;
				// Named from the data id, so an item with id 5 gets the object name "Video=5".
				Root.name = "Video=" + Data.Id;
				
				// Must come after Root is assigned, since SetRootParent does nothing while Root is
				// null.
				SetRootParent (parent);
				// 添加到管理器
				ItemManager.Instance.AddItemVideo(Root,this);
				
				// These listeners are taken off again in Destroy; without that, a destroyed item
				// would still get mode changes.
				MediaModuleEvent.OnEnterEditEvent.AddListener(EnterEditMode);
				MediaModuleEvent.OnEnterPlayEvent.AddListener(LeaveEditMode);

				// Controls start hidden; SetActive(false) hides them again later.
				SetMediaPlrCtrlsVisible(false);
				
				var VideoData = Data as ItemDataVideo;
				if (VideoData != null)
				{
                    float vol = 0;
					// The stored volume is read back here, which is how SetMediaVolume calls made
					// before Create take effect.
					vol = VideoData.volumn;
					if (_videoPlayer != null)
					{
						_videoPlayer.SetVolumn(vol);
					}
					
					SetMediaPlrMode (VideoData.MediaMode);
				}
				
				// Started as a coroutine, so the completion callback fires only after the frame
				// ends, never inside Create itself.
				Task.CreateTask(VideoDelayCompleted(), true);
			}

			// Runs on every call, also when the root already existed.
			base.Create(parent);
		}
		
		
		public override void Destroy ()
		{
			// The events are checked for null before removing, so Destroy can run even when they
			// were never set up.
			if (MediaModuleEvent.OnEnterEditEvent != null)
				MediaModuleEvent.OnEnterEditEvent.RemoveListener(EnterEditMode);
			if (MediaModuleEvent.OnEnterPlayEvent != null)
				MediaModuleEvent.OnEnterPlayEvent.RemoveListener(LeaveEditMode);
			
			// Any exception from releasing the player or destroying the root is caught and
			// dropped, so Destroy does not throw from this block.
			try
			{
				if (_videoPlayer != null)
				{	
					_videoPlayer.Release();
					// Cleared so the forwarding methods become no-ops after Destroy.
					_videoPlayer = null;
					
				}
				
				if (Root != null)
				{
					// Unregistered from ItemManager before the object is destroyed, while Root
					// still refers to it.
					ItemManager.Instance.RemoveItemVideo(Root);
					UnityEngine.Object.Destroy(Root);
				}

			}
			catch (Exception)
			{
			}
		}
		
		public IEnumerator VideoDelayCompleted(){
			// Waits for the end of the current frame before calling back, so objects made during
			// Create exist by then.
			yield return new WaitForEndOfFrame ();
			if(OnVideoCreateCompletedCallback != null){
				OnVideoCreateCompletedCallback ();  
			}   
		}
		
		internal void OnVideoError(Exception arg0)
		{
			// The error is logged and then passed on only if a static handler is set.
			Debug.LogError(string.Format("LoadVideoError : {0}", arg0.ToString()));
			_onLoadError?.Invoke(arg0,this);
		}
		
		/// <summary>
		/// 设置父节点及相关坐标等
		/// </summary>
		/// <param name="parentGameObj">Parent game object.</param>
		private GameObject SetRootParent(GameObject parentGameObj)
		{
			// All three must be present; otherwise the root is returned unplaced and possibly
			// null.
			if (Root != null && ItemVideoData != null && parentGameObj != null)
			{
				var trans = Root.transform;
				// Parenting with false keeps local values, which are then overwritten from the
				// data just after.
				trans.SetParent(parentGameObj.transform, false);
				trans.localPosition = ItemVideoData.LocalPosition;
				// The stored Euler angles are turned into a quaternion; SyncData turns them back.
				trans.localRotation = Quaternion.Euler(ItemVideoData.LocalRotation);
				trans.localScale = ItemVideoData.LocalScale;
			}
			return Root;
		}
		
		/// <summary>
		/// The reverse of SetRootParent: the root's current transform is written into the data, and
		/// nothing happens without a root.
		/// </summary>
		public override void SyncData()
		{
			base.SyncData();
			
			if(Root != null)
			{
				ItemVideoData.LocalPosition = Root.transform.localPosition;
				// eulerAngles gives values from 0 to 360, so a rotation set as -90 on x is saved
				// as 270.
				ItemVideoData.LocalRotation = Root.transform.localRotation.eulerAngles;
				ItemVideoData.LocalScale = Root.transform.localScale;
				// Width and Height are only refreshed from the scale once the player reports its
				// info ready; before that they keep their old values.
				if (Root.transform != null && _videoPlayer != null && _videoPlayer.MpCtrl != null && _videoPlayer.MpCtrl.infoReady)
				{
					ItemVideoData.Width = Root.transform.localScale.x;
					ItemVideoData.Height = Root.transform.localScale.y;
				}
			}
		}

		#endregion
	
		

		public void PrePlay()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.PrePlay();
			}
		}
		
		/// <summary>
		/// Stops playback and switches the player back to windowed mode.
		/// </summary>
		public void PostPlay()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.Stop();
				_videoPlayer.SwitchToWindows();
			}
		}
		
		public void Play()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.Play();
			}
		}
		
		public void Pause()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.Pause();
			}
		}
		
		public void Stop() 
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.Stop();
			}
		}
		
		public void Reset()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.Reset();
			}
		}
		/// <summary>
		/// 设置播放器播放模式
		/// </summary>
		/// <param name="mode">Mode.</param>	
		public void SetMediaPlrMode(MEDIA_MODE mode)
		{
			if (_videoPlayer != null)
			{
				// The enum is passed as its int value, for example STOP_FIRSTFRAME as 0 and
				// PLAY_WITHOUTAUDIO as 1.
				_videoPlayer.iMediaMode = (int)mode;
			}
		}
		
		/// <summary>
		/// 设置播放器是否开启切入切出效果
		/// </summary>
		/// <param name="isChecked">If set to <c>true</c> is checked.</param>
		public void SetMediaPlrSwitchEffect(bool isChecked) 
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.bSwitchEffect = isChecked;	
			}
		}
		
		/// <summary>
		/// 设置播放器开始方式 (手动、自动)
		/// </summary>
		/// <param name="playSetting">Play setting.</param>
		public void SetMediaPlrStartMode(PLAYING_SETTING playSetting) 
		{
			if (_videoPlayer != null)
			{
				// Passed as int, for example CLICK_TO_PLAY as 0 and AUTO_PLAY as 1.
				_videoPlayer.iStartSetting = (int)playSetting;
			}
		}
		
		/// <summary>
		/// 设置播放器结束方式，手动、自动， Editor中用不到
		/// </summary>
		/// <param name="playSetting">Play setting.</param>
		public void SetMediaPlrEndMode(PLAYING_SETTING playSetting)
		{
			
		}

        /// <summary>
        /// Full screen is stored as index 0 and windowed as index 1 before the player switches
        /// view.
        /// </summary>
        public void SetMediaPlrFullScreen()
		{
			SetMediaPlrFullScreenData(0);

			if (_videoPlayer != null)
			{
				_videoPlayer.SwitchToScreen ();
			}
        }

        public void SetMediaPlrWindow()
		{
			SetMediaPlrFullScreenData(1);
			
			if (_videoPlayer != null)
			{
				_videoPlayer.SwitchToWindows ();
			}
        }

        #region functionlist

        /// <summary>
        /// The volume is written to the data even without a player, so a later Create applies it.
        /// </summary>
        public void SetMediaVolume(float volume) 
		{		
			if (_videoPlayer != null)
			{
				_videoPlayer.SetVolumn (volume);	
			}
            
            // 重新保存数据
			ItemVideoData.volumn = volume;
		}

		/// <summary>
		/// Loop, style and control hiding below go only to the player and are not written to the
		/// data.
		/// </summary>
		public void SetMediaPlrLoop(bool value) 
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.bLoop = value;				
			}
		}
		
		public void SetVideoStyle(int value)
		{		
			if (_videoPlayer != null)
			{
				_videoPlayer.videoStyleID = value;
			}	
		}

		/// <summary>
		/// Shows a style without setting videoStyleID; CancelPreviewVideoStyle ends the preview.
		/// </summary>
		public void PreviewVideoStyle(int value)
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.PreviewVideoStyle (value);
			}
		}
		
		public void CancelPreviewVideoStyle()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.CancelPreviewVideoStyle ();
			}
		}

        /// <summary>
        /// 是否隐藏控制面板
        /// </summary>
        /// <param name="value"></param>
        public void SetMediaPlrCtrlHide(bool value)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.bCtrlsHide = value;
            }
        }

		/// <summary>
		/// 显示控制面板
		/// </summary>
		/// <param name="value"></param>
		public void SetMediaPlrCtrlsVisible(bool value)
        {
            if (_videoPlayer != null)
            {
				_videoPlayer.SetCtlPanelVisible(value);
            }
        }

		/// <summary>
		/// 进入编辑状态
		/// </summary>
		public void EnterEditMode()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.EnterEditMode ();
			}
		}
		
		/// <summary>
		/// 进入播放状态
		/// </summary>
		public void LeaveEditMode()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.LeaveEditMode ();
			}
		}

		public void SetMediaPlrFullScreenData(int index)
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.iFullScreenMode = index;
			}

		}

		/// <summary>
		/// Handlers given before Create, or after Destroy, are dropped because there is no player
		/// to take them.
		/// </summary>
		public void AddWindowBtnClickEvent(UnityAction OnSwitchWindowBtnClickEvent) 
		{
			if (_videoPlayer != null) 
			{
				_videoPlayer.AddWindowBtnClickEvent(OnSwitchWindowBtnClickEvent);
			}
		}
		
		public void AddFullScreenBtnClickEvent(UnityAction OnSwitchFullScreenBtnClickEvent)
		{
			if (_videoPlayer != null) 
			{
				_videoPlayer.AddFullScreenBtnClickEvent(OnSwitchFullScreenBtnClickEvent);
			}
		}
		
		public void AddMediaPlayEndEvent(UnityAction OnMoviePlayEnd)
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.AddMoviePlayEndEvent(OnMoviePlayEnd);
			}
		}
		
		public void RefreshRes()
		{
			if (_videoPlayer != null)
			{
				// The video is loaded from the data's AbsolutePath.
				_videoPlayer.LoadVideoRes(ItemVideoData.AbsolutePath);
			}
		}
		
		public void ReSetSize()
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.ReSetSize();
			}	
		}
		
		public void SetCtrlPanelTag(string tag)
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.SetCtlPanelTag (tag);
			}	
		}
		
		public void SetCtrlPanelLayer(int layer)
		{
			if (_videoPlayer != null)
			{
				_videoPlayer.SetCtrlPanelLayer (layer);	
			}	
		}
		
		public void SetTransModelTag(string tag)
		{
			if (Root != null)
			{
				// The tag goes to the root and all its children.
				AppUtility.SetGameObjectAllChildTag(Root.transform, tag);
			}
		}
		
		/// <summary>
		/// Deactivating also hides the control panel, but activating does not show it again.
		/// </summary>
		public void SetActive(bool active)
		{
			if (Root != null)
			{
				Root.SetActive(active);
			}
			
			if (_videoPlayer != null)
			{
				if (!active)
				{
					_videoPlayer.SetCtlPanelVisible(active);
				}
			}
		}

		#endregion
		
		
		
	} // end of class
} // end of namespace
