/*
 * Edits the play settings of the one audio item currently selected, through a play-mode dropdown,
 * three option toggles (loop, cross-page, hide on play) and two preset toggles (none and
 * background). OnInitialise finds the controls, sets their label colors, wires their change
 * handlers and fills the dropdown. Each handler wraps its change to the item between
 * OnStartChangeAudio and OnEndChangeAudio so it lands on the undo stack, then calls RefreshUIState
 * to work out which preset matches the four individual controls. RefreshUIByItem copies item
 * values into the controls with listeners detached, so loading values is not recorded as a user
 * edit.
 */
using DG.Tweening;
using System.Collections.Generic;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;
using PriviZo.Statistic;
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
using EltaTix.UndoRedoOperations;
using Autofac;
using PriviZo.UndoRedo;
using UnityEngine.Events;

namespace EltaTix
{
    internal sealed class AudioMenuBar : MenuBarBase
    {
        /// <summary>
        /// Indices passed to SetCurrentColor for an on toggle and an off toggle in RefreshUIState.
        /// </summary>
        private const int ColorIdOn = 2;
        private const int ColorIdOff = 3;

        private CustomDropdownComponent _dropdownPlayMode;    // 播放模式下拉菜单
        private LabelChangedToggle _tglLoop;                   // 循环播放复选框
        private LabelChangedToggle _tglAcrossSlider;           // 跨页播放复选框
        private LabelChangedToggle _tglNoneStyle;              // 无样式播放复选框
        private LabelChangedToggle _tglHideOnPlay;             // 隐藏图标播放复选框
        private LabelChangedToggle _tglBackground;             // 后台播放复选框
        private ToggleGroup _tglGroupAutoStyle;                // 播放样式复选框组

        private GameObject _objPlayModePanel;                  // 播放模式区域
        private Text _textChangeShapeBtn;                      // 播放模式中的更换按钮
        private Text _textEditBottom;                          // 编辑音频轮廓的底部文案

        /// <summary>
        /// Resolved at the end of OnInitialise.
        /// </summary>
        private MediaPlayControl _audioPlayCtrl = null;                   

