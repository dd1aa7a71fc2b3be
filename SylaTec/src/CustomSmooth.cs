/*
 * Runs a smooth transition between the previous and current slide pages, carrying items the two
 * pages share from their old pose to their new one while the background cross-fades. Play
 * subscribes to page switches, resolves the managers and sets the playing flag. StartEffectAnim is
 * a coroutine that places the two effect cameras, routes the second camera into a render texture
 * for the background blend, and pairs shared items by "rawid" and nearest distance. It then
 * snapshots and overrides their layers and tweens each paired current-page item, then steps the
 * background progress each fixed update before invoking completion and Release. Release restores
 * the layers, finishes the tweens, reactivates the paired roots and clears all shared state, but
 * only while _bPlay is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BasicOperation;
using DG.Tweening;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTSceneModule;
using PriviZo.TransitionEffect;
using GalroRo;
using UnityEngine;
using Autofac;
using DG.Tweening.Plugins.Options;
using JetBrains.Annotations;
using ND3DPPTCommon;
using UnityEngine.Serialization;

namespace SylaTec
{	
	public class CustomSmooth : EffectBase
	{
		#region Members

		/// <summary>
		/// Filled by TransformSmoothTransition; Release completes every tween before clearing the
		/// list, so an item whose effect ends early still lands on its final pose.
		/// </summary>
		public List<Tweener> Tweeners { get; set; } = new List<Tweener>();
		
		/// <summary>
		/// CameraAddCullingMask adds only these layers to the item camera; with the default of
		/// layer 3, that camera draws just the items being tweened.
		/// </summary>
		public int[] layers = { smoothLayer };	// 平滑过度的层
		public const int smoothLayer = 3;		// 平滑过度的层
		/// <summary>
		/// SetItemMaskLayers moves unpaired items onto layers 6 and 7, which the item camera's mask
		/// never includes.
		/// </summary>
		public const int lastPageLayer = 6;		// 上一页专属层
		public const int currPageLayer = 7;		// 当前页专用层
		private Camera _itemCamera;
		
		/// <summary>
		/// Copies of the page item lists; GetItems removes each item it pairs, so afterwards these
		/// hold only unmatched items.
		/// </summary>
		private List<BaseInstance> _lastPageItems;	//上一页的所有item
		private List<BaseInstance> _currPageItems;	//当前页的所有item
		private CustomTransitionManager _customTransitionManager;	//PPT 平滑绘进管理
		
		private Vector3 _startPos;
		private Vector3 _startRot;
		private Vector3 _destPos;
		private Vector3 _destRot;

		/// <summary>
		/// Each entry stores the layer of every transform under a root, in GetComponentsInChildren
		/// order, so SetGoLayers can write them back index by index.
		/// </summary>
		private Dictionary<GameObject, int[]> _smoothItemLayers =
			new Dictionary<GameObject, int[]>(); // 平滑过度两物体的层（类似平滑效果的上一个和当前）
		private Dictionary<GameObject, int[]> _lastItemLayers =
			new Dictionary<GameObject, int[]>(); // 上一页物体的层
		private Dictionary<GameObject, int[]> _currItemLayers =
			new Dictionary<GameObject, int[]>(); // 当前页物体的层

		/// <summary>
		/// Keyed by the previous-page item's root and cleared at the start of each run, so Add does
		/// not meet a key left over from an earlier run.
		/// </summary>
		private Dictionary<GameObject, SmoothItemTween> _smoothItemPair =
			new Dictionary<GameObject, SmoothItemTween>();

		private TransitionSmoothBg _sceneBgTransition;
		
		private SmoothEffectManager _smoothEffectManager;

		private RenderTexture _renderTexture;

		#region class SmoothItem
		/// <summary>
		/// One candidate pair plus the distance between the two items' stored local positions,
		/// which is computed once in the constructor.
		/// </summary>
		private class SmoothItemTween
		{
			private BaseInstance _lastPageItem;
			private BaseInstance _currPageItem;
			private float _distance = -1f;

			public
				SmoothItemTween([NotNull] BaseInstance lastPageItem, [NotNull] BaseInstance currPageItem)
			{
				_lastPageItem = lastPageItem;
				_currPageItem = currPageItem;
				_distance = Vector3.Distance(_lastPageItem.Data.LocalPosition, _currPageItem.Data.LocalPosition);
			}

			public BaseInstance LastPageItem => _lastPageItem;
			public BaseInstance CurrPageItem => _currPageItem;
			public float Distance => _distance;

			/// <summary>
			/// Swaps in the new current-page item only when it is strictly closer; with a stored
			/// distance of 5, a candidate at 3 replaces it and one at 5 does not.
			/// </summary>
			public void SetItem(BaseInstance currPageItem)
			{
				var distance = Vector3.Distance(_lastPageItem.Data.LocalPosition, currPageItem.Data.LocalPosition);
				if (distance < _distance)
				{
					_currPageItem = currPageItem;
					_distance = distance;
				}
			}
		}
		#endregion
		#endregion

		#region Public Methods

		/// <summary>
		/// Unsubscribing before subscribing keeps exactly one handler when Play runs repeatedly;
		/// both managers are resolved once and cached, and _bPlay is set last so OnSwitchPage and
		/// Release only act after base.Play.
		/// </summary>
		public override void Play(bool back)
		{
			FileManager.Instance.OnSwitchPage -= OnSwitchPage;
			FileManager.Instance.OnSwitchPage += OnSwitchPage;
			if (_customTransitionManager == null)
			{
				_customTransitionManager = DependencyInjection.Container.Resolve<CustomTransitionManager>();
			}

			if (_smoothEffectManager == null)
			{
				_smoothEffectManager = DependencyInjection.Container.Resolve<SmoothEffectManager>();
			}

			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl00.gameObject.SetActive(true);
			FileManager.Instance.CurrentFile.CurrentPage.SetActive(true);
			// Backward playback doubles the step; with a fixed step of 0.02 it becomes 0.04.
			_timeStep = back ? Time.fixedDeltaTime * 2 : Time.fixedDeltaTime;
			_smoothEffectManager.Back = back;


			base.Play(back);
			_bPlay = true;
		}

		/// <summary>
		/// While the effect is playing, it re-activates the page at e.LastIndex so the page being
		/// left stays visible during the transition; nothing happens if no file is open.
		/// </summary>
		private void OnSwitchPage(object sender, PageSwitchEventArgs e)
		{
			FileManager.Instance.OnSwitchPageStart -= OnSwitchPage;
			if (_bPlay)
			{
				if (FileManager.Instance.CurrentFile != null)
				{
					FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, e.LastIndex).SetActive(true);	//打开当前页
				}
			}
		}

		/// <summary>
		/// StartEffectAnim and CreateSceneCamera read these poses, so they must be set before the
		/// coroutine starts.
		/// </summary>
		public override void SetTrackTrans(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot)
		{
			_startPos = startPos;
			_destPos = destPos;
			_startRot = startRot;
			_destRot = destRot;
		}

		/// <summary>
		/// The order matters: GetItems must pair items before RecordItemsLayers snapshots their
		/// layers, and the snapshot must come before SetItemMaskLayers overwrites them.
		/// </summary>
		public override IEnumerator StartEffectAnim()
		{
			CreateSceneCamera();

			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl00.cullingMask &= -1;
			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.cullingMask &= -1;
			// Camera 00 starts at the start pose and camera 01 at the destination, so the
			// background component can blend the destination view rendered into the texture.
			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl00.transform.position = _startPos;
			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl00.transform.eulerAngles = _startRot;
			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.transform.position = _destPos;
			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.transform.eulerAngles = _destRot;

			//添加背景过渡组件
			_sceneBgTransition = TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl00.transform.GetOrAddComponent<TransitionSmoothBg>();
			// A screen-sized texture with a 24-bit depth buffer; Release releases and destroys it
			// once the effect ends.
			var renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
			_renderTexture = renderTexture;
			if (TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01 != null)
			{
				TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.GetComponent<Camera>().targetTexture = renderTexture;
				_sceneBgTransition.SetRenderTexture(renderTexture);
			}
			//场景相机（渲染纯背景）打开
			TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.gameObject.SetActive(true);
			_smoothItemPair.Clear();//上一次的单页平滑效果，可能异常终止了，没有销毁。
			GetItems();		//获取所有Item
			RecordItemsLayers();		//记录Item的层
			SetItemMaskLayers();		//设置Item的遮罩层
			//设置PPT页跟轨道
			var lastPageTrackInstance = SceneTrackManager.Instance.GetSceneTrack(_customTransitionManager.LastPageInstance.TrackIndex);
			var currPageTrackInstance = SceneTrackManager.Instance.GetSceneTrack(_customTransitionManager.CurrPageInstance.TrackIndex);
			_customTransitionManager.CurrPageInstance.SetActive(true);	//当前页打开
			
			//执行平滑，trans变化效果
			foreach (var smoothItem in _smoothItemPair)	//所有匹配成功的Item
			{
				// A custom callback's return value decides the branch: -1 leaves the pair as it
				// is, 0 only hides the previous-page root, and any other value hides it and runs
				// the default tween.
				int smoothType = 1; //平滑效果的类型，默认为1=TransformSmoothTransition变换效果，
				var customItemDic = DependencyInjection.Container
					.Resolve<SmoothEffectManager>().GetCustomItemSmoothDic;
				// The lookup uses the runtime type of the previous-page item, so the callback is
				// registered per concrete item class.
				if (customItemDic != null && customItemDic.ContainsKey(smoothItem.Value.LastPageItem.GetType()))
					//是否有自定义的Item平滑效果
				{
					smoothType = customItemDic[smoothItem.Value.LastPageItem.GetType()](smoothItem.Value.LastPageItem,
						smoothItem.Value.CurrPageItem,lastPageTrackInstance,currPageTrackInstance);	//获取自定义的平滑效果类型
				}

				if (smoothType != -1)
				{
					if (smoothType == 0)
					{
						GetItemRoot(smoothItem.Key).SetActive(false);	//临时item的跟关闭，相当于自定义效果专属于temp item
					}
					else
					{
						GetItemRoot(smoothItem.Key).SetActive(false);	//临时item的跟关闭，相当于自定义效果专属于temp item
						TransformSmoothTransition(smoothItem.Value.LastPageItem, smoothItem.Value.CurrPageItem);
					}
				}
			}

			// Resetting the mask to 0 first leaves the item camera drawing only the layers in
			// layers, and its depth clear draws them over the background.
			_itemCamera.cullingMask = 0;
			CameraAddCullingMask(_itemCamera);

			var timer = 0f;
			// Progress is timer over effect time; with 1 second and a 0.02 step it goes 0, 0.02 …
			// 0.98 over 50 fixed updates and never reaches 1 inside the loop.
			while (timer < _smoothEffectManager.GetEffectTime())
			{
				if (_sceneBgTransition)
				{
					_sceneBgTransition.SetProgress(timer / _smoothEffectManager.GetEffectTime());
				}
				timer += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}

			// The completion callback runs before Release, so listeners see the scene before
			// layers and tweens are reset.
			_itemCamera.gameObject.SetActive(false);
			OnEffectComplete?.Invoke();
			Release();
		}

		/// <summary>
		/// Climbs parents until it finds a transform that is a direct child of either page root and
		/// returns it. If no such ancestor exists, the walk reaches a null parent, the exception is
		/// logged, and null is returned.
		/// </summary>
		public GameObject GetItemRoot(GameObject itemGo)
		{
			GameObject itemRoot = null;
			try
			{
				if (itemGo.transform.parent ==
				    _customTransitionManager.LastPageInstance.Root.transform ||
				    itemGo.transform.parent ==
				    _customTransitionManager.CurrPageInstance.Root.transform)
				{
					itemRoot = itemGo;
				}
				else
				{
					itemRoot = GetItemRoot(itemGo.transform.parent.gameObject);
				}
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex, "");
			}

			return itemRoot;
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// 记录item上的层
		/// </summary>
		private void RecordItemsLayers()
		{
			// Called after GetItems, so the two page lists now hold only unpaired items, while
			// paired current-page roots go to _smoothItemLayers; the indexer overwrites rather
			// than throwing on a repeated root.
			foreach (var item in _smoothItemPair)
			{
				_smoothItemLayers[item.Value.CurrPageItem.Root] = GetGoLayers(item.Value.CurrPageItem.Root);
			}

			for (int i = 0; i < _lastPageItems.Count; i++)
			{
				_lastItemLayers[_lastPageItems[i].Root] = GetGoLayers(_lastPageItems[i].Root);
			}

			for (int i = 0; i < _currPageItems.Count; i++)
			{
				_currItemLayers[_currPageItems[i].Root] = GetGoLayers(_currPageItems[i].Root);
			}
		}

		/// <summary>
		/// 获取物体和物体下的子物体的所有层
		/// </summary>
		/// <param name="go"></param>

		private int[] GetGoLayers(GameObject go)
		{
		 // Stays null if reading the hierarchy throws.
		 int[] layers=null;
			try
			{
				var goItems = go.GetComponentsInChildren<Transform>();
				var itemLayers = new int[goItems.Length];
				for (int i = 0; i < goItems.Length; i++)

				{
					itemLayers[i] = goItems[i].gameObject.layer;
				}

				layers = itemLayers;
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex, "");
			}

			return layers;
		}

		/// <summary>
		/// 设置item的原层
		/// </summary>
		private void SetItemsOriLayers()
		{
			// Each root's snapshot is written back; null roots are skipped so destroyed items do
			// not end the loop.
			foreach (var item in _smoothItemPair)
			{
				if (item.Value.CurrPageItem.Root != null)
				{
					SetGoLayers(item.Value.CurrPageItem.Root, _smoothItemLayers[item.Value.CurrPageItem.Root]);
				}
			}

			for (int i = 0; i < _lastPageItems.Count; i++)
			{
				if (_lastPageItems[i].Root != null)
				{
					SetGoLayers(_lastPageItems[i].Root, _lastItemLayers[_lastPageItems[i].Root]);
				}
			}

			for (int i = 0; i < _currPageItems.Count; i++)
			{
				if (_currPageItems[i].Root != null)
				{
					SetGoLayers(_currPageItems[i].Root, _currItemLayers[_currPageItems[i].Root]);
				}
			}
		}

		/// <summary>
		/// 设置物体和物体的子物体的层
		/// </summary>
		/// <param name="go"></param>
		/// <param name="layers"></param>
		private void SetGoLayers(GameObject go, int[] layers)
		{
			try
			{
				var goItems = go.GetComponentsInChildren<Transform>();
				for (int i = 0; i < goItems.Length; i++)
				{
					// Indexes line up only while the hierarchy returns the same transforms in the
					// same order; with 3 recorded layers and 4 transforms, the fourth keeps its
					// current layer.
					if (layers.Length > i)
					{
						goItems[i].gameObject.layer = layers[i];
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex, "");
			}
		}

		/// <summary>
		/// 设置遮罩层
		/// </summary>
		private void SetItemMaskLayers()
		{
			// Only unpaired items remain in these lists here, so this sends them to the page
			// layers the item camera does not draw.
			for (int i = 0; i < _lastPageItems.Count; i++)
			{
				if (_lastPageItems[i] != null)
				{
					_lastPageItems[i].Root.SetLayerForEntireHierarchy(lastPageLayer);
				}
			}

			for (int i = 0; i < _currPageItems.Count; i++)
			{
				if (_currPageItems[i] != null)
				{
					_currPageItems[i].Root.SetLayerForEntireHierarchy(currPageLayer);
				}
			}
		}

		/// <summary>
		/// 平滑过渡物体
		/// </summary>
		/// <param name="item1">上一页物体（平滑过渡时转入）</param>
		/// <param name="item2">当前页物体（平滑过渡时转出）</param>
		public void TransformSmoothTransition(BaseInstance item1, BaseInstance item2)
		{
			Vector3 offsetPos;
			Vector3 offsetRot;
			float scalePer;
			SmoothEffectManager.CalcTrackOffset(_customTransitionManager.LastPageInstance,
				_customTransitionManager.CurrPageInstance, item1.Root.transform, out offsetPos, out offsetRot,
				out scalePer);

			// These target values are read from item2's data before its transform is moved.
			var currItemPos = item2.Data.LocalPosition;
			var currItemRot = item2.Data.LocalRotation;
			var currItemScale = item2.Data.LocalScale;

			item2.Root.SetLayerForEntireHierarchy(smoothLayer);
			
			item2.Root.transform.localPosition = item1.Data.LocalPosition;
			item2.Root.transform.localPosition = offsetPos;
			
			item2.Root.transform.localEulerAngles = item1.Data.LocalRotation;
			item2.Root.transform.localEulerAngles = offsetRot;
			
			item2.Root.transform.localScale = item1.Data.LocalScale;
			// The scale starts uniform at scalePer and tweens to item2's stored local scale.
			item2.Root.transform.localScale = Vector3.one * scalePer;

			var moveTweener = item2.Root.transform.DOLocalMove(currItemPos, _smoothEffectManager.GetEffectTime());
			moveTweener.SetEase(Ease.InOutCubic);
			var rotTweener = item2.Root.transform.DOLocalRotate(currItemRot, _smoothEffectManager.GetEffectTime(),
				RotateMode.Fast);
			rotTweener.SetEase(Ease.InOutCubic);
			var scaleTweener = item2.Root.transform.DOScale(currItemScale, _smoothEffectManager.GetEffectTime());
			scaleTweener.SetEase(Ease.InOutCubic);
			if (item2.Root.transform is RectTransform)
			{
				var rect = (item2.Root.transform as RectTransform);
				var rectSizeDelta=new Vector2(item2.Data.Width, item2.Data.Height);
				// The rect size starts at item1's width and height and tweens to item2's.
				rect.sizeDelta = new Vector2(item1.Data.Width, item1.Data.Height);
				var sizeTweener = rect.DOSizeDelta(rectSizeDelta, _smoothEffectManager.GetEffectTime());
				sizeTweener.SetEase(Ease.InOutCubic);
				Tweeners.Add(sizeTweener);
			}
			
			Tweeners.Add(moveTweener);
			Tweeners.Add(rotTweener);
			Tweeners.Add(scaleTweener);
		}

		/// <summary>
		/// 过度效果结束，销毁临时Item
		/// </summary>
		IEnumerator EffectEndDestroyTempItem(GameObject tempItem, BaseInstance item2)
		{
			yield return new WaitForSeconds(_smoothEffectManager.GetEffectTime());
			GetItemRoot(item2.Root).SetActive(true);
		}

		/// <summary>
		/// 将上一页的共同物体和当前页的共同物体进行一一匹配，匹配两者都有而且两者距离最近的一对Item进行平滑过渡
		/// 自定义平滑效果，可以在LightScene_ResType_3dppt_item_type.mat25文件中添加新对象
		/// </summary>
		private void GetItems()
		{
			if (_customTransitionManager.LastPageInstance != null &&
			    _customTransitionManager.CurrPageInstance != null)
			{
				_lastPageItems = ListClone(_customTransitionManager.LastPageInstance
					.ListItems);
				_currPageItems =
					ListClone(_customTransitionManager.CurrPageInstance.ListItems);

				var itemPairs = new List<SmoothItemTween>();	//共有的Item对
				// Only pairs closer than 10000 can be chosen.
				var minDistance = 10000f;	
				SmoothItemTween itemPair = null;
				for (int i = 0, length1 = _lastPageItems.Count; i < length1; i++)
				{
					BaseInstance baseInstance1 = _lastPageItems[i];
					//上一页的Item不为空
					if (baseInstance1 != null)
					{
						//遍历当前页，以找到上一页Item的匹配对象
						for (int j = 0, length2 = _currPageItems.Count; j < length2; j++)
						{
							//baseinstance2是当前页的Item
							BaseInstance baseInstance2 = _currPageItems[j];
							//当前页的Item不为空
							if (baseInstance2 != null)
							{
								// Every non-null current-page root is activated, whether or not it
								// matches, once per previous-page item.
								GetItemRoot(baseInstance2.Root).SetActive(true);	//打开当前页Item的根
								//匹配上一页和当前页的共有物体
								if (JudgeItems(baseInstance1, baseInstance2))	//判断是否两个对象是共有的
								{
									var smoothItem = new SmoothItemTween(baseInstance1, baseInstance2);
									itemPairs.Add(smoothItem);
									if (smoothItem.Distance < minDistance)
									{
										itemPair = smoothItem;
										minDistance = itemPair.Distance;
									}
								}
							}
						}
					}
				}
				if (itemPair != null)
				{
					// Each chosen item is removed from both lists, so it neither gets a page mask
					// layer nor appears in a later pair.
					_smoothItemPair.Add(itemPair.LastPageItem.Root, itemPair);
					_currPageItems.Remove(itemPair.CurrPageItem);
					_lastPageItems.Remove(itemPair.LastPageItem);
					GetMinDistanceItems(itemPairs, itemPair.LastPageItem, itemPair.CurrPageItem);
				}
			}
		}

		/// <summary>
		/// 递归获取最近的两个物体进行匹配
		/// </summary>
		/// <param name="itemPairs"></param>
		/// <param name="minItem1"></param>
		/// <param name="minItem2"></param>
		private void GetMinDistanceItems(List<SmoothItemTween> itemPairs, BaseInstance minItem1, BaseInstance minItem2)
		{
			var index = 0;
			while (index < itemPairs.Count)
			{
				// Index advances only when nothing is removed, because RemoveAt shifts the next
				// candidate into the current slot.
				if (itemPairs[index].LastPageItem == minItem1 || itemPairs[index].CurrPageItem == minItem2)
				{
					itemPairs.RemoveAt(index);
				}
				else
				{
					index++;
				}
			}

			if (itemPairs.Count > 0)
			{
				// The same 10000 ceiling applies here; if every remaining pair is that far or
				// farther, no further pair is made.
				var minDistance = 10000f;
				for (int i = 0; i < itemPairs.Count; i++)
				{
					if (itemPairs[i].Distance < minDistance)
					{
						minDistance = itemPairs[i].Distance;
						minItem1 = itemPairs[i].LastPageItem;
						minItem2 = itemPairs[i].CurrPageItem;
					}
				}
				if (minDistance >= 10000f)
				{
					return;
				}

				var itemPair = new SmoothItemTween(minItem1, minItem2);
				_smoothItemPair.Add(minItem1.Root, itemPair);
				_currPageItems.Remove(minItem2);
				_lastPageItems.Remove(minItem1);
				GetMinDistanceItems(itemPairs, minItem1, minItem2);
			}
		}

		/// <summary>
		/// 克隆列表
		/// </summary>
		/// <param name="list"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public List<T> ListClone<T>(List<T> list)
		{
			if (list != null)
			{
				var cloneList = new List<T>();
				for (int i = 0; i < list.Count; i++)
				{
					cloneList.Add(list[i]);
				}

				return cloneList;
			}

			return null;
		}

		/// <summary>
		/// 判断物体是不是相同物体
		/// </summary>
		/// <param name="item1"></param>
		/// <param name="item2"></param>
		/// <returns></returns>
		private bool JudgeItems(BaseInstance item1, BaseInstance item2)
		{
			// Items missing "rawid" on either side never match; the ids are compared as strings.
			if (item1.Data.ExtraPropDic.ContainsKey("rawid") && item2.Data.ExtraPropDic.ContainsKey("rawid"))
			{
				if (item1.Data.ExtraPropDic["rawid"].ToString() == item2.Data.ExtraPropDic["rawid"].ToString())
				{
					var cusItemDic = DependencyInjection.Container
						.Resolve<SmoothEffectManager>();

					// With no custom comparer for item1's runtime type, equal ids are enough;
					// otherwise that comparer's result decides.
					return !cusItemDic.CustomItemCompareDic.ContainsKey(item1.GetType()) ||
					       cusItemDic.CustomItemCompareDic[item1.GetType()](item1, item2);
				}
			}


			return false;
		}

		#endregion

		public override void Stop()
		{
			base.Stop();
		}

		/// <summary>
		/// Runs only while _bPlay is set, so a second call after the flag is cleared does nothing.
		/// </summary>
		public override void Release()
		{
			if (_bPlay)
			{
				var tempitem=DependencyInjection.Container
					.Resolve<CustomTransitionManager>();
				tempitem.LastPageInstance.SetActive(false);
				if (FileManager.Instance.CurrentFile != null)
				{
					FileManager.Instance.CurrentFile.CurrentPage.SetActive(true);
				}

				// -1 with bit 5 cleared selects every layer except layer 5.
				TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl00.cullingMask = -1 & ~(1 << 5);
				TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl00.clearFlags = CameraClearFlags.Skybox;

				TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.cullingMask = -1 & ~(1 << 5);
				TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.clearFlags = CameraClearFlags.Skybox;

				TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.GetComponent<Camera>().targetTexture =
					null;
				// Release frees the GPU memory, and Destroy removes the asset object itself.
				if (_renderTexture != null)
				{
					_renderTexture.Release();
					Destroy(_renderTexture);
					_renderTexture = null;
				}
				Destroy(_sceneBgTransition);
				
				// Layers must be restored before the snapshot dictionaries are cleared below.
				SetItemsOriLayers();
				DestroySceneCamera();
				_smoothItemLayers.Clear();
				for (int i = 0; i < Tweeners.Count; i++)
				{
					// Complete jumps each tween to its end value, so items reach their
					// current-page pose even if the effect ended early.
					Tweeners[i].Complete();
				}

				foreach (var smoothItem in _smoothItemPair)
				{
					// Roots hidden in StartEffectAnim are shown again here.
					GetItemRoot(smoothItem.Key).SetActive(true);
				}
				_smoothItemPair.Clear();
				_smoothItemLayers.Clear();
				_lastItemLayers.Clear();
				_currItemLayers.Clear();
				_lastPageItems.Clear();
				_currPageItems.Clear();
				Tweeners.Clear();
				_bPlay = false;
			}
		}

		/// <summary>
		/// A separate camera drawn one depth step above camera 01, so tweened items render over the
		/// background. It ends at the destination pose, matching camera 01.
		/// </summary>
		void CreateSceneCamera()
		{
			//创建相机
			var cam = new GameObject("cam1");
			_itemCamera = cam.AddComponent<Camera>();
			_itemCamera.depth = TransitionEffectComponent.Instance.EffectMgr.EffectCamCompl01.depth + 1;
			_itemCamera.transform.position = _startPos;
			_itemCamera.transform.eulerAngles = _startRot;
			_itemCamera.transform.position = _destPos;
			_itemCamera.transform.eulerAngles = _destRot;
		}

		void DestroySceneCamera()
		{
			if (_itemCamera != null)
			{
				Destroy(_itemCamera.gameObject);
			}
		}

		/// <summary>
		/// Each layer sets its bit, so layer 3 adds 1 &lt;&lt; 3 = 8 to the mask.
		/// </summary>
		void CameraAddCullingMask(Camera cam)
		{
			if (layers != null)
			{
				for (int i = 0; i < layers.Length; i++)
				{
					cam.cullingMask |= 1 << layers[i];
				}
			}

			cam.clearFlags = CameraClearFlags.Depth;
		}

		/// <summary>
		/// Clears each layer bit and returns to skybox clearing, the reverse of
		/// CameraAddCullingMask.
		/// </summary>
		void CameraRemoveCullingMask(Camera cam)
		{
			if (layers != null)
			{
				for (int i = 0; i < layers.Length; i++)
				{
					cam.cullingMask &= ~(1 << layers[i]);
				}
			}

			cam.clearFlags = CameraClearFlags.Skybox;
		}
	}
}
