/*
 * Links the scene's selected GameObjects to BaseInstance items in both directions. Reads take
 * SelectionManager.Instance.SelectedGameObjectList and resolve each object through
 * GalroRo.FileManager.Instance.GetItem, optionally filtered by the gizmo type reported by each
 * object's MouseEventHandler. Writes go the other way: Select turns items into their Root objects
 * and hands them to SelectionManager. Select does not raise onSelectedItemsChanged, so callers
 * must call InvokeSelectedItemsChanged after changing the selection if listeners should hear about
 * it.
 */
using System;
using System.Collections.Generic;
using Autofac;
using BasicOperation;
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace SylaTec
{
    /// <summary>
    /// Registered as a singleton, so every consumer shares one selection listener list.
    /// </summary>
    [Autofac.RegisterAttribute(Singleton = true)]
    public class ItemSelection
    {
        /// <summary>
        /// A public delegate field, so subscribers should use += because plain assignment replaces
        /// every earlier listener.
        /// </summary>
        public Action<List<BaseInstance>> onSelectedItemsChanged;

        /// <summary>
        /// Builds a new list through GetSelectedItems on each call, so each invocation reflects the
        /// selection at that moment.
        /// </summary>
        public void InvokeSelectedItemsChanged()
        {
            if (onSelectedItemsChanged != null)
            {
                // Listeners can receive null when nothing resolvable is selected. GetSelectedItems
                // returns null, not an empty list.
                onSelectedItemsChanged(GetSelectedItems());
            }
        }

        /// <summary>
        /// 根据物体获取元素
        /// </summary>
        /// <param name="gameObject">物体</param>
        /// <returns></returns>
        public BaseInstance GetItem(GameObject gameObject)
        {
            BaseInstance item = null;
            if (gameObject != null)
            {
                // Only the current selection is searched. A clicked object that is not inside a
                // selected hierarchy yields null even if FileManager knows it.
                var selectedGameObjects = SelectionManager.Instance.SelectedGameObjectList;
                if (selectedGameObjects != null && selectedGameObjects.Count > 0)
                {
                    GameObject selectedGameObject = null;
                    // Selected objects are checked in list order and the first match wins.
                    // Example: with selection [A, B] and a click on a child of B, A fails the
                    // test, B matches, and the loop stops.
                    for (int i = 0; i < selectedGameObjects.Count; i++)
                    {
                        if (selectedGameObjects[i] != null)
                        {
                            //当前被选中的物体的层级是否包含指定点击物体
                            if (gameObject.transform.IsChildOf(selectedGameObjects[i].transform))
                            {
                                selectedGameObject = selectedGameObjects[i];
                                break;
                            }
                        }
                    }
                    if (selectedGameObject != null)
                    {
                        // Resolves the selected ancestor, not the clicked object itself, so
                        // clicking a deep child still returns the item of its selected root.
                        item = GalroRo.FileManager.Instance.GetItem(selectedGameObject);
                    }
                }
            }
            return item;
        }
        /// <summary>
        /// 获取当前选择的元素集合
        /// </summary>
        /// <returns></returns>
        public List<BaseInstance> GetSelectedItems()
        {
            // Stays null unless at least one selected object maps to an item. Callers must handle
            // null.
            List<BaseInstance> items = null;

            var selectedGameObjects = SelectionManager.Instance.SelectedGameObjectList;
            if (selectedGameObjects != null && selectedGameObjects.Count > 0)
            {
                // Output order follows the selection list. Null entries and objects FileManager
                // cannot resolve are skipped, so the result can be shorter than the selection.
                for (int i = 0; i < selectedGameObjects.Count; i++)
                {
                    var selecteGameObject = selectedGameObjects[i];
                    if (selecteGameObject != null)
                    {
                        BaseInstance selectedItem = GalroRo.FileManager.Instance.GetItem(selecteGameObject);
                        if (selectedItem != null)
                        {
                            if (items == null)
                            {
                                items = new List<BaseInstance>();
                            }
                            items.Add(selectedItem);
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Returns null rather than an empty list when no selected object has a 2D gizmo type.
        /// </summary>
        public List<BaseInstance> GetSelected2DItems()
        {
            return GetSelectedByGizmoType(OperateGizmoTypes.Gizmo2D);
        }

        /// <summary>
        /// Returns null rather than an empty list when no selected object has a 3D gizmo type.
        /// </summary>
        public List<BaseInstance> GetSelected3DItems()
        {
            return GetSelectedByGizmoType(OperateGizmoTypes.Gizmo3D);
        }

        public void Select(List<BaseInstance> items)
        {
            // A null or empty list clears the selection whether or not selection gizmos are shown.
            if (items == null || items.Count == 0)
            {
                SelectionManager.Instance.ClearSelection();
            }
            else
            {
                // Capacity is the item count, an upper bound, since items without a Root are
                // dropped below.
                List<GameObject> selectGameObjects = new List<GameObject>(items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    // Items without a Root are skipped. If none have a Root, the selection is
                    // cleared.
                    if (items[i].Root != null)
                    {
                        selectGameObjects.Add(items[i].Root);
                    }
                }
                if (selectGameObjects.Count == 0)
                {
                    SelectionManager.Instance.ClearSelection();
                }
                else
                {
                    // When selection gizmos are hidden, a non-empty request is ignored and the
                    // existing selection stays unchanged.
                    if (OperationManager.Instance.ShowSelectionGizmo)
                    {
                        SelectionManager.Instance.Select(selectGameObjects);
                    }
                }
            }
        }

        /// <summary>
        /// The registered (singleton) selection.
        /// </summary>
        public static ItemSelection Container
        {
            // Each read resolves through DependencyInjection.Container, so the container must
            // already be built when this is first used.
            get { return DependencyInjection.Container.Resolve<ItemSelection>(); }
        }

        /// <summary>
        /// The selected objects; null when nothing is selected.
        /// </summary>
        public List<GameObject> GetSelectedGameObjectList()
        {
            return SelectionManager.Instance.SelectedGameObjectList;
        }

        public bool HasSelection(GameObject obj)
        {
            var selectedGameObjects = SelectionManager.Instance.SelectedGameObjectList;
            // Plain list membership: a child of a selected object returns false here, unlike the
            // hierarchy test in GetItem.
            return selectedGameObjects != null && selectedGameObjects.Contains(obj);
        }

        /// <summary>
        /// 按操作类型获取当前选择元素集合
        /// </summary>
        /// <returns></returns>
        private List<BaseInstance> GetSelectedByGizmoType(OperateGizmoTypes gizmoTypes)
        {
            List<BaseInstance> items = null;

            // The filter runs over the same live selection list as GetSelectedItems, so the 2D and
            // 3D results together hold at most the items GetSelectedItems would return.
            var selectedGameObjects = SelectionManager.Instance.SelectedGameObjectList;
            if (selectedGameObjects != null && selectedGameObjects.Count > 0)
            {
                for (int i = 0; i < selectedGameObjects.Count; i++)
                {
                    var selecteGameObject = selectedGameObjects[i];
                    if (selecteGameObject != null)
                    {
                        MouseEventHandler mouseEventHandler = selecteGameObject.GetComponent<MouseEventHandler>();
                        // Objects without a MouseEventHandler match neither the 2D nor the 3D type
                        // and are left out.
                        if (mouseEventHandler != null && mouseEventHandler.GetOperateGizmoType() == gizmoTypes)
                        {
                            // The gizmo type is taken from the selected object itself, not from
                            // the resolved item, so two objects mapping to one item could land in
                            // different lists.
                            BaseInstance selectedItem = GalroRo.FileManager.Instance.GetItem(selecteGameObject);
                            if (selectedItem != null)
                            {
                                if (items == null)
                                {
                                    items = new List<BaseInstance>();
                                }
                                items.Add(selectedItem);
                            }
                        }
                    }
                }
            }
            return items;
        }
    }
}
