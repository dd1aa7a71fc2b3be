/*
 * Runs the play-mode screen. OnEnter starts PlayControl, finds child objects by fixed paths, adds
 * any panel components the prefab lacks, binds the page buttons, and subscribes to file, page,
 * tail-page, mouse, state and video events; OnExit removes the same set. The play-over tip and
 * PlayControl.IsTailPage change together through SetPlayOverTipVisiable: reaching the tail page
 * shows the tip, and reaching it again while the tip is shown leaves play mode. Page switches,
 * file switches and leaving the tail page hide the tip. Any transition into EditMode closes the
 * dialog.
 */
using BasicOperation;
using PriviZo.InputEvent;
using PriviZo.MediaComponent;
using EMouseEvent = PriviZo.InputEvent.EMouseEvent;
using EMouseKey = PriviZo.InputEvent.EMouseKey;
using MultiLanguage;
using GalroRo;
using SylaTec;
using System;
using PriviZo.TransitionEffect;
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
	using PriviZo.Statistic;
	using System.Collections.Generic;
	using UnityEngine.Events;

	[UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgplaymode.ab")]
	public class DlgPlayMode : DlgBase
	{
		/// <summary>
		/// The active state of this button also serves as the tail-page marker:
		/// OnSwitchTailPageEvent reads it to choose between showing the tip and leaving play mode.
		/// </summary>
		private Button btnPlayOverTip = null;
		private RectTransform rectTransImagePlayOverTip = null;
		private RectTransform rectTransTextPlayOverTip = null;
		private Text textPlayOverTip = null;
		/// <summary>
		/// The dialog's own rect, used as the reference size when the tip's font is scaled.
		/// </summary>
		private RectTransform rectTrans = null;

		/// <summary>
		/// The left and right pairs call the same handlers, so both sides of the control panel
		/// behave the same way.
		/// </summary>
		private Button _leftPrevPageButton;
		private Button _leftNextPageButton;
		private Button _rightPrevPageButton;
		private Button _rightNextPageButton;
		
		private PlayModeSidebar playModeSidebar;
		private Transform _thumbnailPanel;

		/// <summary>
		/// Unity calls this when the rect size changes, so the tip text follows window resizes. The
		/// callee returns early while the tip is hidden or before OnEnter has set the fields.
		/// </summary>
		private void OnRectTransformDimensionsChange()
		{
			ResetPlayOverTipTextPos();
		}
		protected override void OnEnter()
		{
			base.OnEnter();
			// Paired with ExitControl in OnExit.
			PlayControl.Instance.EnterControl();
			rectTrans = transform as RectTransform;
			// These child paths must exist in the prefab: Find returns null for a missing path,
			// and the chained call would then throw.
			btnPlayOverTip = transform.Find("BtnPlayOverTip").GetComponent<Button>();
			btnPlayOverTip.onClick.AddListener(OnBtnCloseClick);
			rectTransImagePlayOverTip = transform.Find("BtnPlayOverTip/Image") as RectTransform;
			rectTransTextPlayOverTip = transform.Find("BtnPlayOverTip/Text") as RectTransform;
			textPlayOverTip = rectTransTextPlayOverTip.GetComponent<Text>();
			var evvoTixTransform = transform.Find("EvvoTixPanel");
			var evvoTixPanel = evvoTixTransform.GetComponent<EvvoTixPanel>();
			// If the prefab does not carry these components, they are added at runtime, so the
			// dialog works either way.
			if (evvoTixPanel == null)
			{
				evvoTixPanel = evvoTixTransform.AddComponent<EvvoTixPanel>();
			}

			var sidebarContainerTransform = transform.Find("SidebarContainer");
			playModeSidebar = sidebarContainerTransform.GetComponent<PlayModeSidebar>();
			if (playModeSidebar == null)
			{
				playModeSidebar = sidebarContainerTransform.AddComponent<PlayModeSidebar>();
			}

			_thumbnailPanel = transform.Find("ThumbnailPanel");
			var pageThumnbailPanel = _thumbnailPanel.GetComponent<PageThumbnaiPanel>();
			if (pageThumnbailPanel == null)
			{
				pageThumnbailPanel = _thumbnailPanel.AddComponent<PageThumbnaiPanel>();
			}
			
			_leftPrevPageButton = transform.Find("PlayerControlPanel/LeftBtnContainer/LeftPrevPageBtn").GetComponent<Button>();
			if (_leftPrevPageButton != null) _leftPrevPageButton.onClick.AddListener(OnPrevPageEvent);
			_leftNextPageButton = transform.Find("PlayerControlPanel/LeftBtnContainer/LeftNextPageBtn").GetComponent<Button>();
			if (_leftNextPageButton != null) _leftNextPageButton.onClick.AddListener(OnNextPageEvent);
			_rightPrevPageButton = transform.Find("PlayerControlPanel/RightBtnContainer/RightPrevPageBtn").GetComponent<Button>();
			if (_rightPrevPageButton != null) _rightPrevPageButton.onClick.AddListener(OnPrevPageEvent);
			_rightNextPageButton = transform.Find("PlayerControlPanel/RightBtnContainer/RightNextPageBtn").GetComponent<Button>();
			if (_rightNextPageButton != null) _rightNextPageButton.onClick.AddListener(OnNextPageEvent);

			// Every subscription below has a matching removal in OnExit. A subscription added here
			// without a removal would keep calling into this dialog after it closes.
			FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
			FileManager.Instance.OnSwitchPageStart += Instance_OnSwitchPageStart;
			PlayControl.Instance.OnSwitchBeforeFirstPage += Instance_OnSwitchBeforeFirstPage;
			PlayControl.Instance.SwitchLeaveTailPage += Instance_SwitchLeaveTailPage;
			PlayControl.Instance.OnSwitchTailPage += OnSwitchTailPageEvent;
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.EME_Up, EMouseKey.Key_Right, OnMouseRightClickUp);
			MouseManager.Instance.AddMouseEventListener(EMouseEvent.EME_Scrolling, EMouseKey.Key_Middle, OnMouseScrollingEventListener);
			PPTStateManager.Instance.OnStateTransitionChanged += Instance_OnStateTransitionChanged;

			MediaModuleEvent.OnItemEnterFullScreenPlayEvent.AddListener(OnVideoEnterFullScreenEvent);
			MediaModuleEvent.OnItemExitFullScreenPlayEvent.AddListener(OnVideoExitFullScreenEvent);
		}

		protected override void OnExit()
		{
			base.OnExit();
			PlayControl.Instance.ExitControl();
			FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
			FileManager.Instance.OnSwitchPageStart -= Instance_OnSwitchPageStart;
			PlayControl.Instance.OnSwitchBeforeFirstPage -= Instance_OnSwitchBeforeFirstPage;
			PlayControl.Instance.SwitchLeaveTailPage -= Instance_SwitchLeaveTailPage;
			PlayControl.Instance.OnSwitchTailPage -= OnSwitchTailPageEvent;
			MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.EME_Up, EMouseKey.Key_Right, OnMouseRightClickUp);
			MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.EME_Scrolling, EMouseKey.Key_Middle, OnMouseScrollingEventListener);
			PPTStateManager.Instance.OnStateTransitionChanged -= Instance_OnStateTransitionChanged;
			
			MediaModuleEvent.OnItemEnterFullScreenPlayEvent.RemoveListener(OnVideoEnterFullScreenEvent);
			MediaModuleEvent.OnItemExitFullScreenPlayEvent.RemoveListener(OnVideoExitFullScreenEvent);

			// Button listeners are removed only when the lookups in OnEnter found the button.
			if (btnPlayOverTip != null) btnPlayOverTip.onClick.RemoveListener(OnBtnCloseClick);
			if (_leftPrevPageButton != null) _leftPrevPageButton.onClick.RemoveListener(OnPrevPageEvent);
			if (_leftNextPageButton != null) _leftNextPageButton.onClick.RemoveListener(OnNextPageEvent);
			if (_rightPrevPageButton != null) _rightPrevPageButton.onClick.RemoveListener(OnPrevPageEvent);
			if (_rightNextPageButton != null) _rightNextPageButton.onClick.RemoveListener(OnNextPageEvent);
		}
		/// <summary>
		/// The context menu opens only when all of these hold: the right click lands on the tip or
		/// a child of it, a file and page are current, the state is PlayMode, and no transition
		/// effect is playing.
		/// </summary>
		private void OnMouseRightClickUp(MouseManager.ResonseInfo eventinfo)
        {
            if(eventinfo.objTarget != null)
            {
				if (eventinfo.objTarget == btnPlayOverTip.gameObject || eventinfo.objTarget.transform.IsChildOf(btnPlayOverTip.transform))
				{
					if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
					{
						if (PPTStateManager.Instance.CurState == FSMStateEnum.PlayMode && !TransitionEffectComponent.Instance.IsPlaying())
						{
							DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
							List<MenuElement> menu = new List<MenuElement>();

							// On the first page, Previous is disabled unless an animation can be
							// rolled back. On the tail page it is always enabled. For example,
							// index 0 with no rollback gives a disabled item, and index 0 with a
							// rollback gives an enabled one. Next and Exit are always enabled.
							bool isPrePageEnable = true;                           
							// 首页
							if (FileManager.Instance.CurrentFile.CurrentPageIndex == 0)
							{
								isPrePageEnable = false;

								// 如果存在可以撤销的回退动画,那么上一页菜单可用
								if (PlayActionControl.Instance.HasCanRollBackPreAction() == true)
								{
									isPrePageEnable = true;
								}
							}           

							// 尾页
							if (PlayControl.Instance.IsTailPage == true)
							{
								isPrePageEnable = true;
							}
							menu.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_PREVIOUSPAGE"), "ContextMenu_SwitchLastPage_nor", "ContextMenu_SwitchLastPage_dis", isPrePageEnable, () =>
							{
								PlayControl.Instance.SwitchLastPage();
							}));
							menu.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_NEXTPAGE"), "ContextMenu_SwitchNextPage_nor", "ContextMenu_SwitchNextPage_dis", true, () =>
							{
								PlayControl.Instance.SwitchNextPage();
							}));
							menu.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_EXITPLAY"), "ContextMenu_EndPlayPPT_nor", "ContextMenu_EndPlayPPT_dis", true, () =>
							{
								PPTStateManager.Instance.Transite(FSMStateEnum.EditMode);
								// gall统计，编辑模式
								StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_Exit]);
							}));
							// If Open returned null, the menu is not built.
							dlgContextMenu?.CreateMenu(menu);
						}
					}
				}
			}
        }
		private void Instance_OnSwitchBeforeFirstPage(object sender, EventArgs e)
		{
		}

		private void Instance_SwitchLeaveTailPage(object sender, EventArgs e)
		{
			SetPlayOverTipVisiable(false);
		}

		/// <summary>
		/// The first tail event shows the tip and sets IsTailPage. A second tail event while the
		/// tip is still shown switches to EditMode, which in turn closes this dialog through
		/// Instance_OnStateTransitionChanged.
		/// </summary>
		private void OnSwitchTailPageEvent(object sender, EventArgs e)
		{
			// 播放模式最后一页disable掉选择功能
			BasicOperation.SelectionManager.Instance.ClearSelection();

			if (btnPlayOverTip.gameObject.activeSelf)
			{
				PPTStateManager.Instance.Transite(FSMStateEnum.EditMode);
			}
			else
			{
				SetPlayOverTipVisiable(true);
			}
		}

		/// <summary>
		/// Hiding the tip also clears PlayControl.IsTailPage, so the next tail event shows the tip
		/// again instead of exiting.
		/// </summary>
		private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
		{
			SetPlayOverTipVisiable(false);
		}

		private void Instance_OnSwitchPageStart(object sender, PageSwitchEventArgs e)
		{
			SetPlayOverTipVisiable(false);
		}

		/// <summary>
		/// The EditMode transition raises OnStateTransitionChanged, and that handler closes this
		/// dialog; the Play_Exit statistic is recorded as well.
		/// </summary>
		private void OnBtnCloseClick()
		{
			PPTStateManager.Instance.Transite(FSMStateEnum.EditMode);
			// gall统计，编辑模式
			StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_Exit]);
		}

		/// <summary>
		/// Only the page buttons record Play_NextPage and Play_PrevPage statistics; wheel scrolling
		/// and the context menu switch pages without recording them.
		/// </summary>
		private void OnNextPageEvent()
		{
			PlayControl.Instance.SwitchNextPage();
			StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_NextPage]);
		}

		private void OnPrevPageEvent()
		{
			PlayControl.Instance.SwitchLastPage();
			StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_PrevPage]);
		}

		/// <summary>
		/// IsTailPage is set before the tip's active state changes. The layout is redone only when
		/// showing, because ResetPlayOverTipTextPos needs the tip to be active in the hierarchy.
		/// </summary>
		public void SetPlayOverTipVisiable(bool show)
		{
			PlayControl.Instance.IsTailPage = show;
			btnPlayOverTip.gameObject.SetActive(show);

			if (show)
			{
				ResetPlayOverTipTextPos();
			}
		}

		/// <summary>
		/// The base font size of 48 is scaled by the shorter side against a 1600x900 reference.
		/// Landscape 1920x1080 gives 1080/900 = 1.2, so 48 × 1.2 = 57.6, truncated to 57. Portrait
		/// 900x1600 gives 900/1600 = 0.5625, so 27. A square rect takes the width branch.
		/// </summary>
		private void ResetPlayOverTipTextPos()
		{
			if (rectTrans != null && btnPlayOverTip != null && btnPlayOverTip.gameObject.activeInHierarchy)
			{
				if (rectTransTextPlayOverTip != null && rectTransImagePlayOverTip != null)
				{
					int fontSize = 48;
					float baseWidth = 1600;
					float baseHeight = 900;

					try
					{
						float scale = 1f;
						if (rectTrans.rect.width > rectTrans.rect.height)
						{
							scale = rectTrans.rect.height / baseHeight;
						}
						else
						{
							scale = rectTrans.rect.width / baseWidth;
						}

						fontSize = (int)(fontSize * scale);
					}
					catch (Exception)
					{
						
					}

					textPlayOverTip.fontSize = fontSize;

					// The text is measured with a width limit of Screen.width and no height limit,
					// and its rect is sized to the preferred size so the positioning below uses
					// the real text height.
					var generator = new TextGenerator();
					var settings = textPlayOverTip.GetGenerationSettings(new Vector2(Screen.width, 0f));
					var preheight = generator.GetPreferredHeight(textPlayOverTip.text, settings);
					var prewidth = generator.GetPreferredWidth(textPlayOverTip.text, settings);
					rectTransTextPlayOverTip.sizeDelta = new Vector2(prewidth, preheight);

					// The text is centred horizontally in the dialog. Vertically, its centre sits
					// at a fixed fraction of the image height. For example, an image height of 500
					// and a text height of 60 give y = 293.45 - 30 = 263.45, placed at -263.45.
					var x = rectTrans.rect.width / 2;
					var y = (rectTransImagePlayOverTip.rect.height * 0.5869f) - (rectTransTextPlayOverTip.rect.height / 2);
					rectTransTextPlayOverTip.anchoredPosition = new Vector2(x, -y);
				}
			}
		}
		/// <summary>
		/// Wheel paging needs all of the following: the target is the tip or a child of it, the
		/// state is PlayMode, no Ctrl or Shift key is held, the event is at its beginning, and the
		/// pointer is inside the screen. Scrolling down goes to the next page and scrolling up to
		/// the previous one.
		/// </summary>
		private void OnMouseScrollingEventListener(MouseManager.ResonseInfo eventinfo)
		{
			if (eventinfo.mousekey == EMouseKey.Key_Middle )
            {
                if (eventinfo.objTarget != null)
                {
                    if (eventinfo.objTarget == btnPlayOverTip.gameObject || eventinfo.objTarget.transform.IsChildOf(btnPlayOverTip.transform))
                    {
                        if (PPTStateManager.Instance.CurState == FSMStateEnum.PlayMode)
                        {
                            if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                            {
                                if (eventinfo.isEventBegin)
                                {
                                    if (MouseInScreen())
                                    {
                                        if (eventinfo.isScrollDown)
                                        {
                                            PlayControl.Instance.SwitchNextPage();
                                        }
                                        else if (eventinfo.isScrollUp)
                                        {
                                            PlayControl.Instance.SwitchLastPage();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
		/// <summary>
		/// The bounds are strict, so a pointer exactly on an edge counts as outside. For example, x
		/// = 0 or x = Screen.width returns false.
		/// </summary>
		private bool MouseInScreen()
		{
			var pos = (Vector2)Input.mousePosition;

			if (pos.x > 0 && pos.x < Screen.width && pos.y > 0 && pos.y < Screen.height)
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// This depends on OnEnter having run first, because playModeSidebar is assigned there.
		/// </summary>
		public void SetMobileConnectIsOn(bool isOn)
		{
			playModeSidebar.SetMobileConnectIsOn(isOn);
		}

		/// <summary>
		/// Every exit route ends up here: the tip click, the menu's Exit item, and a repeated tail
		/// event.
		/// </summary>
		private void Instance_OnStateTransitionChanged(object sender, StateTransitionEventArgs e)
		{
			if(e.CurState == FSMStateEnum.EditMode)
			{
				UIManager.Instance.Close(this);				
			}
		}

		/// <summary>
		/// The thumbnail panel is hidden while a video plays full screen and restored when the
		/// video leaves full screen.
		/// </summary>
		private void OnVideoEnterFullScreenEvent(ItemVideo item)
		{
			_thumbnailPanel?.gameObject?.SetActive(false);			
		}

		private void OnVideoExitFullScreenEvent(ItemVideo item)
		{
			_thumbnailPanel?.gameObject?.SetActive(true);
		}
	}
}
