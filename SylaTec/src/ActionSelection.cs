/*
 * Keeps the list of currently selected actions and tells listeners when it changes. Select and
 * Deselect update the list under a lock and collect only the actions actually added or removed.
 * They then raise OnActionSelect or OnActionDeselect outside the lock with just those actions, so
 * a call that changes nothing raises nothing. Clear empties the list and raises OnActionClear with
 * no actions attached, while Click raises OnActionClick without touching the list.
 * ActionUndoRedoInfo and ActionSelectionEventArgs are plain carriers: the first holds an action,
 * its item and an index, the second an action list.
 */
using System;
using System.Collections.Generic;
using Autofac;
using LordeMex;
using PriviZo.ActionComponent;
using Object = UnityEngine.Object;


namespace SylaTec
{
    public class ActionUndoRedoInfo
    {
        public ActionData actionData;
        public PriviZo.DataProvider.BaseData.BaseInstance item;
        /// <summary>
        /// Defaults to -1 until a caller sets an index.
        /// </summary>
        public int actionIndex = -1;
    }
    
    [Register(Singleton = true)]
    public class ActionSelection
    {
        /**
         * 记录选中的对象
         */
        private List<ActionData> listActions =new List<ActionData>();
        #region 外部事件
        /**
         * 动作选中或清空动作
         */
        private readonly WeakEvent<EventHandler> onActionClick = new WeakEvent<EventHandler>();

        /**
         * 动作已被选中
         */
        private readonly WeakEvent<EventHandler<ActionSelectionEventArgs>> onActionSelect =
            new WeakEvent<EventHandler<ActionSelectionEventArgs>>();

        /**
         * 动作的选中已被取消
         */
        private readonly WeakEvent<EventHandler<ActionSelectionEventArgs>> onActionDeselect =
            new WeakEvent<EventHandler<ActionSelectionEventArgs>>();
        
        /**
         * 清除settings数值栏数据
         */
        private readonly WeakEvent<EventHandler<ActionSelectionEventArgs>> onActionClear =
            new WeakEvent<EventHandler<ActionSelectionEventArgs>>();
        #endregion

        #region 外部事件的注册接口
        /// <summary>
        /// Subscriptions are kept in the WeakEvent wrappers rather than in a plain delegate field;
        /// the other three events follow the same pattern.
        /// </summary>
        public event EventHandler OnActionClick
        {
            add { this.onActionClick.Add(value); }
            remove { this.onActionClick.Remove(value); }
        }

        public event EventHandler<ActionSelectionEventArgs> OnActionSelect
        {
            add { this.onActionSelect.Add(value); }
            remove { this.onActionSelect.Remove(value); }
        }

        public event EventHandler<ActionSelectionEventArgs> OnActionDeselect
        {
            add { this.onActionDeselect.Add(value); }
            remove { this.onActionDeselect.Remove(value); }
        }

        /**
         * 清除动作数值栏数据
         */
        public event EventHandler<ActionSelectionEventArgs> OnActionClear
        {
            add { this.onActionClear.Add(value); }
            remove { this.onActionClear.Remove(value); }
        }
        #endregion

        /// <summary>
        /// Null is ignored. An action already in the list is not added twice and raises no event.
        /// </summary>
        public void Select(ActionData action)
        {
            if (action== null)
            {
                return;
            }
            
            // Filled inside the lock but raised after it, so handlers run without the lock held.
            var selectedActions =new List<ActionData>();
            lock (listActions)
            {
                if (false == listActions.Contains(action))
                {
                    //选中自己
                    listActions.Add(action);
                    selectedActions.Add(action);
                }
            }
            if (selectedActions.Count > 0)
            {
                InvokeActionSelect(selectedActions);
            }
        }

        /// <summary>
        /// Null entries and actions already selected are skipped, and one OnActionSelect event
        /// carries all newly added actions in input order. For example, input [a, b, a] with a
        /// already selected raises once with [b].
        /// </summary>
        public void Select(List<ActionData> actions)
        {
            if (actions==null||actions.Count == 0)
            {
                return;
            }

            var selectedActions =new List<ActionData>();
            lock (listActions)
            {
                for (var i = 0; i < actions.Count; i++)
                {
                    var action = actions[i];
                    if (action== null)
                    {
                        continue;
                    }

                    if (false == listActions.Contains(action))
                    {
                        //选中自己
                        listActions.Add(action);
                        selectedActions.Add(action);
                    }
                }
            }

            if (selectedActions.Count > 0)
            {
                InvokeActionSelect(selectedActions);
            }
        }

