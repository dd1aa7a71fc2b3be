/*
 * The base for editor operation modes. EnterControl subscribes to the undo-completed and
 * redo-completed events, and ExitControl removes both handlers. Each handler acts only when the
 * completed stack maps to a FileInstance. It flattens grouped operations one level, refreshes
 * every modified item according to its type, then selects the edited items that lie on the current
 * page: undo-side items after an undo, redo-side items after a redo. Overrides of EnterControl and
 * ExitControl need to call the base so that the subscriptions stay balanced.
 */
using Autofac;
using GalroRo;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.PPTFile;
using PriviZo.ShapeComponent;
using PriviZo.UndoRedo;
using PriviZo.WordCloud;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix
{
    public class StateControlBase
    {
        /// <summary>
        /// 进入操作模式
        /// </summary>
        public virtual void EnterControl()
        {
            // Each call adds another pair of handlers. Entering twice without exiting makes every
            // undo and redo be handled twice.
            UndoRedoManager.Instance.OnRedoCompeleted += new System.EventHandler<RedoEventArgs>(Instance_OnRedoCompeleted);

            UndoRedoManager.Instance.OnUndoCompeleted += new System.EventHandler<UndoEventArgs>(Instance_OnUndoCompeleted);
        }

        /// <summary>
        /// 退出操作模式
        /// </summary>
        public virtual void ExitControl()
        {
            // Removing a newly built delegate works because C# delegates with the same target and
            // method compare equal.
            UndoRedoManager.Instance.OnRedoCompeleted -= new System.EventHandler<RedoEventArgs>(Instance_OnRedoCompeleted);
            UndoRedoManager.Instance.OnUndoCompeleted -= new System.EventHandler<UndoEventArgs>(Instance_OnUndoCompeleted);
        }

        void Instance_OnUndoCompeleted(object sender, UndoEventArgs e)
        {
            // Stacks that map to anything other than a FileInstance are ignored.
            object obj = UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
            if (obj is FileInstance)
            {               
                if (e != null)
                {
                    List<UndoRedoOperations.IUndoRedoItemOperation> operations = null;
                    List<UndoRedoOperation> tmpOperations = new List<UndoRedoOperation>();

                    // Flattening goes one level deep. For example, [A, Multi(B, C)] becomes [A, B,
                    // C]. A multi-operation with a null Operations list adds nothing.
                    for (int i = 0; i < e.Operations.Count; i++)
                    {
                        if (e.Operations[i] is UndoRedoOperations.UndoRedoMultiOperations)
                        {
                            UndoRedoOperations.UndoRedoMultiOperations multi = e.Operations[i] as UndoRedoOperations.UndoRedoMultiOperations;
                            if (multi != null && multi.Operations != null)
                            {
                                for (int j = 0; j < multi.Operations.Count; j++)
                                {
                                    tmpOperations.Add(multi.Operations[j]);
                                }
                            }
                        }
                        else
                        {
                            tmpOperations.Add(e.Operations[i]);
                        }
                    }


                    for (int i = 0; i < tmpOperations.Count; i++)
                    {
                        // The two checks are independent, so an operation that is both a modify
                        // and an item operation is refreshed and also collected.
                        if (tmpOperations[i] is UndoRedoOperations.UndoRedoItemModify)
                        {
                            UndoRedoRefreshItem((tmpOperations[i] as UndoRedoOperations.UndoRedoItemModify).ItemInstance);
                        }

                        if (tmpOperations[i] is UndoRedoOperations.IUndoRedoItemOperation)
                        {
                            // The list is created lazily. It stays null when no item operation is
                            // found, which the selection step treats as nothing to select.
                            if (operations == null)
                            {
                                operations = new List<UndoRedoOperations.IUndoRedoItemOperation>();
                            }
                            operations.Add(tmpOperations[i] as UndoRedoOperations.IUndoRedoItemOperation);
                        }
                    }


                    // true makes the selection read each operation's UndoEditItems.
                    UpdateUndoRedoItemSelction(operations, true);
                }
            }
        }

        void Instance_OnRedoCompeleted(object sender, RedoEventArgs e)
        {
            // This mirrors the undo handler step for step.
            object obj = UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
            if (obj is FileInstance)
            {                
                if (e != null)
                {
                    List<UndoRedoOperations.IUndoRedoItemOperation> operations = null;

                    List<UndoRedoOperation> tmpOperations = new List<UndoRedoOperation>();
                    for (int i = 0; i < e.Operations.Count; i++)
                    {
                        if (e.Operations[i] is UndoRedoOperations.UndoRedoMultiOperations)
                        {
                            UndoRedoOperations.UndoRedoMultiOperations multi = e.Operations[i] as UndoRedoOperations.UndoRedoMultiOperations;
                            if (multi != null && multi.Operations != null)
                            {
                                for (int j = 0; j < multi.Operations.Count; j++)
                                {
                                    tmpOperations.Add(multi.Operations[j]);
                                }
                            }
                        }
                        else
                        {
                            tmpOperations.Add(e.Operations[i]);
                        }
                    }


                    for (int i = 0; i < tmpOperations.Count; i++)
                    {
                        if (tmpOperations[i] is UndoRedoOperations.UndoRedoItemModify)
                        {
                            UndoRedoRefreshItem((tmpOperations[i] as UndoRedoOperations.UndoRedoItemModify).ItemInstance);
                        }

                        if (tmpOperations[i] is UndoRedoOperations.IUndoRedoItemOperation)
                        {
                            if (operations == null)
                            {
                                operations = new List<UndoRedoOperations.IUndoRedoItemOperation>();
                            }
                            operations.Add(tmpOperations[i] as UndoRedoOperations.IUndoRedoItemOperation);
                        }
                    }

                    // false makes the selection read RedoEditItems instead.
                    UpdateUndoRedoItemSelction(operations, false);
                }
            }
        }

        /// <summary>
        /// Refreshes one restored item for display. Any focused 3D text input is deactivated first.
        /// Then forms, texts, 2D shapes and word clouds each get their own refresh, and other types
        /// are left as they are.
        /// </summary>
        void UndoRedoRefreshItem(BaseInstance itemInstance)
        {
            if (itemInstance != null)
            {
                if (Text3DInputUtility.Instance.isFocus)
                {
                    Text3DInputUtility.Instance.input.DeactivateInputField();
                }

                if (itemInstance is ItemFormComp)
                {
                    ItemFormComp itemform = itemInstance as ItemFormComp;
                    // RefreshSize can change the form's placement, so anchoredPosition3D is saved
                    // before the call and restored after it. This is only done for real items.
                    if (itemform.itemDataForm.IsRealItem)
                    {
                        RectTransform trans = itemform.Root.transform as RectTransform;
                        var pos = trans.anchoredPosition3D;
                        FormDisplayManager.Instance.RefreshSize(itemform, trans.sizeDelta, true);
                        trans.anchoredPosition3D = pos;
                    }

                }
                else if (itemInstance is ItemText)
                {
                    ItemText itemform = itemInstance as ItemText;
                    itemform.UpdateText(false);
                }
                else if (itemInstance is ItemShape2D)
                {
                    ItemShape2D shape = itemInstance as ItemShape2D;
                    shape.Fresh(false);
                }
                else if (itemInstance is ItemWordCloud)
                {
                    ItemWordCloud cloud = itemInstance as ItemWordCloud;
                    cloud.RefreshTransfrom();
                }
            }
        }

        /// <summary>
        /// Collects the edited items that are on the current page of the current file and hands
        /// them to ItemSelection. An item edited by several operations is added once for each of
        /// them.
        /// </summary>
        void UpdateUndoRedoItemSelction(List<UndoRedoOperations.IUndoRedoItemOperation> operations, bool isUndo)
        {
            if (operations != null && operations.Count > 0)
            {
                List<BaseInstance> items = new List<BaseInstance>();

                for (int i = 0; i < operations.Count; i++)
                {
                    List<BaseInstance> editItems;

                    if (isUndo)
                    {
                        editItems = operations[i].UndoEditItems;
                    }
                    else
                    {
                        editItems = operations[i].RedoEditItems;
                    }

                    if (editItems != null && editItems.Count > 0)
                    {
                        // With no current file, no items are added, but Select below still runs
                        // with an empty list.
                        if (FileManager.Instance.CurrentFile != null)
                        {
                            // Only the items that lie on the current page are added.
                            for (int j = 0; j < editItems.Count; j++)
                            {
                                if (FileManager.Instance.ContainItem(FileManager.Instance.CurrentFile.CurrentPage, editItems[j]))
                                {
                                    items.Add(editItems[j]);
                                }
                            }

                        }
                    }
                }


                // This runs whenever there was at least one item operation, even when items ends
                // up empty.
                Autofac.DependencyInjection.Container.Resolve<ItemSelection>().Select(items);

            }
        }
    }
}
