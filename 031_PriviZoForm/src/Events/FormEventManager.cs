using System;
using System.Collections.Generic;
using PriviZo.Form.Drag;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;

namespace PriviZo.Form.Events
{
    /// <summary>
    /// 表格与外部（页面、文字输入、选择）之间的事件
    /// </summary>
    public class FormEventManager
    {
        private static FormEventManager _instance;

        public static FormEventManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FormEventManager();
                }
                return _instance;
            }
        }

        //页面解析（创建）一个表格
        public Action<ItemFormComp, bool> PageParseItemEvent;
        //表格加到页面
        public Action<ItemFormComp> AddItemFormEvent;
        //显示单元格的文字输入：文字、页号、是否显示
        public Action<ItemText, int, bool> ShowTextInputEvent;
        public Action<bool> SetIsInputingEvent;
        //3D文字内容改变：文字物体、新内容
        public Action<Transform, string> On3DTextValueChangedEvent;
        public Action<GameObject> OnItemsRotateEvent;
        //编辑时选中列表改变：列表、是否全选、是否取消选择
        public Action<List<ItemFormComp>, bool, bool> OnEditSelectListChangeEvent;
        public Action<ItemFormComp> OnEditSelectItemEvent;
        public Action<List<ItemFormComp>> OnPlaySelectListChangeEvent;
        public Action<IEnumerable<GameObject>> ReListennerEvent;
        public Action ClearSelectionEvent;
        public Action<FormItemDrag.SelectedItemCellData> SelectCellChangeEvent;

        public void InvokeClearSelectionEvent()
        {
            if (ClearSelectionEvent != null)
            {
                ClearSelectionEvent();
            }
        }

        public void InvokeSelectCellChangeEvent(FormItemDrag.SelectedItemCellData data)
        {
            if (SelectCellChangeEvent != null)
            {
                SelectCellChangeEvent(data);
            }
        }
    }
}
