using System;
using System.Collections.Generic;
using PriviZo.Form.Drag;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using UnityEngine.EventSystems;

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

        //编辑器对表格的指针事件、鼠标处理开关、拾取物体与操纵轴开关
        public Action<GameObject, PointerEventData> PointerEnterFormEvent;
        public Action<GameObject, PointerEventData> PointerExitFormEvent;
        public Action<GameObject, PointerEventData> PointerDownFormEvent;
        public Action<GameObject, PointerEventData> PointerUpFormEvent;
        public Action<GameObject, PointerEventData> BeginDragFormEvent;
        public Action<GameObject, PointerEventData> DragFormEvent;
        public Action<GameObject, PointerEventData> EndDragFormEvent;
        public Action<GameObject, bool> EnableHandleEvent;
        public Func<GameObject> PickSelectObjectEvent;
        public Action<bool> EnableGizmoEvent;

        public void SetShowTextInputHandler(Action<ItemText, int, bool> handler)
        {
            ShowTextInputEvent = handler;
        }

        public void AddPointerEnterFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerEnterFormEvent += listener;
        }

        public void RemoverPointerEnterFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerEnterFormEvent -= listener;
        }

        public void AddPointerExitFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerExitFormEvent += listener;
        }

        public void RemoverPointerExitFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerExitFormEvent -= listener;
        }

        public void AddPointerDownFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerDownFormEvent += listener;
        }

        public void RemoverPointerDownFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerDownFormEvent -= listener;
        }

        public void AddPointerUpFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerUpFormEvent += listener;
        }

        public void RemoverPointerUpFormListener(Action<GameObject, PointerEventData> listener)
        {
            PointerUpFormEvent -= listener;
        }

        public void AddBeginDragFormListener(Action<GameObject, PointerEventData> listener)
        {
            BeginDragFormEvent += listener;
        }

        public void RemoverBeginDragFormListener(Action<GameObject, PointerEventData> listener)
        {
            BeginDragFormEvent -= listener;
        }

        public void AddDragFormListener(Action<GameObject, PointerEventData> listener)
        {
            DragFormEvent += listener;
        }

        public void RemoverDragFormListener(Action<GameObject, PointerEventData> listener)
        {
            DragFormEvent -= listener;
        }

        public void AddEndDragFormListener(Action<GameObject, PointerEventData> listener)
        {
            EndDragFormEvent += listener;
        }

        public void RemoverEndDragFormListener(Action<GameObject, PointerEventData> listener)
        {
            EndDragFormEvent -= listener;
        }

        public void AddEnableHandleListener(Action<GameObject, bool> listener)
        {
            EnableHandleEvent += listener;
        }

        public void RemoverEnableHandleListener(Action<GameObject, bool> listener)
        {
            EnableHandleEvent -= listener;
        }

        public void AddClearSelectionListener(Action listener)
        {
            ClearSelectionEvent += listener;
        }

        public void RemoverClearSelectionListener(Action listener)
        {
            ClearSelectionEvent -= listener;
        }

        /// <summary>
        /// One picker answers at a time; adding another replaces it.
        /// </summary>
        public void AddPickSelectObjectListener(Func<GameObject> listener)
        {
            PickSelectObjectEvent = listener;
        }

        public void RemoverPickSelectObjectListener(Func<GameObject> listener)
        {
            if (PickSelectObjectEvent == listener)
            {
                PickSelectObjectEvent = null;
            }
        }

        public void AddEnableGizmoListener(Action<bool> listener)
        {
            EnableGizmoEvent += listener;
        }

        public void RemoverEnableGizmoListener(Action<bool> listener)
        {
            EnableGizmoEvent -= listener;
        }

        public void AddSelectCellChangeListener(Action<FormItemDrag.SelectedItemCellData> listener)
        {
            SelectCellChangeEvent += listener;
        }

        public void RemoverSelectCellChangeListener(Action<FormItemDrag.SelectedItemCellData> listener)
        {
            SelectCellChangeEvent -= listener;
        }

        public void On3DTextValueChanged(Transform textTrans, string text)
        {
            if (On3DTextValueChangedEvent != null)
            {
                On3DTextValueChangedEvent(textTrans, text);
            }
        }

        /// <summary>
        /// The editor's selection of tables changed; null when nothing is selected.
        /// </summary>
        public void OnEditSelectListChange(List<ItemFormComp> itemForms)
        {
            if (OnEditSelectListChangeEvent != null)
            {
                OnEditSelectListChangeEvent(itemForms, false, false);
            }
        }

        public void OnGetSelectCurrentItem(ItemFormComp itemForm)
        {
            if (OnEditSelectItemEvent != null)
            {
                OnEditSelectItemEvent(itemForm);
            }
        }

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
