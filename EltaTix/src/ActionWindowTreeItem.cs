/*
 * Drives one row of the action window tree. The row is a draggable UI item bound through treeData
 * to an ActionData, and it shows that action's number, label and icon, selection and hover
 * backgrounds, and preview and stop buttons. InitAwakeItem wires the child widgets and subscribes
 * to global mouse, action-playback and toggle events, and DestoryItem removes those same
 * subscriptions, so the two must stay paired. Playback events for this row's action swap the
 * preview and stop buttons. Select, Deselect and toggle changes keep the row's highlight in step
 * with the shared ActionSelection resolved from the container. A right-click or the down button
 * opens a context menu with a single delete entry.
 */
using System.Collections.Generic;
using Autofac;
using PriviZo;
using PriviZo.ActionComponent;
using PriviZo.InputEvent;
using SylaTec;
using GalroRo;
using PriviZo.Statistic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ExecuteEvents = UnityEngine.EventSystems.ExecuteEvents;

namespace EltaTix
{
    /// <summary>
    /// Apart from the display number, a row keeps no action state of its own. Everything else is
    /// read from treeData.data, which is expected to be an ActionData.
    /// </summary>
    public class ActionWindowTreeItem : UIDragItem
    {
        /// <summary>
        /// Looks up children by fixed names. The prefab must contain SelectBG, HoverBG, Number,
        /// Image, Name, BtnPreview, BtnStopPreview and BtnDown, each with the component requested;
        /// otherwise GetComponent is called on a null result and initialization fails.
        /// </summary>
        protected override void InitAwakeItem()
        {
            base.InitAwakeItem();

            transSelectBG = transform.Find("SelectBG");
            transHoverBG = transform.Find("HoverBG");

            textNumber = transform.Find("Number").GetComponent<Text>();
            imgIcon = transform.Find("Image").GetComponent<Image>();
            textName = transform.Find("Name").GetComponent<Text>();
            // Clearing the name is what lets RefreshActionName fill it later, because that method
            // only does its work while the name text is empty.
            textName.text = string.Empty;
              btnPreview=transform.Find("BtnPreview").GetComponent<Button>();
              btnPreview.onClick.AddListener(OnBtnPreviewClick);
              btnStopPreview = transform.Find("BtnStopPreview").GetComponent<Button>();
              btnStopPreview.onClick.AddListener(OnBtnStopPreviewClick);
            btnDown = transform.Find("BtnDown").GetComponent<Button>();
            btnDown.onClick.AddListener(OnBtnDownClick);

            // This mouse listener is global: it fires for right-button releases anywhere, and
            // OnMouseRightClickUp filters them by target.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseUp, EMouseKey.RightMouse, OnMouseRightClickUp);

            // The start event passes the ActionData itself, while the stop and complete events
            // identify the action by template id and uniqueId. Both stop and complete reset the
            // buttons.
            ActionModuleEvent.OnReadPlayActionEvent.AddListener(OnActionStart);
            ActionModuleEvent.OnActionStopEvent.AddListener(OnActionCompeleted);
            ActionModuleEvent.OnActionCompleteEvent.AddListener(OnActionCompleted);

            ActionItemManager.Instance.onToggleValueChanged += OnToggleValueChanged;

            // Both backgrounds start hidden; OnVisible, Select and the pointer handlers turn them
            // on later.
            transSelectBG.gameObject.SetActive(false);
            transHoverBG.gameObject.SetActive(false);
        }

        /// <summary>
        /// Undoes every subscription made in InitAwakeItem. A handler left attached would keep this
        /// item referenced by the global managers and keep running after the row is gone.
        /// </summary>
        protected override void DestoryItem()
        {
            base.DestoryItem();

            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseUp, EMouseKey.RightMouse, OnMouseRightClickUp);

            ActionModuleEvent.OnReadPlayActionEvent.RemoveListener(OnActionStart);

            ActionModuleEvent.OnActionStopEvent.RemoveListener(OnActionCompeleted);
            ActionModuleEvent.OnActionCompleteEvent.RemoveListener(OnActionCompleted);

            ActionItemManager.Instance.onToggleValueChanged -= OnToggleValueChanged;
        }

