/*
 * Lets the user change effect options on the currently selected actions, such as direction,
 * strength, rotation centre, repeat count and per-character delay. On entry it finds and wires
 * every control, reads the selected actions, and shows only the sections listed for the first
 * action's template. It then sets each toggle from the values the selected actions share, with
 * _initSelection stopping the toggle listeners from writing back. A user pick writes the value by
 * reflection into each action's baseParam, replays the actions, often logs a statistic event and
 * usually closes the dialog; the delay controls edit without closing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using PriviZo.ActionComponent;
using SylaTec;
using PriviZo.Statistic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Names the asset bundle that holds this dialog's layout. OnEnter finds every control by a
    /// child path under Container, so a renamed or moved node makes Transform.Find return null and
    /// the following .gameObject or GetComponent call throw.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgactioneffectselection.ab")]
    public class DlgActionEffectSelection : DlgModelBase, IModal
    {
        //进入/退出点
        private GameObject _pointItem;

        /// <summary>
        /// Entry or exit point choice, written to the action's ActionEnterPoint field. The section
        /// is shown only for a selection with text and no model, and its title and tooltips use
        /// entry or exit wording depending on whether the first action is ActionEnter.
        /// </summary>
        private Toggle _pointNear;
        private Toggle _pointFar;


        //文本和对象动作-方向
        private GameObject _directionItem;

        /// <summary>
        /// Text and object direction toggles, all written to the one ActionRotateAxis field: Right
        /// is ForwardAxis, Up is UpAxis, Clockwise is RightAxis, Left is AntiForwardAxis, Down is
        /// AntiUpAxis and Anticlockwise is AntiRightAxis. Each also logs its own statistic event
        /// when the user picks it.
        /// </summary>
        private Toggle _directionRight;
        private Toggle _directionUp;
        private Toggle _directionClockwise;
        private Toggle _directionLeft;
        private Toggle _directionDown;
        private Toggle _directionAnticlockwise;

        //模型旋转-方向
        private GameObject _modelDirectionItem;

        /// <summary>
        /// Model rotation direction toggles. They are wired to the same handlers as the text
        /// direction toggles, so they write the same ActionRotateAxis values with the same mapping.
        /// ShowEffectType shows this section in place of the text one when a model is selected for
        /// an ActionEnter or ActionEmphasis action.
        /// </summary>
        private Toggle _modelDirectionRight;
        private Toggle _modelDirectionUp;
        private Toggle _modelDirectionClockwise;
        private Toggle _modelDirectionLeft;
        private Toggle _modelDirectionDown;
        private Toggle _modelDirectionAnticlockwise;

        //文本摆数-方向
        private GameObject _swingTextDirectionItem;

        /// <summary>
        /// Swing direction toggles, written to the BlendDirection field: Forward is ForwardAxis, Up
        /// is UpAxis, Back is AntiForwardAxis and Down is AntiUpAxis. Their handlers log no
        /// statistic event.
        /// </summary>
        private Toggle _swingTextDirectionForward;
        private Toggle _swingTextDirectionUp;
        private Toggle _swingTextDirectionBack;
        private Toggle _swingTextDirectionDown;

        //扫光-方向
        private GameObject _flowDirectionItem;

        /// <summary>
        /// Sweep direction toggles. They write the same ActionRotateAxis field with the same
        /// mapping as the direction toggles, but through their own handlers, which log no statistic
        /// event.
        /// </summary>
        private Toggle _flowDirectionRight;
        private Toggle _flowDirectionUp;
        private Toggle _flowDirectionClockwise;
        private Toggle _flowDirectionLeft;
        private Toggle _flowDirectionDown;
        private Toggle _flowDirectionAnticlockwise;

        //开合-方向
        private GameObject _openDirectionItem;

        /// <summary>
        /// Opening direction toggles, written to the BlendAnchor field as CenterAnchor, RightAnchor
        /// or LeftAnchor.
        /// </summary>
        private Toggle _openDirectionCenter;
        private Toggle _openDirectionRight;
        private Toggle _openDirectionLeft;


        //文本和对象动作-强度
        private GameObject _strengthItem;

        /// <summary>
        /// Strength toggles, written to the ActionStrength field as StregLow, StregMiddle or
        /// StregHigh, each with its own statistic event.
        /// </summary>
        private Toggle _strengthLow;
        private Toggle _strengthMiddle;
        private Toggle _strengthHigh;

        //模型动作-强度
        private GameObject _modelStrengthItem;

        /// <summary>
        /// Model strength toggles. Instead of an enum field they write the numeric field named
        /// "times": Half writes 0.5, Circle writes 1 and Continuous writes 0. This section and the
        /// repeat count section therefore edit the same value.
        /// </summary>
        private Toggle _modelStrengthHalf;
        private Toggle _modelStrengthCircle;
        private Toggle _modelStrengthContinuous;


        //旋转-类型
        private GameObject _rotationItem;

        /// <summary>
        /// Rotation centre toggles, written to the ActionAxis field as AxisView or AxisLocal.
        /// </summary>
        private Toggle _rotationView;
        private Toggle _rotationLocal;


        //次数
        private GameObject _tiemsItem;

        /// <summary>
        /// Repeat count toggles, written to the "times" field as 1, 2 or 0. When the value is read
        /// back, any value not near 1 or 2 lights the Continuous toggle.
        /// </summary>
        private Toggle _tiemsOnce;
        private Toggle _tiemsTwice;
        private Toggle _tiemsContinuous;


        //逐字
        private GameObject _oneByOneItem;

        /// <summary>
        /// Per-character controls. The toggle writes the bool field "oneByOne". The input field and
        /// the two step buttons edit "delayPercent", which is stored as a fraction from 0 to 1 and
        /// shown as a whole percent such as 30%.
        /// </summary>
        private Toggle _oneByOneToggle;
        private InputField _oneByOneInputField;
        private Button _oneByOneUp;
        private Button _oneByOneDown;

        /// <summary>
        /// True only while ShowSelectEffect sets toggles from the stored values. Every toggle
        /// handler checks it because setting isOn fires onValueChanged. Without this guard, each
        /// call would write the value straight back, replay the actions and close the dialog during
        /// its own setup.
        /// </summary>
        private bool _initSelection;
        /// <summary>
        /// The actions being edited, taken from ActionHelper.GetSelectedActions in SetEffectState.
        /// Reads merge values across all of them and writes go to each of them. The first element
        /// alone decides the template-dependent layout and supplies the ActionName sent with every
        /// statistic event.
        /// </summary>
        private List<PriviZo.ActionComponent.ActionData> _currentActionDatas;
        /// <summary>
        /// Section list from ActionEffectHelper.GetEffectSelectionList for the first action's
        /// template. ShowEffectType may swap TypeDirection for TypeModelDirection in this same list
        /// before ShowSelectEffect walks it.
        /// </summary>
        private List<ActionEffectSelectionType> _currentSelectionTypes;

        /// <summary>
        /// Finds and wires every control before reading any data, then runs SetEffectState and
        /// SetTextTips in that order. The entry/exit tooltips test the first selected action, which
        /// exists only after SetEffectState has filled _currentActionDatas. Listeners are already
        /// attached when SetEffectState sets the toggles, which is why _initSelection is raised
        /// during that pass.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;

            #region 进入/退出点

            // Each section is a Container child whose Items node holds its controls. The section
            // GameObject is kept so ShowEffectType can hide or show the whole group at once.
            _pointItem = transform.Find("Container/Point").gameObject;
            _pointNear = _pointItem.transform.Find("Items/NearPoint").GetComponent<Toggle>();
            _pointNear.onValueChanged.AddListener(OnPointNearEvent);
            _pointFar = _pointItem.transform.Find("Items/FarPoint").GetComponent<Toggle>();
            _pointFar.onValueChanged.AddListener(OnPointFarEvent);

            #endregion

            #region 文本和对象动作-方向

            _directionItem = transform.Find("Container/Direction").gameObject;
            _directionRight = _directionItem.transform.Find("Items/Right").GetComponent<Toggle>();
            _directionRight.onValueChanged.AddListener(OnDirectionRightEvent);
            _directionUp = _directionItem.transform.Find("Items/Up").GetComponent<Toggle>();
            _directionUp.onValueChanged.AddListener(OnDirectionUpEvent);
            _directionClockwise = _directionItem.transform.Find("Items/Clockwise").GetComponent<Toggle>();
            _directionClockwise.onValueChanged.AddListener(OnDirectionClickwiseEvent);
            _directionLeft = _directionItem.transform.Find("Items/Left").GetComponent<Toggle>();
            _directionLeft.onValueChanged.AddListener(OnDeirectionLeftEvent);
            _directionDown = _directionItem.transform.Find("Items/Down").GetComponent<Toggle>();
            _directionDown.onValueChanged.AddListener(OnDirectionDownEvent);
            _directionAnticlockwise = _directionItem.transform.Find("Items/Anticlockwise").GetComponent<Toggle>();
            _directionAnticlockwise.onValueChanged.AddListener(OnDirectionAnticalockwiseEvent);

            #endregion

            #region 旋转-方向

            _modelDirectionItem = transform.Find("Container/ModelDirection").gameObject;
            _modelDirectionRight = _modelDirectionItem.transform.Find("Items/Right").GetComponent<Toggle>();
            // These reuse the text direction handlers instead of having their own. Picking a model
            // direction is therefore logged under the same ActionEffect_Text_Move statistic
            // events.
            _modelDirectionRight.onValueChanged.AddListener(OnDirectionRightEvent);
            _modelDirectionUp = _modelDirectionItem.transform.Find("Items/Up").GetComponent<Toggle>();
            _modelDirectionUp.onValueChanged.AddListener(OnDirectionUpEvent);
            _modelDirectionClockwise = _modelDirectionItem.transform.Find("Items/Clockwise").GetComponent<Toggle>();
            _modelDirectionClockwise.onValueChanged.AddListener(OnDirectionClickwiseEvent);
            _modelDirectionLeft = _modelDirectionItem.transform.Find("Items/Left").GetComponent<Toggle>();
            _modelDirectionLeft.onValueChanged.AddListener(OnDeirectionLeftEvent);
            _modelDirectionDown = _modelDirectionItem.transform.Find("Items/Down").GetComponent<Toggle>();
            _modelDirectionDown.onValueChanged.AddListener(OnDirectionDownEvent);
            _modelDirectionAnticlockwise = _modelDirectionItem.transform.Find("Items/Anticlockwise").GetComponent<Toggle>();
            _modelDirectionAnticlockwise.onValueChanged.AddListener(OnDirectionAnticalockwiseEvent);

            #endregion

            #region 文本摆数-方向

            _swingTextDirectionItem = transform.Find("Container/SwingTextDirection").gameObject;
            _swingTextDirectionForward = _swingTextDirectionItem.transform.Find("Items/Forward").GetComponent<Toggle>();
            _swingTextDirectionForward.onValueChanged.AddListener(OnSwingTextDirectionForwardEvent);
            _swingTextDirectionUp = _swingTextDirectionItem.transform.Find("Items/Up").GetComponent<Toggle>();
            _swingTextDirectionUp.onValueChanged.AddListener(OnSwingTextDirectionUpEvent);
            _swingTextDirectionBack = _swingTextDirectionItem.transform.Find("Items/Back").GetComponent<Toggle>();
            _swingTextDirectionBack.onValueChanged.AddListener(OnSwingTextDirectionBackEvent);
            _swingTextDirectionDown = _swingTextDirectionItem.transform.Find("Items/Down").GetComponent<Toggle>();
            _swingTextDirectionDown.onValueChanged.AddListener(OnSwingTextDirectionDownEvent);

            #endregion

            #region 扫光-方向

            _flowDirectionItem = transform.Find("Container/FlowDirection").gameObject;
            _flowDirectionRight = _flowDirectionItem.transform.Find("Items/Right").GetComponent<Toggle>();
            _flowDirectionRight.onValueChanged.AddListener(OnFlowDirectionRightEvent);
            _flowDirectionUp = _flowDirectionItem.transform.Find("Items/Up").GetComponent<Toggle>();
            _flowDirectionUp.onValueChanged.AddListener(OnFlowDirectionUpEvent);
            _flowDirectionClockwise = _flowDirectionItem.transform.Find("Items/Clockwise").GetComponent<Toggle>();
            _flowDirectionClockwise.onValueChanged.AddListener(OnFlowDirectionClockwiseEvent);
            _flowDirectionLeft = _flowDirectionItem.transform.Find("Items/Left").GetComponent<Toggle>();
            _flowDirectionLeft.onValueChanged.AddListener(OnFlowDirectionLeftEvent);
            _flowDirectionDown = _flowDirectionItem.transform.Find("Items/Down").GetComponent<Toggle>();
            _flowDirectionDown.onValueChanged.AddListener(OnFlowDirectionDownEvent);
            _flowDirectionAnticlockwise = _flowDirectionItem.transform.Find("Items/Anticlockwise").GetComponent<Toggle>();
            _flowDirectionAnticlockwise.onValueChanged.AddListener(OnFlowDirectionAnticlockwiseEvent);

            #endregion

            #region 开合-方向

            _openDirectionItem = transform.Find("Container/OpenDirection").gameObject;
            _openDirectionCenter = _openDirectionItem.transform.Find("Items/Center").GetComponent<Toggle>();
            _openDirectionCenter.onValueChanged.AddListener(OnOpenDirectionCenterEvent);
            _openDirectionRight = _openDirectionItem.transform.Find("Items/Right").GetComponent<Toggle>();
            _openDirectionRight.onValueChanged.AddListener(OnOpenDirectionRightEvent);
            _openDirectionLeft = _openDirectionItem.transform.Find("Items/Left").GetComponent<Toggle>();
            _openDirectionLeft.onValueChanged.AddListener(OnOpenDirectionLeftEvent);

            #endregion

            #region 文本和对象动作-强度

            _strengthItem = transform.Find("Container/Strength").gameObject;
            _strengthLow = _strengthItem.transform.Find("Items/Low").GetComponent<Toggle>();
            _strengthLow.onValueChanged.AddListener(OnStrengthLowEvent);
            _strengthMiddle = _strengthItem.transform.Find("Items/Middle").GetComponent<Toggle>();
            _strengthMiddle.onValueChanged.AddListener(OnStrengthMiddleEvent);
            _strengthHigh = _strengthItem.transform.Find("Items/High").GetComponent<Toggle>();
            _strengthHigh.onValueChanged.AddListener(OnStrengthHighEvent);

            #endregion

            #region 模型动作-强度

            _modelStrengthItem = transform.Find("Container/ModelStrength").gameObject;
            _modelStrengthHalf = _modelStrengthItem.transform.Find("Items/Half").GetComponent<Toggle>();
            _modelStrengthHalf.onValueChanged.AddListener(OnModelStrengthHalfEvent);
            _modelStrengthCircle = _modelStrengthItem.transform.Find("Items/Circle").GetComponent<Toggle>();
            // Circle is wired to the repeat count handler OnTimeOnceEvent. It writes times = 1 and
            // logs through the same turntable check as the Once toggle.
            _modelStrengthCircle.onValueChanged.AddListener(OnTimeOnceEvent);
            _modelStrengthContinuous = _modelStrengthItem.transform.Find("Items/Continuous").GetComponent<Toggle>();
            // Continuous likewise shares OnTimesContinusEvent with the repeat count section and
            // writes times = 0.
            _modelStrengthContinuous.onValueChanged.AddListener(OnTimesContinusEvent);

            #endregion

            #region 旋转-类型

            _rotationItem = transform.Find("Container/Rotation").gameObject;
            _rotationView = _rotationItem.transform.Find("Items/View").GetComponent<Toggle>();
            _rotationView.onValueChanged.AddListener(OnRotationViewEvent);
            _rotationLocal = _rotationItem.transform.Find("Items/Local").GetComponent<Toggle>();
            _rotationLocal.onValueChanged.AddListener(OnRotationLocalEvent);

            #endregion

            #region 次数

            _tiemsItem = transform.Find("Container/Times").gameObject;
            _tiemsOnce = _tiemsItem.transform.Find("Items/Once").GetComponent<Toggle>();
            _tiemsOnce.onValueChanged.AddListener(OnTimeOnceEvent);
            _tiemsTwice = _tiemsItem.transform.Find("Items/Twice").GetComponent<Toggle>();
            _tiemsTwice.onValueChanged.AddListener(OnTimeTwiceEvent);
            _tiemsContinuous = _tiemsItem.transform.Find("Items/Continuous").GetComponent<Toggle>();
            _tiemsContinuous.onValueChanged.AddListener(OnTimesContinusEvent);

            #endregion

            #region 逐字

            _oneByOneItem = transform.Find("Container/OneByOne").gameObject;
            _oneByOneToggle = _oneByOneItem.transform.Find("Items/Toggle").GetComponent<Toggle>();
            _oneByOneToggle.onValueChanged.AddListener(OnOneByOneToggleEvent);
            _oneByOneInputField = _oneByOneItem.transform.Find("Items/InputField").GetComponent<InputField>();
            // onValidateInput filters each typed character before it enters the text. onEndEdit
            // reruns CountDelay with a step of 0, which turns whatever was typed into a clamped
            // whole percent and stores it.
            _oneByOneInputField.onValidateInput += OnValidateIntegerPercentInput;
            _oneByOneInputField.onEndEdit.AddListener(OnOnebyOneInputEvent);
            _oneByOneUp = _oneByOneItem.transform.Find("Items/BtnUp").GetComponent<Button>();
            _oneByOneUp.onClick.AddListener(OnOneByOneUpEvent);
            _oneByOneDown = _oneByOneItem.transform.Find("Items/BtnDown").GetComponent<Button>();
            _oneByOneDown.onClick.AddListener(OnOneByOneDownEvent);

            #endregion

            SetEffectState();
            SetTextTips();
            RegisterModal();

        }

        /// <summary>
        /// While the dialog is active, the original button stays hidden because CopyButton puts a
        /// working copy in its place. If CopyButton has not run, _originButton is null and these
        /// calls do nothing.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            _originButton?.gameObject?.SetActive(false);
        }

        /// <summary>
        /// Shows the original button again whenever the dialog is disabled, undoing OnEnable.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            _originButton?.gameObject?.SetActive(true);
        }

        /// <summary>
        /// Only unregisters the modal. The original button is brought back by OnDisable, not here.
        /// </summary>
        protected override void OnExit()
        {
            UnregisterModal();
        }

        /// <summary>
        /// The button the dialog was opened from. It is set by CopyButton and hidden or shown by
        /// OnEnable and OnDisable.
        /// </summary>
        private Button _originButton;

        /// <summary>
        /// Puts a clone of the opening button on this dialog at the same screen position, so
        /// clicking that spot now closes the dialog. The original is hidden here and kept in
        /// _originButton so that OnDisable can bring it back. The clone keeps the original's look
        /// but gets a new click action and its own hover tip.
        /// </summary>
        public void CopyButton(Button origin)
        {
            _originButton = origin;
            Button btnCopy = Instantiate(origin);
            origin.gameObject.SetActive(false);

            btnCopy.transform.SetParent(transform, false);
            // Removes listeners added in code on the clone before adding the close action.
            // RemoveAllListeners does not remove listeners set up in the inspector.
            btnCopy.onClick.RemoveAllListeners();
            // SetParent with worldPositionStays false keeps local values, so the world position is
            // copied afterwards to lay the clone exactly over the original.
            btnCopy.transform.position = origin.transform.position;
            btnCopy.onClick.AddListener(
                () =>
                    {
                        UIManager.Instance.Close(this);
                    });

            MouseHoverTip.AddMouseHoverTip(btnCopy.gameObject, MultiLanguageDef.TIP_BtnActionEffectSelection);
        }

        /// <summary>
        /// Attaches hover tips to every toggle, including those in hidden sections. Only the
        /// entry/exit tips depend on data. They use entry wording when the first selected action is
        /// ActionEnter and exit wording otherwise, including when no action is selected.
        /// </summary>
        private void SetTextTips()
        {
            if (_currentActionDatas != null && _currentActionDatas.Count > 0 && _currentActionDatas[0].actionTemplateId.Equals(ActionTypeID.ActionEnter.ToString()))
            {
                MouseHoverTip.AddMouseHoverTip(_pointNear.gameObject, "3D文字统一从近处中心点入场");
                MouseHoverTip.AddMouseHoverTip(_pointFar.gameObject, "3D文字统一从远处中心点入场");
            }
            else
            {
                MouseHoverTip.AddMouseHoverTip(_pointNear.gameObject, "3D文字出场时统一退出至近处中心点");
                MouseHoverTip.AddMouseHoverTip(_pointFar.gameObject, "3D文字出场时统一退出至远处中心点");
            }

            MouseHoverTip.AddMouseHoverTip(_directionRight.gameObject, "向右旋转");
            MouseHoverTip.AddMouseHoverTip(_directionUp.gameObject, "向上旋转");
            MouseHoverTip.AddMouseHoverTip(_directionClockwise.gameObject, "顺时针旋转");
            MouseHoverTip.AddMouseHoverTip(_directionLeft.gameObject, "向左旋转");
            MouseHoverTip.AddMouseHoverTip(_directionDown.gameObject, "向下旋转");
            MouseHoverTip.AddMouseHoverTip(_directionAnticlockwise.gameObject, "逆时针旋转");

            MouseHoverTip.AddMouseHoverTip(_modelDirectionRight.gameObject, "向右旋转");
            MouseHoverTip.AddMouseHoverTip(_modelDirectionUp.gameObject, "向上旋转");
            MouseHoverTip.AddMouseHoverTip(_modelDirectionClockwise.gameObject, "顺时针旋转");
            MouseHoverTip.AddMouseHoverTip(_modelDirectionLeft.gameObject, "向左旋转");
            MouseHoverTip.AddMouseHoverTip(_modelDirectionDown.gameObject, "向下旋转");
            MouseHoverTip.AddMouseHoverTip(_modelDirectionAnticlockwise.gameObject, "逆时针旋转");

            MouseHoverTip.AddMouseHoverTip(_swingTextDirectionForward.gameObject, "向前摆动");
            MouseHoverTip.AddMouseHoverTip(_swingTextDirectionUp.gameObject, "向上摆动");
            MouseHoverTip.AddMouseHoverTip(_swingTextDirectionBack.gameObject, "向下摆动");
            MouseHoverTip.AddMouseHoverTip(_swingTextDirectionDown.gameObject, "向后摆动");

            MouseHoverTip.AddMouseHoverTip(_flowDirectionRight.gameObject, "向右扫光");
            MouseHoverTip.AddMouseHoverTip(_flowDirectionUp.gameObject, "向上扫光");
            MouseHoverTip.AddMouseHoverTip(_flowDirectionClockwise.gameObject, "顺时针扫光");
            MouseHoverTip.AddMouseHoverTip(_flowDirectionLeft.gameObject, "向左扫光");
            MouseHoverTip.AddMouseHoverTip(_flowDirectionDown.gameObject, "向下扫光");
            MouseHoverTip.AddMouseHoverTip(_flowDirectionAnticlockwise.gameObject, "逆时针扫光");

            MouseHoverTip.AddMouseHoverTip(_openDirectionCenter.gameObject, "中心展开");
            MouseHoverTip.AddMouseHoverTip(_openDirectionRight.gameObject, "向右展开");
            MouseHoverTip.AddMouseHoverTip(_openDirectionLeft.gameObject, "向左展开");

            MouseHoverTip.AddMouseHoverTip(_strengthLow.gameObject, "细微的强度");
            MouseHoverTip.AddMouseHoverTip(_strengthMiddle.gameObject, "中等的强度");
            MouseHoverTip.AddMouseHoverTip(_strengthHigh.gameObject, "强的强度");

            MouseHoverTip.AddMouseHoverTip(_modelStrengthHalf.gameObject, "半旋转");
            MouseHoverTip.AddMouseHoverTip(_modelStrengthCircle.gameObject, "完全旋转");
            MouseHoverTip.AddMouseHoverTip(_modelStrengthContinuous.gameObject, "连续播放动画");

            MouseHoverTip.AddMouseHoverTip(_rotationView.gameObject, "围绕视图中心旋转");
            MouseHoverTip.AddMouseHoverTip(_rotationLocal.gameObject, "围绕对象中心旋转");

            MouseHoverTip.AddMouseHoverTip(_tiemsOnce.gameObject, "播放一次动画");
            MouseHoverTip.AddMouseHoverTip(_tiemsTwice.gameObject, "播放两次动画");
            MouseHoverTip.AddMouseHoverTip(_tiemsContinuous.gameObject, "连续播放动画");

            MouseHoverTip.AddMouseHoverTip(_oneByOneToggle.gameObject, "逐个字进行旋转");
            MouseHoverTip.AddMouseHoverTip(_oneByOneInputField.gameObject, "逐个字动画之间的延迟时间百分比");
        }

        /// <summary>
        /// Loads the selection and drives the rest of the setup. If no actions are selected, or the
        /// helper returns no section list for the first action's template, it returns before any
        /// section visibility or toggle state is set, leaving the layout as it was. Otherwise it
        /// shows the needed sections, sets their toggles and logs one ActionEffect statistic event.
        /// </summary>
        private void SetEffectState()
        {
            _currentActionDatas = ActionHelper.GetSelectedActions();
            if (_currentActionDatas == null || _currentActionDatas.Count == 0)
            {
                return;
            }

            // The first action's actionTemplateId is parsed as an ActionTypeID name, and
            // Enum.Parse throws if it is not one. The other selected actions do not affect which
            // sections appear.
            _currentSelectionTypes = ActionEffectHelper.GetEffectSelectionList((ActionTypeID)Enum.Parse(typeof(ActionTypeID), _currentActionDatas[0].actionTemplateId));

            if (_currentSelectionTypes == null)
            {
                return;
            }

            ShowEffectType(_currentSelectionTypes);
            ShowSelectEffect(_currentSelectionTypes);
            // Opening the dialog on a usable selection is counted once, tagged with the first
            // action's template id under ActionName.
            Dictionary<string, string> infoMap = new Dictionary<string, string>();
            infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect], infoMap);
        }

        /// <summary>
        /// Decides which sections are visible. The entry/exit point and per-character sections need
        /// a text-only selection: a selection that includes a model hides both, even if the
        /// template lists them. The other sections follow the list, after the model direction swap
        /// below.
        /// </summary>
        private void ShowEffectType(List<ActionEffectSelectionType> types)
        {
            if (types == null)
            {
                return;
            }

            SelectedActionStatus actionStatus = ActionHelper.GetSelectedActionStatus();
            if (actionStatus.HasText && !actionStatus.HasModel)
            {
                _pointItem.SetActive(types.Contains(ActionEffectSelectionType.TypePoint));
                if (_pointItem.activeSelf)
                {
                    // The point section title reads as entry point for ActionEnter and as exit
                    // point for any other template.
                    _pointItem.transform.Find("Title/Text").GetComponent<Text>().text = _currentActionDatas[0].actionTemplateId.Equals(ActionTypeID.ActionEnter.ToString())
                                                                                            ? "进入点"
                                                                                            : "退出点";
                }

                _oneByOneItem.SetActive(types.Contains(ActionEffectSelectionType.TypeOneByOne));
                if (_oneByOneItem.activeSelf)
                {
                    // TextByOneFlop and TextByOneSwing relabel the per-character toggle and give
                    // it a matching hover tip. Other templates keep the label from the layout.
                    if (_currentActionDatas[0].actionTemplateId.Equals(ActionTypeID.TextByOneFlop.ToString()))
                    {
                        _oneByOneItem.transform.Find("Items/Toggle/Label").GetComponent<Text>().text = "逐个字翻转";
                        MouseHoverTip.AddMouseHoverTip(_oneByOneToggle.gameObject, "逐个字进行翻转");
                    }
                    else if (_currentActionDatas[0].actionTemplateId.Equals(ActionTypeID.TextByOneSwing.ToString()))
                    {
                        _oneByOneItem.transform.Find("Items/Toggle/Label").GetComponent<Text>().text = "逐个字摇摆";
                        MouseHoverTip.AddMouseHoverTip(_oneByOneToggle.gameObject, "逐个字进行摇摆");
                    }
                }
            }
            else
            {
                _pointItem.SetActive(false);
                _oneByOneItem.SetActive(false);
            }

            // When a model is selected for ActionEnter or ActionEmphasis, the text direction
            // section is replaced by the model one. TypeModelDirection is added even if
            // TypeDirection was not in the list. Because this edits the list itself,
            // ShowSelectEffect, which runs next on the same list, handles TypeModelDirection. Both
            // sections use the same ActionRotateAxis field.
            if (actionStatus.HasModel && (_currentActionDatas[0].actionTemplateId.Equals(ActionTypeID.ActionEnter.ToString()) ||
                                          _currentActionDatas[0].actionTemplateId.Equals(ActionTypeID.ActionEmphasis.ToString())))
            {
                types.Remove(ActionEffectSelectionType.TypeDirection);
                types.Add(ActionEffectSelectionType.TypeModelDirection);
            }

            // Each of these sections is visible exactly when its type is in the list.
            _directionItem.SetActive(types.Contains(ActionEffectSelectionType.TypeDirection));
            _modelDirectionItem.SetActive(types.Contains(ActionEffectSelectionType.TypeModelDirection));
            _swingTextDirectionItem.SetActive(types.Contains(ActionEffectSelectionType.TypeSwingTextDirection));
            _flowDirectionItem.SetActive(types.Contains(ActionEffectSelectionType.TypeFlowDirection));
            _openDirectionItem.SetActive(types.Contains(ActionEffectSelectionType.TypeOpenDirection));
            _strengthItem.SetActive(types.Contains(ActionEffectSelectionType.TypeStrength));
            _modelStrengthItem.SetActive(types.Contains(ActionEffectSelectionType.TypeModelStrength));
            _rotationItem.SetActive(types.Contains(ActionEffectSelectionType.TypeRotation));
            _tiemsItem.SetActive(types.Contains(ActionEffectSelectionType.TypeTimes));
        }

        /// <summary>
        /// Sets each listed section's toggles from the values the selected actions share. For each
        /// type it reads the merged value. Null means no action has the field or the actions
        /// disagree, and it turns off every toggle in that section; a known value turns its one
        /// toggle on. The whole pass runs with _initSelection raised so the handlers ignore these
        /// changes.
        /// </summary>
        private void ShowSelectEffect(List<ActionEffectSelectionType> types)
        {
            _initSelection = true;
            types.ForEach(
                type =>
                {
                    switch (type)
                    {
                        case ActionEffectSelectionType.TypePoint:
                            object enterPoint = GetSelectionByType(typeof(ActionEnterPoint));
                            if (enterPoint == null)
                            {
                                _pointNear.isOn = false;
                                _pointFar.isOn = false;
                            }
                            else
                            {
                                // Only the matching toggle is set on; toggles for other values are
                                // not turned off here. A value outside the listed cases changes
                                // nothing.
                                switch ((ActionEnterPoint)enterPoint)
                                {
                                    case ActionEnterPoint.PointNear:
                                        _pointNear.isOn = true;
                                        break;
                                    case ActionEnterPoint.PointFar:
                                        _pointFar.isOn = true;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeModelDirection:
                            // Model direction, text direction and sweep direction all read the one
                            // ActionRotateAxis field. ForwardAxis is shown as Right, RightAxis as
                            // Clockwise and AntiRightAxis as Anticlockwise.
                            object modelDirection = GetSelectionByType(typeof(ActionRotateAxis));
                            if (modelDirection == null)
                            {
                                _modelDirectionRight.isOn = false;
                                _modelDirectionUp.isOn = false;
                                _modelDirectionClockwise.isOn = false;
                                _modelDirectionLeft.isOn = false;
                                _modelDirectionDown.isOn = false;
                                _modelDirectionAnticlockwise.isOn = false;
                            }
                            else
                            {
                                switch ((ActionRotateAxis)modelDirection)
                                {
                                    case ActionRotateAxis.ForwardAxis:
                                        _modelDirectionRight.isOn = true;
                                        break;
                                    case ActionRotateAxis.UpAxis:
                                        _modelDirectionUp.isOn = true;
                                        break;
                                    case ActionRotateAxis.RightAxis:
                                        _modelDirectionClockwise.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiForwardAxis:
                                        _modelDirectionLeft.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiUpAxis:
                                        _modelDirectionDown.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiRightAxis:
                                        _modelDirectionAnticlockwise.isOn = true;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeDirection:
                            object direction = GetSelectionByType(typeof(ActionRotateAxis));
                            if (direction == null)
                            {
                                _directionRight.isOn = false;
                                _directionUp.isOn = false;
                                _directionClockwise.isOn = false;
                                _directionLeft.isOn = false;
                                _directionDown.isOn = false;
                                _directionAnticlockwise.isOn = false;
                            }
                            else
                            {
                                switch ((ActionRotateAxis)direction)
                                {
                                    case ActionRotateAxis.ForwardAxis:
                                        _directionRight.isOn = true;
                                        break;
                                    case ActionRotateAxis.UpAxis:
                                        _directionUp.isOn = true;
                                        break;
                                    case ActionRotateAxis.RightAxis:
                                        _directionClockwise.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiForwardAxis:
                                        _directionLeft.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiUpAxis:
                                        _directionDown.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiRightAxis:
                                        _directionAnticlockwise.isOn = true;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeSwingTextDirection:
                            object swingTextDirection = GetSelectionByType(typeof(BlendDirection));
                            if (swingTextDirection == null)
                            {
                                _swingTextDirectionDown.isOn = false;
                                _swingTextDirectionBack.isOn = false;
                                _swingTextDirectionUp.isOn = false;
                                _swingTextDirectionForward.isOn = false;
                            }
                            else
                            {
                                switch ((BlendDirection)swingTextDirection)
                                {
                                    case BlendDirection.AntiUpAxis:
                                        _swingTextDirectionDown.isOn = true;
                                        break;
                                    case BlendDirection.AntiForwardAxis:
                                        _swingTextDirectionBack.isOn = true;
                                        break;
                                    case BlendDirection.UpAxis:
                                        _swingTextDirectionUp.isOn = true;
                                        break;
                                    case BlendDirection.ForwardAxis:
                                        _swingTextDirectionForward.isOn = true;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeFlowDirection:
                            object flowDirection = GetSelectionByType(typeof(ActionRotateAxis));
                            if (flowDirection == null)
                            {
                                _flowDirectionDown.isOn = false;
                                _flowDirectionRight.isOn = false;
                                _flowDirectionClockwise.isOn = false;
                                _flowDirectionUp.isOn = false;
                                _flowDirectionLeft.isOn = false;
                                _flowDirectionAnticlockwise.isOn = false;
                            }
                            else
                            {
                                switch ((ActionRotateAxis)flowDirection)
                                {
                                    case ActionRotateAxis.AntiUpAxis:
                                        _flowDirectionDown.isOn = true;
                                        break;
                                    case ActionRotateAxis.ForwardAxis:
                                        _flowDirectionRight.isOn = true;
                                        break;
                                    case ActionRotateAxis.RightAxis:
                                        _flowDirectionClockwise.isOn = true;
                                        break;
                                    case ActionRotateAxis.UpAxis:
                                        _flowDirectionUp.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiForwardAxis:
                                        _flowDirectionLeft.isOn = true;
                                        break;
                                    case ActionRotateAxis.AntiRightAxis:
                                        _flowDirectionAnticlockwise.isOn = true;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeOpenDirection:
                            object openDirection = GetSelectionByType(typeof(BlendAnchor));
                            if (openDirection == null)
                            {
                                _openDirectionCenter.isOn = false;
                                _openDirectionLeft.isOn = false;
                                _openDirectionRight.isOn = false;
                            }
                            else
                            {
                                switch ((BlendAnchor)openDirection)
                                {
                                    case BlendAnchor.CenterAnchor:
                                        _openDirectionCenter.isOn = true;
                                        break;
                                    case BlendAnchor.LeftAnchor:
                                        _openDirectionLeft.isOn = true;
                                        break;
                                    case BlendAnchor.RightAnchor:
                                        _openDirectionRight.isOn = true;
                                        break;
                                    // Unlike the other sections, a value that is none of the three
                                    // anchors clears every opening toggle.
                                    default:
                                        _openDirectionCenter.isOn = false;
                                        _openDirectionLeft.isOn = false;
                                        _openDirectionRight.isOn = false;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeStrength:
                            object strength = GetSelectionByType(typeof(ActionStrength));
                            if (strength == null)
                            {
                                _strengthLow.isOn = false;
                                _strengthMiddle.isOn = false;
                                _strengthHigh.isOn = false;
                            }
                            else
                            {
                                switch ((ActionStrength)strength)
                                {
                                    case ActionStrength.StregLow:
                                        _strengthLow.isOn = true;
                                        break;
                                    case ActionStrength.StregMiddle:
                                        _strengthMiddle.isOn = true;
                                        break;
                                    case ActionStrength.StregHigh:
                                        _strengthHigh.isOn = true;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeRotation:
                            object axis = GetSelectionByType(typeof(ActionAxis));
                            if (axis == null)
                            {
                                _rotationView.isOn = false;
                                _rotationLocal.isOn = false;
                            }
                            else
                            {
                                switch ((ActionAxis)axis)
                                {
                                    case ActionAxis.AxisView:
                                        _rotationView.isOn = true;
                                        break;
                                    case ActionAxis.AxisLocal:
                                        _rotationLocal.isOn = true;
                                        break;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeModelStrength:
                            // Model strength reads the same "times" field as the repeat count
                            // section. It is looked up by name because it is a number, not an
                            // enum.
                            object modelStrength = GetSelectionByName("times");
                            if (modelStrength == null)
                            {
                                _modelStrengthHalf.isOn = false;
                                _modelStrengthCircle.isOn = false;
                                _modelStrengthContinuous.isOn = false;
                            }
                            else
                            {
                                // The field may hold a boxed int or a boxed float. The int is
                                // widened to float, and any other boxed type makes the float
                                // unboxing throw InvalidCastException.
                                float value = modelStrength as int? ?? (float)modelStrength;
                                // Values are matched with a 0.01 tolerance: 0.5 lights Half, 1
                                // lights Circle, and every other value, such as 0 or 2, lights
                                // Continuous.
                                if (Math.Abs(value - 0.5) < 0.01)
                                {
                                    _modelStrengthHalf.isOn = true;
                                }
                                else if (Math.Abs(value - 1) < 0.01)
                                {
                                    _modelStrengthCircle.isOn = true;
                                }
                                else
                                {
                                    _modelStrengthContinuous.isOn = true;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeTimes:
                            object times = GetSelectionByName("times");
                            if (times == null)
                            {
                                _tiemsOnce.isOn = false;
                                _tiemsTwice.isOn = false;
                                _tiemsContinuous.isOn = false;
                            }
                            else
                            {
                                float value = times as int? ?? (float)times;
                                // For example, times = 1 lights Once, times = 2 lights Twice, and
                                // 0 or 0.5 both fall through to Continuous.
                                if (Math.Abs(value - 1) < 0.01)
                                {
                                    _tiemsOnce.isOn = true;
                                }
                                else if (Math.Abs(value - 2) < 0.01)
                                {
                                    _tiemsTwice.isOn = true;
                                }
                                else
                                {
                                    _tiemsContinuous.isOn = true;
                                }
                            }

                            break;
                        case ActionEffectSelectionType.TypeOneByOne:
                            object oneByOne = GetSelectionByName("oneByOne");
                            // The toggle is on only when the actions that have the field all hold
                            // true. A disagreement yields null and leaves it off.
                            _oneByOneToggle.isOn = oneByOne != null && (bool)oneByOne;

                            object delayPercent = GetSelectionByName("delayPercent");
                            // When the actions disagree on delayPercent, or none has it, the box
                            // is emptied and both step buttons are disabled.
                            if (delayPercent == null)
                            {
                                _oneByOneInputField.text = string.Empty;
                                _oneByOneUp.interactable = _oneByOneDown.interactable = false;
                            }
                            else
                            {
                                // The stored fraction is shown as a whole percent rounded down, so
                                // 0.5 becomes 50%. Up is disabled at 100 and Down at 0, the same
                                // limits CountDelay enforces.
                                int percent = (int)Math.Floor((float)delayPercent * 100);
                                _oneByOneUp.interactable = percent != 100;
                                _oneByOneDown.interactable = percent != 0;
                                _oneByOneInputField.text = $"{percent}%";
                            }

                            break;
                        default:
                            // Any section type without a case here throws, so the switch must
                            // handle every type the helper returns.
                            throw new ArgumentOutOfRangeException(nameof(type), type, null);
                    }
                });
            // Lowered only after all sections are set, so the handlers react to user clicks again.
            _initSelection = false;
        }

        #region 方位事件

        /// <summary>
        /// Each toggle handler acts only when its toggle turns on and the dialog is not filling
        /// itself in; the false call a toggle gets when switching off is ignored.
        /// SetSelectionByType then writes the enum value into every selected action, replays them
        /// and closes the dialog.
        /// </summary>
        private void OnPointNearEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionEnterPoint.PointNear);
        }

        private void OnPointFarEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionEnterPoint.PointFar);
        }

        /// <summary>
        /// The direction, strength, rotation and count handlers repeat the guard a second time to
        /// log a statistic event, tagged with the first action's template id, after the value has
        /// been written. This handler serves the Right toggle of both the text and model direction
        /// sections.
        /// </summary>
        private void OnDirectionRightEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.ForwardAxis);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_MoveRight], infoMap);
            }
        }

        private void OnDirectionUpEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.UpAxis);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_MoveUp], infoMap);
            }
        }

        private void OnDirectionClickwiseEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.RightAxis);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_MoveCW], infoMap);
            }
        }

        private void OnDeirectionLeftEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.AntiForwardAxis);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_MoveLeft], infoMap);
            }
        }

        private void OnDirectionDownEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.AntiUpAxis);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_MoveDown], infoMap);
            }
        }

        private void OnDirectionAnticalockwiseEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.AntiRightAxis);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_MoveACW], infoMap);
            }
        }

        #endregion

        #region 摆数事件

        /// <summary>
        /// Swing handlers only write BlendDirection and log no statistic.
        /// </summary>
        private void OnSwingTextDirectionForwardEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(BlendDirection.ForwardAxis);
        }

        private void OnSwingTextDirectionUpEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(BlendDirection.UpAxis);
        }

        private void OnSwingTextDirectionBackEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(BlendDirection.AntiForwardAxis);
        }

        private void OnSwingTextDirectionDownEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(BlendDirection.AntiUpAxis);
        }

        #endregion

        #region 扫光事件

        /// <summary>
        /// Sweep handlers write ActionRotateAxis like the direction handlers, but without statistic
        /// events.
        /// </summary>
        private void OnFlowDirectionRightEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.ForwardAxis);
        }

        private void OnFlowDirectionUpEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.UpAxis);
        }

        private void OnFlowDirectionClockwiseEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.RightAxis);
        }

        private void OnFlowDirectionLeftEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.AntiForwardAxis);
        }

        private void OnFlowDirectionDownEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.AntiUpAxis);
        }

        private void OnFlowDirectionAnticlockwiseEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionRotateAxis.AntiRightAxis);
        }

        #endregion

        #region 开合事件

        /// <summary>
        /// Opening handlers write BlendAnchor and log nothing.
        /// </summary>
        private void OnOpenDirectionCenterEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(BlendAnchor.CenterAnchor);
        }

        private void OnOpenDirectionRightEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(BlendAnchor.RightAnchor);
        }

        private void OnOpenDirectionLeftEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(BlendAnchor.LeftAnchor);
        }

        #endregion

        #region 动作强度事件

        /// <summary>
        /// Strength handlers write ActionStrength and log a tiny, middle or strong event.
        /// </summary>
        private void OnStrengthLowEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionStrength.StregLow);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_EffectTiny], infoMap);
            }
        }

        private void OnStrengthMiddleEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionStrength.StregMiddle);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_EffectMiddle], infoMap);
            }
        }

        private void OnStrengthHighEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionStrength.StregHigh);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_EffectStrong], infoMap);
            }
        }

        #endregion

        #region 旋转事件

        /// <summary>
        /// Rotation centre handlers write ActionAxis and log a view-centre or object-centre event.
        /// </summary>
        private void OnRotationViewEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionAxis.AxisView);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_ViewCenter], infoMap);
            }
        }

        private void OnRotationLocalEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByType(ActionAxis.AxisLocal);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_ObjCenter], infoMap);
            }
        }

        #endregion

        #region 次数事件

        /// <summary>
        /// Half is the one choice that writes a float, 0.5f, into "times". Once, Twice and
        /// Continuous write the ints 1, 2 and 0.
        /// </summary>
        private void OnModelStrengthHalfEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByName("times", 0.5f);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_HalfRotate], infoMap);
            }
        }

        /// <summary>
        /// Used by both the Once toggle and the model Circle toggle; both write times = 1.
        /// </summary>
        private void OnTimeOnceEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByName("times", 1);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                // For the ActionTurntable and ActionVariableTurntable templates, compared by id
                // text, this logs the rotate event. Any other template logs the once event.
                if (_currentActionDatas[0].actionTemplateId.ToString() == "ActionTurntable" || _currentActionDatas[0].actionTemplateId.ToString() == "ActionVariableTurntable")
                {
                    StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_Rotate], infoMap);
                }
                else
                {
                    StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_Once], infoMap);
                }
            }
        }

        private void OnTimeTwiceEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByName("times", 2);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_Twice], infoMap);
            }
        }

        /// <summary>
        /// Shared by the Continuous toggles of the count and model strength sections. A stored 0 is
        /// read back as Continuous because it is not near 0.5, 1 or 2.
        /// </summary>
        private void OnTimesContinusEvent(bool value)
        {
            if (value && !_initSelection)
                SetSelectionByName("times", 0);
            if (!_initSelection && value)
            {
                Dictionary<string, string> infoMap = new Dictionary<string, string>();
                infoMap.Add("ActionName", _currentActionDatas[0].actionTemplateId.ToString());
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionEffect_Text_Constant], infoMap);
            }
        }

        #endregion

        #region 逐字事件

        /// <summary>
        /// Unlike the other toggles, this one writes both on and off. Clearing it also stores
        /// false, replays the actions and closes the dialog.
        /// </summary>
        private void OnOneByOneToggleEvent(bool value)
        {
            if (!_initSelection)
                SetSelectionByName("oneByOne", value);
        }

        /// <summary>
        /// The typed text passed in is not used. CountDelay with a step of 0 rereads the field,
        /// clamps it and saves it; for example, typing 250 stores 1.0 and shows 100%.
        /// </summary>
        private void OnOnebyOneInputEvent(string value)
        {
            if (!_initSelection)
                CountDelay(0);
        }

        /// <summary>
        /// The step buttons move the delay by 10 percentage points. They have no _initSelection
        /// check because only a click fires them.
        /// </summary>
        private void OnOneByOneUpEvent()
        {
            CountDelay(10);
        }

        private void OnOneByOneDownEvent()
        {
            CountDelay(-10);
        }

        /// <summary>
        /// Reads the current percent text, adds the step and clamps the result to 0..100. It then
        /// writes the value back to the box and, as a fraction, to every selected action. For
        /// example, 95% with a step of +10 gives 105, which is clamped to 100, shown as 100% and
        /// stored as 1.0, and Up is then disabled.
        /// </summary>
        private void CountDelay(int value)
        {
            string percent = _oneByOneInputField.text;
            // Only the '%' sign is stripped before parsing. Text that cannot be read as a number
            // counts as 0, and a decimal value is rounded down.
            float.TryParse(percent.Replace("%", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out float parsed);
            // Negative input is floored further down, so -2.5 becomes -3, and the clamp below then
            // lifts it to 0.
            int percentValue = (int)Math.Floor(parsed);
            percentValue += value;
            percentValue = Mathf.Clamp(percentValue, 0, 100);
            float delayPercent = percentValue / 100f;
            _oneByOneInputField.text = $"{percentValue}%";
            _oneByOneUp.interactable = percentValue != 100;
            _oneByOneDown.interactable = percentValue != 0;
            // close is false, so the dialog stays open for more steps. The actions are replayed
            // only while the per-character toggle is on; with it off, the value is still stored.
            SetSelectionByName("delayPercent", delayPercent, _oneByOneToggle.isOn, false);
        }

        /// <summary>
        /// Character filter for the delay box: returning '\0' rejects the typed character, and any
        /// other return value is inserted. It allows digits, a minus at the front, one decimal
        /// point and one percent sign after a digit. It rejects any character typed at position 0
        /// in front of an existing minus.
        /// </summary>
        private char OnValidateIntegerPercentInput(string text, int pos, char ch)
        {
            bool isHeadSymbol = pos == 0 && text.Length > 0 && text[0] == '-';
            // True when the caret is at the start or the current selection touches index 0, so a
            // minus typed now would land at the front of the text.
            bool hasSelection = _oneByOneInputField.caretPosition == 0 ||
                                (_oneByOneInputField.selectionAnchorPosition == 0 && _oneByOneInputField.selectionFocusPosition == 0) ||
                                (_oneByOneInputField.selectionAnchorPosition != _oneByOneInputField.selectionFocusPosition &&
                                 (_oneByOneInputField.selectionAnchorPosition == 0 || _oneByOneInputField.selectionFocusPosition == 0));

            if (!isHeadSymbol)
            {
                //数字
                if (ch >= '0' && ch <= '9')
                {
                    // A digit is refused right after a percent sign, so nothing can follow the %.
                    // At the start of the text prevChar is a space, which lets the digit through.
                    char prevChar = text.Length > 0 && pos > 0 ? text[pos - 1] : ' ';
                    if (prevChar != '%')
                    {
                        return ch;
                    }
                }

                //只允许一个负号,且只在索引0位时
                if (ch == '-' && (pos == 0 || hasSelection))
                    return ch;

                //只允许一个小数点，前一位必须为数字,首位除外
                if (ch == '.' && !text.Contains("."))
                {
                    // A decimal point is allowed after a digit or at the very start, where
                    // prevChar is a space, and only when the text has none yet.
                    char prevChar = text.Length > 0 && pos > 0 ? text[pos - 1] : ' ';
                    if (prevChar >= '0' && prevChar <= '9' || prevChar == ' ')
                    {
                        return ch;
                    }
                }

                //百分号只允许一个，且只在前一位是数字时可以编辑
                if (ch == '%' && !text.Contains("%"))
                {
                    // The percent sign needs a digit just before it and may appear once. For
                    // example, 45 with the caret at the end accepts %, giving 45%, and further
                    // digits typed after the % are then refused.
                    char prevChar = text.Length > 0 && pos > 0 ? text[pos - 1] : ' ';
                    if (prevChar >= '0' && prevChar <= '9')
                    {
                        return ch;
                    }
                }
            }


            // Reached for letters, a second point or percent sign, a minus away from the front,
            // and any character in front of a leading minus.
            return '\0';
        }

        #endregion

        /// <summary>
        /// Merges one enum-typed value across all selected actions, taking the first public field
        /// of exactly that type on each action's baseParam. It returns the shared value when every
        /// action that has the field agrees. It returns null when two differ, when none has the
        /// field, or when the list is null; actions with a null baseParam are skipped. For example,
        /// StregLow and StregHigh give null, which clears the strength toggles.
        /// </summary>
        private object GetSelectionByType(Type type)
        {
            object value = null;
            if (_currentActionDatas != null)
                foreach (var data in _currentActionDatas)
                {
                    if (data.baseParam == null)
                        continue;

                    foreach (var field in data.baseParam.GetType().GetFields())
                    {
                        if (field.FieldType != type)
                            continue;
                        // Equals compares the boxed values, so two boxed StregLow count as the
                        // same. The first mismatch returns null at once, without looking at the
                        // remaining actions.
                        if (value == null)
                        {
                            value = field.GetValue(data.baseParam);
                        }
                        else if (!Equals(value, field.GetValue(data.baseParam)))
                        {
                            return null;
                        }

                        // Only the first matching field of each action is used.
                        break;
                    }
                }

            return value;
        }

        /// <summary>
        /// Same merge as GetSelectionByType, but it matches the field by exact, case-sensitive
        /// name. It is used for the numeric and bool parameters "times", "oneByOne" and
        /// "delayPercent".
        /// </summary>
        private object GetSelectionByName(string fieldName)
        {
            object value = null;
            if (_currentActionDatas != null)
                foreach (var data in _currentActionDatas)
                {
                    if (data.baseParam == null)
                        continue;

                    foreach (var field in data.baseParam.GetType().GetFields())
                    {
                        if (!field.Name.Equals(fieldName))
                            continue;
                        if (value == null)
                        {
                            value = field.GetValue(data.baseParam);
                        }
                        else if (!Equals(value, field.GetValue(data.baseParam)))
                        {
                            return null;
                        }

                        break;
                    }
                }

            return value;
        }

        /// <summary>
        /// Writes the value into the first public field of type T on each selected action's
        /// baseParam and skips actions without such a field. With action true, every selected
        /// action is then replayed through EditActionControl.Instance.PlayAction. With close true,
        /// the dialog closes even when there was nothing to write. All enum-based picks use the
        /// defaults, so they replay and close.
        /// </summary>
        private void SetSelectionByType<T>(T value, bool action = true, bool close = true)
        {
            if (_currentActionDatas != null)
            {
                _currentActionDatas.ForEach(
                    data =>
                    {
                        foreach (var field in data.baseParam.GetType().GetFields())
                        {
                            if (field.FieldType != typeof(T))
                                continue;
                            field.SetValue(data.baseParam, value);
                            break;
                        }
                    });

                // Replay starts only after every action has been updated, so each plays with its
                // new value.
                if (action)
                    _currentActionDatas.ForEach(EditActionControl.Instance.PlayAction);
            }

            if (close)
            {
                UIManager.Instance.Close(this);
            }
        }

        /// <summary>
        /// Name-based counterpart of SetSelectionByType, with the same replay and close flags. In
        /// this class only CountDelay passes other values; every toggle pick keeps both true.
        /// </summary>
        private void SetSelectionByName(string fieldName, object value, bool action = true, bool close = true)
        {
            if (_currentActionDatas != null)
            {
                _currentActionDatas.ForEach(
                    data =>
                    {
                        foreach (var field in data.baseParam.GetType().GetFields())
                        {
                            if (!field.Name.Equals(fieldName))
                                continue;
                            field.SetValue(data.baseParam, value);
                            break;
                        }
                    });

                if (action)
                    _currentActionDatas.ForEach(EditActionControl.Instance.PlayAction);
            }

            if (close)
            {
                UIManager.Instance.Close(this);
            }
        }

        /// <summary>
        /// IModal registration with ModalProxy, called at the end of OnEnter; UnregisterModal below
        /// undoes it from OnExit.
        /// </summary>
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
    }
}
