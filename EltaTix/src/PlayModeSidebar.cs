/*
 * Two mirrored sidebars, Left and Right, for play mode. Each has a function list (brush, tools,
 * mobile connect, play over) and a tools list that moves with its container. Awake finds every
 * control by hierarchy path, binds the same handlers to both sides and subscribes to singleton
 * events; OnDestroy removes those subscriptions and restores touch effects and gizmos. Start
 * records each container's collapsed and expanded positions, which the expand and collapse methods
 * and OnToolsChanged rely on. Handlers keep left and right toggles in step, and expanding one side
 * collapses the other.
 */
using System;
using BasicOperation;
using GalroRo;
using SylaTec;
using PriviZo.Statistic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    public class PlayModeSidebar : MonoBehaviour
    {
        private RectTransform transLeft;
        private RectTransform transLeftContainer;
        private RectTransform transLeftFunctionList;
        private Toggle toggleLeftBrush;
        private Toggle toggleLeftTools;
        private Toggle toggleLeftMobileConnect;
        private Toggle toggleLeftPlayOver;
        private RectTransform transLeftPanelControl;
        private Button leftBtnCollapse;
        private Button leftBtnExpand;
        /// <summary>
        /// Both positions stay zero until Start runs, so position checks in OnToolsChanged only
        /// match correctly after Start.
        /// </summary>
        Vector3 vLeftContainerCollapsePos = Vector3.zero;
        Vector3 vLeftContainerExpandPos = Vector3.zero;

        private RectTransform transLeftToolsList;
        private Button btnLeftToolDynamicBackground;
        private Button btnLeftToolPictureBackground;
        private Button btnLeftToolFlower;
        private Text textLeftFlower;

        private RectTransform transRight;
        private RectTransform transRightContainer;
        private RectTransform transRightFunctionList;
        private Toggle toggleRightBrush;
        private Toggle toggleRightTools;
        private Toggle toggleRightMobileConnect;
        private Toggle toggleRightPlayOver;
        private RectTransform transRightPanelControl;
        private Button rightBtnCollapse;
        private Button rightBtnExpand;
        Vector3 vRightContainerCollapsePos = Vector3.zero;
        Vector3 vRightContainerExpandPos = Vector3.zero;

        private RectTransform transRightToolsList;
        private Button btnRightToolDynamicBackground;
        private Button btnRightToolPictureBackground;
        private Button btnRightToolFlower;
        private Text textRightFlower;

        private bool isBrushOpen = false;

        void Awake()
        {
            transLeft = this.transform.Find("Left") as RectTransform;
            transLeftContainer = transLeft.Find("Container") as RectTransform;
            transLeftFunctionList = transLeftContainer.Find("FunctionList") as RectTransform;
            var leftToggleBrush = transLeftFunctionList.Find("Scroll View/Viewport/Content/ToggleBrush");
            // Brush toggles are hidden on both sides when the sidebar is created.
            leftToggleBrush.gameObject.SetActive(false);
            toggleLeftBrush = leftToggleBrush.GetComponent<Toggle>();
            toggleLeftBrush.onValueChanged.AddListener(OnBrushChanged);
            toggleLeftTools = transLeftFunctionList.Find("Scroll View/Viewport/Content/ToggleTools").GetComponent<Toggle>();
            toggleLeftTools.onValueChanged.AddListener(OnToolsChanged);
            toggleLeftMobileConnect = transLeftFunctionList.Find("Scroll View/Viewport/Content/ToggleMobileConnect").GetComponent<Toggle>();
            toggleLeftMobileConnect.onValueChanged.AddListener(OnMobileConnectChanged);
            toggleLeftPlayOver = transLeftFunctionList.Find("Scroll View/Viewport/Content/TogglePlayOver").GetComponent<Toggle>();
            toggleLeftPlayOver.onValueChanged.AddListener(OnPlayOverChanged);
            transLeftPanelControl = transLeftFunctionList.Find("PanelControl") as RectTransform;
            leftBtnCollapse = transLeftPanelControl.Find("BtnCollapse").GetComponent<Button>();
            leftBtnCollapse.onClick.AddListener(OnLeftBtnCollapseClick);
            leftBtnExpand = transLeftPanelControl.Find("BtnExpand").GetComponent<Button>();
            leftBtnExpand.onClick.AddListener(OnLeftBtnExpandClick);

            // Each tools list is a child of its container, so it moves along when the container is
            // expanded or collapsed.
            transLeftToolsList = transLeftContainer.Find("ToolsList") as RectTransform;
            Button leftBtnClose = transLeftToolsList.Find("Title/BtnClose").GetComponent<Button>();
            leftBtnClose.onClick.AddListener(OnLeftToolsListBtnCloseClick);
            btnLeftToolDynamicBackground = transLeftToolsList.Find("ToolsContainer/Viewport/Content/ToolDynamicBackground").GetComponent<Button>();
            btnLeftToolDynamicBackground.onClick.AddListener(OnToolDynamicBackgroundClick);
            btnLeftToolPictureBackground = transLeftToolsList.Find("ToolsContainer/Viewport/Content/ToolPictureBackground").GetComponent<Button>();
            btnLeftToolPictureBackground.onClick.AddListener(OnToolPictureBackgroundClick);
            btnLeftToolFlower = transLeftToolsList.Find("ToolsContainer/Viewport/Content/ToolFlower").GetComponent<Button>();
            btnLeftToolFlower.onClick.AddListener(OnToolFlowerClick);
            // Takes the first Text under each flower button; RefreshFlowerText writes both labels
            // together.
            textLeftFlower = btnLeftToolFlower.GetComponentInChildren<Text>();

            transRight = this.transform.Find("Right") as RectTransform;
            transRightContainer = transRight.Find("Container") as RectTransform;
            transRightFunctionList = transRightContainer.Find("FunctionList") as RectTransform;
            // The local variable shadows the field, so the Toggle is stored through
            // this.toggleRightBrush.
            var toggleRightBrush = transRightFunctionList.Find("Scroll View/Viewport/Content/ToggleBrush");
            toggleRightBrush.gameObject.SetActive(false);
            this.toggleRightBrush = toggleRightBrush.GetComponent<Toggle>();
            this.toggleRightBrush.onValueChanged.AddListener(OnBrushChanged);
            toggleRightTools = transRightFunctionList.Find("Scroll View/Viewport/Content/ToggleTools").GetComponent<Toggle>();
            toggleRightTools.onValueChanged.AddListener(OnToolsChanged);
            toggleRightMobileConnect = transRightFunctionList.Find("Scroll View/Viewport/Content/ToggleMobileConnect").GetComponent<Toggle>();
            toggleRightMobileConnect.onValueChanged.AddListener(OnMobileConnectChanged);
            toggleRightPlayOver = transRightFunctionList.Find("Scroll View/Viewport/Content/TogglePlayOver").GetComponent<Toggle>();
            toggleRightPlayOver.onValueChanged.AddListener(OnPlayOverChanged);
            transRightPanelControl = transRightFunctionList.Find("PanelControl") as RectTransform;
            rightBtnCollapse = transRightPanelControl.Find("BtnCollapse").GetComponent<Button>();
            rightBtnCollapse.onClick.AddListener(OnRightBtnCollapseClick);
            rightBtnExpand = transRightPanelControl.Find("BtnExpand").GetComponent<Button>();
            rightBtnExpand.onClick.AddListener(OnRightBtnExpandClick);

            transRightToolsList = transRightContainer.Find("ToolsList") as RectTransform;
            Button rightBtnClose = transRightToolsList.Find("Title/BtnClose").GetComponent<Button>();
            rightBtnClose.onClick.AddListener(OnRightToolsListBtnCloseClick);
            btnRightToolDynamicBackground = transRightToolsList.Find("ToolsContainer/Viewport/Content/ToolDynamicBackground").GetComponent<Button>();
            btnRightToolDynamicBackground.onClick.AddListener(OnToolDynamicBackgroundClick);
            btnRightToolPictureBackground = transRightToolsList.Find("ToolsContainer/Viewport/Content/ToolPictureBackground").GetComponent<Button>();
            btnRightToolPictureBackground.onClick.AddListener(OnToolPictureBackgroundClick);
            btnRightToolFlower = transRightToolsList.Find("ToolsContainer/Viewport/Content/ToolFlower").GetComponent<Button>();
            btnRightToolFlower.onClick.AddListener(OnToolFlowerClick);
            textRightFlower = btnRightToolFlower.GetComponentInChildren<Text>();

            // If touch effects are already enabled when the sidebar appears, they are started and
            // gizmos are turned off, matching what Instance_OnStateChanged does on later changes.
            RefreshFlowerText();
            if (GestureFX.TouchEffectManager.Instance.GetEnable())
            {
                GestureFX.TouchEffectManager.Instance.StartTouchFX();
                EnableGizmo(false);
            }

            // These events belong to singletons that can outlive this component, so each
            // subscription is removed in OnDestroy to stop handlers from running on a destroyed
            // sidebar.
            GestureFX.TouchEffectManager.Instance.OnStateChanged += Instance_OnStateChanged;
            MobileModel.Instance.OnBrushMsgReceived += Instance_OnBrushMsgReceived;
            PlayControl.Instance.SwitchLeaveTailPage += Instance_SwitchLeaveTailPage;
            PlayControl.Instance.OnSwitchTailPage += OnSwitchTailPageEvent;
            FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;
        }

        void Start()
        {
            vLeftContainerCollapsePos = transLeftContainer.localPosition;
            // The left container expands rightwards by the function list width. For example,
            // collapsed x = -500 and width 120 give expanded x = -380. The right side subtracts
            // the width instead.
            vLeftContainerExpandPos = new Vector3(transLeftContainer.localPosition.x + transLeftFunctionList.rect.width, transLeftContainer.localPosition.y, transLeftContainer.localPosition.z);

            vRightContainerCollapsePos = transRightContainer.localPosition;
            vRightContainerExpandPos = new Vector3(transRightContainer.localPosition.x - transRightFunctionList.rect.width, transRightContainer.localPosition.y, transRightContainer.localPosition.z);
        }

        void OnDestroy()
        {
            // Turns touch effects off and gizmos back on regardless of their current state before
            // unsubscribing.
            GestureFX.TouchEffectManager.Instance.CloseTouchFX();
            EnableGizmo(true);

            GestureFX.TouchEffectManager.Instance.OnStateChanged -= Instance_OnStateChanged;
            MobileModel.Instance.OnBrushMsgReceived -= Instance_OnBrushMsgReceived;
            PlayControl.Instance.SwitchLeaveTailPage -= Instance_SwitchLeaveTailPage;
            PlayControl.Instance.OnSwitchTailPage -= OnSwitchTailPageEvent;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;
        }

        /// <summary>
        /// Any page switch, and leaving the tail page, ask MobileModel to show the brush again.
        /// Entering the tail page hides it in OnSwitchTailPageEvent.
        /// </summary>
        private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            MobileModel.Instance.ShowBrush();
        }

        /// <summary>
        /// Brush toggles act as one-shot buttons: both are reset to off at the end. That reset
        /// raises this handler again with false, which only repeats the reset. Outside the editor,
        /// turning one on hides both containers and opens the brush, passing true for the left
        /// toggle and false for the right. In the editor, only the reset happens.
        /// </summary>
        private void OnBrushChanged(bool isOn)
        {
            if (isOn)
            {
                if (false == UnityEngine.Application.isEditor)
                {
                    transLeftContainer.gameObject.SetActive(false);
                    transRightContainer.gameObject.SetActive(false);

                    if (toggleLeftBrush.isOn)
                    {
                        MobileModel.Instance.OpenBrush(true);
                    }
                    else if (toggleRightBrush.isOn)
                    {
                        MobileModel.Instance.OpenBrush(false);
                    }
                }
            }

            toggleLeftBrush.isOn = false;
            toggleRightBrush.isOn = false;
        }

        private void Instance_OnBrushMsgReceived(object sender, BrushEventArgs e)
        {
            // A close message takes precedence: it shows both containers and returns before DoOpen
            // is checked. In this class, containers hidden by OnBrushChanged reappear only through
            // this close message.
            if (e.DoClose)
            {
                isBrushOpen = false;

                transLeftContainer.gameObject.SetActive(true);
                transRightContainer.gameObject.SetActive(true);

                return;
            }

            if (e.DoOpen)
            {
                isBrushOpen = true;

                transLeftContainer.gameObject.SetActive(false);
                transRightContainer.gameObject.SetActive(false);
            }
        }

        private void OnMobileConnectChanged(bool isOn)
        {
            // Setting the other side's toggle raises this handler again with the same value. Unity
            // skips the callback when a value is unchanged, so the recursion stops there. The
            // nested call still reaches the open or close below, so the QR panel call can run
            // twice per click.
            toggleLeftMobileConnect.isOn = isOn;
            toggleRightMobileConnect.isOn = isOn;

            if (isOn)
            {
                UIManager.Instance.Open<UIDlgMobileQRCodePanel>();
            }
            else
            {
                UIManager.Instance.Close<UIDlgMobileQRCodePanel>();
            }
        }

        private void OnToolsChanged(bool isOn)
        {
            // A tools list opens only on a side whose container is at its expanded position; if
            // both sides are collapsed, the toggles turn on but no list shows. Unity's Vector3
            // equality is approximate, so tiny float drift still matches.
            if (isOn)
            {
                if (this.transRightContainer.localPosition == vRightContainerExpandPos)
                {
                    transRightToolsList.gameObject.SetActive(true);
                }
                else
                {
                    transRightToolsList.gameObject.SetActive(false);
                }

                if (this.transLeftContainer.localPosition == vLeftContainerExpandPos)
                {
                    transLeftToolsList.gameObject.SetActive(true);
                }
                else
                {
                    transLeftToolsList.gameObject.SetActive(false);
                }
            }
            else
            {
                transRightToolsList.gameObject.SetActive(false);
                transLeftToolsList.gameObject.SetActive(false);
            }

            // Mirrors the state to both toggles. The handler run raised for the other toggle sees
            // the same value and makes the same visibility decision.
            toggleLeftTools.isOn = isOn;
            toggleRightTools.isOn = isOn;
        }

        private void OnPlayOverChanged(bool isOn)
        {
            // Transitions PPTStateManager to FSMStateEnum.Generic when the toggle turns on;
            // turning it off does nothing here.
            if (isOn)
            {
                PPTStateManager.Instance.Transite(FSMStateEnum.Generic);
            }
        }

        private void OnLeftBtnExpandClick()
        {
            ExpandLeftContainer();
            CollapseRightContainer();

            // Expanding the left side collapses the right. An open tools list moves from right to
            // left so it stays on the expanded side.
            if (transRightToolsList.gameObject.activeSelf)
            {
                transRightToolsList.gameObject.SetActive(false);
                transLeftToolsList.gameObject.SetActive(true);
            }
        }

        private void OnLeftBtnCollapseClick()
        {
            CollapseLeftContainer();
        }

        /// <summary>
        /// Mirror of OnLeftBtnExpandClick for the right side.
        /// </summary>
        private void OnRightBtnExpandClick()
        {
            ExpandRightContainer();
            CollapseLeftContainer();

            if (transLeftToolsList.gameObject.activeSelf)
            {
                transLeftToolsList.gameObject.SetActive(false);
                transRightToolsList.gameObject.SetActive(true);
            }
        }

        private void OnRightBtnCollapseClick()
        {
            CollapseRightContainer();
        }

        /// <summary>
        /// Expand and collapse jump straight to the positions recorded in Start and swap which of
        /// the two control buttons is visible.
        /// </summary>
        private void ExpandLeftContainer()
        {
            transLeftContainer.localPosition = vLeftContainerExpandPos;
            leftBtnExpand.gameObject.SetActive(false);
            leftBtnCollapse.gameObject.SetActive(true);
        }

        private void CollapseLeftContainer()
        {
            transLeftContainer.localPosition = vLeftContainerCollapsePos;
            leftBtnExpand.gameObject.SetActive(true);
            leftBtnCollapse.gameObject.SetActive(false);
        }

        private void ExpandRightContainer()
        {
            transRightContainer.localPosition = vRightContainerExpandPos;
            rightBtnExpand.gameObject.SetActive(false);
            rightBtnCollapse.gameObject.SetActive(true);
        }

        private void CollapseRightContainer()
        {
            transRightContainer.localPosition = vRightContainerCollapsePos;
            rightBtnExpand.gameObject.SetActive(true);
            rightBtnCollapse.gameObject.SetActive(false);
        }

        /// <summary>
        /// Flips the touch effect. Label and gizmo updates come through Instance_OnStateChanged
        /// when the manager raises OnStateChanged. Clearing both tools toggles hides both tools
        /// lists through OnToolsChanged.
        /// </summary>
        void OnToolFlowerClick()
        {
            bool isEnabled = GestureFX.TouchEffectManager.Instance.GetEnable();
            GestureFX.TouchEffectManager.Instance.SetEnable(!isEnabled);
            toggleRightTools.isOn = false;
            toggleLeftTools.isOn = false;
        }

        /// <summary>
        /// Selection box lines, dragging and object selection are switched together. Callers pass
        /// the inverse of the touch effect state, so gizmos are off while touch effects are on.
        /// </summary>
        private void EnableGizmo(bool enable)
        {
            SelectionManager.Instance.ISDrawBoxLineEnabled = enable;
            OperationManager.Instance.DragEnabled = enable;
            EditorObjectSelection.Instance.SetEnabled(enable);
        }

        private void Instance_OnStateChanged(object sender, EventArgs e)
        {
            RefreshFlowerText();
            EnableGizmo(!GestureFX.TouchEffectManager.Instance.GetEnable());
        }

        /// <summary>
        /// The label names the action the flower button will take next: the close text while
        /// effects are on, the open text while they are off.
        /// </summary>
        private void RefreshFlowerText()
        {
            if (GestureFX.TouchEffectManager.Instance.GetEnable())
            {
                textLeftFlower.text = "关闭花瓣";
                textRightFlower.text = "关闭花瓣";
            }
            else
            {
                textLeftFlower.text = "打开花瓣";
                textRightFlower.text = "打开花瓣";
            }
        }

        /// <summary>
        /// Turning one side's tools toggle off runs OnToolsChanged, which hides both lists and
        /// clears the other side's toggle as well.
        /// </summary>
        private void OnRightToolsListBtnCloseClick()
        {
            toggleRightTools.isOn = false;
        }

        private void OnLeftToolsListBtnCloseClick()
        {
            toggleLeftTools.isOn = false;
        }

        /// <summary>
        /// 检测是否离开尾页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_SwitchLeaveTailPage(object sender, EventArgs e)
        {
            MobileModel.Instance.ShowBrush();
        }

        /// <summary>
        /// 进入了尾页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSwitchTailPageEvent(object sender, EventArgs e)
        {
            // Turning the connect toggles off runs OnMobileConnectChanged, which closes the QR
            // code panel.
            MobileModel.Instance.HideBrush();
            toggleLeftMobileConnect.isOn = false;
            toggleRightMobileConnect.isOn = false;
        }

        /// <summary>
        /// Setting isOn raises OnMobileConnectChanged only when the value changes, so this also
        /// opens or closes the QR code panel; with an unchanged value nothing happens.
        /// </summary>
        public void SetMobileConnectIsOn(bool isOn)
        {
            toggleLeftMobileConnect.isOn = isOn;
            toggleRightMobileConnect.isOn = isOn;
        }

        private void OnToolDynamicBackgroundClick()
        {

        }

        private void OnToolPictureBackgroundClick()
        {

        }
    }
}
