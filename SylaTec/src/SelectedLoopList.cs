/*
 * Adds single selection to the recycling list. Each active view raises OnSelectedAction with its
 * data when clicked. The list subscribes in EnableItem and unsubscribes in DisableItem, so only
 * shown views are connected. The SelectedData setter moves the Selected flag from the old data to
 * the new and raises OnSelectedChangedAction. RefreshItemData then re-sends data to every shown
 * view so each can reflect the flag.
 */
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

namespace SylaTec
{
    public class SelectedLoopData
    {
        public bool Selected;
    }

    public class SelectedLoopItem<TData> : BaseLoopItem<TData>, IPointerClickHandler where TData : SelectedLoopData
    {
        public event Action<TData> OnSelectedAction;

        #region 点击事件
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Passes the view's current data, not its index, so selection follows the data object.
            OnSelectedAction?.Invoke(GetData());
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            OnSelectedAction?.Invoke(GetData());
        }
        #endregion
    }
    /// <summary>
    /// 可以选中Item且有修改Item显示数据的LoopList
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public class SelectedLoopList<TItem, TData> : BaseLoopList<TItem, TData> 
        where TItem : SelectedLoopItem<TData>
        where TData : SelectedLoopData
    {
        private TData _selectedData;

        #region 选中相关

        public TData SelectedData
        {
            get => _selectedData;
            protected set
            {
                // Re-selecting the same reference does nothing and raises no event. Setting null
                // clears the old flag and raises the event with null.
                if (_selectedData == value) return;
                if (_selectedData != null)
                {
                    _selectedData.Selected = false;
                }

                _selectedData = value;

                if (_selectedData != null)
                {
                    SelectedData.Selected = true;
                }

                OnSelectedChangedAction?.Invoke(_selectedData);
            }
        }

        public event Action<TData> OnSelectedChangedAction;
        #endregion

        #region Item相关虚函数

        /// <summary>
        /// Item生效的时候调用
        /// </summary>
        /// <param name="item"></param>
        protected override void EnableItem(TItem item)
        {
            base.EnableItem(item);
            item.OnSelectedAction += OnSelectedActionDataEvent;
        }

        /// <summary>
        /// Item失效的时候调用
        /// </summary>
        /// <param name="item"></param>
        protected override void DisableItem(TItem item)
        {
            base.DisableItem(item);
            item.OnSelectedAction -= OnSelectedActionDataEvent;
        }
        #endregion

        #region 选中事件
        /// <summary>
        /// 从Item内部的Selected事件回调中产生的SelectedAction事件
        /// </summary>
        /// <param name="data"></param>
        protected virtual void OnSelectedActionDataEvent(TData data)
        {
            SelectedData = data;

            RefreshItemData();
        }
        #endregion

        public override void SetDataList(List<TData> list)
        {
            // List.Find returns the first entry flagged Selected, or null. If several are flagged,
            // only the first becomes SelectedData, and the others keep their flags.
            SelectedData = list.Find(data => data.Selected);
            base.SetDataList(list);
        }
    }
}