        /// <summary>
        /// Null or unselected actions are ignored and raise no event; otherwise the action is
        /// removed and reported alone.
        /// </summary>
        public void Deselect(ActionData action)
        {
            if (action== null)
            {
                return;
            }
            
            var deselectActions =new List<ActionData>();
            lock (listActions)
            {
                if (true == listActions.Contains(action))
                {
                    listActions.Remove(action);
                    deselectActions.Add(action);
                }
            }
            if (deselectActions.Count > 0)
            {
                InvokeActionDeselect(deselectActions);
            }
        }

        /// <summary>
        /// Walks the input from the end, so the event lists removed actions in reverse input order.
        /// Removing [a, b, c], all selected, raises one OnActionDeselect with [c, b, a]; entries
        /// that are null or not selected are skipped.
        /// </summary>
        public void Deselect(List<ActionData> actions)
        {
            if (actions==null || actions.Count == 0)
            {
                return;
            }

            
            var deselectActions =new List<ActionData>();
            lock (listActions)
            { 
                for (var i = actions.Count - 1; i >= 0; --i)
                {
                    var action = actions[i];
                    if (action== null)
                    {
                        continue;
                    }

                    if (true == listActions.Contains(action))
                    {
                        listActions.Remove(action);
                        deselectActions.Add(action);
                    }
                }
            }
            if (deselectActions.Count > 0)
            {
                InvokeActionDeselect(deselectActions);
            }
        }

        /// <summary>
        /// Raises OnActionClick with empty event arguments and leaves the selection unchanged.
        /// </summary>
        public void Click()
        {
            EventArgs eventArgs = new EventArgs();
            this.onActionClick.Raise(this, eventArgs);
        }

        /// <summary>
        /// The guard ensures every raised select or deselect event carries at least one action.
        /// </summary>
        private void InvokeActionSelect(List<ActionData> actions)
        {
            if (actions== null || actions.Count == 0)
            {
                return;
            }

            ActionSelectionEventArgs actionSelectionEventArgs = new ActionSelectionEventArgs();
            actionSelectionEventArgs.Actions = actions;

            this.onActionSelect.Raise(this, actionSelectionEventArgs);
        }

        private void InvokeActionDeselect(List<ActionData> actions)
        {
            if (actions== null || actions.Count == 0)
            {
                return;
            }

            ActionSelectionEventArgs actionSelectionEventArgs = new ActionSelectionEventArgs();
            actionSelectionEventArgs.Actions = actions;

            this.onActionDeselect.Raise(this, actionSelectionEventArgs);
        }

        /// <summary>
        /// Actions stays null on these arguments, so OnActionClear handlers must not rely on it.
        /// </summary>
        private void InvokeActionClear()
        {
            ActionSelectionEventArgs actionSelectionEventArgs = new ActionSelectionEventArgs();

            this.onActionClear.Raise(this, actionSelectionEventArgs);
        }

        /// <summary>
        /// Returns the live list rather than a copy. Callers see later selection changes, and any
        /// change they make alters the selection directly without raising events.
        /// </summary>
        public List<ActionData> GetSelectActions()
        {
            return listActions;
        }

        /// <summary>
        /// Raises OnActionClear even when the list was already empty, unlike Select and Deselect,
        /// which stay silent when nothing changes.
        /// </summary>
        public void Clear()
        {
            lock (listActions)
            {
                listActions.Clear();
            }
            InvokeActionClear();
        }
    }

    /// <summary>
    /// Actions is the list built by the raising method, not the selection list itself, so later
    /// selection changes do not alter it; it is null for clear events.
    /// </summary>
    public class ActionSelectionEventArgs : EventArgs
    {
        private List<ActionData> actions;

        public List<ActionData> Actions
        {
            get { return actions; }
            set { actions = value; }
        }
    }
}
