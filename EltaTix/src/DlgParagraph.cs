/*
 * Shows a modal dialog for editing the paragraph settings of the selected 3D text. On opening it
 * binds the UI controls once, builds setter objects for each option, and loads the merged
 * paragraph settings of the current selection into them. Each control event updates its setter and
 * marks that option as changed. On confirm, the values are converted to pixels with
 * CentimeterToPixel and PoundToPixel and packed into a ParagraphExtend. Only the changed options
 * are then copied onto each selected paragraph, inside an undo record. OnExit resets the setters
 * and releases the modal registration.
 */
using Autofac;
using DG.Tweening;
using GalroRo;
using SylaTec;
using SylaTec.LO;
using EltaTix.UndoRedoOperations;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.UndoRedo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// The dialog's state lives in two setter dictionaries and a change list. The setters hold the
    /// shown values, and the change list decides which of them SaveParagraphSetup applies.
    /// Implementing IModal, it registers with ModalProxy in OnEnter and unregisters in OnExit.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgparagraph.ab")]
    public class DlgParagraph : DlgModelBase, IModal
    {
        /// <summary>
        /// Keys shared by the setter dictionaries and the change list. AllignType, SpecialFormat
        /// and RowSpacing are dropdown keys, and the other five are input keys, so each key lives
        /// in exactly one dictionary.
        /// </summary>
        private enum OptionType
        {
            AllignType,
            IndentBeforeText,
            SpecialFormat,
            Measurements,
            SpacingBeforePara,
            SpacingAfterPara,
            RowSpacing,
            SetupValue,
        }
        #region Components
        /// <summary>
        /// The movable panel root. OnDragTitle shifts it, and every open puts it back at the zero
        /// anchored position.
        /// </summary>
        private RectTransform _containerRT;
        private Button _btnOK;
        private Button _btnCancel;
        private Button _btnClose;
        //common
        private Dropdown _alignType;
        //indentation
        private InputField _indentBeforeLine;
        private Button _btnIndentAdd;
        private Button _btnIndentSub;
        private Dropdown _specialFormat;
        private InputField _measurements;
        private Button _btnMeasurementsAdd;
        private Button _btnMeasurementsSub;
        //spacing
        private InputField _spacingBeforePara;
        private Button _btnSpacingBeforeParaAdd;
        private Button _btnSpacingBeforeParaSub;
        private InputField _spacingAfterPara;
        private Button _btnSpacingAfterParaAdd;
        private Button _btnSpacingAfterParaSub;
        private Dropdown _rowSpacing;
        private InputField _setupValue;
        private Button _btnSetupValueAdd;
        private Button _btnSetupValueSub;
        //text
        private Text _txtTitle;
        private Text _txtSetupCommonTitle;
        private Text _txtSetupCommonOption;
        private Text _txtSetupIndentationTitle;
        private Text _txtSetupIndentationOption0;
        private Text _txtSetupIndentationOption1;
        private Text _txtSetupIndentationOption2;
        private Text _txtSetupSpacingTitle;
        private Text _txtSetupSpacingOption0;
        private Text _txtSetupSpacingOption1;
        private Text _txtSetupSpacingOption2;
        private Text _txtSetupSpacingOption3;
        private Text _txtBtnOk;
        private Text _txtBtnCancel;
        #endregion

        #region
        /// <summary>
        /// Base line spacing in pixels that a multiple is scaled by. It starts from Text3DSetting
        /// and is replaced with CurrentTextSetting.LineSpacing on each load.
        /// </summary>
        private float _lineSpcacePixelVal = Text3DSetting.LineSpacing;
        /// <summary>
        /// Fixed padding added to a section title's width in AutoUpdateTitle.
        /// </summary>
        private const float width_Title = 16f;
        /// <summary>
        /// Dropdown index of the line-spacing mode that was shown before the current change. The
        /// RowSpacing handler uses it to decide which cache receives the field's current value.
        /// </summary>
        private int _cacheIndex = 0;
        /// <summary>
        /// The value the SetupValue field had in fixed-value mode. Together with _cacheMultiple it
        /// lets a switch to another mode and back restore what was there.
        /// </summary>
        private float _cacheFixedValue = 0f;
        /// <summary>
        /// The value the SetupValue field had in multiple mode, with a default factor of 3.
        /// </summary>
        private float _cacheMultiple = 3f;
        /// <summary>
        /// Guards the one-time binding in CompoentRegister, so reopening the dialog does not add
        /// every listener a second time.
        /// </summary>
        private bool _componentsBound = false;
        /// <summary>
        /// Setters keyed by option. Event handlers look them up here at the moment they fire, so a
        /// setter that was replaced later is the one that receives the event.
        /// </summary>
        private Dictionary<OptionType, InputFieldSetter> _dictInputs = new Dictionary<OptionType, InputFieldSetter>();
        private Dictionary<OptionType, DropdownSetter> _dictDropdowns = new Dictionary<OptionType, DropdownSetter>();
        /// <summary>
        /// 记录用户改变的项
        /// </summary>
        private List<OptionType> _changeValueOption = new List<OptionType>();
        #endregion

        #region Override Method
        /// <summary>
        /// Order matters: components must be bound before the setters reference them, and setters
        /// must exist before RefreshPanel loads values into them.
        /// </summary>
        protected override void OnEnter()
        {
            CompoentRegister();
            AttributeSetterRegister();
            RefreshPanel();
            // This pairs with UnregisterModal in OnExit.
            RegisterModal();
        }

        /// <summary>
        /// Controls are reset on exit so the next opening starts from defaults before the selection
        /// is loaded.
        /// </summary>
        protected override void OnExit()
        {
            // Only the setters' stored values are reset here. Dropdown values are set directly on
            // the setter, not through SetValue. The setter objects stay in the dictionaries, and
            // the next open either reuses or replaces them.
            foreach (var drop in _dictDropdowns)
                drop.Value.value = 0;
            foreach (var input in _dictInputs)
                input.Value.Reset();
            UnregisterModal();
        }
        /// <summary>
        /// 刷新面板
        /// </summary>
        private void RefreshPanel()
        {
            // The selection is read fresh on each open, as a map from each instance to its
            // selected text items.
            var dict = Container.Resolve<TextSelection>().CollectEditItemText();
            var listOfSelectedParagraphs = ParagraphUtility.GetSelectParagraphByItem(dict.Values.ToList());
            // Several selected paragraphs are merged into one set of shown values.
            var paragraph = ParagraphUtility.CompareParagraphItemListParam(listOfSelectedParagraphs);
            // Only the extended paragraph data is loaded. When it is null, LoadParagraphSetup
            // returns at once and the controls keep their current values.
            LoadParagraphSetup(paragraph.paragraphExtend);
        }
        /// <summary>
        /// 中控数据初始化
        /// </summary>
        private void AttributeSetterRegister()
        {
            //common panel
            _dictDropdowns[OptionType.AllignType] = new DropdownSetter() { value = 0, dropdown = _alignType };
            //indent panel
            LineTextAttributeSetter();
            //spacing panel
            LineAttributeSetter();
        }

        /// <summary>
        /// Called from both AttributeSetterRegister and SetLanguage, so it must tolerate repeated
        /// calls. The IndentBeforeText and Measurements setters are rebuilt on every call, while
        /// the SpecialFormat dropdown setter and its handler are created only once.
        /// </summary>
        private void LineTextAttributeSetter()
        {
            if (_dictInputs != null)
            {
                if (!_dictInputs.ContainsKey(OptionType.IndentBeforeText))
                {
                    // Indent before text: 0 to 142.24 cm, in steps of 0.1 cm.
                    _dictInputs.Add(OptionType.IndentBeforeText,
                        new InputFieldSetter(_indentBeforeLine, 0f, 142.24f, 0.1f, MultiLanguageDef.Paragraph_CM, _btnIndentAdd, _btnIndentSub));
                }
                else
                {
                    _dictInputs[OptionType.IndentBeforeText] =
                        new InputFieldSetter(_indentBeforeLine, 0f, 142.24f, 0.1f, MultiLanguageDef.Paragraph_CM, _btnIndentAdd, _btnIndentSub);
                }
                if (!_dictDropdowns.ContainsKey(OptionType.SpecialFormat))
                {
                    // The handler looks up the Measurements setter through the dictionary each
                    // time it runs. It therefore reaches the setter rebuilt below or by a later
                    // call, not one captured at creation.
                    _dictDropdowns.Add(OptionType.SpecialFormat, new DropdownSetter()
                    {
                        value = 0,
                        dropdown = _specialFormat,
                        OnValueChangeEvent = new Action<int>((index) =>
                        {
                            InputFieldSetter setter;
                            _dictInputs.TryGetValue(OptionType.Measurements, out setter);
                            // Index 0 or -1 means no special format, so the measurement is cleared
                            // and locked. Any other format gets a default of 1.27 cm when no
                            // positive value is present.
                            if (index == 0 || index == -1)
                            {
                                setter.interactable = false;
                                setter.input.text = string.Empty;
                            }
                            else
                            {
                                setter.interactable = true;
                                // For example, choosing a special format while the measurement
                                // holds 0 shows 1.27, while a held 2.5 stays 2.5.
                                setter.SetValue(setter.value <= 0 ? 1.27f : setter.value);
                            }
                        })
                    });
                }
                if (!_dictInputs.ContainsKey(OptionType.Measurements))
                {
                    // The measurement shares the indent's range of 0 to 142.24 and its step of
                    // 0.1.
                    _dictInputs.Add(OptionType.Measurements,
                        new InputFieldSetter(_measurements, 0f, 142.24f, 0.1f, MultiLanguageDef.Paragraph_CM, _btnMeasurementsAdd, _btnMeasurementsSub));
                }
                else
                {
                    _dictInputs[OptionType.Measurements] =
                        new InputFieldSetter(_measurements, 0f, 142.24f, 0.1f, MultiLanguageDef.Paragraph_CM, _btnMeasurementsAdd, _btnMeasurementsSub);
                }
            }
        }
        /// <summary>
        /// Like LineTextAttributeSetter, it can run repeatedly. The two paragraph-spacing setters
        /// are rebuilt on each call, while the RowSpacing dropdown setter and the SetupValue setter
        /// are created only when missing.
        /// </summary>
        private void LineAttributeSetter()
        {
            if (_dictInputs != null)
            {
                if (!_dictInputs.ContainsKey(OptionType.SpacingBeforePara))
                {
                    // Spacing before and after a paragraph: 0 to 1584 points, in steps of 6.
                    _dictInputs.Add(OptionType.SpacingBeforePara,
                        new InputFieldSetter(_spacingBeforePara, 0f, 1584, 6f, MultiLanguageDef.Paragraph_LB, _btnSpacingBeforeParaAdd, _btnSpacingBeforeParaSub));
                }
                else
                {
                    _dictInputs[OptionType.SpacingBeforePara] =
                        new InputFieldSetter(_spacingBeforePara, 0f, 1584, 6f, MultiLanguageDef.Paragraph_LB, _btnSpacingBeforeParaAdd, _btnSpacingBeforeParaSub);
                }
                if (!_dictInputs.ContainsKey(OptionType.SpacingAfterPara))
                {
                    _dictInputs.Add(OptionType.SpacingAfterPara,
                        new InputFieldSetter(_spacingAfterPara, 0f, 1584, 6f, MultiLanguageDef.Paragraph_LB, _btnSpacingAfterParaAdd, _btnSpacingAfterParaSub));
                }
                else
                {
                    _dictInputs[OptionType.SpacingAfterPara] =
                        new InputFieldSetter(_spacingAfterPara, 0f, 1584, 6f, MultiLanguageDef.Paragraph_LB, _btnSpacingAfterParaAdd, _btnSpacingAfterParaSub);
                }
                if (!_dictDropdowns.ContainsKey(OptionType.RowSpacing))
                {
                    _dictDropdowns.Add(OptionType.RowSpacing, new DropdownSetter()
                    {
                        value = 0,
                        dropdown = _rowSpacing,
                        OnValueChangeEvent = new Action<int>((index) =>
                        {
                            // The handler first files the field's current value under the mode
                            // being left, then configures the field for the new mode. For example,
                            // in fixed mode showing 18, choosing multiple stores 18 in the fixed
                            // cache and shows the cached multiple, 3 by default. Choosing fixed
                            // again brings back 18.
                            InputFieldSetter setter;
                            _dictInputs.TryGetValue(OptionType.SetupValue, out setter);
                            //缓存
                            if (_cacheIndex == 3)
                            {
                                _cacheFixedValue = setter.value;
                            }
                            else if (_cacheIndex == 4)
                            {
                                _cacheMultiple = setter.value;
                            }
                            //设置
                            if (index == 3)
                            {
                                // Fixed-value mode: 0 to 1584 in steps of 1, in the same unit as
                                // the paragraph spacing fields.
                                setter.minVal = 0f;
                                setter.maxVal = 1584f;
                                setter.incVal = 1f;
                                setter.unit = MultiLanguageDef.Paragraph_LB;
                                setter.SetValue(_cacheFixedValue);
                                setter.interactable = true;
                            }
                            else if (index == 4)
                            {
                                // Multiple mode: a unit-less factor from 0 to 9.99 in steps of
                                // 0.5.
                                setter.minVal = 0f;
                                setter.maxVal = 9.99f;
                                setter.incVal = 0.5f;
                                setter.unit = string.Empty;
                                setter.SetValue(_cacheMultiple);
                                setter.interactable = true;
                            }
                            else
                            {
                                // Presets 0 to 2 assign the factor 1, 1.5 or 2 directly rather
                                // than through SetValue, then lock the field. The range and unit
                                // stay as the previous mode left them.
                                if (index == 0) setter.value = 1f;
                                else if (index == 1) setter.value = 1.5f;
                                else if (index == 2) setter.value = 2f;
                                setter.interactable = false;
                            }
                            //记录当前的索引
                            _cacheIndex = index;
                        })
                    });
                }
                if (!_dictInputs.ContainsKey(OptionType.SetupValue))
                {
                    // Its range, step and unit start as zero and empty. The RowSpacing dropdown
                    // handler sets them for each mode.
                    _dictInputs.Add(OptionType.SetupValue, new InputFieldSetter(_setupValue, 0f, 0f, 0f, "", _btnSetupValueAdd, _btnSetupValueSub));
                }
            }
        }
        /// <summary>
        /// 绑定各组件
        /// </summary>
        private void CompoentRegister()
        {
            // The container returns to the zero anchored position before the binding guard, so a
            // drag from the last session is undone on each open.
            Transform trans = this.transform;
            _containerRT = trans.Find("Container") as RectTransform;
            _containerRT.anchoredPosition = Vector2.zero;
            if (_componentsBound)
                return;
            _componentsBound = true;
            //common panel
            Transform titleObj = trans.Find("Container/Title");
            // Dragging the title bar moves the whole container through OnDragTitle.
            DragEventListener.Get(titleObj.gameObject).AddListener(OnDragTitle);
            _btnClose = trans.FindDeepChildComponent<Button>("Container/Title/BtnClose");
            // The close button and Cancel both use OnCloseDialog, which closes without saving.
            _btnClose.onClick.AddListener(OnCloseDialog);
            _btnOK = trans.FindDeepChildComponent<Button>("Container/BottomBar/BtnOk");
            _btnOK.onClick.AddListener(OnOKClick);
            _btnCancel = trans.FindDeepChildComponent<Button>("Container/BottomBar/BtnCancel");
            _btnCancel.onClick.AddListener(OnCloseDialog);
            //alignType
            _alignType = trans.FindDeepChildComponent<Dropdown>("Container/SetupPanel/Common/Options/Option1/Dropdown");
            // Each control forwards to a shared handler together with its option key, which
            // selects both the setter and the change-list entry.
            _alignType.onValueChanged.AddListener((val) => OnDropdownValueChange(OptionType.AllignType, val));
            //indent panel
            _indentBeforeLine = trans.FindDeepChildComponent<InputField>("Container/SetupPanel/Indentation/Options/Option0/InputField");
            _indentBeforeLine.onEndEdit.AddListener((input) => OnInputFieldInputEnd(OptionType.IndentBeforeText, input));
            // The step buttons are found by the names BtnAdd and BtnSub under each input field's
            // own transform.
            _btnIndentAdd = _indentBeforeLine.transform.FindDeepChildComponent<Button>("BtnAdd");
            _btnIndentAdd.onClick.AddListener(() => OnIncClick(OptionType.IndentBeforeText, true));
            _btnIndentSub = _indentBeforeLine.transform.FindDeepChildComponent<Button>("BtnSub");
            _btnIndentSub.onClick.AddListener(() => OnIncClick(OptionType.IndentBeforeText, false));
            _specialFormat = trans.FindDeepChildComponent<Dropdown>("Container/SetupPanel/Indentation/Options/Option1/Dropdown");
            _specialFormat.onValueChanged.AddListener((val) => OnDropdownValueChange(OptionType.SpecialFormat, val));
            _measurements = trans.FindDeepChildComponent<InputField>("Container/SetupPanel/Indentation/Options/Option2/InputField");
            _measurements.onEndEdit.AddListener((input) => OnInputFieldInputEnd(OptionType.Measurements, input));
            _btnMeasurementsAdd = _measurements.transform.FindDeepChildComponent<Button>("BtnAdd");
            _btnMeasurementsAdd.onClick.AddListener(() => OnIncClick(OptionType.Measurements, true));
            _btnMeasurementsSub = _measurements.transform.FindDeepChildComponent<Button>("BtnSub");
            _btnMeasurementsSub.onClick.AddListener(() => OnIncClick(OptionType.Measurements, false));
            //spacing panel
            _spacingBeforePara = trans.FindDeepChildComponent<InputField>("Container/SetupPanel/Spacing/Options/Option0/InputField");
            _spacingBeforePara.onEndEdit.AddListener((input) => OnInputFieldInputEnd(OptionType.SpacingBeforePara, input));
            _btnSpacingBeforeParaAdd = _spacingBeforePara.transform.FindDeepChildComponent<Button>("BtnAdd");
            _btnSpacingBeforeParaAdd.onClick.AddListener(() => OnIncClick(OptionType.SpacingBeforePara, true));
            _btnSpacingBeforeParaSub = _spacingBeforePara.transform.FindDeepChildComponent<Button>("BtnSub");
            _btnSpacingBeforeParaSub.onClick.AddListener(() => OnIncClick(OptionType.SpacingBeforePara, false));
            // The after-paragraph field lives under Option3, while line spacing and its value use
            // Option1 and Option2. SetLanguage labels them to match this layout.
            _spacingAfterPara = trans.FindDeepChildComponent<InputField>("Container/SetupPanel/Spacing/Options/Option3/InputField");
            _spacingAfterPara.onEndEdit.AddListener((input) => OnInputFieldInputEnd(OptionType.SpacingAfterPara, input));
            _btnSpacingAfterParaAdd = _spacingAfterPara.transform.FindDeepChildComponent<Button>("BtnAdd");
            _btnSpacingAfterParaAdd.onClick.AddListener(() => OnIncClick(OptionType.SpacingAfterPara, true));
            _btnSpacingAfterParaSub = _spacingAfterPara.transform.FindDeepChildComponent<Button>("BtnSub");
            _btnSpacingAfterParaSub.onClick.AddListener(() => OnIncClick(OptionType.SpacingAfterPara, false));
            _rowSpacing = trans.FindDeepChildComponent<Dropdown>("Container/SetupPanel/Spacing/Options/Option1/Dropdown");
            _rowSpacing.onValueChanged.AddListener((val) => OnDropdownValueChange(OptionType.RowSpacing, val));
            _setupValue = trans.FindDeepChildComponent<InputField>("Container/SetupPanel/Spacing/Options/Option2/InputField");
            _setupValue.onEndEdit.AddListener((input) => OnInputFieldInputEnd(OptionType.SetupValue, input));
            _btnSetupValueAdd = _setupValue.transform.FindDeepChildComponent<Button>("BtnAdd");
            _btnSetupValueAdd.onClick.AddListener(() => OnIncClick(OptionType.SetupValue, true));
            _btnSetupValueSub = _setupValue.transform.FindDeepChildComponent<Button>("BtnSub");
            _btnSetupValueSub.onClick.AddListener(() => OnIncClick(OptionType.SetupValue, false));
            //text
            _txtTitle = trans.FindDeepChildComponent<Text>("Container/Title/Text");
            _txtSetupCommonTitle = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Common/Image/Title");
            _txtSetupCommonOption = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Common/Options/Option1/Label");
            _txtSetupIndentationTitle = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Indentation/Image/Title");
            _txtSetupIndentationOption0 = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Indentation/Options/Option0/Label");
            _txtSetupIndentationOption1 = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Indentation/Options/Option1/Label");
            _txtSetupIndentationOption2 = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Indentation/Options/Option2/Label");
            _txtSetupSpacingTitle = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Spacing/Image/Title");
            _txtSetupSpacingOption0 = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Spacing/Options/Option0/Label");
            _txtSetupSpacingOption1 = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Spacing/Options/Option1/Label");
            _txtSetupSpacingOption2 = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Spacing/Options/Option2/Label");
            _txtSetupSpacingOption3 = trans.FindDeepChildComponent<Text>("Container/SetupPanel/Spacing/Options/Option3/Label");
            _txtBtnOk = trans.FindDeepChildComponent<Text>("Container/BottomBar/BtnOk/Text");
            _txtBtnCancel = trans.FindDeepChildComponent<Text>("Container/BottomBar/BtnCancel/Text");
        }
        /// <summary>
        /// 点击确认 保存文本段落属性
        /// </summary>
        private void OnOKClick()
        {
            // Saving runs before the close, while the setters still hold the edited values.
            SaveParagraphSetup();
            OnCloseDialog();
        }
        /// <summary>
        /// 关闭视图
        /// </summary>
        private void OnCloseDialog()
        {
            // No save happens on this path, so Cancel and the close button discard every edit made
            // since opening.
            UIManager.Instance.Close(this);
        }

        /// <summary>
        /// A change is recorded even when no setter is registered for the key.
        /// </summary>
        private void OnDropdownValueChange(OptionType type, int value)
        {
            DropdownSetter setter = null;
            _dictDropdowns.TryGetValue(type, out setter);
            if (setter != null)
            {
                setter.SetValue(value);
            }
            SetOptionValueChange(type);
        }
        /// <summary>
        /// For example, with the indent range of 0 to 142.24, typing 200 keeps the previous value.
        /// Text shorter than the unit string makes Substring throw, and the inner catch turns that
        /// into the previous value too.
        /// </summary>
        private void OnInputFieldInputEnd(OptionType type, string input)
        {
            InputFieldSetter setter = null;
            _dictInputs.TryGetValue(type, out setter);
            if (setter != null)
            {
                float val = setter.value;
                try
                {
                    // The text is first parsed as a bare number. If that fails, the unit suffix is
                    // cut off and it is parsed again, so input like "12" plus the unit is
                    // accepted. A value out of range or unparseable keeps the previous value.
                    float inputVal = (float)Convert.ToDecimal(input);
                    // Both bounds are inclusive, so 0 and exactly 142.24 are accepted for the
                    // indent.
                    if (inputVal >= setter.minVal && inputVal <= setter.maxVal)
                        val = inputVal;
                }
                catch
                {
                    try
                    {
                        // The suffix is cut by length only. The removed characters are never
                        // compared with the unit.
                        string strVal = input.Substring(0, input.Length - setter.unit.Length);
                        float tempVal = (float)Convert.ToDecimal(strVal);
                        if (tempVal >= setter.minVal && tempVal <= setter.maxVal)
                            val = tempVal;
                    }
                    catch
                    {
                        val = setter.value;
                    }
                }
                // SetValue runs even when the input was rejected, and then it receives the
                // previous value.
                setter.SetValue(val);
            }
            // The option counts as changed even when the input was rejected.
            SetOptionValueChange(type);
        }

        /// <summary>
        /// For example, SpacingBeforePara at 12 with its step of 6 goes to 18 on add and to 6 on
        /// subtract. A value of -1 is treated as 0, so subtract passes -6 to SetValue.
        /// </summary>
        private void OnIncClick(OptionType type, bool isAdd)
        {
            InputFieldSetter setter = null;
            _dictInputs.TryGetValue(type, out setter);
            if (setter != null)
            {
                // Stepping starts from 0 when the value is negative. SetValue is left to handle
                // any bounds.
                float val = setter.value < 0 ? 0 : setter.value;
                float newVal = isAdd ? val + setter.incVal : val - setter.incVal;
                setter.SetValue(newVal);
            }
            // A click marks the option changed whatever value results.
            SetOptionValueChange(type);
        }

        /// <summary>
        /// 加载选中文本段落属性
        /// </summary>
        public void LoadParagraphSetup(ParagraphExtend paragrphExtend)
        {
            // With no paragraph data the controls keep their current values.
            if (paragrphExtend == null)
                return;
            // The base line spacing is read again on every load, so saved multiples use the
            // current text setting, not the field's initial value.
            _lineSpcacePixelVal = CurrentTextSetting.LineSpacing;
            // The stored Justify value is used directly as the alignment dropdown index, and
            // SaveParagraphSetup casts the index back. The enum order and the option order in
            // SetLanguage must therefore agree.
            var justify = (int)paragrphExtend.justify;
            var paddingLeft = paragrphExtend.paddingLeft;
            var specialFormat = paragrphExtend.specialFormatType;
            var measurements = paragrphExtend.measurementsValue;
            var spacingBeforePara = paragrphExtend.beforeParagraphLineSpacing;
            var spacingAfterPara = paragrphExtend.afterParagraphLineSpacing;
            var lineSpacing = paragrphExtend.lineSpacing;//记录值
            var lineSpacingFormat = paragrphExtend.lineSpacingFormat;
            // The default fixed value is 1.2 times the largest font size in the selection. It is
            // overwritten below only when the stored format is a fixed value.
            _cacheFixedValue = paragrphExtend.maxFontSize * 1.2f;
            // The line-spacing caches are reset on every load, so values from the previously
            // edited selection do not carry over. Presets 0 to 2 leave them at these defaults.
            _cacheIndex = 0;
            _cacheMultiple = 3f;
            //common panel
            _dictDropdowns[OptionType.AllignType].SetValue(justify);
            //indent panel
            _dictInputs[OptionType.IndentBeforeText].SetInitValue(paddingLeft.PixelToCentimeter());
            // The SpecialFormat value is likewise used directly as the dropdown index, matching
            // the cast back in SaveParagraphSetup.
            _dictDropdowns[OptionType.SpecialFormat].SetValue((int)specialFormat);
            // The measurement is loaded only for a real special format. For -1 or 0 the field
            // keeps whatever it had.
            if ((int)specialFormat != -1 && specialFormat != 0)
                _dictInputs[OptionType.Measurements].SetInitValue(measurements.PixelToCentimeter());
            //spacing panel
            _dictInputs[OptionType.SpacingBeforePara].SetInitValue(spacingBeforePara.PixelToPound());
            _dictInputs[OptionType.SpacingAfterPara].SetInitValue(spacingAfterPara.PixelToPound());
            int formatValue = (int)lineSpacingFormat;
            // The stored line-spacing format maps onto the five dropdown entries: formats 3, 4 and
            // 6 show as "multiple" (index 4), format 5 shows as "fixed value" (index 3), and
            // formats 0 to 2 keep their own index. For example, format 6 loads as index 4.
            int lineIndex = (formatValue == 3 || formatValue == 4 || formatValue == 6) ? 4 : (formatValue == 5 ? 3 : formatValue);
            _dictDropdowns[OptionType.RowSpacing].SetValue(lineIndex);
            if (lineIndex == 3)
            {
                _cacheIndex = 3;
                _cacheFixedValue = lineSpacing;
                // A fixed line spacing is stored in pixels and shown converted through
                // PixelToPound.
                _dictInputs[OptionType.SetupValue].SetInitValue(_cacheFixedValue.PixelToPound());
            }
            else if (lineIndex == 4)
            {
                _cacheIndex = 4;
                // The multiple is the stored pixel spacing divided by the current base line
                // spacing. A stored 0 falls back to 3 so the division never yields a zero factor.
                _cacheMultiple = lineSpacing == 0 ? 3f : lineSpacing / _lineSpcacePixelVal;
                // For example, a stored spacing of 30 with a base of 20 shows the multiple 1.5.
                _dictInputs[OptionType.SetupValue].SetInitValue(_cacheMultiple);
            }
            // Values set while loading must not count as user changes, so the change list is
            // cleared last.
            _changeValueOption.Clear();
        }
        /// <summary>
        /// 保存选中文本段落属性
        /// </summary>
        private void SaveParagraphSetup()
        {
            // Nothing is written, and no undo step is recorded, unless the user touched at least
            // one option.
            if (_changeValueOption.Count == 0)
                return;
            //对齐方式
            int allignTypeValue = _dictDropdowns[OptionType.AllignType].value;
            //文本之前
            float indentBeforeLineValue = _dictInputs[OptionType.IndentBeforeText].value < 0 ? _dictInputs[OptionType.IndentBeforeText].value : _dictInputs[OptionType.IndentBeforeText].value.CentimeterToPixel();
            //特殊格式
            int specialFormatValue = _dictDropdowns[OptionType.SpecialFormat].value;
            //度量值
            float measurementsValue = specialFormatValue == 0 ? 0f : _dictInputs[OptionType.Measurements].value.CentimeterToPixel();
            //段前
            float spacingBeforeParaValue = _dictInputs[OptionType.SpacingBeforePara].value < 0 ? _dictInputs[OptionType.SpacingBeforePara].value : _dictInputs[OptionType.SpacingBeforePara].value.PoundToPixel();
            //段后
            float spacingAfterParaValue = _dictInputs[OptionType.SpacingAfterPara].value < 0 ? _dictInputs[OptionType.SpacingAfterPara].value : _dictInputs[OptionType.SpacingAfterPara].value.PoundToPixel();
            //行距
            int rowSpacingIndex = _dictDropdowns[OptionType.RowSpacing].value;
            // The dropdown index is kept here because rowSpacingIndex is turned into a stored
            // format on the next line and may be changed again below.
            int tempIndex = rowSpacingIndex;
            // This is the reverse of the load mapping: dropdown index 3 (fixed value) is saved as
            // format 5 and index 4 (multiple) as format 6. Indices 0 to 2 pass through unchanged.
            rowSpacingIndex = rowSpacingIndex == 3 ? 5 : (rowSpacingIndex == 4 ? 6 : rowSpacingIndex);
            //设置值
            float setupValueValue = _dictInputs[OptionType.SetupValue].value;
            // A fixed value is entered in points and converted to pixels. Every other choice is a
            // multiple of the base line spacing. For example, a multiple of 1.5 with a base of 20
            // pixels saves 30.
            float mixupValue = rowSpacingIndex == 5 ? setupValueValue.PoundToPixel() : (_lineSpcacePixelVal * setupValueValue);
            // A "multiple" whose factor equals a preset is stored as that preset's format instead
            // of 6. A factor of 2.5 becomes format 3, which the load mapping shows again as
            // "multiple".
            if (tempIndex == 4)
            {
                // For example, a multiple of 2 is saved as format 2 with a spacing of twice the
                // base. The next load shows it as the double preset, not as multiple.
                if (setupValueValue == 1f) { rowSpacingIndex = 0; }
                else if (setupValueValue == 1.5f) { rowSpacingIndex = 1; }
                else if (setupValueValue == 2f) { rowSpacingIndex = 2; }
                else if (setupValueValue == 2.5f) { rowSpacingIndex = 3; }
            }
            // These log lines only trace the values about to be applied.
            LogHelper.Log("当前值：对齐方式：" + allignTypeValue, LogHelper.LogType.Normal);
            LogHelper.Log("文本之前：" + indentBeforeLineValue + ", 特殊格式：" + specialFormatValue + ", 度量值：" + measurementsValue, LogHelper.LogType.Normal);
            LogHelper.Log("段前:" + spacingBeforeParaValue + ", 段后：" + spacingAfterParaValue + ", 行距：" + rowSpacingIndex + ", 设置值:" + mixupValue, LogHelper.LogType.Normal);

            // This object only carries values. Indent and paragraph spacing that are negative pass
            // through unconverted, and only special format 0 forces the measurement to 0.
            // SetParagraphExtend copies fields from it onto each selected paragraph.
            ParagraphExtend paragrphExtend = new ParagraphExtend();
            paragrphExtend.justify = (Justify)allignTypeValue;
            paragrphExtend.paddingLeft = indentBeforeLineValue;
            paragrphExtend.specialFormatType = (SpecialFormat)specialFormatValue;
            paragrphExtend.measurementsValue = measurementsValue;
            paragrphExtend.beforeParagraphLineSpacing = spacingBeforeParaValue;
            paragrphExtend.afterParagraphLineSpacing = spacingAfterParaValue;
            paragrphExtend.lineSpacingFormat = (LineSpacingFormat)rowSpacingIndex;
            paragrphExtend.lineSpacing = mixupValue;
            SetParagraphExtend(paragrphExtend);
        }

        /// <summary>
        /// The selection is collected again here instead of reusing the one from RefreshPanel. When
        /// no paragraph is selected, nothing changes and no undo record is started.
        /// </summary>
        private void SetParagraphExtend(ParagraphExtend paragrphExtend)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = Container.Resolve<TextSelection>().CollectEditItemText();
            List<Paragraph> listOfSelectedParagraphs = ParagraphUtility.GetSelectParagraph(editItemTexts.Values.ToList());
            if (listOfSelectedParagraphs.Count > 0)
            {
                UndoRedoItemTextModify undoRedo;
                // The undo record must start before the paragraphs are changed so it captures
                // their prior state.
                OnStartChangeTextProperty(editItemTexts, true, out undoRedo);

                // Each paragraph's own paragraphExtend is modified in place.
                for (int i = 0; i < listOfSelectedParagraphs.Count; i++)
                {
                    Paragraph paragraph = listOfSelectedParagraphs[i];
                    // Only options the user changed are copied, so paragraphs with different
                    // settings keep their untouched properties.
                    if (OptionIsValueChanged(OptionType.AllignType))
                    {
                        paragraph.paragraphExtend.justify = paragrphExtend.justify;
                    }
                    if (OptionIsValueChanged(OptionType.IndentBeforeText))
                    {
                        paragraph.paragraphExtend.paddingLeft = paragrphExtend.paddingLeft;
                    }
                    // A change to the special format also writes the measurement, because format 0
                    // forces it to 0.
                    if (OptionIsValueChanged(OptionType.SpecialFormat))
                    {
                        paragraph.paragraphExtend.specialFormatType = paragrphExtend.specialFormatType;
                        paragraph.paragraphExtend.measurementsValue = paragrphExtend.measurementsValue;
                    }
                    if (OptionIsValueChanged(OptionType.Measurements))
                    {
                        // When both SpecialFormat and Measurements changed, the measurement is
                        // written twice with the same value.
                        paragraph.paragraphExtend.measurementsValue = paragrphExtend.measurementsValue;
                    }
                    if (OptionIsValueChanged(OptionType.SpacingBeforePara))
                    {
                        paragraph.paragraphExtend.beforeParagraphLineSpacing = paragrphExtend.beforeParagraphLineSpacing;
                    }
                    if (OptionIsValueChanged(OptionType.SpacingAfterPara))
                    {
                        paragraph.paragraphExtend.afterParagraphLineSpacing = paragrphExtend.afterParagraphLineSpacing;
                    }
                    // The format and the spacing value always travel together, since the value's
                    // meaning depends on the format.
                    if (OptionIsValueChanged(OptionType.RowSpacing) || OptionIsValueChanged(OptionType.SetupValue))
                    {
                        paragraph.paragraphExtend.lineSpacingFormat = paragrphExtend.lineSpacingFormat;
                        paragraph.paragraphExtend.lineSpacing = paragrphExtend.lineSpacing;
                    }
                }
                // This relayouts the text and closes the undo record. The operation, the page
                // snapshot and the change callback happen only when the record reports a real
                // change.
                OnEndChangeTextProperty(editItemTexts, undoRedo);
            }
        }

        /// <summary>
        /// When recodeChange is false the out value is null, and OnEndChangeTextProperty then only
        /// relayouts without touching the undo history. The only call here passes true.
        /// </summary>
        private void OnStartChangeTextProperty(Dictionary<BaseInstance, List<ItemText>> editItemTexts, bool recodeChange, out UndoRedoItemTextModify undoRedo)
        {
            undoRedo = null;

            if (recodeChange)
            {
                undoRedo = new UndoRedoItemTextModify();
                undoRedo.StartRecord(editItemTexts);
            }
        }

        /// <summary>
        /// The text containers are updated whether or not a record exists. A snapshot is skipped
        /// when no file is open, and the change callback is skipped when no listener is attached.
        /// </summary>
        private void OnEndChangeTextProperty(Dictionary<BaseInstance, List<ItemText>> editItemTexts, UndoRedoItemTextModify undoRedo)
        {
            Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            if (undoRedo != null)
            {
                undoRedo.EndRecord();
                if (undoRedo.IsVaild())
                {
                    UndoRedoManager.Instance.AddOperation(undoRedo);

                    if (FileManager.Instance.CurrentFile != null) SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                    if (Text3DUtility.onDlgParagraphTextChange != null) { Text3DUtility.onDlgParagraphTextChange(); }
                }
            }
        }

        /// <summary>
        /// It writes to label and dropdown fields bound in CompoentRegister, so it depends on that
        /// binding having run.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            _txtTitle.text = MultiLanguageDef.Common_Paragraph;
            _txtSetupCommonTitle.text = MultiLanguageDef.Paragraph_Common;
            _txtSetupCommonOption.text = MultiLanguageDef.Paragraph_Alignment + ":";
            _txtSetupIndentationTitle.text = MultiLanguageDef.Paragraph_Indentation;
            _txtSetupIndentationOption0.text = MultiLanguageDef.Paragraph_BeforeText + ":";
            _txtSetupIndentationOption1.text = MultiLanguageDef.Paragraph_SpecailFormat + ":";
            _txtSetupIndentationOption2.text = MultiLanguageDef.Paragraph_Metric + ":";
            _txtSetupSpacingTitle.text = MultiLanguageDef.Paragraph_Spacing;
            _txtSetupSpacingOption0.text = MultiLanguageDef.Paragraph_Before + ":";
            _txtSetupSpacingOption1.text = MultiLanguageDef.Paragraph_LineSpacing + ":";
            _txtSetupSpacingOption2.text = MultiLanguageDef.Paragraph_Setting + ":";
            _txtSetupSpacingOption3.text = MultiLanguageDef.Paragraph_After + ":";
            _txtBtnOk.text = MultiLanguageDef.Common_Confirm;
            _txtBtnCancel.text = MultiLanguageDef.Common_Cancel;
            //alignType
            if (_alignType.options.Count == 5)
            {
                // The option order here fixes what each alignment index means. LoadParagraphSetup
                // and SaveParagraphSetup cast those indices to and from Justify.
                _alignType.options[0].text = MultiLanguageDef.Paragraph_AlignLeft;
                _alignType.options[1].text = MultiLanguageDef.Paragraph_AlignRight;
                _alignType.options[2].text = MultiLanguageDef.Paragraph_AlignBoth;
                _alignType.options[3].text = MultiLanguageDef.Paragraph_Center;
                _alignType.options[4].text = MultiLanguageDef.Paragraph_Scattered;
                // Option labels are translated only when the dropdown has the expected count. The
                // caption is refreshed because it does not update on its own.
                _alignType.captionText.text = _alignType.options[_alignType.value].text;
            }
            if (_specialFormat.options.Count == 3)
            {
                // Index 0 is the no-format entry, for which the SpecialFormat handler clears and
                // locks the measurement field.
                _specialFormat.options[0].text = MultiLanguageDef.Paragraph_No;
                _specialFormat.options[1].text = MultiLanguageDef.Paragraph_IndentationFirstLine;
                _specialFormat.options[2].text = MultiLanguageDef.Paragraph_HangingIndentation;
                _specialFormat.captionText.text = _specialFormat.options[_specialFormat.value].text;
            }
            if (_rowSpacing.options.Count == 5)
            {
                // These five entries match the index mapping in LoadParagraphSetup and
                // SaveParagraphSetup, where index 3 is fixed value and index 4 is multiple.
                _rowSpacing.options[0].text = MultiLanguageDef.Paragraph_SingleRowSpacing;
                _rowSpacing.options[1].text = MultiLanguageDef.Paragraph_OneHalfLineSpacing;
                _rowSpacing.options[2].text = MultiLanguageDef.Paragraph_DoubleLineSpacing;
                _rowSpacing.options[3].text = MultiLanguageDef.Paragraph_FixedValue;
                _rowSpacing.options[4].text = MultiLanguageDef.Paragraph_MultiLineSpacing;
                _rowSpacing.captionText.text = _rowSpacing.options[_rowSpacing.value].text;
            }
            // Each section title's background is resized to fit the translated title.
            AutoUpdateTitle(_txtSetupCommonTitle);
            AutoUpdateTitle(_txtSetupIndentationTitle);
            AutoUpdateTitle(_txtSetupSpacingTitle);
            // The setters are rebuilt after a language change, probably so the unit labels use the
            // new language. The SetupValue setter is only added when missing, so it keeps its mode
            // settings.
            LineTextAttributeSetter();
            LineAttributeSetter();
        }

        /// <summary>
        /// For example, a title with a preferred width of 101 gives 102 plus 16, or 118, while 100
        /// gives 116. A fractional width such as 101.5 has a remainder other than 1 and is not
        /// rounded.
        /// </summary>
        private void AutoUpdateTitle(Text titleText)
        {
            if (titleText != null)
            {
                RectTransform parentRect = titleText.transform.parent.GetComponent<RectTransform>();
                if (parentRect != null)
                {
                    // An odd preferred width is rounded up to even before the padding is added.
                    parentRect.sizeDelta = new Vector2((titleText.preferredWidth % 2f == 1f ? titleText.preferredWidth + 1f : titleText.preferredWidth) + width_Title, parentRect.sizeDelta.y);
                }
            }
        }

        /// <summary>
        /// Registered on the title object in CompoentRegister.
        /// </summary>
        private void OnDragTitle(PointerEventData eventData)
        {
            // The panel follows the pointer by the drag delta in its anchored position.
            this._containerRT.anchoredPosition += eventData.delta;
        }
        #endregion

        #region Overrider IModal
        /// <summary>
        /// Called from OnEnter once the panel has been filled.
        /// </summary>
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        /// <summary>
        /// Called from OnExit after the setters are reset, ending the registration made on enter.
        /// </summary>
        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
        #endregion

        /// <summary>
        /// Each option is recorded once, and only the options in this list are applied on save.
        /// </summary>
        private void SetOptionValueChange(OptionType type)
        {
            // Because duplicates are skipped, the list never holds more than one entry for each
            // OptionType.
            if (!_changeValueOption.Contains(type))
            {
                _changeValueOption.Add(type);
            }
        }

        /// <summary>
        /// The list holds at most eight entries, one per OptionType, so this lookup is a short
        /// linear scan.
        /// </summary>
        private bool OptionIsValueChanged(OptionType type)
        {
            return _changeValueOption.Contains(type);
        }
    }
}