        /// <summary>
        /// Resolves the uniqueId to an ActionData in the current page and compares it by reference
        /// with this row's action. If no page action has that id, Find yields null, which cannot
        /// equal the non-null bound data, so nothing changes.
        /// </summary>
        private void OnActionCompeleted(string actionTemplateId, int uniqueId)
        {
            if (treeData?.data != null)
            {
                ActionData action = FileManager.Instance.CurrentFile.CurrentPage.Actions.Find(aciont => aciont.uniqueId == uniqueId);
                if (action == treeData.data)
                {
                    btnPreview.gameObject.SetActive(true);
                    btnStopPreview.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// When playback starts for this row's action, Preview is hidden and Stop is shown.
        /// Matching is by reference, so a different ActionData instance with equal content does not
        /// count.
        /// </summary>
        private void OnActionStart(ActionData data)
        {
            if (treeData?.data != null)
            {
                if (data == treeData.data)
                {
                    btnPreview.gameObject.SetActive(false);
                    btnStopPreview.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Fills in name, icon and number if that has not happened yet. It then reapplies the
        /// selected look when the shared ActionSelection already holds this row's action. Rows
        /// whose action is not selected keep whatever background state they had.
        /// </summary>
        public override void OnVisible()
        {
            base.OnVisible();
            RefreshActionName();

            if (treeData != null && treeData.data != null && treeData.data is ActionData)
            {
                // Selection is held by the ActionSelection service rather than by the row, so the
                // row reads it back here instead of keeping its own flag.
                List<ActionData> selectActions = Autofac.DependencyInjection.Container.Resolve<ActionSelection>().GetSelectActions();

                if (selectActions != null && selectActions.Count > 0)
                {
                    if (selectActions.Contains(treeData.data as ActionData))
                    {
                        // Hover is cleared because a selected row shows only the selection
                        // background, the same as after Select.
                        if (transSelectBG)
                        {
                            transSelectBG.gameObject.SetActive(true);
                        }
                        if (transHoverBG)
                        {
                            transHoverBG.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does its work only while the name is empty, so once a name has been shown, later calls
        /// change neither icon nor number; after that SetNumber keeps the number current. A
        /// template id that GetActionName does not know leaves the name empty, so the refresh is
        /// tried again on the next OnVisible.
        /// </summary>
        private void RefreshActionName()
        {
            if (treeData != null && treeData.data != null && treeData.data is ActionData)
            {
                if (textName != null && string.IsNullOrEmpty(textName.text))
                {
                    ActionData action = treeData.data as ActionData;

                    string actionTemplateId = action.actionTemplateId;
                    textName.text = GetActionName(actionTemplateId);
                    // For example "ActionFlyIn" gives the resource name "Action_Item_FlyIn". An
                    // unknown id gives an empty string, and the icon is left as it was.
                    string imageName = GetActionImageName(actionTemplateId);
                    if (!string.IsNullOrEmpty(imageName))
                    {
                        // Multi-type actions choose their icon by whether the page item that owns
                        // the action is an ItemModel. That flag and the base name go to
                        // CheckImageName, and its result replaces the name.
                        if (ExtendActionHelper.IsMultiType(action.actionTemplateId))
                        {
                            var item = FileManager.Instance.CurrentFile.CurrentPage.GetItemByAction(action);
                            imageName = ExtendActionHelper.CheckImageName(item is PriviZo.Model.ItemModel, imageName);
                        }
                        ActionHelper.ReplaceActionIcon(imgIcon, imageName);
                    }
                    // Negative numbers show as blank: -1 gives "" and 3 gives "3".
                    textNumber.text = _number < 0 ? "" : _number.ToString();
                }
            }
        }

        /// <summary>
        /// Maps a template id to the label shown in the row; unknown ids return an empty string.
        /// Some entering and exiting variants share one label, such as ActionWheelIn and
        /// ActionWheelOut. ActionSwingText and ActionSwing fall into one case.
        /// </summary>
        private string GetActionName(string actionTemplateId)
        {
            string strActionName = string.Empty;
            switch (actionTemplateId)
            {
                case "ActionAppear":
                    strActionName = "出现";
                    break;
                case "ActionFadeIn":
                    strActionName = "淡入";
                    break;
                case "ActionFlyIn":
                    strActionName = "飞入";
                    break;
                case "ActionCircleIn":
                    strActionName = "圆形扩展";
                    break;
                case "ActionWheelIn":
                    strActionName = "轮子";
                    break;
                case "ActionEnlargeIn":
                    strActionName = "放大缩小";
                    break;
                case "ActionRotateEnter":
                    strActionName = "旋转";
                    break;
                case "ActionJumpIn":
                    strActionName = "弹跳";
                    break;
                case "ActionBlindsIn":
                    strActionName = "百叶窗";
                    break;
                case "ActionRhombusIn":
                    strActionName = "菱形";
                    break;
                case "ActionBoxIn":
                    strActionName = "盒状";
                    break;
                case "ActionToyCar":
                    strActionName = "玩具风车";
                    break;
                case "ActionRotateMoveIn":
                    strActionName = "飞旋";
                    break;
                case "ActionSpiral":
                    strActionName = "陀螺旋";
                    break;
                case "ActionFontBold":
                    strActionName = "加粗展示";
                    break;
                case "ActionFlyOut":
                    strActionName = "飞出";
                    break;
                case "ActionWheelOut":
                    strActionName = "轮子";
                    break;
                case "ActionRotateExit":
                    strActionName = "旋转";
                    break;
                case "ActionFadeOut":
                    strActionName = "淡出";
                    break;
                case "ActionEnterFade":
                    strActionName = "进入";
                    break;
                case "ActionSwingText":
                case "ActionSwing":
                    strActionName = "摇摆";
                    break;
                case "ActionOpenText":
                    strActionName = "展开";
                    break;
                case "ActionFlip":
                    strActionName = "翻转";
                    break;
                case "ActionTurntable":
                    strActionName = "转盘";
                    break;
                case "ActionVariableTurntable":
                    strActionName = "变速转盘";
                    break;
                case "ActionTextFlowLight":
                    strActionName = "扫光";
                    break;
                case "ActionOutFade":
                    strActionName = "退出";
                    break;
                case "ActionDisappear":
                    strActionName = "消失";
                    break;
                case "ActionJumpOut":
                    strActionName = "弹跳";
                    break;
                case "ActionRotateMoveOut":
                    strActionName = "飞旋";
                    break;
                case "ActionBoxOut":
                    strActionName = "盒状";
                    break;
                case "ActionBlindsOut":
                    strActionName = "百叶窗";
                    break;
                case "ActionRhombusOut":
                    strActionName = "菱形";
                    break;
                case "ActionCircleOut":
                    strActionName = "圆形扩展";
                    break;
                case "ActionMoveUp":
                    strActionName = "向上";
                    break;
                case "ActionMoveDown":
                    strActionName = "向下";
                    break;
                case "ActionMoveLeft":
                    strActionName = "向左";
                    break;
                case "ActionMoveRight":
                    strActionName = "向右";
                    break;
                case "ActionMoveRightUp":
                    strActionName = "向右上";
                    break;
                case "ActionMoveRightDown":
                    strActionName = "向右下";
                    break;
            }
            return strActionName;
        }

        //动作对应的图片资源名字
        private string GetActionImageName(string actionTemplateId)
        {
            // Covers the same template ids as GetActionName, so a new action type needs a case in
            // both switches or it shows with no label or without an icon change. Every id here has
            // its own resource name, so ActionSwingText and ActionSwing share a label but not an
            // icon.
            string strActionName = string.Empty;
            switch (actionTemplateId)
            {
                case "ActionAppear":
                    strActionName = "Action_Item_Appear";
                    break;
                case "ActionBlindsIn":
                    strActionName = "ActionItemBlindIn";
                    break;
                case "ActionFlyIn":
                    strActionName = "Action_Item_FlyIn";
                    break;
                case "ActionRhombusIn":
                    strActionName = "ActionItemRhombusIn";
                    break;
                case "ActionWheelIn":
                    strActionName = "Action_Item_WheelIn";
                    break;
                case "ActionCircleIn":
                    strActionName = "ActionItemCircleIn";
                    break;
                case "ActionBoxIn":
                    strActionName = "ActionItemBoxIn";
                    break;
                case "ActionJumpIn":
                    strActionName = "Action_Item_JumpIn";
                    break;
                case "ActionRotateEnter":
                    strActionName = "Action_Item_RotateIn";
                    break;
                case "ActionToyCar":
                    strActionName = "ActionItemToyCar";
                    break;
                case "ActionRotateMoveIn":
                    strActionName = "ActionItemRotateMoveIn";
                    break;
                case "ActionFadeIn":
                    strActionName = "Action_Item_FadeIn";
                    break;
                case "ActionEnlargeIn":
                    strActionName = "Action_Item_EnlargeShrink";
                    break;
                case "ActionSpiral":
                    strActionName = "Action_Item_Gyroscope";
                    break;
                case "ActionFontBold":
                    strActionName = "Action_Item_BoldShow";
                    break;
                case "ActionDisappear":
                    strActionName = "Action_Item_Disappear";
                    break;
                case "ActionFlyOut":
                    strActionName = "Action_Item_FlyOut";
                    break;
                case "ActionWheelOut":
                    strActionName = "Action_Item_WheelOut";
                    break;
                case "ActionCircleOut":
                    strActionName = "ActionItemCircleOut";
                    break;
                case "ActionJumpOut":
                    strActionName = "Action_Item_JumpOut";
                    break;
                case "ActionBoxOut":
                    strActionName = "ActionItemBoxOut";
                    break;
                case "ActionRotateExit":
                    strActionName = "Action_Item_RotateOut";
                    break;
                case "ActionFadeOut":
                    strActionName = "Action_Item_FadeOut";
                    break;
                case "ActionEnterFade":
                    strActionName = "Action_Item_Enter_Fade_Normal";
                    break;
                case "ActionSwingText":
                    strActionName = "Action_Item_Swing_Normal";
                    break;
                case "ActionOpenText":
                    strActionName = "Action_Item_Open_Text_Normal";
                    break;
                case "ActionFlip":
                    strActionName = "Action_Item_Flip_Normal";
                    break;
                case "ActionTurntable":
                    strActionName = "Action_Item_Turntable_Normal";
                    break;
                case "ActionVariableTurntable":
                    strActionName = "Action_Item_Variable_Turntable_Normal"; ;
                    break;
                case "ActionSwing":
                    strActionName = "Action_Item_Swing_Normal_Model";
                    break;
                case "ActionTextFlowLight":
                    strActionName = "Action_Item_Flow_Light_Normal";
                    break;
                case "ActionOutFade":
                    strActionName = "Action_Item_Out_Fade_Normal";
                    break;
                case "ActionBlindsOut":
                    strActionName = "ActionItemBlindsOut";
                    break;
                case "ActionRhombusOut":
                    strActionName = "ActionItemRhombusOut";
                    break;
                case "ActionRotateMoveOut":
                    strActionName = "ActionItemRotateMoveOut";
                    break;
                case "ActionMoveUp":
                    strActionName = "ActionItemMoveUp";
                    break;
                case "ActionMoveDown":
                    strActionName = "ActionItemMoveDown";
                    break;
                case "ActionMoveLeft":
                    strActionName = "ActionItemMoveLeft";
                    break;
                case "ActionMoveRight":
                    strActionName = "ActionItemMoveRight";
                    break;
                case "ActionMoveRightUp":
                    strActionName = "Action_Item_MoveRightUp";
                    break;
                case "ActionMoveRightDown":
                    strActionName = "ActionItemMoveRightDown";
                    break;
            }
            return strActionName;
        }

        /// <summary>
        /// Shows the selected background, hides hover and records the action in the shared
        /// ActionSelection. OnToggleValueChanged also calls this, so selection can arrive from
        /// outside the tree.
        /// </summary>
        public override void Select()
        {
            base.Select();

            if (transSelectBG)
            {
                transSelectBG.gameObject.SetActive(true);
            }
            if (transHoverBG)
            {
                transHoverBG.gameObject.SetActive(false);
            }

            if (treeData != null && treeData.data != null && treeData.data is ActionData)
            {
                Autofac.DependencyInjection.Container.Resolve<ActionSelection>().Select(treeData.data as ActionData);
            }
        }

        /// <summary>
        /// Hides only the selection background and leaves hover to the pointer handlers. Removing
        /// the action from ActionSelection means OnVisible will not restore the highlight.
        /// </summary>
        public override void Deselect()
        {
            base.Deselect();

            if (transSelectBG)
            {
                transSelectBG.gameObject.SetActive(false);
            }
            if (treeData != null && treeData.data != null && treeData.data is ActionData)
            {
                Autofac.DependencyInjection.Container.Resolve<ActionSelection>().Deselect(treeData.data as ActionData);
            }
        }

        /// <summary>
        /// The order is fixed: the other selection manager is cleared first, then the base drag
        /// item handles the press, and ActionSelection.Click runs only after that.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            BasicOperation.SelectionManager.Instance.ClearSelection();
            base.OnPointerDown(eventData);
            Autofac.DependencyInjection.Container.Resolve<ActionSelection>().Click();
        }

        /// <summary>
        /// Hover is not shown on a selected row, so hovering never puts it on top of the selection
        /// background.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (!isSelected)
            {
                transHoverBG.gameObject.SetActive(true);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            transHoverBG.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every row receives each right-button release. IsChildOf is true for this row's own
        /// transform and for any descendant, so only the row under the cursor opens the menu. The
        /// menu holds one active delete entry and is placed at this row.
        /// </summary>
        private void OnMouseRightClickUp(MouseManager.ResonseInfo eventinfo)
        {
            if (eventinfo.objTarget != null)
            {
                if (eventinfo.objTarget.transform.IsChildOf(base.transform))
                {
                    MenuItemDeleteAction menuItemDeleteAction = new MenuItemDeleteAction();
                    menuItemDeleteAction.isActive = true;
                    List<MenuElement> listElement = new List<MenuElement>();
                    listElement.Add(menuItemDeleteAction);
                    DlgContextMenu contextMenu = UIManager.Instance.Open<DlgContextMenu>();
                    contextMenu.CreateMenu(listElement);
                    contextMenu.SetPosition(this.transform);
                }
            }
        }

        /// <summary>
        /// Before opening the menu, replays a pointer-down on this row if the row is among the UI
        /// objects under the mouse, so the row goes through OnPointerDown as if clicked. The delete
        /// menu then opens at the row and a statistic event is recorded.
        /// </summary>
        private void OnBtnDownClick()
        {
            // The synthetic event carries the current mouse position to the pointer-down handler.
            PointerEventData point = new PointerEventData(EventSystem.current);
            point.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> list = Tools.GetPointerOverUIObject();

            for (int i = 0; i < list.Count; i++)
            {
                if (base.gameObject == list[i].gameObject)
                {
                    ExecuteEvents.Execute<IPointerDownHandler>(list[i].gameObject, point, ExecuteEvents.pointerDownHandler);
                }
            }

            MenuItemDeleteAction menuItemDeleteAction = new MenuItemDeleteAction();
            menuItemDeleteAction.isActive = true;
            List<MenuElement> listElement = new List<MenuElement>();
            listElement.Add(menuItemDeleteAction);
            DlgContextMenu contextMenu = UIManager.Instance.Open<DlgContextMenu>();
            contextMenu.CreateMenu(listElement);
            contextMenu.SetPosition(this.transform);

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionWindow_Morechoice]);
        }

        /// <summary>
        /// The buttons swap back at once, before the check for an open file and page, so the
        /// buttons reset even when no action is stopped.
        /// </summary>
        private void OnBtnStopPreviewClick()
        {
            btnPreview.gameObject.SetActive(true);
            btnStopPreview.gameObject.SetActive(false);
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                ActionData action = treeData.data as ActionData;
                if (action != null)
                {
                    EditActionControl.Instance.StopAction(action);
                }
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionWindow_StopPreviewAction]);
        }

        /// <summary>
        /// Mirrors the stop handler: it shows Stop at once and asks EditActionControl to play. A
        /// later stop or complete event for this action restores Preview through OnActionCompeleted
        /// or OnActionCompleted.
        /// </summary>
        private void OnBtnPreviewClick()
        {
            btnPreview.gameObject.SetActive(false);
            btnStopPreview.gameObject.SetActive(true);
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                ActionData action = treeData.data as ActionData;
                if (action != null)
                {
                    EditActionControl.Instance.PlayAction(action);
                }
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionWindow_PreviewAction]);
        }

        /// <summary>
        /// Compares the ids as int?, so when the row has no ActionData, id is null and the
        /// comparison is false. For example, a row whose action has uniqueId 7 resets on uniqueId 7
        /// and ignores 8.
        /// </summary>
        private void OnActionCompleted(string animationTemplateId, int uniqueId)
        {
            int? id = (treeData?.data as ActionData)?.uniqueId;
            if (id == uniqueId)
            {
              btnPreview.gameObject.SetActive(true);
              btnStopPreview.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Applies a toggle change made elsewhere to this row when the action matches the bound
        /// data by reference. A true value selects and false deselects, and either one updates
        /// ActionSelection in turn.
        /// </summary>
        private void OnToggleValueChanged(bool value, ActionData action)
        {
            if (action == treeData?.data as ActionData)
            {
                if (value)
                {
                    Select();
                }
                else
                {
                    Deselect();
                }
            }
        }

        /// <summary>
        /// Display number, kept so RefreshActionName can show it when the row is first filled; it
        /// is zero until SetNumber is called.
        /// </summary>
        private int _number = 0;
        /// <summary>
        /// Stores the number and updates the text at once if the widget already exists. Before
        /// InitAwakeItem has run, only the stored value is set, and RefreshActionName shows it
        /// later.
        /// </summary>
        public void SetNumber(int pageNumber)
        {
            _number = pageNumber;
            if (textNumber != null)
            {
                textNumber.text = pageNumber < 0 ? "" : pageNumber.ToString();
            }
        }

        /// <summary>
        /// Child widgets found in InitAwakeItem; null until then.
        /// </summary>
        private Text textNumber = null;
        private Image imgIcon = null;
        private Text textName = null;

        /// <summary>
        /// Preview and Stop are shown one at a time, and the click handlers and playback events
        /// swap them.
        /// </summary>
        private Button btnPreview;
        private Button btnStopPreview;
        private Button btnDown;

        /// <summary>
        /// Overlays toggled to show selection and pointer hover.
        /// </summary>
        private Transform transSelectBG;
        private Transform transHoverBG;
    }
}
