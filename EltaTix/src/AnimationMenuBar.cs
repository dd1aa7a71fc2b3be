using System;
using System.Collections.Generic;
using Autofac;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using SylaTec;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 动画菜单条：当前页的动作列表（每行一个 ActionWindowTreeItem），以及所选动作的效果选项按钮
    /// （打开 DlgActionEffectSelection）
    /// </summary>
    internal sealed class AnimationMenuBar : MenuBarBase
    {
        private Button _btnActionEffectSelection;
        private UIListTreeCtrl _actionList;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _btnActionEffectSelection = BindButton("BtnActionEffectSelection", OnBtnActionEffectSelectionClick);
            _actionList = transform.FindDeepChildComponent<UIListTreeCtrl>("ActionList");
            if (_actionList != null)
            {
                // The list makes its rows once it has woken, which may be after this bar's first refresh.
                _actionList.OnItemCreatedAction = OnActionRowCreated;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            FileManager.Instance.OnSwitchPage += OnActionsChanged;
            FileManager.Instance.OnFileSwitchCompeleted += OnActionsChanged;
            FileManager.Instance.OnActionAdded += OnActionsChanged;
            FileManager.Instance.OnActionRemoved += OnActionsChanged;
            FileManager.Instance.OnActionMoved += OnActionsChanged;
            ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
            actionSelection.OnActionSelect += OnActionSelectionChanged;
            actionSelection.OnActionDeselect += OnActionSelectionChanged;
            actionSelection.OnActionClear += OnActionSelectionChanged;
            RefreshActionList();
            RefreshPanel();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            FileManager.Instance.OnSwitchPage -= OnActionsChanged;
            FileManager.Instance.OnFileSwitchCompeleted -= OnActionsChanged;
            FileManager.Instance.OnActionAdded -= OnActionsChanged;
            FileManager.Instance.OnActionRemoved -= OnActionsChanged;
            FileManager.Instance.OnActionMoved -= OnActionsChanged;
            ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
            actionSelection.OnActionSelect -= OnActionSelectionChanged;
            actionSelection.OnActionDeselect -= OnActionSelectionChanged;
            actionSelection.OnActionClear -= OnActionSelectionChanged;
        }

        /// <summary>
        /// The effect options apply to the first selected action's effect, so the button is usable only
        /// when that effect has options (ActionEffectHelper's table).
        /// </summary>
        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            List<ActionData> actions = ActionHelper.GetSelectedActions();
            ActionTypeID actionTypeId;
            Interactable(_btnActionEffectSelection, actions != null && actions.Count > 0 &&
                                                    Enum.TryParse(actions[0].actionTemplateId, out actionTypeId) &&
                                                    ActionEffectHelper.HasEffectSelection(actionTypeId));
        }

        protected override void OnSelectedItemsChange(List<BaseInstance> items)
        {
            RefreshPanel();
        }

        private void OnActionSelectionChanged(object sender, EventArgs e)
        {
            RefreshPanel();
        }

        private void OnActionsChanged(object sender, EventArgs e)
        {
            RefreshActionList();
            RefreshPanel();
        }

        /// <summary>
        /// One row a page action, in the page's order.
        /// </summary>
        private void RefreshActionList()
        {
            if (_actionList == null)
            {
                return;
            }

            _actionList.ClearItems();
            FileInstance file = FileManager.Instance.CurrentFile;
            if (file == null || file.CurrentPage == null)
            {
                return;
            }

            List<ActionData> actions = FileManager.Instance.GetActions(file, file.CurrentPage);
            // The selection keeps only the actions that have rows here (another page's go with its rows).
            ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
            actionSelection.Deselect(actionSelection.GetSelectActions().FindAll(action => actions == null || !actions.Contains(action)));
            if (actions == null)
            {
                return;
            }

            for (int i = 0; i < actions.Count; i++)
            {
                _actionList.AddItem(null, actions[i]);
            }
        }

        /// <summary>
        /// A row is numbered as the items' action labels are (ActionItemManager): the page's first action
        /// and each one started by a click take the next number.
        /// </summary>
        private void OnActionRowCreated(UTreeItem item)
        {
            ActionWindowTreeItem row = item as ActionWindowTreeItem;
            FileInstance file = FileManager.Instance.CurrentFile;
            if (row == null || file == null || file.CurrentPage == null)
            {
                return;
            }

            List<ActionData> actions = FileManager.Instance.GetActions(file, file.CurrentPage);
            int number = 0;
            for (int i = 0; actions != null && i < actions.Count; i++)
            {
                if (i == 0 || actions[i].startType == ActionStartType.StartByClick)
                {
                    number++;
                }
                if (actions[i] == item.treeData.data)
                {
                    row.SetNumber(number);
                    return;
                }
            }
        }

        private void OnBtnActionEffectSelectionClick()
        {
            DlgActionEffectSelection dlg = UIManager.Instance.Open<DlgActionEffectSelection>();
            dlg?.CopyButton(_btnActionEffectSelection);
        }
    }
}
