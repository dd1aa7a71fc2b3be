/*
 * Plays page-to-page transition effects for presentation pages. Init must run first. It loads a
 * JSON transition config from streaming assets and sorts it, captures the main camera mask, and
 * hooks the handlers to the effect component, scene controller, state manager and theme manager. A
 * theme change rebuilds CurrTransitionDatas and CurrDefaultTransition, and clears page effect IDs
 * that belong to other themes. StartEffect looks up an entry, stores the two page instances and
 * dispatches to TransitionEffectComponent by numeric effect-type range. Effect-component events
 * then blank and restore the main camera, and scene-load events decide whether an effect may play
 * at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using PriviZo.TransitionEffect;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace SylaTec
{
	/// <summary>
	/// 自定義轉場管理
	/// </summary>
	[Register(Singleton = true)]
	public class CustomTransitionManager
	{
		public PageInstance LastPageInstance
		{
			get { return _lastPageInstance; }
		}

		public PageInstance CurrPageInstance
		{
			get { return _currPageInstance; }
		}

		/// <summary>
		/// 自訂轉場(3D、平面)類型
		/// </summary>
		public enum CustomTransitionEffect
		{
			Smooth = 1001,
		}

		/// <summary>
		/// Set only by StartEffect, after both scene tracks are found; OnTransEffectMid and
		/// GetItems read these two fields.
		/// </summary>
		private PageInstance _lastPageInstance;
		private PageInstance _currPageInstance;
		private TransitionEffectData _transitionEffectDatas;

		/// <summary>
		/// Starts at 1 so bit 0 stays set after Init ORs in the camera mask. For example, a camera
		/// mask of 4 gives a stored mask of 5, which is what completion and exit restore.
		/// </summary>
		private int _oriMainCamCullingMask = 1;
		
		/// <summary>
		/// Starts false, so StartEffect plays no real effect until a scene load has reported
		/// success.
		/// </summary>
		private bool _isScenceLoadComplete;

		/// <summary>
		/// 轉場切換列表
		/// </summary>
		public List<TransitionData> CurrTransitionDatas { get; set; }
		
		/// <summary>
		/// 当前主题使用的轉場默认轉场
		/// </summary>
		public TransitionData CurrDefaultTransition { get; set; }

		public List<string> ThemeEffectTypes { get; set; }

		/// <summary>
		/// 初始化轉場
		/// </summary>
		public void Init()
		{
			_transitionEffectDatas = ReadConfig<TransitionEffectData>("TransitionConfig");

			InitEffectData();

			// The mask is captured here, before any effect handler can zero it.
			_oriMainCamCullingMask |= CameraManager.MainCamera.cullingMask;

			var transitionPath = Path.Combine(Application.streamingAssetsPath, @"ThirdPlugins/Transition");

			// Each component listener is removed before it is added, so calling Init again does
			// not attach the handler twice.
			TransitionEffectComponent.Instance.OnTransEffectPathStartListener -= OnTransEffectPathStart;
			TransitionEffectComponent.Instance.OnTransEffectPathStartListener += OnTransEffectPathStart;
			TransitionEffectComponent.Instance.OnTransitEfctCompletedListener -= OnTransitEfctCompleted;
			TransitionEffectComponent.Instance.OnTransitEfctCompletedListener += OnTransitEfctCompleted;
			TransitionEffectComponent.Instance.OnTransitExitListener -= OnTransitExit;
			TransitionEffectComponent.Instance.OnTransitExitListener += OnTransitExit;
			TransitionEffectComponent.Instance.OnTransEffectMidListener -= OnTransEffectMid;
			TransitionEffectComponent.Instance.OnTransEffectMidListener += OnTransEffectMid;

			PPTSceneController.Instance.OnSceneLoadStart += OnScenceLoadStart;
			PPTSceneController.Instance.OnSceneLoadCompleted += OnScenceLoadCompleted;
			
			// The component is initialized only after its listeners are attached.
			TransitionEffectComponent.Instance.Initialize(transitionPath);
			PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
			PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
			TransitionEffectComponent.Instance.MainCamCullingMask = _oriMainCamCullingMask;
			ThemeManager.Instance.OnThemeTransitionChanged -= OnThemeTransitionChanged;
			ThemeManager.Instance.OnThemeTransitionChanged += OnThemeTransitionChanged;
		}

		/// <summary>
		/// Handles a theme change. If no config entry matches the theme types, every config entry
		/// is used instead. The default is chosen only after the list is set, because
		/// GetDefaultEffect reads it.
		/// </summary>
		private void OnThemeTransitionChanged(List<string> obj)
		{
			ThemeEffectTypes = obj;
			CurrTransitionDatas = GetEffectByType(obj);
			if (CurrTransitionDatas == null || CurrTransitionDatas.Count==0)
			{
				CurrTransitionDatas = _transitionEffectDatas.TransitionDatas;
			}
			CurrDefaultTransition = GetDefaultEffect();
			OnPageDefaultTransitionEffect();
		}

		/// <summary>
		/// Result order follows the order of the type list, and within each type the ShowIndex
		/// order set by InitEffectData. A type listed twice adds nothing more because of the
		/// Contains check.
		/// </summary>
		private List<TransitionData> GetEffectByType(List<string> types)
		{
			List<TransitionData> list = new List<TransitionData>();
			for (int i = 0; i < types.Count; i++)
			{
				string type = types[i];
				for (int j = 0; j < _transitionEffectDatas.TransitionDatas.Count; j++)
				{
					TransitionData data = _transitionEffectDatas.TransitionDatas[j];
					if (data.ThemeType == type && !list.Contains(data))
					{
						list.Add(data);
					}
				}
			}
			return list;
		}
		/// <summary>
		/// The first theme type counts as the default theme; this returns null when no theme types
		/// are set.
		/// </summary>
		private string GetDefaultEffectType()
		{
			if (ThemeEffectTypes != null && ThemeEffectTypes.Count>0)
			{
				return ThemeEffectTypes[0];
			}
			return null;
		}
		/// <summary>
		/// Returns the first entry marked IsDefault whose ThemeType equals the first theme type.
		/// Otherwise it returns the first list entry, and null for an empty list. With themes [B,
		/// A] and entries [A-default, B, B-default], it picks B-default.
		/// </summary>
		private TransitionData GetDefaultEffect()
		{
			var type = GetDefaultEffectType();
			TransitionData def = null;
			for (int i = 0; i < CurrTransitionDatas.Count; i++)
			{
				def = CurrTransitionDatas[0];
				if (CurrTransitionDatas[i].IsDefault && CurrTransitionDatas[i].ThemeType == type)
				{
					def = CurrTransitionDatas[i];
					break;
				}
			}
			return def;
		}

		private void OnTransEffectMid()
		{
			// Only effect type 10 (ST_2DMove) swaps the pages at the midpoint. Both stored page instances must
			// be set, as StartEffect does before any effect begins.
			if (TransitionEffectComponent.Instance.EffectMgr.CurEffectType == EffectType.ST_2DMove)
			{
				_lastPageInstance.Root.SetActive(false);
				_currPageInstance.Root.SetActive(true);
			}
		}

		/// <summary>
		/// 检查转场类型是否转场不存在，如果不存在转场类型，则重置为空
		/// </summary>
		private void OnPageDefaultTransitionEffect()
		{
			// Any page whose EffectType equals the EffectID of a config entry from a theme outside
			// ThemeEffectTypes gets -1. This happens even if another entry with that ID belongs to
			// an active theme.
			FileInstance currentFile = FileManager.Instance.CurrentFile;
			if (currentFile != null)
			{
				for (int i = 0; i < currentFile.PageCount; i++)
				{
					var page = currentFile.GetPage(i);
					if (page != null)
					{
						for (int j = 0; j < _transitionEffectDatas.TransitionDatas.Count; j++)
						{
							TransitionData data = _transitionEffectDatas.TransitionDatas[j];
							if (data.EffectID == page.pageData.EffectType && !ThemeEffectTypes.Contains(data.ThemeType))
							{
								page.pageData.EffectType = -1;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// If the config is missing, this logs and returns before the effect data is handed to the
		/// radial blur and 2D fade effects.
		/// </summary>
		private void InitEffectData()
		{
			if (_transitionEffectDatas == null)
			{
				LogHelper.Log("Can't get TransitionConfig file.", LogHelper.LogType.Warning);
				return;
			}
			else
			{
				// Sorting ascending by ShowIndex fixes the order that GetEffectByType and the
				// fallback list inherit.
				_transitionEffectDatas.TransitionDatas.Sort(delegate(TransitionData x, TransitionData y)
				{
					return x.ShowIndex.CompareTo(y.ShowIndex);
				});
			}

			CustomRadialBlurEffect.EffectDatas = _transitionEffectDatas.EffectDatas.RadialBlurEffectDatas;
			CustomTwoDFadeEffect.EffectDatas = _transitionEffectDatas.EffectDatas.TwoDFadeEffectDatas;
		}

		/// <summary>
		/// 释放轉場对应资源
		/// </summary>
		public void Release()
		{
			TransitionEffectComponent.Instance.Destroy();
			TransitionEffectComponent.Instance.OnTransEffectPathStartListener -= OnTransEffectPathStart;
			TransitionEffectComponent.Instance.OnTransitEfctCompletedListener -= OnTransitEfctCompleted;
			TransitionEffectComponent.Instance.OnTransitExitListener -= OnTransitExit;
			TransitionEffectComponent.Instance.OnTransEffectMidListener -= OnTransEffectMid;
			PPTSceneController.Instance.OnSceneLoadStart -= OnScenceLoadStart;
			PPTSceneController.Instance.OnSceneLoadCompleted -= OnScenceLoadCompleted;
			ThemeManager.Instance.OnThemeTransitionChanged -= OnThemeTransitionChanged;
		}

		/// <summary>
		/// Any state transition cuts a running effect short, which raises the exit event that
		/// restores the camera mask.
		/// </summary>
		private void OnStateTransition(object sender, StateTransitionEventArgs e)
		{
			if (TransitionEffectComponent.Instance.IsPlaying())
			{
				TransitionEffectComponent.Instance.Exit();
			}
		}

		/// <summary>
		/// 由於過場特效分開渲染, 在過場時需限制主相機渲染. 結束後復原
		/// </summary>
		private void OnTransEffectPathStart(Camera camera)
		{
			// A mask of 0 makes the main camera render nothing while the separately rendered
			// effect runs.
			CameraManager.MainCamera.cullingMask = 0;
		}

		private void OnTransitEfctCompleted(float f)
		{
			// Completion puts the effect camera clip planes back to their defaults of 0.01 and
			// 5000.
			SetEffectCamClips();
			CameraManager.MainCamera.cullingMask = _oriMainCamCullingMask;
		}

		private void OnTransitExit()
		{
			CameraManager.MainCamera.cullingMask = _oriMainCamCullingMask;
		}
		
		private void OnScenceLoadStart(string folder)
		{
			_isScenceLoadComplete = false;
		}

		private void OnScenceLoadCompleted(string folder, bool isSuccess)
		{
			// A failed load leaves the flag false after OnScenceLoadStart cleared it.
			if (isSuccess)
			{
				_isScenceLoadComplete = true;
			}
		}
		/// <summary>
		/// 開始轉場
		/// </summary>
		/// <param name="effectID">特效ID</param>
		/// <param name="lastPageInstance">上一頁PageInstance</param>
		/// <param name="currPageInstance">當前頁PageInstance</param>
		public void StartEffect(int effectID, PageInstance lastPageInstance, PageInstance currPageInstance, bool bMoveBack = false)
		{
			// Takes the first entry in the current theme list with this EffectID, and falls back
			// to the theme default when there is none.
			var transitionData = from data in CurrTransitionDatas where data.EffectID == effectID select data;
			TransitionData transData = null;
			if (transitionData.Count() > 0)
			{
				transData = transitionData.ElementAt(0);
			}
			else
			{
				transData = CurrDefaultTransition;
			}

			if (transData != null)
			{
				int effectType = transData.EffectType;

				// Types below 6 are raised to 8: for example 3 becomes 8, while 6 is kept.
				if (effectType < 6)
				{
					effectType = 8;
				}
				// 如果有页面没有加载完毕,不显示转场效果
				if (!_isScenceLoadComplete)
				{
					// With -1, the call still reaches the below-200 branch, and -1 is passed to
					// the component as the effect type.
					effectType = -1;
				}
				SceneTrack lastSceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(lastPageInstance);
				SceneTrack currSceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(currPageInstance);

				// This returns before the page instances are stored, so the previous pair stays in
				// place.
				if (lastSceneTrack == null || currSceneTrack == null)
				{
					Debug.LogError("TrackInfo is null");
					return;
				}

				_lastPageInstance = lastPageInstance;
				_currPageInstance = currPageInstance;

				// Ranges: below 200 is the generic effect, 200 to 299 the 2D fade, 300 to 999 the
				// 2D move, and 1000 and up the custom effects.
				if (effectType < 1000)
				{
					// 重置页面缩放, 保证效果正确的显示
					PageScaleController.Instance.SetPageScale(1f);

					// Moving back uses XmlPath3 and XmlPath4 in place of XmlPath1 and XmlPath2.
					var path = bMoveBack ? transData.XmlPath3 : transData.XmlPath1;
					var path2 = bMoveBack ? transData.XmlPath4 : transData.XmlPath2;
					
					if (effectType < 200)
					{
						TransitionEffectComponent.Instance.StartEffect(
							(EffectType)effectType,
							lastSceneTrack.GetCameraPos(),
							currSceneTrack.GetCameraPos(),
							lastSceneTrack.GetCameraRot(),
							currSceneTrack.GetCameraRot(),
							path, path2, transData.EffectDataKey, bMoveBack
						);
					}
					else if (effectType < 300)
					{
						TransitionEffectComponent.Instance.StartTwoDFadeEffect(
							lastSceneTrack.GetCameraPos(),
							currSceneTrack.GetCameraPos(),
							lastSceneTrack.GetCameraRot(),
							currSceneTrack.GetCameraRot(),
							path, path2, transData.EffectDataKey, GetItems(), bMoveBack
						);

					}
					else
					{
						TransitionEffectComponent.Instance.StartTwoDMoveEffect(
							lastSceneTrack.GetCameraPos(),
							currSceneTrack.GetCameraPos(),
							lastSceneTrack.GetCameraRot(),
							currSceneTrack.GetCameraRot(),
							GetItems(), bMoveBack
						);
					}
				}
				else if (effectType >= 1000)
				{
					// Only 1001 (Smooth) is handled; any other value of 1000 or more starts
					// nothing.
					CustomTransitionEffect transitionType = (CustomTransitionEffect)effectType;

					if (transitionType == CustomTransitionEffect.Smooth)
					{
						// 重置页面缩放, 保证效果正确的显示
						PageScaleController.Instance.SetPageScale(1f);

						TransitionEffectComponent.Instance.StartEffect<CustomSmooth>(
							lastSceneTrack.GetCameraPos(),
							currSceneTrack.GetCameraPos(),
							lastSceneTrack.GetCameraRot(),
							currSceneTrack.GetCameraRot(), bMoveBack
						);
					}
				}
			}
		}

		//设置特效相机的近裁剪面与远裁剪面
		public void SetEffectCamClips(float nearClip = 0.01f, float farClip = 5000f)
		{
			// Both effect cameras get the same planes. A missing camera or manager only logs a
			// warning and does not stop the other camera.
			var EffectMgr = TransitionEffectComponent.Instance.EffectMgr;
			if (EffectMgr != null)
			{
				var effectCamCompl00RT = EffectMgr.EffectCamCompl00;
				if (effectCamCompl00RT != null)
				{
					effectCamCompl00RT.nearClipPlane = nearClip;
					effectCamCompl00RT.farClipPlane = farClip;
				}
				else
				{
					Debug.LogWarning("## Uni Output ## cls:CustomTransitionManager func:SetEffectCam info: effect cam00 not found ! ");
				}
				var effectCamCompl01RT = EffectMgr.EffectCamCompl01;
				if (effectCamCompl01RT != null)
				{
					effectCamCompl01RT.nearClipPlane = nearClip;
					effectCamCompl01RT.farClipPlane = farClip;
				}
				else
				{
					Debug.LogWarning("## Uni Output ## cls:CustomTransitionManager func:SetEffectCam info: effect cam01 not found ! ");
				}
			}
			else
			{
				Debug.LogWarning("## Uni Output ## cls:CustomTransitionManager func:SetEffectCam info: EffectMgr not found ! ");
			}
		}

		/// <summary>
		/// 取得当前转场前和转场后的两个页面的内用物件
		/// </summary>
		/// <returns></returns>
		List<GameObject> GetItems()
		{
			// The roots of the previous page's items come first, then those of the current page; a
			// null page adds nothing.
			List<GameObject> items = new List<GameObject>();
			if (_lastPageInstance != null)
			{
				for (int i = 0; i < _lastPageInstance.ListItems.Count; i++)
				{
					items.Add(_lastPageInstance.ListItems[i].Root);
				}
			}
			if (_currPageInstance != null)
			{
				for (int i = 0; i < _currPageInstance.ListItems.Count; i++)
				{
					items.Add(_currPageInstance.ListItems[i].Root);
				}
			}
			return items;
		}

		/// <summary>
		/// 讀取過場特效設定
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private T ReadConfig<T>(string fileName) where T : new()
		{
			// The file has an .ini extension but is parsed as JSON by Newtonsoft.
			string configPath = Path.Combine(Application.streamingAssetsPath, @"ThirdPlugins/Transition/" + fileName + ".ini");

			// On Windows the file is read directly, with backslashes turned into forward slashes.
			// A missing file, empty text or any read or parse exception gives default(T), which is
			// null for a class type and makes InitEffectData log a warning.
			if (PlatformUtility.IsWindows) {
				configPath = configPath.Replace ('\\', '/');
				if (!File.Exists (configPath)) {
					LogHelper.Log (string.Format ("File:[{0}] not exist!!", configPath), LogHelper.LogType.Warning);
					return default(T);
				}

				try {
					string data = "";
					using (StreamReader sr = new StreamReader (configPath)) {
						data = sr.ReadToEnd ();
						sr.Close ();
					}
					if (data == string.Empty) {
						return default(T);
					}

					return JsonConvert.DeserializeObject<T> (data);
				} catch (Exception ex) {
					LogHelper.LogError (ex);
					return default(T);
				}
			}

			// Other platforms load the text through WWWUtility, and no try block surrounds this
			// parse.
			var path = WWWUtility.LoadTextSync(configPath);
			if (!string.IsNullOrEmpty(path))
			{
				return JsonConvert.DeserializeObject<T>(path);
			}
			else
			{
				return default(T);
			}
		}

		/// <summary>
		/// A coroutine form of the reader. The callback receives false and default(T) when loading
		/// fails; otherwise it receives true and the deserialized loaded text.
		/// </summary>
		private IEnumerator ReadConfig<T>(string fileName, Action<bool, T> callback) where T : new()
		{
			string configPath = Path.Combine(Application.streamingAssetsPath, @"ThirdPlugins/Transition/" + fileName + ".ini");

			yield return WWWUtility.LoadText(configPath, (res, path) =>
			{
				if (res)
				{
					callback?.Invoke(true, JsonConvert.DeserializeObject<T>(path));
				}
				else
				{
					callback?.Invoke(false, default(T));
				}
			});
		}
	}
}
