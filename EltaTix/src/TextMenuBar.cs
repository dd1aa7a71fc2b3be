namespace EltaTix
{
    using Autofac;
    using PRIRAVEXCommon;
    using GalroRo;
    using SylaTec;
    using SylaTec.LO;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.Form.Drag;
    using PriviZo.Form.Events;
    using PriviZo.FlyingText3D;
    using PriviZo.FlyingText3D.ItemText;
    using PriviZo.Snapshot;
    using PriviZo.Statistic;
    using PriviZo.UndoRedo;
    using EltaTix.CursorSystem;
    using EltaTix.UndoRedoOperations;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    /// <summary>
    /// A MenuBarBase panel whose control state is rebuilt from the selection on every refresh
    /// rather than updated step by step; CurrentTextSetting holds the last values read or chosen,
    /// and the commit handlers compare new input against it.
    /// </summary>
    internal sealed class TextMenuBar : MenuBarBase
    {
        /// <summary>
        /// Optional callbacks raised through CallStartOperation and CallEndOperation. Start fires
        /// when a dropdown is clicked, when a dropdown list opens or when the colour dialog opens.
        /// End fires when a list closes or when the colour dialog finishes, so an owner can bracket
        /// the whole interaction.
        /// </summary>
        public UnityEngine.Events.UnityAction StartOperation;
        public UnityEngine.Events.UnityAction EndOperation;
        private TextInputDropDown _dropdownFontType;
        private InputField _inputFontType;
        private TextInputDropDown _dropdownFontSize;
        private InputField _inputFontSize;
        private TextDropdown _dropdownTextDirection;
        private TextDropdown _dropdownKerning;
        private TextDropdown _dropdownChangeCase;

        private Button _btnIncreaseFontSize;//增大字号
        private Button _btnDecreaseFontSize;//缩小字号
        private Button _btnBold;//加粗
        private Button _btnItalic;//斜体
        private Button _btnShadow;//阴影
        private Button _btnUnderline;//下划线
        private Button _btnStrike;//删除线
        private Button _btnClearStyle;//清除格式
        private Button _btnFonColor;//字体颜色
        private Image _imgFontColor;//字体颜色image

        /// <summary>
        /// Font names in the order they were added to _dropdownFontType; used for exact Contains
        /// checks on commit and for prefix matching in MatchItem, so it must stay in step with the
        /// dropdown options.
        /// </summary>
        private List<string> _fontStyleOptions = new List<string>();
        /// <summary>
        /// Description strings of every FontSizeEnum value; a typed size found in this list gets
        /// its list item highlighted, and one not found clears the list's current choice before
        /// opening.
        /// </summary>
        private List<string> _fontSizeOptions = new List<string>();
        /// <summary>
        /// The prefix the user actually typed in the font input, without any auto-completed tail;
        /// OnInputFieldFontStyleValueChange compares lengths against it to tell typing from
        /// deleting.
        /// </summary>
        private string _preInputText = string.Empty;

        /// <summary>
        /// True from a pointer press on the font or size input until the end of the frame in which
        /// that input's edit is committed; exposed statically so code outside this panel can check
        /// it.
        /// </summary>
        public static bool IsInputing
        {
            get { return TextMenuBar._isInputing; }
        }

        private static bool _isInputing = false;//正在输入状态
        /// <summary>
        /// Set while a hover preview is applied; RefreshPanel skips its text part while it is true,
        /// so preview values are neither shown as the selection's real state nor reset by the
        /// refresh.
        /// </summary>
        private bool _isPreview = false;//正在预览
        /// <summary>
        /// Whether the colour dialog already existed when the colour button was pressed; if so, the
        /// click that follows does not open it again.
        /// </summary>
        private bool _isMouseDownColor = false;
        /// <summary>
        /// Snapshot taken before a preview or before the colour dialog opens, restored on cancel;
        /// one field serves every preview, so a new preview replaces the previous snapshot.
        /// </summary>
        private List<TextPreviewHelper.RecordInfo> _tempRecordInfo = null;
        /// <summary>
        /// Set when the size dropdown is clicked and cleared when a list value is chosen; while
        /// set, 3D text value changes do not refresh the panel and committed sizes are not counted
        /// as size-choice statistics.
        /// </summary>
        private bool _isDropdownOpening = false;

        #region internal callback & unity enent method
        /// <summary>
        /// Finds each control under the panel by its child path, wires its events and fills the
        /// option lists. The refresh code later removes and re-adds exactly the listeners added
        /// here, so a handler renamed in one place must be renamed in both.
        /// </summary>
        protected override void OnInitialise()
        {
            base.OnInitialise();

            Transform transformRoot = transform;

            _dropdownFontType = transformRoot.FindDeepChildComponent<TextInputDropDown>("UITextFontStyle", true);
            // Font list items use the OS font for their labels and the list keeps recent choices;
            // the size list below turns both off.
            _dropdownFontType.UseOSFont = true;
            _dropdownFontType.onValueChanged.AddListener(OnTextFontStyleDropdownValueChange);
            _dropdownFontType.onPreview.AddListener(OnTextFontStyleDropdownPreview);
            _dropdownFontType.onCancelPreview.AddListener(OnCancelTextFontStyleDropdownPreview);
            // The list show and hide events bracket an operation and raise the input and dropdown
            // above all other UI while the list is open.
            _dropdownFontType.OnShowDropDownList += this.OnTextFontStyleDropdownListShow;
            _dropdownFontType.OnPrevOpenList += this.OnTextFontStylePrevOpenList;
            _dropdownFontType.OnHideDropDownList += this.OnTextFontStyleDropdownListHide;

            _inputFontType = transformRoot.FindDeepChildComponent<InputField>("UITextFontStyle/InputField", true);
            _inputFontType.onValueChanged.AddListener(this.OnInputFieldFontStyleValueChange);
            _inputFontType.onEndEdit.AddListener(this.OnInputFieldFontStyleCommit);
            // Pointer listeners switch the cursor to the text-input style on hover and set
            // IsInputing on press.
            PointerEnterEventListener.Get(_inputFontType.gameObject).AddListener(this.OnPointerEnterTextFontTypeInput);
            PointerDownEventListener.Get(_inputFontType.gameObject).AddListener(this.OnPointerDownTextFontTypeInput);
            PointerExitEventListener.Get(_inputFontType.gameObject).AddListener(this.OnPointerExitTextFontTypeInput);

            if (_dropdownFontType != null)
            {
                _dropdownFontType.ClearOptions();
                if (FlyingText.FontInfo != null)
                {
                    // Each font name from FlyingText.FontInfo becomes one option, in that
                    // collection's enumeration order, and is mirrored into _fontStyleOptions.
                    foreach (var kv in FlyingText.FontInfo)
                    {
                        _fontStyleOptions.Add(kv.Key);
                        _dropdownFontType.AddOptions(new List<Dropdown.OptionData>() { new Dropdown.OptionData(kv.Key) });
                    }
                }
                // The input starts on the default font name until the first refresh replaces it.
                _inputFontType.text = Text3DSetting.FontName;
            }
            _preInputText = string.Empty;

            // The size control mirrors the font control but uses plain option labels, keeps no
            // recent list, and its pointer click also sets _isDropdownOpening.
            _dropdownFontSize = transformRoot.FindDeepChildComponent<TextInputDropDown>("UITextFontSize", true);
            _dropdownFontSize.UseOSFont = false;
            _dropdownFontSize.onValueChanged.AddListener(this.OnTextFontSizeDropdownValueChange);
            _dropdownFontSize.EnableSaveRecentFontStyle = false;
            _dropdownFontSize.onPreview.AddListener(this.OnTextFontSizeDropdownPreview);
            _dropdownFontSize.onCancelPreview.AddListener(this.OnCancelTextFontSizeDropdownPreview);
            _dropdownFontSize.OnShowDropDownList += this.OnTextFontSizeDropdownListShow;
            _dropdownFontSize.OnPrevOpenList += this.OnFontSizePrevOpenList;
            _dropdownFontSize.OnHideDropDownList += this.OnTextFontSizeDropdownListHide;
            PointerClickEventListener.Get(_dropdownFontSize.gameObject).AddListener(this.OnFontSizeDropdownOpen);

            _inputFontSize = transformRoot.FindDeepChildComponent<InputField>("UITextFontSize/InputField", true);
            // Two end-edit listeners run for every size commit: the first validates and applies
            // the size, the second only records the typed text as a statistic.
            _inputFontSize.onEndEdit.AddListener(this.OnInputFieldFontSizeCommit);
            _inputFontSize.onValueChanged.AddListener(this.OnInputFieldFontSizeValueChange);
            _inputFontSize.onEndEdit.AddListener(this.OnInputFieldFontSizeValueEnd);
            PointerEnterEventListener.Get(_inputFontSize.gameObject).AddListener(this.OnPointerEnterTextFontSizeInput);
            PointerDownEventListener.Get(_inputFontSize.gameObject).AddListener(this.OnPointerDownTextFontSizeInput);
            PointerExitEventListener.Get(_inputFontSize.gameObject).AddListener(this.OnPointerExitTextFontSizeInput);

            if (_dropdownFontSize != null)
            {
                _dropdownFontSize.ClearOptions();
                // Options follow the declaration order of FontSizeEnum and show each value's
                // description; the value handlers cast a chosen index back to FontSizeEnum and
                // parse its description to get the size.
                foreach (FontSizeEnum sizes in System.Enum.GetValues(typeof(FontSizeEnum)))
                {
                    _fontSizeOptions.Add(sizes.GetDescription());
                    _dropdownFontSize.options.Add(new Dropdown.OptionData(sizes.GetDescription()));
                }
            }
            _btnIncreaseFontSize = this.BindButton("BtnIncreaseFontSize", this.OnIncreaseFontSize);
            _btnDecreaseFontSize = this.BindButton("BtnDecreaseFontSize", this.OnDecreaseFontSize);

            // Direction and case pass their handler for both listener kinds, so choosing the item
            // that is already shown still applies it; kerning passes null for the second.
            this.BindTextDropDown(ref _dropdownTextDirection, "DropdownFontDirection", this.OnFontDirectionValueChanged, this.OnFontDirectionValueChanged);
            if (_dropdownTextDirection != null)
            {
                _dropdownTextDirection.onCreatePanel.AddListener(this.OnCreateFontDirectionPanel);
                _dropdownTextDirection.onPreview.AddListener(this.OnPreviewFontDirection);
                _dropdownTextDirection.onCancelPreview.AddListener(this.OnCancelPreviewFontDirection);
                _dropdownTextDirection.ClearOptions();
                // Option order matters: the chosen index is cast straight to TextDirection, and
                // RefreshPanel writes the selection's direction back as an index.
                _dropdownTextDirection.options.Add(new Dropdown.OptionData(MultiLanguageDef.HorizontalLayout));
                _dropdownTextDirection.options.Add(new Dropdown.OptionData(MultiLanguageDef.VerticalLayout));
            }

            this.BindTextDropDown(ref _dropdownKerning, "DropdownKerning", this.OnKerningValueChanged, null);
            if (_dropdownKerning != null)
            {
                _dropdownKerning.onPreview.AddListener(this.OnPreviewKerning);
                _dropdownKerning.onCancelPreview.AddListener(this.OnCancelPreviewKerning);
                _dropdownKerning.ClearOptions();
                // Five options whose index is cast to CharacterSpacingType by the kerning handlers
                // and recomputed from the spacing in DealTextEffect, so this order must match
                // both.
                _dropdownKerning.options.Add(new Dropdown.OptionData(MultiLanguageDef.CHARACTER_VERYTIGHT));
                _dropdownKerning.options.Add(new Dropdown.OptionData(MultiLanguageDef.CHARACTER_CLOSETOGHTER));
                _dropdownKerning.options.Add(new Dropdown.OptionData(MultiLanguageDef.CHARACTER_RULE));
                _dropdownKerning.options.Add(new Dropdown.OptionData(MultiLanguageDef.CHARACTER_SPARSE));
                _dropdownKerning.options.Add(new Dropdown.OptionData(MultiLanguageDef.CHARACTER_VERYLOOSE));
            }

            this.BindTextDropDown(ref _dropdownChangeCase, "DropdownChangeCase", this.OnChangeCaseValueChanged, this.OnChangeCaseValueChanged);
            if (_dropdownChangeCase != null)
            {
                _dropdownChangeCase.onPreview.AddListener(this.OnPreviewChangeCase);
                _dropdownChangeCase.onCancelPreview.AddListener(this.OnCancelPreviewChangeCase);
                _dropdownChangeCase.ClearOptions();
                // The chosen index is cast to RichTextChangeCaseType by the case handlers, so this
                // order must follow that enum.
                _dropdownChangeCase.options.Add(new Dropdown.OptionData(MultiLanguageDef.UpperFirstLetter));
                _dropdownChangeCase.options.Add(new Dropdown.OptionData(MultiLanguageDef.LowerAllLetter));
                _dropdownChangeCase.options.Add(new Dropdown.OptionData(MultiLanguageDef.UpperAllLetter));
                _dropdownChangeCase.options.Add(new Dropdown.OptionData(MultiLanguageDef.UpperFirstLetterPerWord));
                _dropdownChangeCase.options.Add(new Dropdown.OptionData(MultiLanguageDef.UpperLowerConvert));
            }

            _btnBold = this.BindButton("BtnBold", this.OnBtnBold);
            _btnItalic = this.BindButton("BtnItalic", this.OnBtnItalic);
            _btnUnderline = this.BindButton("BtnUnderline", this.OnBtnUnderline);
            _btnStrike = this.BindButton("BtnStrike", this.OnBtnStrike);
            _btnShadow = this.BindButton("BtnShadow", this.OnBtnShadow);
            _btnClearStyle = this.BindButton("BtnClearStyle", this.OnBtnClearStyle);
            // The colour button also gets pointer down and up listeners, which tell a click that
            // should open the colour dialog from one made while the dialog is already open.
            _btnFonColor = this.BindButton("SelectColor", this.OnFontSetFontColor);
            if (_btnFonColor != null)
            {
                PointerDownEventListener.Get(_btnFonColor.gameObject).AddListener(this.OnMouseDownColor);
                PointerUpEventListener.Get(_btnFonColor.gameObject).AddListener(this.OnMouseUpColor);
            }
            _imgFontColor = transformRoot.FindDeepChildComponent<Image>("SelectColor/Image", true);
        }

        /// <summary>
        /// Subscribes to input, form cell, shortcut and note events, then refreshes once so the
        /// controls match the selection that exists when the panel appears.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            Text3DInputUtility.Instance.AddEnterEditListener(this.OnEnterEditText);
            Text3DInputUtility.Instance.AddEditEndListener(this.OnEndEditText);
            Text3DInputUtility.Instance.AddCaretPositionChangeListener(this.OnTextCaretPositionChange);
            Text3DInputUtility.Instance.AddSelectChangeListener(this.OnTextSelectChange);
            Text3DInputUtility.Instance.AddValueChangeListener(this.On3DTextValueChanged);
            FormEventManager.Instance.AddSelectCellChangeListener(this.OnFormSelectCellChange);
            this.RefreshPanel();
            // These static events outlive the panel, so OnDisable must remove exactly these
            // handlers to stop a disabled panel from refreshing.
            Text3DUtility.onShortcutKeyTextChange += this.OnShortcutKeyTextChange;
            NoteModel.OnNoteTextChange += this.OnShortcutKeyNoteChange;
            NoteNarrowModel.OnNoteTextChange += this.OnShortcutKeyNoteChange;
        }

        /// <summary>
        /// Removes every subscription made in OnEnable, in the same set, so enabling again does not
        /// register handlers twice.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            Text3DInputUtility.Instance.RemoveEnterEditListener(this.OnEnterEditText);
            Text3DInputUtility.Instance.RemoveEditEndListener(this.OnEndEditText);
            Text3DInputUtility.Instance.RemoveCaretPositionChangeListener(this.OnTextCaretPositionChange);
            Text3DInputUtility.Instance.RemoveSelectChangeListener(this.OnTextSelectChange);
            Text3DInputUtility.Instance.RemoveValueChangeListener(this.On3DTextValueChanged);
            FormEventManager.Instance.RemoverSelectCellChangeListener(this.OnFormSelectCellChange);
            Text3DUtility.onShortcutKeyTextChange -= this.OnShortcutKeyTextChange;
            NoteModel.OnNoteTextChange -= this.OnShortcutKeyNoteChange;
            NoteNarrowModel.OnNoteTextChange -= this.OnShortcutKeyNoteChange;
        }

        private void OnShortcutKeyTextChange()
        {
            this.RefreshPanel();
        }

        /// <summary>
        /// When the note or narrow note panel is open and in its editing mode, a note text change
        /// ends any preview state first, so the refresh that follows is not skipped.
        /// </summary>
        private void OnShortcutKeyNoteChange()
        {
            if (NoteModel.NotePanel.Root != null && NoteModel.NotePanel.Root.gameObject.activeSelf)
            {
                if (NoteModel.NotePanel.IsEnterNote)
                {
                    _isPreview = false;
                }
            }

            if (NoteNarrowModel.NoteNarrowPanel.Root != null && NoteNarrowModel.NoteNarrowPanel.Root.gameObject.activeSelf)
            {
                if (NoteNarrowModel.NoteNarrowPanel.IsEnterNoteNarrow)
                {
                    _isPreview = false;
                }
            }
            this.RefreshPanel();
        }

        /// <summary>
        /// Looks up a TextDropdown child by name and wires its listeners; either action may be
        /// null. Every dropdown bound here also starts an operation on pointer click through
        /// OnOpenDropdown.
        /// </summary>
        private void BindTextDropDown(ref TextDropdown dropDown, string dropDownName, UnityEngine.Events.UnityAction<int> chooseValueAction, UnityEngine.Events.UnityAction<int> noneValueAction)
        {
            dropDown = transform.FindDeepChildComponent<TextDropdown>(dropDownName, true);
            if (dropDown != null)
            {
                if (chooseValueAction != null)
                {
                    dropDown.AddChooseValueListener(chooseValueAction);
                }
                if (noneValueAction != null)
                {
                    dropDown.AddNonValueChangedListener(noneValueAction);
                }
                PointerClickEventListener.Get(dropDown.gameObject).AddListener(this.OnOpenDropdown);
            }
        }

        /// <summary>
        /// Coroutine that refreshes at the end of the frame, used after text editing ends so the
        /// refresh reads the state left once the rest of that frame's handling has run.
        /// </summary>
        private IEnumerator DelayRefreshPanel()
        {
            yield return new WaitForEndOfFrame();
            this.RefreshPanel();
        }

        /// <summary>
        /// Rebuilds every control from the current edit selection. With nothing selected, the
        /// controls show defaults and are disabled. Otherwise they show the rich tags shared by all
        /// selected text, and only the functions the selection supports are enabled.
        /// </summary>
        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            // The base refresh still runs during a preview; only the text-specific part is
            // skipped.
            if (_isPreview) return;

            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();

            // DealTextEffect fills the size and font inputs with the defaults, and
            // InteractableAll(false) then blanks both, so with no selection the inputs end up
            // empty.
            if (editItemTexts.Count == 0)
            {
                DealTextEffect(null);
                this.InteractableAll(false);
            }
            else
            {
                // GetMultiItemTextSameRichTag supplies only the tags common to the whole
                // selection, so a property that differs between characters is absent and shows as
                // off or blank.
                DealTextEffect(editItemTexts.GetMultiItemTextSameRichTag());
                this.InteractableAll(editItemTexts.GetMenuBarSupportFunc());

                bool hasOtherValue = false;
                TextDirection tableDirection = TextDirection.Horizontal;
                foreach (var kv in editItemTexts)
                {
                    for (int i = 0; i < kv.Value.Count; i++)
                    {
                        if (hasOtherValue)
                        {
                            if (tableDirection != kv.Value[i].TextDirection)
                            {
                                break;
                            }
                        }
                        else
                        {
                            hasOtherValue = false;
                            tableDirection = kv.Value[i].TextDirection;
                        }
                    }
                }

                // The listener is detached while the index is written, so showing the direction
                // does not apply it as an edit.
                if (_dropdownTextDirection != null)
                {
                    _dropdownTextDirection.RemoveValueChangeListener();
                    _dropdownTextDirection.value = (int)tableDirection;
                    _dropdownTextDirection.AddValueChangeListener();
                }
            }
        }

        /// <summary>
        /// Copies the shared rich tags into CurrentTextSetting and from there into the buttons,
        /// colour swatch, size, font and kerning controls. A null list means no selection and shows
        /// the default font and size. A list without a size or font tag means the selection is
        /// mixed, so that control shows nothing and the setting becomes 0 or an empty name.
        /// </summary>
        private void DealTextEffect(List<RichTagInfo> richTagList)
        {
            bool needSizeDeal = false;
            bool needFontDeal = false;

            // Toggles, font name and wordart are reset first, so any tag missing from the shared
            // list shows as off; colour, character spacing and depth are not reset here and keep
            // their previous values unless a tag sets them.
            CurrentTextSetting.Bold = false;
            CurrentTextSetting.Italic = false;
            CurrentTextSetting.Underline = false;
            CurrentTextSetting.Strike = false;
            CurrentTextSetting.Shadow = false;
            CurrentTextSetting.Sup = false;
            CurrentTextSetting.Sub = false;
            CurrentTextSetting.FontFamilyName = Text3DSetting.FontName;
            CurrentTextSetting.WordArtType = WordArtType.None;

            if (richTagList != null)
            {
                Color32 defaultColor = Text3DSetting.OutlineColor;
                for (int i = 0; i < richTagList.Count; i++)
                {
                    RichTagInfo tagInfo = richTagList[i];
                    switch (tagInfo.tagType)
                    {
                        case RichTextTagType.FontColor:
                            CurrentTextSetting.Color = ColorTool.HexToColor(tagInfo.tagValue);
                            break;
                        case RichTextTagType.FontSize:
                            // A size tag that does not parse leaves needSizeDeal false, so the
                            // size shows as mixed.
                            if (float.TryParse(tagInfo.tagValue, out float value))
                            {
                                CurrentTextSetting.Size = value;
                                needSizeDeal = true;
                            }
                            break;
                        case RichTextTagType.FontName:
                            needFontDeal = true;
                            // The stored font name is converted to the name used for the current
                            // language before it is looked up in the list.
                            CurrentTextSetting.FontFamilyName = FlyingText.ConvertToCurrentLanaguageFontName(tagInfo.tagValue);
                            break;
                        case RichTextTagType.Bold:
                            CurrentTextSetting.Bold = true;
                            break;
                        case RichTextTagType.Italic:
                            CurrentTextSetting.Italic = true;
                            break;
                        case RichTextTagType.Underline:
                            CurrentTextSetting.Underline = true;
                            break;
                        case RichTextTagType.Strike:
                            CurrentTextSetting.Strike = true;
                            break;
                        case RichTextTagType.Margin:
                            if (float.TryParse(tagInfo.tagValue, out float margin))
                            {
                                CurrentTextSetting.CharacterSpacing = margin;

                            }
                            break;
                        case RichTextTagType.Shadow:
                            CurrentTextSetting.Shadow = true;
                            break;
                        case RichTextTagType.Superscript:
                            CurrentTextSetting.Sup = true;
                            break;
                        case RichTextTagType.Subscript:
                            CurrentTextSetting.Sub = true;
                            break;
                        case RichTextTagType.Depth:
                            if (float.TryParse(tagInfo.tagValue, out float depth))
                            {
                                CurrentTextSetting.FontDepth = depth;
                            }
                            break;
                        case RichTextTagType.Wordart:
                            // The wordart tag holds the integer value of WordArtType.
                            if (int.TryParse(tagInfo.tagValue, out int value2))
                            {
                                CurrentTextSetting.WordArtType = (WordArtType)value2;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                needFontDeal = true;
                CurrentTextSetting.FontFamilyName = Text3DSetting.FontName;
                needSizeDeal = true;
                CurrentTextSetting.Size = Text3DSetting.FontSize;
            }

            this.SelectButton(_btnBold, CurrentTextSetting.Bold);
            this.SelectButton(_btnItalic, CurrentTextSetting.Italic);
            this.SelectButton(_btnUnderline, CurrentTextSetting.Underline);
            this.SelectButton(_btnStrike, CurrentTextSetting.Strike);
            this.SelectButton(_btnShadow, CurrentTextSetting.Shadow);
            if (_imgFontColor != null)
            {
                _imgFontColor.color = CurrentTextSetting.Color;
            }

            // The size controls' change listeners are detached while their values are written, so
            // showing the selection's size does not fire OnTextFontSizeDropdownValueChange or the
            // input handler and apply the size again.
            _dropdownFontSize.onValueChanged.RemoveListener(this.OnTextFontSizeDropdownValueChange);
            _dropdownFontSize.RemoveValueChangeListener();
            _inputFontSize.onValueChanged.RemoveListener(this.OnInputFieldFontSizeValueChange);
            if (needSizeDeal)
            {
                // The list item is found by matching the size's string form against FontSizeEnum
                // descriptions, so a size of 12 looks for the item described as 12; the input
                // always shows the exact value.
                _dropdownFontSize.RealValue = EnumUtility.GetIndexByDescription<FontSizeEnum>(CurrentTextSetting.Size.ToString());
                _inputFontSize.text = CurrentTextSetting.Size.ToString();
            }
            else
            {
                // Mixed sizes give no list item, an empty input and a Size of 0, which the size
                // commit compares against, so any valid typed size counts as a change.
                _dropdownFontSize.RealValue = -1;
                CurrentTextSetting.Size = 0;
                _inputFontSize.text = string.Empty;
            }
            _dropdownFontSize.onValueChanged.AddListener(this.OnTextFontSizeDropdownValueChange);
            _dropdownFontSize.AddValueChangeListener();
            _inputFontSize.onValueChanged.AddListener(this.OnInputFieldFontSizeValueChange);

            _dropdownFontType.onValueChanged.RemoveListener(this.OnTextFontStyleDropdownValueChange);
            _dropdownFontType.RemoveValueChangeListener();
            _inputFontType.onValueChanged.RemoveListener(this.OnInputFieldFontStyleValueChange);
            if (needFontDeal)
            {
                // Recent-font saving is switched off around the RealValue write, so showing the
                // selection's font is not stored as a recent choice.
                _dropdownFontType.EnableSaveRecentFontStyle = false;
                SharpFontInfo fontInfo = FlyingText.GetFont(CurrentTextSetting.FontFamilyName);
                // A font that FlyingText.GetFont does not find selects no list item, but its name
                // still appears in the input.
                _dropdownFontType.RealValue = fontInfo == null ? -1 : fontInfo.indexInList;
                _dropdownFontType.EnableSaveRecentFontStyle = true;
                _inputFontType.text = CurrentTextSetting.FontFamilyName;
            }
            else
            {
                _dropdownFontType.EnableSaveRecentFontStyle = false;
                _dropdownFontType.RealValue = -1;
                // Mixed fonts leave FontFamilyName empty; OnInputFieldFontStyleCommit uses that
                // empty name to tell a mixed selection from a uniform one when the input is
                // committed empty.
                CurrentTextSetting.FontFamilyName = string.Empty;
                _dropdownFontType.EnableSaveRecentFontStyle = true;
                _inputFontType.text = string.Empty;
            }
            _dropdownFontType.onValueChanged.AddListener(this.OnTextFontStyleDropdownValueChange);
            _dropdownFontType.AddValueChangeListener();
            _inputFontType.onValueChanged.AddListener(this.OnInputFieldFontStyleValueChange);

            if (_dropdownKerning != null)
            {
                _dropdownKerning.RemoveChooseValueListener(this.OnKerningValueChanged);
                // Spacing is stored in pixels and converted with PixelToPound before bucketing.
                // ConvertCharacterSpacing builds its values from -3, -1.5, 0, 3 and 6, and each
                // threshold sits 0.1 beyond one of the first four, so a small conversion error
                // keeps the same item. For example, -1.5 is above -2.9 and at most -1.4, giving
                // index 1, while 6 exceeds 3.1, giving index 4.
                float characterSpacing = ParagraphUnitConverter.PixelToPound(CurrentTextSetting.CharacterSpacing);
                if (characterSpacing <= -2.9f)
                {
                    _dropdownKerning.value = 0;
                }
                else if (characterSpacing <= -1.4f)
                {
                    _dropdownKerning.value = 1;
                }
                else if (characterSpacing <= 0.1f)
                {
                    _dropdownKerning.value = 2;
                }
                else if (characterSpacing <= 3.1f)
                {
                    _dropdownKerning.value = 3;
                }
                else
                {
                    _dropdownKerning.value = 4;
                }
                _dropdownKerning.AddChooseValueListener(this.OnKerningValueChanged);
            }

            // The case dropdown always shows no choice after a refresh because a case change acts
            // on the text content rather than being a kept property; all four listeners are
            // removed around the write so it fires nothing.
            if (_dropdownChangeCase != null)
            {
                _dropdownChangeCase.onPreview.RemoveListener(this.OnPreviewChangeCase);
                _dropdownChangeCase.onCancelPreview.RemoveListener(this.OnCancelPreviewChangeCase);
                _dropdownChangeCase.RemoveChooseValueListener(this.OnChangeCaseValueChanged);
                _dropdownChangeCase.RemoveNonValueChangedListener(this.OnChangeCaseValueChanged);
                _dropdownChangeCase.RealValue = -1;
                _dropdownChangeCase.onPreview.AddListener(this.OnPreviewChangeCase);
                _dropdownChangeCase.onCancelPreview.AddListener(this.OnCancelPreviewChangeCase);
                _dropdownChangeCase.AddChooseValueListener(this.OnChangeCaseValueChanged);
                _dropdownChangeCase.AddNonValueChangedListener(this.OnChangeCaseValueChanged);
            }
        }

        /// <summary>
        /// Passes the strings True and False as the FontSize value instead of a number; RichEffect
        /// receives them unchanged, and the change is recorded for undo.
        /// </summary>
        public void OnIncreaseFontSize()
        {
            this.SetRichEffect(RichTextTagType.FontSize, "True", true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextAdd]);
        }

        public void OnDecreaseFontSize()
        {
            this.SetRichEffect(RichTextTagType.FontSize, "False", true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextDec]);
        }

        /// <summary>
        /// Each style button toggles its tag across the selection through SetToggleRichEffect and
        /// then records a usage statistic.
        /// </summary>
        public void OnBtnBold()
        {
            this.SetToggleRichEffect(RichTextTagType.Bold);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TexBold]);
        }

        public void OnBtnItalic()
        {
            this.SetToggleRichEffect(RichTextTagType.Italic);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TexItalic]);
        }

        public void OnBtnUnderline()
        {
            this.SetToggleRichEffect(RichTextTagType.Underline);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextUnderline]);
        }

        public void OnBtnStrike()
        {
            this.SetToggleRichEffect(RichTextTagType.Strike);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextStrike]);
        }

        public void OnBtnShadow()
        {
            this.SetToggleRichEffect(RichTextTagType.Shadow);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextShadow]);
        }

        /// <summary>
        /// Clears all rich formatting as one undo step. While a 3D text input has focus, only the
        /// selected character range of each focused input is reset. Otherwise every selected text
        /// item has its RichInfo set to defaults and all its characters reset.
        /// </summary>
        public void OnBtnClearStyle()
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            this.OnStartChangeTextProperty(editItemTexts, true, out UndoRedoItemTextModify undoRedo);

            // isFocus means text is being edited in place, so only items whose FlyingText3DInput
            // reports focus are touched and other selected items are left as they are.
            if (Text3DInputUtility.Instance.isFocus)
            {
                for (int i = 0; i < editItemTexts.Count; i++)
                {
                    List<ItemText> selectTextItemList = editItemTexts.ElementAt(i).Value;

                    for (int j = 0; j < selectTextItemList.Count; j++)
                    {
                        ItemText currItemText = selectTextItemList[j];
                        if (currItemText == null)
                        {
                            continue;
                        }

                        FlyingText3DInput inputComp = currItemText.Root?.GetComponent<FlyingText3DInput>();
                        // Only the characters between the focused input's selection anchor and
                        // focus positions are reset.
                        if (inputComp != null && inputComp.IsFocus)
                        {
                            //选中部分的富文本效果还原。
                            ResetAllRichEffect(inputComp.ParagraphInfo.GetRangeCharInfos(inputComp.selectionAnchorPosition, inputComp.selectionFocusPosition));
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < editItemTexts.Count; i++)
                {
                    List<ItemText> selectTextItemList = editItemTexts.ElementAt(i).Value;

                    for (int j = 0; j < selectTextItemList.Count; j++)
                    {
                        ItemText currItemText = selectTextItemList[j];
                        if (currItemText == null)
                        {
                            continue;
                        }

                        // Both the item's own RichInfo and every character from 0 up to the text
                        // length are reset.
                        currItemText.RichInfo.SetDefautValue();
                        ResetAllRichEffect(currItemText.ParagraphInfo.GetRangeCharInfos(0, currItemText.Text.Length));
                    }
                }
            }

            // Passes Unknown as the tag, since no single tag describes a full style clear.
            this.OnEndChangeTextProperty(RichTextTagType.Unknown, editItemTexts, undoRedo);
            // Raised after the undo step has been pushed, for listeners outside this panel.
            Text3DUtility.onClearTextStyle?.Invoke();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextClearStyle]);
        }

        /// <summary>
        /// Applies the chosen index, cast to TextDirection, as one undo step: to the active input
        /// only while editing in place, otherwise to every selected item.
        /// </summary>
        public void OnFontDirectionValueChanged(int value)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            this.OnStartChangeTextProperty(editItemTexts, true, out UndoRedoItemTextModify undoRedo);

            if (Text3DInputUtility.Instance.isFocus)
            {
                Text3DInputUtility.Instance.input.textDirection = (TextDirection)value;
            }
            else
            {
                for (int i = 0; i < editItemTexts.Count; i++)
                {
                    List<ItemText> selectTextItemList = editItemTexts.ElementAt(i).Value;

                    for (int j = 0; j < selectTextItemList.Count; j++)
                    {
                        ItemText currItemText = selectTextItemList[j];
                        if (currItemText == null)
                        {
                            continue;
                        }
                        currItemText.TextDirection = (TextDirection)value;
                    }
                }
            }

            this.OnEndChangeTextProperty(RichTextTagType.Direction, editItemTexts, undoRedo);

            // 统计数据：水平垂直
            if (_dropdownTextDirection.value == 0)
            {
                // Index 0 is the horizontal option added first in OnInitialise; every other index
                // is counted as vertical.
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextHorizon]);
            }
            else
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TexCrossWizse]);
            }

        }

        //文字方向预选
        private void OnCreateFontDirectionPanel(int index)
        {
            // Only records that the direction list was opened; the index is not used.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextDirection]);
        }

        /// <summary>
        /// Hover preview of a direction: snapshots the text, applies the direction without an undo
        /// record and relays out; _isPreview keeps refreshes from replacing the panel state until
        /// OnCancelPreviewFontDirection clears it.
        /// </summary>
        private void OnPreviewFontDirection(int index)
        {
            this._isPreview = true;
            this._tempRecordInfo = TextPreviewHelper.RecordPreviewText();
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            if (Text3DInputUtility.Instance.isFocus)
            {
                Text3DInputUtility.Instance.input.textDirection = (TextDirection)index;
            }
            else
            {
                for (int i = 0; i < editItemTexts.Count; i++)
                {
                    List<ItemText> selectTextItemList = editItemTexts.ElementAt(i).Value;

                    for (int j = 0; j < selectTextItemList.Count; j++)
                    {
                        ItemText currItemText = selectTextItemList[j];
                        if (currItemText == null)
                        {
                            continue;
                        }
                        currItemText.TextDirection = (TextDirection)index;
                    }
                }
            }

            // Relayout is done here directly because a preview does not go through
            // OnEndChangeTextProperty.
            DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
        }

        /// <summary>
        /// Restores the snapshot taken by the preview; the field is not cleared, so a second cancel
        /// without a new preview restores the same snapshot again.
        /// </summary>
        private void OnCancelPreviewFontDirection(int index)
        {
            TextPreviewHelper.RestorePreviewText(this._tempRecordInfo);
            this._isPreview = false;
        }

        /// <summary>
        /// Turns the chosen index into a pixel spacing through ConvertCharacterSpacing, stores it
        /// in CurrentTextSetting and applies its string form as a Margin tag with an undo record.
        /// </summary>
        public void OnKerningValueChanged(int value)
        {
            CurrentTextSetting.CharacterSpacing = ConvertCharacterSpacing((CharacterSpacingType)value);

            this.SetRichEffect(RichTextTagType.Margin, CurrentTextSetting.CharacterSpacing.ToString(), true);

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("KerningValue", ((CharacterSpacingType)value).ToString());
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextKerning], dictionary);

        }

        /// <summary>
        /// Kerning preview: snapshots the text, then applies the Margin tag for the hovered preset
        /// without recording it.
        /// </summary>
        private void OnPreviewKerning(int value)
        {
            this._tempRecordInfo = TextPreviewHelper.RecordPreviewText();
            CurrentTextSetting.CharacterSpacing = ConvertCharacterSpacing((CharacterSpacingType)value);
            this.SetRichEffect(RichTextTagType.Margin, CurrentTextSetting.CharacterSpacing.ToString(), false);
        }

        private void OnCancelPreviewKerning(int value)
        {
            TextPreviewHelper.RestorePreviewText(this._tempRecordInfo);
        }

        /// <summary>
        /// Opens the colour dialog at the button's bottom-left world corner, seeded with the
        /// selection's shared colour. Before that it starts an operation and snapshots the text, so
        /// every live colour change can be undone by restoring the snapshot. Skipped when the
        /// dialog was already open at pointer down.
        /// </summary>
        private void OnFontSetFontColor()
        {
            if (!this._isMouseDownColor)
            {
                this.CallStartOperation();
                this._tempRecordInfo = TextPreviewHelper.RecordPreviewText();
                Vector3[] corners = new Vector3[4];
                (_btnFonColor.transform as RectTransform).GetWorldCorners(corners);
                Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
                Color32 color = this.GetSelectTextColor();
                DlgColorEdit.ShowColorEditPanel(screenPoint, null, color, color, this.OnSetFontColor);
            }
        }

        /// <summary>
        /// Runs on pointer down, before the click handler, and notes whether a colour dialog
        /// already exists.
        /// </summary>
        private void OnMouseDownColor(PointerEventData eventData)
        {
            this._isMouseDownColor = UIManager.Instance.GetExistDlg<DlgColorEdit>() != null;
        }

        /// <summary>
        /// The flag is cleared only at the end of the frame because the click arrives after pointer
        /// up in the same frame and must still see the value taken at pointer down.
        /// </summary>
        private void OnMouseUpColor(PointerEventData eventData)
        {
            Task.CreateTask(this.WaitResetColor());
        }

        private IEnumerator WaitResetColor()
        {
            yield return new WaitForEndOfFrame();
            this._isMouseDownColor = false;
        }

        //设置字体颜色
        private void OnSetFontColor(DlgColorEdit.State state, EditColorInfo info)
        {
            // Dialog callback for every colour state. The cancel states restore the snapshot. Set
            // restores it first and then applies the final colour with an undo record, so the step
            // runs from the original colour rather than from the last live value. Other states
            // apply the colour live without recording.
            if (state == DlgColorEdit.State.Cancel || state == DlgColorEdit.State.CancelAndClosePanel)
            {
                TextPreviewHelper.RestorePreviewText(this._tempRecordInfo);
            }
            else
            {
                if (state == DlgColorEdit.State.Set)
                {
                    TextPreviewHelper.RestorePreviewText(this._tempRecordInfo, false);

                    //统计Value设置字体颜色
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    dictionary.Add("TextColorVaue", info.infoValue.ToString());
                    StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextColorSet], dictionary);
                }

                // noFill changes nothing; image and gradient first set wordart to NoOp without
                // recording, then set the colour from info.infoValue encoded as a colour string.
                switch (info.infoType)
                {
                    case CommonColorInfoType.noFill:
                        break;
                    case CommonColorInfoType.image:
                        this.SetRichEffect(RichTextTagType.Wordart, ((int)WordArtType.NoOp).ToString(), false);
                        this.SetRichEffect(RichTextTagType.FontColor, info.infoValue.EncodeColor(), state == DlgColorEdit.State.Set);
                        break;
                    case CommonColorInfoType.gradient:
                        this.SetRichEffect(RichTextTagType.Wordart, ((int)WordArtType.NoOp).ToString(), false);
                        this.SetRichEffect(RichTextTagType.FontColor, info.infoValue.EncodeColor(), state == DlgColorEdit.State.Set);
                        break;
                    default:
                        break;
                }
               
            }

            // Set and CancelAndClosePanel end the interaction, so the snapshot is dropped and the
            // operation started when the dialog opened is ended; plain Cancel leaves both in
            // place.
            if (state == DlgColorEdit.State.Set || state == DlgColorEdit.State.CancelAndClosePanel)
            {
                this._tempRecordInfo = null;
                this.CallEndOperation();
            }
        }

        /// <summary>
        /// Changes the letter case of the selection through Text3DUtility.SetCaseValue as one undo
        /// step; the index is cast to RichTextChangeCaseType.
        /// </summary>
        public void OnChangeCaseValueChanged(int value)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            this.OnStartChangeTextProperty(editItemTexts, true, out UndoRedoItemTextModify undoRedo);
            Text3DUtility.SetCaseValue((RichTextChangeCaseType)value, editItemTexts);
            this.OnEndChangeTextProperty(RichTextTagType.ChangeCaseValue, editItemTexts, undoRedo);

            //统计Value大小写切换
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("CaseValue", ((RichTextChangeCaseType)value).ToString());
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextCaseSet], dictionary);
        }

        /// <summary>
        /// The case preview rewrites the text content itself, so only the snapshot can take it back
        /// on cancel.
        /// </summary>
        private void OnPreviewChangeCase(int value)
        {
            this._isPreview = true;
            this._tempRecordInfo = TextPreviewHelper.RecordPreviewText();
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            Text3DUtility.SetCaseValue((RichTextChangeCaseType)value, editItemTexts);
            DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
        }

        private void OnCancelPreviewChangeCase(int value)
        {
            TextPreviewHelper.RestorePreviewText(this._tempRecordInfo);
            this._isPreview = false;
        }

        /// <summary>
        /// Applies a font by name as a FontName tag; previews pass recodeChange false.
        /// </summary>
        public void SetTextStyle(string fontName, bool recodeChange)
        {
            this.SetRichEffect(RichTextTagType.FontName, fontName, recodeChange);
        }

        /// <summary>
        /// A font picked from the list: clears the preview and opening flags, reads the name from
        /// the option text at that index and applies it with undo.
        /// </summary>
        private void OnTextFontStyleDropdownValueChange(int value)
        {
            _isPreview = false;
            _isDropdownOpening = false;
            CurrentTextSetting.FontFamilyName = _dropdownFontType.options[value].text;
            this.SetTextStyle(CurrentTextSetting.FontFamilyName, true);
            //统计Value字体选择
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TextName", CurrentTextSetting.FontFamilyName);
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextChoose], dictionary);
        }

        private void OnTextFontStyleDropdownPreview(int value)
        {
            _isPreview = true;
            _tempRecordInfo = TextPreviewHelper.RecordPreviewText();
            this.SetTextStyle(_dropdownFontType.options[value].text, false);
        }
        private void OnCancelTextFontStyleDropdownPreview(int value)
        {
            TextPreviewHelper.RestorePreviewText(this._tempRecordInfo);
            this._isPreview = false;
        }

        /// <summary>
        /// While the font list is open, the input and dropdown get their own top-sorted canvases so
        /// they stay above other UI, and the input is focused so typing goes into it.
        /// </summary>
        private void OnTextFontStyleDropdownListShow()
        {
            this.CallStartOperation();
            AddSortingLayerComp(_inputFontType.transform);
            AddSortingLayerComp(_dropdownFontType.transform);
            _inputFontType?.ActivateInputField();
        }

        /// <summary>
        /// With an empty input, because of mixed fonts or cleared text, no list item is kept as the
        /// current choice when the list opens.
        /// </summary>
        private void OnTextFontStylePrevOpenList()
        {
            if (_inputFontType.text == string.Empty)
            {
                _dropdownFontType.ClearSelect();
            }
        }

        /// <summary>
        /// Reverses the list-show steps: clears preview, removes the extra canvases, drops keyboard
        /// focus and ends the operation.
        /// </summary>
        private void OnTextFontStyleDropdownListHide()
        {
            _isPreview = false;
            RemoveSortingLayerComp(_inputFontType.transform);
            RemoveSortingLayerComp(_dropdownFontType.transform);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            this.CallEndOperation();
        }

        /// <summary>
        /// Runs on each font input change. Growing text counts as typing and triggers
        /// auto-completion. Shorter or equal text, such as a Backspace that removes the completed
        /// tail, only updates the typed prefix, so the completion is not added straight back.
        /// </summary>
        private void OnInputFieldFontStyleValueChange(string curText)
        {
            if (curText.Length > _preInputText.Length)
            {
                this.MatchItem(curText);
            }
            else
            {
                _preInputText = curText;
            }
        }

        /// <summary>
        /// Applies a typed font name when the font input ends editing; returns early while the
        /// pointer is on a list item, since that item's own value change applies the choice.
        /// </summary>
        private void OnInputFieldFontStyleCommit(string commitText)
        {
            this._dropdownFontType.ResetItemHighLightToNormal();
            if (_dropdownFontType.IsOnEnterDropDownItemToggle)
            {
                return;
            }

            // Only exact names from the list are accepted. The dropdown index is written with its
            // value listener detached so the font is not applied twice, and it is saved as recent
            // only when the font really changed.
            if (_fontStyleOptions.Contains(commitText))
            {
                bool isTextChanged = (commitText != CurrentTextSetting.FontFamilyName);
                if (isTextChanged)
                {
                    CurrentTextSetting.FontFamilyName = commitText;
                    this.SetTextStyle(CurrentTextSetting.FontFamilyName, true);
                }
                this._dropdownFontType.onValueChanged.RemoveListener(this.OnTextFontStyleDropdownValueChange);
                this._dropdownFontType.value = FlyingText.GetFont(CurrentTextSetting.FontFamilyName).indexInList;
                if (isTextChanged)
                {
                    this._dropdownFontType.SaveRecentChoise(this._dropdownFontType.value);
                }
                this._dropdownFontType.onValueChanged.AddListener(this.OnTextFontStyleDropdownValueChange);
            }
            else
            {
                // An empty commit applies the selection's current font again, or does nothing when
                // FontFamilyName is empty because the selection had mixed fonts; both paths clear
                // the input flag at the end of the frame.
                if (commitText == string.Empty)
                {
                    if (CurrentTextSetting.FontFamilyName == string.Empty)
                    {
                        Task.CreateTask(this.WaitDisableInputing());
                        return;
                    }

                    this.SetTextStyle(CurrentTextSetting.FontFamilyName, true);
                    Task.CreateTask(this.WaitDisableInputing());
                    return;
                }
                else
                {
                    // An unknown name shows a toast, and the refresh puts the selection's real
                    // font back in the input.
                    DlgToast.ShowToast(MultiLanguageDef.COMMON_TEXTFONT_TIPS);
                    this.RefreshPanel();
                }
            }

            this._preInputText = string.Empty;
            Task.CreateTask(this.WaitDisableInputing());
            // Enter, keypad Enter or Escape in the commit frame also closes the list.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Escape))
            {
                this._dropdownFontType.Hide();
            }
            // Focus is dropped only when the EventSystem is not already in a selection change,
            // because SetSelectedGameObject cannot be called during one.
            if (UnityEngine.EventSystems.EventSystem.current != null && !UnityEngine.EventSystems.EventSystem.current.alreadySelecting) 
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Hovering over an enabled font input queues the text cursor; leaving it removes the
        /// cursor.
        /// </summary>
        private void OnPointerEnterTextFontTypeInput(PointerEventData eventData)
        {
            if (_inputFontType.interactable)
            {
                this.SetInputFieldCursor(true);
            }
        }

        /// <summary>
        /// Marks input as active from the press; WaitDisableInputing clears it one frame after the
        /// commit.
        /// </summary>
        private void OnPointerDownTextFontTypeInput(PointerEventData eventData)
        {
            _isInputing = true;
        }

        private void OnPointerExitTextFontTypeInput(PointerEventData eventData)
        {
            if (_inputFontType.interactable)
            {
                this.SetInputFieldCursor(false);
            }
        }

        /// <summary>
        /// Delays the clear to the end of the frame so handlers that run later in the same frame
        /// still see IsInputing as true.
        /// </summary>
        private IEnumerator WaitDisableInputing()
        {
            yield return new WaitForEndOfFrame();
            _isInputing = false;
        }

        /// <summary>
        /// Gives the control its own Canvas with overrideSorting and order 30000 so it draws above
        /// other canvases, plus a GraphicRaycaster, without which a nested Canvas does not receive
        /// pointer events.
        /// </summary>
        private void AddSortingLayerComp(Transform trans)
        {
            Canvas canvas = trans.GetOrAddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 30000;
            trans.GetOrAddComponent<GraphicRaycaster>();
        }

        /// <summary>
        /// The raycaster is destroyed before the canvas because GraphicRaycaster requires a Canvas
        /// on the same object.
        /// </summary>
        private void RemoveSortingLayerComp(Transform trans)
        {
            GameObject.Destroy(trans.GetComponent<GraphicRaycaster>());
            GameObject.Destroy(trans.GetComponent<Canvas>());
        }

        /// <summary>
        /// Cursor requests go through CursorManager: entering pushes the Input_V style at priority
        /// 50, bound to this panel's object, and leaving removes that style.
        /// </summary>
        public void SetInputFieldCursor(bool isTrue)
        {
            if (isTrue)
            {
                CursorManager.Enqueue(new EltaTix.CursorSystem.CursorInfo() { cursorStyle = CursorStyle.Input_V, bindObj = this.gameObject, priority = 50 });
            }
            else
            {
                CursorManager.Dequeue(CursorStyle.Input_V);
            }
        }

        /// <summary>
        /// Auto-completes the font input with the first list name that starts with the typed text,
        /// ignoring case. For example, typing ar with Arial first among the matches sets the text
        /// to Arial and selects from 5 back to 2, covering the added ial, so the next key replaces
        /// it.
        /// </summary>
        private void MatchItem(string currText)
        {
            if (currText != string.Empty)
            {
                // Regex.Escape makes characters such as + or ( in the typed text match literally.
                string patternText = "^" + Regex.Escape(currText);
                Regex pattern = new Regex(patternText, RegexOptions.IgnoreCase);

                List<string> matchValue = new List<string>();
                for (int i = 0; i < _fontStyleOptions.Count; i++)
                {
                    if (pattern.IsMatch(_fontStyleOptions[i]))
                    {
                        matchValue.Add(_fontStyleOptions[i]);
                    }
                }

                if (matchValue.Count > 0)
                {
                    this._preInputText = currText;
                    // The listener is detached while the completed name is written, so the write
                    // does not re-enter this method.
                    this._inputFontType.onValueChanged.RemoveListener(this.OnInputFieldFontStyleValueChange);
                    this._inputFontType.text = matchValue[0];
                    this._inputFontType.onValueChanged.AddListener(this.OnInputFieldFontStyleValueChange);
                    this._inputFontType.selectionAnchorPosition = _inputFontType.text.Length;
                    this._inputFontType.selectionFocusPosition = currText.Length;
                    this._dropdownFontType.ResetItemHighLightToNormal();
                    this._dropdownFontType.SetShowCurFontStyleInputValue(matchValue[0]);
                }
                else
                {
                    // Without a match, no list item stays highlighted.
                    this._dropdownFontType.ResetItemHighLightToNormal();
                    this._dropdownFontType.curHighlightIndex = -1;
                }
            }
        }

        /// <summary>
        /// Applies a size as a FontSize tag. When recorded, the input is updated without firing its
        /// change handler, and a size-choice statistic is sent unless _isDropdownOpening is still
        /// set.
        /// </summary>
        public void SetTextSize(float size, bool recodeChange)
        {
            this.SetRichEffect(RichTextTagType.FontSize, size.ToString(), recodeChange);
            if (recodeChange)
            {
                _inputFontSize.onValueChanged.RemoveListener(this.OnInputFieldFontSizeValueChange);
                _inputFontSize.text = size.ToString();
                _inputFontSize.onValueChanged.AddListener(this.OnInputFieldFontSizeValueChange);
                if (!_isDropdownOpening)
                {
                    //统计Value大小选择
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    dictionary.Add("TextSize", size.ToString());
                    StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextSizeChoose], dictionary);
                }
            }
        }

        #region 字体列表

        /// <summary>
        /// Maps a list index to a size by casting it to FontSizeEnum and parsing that value's
        /// description; a description that does not parse gives 0. Clearing _isDropdownOpening
        /// first lets SetTextSize send the choice statistic.
        /// </summary>
        private void OnTextFontSizeDropdownValueChange(int value)
        {
            _isPreview = false;
            _isDropdownOpening = false;
            float sizeResult = 0;
            string sizeStr = ((FontSizeEnum)value).GetDescription();
            float.TryParse(sizeStr, out sizeResult);
            CurrentTextSetting.Size = sizeResult;
            this.SetTextSize(CurrentTextSetting.Size, true);
        }

        /// <summary>
        /// Same mapping as a list choice, but applied unrecorded after snapshotting, with
        /// _isPreview set.
        /// </summary>
        private void OnTextFontSizeDropdownPreview(int value)
        {
            _isPreview = true;
            this._tempRecordInfo = TextPreviewHelper.RecordPreviewText();
            float sizeResult = 0;
            string sizeStr = ((FontSizeEnum)value).GetDescription();
            float.TryParse(sizeStr, out sizeResult);
            CurrentTextSetting.Size = sizeResult;
            this.SetTextSize(CurrentTextSetting.Size, false);
        }

        private void OnCancelTextFontSizeDropdownPreview(int value)
        {
            TextPreviewHelper.RestorePreviewText(this._tempRecordInfo);
            _isPreview = false;
        }

        /// <summary>
        /// Same steps as the font list show: one operation, top-sorted canvases for the input and
        /// dropdown, and focus on the input.
        /// </summary>
        private void OnTextFontSizeDropdownListShow()
        {
            this.CallStartOperation();
            AddSortingLayerComp(_inputFontSize.transform);
            AddSortingLayerComp(_dropdownFontSize.transform);
            _inputFontSize?.ActivateInputField();
        }

        /// <summary>
        /// Before the size list opens, the current choice is cleared when the input is empty or
        /// holds a size that is not among the presets, so no unrelated item stays marked.
        /// </summary>
        private void OnFontSizePrevOpenList()
        {
            if (_inputFontSize.text == string.Empty || !_fontSizeOptions.Contains(_inputFontSize.text))
            {
                _dropdownFontSize.ClearSelect();
            }
        }

        /// <summary>
        /// Reverses the size list-show steps, as the font list hide does.
        /// </summary>
        private void OnTextFontSizeDropdownListHide()
        {
            _isPreview = false;
            RemoveSortingLayerComp(_inputFontSize.transform);
            RemoveSortingLayerComp(_dropdownFontSize.transform);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            this.CallEndOperation();
        }

        /// <summary>
        /// Size dropdown click: starts an operation and marks the list as opening until a value is
        /// chosen.
        /// </summary>
        private void OnFontSizeDropdownOpen(PointerEventData data)
        {
            this.OnOpenDropdown(data);
            _isDropdownOpening = true;
        }

        private void OnOpenDropdown(PointerEventData data)
        {
            CallStartOperation();
        }

        /// <summary>
        /// Validates and applies a typed size. The text must be an optional minus, digits, an
        /// optional point and any further digits; a value with at least one digit after the point
        /// is rounded to one decimal, and only 1 to 1200 is accepted. For example, 10.26 becomes
        /// 10.3 and is applied, 12. parses as 12 without rounding, and 0.5 or -3 fail the range, so
        /// the refresh puts the selection's size back.
        /// </summary>
        private void OnInputFieldFontSizeCommit(string commitText)
        {
            this._dropdownFontSize.ResetItemHighLightToNormal();
            if (_dropdownFontSize.IsOnEnterDropDownItemToggle)
            {
                return;
            }

            Regex checkNumber = new Regex(@"^[-]?\d+[.]?\d*$");

            if (checkNumber.IsMatch(commitText))
            {
                float fontSize = 0;
                float.TryParse(commitText, out fontSize);
                if (commitText.Contains(".") && (commitText.Length - commitText.IndexOf(".")) > 1)
                {
                    fontSize = (float)(System.Math.Round(fontSize, 1));
                }

                if (fontSize >= 1f && fontSize <= 1200f)
                {
                    this._dropdownFontSize.onValueChanged.RemoveListener(this.OnTextFontSizeDropdownValueChange);
                    // The size is applied only when it differs from CurrentTextSetting.Size, so
                    // committing the shown value again adds no undo step; a mixed selection holds
                    // 0 there, so any valid size applies.
                    if (fontSize != CurrentTextSetting.Size)
                    {
                        CurrentTextSetting.Size = fontSize;
                        this.SetTextSize(CurrentTextSetting.Size, true);
                    }
                    this._dropdownFontSize.onValueChanged.AddListener(this.OnTextFontSizeDropdownValueChange);
                }
                else
                {
                    this.RefreshPanel();
                }
            }
            else
            {
                this.RefreshPanel();
            }

            Task.CreateTask(this.WaitDisableInputing());

            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Escape))
            {
                this._dropdownFontSize.Hide();
            }
        }

        /// <summary>
        /// Highlights the matching list item while a preset size is typed, and clears the highlight
        /// for anything else.
        /// </summary>
        private void OnInputFieldFontSizeValueChange(string value)
        {
            if (_fontSizeOptions.Contains(value))
            {
                this._dropdownFontSize.ResetItemHighLightToNormal();
                this._dropdownFontSize.SetShowCurFontSizeInputValue(value);
            }
            else
            {
                this._dropdownFontSize.ResetItemHighLightToNormal();
                this._dropdownFontSize.curHighlightIndex = -1;
            }
        }

        /// <summary>
        /// Records the text of every ended size edit as an input statistic, whether or not it was
        /// accepted.
        /// </summary>
        private void OnInputFieldFontSizeValueEnd(string value)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TextSize", value.ToString());
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.TextPanel_TextSizeInput], dictionary);
        }

        private void OnFocusFontSizeInput()
        {
        }

        private void OnPointerEnterTextFontSizeInput(PointerEventData eventData)
        {
            if (_inputFontSize.interactable)
            {
                this.SetInputFieldCursor(true);
            }
        }

        private void OnPointerDownTextFontSizeInput(PointerEventData eventData)
        {
            _isInputing = true;
        }

        private void OnPointerExitTextFontSizeInput(PointerEventData eventData)
        {
            if (_inputFontSize.interactable)
            {
                this.SetInputFieldCursor(false);
            }
        }

        #endregion 

        /// <summary>
        /// Entering in-place editing, moving the caret or changing the text selection each
        /// refreshes at once, since the formatting at the new position can differ.
        /// </summary>
        private void OnEnterEditText()
        {
            this.RefreshPanel();
        }

        private void OnEndEditText()
        {
            this.StartCoroutine(this.DelayRefreshPanel());
        }

        private void OnTextCaretPositionChange(int caretPosition)
        {
            this.RefreshPanel();
        }

        private void OnTextSelectChange(int anchorPosition, int focusPosition)
        {
            this.RefreshPanel();
        }

        /// <summary>
        /// Text value changes refresh the panel, except while the size dropdown has been clicked
        /// open.
        /// </summary>
        private void On3DTextValueChanged(Transform textTrans, string text)
        {
            if (!_isDropdownOpening)
            {
                this.RefreshPanel();
            }
        }

        /// <summary>
        /// A change of the selected form cell changes which text is edited, so the controls are
        /// rebuilt.
        /// </summary>
        private void OnFormSelectCellChange(FormItemDrag.SelectedItemCellData cellData)
        {
            this.RefreshPanel();
        }
        #endregion 

        #region Helper method

        /// <summary>
        /// Raise StartOperation or EndOperation only if an owner has assigned them.
        /// </summary>
        private void CallStartOperation()
        {
            if (StartOperation != null)
            {
                StartOperation();
            }
        }

        private void CallEndOperation()
        {
            if (EndOperation != null)
            {
                EndOperation();
            }
        }

        /// <summary>
        /// Main edit path for a single tag: collect the selection, open an undo record when asked,
        /// apply the tag through RichText and close through OnEndChangeTextProperty.
        /// </summary>
        private void SetRichEffect(RichTextTagType tagType, string tagValue, bool recordChange)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            this.OnStartChangeTextProperty(editItemTexts, recordChange, out UndoRedoItemTextModify undoRedo);
            DependencyInjection.Container.Resolve<RichText>().RichEffect(editItemTexts, tagType, tagValue);
            this.OnEndChangeTextProperty(tagType, editItemTexts, undoRedo);
        }

        /// <summary>
        /// Toggles a style tag as one undo step. If the first character of the selection already
        /// has the tag set to True, the tag is removed from the whole selection; otherwise it is
        /// set to True everywhere, so a mixed selection follows its first character.
        /// </summary>
        private void SetToggleRichEffect(RichTextTagType tagType)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            this.OnStartChangeTextProperty(editItemTexts, true, out UndoRedoItemTextModify undoRedo);

            if (editItemTexts.MultiItemTextFirstCharHasRichValue(tagType, "True"))
            {
                DependencyInjection.Container.Resolve<RichText>().ResetRichEffect(editItemTexts, tagType);
            }
            else
            {
                DependencyInjection.Container.Resolve<RichText>().RichEffect(editItemTexts, tagType, "True");
            }

            this.OnEndChangeTextProperty(tagType, editItemTexts, undoRedo);
        }

        /// <summary>
        /// Opens an undo record of the items' state before the change when recodeChange is true;
        /// otherwise undoRedo stays null and the end step skips both the refresh and the undo.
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
        /// Runs after every change. It marks the tag change on forms and relays out containers and
        /// borders. For recorded changes only, it refreshes the panel, closes the record and pushes
        /// it to the undo manager, together with a page snapshot, if the record reports a change.
        /// </summary>
        private void OnEndChangeTextProperty(RichTextTagType tagType, Dictionary<BaseInstance, List<ItemText>> editItemTexts, UndoRedoItemTextModify undoRedo)
        {
            Text3DUtility.SetFormTagChange(tagType, editItemTexts);

            DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);

            // Unrecorded previews do not refresh here, which leaves the preview state untouched.
            if (undoRedo != null)
            {
                this.RefreshPanel();
                undoRedo.EndRecord();
                if (undoRedo.IsVaild())
                {
                    UndoRedoManager.Instance.AddOperation(undoRedo);
                    if (FileManager.Instance.CurrentFile != null)
                    {
                        SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                    }
                }
            }
        }

        /// <summary>
        /// 获取选中文本的颜色。暂时用富文本中颜色的值。
        /// </summary>
        private Color32 GetSelectTextColor()
        {
            // Uses the FontColor tag shared by the whole selection, parsed from hex; with no
            // shared colour it falls back to the colour last stored in CurrentTextSetting.
            List<RichTagInfo> tagInfos = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText().GetMultiItemTextSameRichTag();
            for (int i = 0; i < tagInfos.Count; i++)
            {
                if (tagInfos[i].tagType == RichTextTagType.FontColor)
                {
                    return tagInfos[i].tagValue.HexToColor();
                }
            }
            return CurrentTextSetting.Color;
        }

        /// <summary>
        /// Resets the rich info of each given character; a null range does nothing.
        /// </summary>
        private static void ResetAllRichEffect(List<CharInfo> charInfos)
        {
            if (charInfos != null)
            {
                for (int i = 0; i < charInfos.Count; i++)
                {
                    charInfos[i].ResetRichInfo();
                }
            }
        }

        /// <summary>
        /// Maps a spacing preset to pixels from a point value: veryTight -3, tight -1.5, expanded
        /// 3, veryExpanded 6; any other value gives 0.
        /// </summary>
        private static float ConvertCharacterSpacing(CharacterSpacingType type)
        {
            switch (type)
            {
                case CharacterSpacingType.veryTight:
                    return ParagraphUnitConverter.PoundToPixel(-3f);
                case CharacterSpacingType.tight:
                    return ParagraphUnitConverter.PoundToPixel(-1.5f);
                case CharacterSpacingType.expanded:
                    return ParagraphUnitConverter.PoundToPixel(3f);
                case CharacterSpacingType.veryExpanded:
                    return ParagraphUnitConverter.PoundToPixel(6f);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Shows a toggle button as on or off according to select.
        /// </summary>
        public void SelectButton(Button button, bool select)
        {
            if (select)
            {
                SelectButton(button);
            }
            else
            {
                DeSelectButton(button);
            }
        }

        /// <summary>
        /// Buttons with ChangeSelectableSprite switch sprite and show their Frame child, and other
        /// buttons are tinted light cyan; DeSelectButton reverses each of these.
        /// </summary>
        private void SelectButton(Button button)
        {
            if (button != null)
            {
                ChangeSelectableSprite sprSelete = button.GetComponent<ChangeSelectableSprite>();
                if (sprSelete == null)
                {
                    button.targetGraphic.color = new Color32(200, 255, 255, 255);
                }
                else
                {
                    sprSelete.Change();

                    Transform frame = button.transform.FindDeepChild("Frame");
                    if (frame != null)
                    {
                        frame.gameObject.SetActive(true);
                    }
                }
            }
        }

        private void DeSelectButton(Button button)
        {
            if (button != null)
            {
                ChangeSelectableSprite sprSelete = button.GetComponent<ChangeSelectableSprite>();//这个是用于改变按钮这张图片的显示（分正常，高亮，禁用）
                if (sprSelete == null)
                {
                    button.targetGraphic.color = Color.white;
                }
                else
                {
                    sprSelete.Restore();

                    Transform frame = button.transform.FindDeepChild("Frame");
                    if (frame != null)
                    {
                        frame.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Removes one tag as one undo step when recordChange is true: from the selected range of
        /// each focused input while editing in place, otherwise from every character of each
        /// selected item.
        /// </summary>
        private void ResetRichTag(RichTextTagType tagType, bool recordChange)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            this.OnStartChangeTextProperty(editItemTexts, recordChange, out UndoRedoItemTextModify undoRedo);

            if (Text3DInputUtility.Instance.isFocus)
            {
                for (int i = 0; i < editItemTexts.Count; i++)
                {
                    List<ItemText> selectTextItemList = editItemTexts.ElementAt(i).Value;

                    for (int j = 0; j < selectTextItemList.Count; j++)
                    {
                        ItemText currItemText = selectTextItemList[j];
                        if (currItemText == null)
                        {
                            continue;
                        }

                        FlyingText3DInput inputComp = currItemText.Root?.GetComponent<FlyingText3DInput>();
                        if (inputComp != null && inputComp.IsFocus)
                        {
                            //选中部分的富文本效果还原。
                            SelectionRichEffect.ResetRichTag(inputComp.ParagraphInfo.GetRangeCharInfos(inputComp.selectionAnchorPosition, inputComp.selectionFocusPosition), tagType);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < editItemTexts.Count; i++)
                {
                    List<ItemText> selectTextItemList = editItemTexts.ElementAt(i).Value;

                    for (int j = 0; j < selectTextItemList.Count; j++)
                    {
                        ItemText currItemText = selectTextItemList[j];
                        if (currItemText == null)
                        {
                            continue;
                        }

                        SelectionRichEffect.ResetRichTag(currItemText.ParagraphInfo.GetRangeCharInfos(0, currItemText.Text.Length), tagType);
                    }
                }
            }

            this.OnEndChangeTextProperty(tagType, editItemTexts, undoRedo);
        }

        #region 文本按钮

        /// <summary>
        /// Enables each control group only if the selection supports it, so a null list disables
        /// everything. Disabled font and size inputs are also blanked, so no stale value remains.
        /// </summary>
        private void InteractableAll(List<TextMenuBarSupport> supports)
        {
            if (SupportFunc(supports, TextMenuBarSupport.Font))
            {
                Interactable(_dropdownFontType, true);
                Interactable(_inputFontType, true);
            }
            else
            {
                Interactable(_dropdownFontType, false);
                Interactable(_inputFontType, false);
                _inputFontType.text = "";
            }
            if (SupportFunc(supports, TextMenuBarSupport.size))
            {
                Interactable(_dropdownFontSize, true);
                Interactable(_inputFontSize, true);
                Interactable(_btnIncreaseFontSize, true);
                Interactable(_btnDecreaseFontSize, true);
            }
            else
            {
                Interactable(_dropdownFontSize, false);
                Interactable(_inputFontSize, false);
                Interactable(_btnIncreaseFontSize, false);
                Interactable(_btnDecreaseFontSize, false);
                _inputFontSize.text = "";
            }

            // Direction, kerning, case and each style button follow their own support flag.
            Interactable(_dropdownTextDirection, SupportFunc(supports, TextMenuBarSupport.Direction));
            Interactable(_dropdownKerning, SupportFunc(supports, TextMenuBarSupport.Kerning));
            Interactable(_dropdownChangeCase, SupportFunc(supports, TextMenuBarSupport.Case));

            Interactable(_btnBold, SupportFunc(supports, TextMenuBarSupport.Bold));

            Interactable(_btnItalic, SupportFunc(supports, TextMenuBarSupport.Italic));

            Interactable(_btnShadow, SupportFunc(supports, TextMenuBarSupport.Shadow));

            Interactable(_btnUnderline, SupportFunc(supports, TextMenuBarSupport.Underline));

            Interactable(_btnStrike, SupportFunc(supports, TextMenuBarSupport.Strike));

            Interactable(_btnClearStyle, SupportFunc(supports, TextMenuBarSupport.ClearStyle));

            Interactable(_btnFonColor, SupportFunc(supports, TextMenuBarSupport.Color));

        }

        private bool SupportFunc(List<TextMenuBarSupport> supports, TextMenuBarSupport func)
        {
            if (supports != null && supports.Contains(func))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enables or disables every control at once and always blanks the font and size inputs,
        /// even when enabling.
        /// </summary>
        protected override void InteractableAll(bool interactable)
        {
            base.InteractableAll(interactable);

            Interactable(_dropdownFontType, interactable);
            Interactable(_inputFontType, interactable);
            Interactable(_dropdownFontSize, interactable);
            Interactable(_inputFontSize, interactable);
            Interactable(_dropdownTextDirection, interactable);
            Interactable(_dropdownKerning, interactable);
            Interactable(_dropdownChangeCase, interactable);

            Interactable(_btnIncreaseFontSize, interactable);
            Interactable(_btnDecreaseFontSize, interactable);
            Interactable(_btnBold, interactable);
            Interactable(_btnItalic, interactable);
            Interactable(_btnShadow, interactable);
            Interactable(_btnUnderline, interactable);
            Interactable(_btnStrike, interactable);
            Interactable(_btnClearStyle, interactable);
            Interactable(_btnFonColor, interactable);

            _inputFontType.text = "";
            _inputFontSize.text = "";
        }
        #endregion

        /// <summary>
        /// Attaches localized hover tips after the language is set, but only when every control was
        /// found; if any one is missing, none of them get a tip.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();

            if (_dropdownFontType == null || _dropdownFontSize == null || _btnIncreaseFontSize == null
                || _btnDecreaseFontSize == null || _dropdownTextDirection == null || _btnBold == null
                || _btnItalic == null || _btnUnderline == null || _btnStrike == null
                || _btnShadow == null || _btnClearStyle == null || _btnFonColor == null ||
                _dropdownKerning == null || _dropdownChangeCase == null)
            {
                return;
            }

            MouseHoverTip.AddMouseHoverTip(_dropdownFontType.gameObject, MultiLanguageDef.TIP_UITextFontStyle);
            MouseHoverTip.AddMouseHoverTip(_dropdownFontSize.gameObject, MultiLanguageDef.TIP_UITextFontSize);
            MouseHoverTip.AddMouseHoverTip(_btnIncreaseFontSize.gameObject, MultiLanguageDef.TIP_BtnIncreaseFontSize, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnDecreaseFontSize.gameObject, MultiLanguageDef.TIP_BtnDecreaseFontSize, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_dropdownTextDirection.gameObject, MultiLanguageDef.TIP_DropdownFontDirection, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnBold.gameObject, MultiLanguageDef.TIP_BtnBold, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnItalic.gameObject, MultiLanguageDef.TIP_BtnItalic, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnUnderline.gameObject, MultiLanguageDef.TIP_BtnUnderline, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnStrike.gameObject, MultiLanguageDef.TIP_BtnStrike, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnShadow.gameObject, MultiLanguageDef.TIP_BtnShadow, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnClearStyle.gameObject, MultiLanguageDef.TIP_BtnClearStyle, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_btnFonColor.gameObject, MultiLanguageDef.TIP_SelectColor, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_dropdownKerning.gameObject, MultiLanguageDef.TIP_DropdownKerning, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_dropdownChangeCase.gameObject, MultiLanguageDef.TIP_DropdownChangeCase, TextAnchor.MiddleLeft, true);
        }

        #endregion
    }
}
