/*
 * A Unity menu-bar panel that shows and edits the playback settings of the selected video items
 * and offers a paged strip of video styles. RefreshPanel runs at the end of OnInitialise and on
 * every OnEnable. It reads the current selection, fills the settings controls from the item's data
 * when exactly one video is selected, and rebuilds the style pages whenever at least one video is
 * selected. Outside code registers change callbacks through the Add…Listener methods, and the bar
 * keeps them in fields so RefreshUIByItem can detach them while it writes values and reattach them
 * afterwards. Style preview, cancel and choose events from the six on-bar slots and from the list
 * dialog go to the callbacks set by SetVideoStyleChangedListener.
 */
using Autofac;
using DG.Tweening;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;
using PriviZo.ShapeComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRAVEXCommon;
using SylaTec;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Overrides the MenuBarBase hooks OnInitialise, SetLanguage, RefreshPanel, InteractableAll,
    /// OnEnable and OnDisable; all of its state lives in the fields below.
    /// </summary>
    public sealed class VideoMenuBar : MenuBarBase
    {
        private CustomDropdownComponent _dropdownPlayMode;
        private CustomDropdownComponent _dropdownShowType;
        private LabelChangedToggle _tglWindowPlay;
        private LabelChangedToggle _tglLoop;
        private LabelChangedToggle _tglSwitchEffect;
        private LabelChangedToggle _tglHidePlayer;
        private Text _textChangeShapeBtn;
        private Text _textEditBottom;
        /// <summary>
        /// This and the next five fields hold the callback last registered through each
        /// Add…Listener method, or null if none. RemoveAllUIListener and ReAddUIListener use them
        /// to detach and reattach callbacks around programmatic updates.
        /// </summary>
        private UnityAction<int> _playerShowTypeEvt;
        private UnityAction<bool> _playInWindowEvt;
        private UnityAction<bool> _playEffectEvt;
        private UnityAction<int> _playerModeEvt;
        private UnityAction<bool> _playerLoopEvt;
        private UnityAction<bool> _hidePlayerEvt;
        private MediaEditControl _mediaEditCtrl;
        private MediaPlayControl _mediaPlayCtrl;
        private Button _btnUp;
        private Button _btnDown;
        private Button _btnMore;
        private RectTransform _defaultStyleGroup;
        private GameObject _styleItemPrefab;
        private RectTransform _styleVideoStylePanel;
        /// <summary>
        /// The style slots cloned in InitDefaultVideoStyle. ShowPage indexes slots 0 to
        /// PAGE_ITEM_COUNT-1, so this list must hold at least that many before any page is shown.
        /// </summary>
        private List<UIVideoStyleItem> _listDefaultStyleItem = new List<UIVideoStyleItem>();
        private GameObject _objPlayModePanel;
        private GameObject _objShowTypePanel;
        private GameObject _objWindowPlayToggle;
        /// <summary>
        /// Style ids in display order, rebuilt by RefreshVideoStyleByItems. Entry 0 is the shared
        /// style of the selection, or 0 when the selected videos use different styles.
        /// </summary>
        private List<int> sortedPageVideoStyleID = new List<int>();
        /// <summary>
        /// AnyTime style ids shuffled once in InitDefaultVideoStyle. Their order stays fixed across
        /// refreshes, so the filler styles on the first page do not reshuffle each time the
        /// selection changes.
        /// </summary>
        private List<int> randomPageVideoStyleID = new List<int>();
        private UnityAction<int> _onPreviewVideoStyle;
        private UnityAction<int> _onCancelPreviewVideoStyle;
        private UnityAction<int> _onChooseVideoStyle;
        /// <summary>
        /// Number of slots per page. The page count is the ceiling of the id count divided by this
        /// value, so 13 ids give 13/6 = 2 plus 1 for the remainder, which makes 3 pages.
        /// </summary>
        private const int PAGE_ITEM_COUNT = 6;
        /// <summary>
        /// -1 means no single style applies. It is set by RefreshVideoStyleByItems and
        /// ChooseVideoStyle, read by ShowPage to mark the highlighted slot, and handed to the list
        /// dialog in OnMorePage.
        /// </summary>
        private int ChoosedVideoStyleID = -1;
        private int _showingPageIndex = 0;
        /// <summary>
        /// Appended directly to Application.streamingAssetsPath in LoadAsset, which is why it
        /// begins with a slash.
        /// </summary>
        private static string _videoMenuPrefabPath = "/ThirdPlugins/3DPPTEditor/videoitemstyle.ab";
        /// <summary>
        /// The numeric values line up with the option order added in InitShowTypeDropdown, so a
        /// MediaMode cast to int can be used directly as the dropdown index.
        /// </summary>
        public enum PlayerModeType
        {
            Firstframe = 0,
            Mute = 1,
            Hideview = 2,
        }

        /// <summary>
        /// Click (0) and Enter (1) line up with the two options added in InitPlayModeDropdown, so
        /// StartSetting cast to int is the dropdown index.
        /// </summary>
        public enum PlayerStartEventType
        {
            Click = 0,
            Enter = 1
        }

        /// <summary>
        /// Loads the named asset of type T from the bundle at streamingAssetsPath plus the fixed
        /// path above; the loading and unloading are left to the shared loader.
        /// </summary>
        public static T LoadAsset<T>(string assetName) where T : UnityEngine.Object
        {
            string bundlePath = string.Format("{0}{1}", Application.streamingAssetsPath, _videoMenuPrefabPath);
            return LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<T>(bundlePath, assetName);
        }

        /// <summary>
        /// The order matters here. RefreshPanel runs last because it calls ShowPage, which indexes
        /// the slots created by InitDefaultVideoStyle, and writes dropdown captions, which relies
        /// on the options being filled.
        /// </summary>
        protected override void OnInitialise()
        {
            base.OnInitialise();

            _dropdownPlayMode = transform.FindDeepChildComponent<CustomDropdownComponent>("PlayModeDropdown");
            _dropdownShowType = transform.FindDeepChildComponent<CustomDropdownComponent>("ShowTypeDropdown");
            _objPlayModePanel = transform.Find("VideoMainPanel/PlayModePanel").gameObject;
            _objShowTypePanel = transform.Find("VideoMainPanel/ShowTypePanel").gameObject;
            _objWindowPlayToggle = transform.Find("VideoMainPanel/WindowPlayToggle").gameObject;

            _btnUp = BindButton("VideoStylePanel/StylePart/TurnPage/BtnUp", OnUpPage);
            _btnDown = BindButton("VideoStylePanel/StylePart/TurnPage/BtnDown", OnDownPage);
            _btnMore = BindButton("VideoStylePanel/StylePart/TurnPage/BtnMore", OnMorePage);
            _defaultStyleGroup = transform.FindDeepChildComponent<RectTransform>("VideoStylePanel/StylePart/DefaultStyleGroup");
            // The StyleItem child already placed under the group serves as the clone template. It
            // is hidden so it does not show next to the six clones, and each clone is activated on
            // its own.
            _styleItemPrefab = _defaultStyleGroup.FindDeepChild("StyleItem").gameObject;
            _styleItemPrefab.gameObject.SetActive(false);
            _styleVideoStylePanel = transform.FindDeepChildComponent<RectTransform>("VideoStylePanel");
            if (_styleVideoStylePanel != null)
                _styleVideoStylePanel.gameObject.SetActive(false);

            // The label array holds one Text found by child name. Because of the ?. operator, the
            // element is null rather than an exception being thrown when the child is missing.
            _tglWindowPlay = (LabelChangedToggle)BindToggle("WindowPlayToggle", OnWindowPlayToggleChanged);
            _tglWindowPlay.Label = new Text[] { _tglWindowPlay.transform.Find("WindowPlayLabel")?.GetComponent<Text>() };
            _tglWindowPlay.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));
            _tglLoop = (LabelChangedToggle)BindToggle("LoopToggle", OnLoopToggleChanged);
            _tglLoop.Label = new Text[] { _tglLoop.transform.Find("LoopLabel")?.GetComponent<Text>() };
            _tglLoop.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));
            _tglSwitchEffect = (LabelChangedToggle)BindToggle("SwitchEffectToggle", OnSwitchEffectToggleChanged);
            _tglSwitchEffect.Label = new Text[] { _tglSwitchEffect.transform.Find("SwitchEffectLabel")?.GetComponent<Text>() };
            _tglSwitchEffect.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));
            _tglHidePlayer = (LabelChangedToggle)BindToggle("HidePlayerToggle", OnHidePlayerToggleChanged);
            _tglHidePlayer.Label = new Text[] { _tglHidePlayer.transform.Find("HidePlayerLabel")?.GetComponent<Text>() };
            _tglHidePlayer.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));

            // Both controllers come from the shared DI container. The edit controller is given
            // this bar through Init, so it can work with the Set… and Add…Listener methods below.
            _mediaEditCtrl = DependencyInjection.Container.Resolve<MediaEditControl>();
            _mediaEditCtrl.Init(this);
            _mediaPlayCtrl = DependencyInjection.Container.Resolve<MediaPlayControl>();
            InitPlayModeDropdown();
            InitShowTypeDropdown();
            InitDefaultVideoStyle();
            RefreshPanel();
        }

        /// <summary>
        /// Attaches localized hover tips to the two dropdown panels and the four toggles, anchored
        /// middle-left.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            MouseHoverTip.AddMouseHoverTip(_objPlayModePanel.gameObject, MultiLanguageDef.TIP_PlayModePanel_V, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglWindowPlay.gameObject, MultiLanguageDef.TIP_WindowPlayLabel, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglSwitchEffect.gameObject, MultiLanguageDef.TIP_SwitchEffectToggle, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_objShowTypePanel.gameObject, MultiLanguageDef.TIP_ShowTypePanel, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglLoop.gameObject, MultiLanguageDef.TIP_LoopToggle_V, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglHidePlayer.gameObject, MultiLanguageDef.TIP_HidePlayerToggle, TextAnchor.MiddleLeft, true);
        }

        /// <summary>
        /// Options are added in PlayerStartEventType order (Click, then auto-play). The caption is
        /// set by hand because adding to the options list directly does not refresh the shown text.
        /// The current value must be 0 or 1, otherwise the options index throws.
        /// </summary>
        private void InitPlayModeDropdown()
        {
            if (_dropdownPlayMode != null)
            {
                _dropdownPlayMode.ClearOptions();
                _dropdownPlayMode.options.Add(new Dropdown.OptionData(MultiLanguageDef.Common_Action_When_Click));
                _dropdownPlayMode.options.Add(new Dropdown.OptionData(MultiLanguageDef.Common_AutoPlay));
                _dropdownPlayMode.captionText.text = _dropdownPlayMode.options[_dropdownPlayMode.value].text;
            }
        }

        /// <summary>
        /// Options are added in PlayerModeType order: first frame, sound off, hidden. The caption
        /// is then taken from the current value, as in InitPlayModeDropdown.
        /// </summary>
        private void InitShowTypeDropdown()
        {
            if (_dropdownShowType != null)
            {
                _dropdownShowType.ClearOptions();
                _dropdownShowType.options.Add(new Dropdown.OptionData(MultiLanguageDef.Common_FirstFram_Display));
                _dropdownShowType.options.Add(new Dropdown.OptionData(MultiLanguageDef.Common_Sound_Off_Display));
                _dropdownShowType.options.Add(new Dropdown.OptionData(MultiLanguageDef.Common_HideType_Display));
                _dropdownShowType.captionText.text = _dropdownShowType.options[_dropdownShowType.value].text;
            }
        }

        /// <summary>
        /// Copies one video's StartSetting, MediaMode, FullScreenMode, IsSwitchEffect, bLoop and
        /// bCtrlsHide into the six controls. When item is null, the defaults below are written
        /// instead.
        /// </summary>
        public void RefreshUIByItem(ItemVideo item)
        {
            // The stored callbacks are detached first so the Set… writes below do not send the
            // item's own values back to them; ReAddUIListener restores them at the end.
            RemoveAllUIListener();

            // Defaults used for a null item: play on click, first-frame display, and all four
            // toggles off.
            int playerMode = 0;
            int showType = 0;
            bool isWindowPlay = false;
            bool isSwitchEffect = false;
            bool isLoop = false;
            bool isHidePlayer = false;
            bool videModeValueChange = false;
            bool showingModeValueChange = false;
            bool windowValueChange = false;
            bool effectValueChange = false;
            bool loopValueChange = false;
            bool hidePlayerValueChange = false;
            int i = 0;
            ItemVideo itemVideo = item;
            if (itemVideo != null)
            {
                if (!videModeValueChange)
                {
                    if ((i > 0) && (playerMode != (int)itemVideo.ItemVideoData.StartSetting))
                    {
                        playerMode = 0;
                        videModeValueChange = true;
                    }
                    else
                    {
                        playerMode = (int)itemVideo.ItemVideoData.StartSetting;
                    }
                }

                if (!showingModeValueChange)
                {
                    if ((i > 0) && (showType != (int)itemVideo.ItemVideoData.MediaMode))
                    {
                        showType = 0;
                        showingModeValueChange = true;
                    }
                    else
                    {
                        showType = (int)itemVideo.ItemVideoData.MediaMode;
                    }
                }

                if (!windowValueChange)
                {
                    // Only FullScreenMode equal to 1 turns the window-play toggle on; any other
                    // value leaves it off.
                    if ((i > 0) && (isWindowPlay != (itemVideo.ItemVideoData.FullScreenMode == 1)))
                    {
                        isWindowPlay = false;
                        windowValueChange = true;
                    }
                    else
                    {
                        isWindowPlay = (itemVideo.ItemVideoData.FullScreenMode == 1);
                    }
                }

                if (!effectValueChange)
                {
                    if ((i > 0) && (isSwitchEffect != itemVideo.ItemVideoData.IsSwitchEffect))
                    {
                        isSwitchEffect = false;
                        effectValueChange = true;
                    }
                    else
                    {
                        isSwitchEffect = itemVideo.ItemVideoData.IsSwitchEffect;
                    }
                }

                if (!loopValueChange)
                {
                    if ((i > 0) && (isLoop != itemVideo.ItemVideoData.bLoop))
                    {
                        isLoop = false;
                        loopValueChange = true;
                    }
                    else
                    {
                        isLoop = itemVideo.ItemVideoData.bLoop;
                    }
                }

                if (!hidePlayerValueChange)
                {
                    if ((i > 0) && (isHidePlayer != itemVideo.ItemVideoData.bCtrlsHide))
                    {
                        isHidePlayer = false;
                        hidePlayerValueChange = true;
                    }
                    else
                    {
                        isHidePlayer = itemVideo.ItemVideoData.bCtrlsHide;
                    }
                }
            }

            // The values are written only after all six are gathered, and all writes happen while
            // the stored callbacks are detached.
            SetPlayerPlayModeDropdown(playerMode);
            SetShowTypeDropdown(showType);
            SetPlayInWindowToggle(isWindowPlay);
            SetSwitchEffectToggle(isSwitchEffect);
            SetLoopToggle(isLoop);
            SetHidePlayerToggle(isHidePlayer);
            ReAddUIListener();
        }
        

        void OnLoopToggleChanged(bool isOn)
        {
        }

        void OnWindowPlayToggleChanged(bool isOn)
        {
        }

        void OnSwitchEffectToggleChanged(bool isOn)
        {
        }

        void OnHidePlayerToggleChanged(bool isOn)
        {
        }

        /// <summary>
        /// Refreshes on every activation, so the bar reflects selection changes made while it was
        /// hidden.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            RefreshPanel();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
        
        /// <summary>
        /// Example traces. One video selected: everything is enabled and both settings and styles
        /// are filled. Three videos: the settings are disabled, and the style part is re-enabled
        /// and filled. A video plus a shape, or nothing selected: the list is empty and everything
        /// is disabled.
        /// </summary>
        protected override void RefreshPanel()
        {
            List<ItemVideo> listItemVideo = GetCurrentItemVideoList();
            if (listItemVideo.Count == 1)
            {
                InteractableAll(true);
                RefreshUIByItem(listItemVideo[0]);
            }
            else
            {
                InteractableAll(false);
            }

            if (listItemVideo.Count > 0)
            {
                InteractableStyle(true);
                RefreshVideoStyleByItems(listItemVideo);
            }
            else
                InteractableStyle(false);
        }

        /// <summary>
        /// Also sets the style part through InteractableStyle, so RefreshPanel must re-enable
        /// styles after disabling everything for a multi-selection.
        /// </summary>
        protected override void InteractableAll(bool interactable)
        {
            base.InteractableAll(interactable);
            Interactable(_dropdownPlayMode, interactable);
            Interactable(_dropdownShowType, interactable);
            Interactable(_tglWindowPlay, interactable);
            Interactable(_tglLoop, interactable);
            Interactable(_tglSwitchEffect, interactable);
            Interactable(_tglHidePlayer, interactable);

            InteractableStyle(interactable);
        }

        /// <summary>
        /// Clears the highlight on every slot. For a non-empty selection, the highlight comes back
        /// when RefreshVideoStyleByItems calls ShowPage, which sets IsChoosedItem for slots that
        /// hold a real id.
        /// </summary>
        private void InteractableStyle(bool interactable)
        {
            Interactable(_btnUp, interactable);
            Interactable(_btnDown, interactable);
            Interactable(_btnMore, interactable);
            foreach(var styleItem in _listDefaultStyleItem)
            {
                styleItem.Interactable(interactable);
                styleItem.IsChoosedItem = false;
            }
        }

        /// <summary>
        /// Scans the dashed-line table linearly and returns the DashedArray of the first entry with
        /// a matching id, or null when no entry matches.
        /// </summary>
        private float[] GetDashArray(int id)
        {
            foreach (DashedLineData dashedLine in ShapeInfo.Instance.ListDashedLineData)
            {
                if (dashedLine.id == id)
                    return dashedLine.DashedArray;
            }

            return null;
        }

        /// <summary>
        /// All or nothing: as soon as one selected item is not an ItemVideo, an empty list is
        /// returned. For example, [video, video] gives 2, while [video, shape] gives 0. A null or
        /// empty selection also gives an empty list, never null.
        /// </summary>
        private List<ItemVideo> GetCurrentItemVideoList()
        {
            List<ItemVideo> listItemVideo = new List<ItemVideo>();
            var selection = DependencyInjection.Container.Resolve<ItemSelection>();
            List<BaseInstance> selectedItems = selection.GetSelectedItems();
            if (selectedItems != null && selectedItems.Count > 0)
            {
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    ItemVideo item = selectedItems[i] as ItemVideo;
                    if (item != null)
                        listItemVideo.Add(item);
                    else
                    {
                        listItemVideo.Clear();
                        return listItemVideo;
                    }
                }
            }

            return listItemVideo;
        }

        /// <summary>
        /// The caption is written explicitly for 0 and 1 before the value is set; any other value
        /// leaves the caption text unchanged.
        /// </summary>
        public void SetPlayerPlayModeDropdown(int value)
        {
            if (value == (int)PlayerStartEventType.Enter)
            {
                _dropdownPlayMode.captionText.text = MultiLanguageDef.Common_AutoPlay;
            }
            else if (value == (int)PlayerStartEventType.Click)
            {
                _dropdownPlayMode.captionText.text = MultiLanguageDef.Common_Action_When_Click;
            }
            _dropdownPlayMode.value = value;
        }

        /// <summary>
        /// Same pattern as SetPlayerPlayModeDropdown: the caption is chosen by PlayerModeType for
        /// 0, 1 and 2, and other values keep the old caption.
        /// </summary>
        public void SetShowTypeDropdown(int value)
        {
            if (value == (int)PlayerModeType.Firstframe)
            {
                _dropdownShowType.captionText.text = MultiLanguageDef.Common_FirstFram_Display;
            }
            else if (value == (int)PlayerModeType.Hideview)
            {
                _dropdownShowType.captionText.text = MultiLanguageDef.Common_HideType_Display;
            }
            else if (value == (int)PlayerModeType.Mute)
            {
                _dropdownShowType.captionText.text = MultiLanguageDef.Common_Sound_Off_Display;
            }

            _dropdownShowType.value = value;
        }

        public void SetPlayInWindowToggle(bool value)
        {
            _tglWindowPlay.isOn = value;
        }

        public void SetLoopToggle(bool value)
        {
            _tglLoop.isOn = value;
        }

        public void SetSwitchEffectToggle(bool value)
        {
            _tglSwitchEffect.isOn = value;
        }

        public void SetHidePlayerToggle(bool value)
        {
            _tglHidePlayer.isOn = value;
        }

        /// <summary>
        /// Registers evt on both the choose-value and the non-value-changed listener lists of the
        /// dropdown. Only the latest evt is kept in the field, so an earlier one is no longer
        /// detached or reattached by RemoveAllUIListener and ReAddUIListener.
        /// </summary>
        public void AddPlrModeDropdownValChangedListener(UnityAction<int> evt)
        {
            if (_dropdownPlayMode == null)
            {
                return;
            }

            _playerModeEvt = evt;
            _dropdownPlayMode.AddChooseValueListener(evt);
            _dropdownPlayMode.AddNonValueChangedListener(evt);
        }

        /// <summary>
        /// Same pattern as the play-mode dropdown, applied to the show-type dropdown.
        /// </summary>
        public void AddShowTypeDropdownValChangedListener(UnityAction<int> evt)
        {
            if (_dropdownShowType == null)
            {
                return;
            }

            _playerShowTypeEvt = evt;
            _dropdownShowType.AddChooseValueListener(evt);
            _dropdownShowType.AddNonValueChangedListener(evt);
        }

        /// <summary>
        /// This and the next three methods store the callback and add it to the toggle's
        /// onValueChanged. Each silently does nothing if its toggle was not bound.
        /// </summary>
        public void AddPlrEfctModeToggleValChangedListener(UnityAction<bool> evt)
        {
            if (_tglSwitchEffect == null)
            {
                return;
            }

            _playEffectEvt = evt;
            _tglSwitchEffect.onValueChanged.AddListener(evt);
        }

        public void AddPlrLoopToggleValChangedListener(UnityAction<bool> evt)
        {
            if (_tglLoop == null)
            {
                return;
            }

            _playerLoopEvt = evt;
            _tglLoop.onValueChanged.AddListener(evt);
        }

        public void AddPlrInWindowToggleValChangedListener(UnityAction<bool> evt)
        {
            if (_tglWindowPlay == null)
            {
                return;
            }

            _playInWindowEvt = evt;
            _tglWindowPlay.onValueChanged.AddListener(evt);
        }

        public void AddHidePlayerToggleValChangedListener(UnityAction<bool> evt)
        {
            if (_tglHidePlayer == null)
            {
                return;
            }

            _hidePlayerEvt = evt;
            _tglHidePlayer.onValueChanged.AddListener(evt);
        }

        /// <summary>
        /// modeEvt is removed from the play-mode dropdown and startEvt from the show-type dropdown,
        /// and each stored field is cleared only when it is the same delegate. The four toggles
        /// lose every runtime listener, not just the stored ones.
        /// </summary>
        public void RemoveMediaPlayerMenuListners(UnityAction<int> modeEvt, UnityAction<int> startEvt, UnityAction<int> endEvt, UnityAction<int> wndEvt)
        {
            if (modeEvt != null)
            {
                _dropdownPlayMode.RemoveChooseValueListener(modeEvt);
                _dropdownPlayMode.RemoveNonValueChangedListener(modeEvt);
                if (_playerModeEvt == modeEvt) _playerModeEvt = null;
            }
            if (startEvt != null)
            {
                _dropdownShowType.RemoveChooseValueListener(startEvt);
                _dropdownShowType.RemoveNonValueChangedListener(startEvt);
                if (_playerShowTypeEvt == startEvt) _playerShowTypeEvt = null;
            }
            _tglWindowPlay.onValueChanged.RemoveAllListeners();
            _tglLoop.onValueChanged.RemoveAllListeners();
            _tglSwitchEffect.onValueChanged.RemoveAllListeners();
            _tglHidePlayer.onValueChanged.RemoveAllListeners();
            _playInWindowEvt = null;
            _playerLoopEvt = null;
            _playEffectEvt = null;
            _hidePlayerEvt = null;
        }

        /// <summary>
        /// Detaches only the stored callbacks. It must be paired with ReAddUIListener, otherwise
        /// the bar stays silent towards its listeners.
        /// </summary>
        private void RemoveAllUIListener()
        {
            if (_playerModeEvt != null)
            {
                _dropdownPlayMode.RemoveChooseValueListener(_playerModeEvt);
                _dropdownPlayMode.RemoveNonValueChangedListener(_playerModeEvt);
            }

            if (_playerShowTypeEvt != null)
            {
                _dropdownShowType.RemoveChooseValueListener(_playerShowTypeEvt);
                _dropdownShowType.RemoveNonValueChangedListener(_playerShowTypeEvt);
            }

            if (_playInWindowEvt != null) _tglWindowPlay.onValueChanged.RemoveListener(_playInWindowEvt);
            if (_playEffectEvt != null) _tglSwitchEffect.onValueChanged.RemoveListener(_playEffectEvt);
            if (_playerLoopEvt != null) _tglLoop.onValueChanged.RemoveListener(_playerLoopEvt);
            if (_hidePlayerEvt != null) _tglHidePlayer.onValueChanged.RemoveListener(_hidePlayerEvt);
        }

        /// <summary>
        /// Reattaches exactly what RemoveAllUIListener detached, because both read the same six
        /// fields and nothing changes them in between.
        /// </summary>
        private void ReAddUIListener()
        {
            if (_playerModeEvt != null)
            {
                _dropdownPlayMode.AddChooseValueListener(_playerModeEvt);
                _dropdownPlayMode.AddNonValueChangedListener(_playerModeEvt);
            }

            if (_playerShowTypeEvt != null)
            {
                _dropdownShowType.AddChooseValueListener(_playerShowTypeEvt);
                _dropdownShowType.AddNonValueChangedListener(_playerShowTypeEvt);
            }

            if (_playInWindowEvt != null) _tglWindowPlay.onValueChanged.AddListener(_playInWindowEvt);
            if (_playEffectEvt != null) _tglSwitchEffect.onValueChanged.AddListener(_playEffectEvt);
            if (_playerLoopEvt != null) _tglLoop.onValueChanged.AddListener(_playerLoopEvt);
            if (_hidePlayerEvt != null) _tglHidePlayer.onValueChanged.AddListener(_hidePlayerEvt);
        }

        /// <summary>
        /// Stepping past either end is ignored by ShowPage's range check, which still recomputes
        /// the button states.
        /// </summary>
        private void OnUpPage()
        {
            ShowPage(_showingPageIndex - 1);
        }

        private void OnDownPage()
        {
            ShowPage(_showingPageIndex + 1);
        }

        /// <summary>
        /// Opens the full style list at the screen point of the style group's top-left world corner
        /// (corners[1]). A choice made there also refreshes the panel through
        /// OnChooseVideoStyleFromList.
        /// </summary>
        public void OnMorePage()
        {
            var dlgVideoStyleList = UIManager.Instance.Open<DlgVideoStyleList>();

            var corners = new Vector3[4];
            _defaultStyleGroup.GetWorldCorners(corners);
            var pos = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[1]);
            dlgVideoStyleList.InitList(pos, ChoosedVideoStyleID);
            dlgVideoStyleList.OnChoose = OnChooseVideoStyleFromList;
            dlgVideoStyleList.onPreview = PreviewVideoStyle;
            dlgVideoStyleList.onCancelPreview = CancelPreviewVideoStyle;
        }

        /// <summary>
        /// Fills the six slots from sortedPageVideoStyleID for one page. For example, with 13 ids
        /// and pageIndex 2, j runs from 12 to 17: slot 0 gets the id at 12, and slots 1 to 5 get -1
        /// for empty. An out-of-range index leaves the slots and _showingPageIndex as they were.
        /// </summary>
        private void ShowPage(int pageIndex)
        {
            int totalPageCount = 0;
            totalPageCount = sortedPageVideoStyleID.Count / PAGE_ITEM_COUNT;
            if (sortedPageVideoStyleID.Count % PAGE_ITEM_COUNT > 0)
                totalPageCount++;
            if (pageIndex >= 0 && pageIndex < totalPageCount)
            {
                _showingPageIndex = pageIndex;
                for (int i = pageIndex * PAGE_ITEM_COUNT + PAGE_ITEM_COUNT, j = pageIndex * PAGE_ITEM_COUNT, itemIndex = 0; j < i; j++, itemIndex++)
                {
                    if (j >= sortedPageVideoStyleID.Count)
                    {
                        _listDefaultStyleItem[itemIndex].StyleID = -1;
                    }
                    else
                    {
                        _listDefaultStyleItem[itemIndex].StyleID = sortedPageVideoStyleID[j];
                        if (ChoosedVideoStyleID == sortedPageVideoStyleID[j])
                        {
                            _listDefaultStyleItem[itemIndex].IsChoosedItem = true;
                        }
                        else
                        {
                            _listDefaultStyleItem[itemIndex].IsChoosedItem = false;
                        }
                    }
                }
            }

            // The button states are based on the requested index, even when it was out of range.
            // For example, pageIndex -1 with 3 pages disables Up and enables Down.
            if (totalPageCount <= 1)
            {
                Interactable(_btnUp, false);
                Interactable(_btnDown, false);
            }
            else if (pageIndex <= 0)
            {
                Interactable(_btnUp, false);
                Interactable(_btnDown, true);
            }
            else if (pageIndex + 1 >= totalPageCount)
            {
                Interactable(_btnUp, true);
                Interactable(_btnDown, false);
            }
            else
            {
                Interactable(_btnUp, true);
                Interactable(_btnDown, true);
            }
        }

        /// <summary>
        /// Builds the six slots from the template, wires their events to the forwarders, and then
        /// shuffles the AnyTime ids by repeatedly picking a uniform random remaining index and
        /// removing it. The int overload of Random.Range excludes its maximum.
        /// </summary>
        private void InitDefaultVideoStyle()
        {
            _showingPageIndex = 0;
            for (int i = 0; i < PAGE_ITEM_COUNT; i++)
            {
                GameObject objVideoStyleItem = GameObject.Instantiate(_styleItemPrefab);
                objVideoStyleItem.SetActive(true);
                objVideoStyleItem.transform.SetParent(_defaultStyleGroup, false);
                UIVideoStyleItem videoStyleItem = objVideoStyleItem.AddComponent<UIVideoStyleItem>();
                videoStyleItem.Init();
                videoStyleItem.onPreview = PreviewVideoStyle;
                videoStyleItem.onCancelPreview = CancelPreviewVideoStyle;
                videoStyleItem.OnChoose = ChooseVideoStyle;
                _listDefaultStyleItem.Add(videoStyleItem);
            }

            var videoStyleList = VideoStyleData.Instance.getStyleByType(VideoStyleType.AnyTime);
            List<int> tempList = new List<int>();
            randomPageVideoStyleID.Clear();
            foreach (VideoStyle videoStyle in videoStyleList)
            {
                tempList.Add(videoStyle.id);
            }
            while (tempList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, tempList.Count);
                randomPageVideoStyleID.Add(tempList[index]);
                tempList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Decides the lead id, fills the rest of the first page, then appends every other style,
        /// with no duplicates anywhere in the list.
        /// </summary>
        private void RefreshVideoStyleByItems(List<ItemVideo> items)
        {
            //判断各项数据是否一致
            int i = 0;
            // i counts how often the running id changes, starting from -1. For example, [5,5]
            // gives i=1 with lead 5, [5,7,5] gives i=3 and counts as mixed, and [-1] gives i=0
            // with lead -1.
            ChoosedVideoStyleID = -1;
            foreach(ItemVideo itemVideo in items)
            {
                if (ChoosedVideoStyleID != itemVideo.ItemVideoData.videoStyleID)
                {
                    ChoosedVideoStyleID = itemVideo.ItemVideoData.videoStyleID;
                    ++i;
                }
            }
            sortedPageVideoStyleID.Clear();
            if(i > 1)
            {
                ChoosedVideoStyleID = -1;
                sortedPageVideoStyleID.Add(0);
            }
            else
            {
                sortedPageVideoStyleID.Add(ChoosedVideoStyleID);
            }

            // Adds shuffled AnyTime ids until the list holds PAGE_ITEM_COUNT-1 = 5 entries, which
            // leaves the sixth first-page slot for the first VideoOnly style below.
            for (int j = 0; j < randomPageVideoStyleID.Count; ++j)
            {
                if (!sortedPageVideoStyleID.Contains(randomPageVideoStyleID[j]))
                {
                    sortedPageVideoStyleID.Add(randomPageVideoStyleID[j]);
                }
                if (sortedPageVideoStyleID.Count >= PAGE_ITEM_COUNT - 1)
                {
                    break;
                }
            }

            // The first VideoOnly style is appended only when it is not already listed. If it
            // already is, the sixth slot goes to the next id from the full list instead.
            var customizedVideoStyleList = VideoStyleData.Instance.getStyleByType(VideoStyleType.VideoOnly);
            if(customizedVideoStyleList.Count > 0)
            {
                if(!sortedPageVideoStyleID.Contains(customizedVideoStyleList[0].id))
                {
                    sortedPageVideoStyleID.Add(customizedVideoStyleList[0].id);
                }
            }

            // Every remaining style follows in getAllStyleAsList order, so all styles can be
            // reached by paging.
            List<VideoStyle> videoStyles = VideoStyleData.Instance.getAllStyleAsList();
            foreach(VideoStyle videoStyle in videoStyles)
            {
                if(!sortedPageVideoStyleID.Contains(videoStyle.id))
                {
                    sortedPageVideoStyleID.Add(videoStyle.id);
                }
            }
            
            // Each rebuild returns to the first page, which holds the lead id.
            _showingPageIndex = 0;
            ShowPage(_showingPageIndex);
        }

        /// <summary>
        /// Replaces all three callbacks at once; passing null turns that event off, because the
        /// forwarders below check for null.
        /// </summary>
        public void SetVideoStyleChangedListener(UnityAction<int> onPreview, UnityAction<int> onCancelPreview, UnityAction<int> onChoose)
        {
            _onPreviewVideoStyle = onPreview;
            _onCancelPreviewVideoStyle = onCancelPreview;
            _onChooseVideoStyle = onChoose;
        }

        private void PreviewVideoStyle(int ID)
        {
            if (_onPreviewVideoStyle != null)
            {
                _onPreviewVideoStyle(ID);
            }
        }

        private void CancelPreviewVideoStyle(int ID)
        {
            if (_onCancelPreviewVideoStyle != null)
            {
                _onCancelPreviewVideoStyle(ID);
            }
        }

        /// <summary>
        /// RefreshPanel rebuilds the pages from the items' videoStyleID. The chosen style becomes
        /// the lead only if the choose callback has already stored it on the items.
        /// </summary>
        private void OnChooseVideoStyleFromList(int ID)
        {
            ChooseVideoStyle(ID);
            RefreshPanel();
        }

        /// <summary>
        /// The callback runs first, and then the local highlight is updated. Only slots currently
        /// showing ID are marked; the same id on another page gets marked when ShowPage shows that
        /// page.
        /// </summary>
        private void ChooseVideoStyle(int ID)
        {
            if (_onChooseVideoStyle != null)
            {
                _onChooseVideoStyle(ID);
            }

            ChoosedVideoStyleID = ID;
            foreach(var item in _listDefaultStyleItem)
            {
                if (item.StyleID == ID)
                    item.IsChoosedItem = true;
                else
                    item.IsChoosedItem = false;
            }
        }
    }
}
