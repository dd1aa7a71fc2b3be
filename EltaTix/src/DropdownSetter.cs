using System;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 下拉框的值：记住选中项，写回下拉框并通知OnValueChangeEvent
    /// </summary>
    public class DropdownSetter
    {
        public int value;
        public Dropdown dropdown;
        public Action<int> OnValueChangeEvent;

        /// <summary>
        /// -1 means no entry: it is kept and passed on, and the dropdown keeps its entry.
        /// </summary>
        public void SetValue(int newValue)
        {
            value = newValue;
            if (dropdown != null && newValue >= 0 && dropdown.value != newValue)
            {
                dropdown.value = newValue;
            }
            if (OnValueChangeEvent != null)
            {
                OnValueChangeEvent(newValue);
            }
        }
    }
}