        protected override void OnInitialise()
        {
            base.OnInitialise();
            var trans = transform;
            // The panel object is looked up only to attach its hover tip in SetLanguage.
            _objPlayModePanel = trans.Find("AudioMainPanel/PlayModePanel").gameObject;

            // The lookups below pass true and expect each child to exist; every later method
            // dereferences these fields without null checks.
            _dropdownPlayMode = trans.FindDeepChildComponent<CustomDropdownComponent>("PlayModeDropdown", true);
            _tglLoop = trans.FindDeepChildComponent<LabelChangedToggle>("LoopToggle", true);
            _tglLoop.Label = new Text[]
            {
                _tglLoop.transform.Find("LoopLabel").GetComponent<Text>()
            };
            _tglLoop.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255),
                new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));
            _tglAcrossSlider = trans.FindDeepChildComponent<LabelChangedToggle>("AcrossSliderToggle", true);
            _tglAcrossSlider.Label = new Text[]
            {
                _tglAcrossSlider.transform.Find("AlwaysPlayLabel").GetComponent<Text>()
            };
            _tglAcrossSlider.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255),
                new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));
            _tglNoneStyle = trans.FindDeepChildComponent<LabelChangedToggle>("NoneStyleToggle", true);
            _tglNoneStyle.Label = new Text[]
            {
                _tglNoneStyle.transform.Find("NoTypeLabel").GetComponent<Text>()
            };
            _tglNoneStyle.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255),
                new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));
            _tglHideOnPlay = trans.FindDeepChildComponent<LabelChangedToggle>("HideOnPlayToggle", true);
            _tglHideOnPlay.Label = new Text[]
            {
                _tglHideOnPlay.transform.Find("HideOnPlayLabel").GetComponent<Text>()
            };
            _tglHideOnPlay.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255),
                new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));
            _tglBackground = trans.FindDeepChildComponent<LabelChangedToggle>("BackgroundToggle", true);
            _tglBackground.Label = new Text[]
            {
                _tglBackground.transform.Find("BackgroundLabel").GetComponent<Text>()
            };
            _tglBackground.SetLabelColor(new Color32(143, 143, 143, 255), new Color32(255, 255, 255, 255),
                new Color32(255, 255, 255, 255), new Color32(143, 143, 143, 255));

            // Listeners are attached before the dropdown options are filled, so the value-changed
            // handler must tolerate running during setup.
            AddListeners();
            
            _tglGroupAutoStyle = trans.FindDeepChildComponent<ToggleGroup>("AudioMainPanel", true);
            // The caption Text inside the dropdown is stored, but the dropdown still writes its
            // own caption in InitPlayModeDropdown.
            _textChangeShapeBtn = _dropdownPlayMode.transform.FindDeepChildComponent<Text>("Text", true);
            _textEditBottom = trans.FindDeepChildComponent<Text>("ChangeShape/Bottom/Text", true);
            InitPlayModeDropdown();

            // Resolved from the shared container once per panel.
            _audioPlayCtrl = DependencyInjection.Container.Resolve<MediaPlayControl>();
        }
        
        protected override void SetLanguage()
        {
            base.SetLanguage();
            // The final argument is passed as true for every tip; the tip keys come from
            // MultiLanguageDef and are attached again on each language refresh.
            MouseHoverTip.AddMouseHoverTip(_objPlayModePanel.gameObject, MultiLanguageDef.TIP_PlayModePanel, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglLoop.gameObject, MultiLanguageDef.TIP_LoopToggle, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglAcrossSlider.gameObject, MultiLanguageDef.TIP_AcrossSliderToggle, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglNoneStyle.gameObject, MultiLanguageDef.TIP_NoneStyleToggle, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglHideOnPlay.gameObject, MultiLanguageDef.TIP_HideOnPlayToggle, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_tglBackground.gameObject, MultiLanguageDef.TIP_BackgroundToggle, TextAnchor.MiddleLeft, true);
        }

        /// <summary>
        /// Uses the same handler set that RemoveAllListeners clears. The two must stay in step,
        /// because RefreshUIByItem and RefreshUIState detach and reattach around programmatic value
        /// changes.
        /// </summary>
        private void AddListeners()
        {
            _dropdownPlayMode.onValueChanged.AddListener(OnPlayModeDropdownChanged);
            _tglLoop.onValueChanged.AddListener(OnLoopToggleChanged);
            _tglAcrossSlider.onValueChanged.AddListener(OnAcrossSliderToggleChanged);
            _tglHideOnPlay.onValueChanged.AddListener(OnHideOnPlayToggleChanged);
            _tglNoneStyle.onValueChanged.AddListener(OnNoneStyleToggleChanged);
            _tglBackground.onValueChanged.AddListener(OnBackgroundToggleChanged);
        }

        /// <summary>
        /// Clears every listener on these events, not only the ones added by AddListeners.
        /// </summary>
        private void RemoveAllListeners()
        {
            _dropdownPlayMode.onValueChanged.RemoveAllListeners();
            _tglLoop.onValueChanged.RemoveAllListeners();
            _tglAcrossSlider.onValueChanged.RemoveAllListeners();
            _tglHideOnPlay.onValueChanged.RemoveAllListeners();
            _tglNoneStyle.onValueChanged.RemoveAllListeners();
            _tglBackground.onValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// The option order matters: the handlers cast the selected index straight to
        /// AudioStartType, so option 0 must match the first enum value and option 1 the second.
        /// </summary>
        private void InitPlayModeDropdown()
        {
            if (_dropdownPlayMode != null)
            {
                _dropdownPlayMode.ClearOptions();
                _dropdownPlayMode.options.Add(new Dropdown.OptionData(MultiLanguageDef.Common_Action_When_Click));
                _dropdownPlayMode.options.Add(new Dropdown.OptionData(MultiLanguageDef.Common_AutoPlay));
                // After the options are replaced the caption is refreshed from the current index,
                // because adding to options directly does not redraw it.
                _dropdownPlayMode.captionText.text = _dropdownPlayMode.options[_dropdownPlayMode.value].text;
            }
        }

        /// <summary>
        /// Runs for both user picks and value sets made while listeners are attached. The statistic
        /// is sent even when no single audio item is selected. For example, choosing the second
        /// option sends PlayMode "1".
        /// </summary>
        private void OnPlayModeDropdownChanged(int value)
        {
            ItemAudio itemAudio = GetCurrentItemAudio();
            if (itemAudio != null)
            {
                // The record starts before the property is written, so the undo entry captures the
                // old StartType.
                UndoRedoItemAudio UndoRedo = OnStartChangeAudio(itemAudio);
                itemAudio.StartType = (AudioStartType)value;
                OnEndChangeAudio(itemAudio, UndoRedo);
            }
            // Recomputing the presets after the change may switch a preset toggle on or clear
            // both.
            RefreshUIState();
            var map = new Dictionary<string, string>();
            map.Add("PlayMode", value.ToString());
            StatisticManager.Instance.StatisticEventMap(
                StatisticEventImpl.Instance.statisticData[StatisticEventType.AudioSetMenu_PlaymodeSet], map);
        }

        /// <summary>
        /// The item changes whenever exactly one audio item is selected. The statistic fires only
        /// when the toggle turns on.
        /// </summary>
        private void OnLoopToggleChanged(bool isOn)
        {
            ItemAudio itemAudio = GetCurrentItemAudio();
            if (itemAudio != null)
            {
                UndoRedoItemAudio UndoRedo = OnStartChangeAudio(itemAudio);
                itemAudio.IsLoop = isOn;
                OnEndChangeAudio(itemAudio, UndoRedo);
            }
            RefreshUIState();
            if(isOn)
                StatisticManager.Instance.StatisticEvent(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType.AudioSetMenu_LoopPlay]);
        }

        /// <summary>
        /// Same pattern as the loop handler, applied to IsCrossPPTPlay.
        /// </summary>
        private void OnAcrossSliderToggleChanged(bool isOn)
        {
            ItemAudio itemAudio = GetCurrentItemAudio();
            if (itemAudio != null)
            {
                UndoRedoItemAudio UndoRedo = OnStartChangeAudio(itemAudio);
                itemAudio.IsCrossPPTPlay = isOn;
                OnEndChangeAudio(itemAudio, UndoRedo);
            }
            RefreshUIState();
            if(isOn)
                StatisticManager.Instance.StatisticEvent(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType.AudioSetMenu_AcrossSliderPlay]);
        }

        /// <summary>
        /// Acts only when the preset turns on. Turning it off, for example when the toggle group
        /// switches to the background preset, leaves the item unchanged.
        /// </summary>
        private void OnNoneStyleToggleChanged(bool isOn)
        {
            ItemAudio itemAudio = GetCurrentItemAudio();
            if (isOn && itemAudio != null)
            {
                // All four fields are changed inside one undo record, so a single undo restores
                // them together.
                UndoRedoItemAudio UndoRedo = OnStartChangeAudio(itemAudio);
                itemAudio.IsLoop = false;
                itemAudio.IsCrossPPTPlay = false;
                itemAudio.IsHideWhenPlay = false;
                itemAudio.StartType = AudioStartType.StartAtUserClick;
                OnEndChangeAudio(itemAudio, UndoRedo);
                // Pushes the reset values back into the four individual controls without
                // triggering their own handlers.
                RefreshUIByItem(itemAudio);
                RefreshUIState();
            }
            if(isOn)
                StatisticManager.Instance.StatisticEvent(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType.AudioSetMenu_NoneStyle]);
        }

        /// <summary>
        /// Same pattern as the loop handler, applied to IsHideWhenPlay.
        /// </summary>
        private void OnHideOnPlayToggleChanged(bool isOn)
        {
            ItemAudio itemAudio = GetCurrentItemAudio();
            if (itemAudio != null)
            {
                UndoRedoItemAudio UndoRedo = OnStartChangeAudio(itemAudio);
                itemAudio.IsHideWhenPlay = isOn;
                OnEndChangeAudio(itemAudio, UndoRedo);
            }
            RefreshUIState();
            if(isOn)
                StatisticManager.Instance.StatisticEvent(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType.AudioSetMenu_HideOnPlay]);
        }

        /// <summary>
        /// This preset is the opposite of the none preset. Turning it on sets loop, cross-page and
        /// hide on play to true and the start type to automatic, all in one undo record.
        /// </summary>
        private void OnBackgroundToggleChanged(bool isOn)
        {
            ItemAudio itemAudio = GetCurrentItemAudio();
            if (isOn && itemAudio != null)
            {
                UndoRedoItemAudio UndoRedo = OnStartChangeAudio(itemAudio);
                itemAudio.IsLoop = true;
                itemAudio.IsCrossPPTPlay = true;
                itemAudio.IsHideWhenPlay = true;
                itemAudio.StartType = AudioStartType.StartInPPTAutomatically;
                OnEndChangeAudio(itemAudio, UndoRedo);
                RefreshUIByItem(itemAudio);
                RefreshUIState();
            }
            if(isOn)
                StatisticManager.Instance.StatisticEvent(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType.AudioSetMenu_BackGroundPlay]);
        }

        /// <summary>
        /// Derives the preset toggles from the four individual controls and then repaints every
        /// label. With all four at their automatic values (loop, cross-page and hide on, automatic
        /// start) background turns on. With all at click/off, none turns on. Any mix clears both
        /// presets.
        /// </summary>
        private void RefreshUIState()
        {
            // Switch-off is allowed only while the presets are recomputed, so the group can end
            // with neither preset on. It is locked again at the end so a user click cannot uncheck
            // the active preset.
            _tglGroupAutoStyle.allowSwitchOff = true;
            bool isAllAuto = _tglAcrossSlider.isOn && _tglLoop.isOn && _tglHideOnPlay.isOn && (_dropdownPlayMode.value == (int)AudioStartType.StartInPPTAutomatically);
            bool isNone = !_tglAcrossSlider.isOn && !_tglLoop.isOn && !_tglHideOnPlay.isOn && (_dropdownPlayMode.value == (int)AudioStartType.StartAtUserClick);
            if (isAllAuto)
            {
                // Listeners stay attached here, so if this toggle was off, setting it raises
                // OnBackgroundToggleChanged, which writes the same values to the item and sends
                // its statistic.
                _tglBackground.isOn = true;
            }
            else if(isNone)
            {
                // The listener is detached around the assignment so that turning the none preset
                // on here does not rerun its handler and send a statistic.
                _tglNoneStyle.onValueChanged.RemoveAllListeners();
                _tglNoneStyle.isOn = true;
                _tglNoneStyle.onValueChanged.AddListener(OnNoneStyleToggleChanged);
            }
            else
            {
                _tglGroupAutoStyle.SetAllTogglesOff();
            }
            _tglGroupAutoStyle.allowSwitchOff = false;

            // Colors are applied after the presets settle, so each label matches its final state.
            _tglLoop.SetCurrentColor(_tglLoop.isOn ? ColorIdOn : ColorIdOff);
            _tglAcrossSlider.SetCurrentColor(_tglAcrossSlider.isOn ? ColorIdOn : ColorIdOff);
            _tglNoneStyle.SetCurrentColor(_tglNoneStyle.isOn ? ColorIdOn : ColorIdOff);
            _tglHideOnPlay.SetCurrentColor(_tglHideOnPlay.isOn ? ColorIdOn : ColorIdOff);
            _tglBackground.SetCurrentColor(_tglBackground.isOn ? ColorIdOn : ColorIdOff);
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            // Each time the panel becomes active it reloads the controls from the current
            // selection, or disables them when no single audio item is selected.
            RefreshPanel();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void RefreshPanel()
        {
            ItemAudio itemAudio = GetCurrentItemAudio();
            if (itemAudio != null)
            {
                InteractableAll(true);
                RefreshUIByItem(itemAudio);
            }
            else
            {
                InteractableAll(false);
            }
        }

        /// <summary>
        /// Extends the base version to cover this panel's dropdown and five toggles.
        /// </summary>
        protected override void InteractableAll(bool interactable)
        {
            base.InteractableAll(interactable);
            Interactable(_dropdownPlayMode, interactable);
            Interactable(_tglLoop, interactable);
            Interactable(_tglAcrossSlider, interactable);
            Interactable(_tglNoneStyle, interactable);
            Interactable(_tglHideOnPlay, interactable);
            Interactable(_tglBackground, interactable);
        }

        /// <summary>
        /// Setting Toggle.isOn or Dropdown.value raises onValueChanged, so listeners are removed
        /// first. Otherwise loading values would call the handlers and add undo records.
        /// </summary>
        public void RefreshUIByItem(ItemAudio itemAudio)
        {
            RemoveAllListeners();

            // These defaults are what a null item shows: click start and every option off, which
            // RefreshUIState then turns into the none preset.
            int playMode = (int)AudioStartType.StartAtUserClick;
            bool isAcrossPlay = false;
            bool isHideOnPlay = false;
            bool isLoop = false;
            bool isMixModeStart = false;
            bool isMixModeCrossPPT = false;
            bool isMixModeHideIcon = false;
            bool isMixModeLoop = false;
            // With refreshCount at 0, each block below takes its else branch and copies the item's
            // value directly. A comparison branch would instead fall back to off or click start
            // and set its mixed flag when a value differs.
            int refreshCount = 0;
            if (itemAudio != null)
            {
                if (!isMixModeStart)
                {
                    if (refreshCount > 0)
                    {
                        if (playMode != (int)itemAudio.StartType)
                        {
                            playMode = (int) AudioStartType.StartAtUserClick;
                            isMixModeStart = true;
                        }
                    }
                    else
                    {
                        playMode = (int) itemAudio.StartType;
                    }
                }
                if (!isMixModeCrossPPT)
                {
                    if (refreshCount > 0)
                    {
                        if (isAcrossPlay != itemAudio.IsCrossPPTPlay)
                        {
                            isAcrossPlay = false;
                            isMixModeCrossPPT = true;
                        }
                    }
                    else
                    {
                        isAcrossPlay = itemAudio.IsCrossPPTPlay;
                    }
                }
                if (!isMixModeHideIcon)
                {
                    if (refreshCount > 0)
                    {
                        if (isHideOnPlay != itemAudio.IsHideWhenPlay)
                        {
                            isHideOnPlay = false;
                            isMixModeHideIcon = true;
                        }
                    }
                    else
                    {
                        isHideOnPlay = itemAudio.IsHideWhenPlay;
                    }
                }
                if (!isMixModeLoop)
                {
                    if (refreshCount > 0)
                    {
                        if (isLoop != itemAudio.IsLoop)
                        {
                            isLoop = false;
                            isMixModeLoop = true;
                        }
                    }
                    else
                    {
                        isLoop = itemAudio.IsLoop;
                    }
                }
            }
            
            // The preset toggles are not set here. RefreshUIState works them out from these four
            // values once the listeners are back.
            _dropdownPlayMode.value = playMode;
            _tglAcrossSlider.isOn = isAcrossPlay;
            _tglHideOnPlay.isOn = isHideOnPlay;
            _tglLoop.isOn = isLoop;

            AddListeners();

            RefreshUIState();
        }

        /// <summary>
        /// Returns an item only when exactly one thing is selected and it is an ItemAudio. An empty
        /// selection, two selected audio items or one non-audio item all give null.
        /// </summary>
        private ItemAudio GetCurrentItemAudio()
        {
            var selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (selectedItems != null && selectedItems.Count == 1 && (selectedItems[0] as ItemAudio) != null)
                return selectedItems[0] as ItemAudio;
            return null;
        }

        /// <summary>
        /// Returns null for a null item, and OnEndChangeAudio then does nothing, so callers may
        /// pass the result along without checking it.
        /// </summary>
        private EltaTix.UndoRedoOperations.UndoRedoItemAudio OnStartChangeAudio(ItemAudio itemAudio)
        {
            EltaTix.UndoRedoOperations.UndoRedoItemAudio UndoRedo = null;
            if (itemAudio != null)
            {
                UndoRedo = new EltaTix.UndoRedoOperations.UndoRedoItemAudio();
                UndoRedo.StartRecord(itemAudio);
            }
            return UndoRedo;
        }

        /// <summary>
        /// The operation is added to the undo stack only when IsVaild returns true after EndRecord
        /// has captured the new state of the item.
        /// </summary>
        private void OnEndChangeAudio(ItemAudio itemAudio, EltaTix.UndoRedoOperations.UndoRedoItemAudio undoRedo)
        {
            if (undoRedo != null)
            {
                undoRedo.EndRecord(itemAudio);
                if (undoRedo.IsVaild())
                {
                    UndoRedoManager.Instance.AddOperation(undoRedo);
                }
            }
        }
    }
}
