using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Tree list base: holds the node data (roots in TreeRootList, children in each node's
    /// childTreeDatas, root nodes have parentID "0"), builds one item per node from the uTreeItem
    /// template under itemParent, and keeps the multi-selection as a list of node ids whose first
    /// id is the primary selection.
    /// </summary>
    public class UTree : MonoBehaviour
    {
        /// <summary>
        /// Item template, cloned for every node.
        /// </summary>
        public GameObject uTreeItem;

        public Camera camera;

        public bool EnableMultiselect = true;

        public Action<UTreeItem> OnItemCreatedAction;
        public Action<UTreeItem> OnItemRemoveAction;

        protected Transform itemParent;
        protected float spacing = 0;
        protected RectOffset padding;

        protected List<string> multiselectItemIdList = new List<string>();

        private List<UTreeData> treeRootList = new List<UTreeData>();
        private List<UTreeItem> itemList = new List<UTreeItem>();
        private Dictionary<string, UTreeData> dicTreeData = new Dictionary<string, UTreeData>();

        public List<UTreeData> TreeRootList
        {
            get { return treeRootList; }
        }

        /// <summary>
        /// Items of all nodes, in depth-first order after the last ChangeData.
        /// </summary>
        public List<UTreeItem> ItemList
        {
            get { return itemList; }
        }

        /// <summary>
        /// The primary selected id, empty when nothing is selected.
        /// </summary>
        public string SelectTreeItemId
        {
            get { return multiselectItemIdList.Count > 0 ? multiselectItemIdList[0] : string.Empty; }
        }

        protected virtual void Awake()
        {
            if (itemParent == null)
            {
                itemParent = transform;
            }
            InitTree();
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnEnable()
        {
            RefreshItemVisible();
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void InitTree()
        {
            ChangeData();
        }

        protected virtual void InitItem(UTreeItem uTreeItem)
        {
        }

        protected virtual void OnItemAdd(UTreeItem item)
        {
            if (OnItemCreatedAction != null)
            {
                OnItemCreatedAction(item);
            }
        }

        protected virtual void OnItemRemove(UTreeItem item)
        {
            if (OnItemRemoveAction != null)
            {
                OnItemRemoveAction(item);
            }
        }

        #region Data
        /// <summary>
        /// Registers the node and puts it under its parent, or among the roots when its parent is
        /// "0" or unknown.
        /// </summary>
        public void AddItemData(UTreeData treeData)
        {
            if (treeData == null)
            {
                return;
            }
            dicTreeData[treeData.id] = treeData;
            UTreeData parent = treeData.parentID == "0" ? null : GetItemData(treeData.parentID);
            if (parent != null)
            {
                AddChildToParentChilds(parent, treeData);
            }
            else
            {
                treeData.parentID = "0";
                AddItemToTreeRoot(treeData);
            }
        }

        public UTreeData GetItemData(string id)
        {
            UTreeData treeData = null;
            if (id != null)
            {
                dicTreeData.TryGetValue(id, out treeData);
            }
            return treeData;
        }

        public UTreeData GetItemData(object data)
        {
            if (data is string)
            {
                return GetItemData((string)data);
            }
            foreach (UTreeData treeData in dicTreeData.Values)
            {
                if (data != null && treeData.data == data)
                {
                    return treeData;
                }
            }
            return null;
        }

        public void AddItemToTreeRoot(UTreeData treeData)
        {
            if (treeData != null && !treeRootList.Contains(treeData))
            {
                treeRootList.Add(treeData);
            }
        }

        public void RemoveItemFromTreeRoot(UTreeData treeData)
        {
            treeRootList.Remove(treeData);
        }

        public void AddChildToParentChilds(UTreeData parent, UTreeData child)
        {
            if (parent != null && child != null && !parent.childTreeDatas.Contains(child))
            {
                parent.childTreeDatas.Add(child);
            }
        }

        /// <summary>
        /// Takes the node out of the list that holds it: the roots, or its parent's children.
        /// </summary>
        public void RemoveFromParentChilds(UTreeData treeData)
        {
            if (treeData == null)
            {
                return;
            }
            if (treeData.parentID == "0")
            {
                treeRootList.Remove(treeData);
            }
            else
            {
                UTreeData parent = GetItemData(treeData.parentID);
                if (parent != null)
                {
                    parent.childTreeDatas.Remove(treeData);
                }
            }
        }

        /// <summary>
        /// Forgets the node and its children and destroys their items.
        /// </summary>
        public void RemoveItemObj(UTreeData treeData)
        {
            if (treeData == null)
            {
                return;
            }
            for (int i = 0; i < treeData.childTreeDatas.Count; i++)
            {
                RemoveItemObj(treeData.childTreeDatas[i]);
            }
            dicTreeData.Remove(treeData.id);
            multiselectItemIdList.Remove(treeData.id);
            DestroyTreeItem(treeData);
        }

        public virtual void ClearItems()
        {
            foreach (UTreeData treeData in dicTreeData.Values)
            {
                DestroyTreeItem(treeData);
            }
            dicTreeData.Clear();
            treeRootList.Clear();
            itemList.Clear();
            multiselectItemIdList.Clear();
        }

        private void DestroyTreeItem(UTreeData treeData)
        {
            UTreeItem item = treeData.treeItem;
            if (item != null)
            {
                treeData.treeItem = null;
                itemList.Remove(item);
                OnItemRemove(item);
                Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// Position of the node in depth-first order over all nodes, -1 when unknown.
        /// </summary>
        public int GetTreeDataIndex(string id)
        {
            List<UTreeData> list = GetAllTreeData();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == id)
                {
                    return i;
                }
            }
            return -1;
        }

        private List<UTreeData> GetAllTreeData()
        {
            List<UTreeData> list = new List<UTreeData>();
            for (int i = 0; i < treeRootList.Count; i++)
            {
                CollectTreeData(treeRootList[i], list);
            }
            return list;
        }

        private void CollectTreeData(UTreeData treeData, List<UTreeData> list)
        {
            list.Add(treeData);
            for (int i = 0; i < treeData.childTreeDatas.Count; i++)
            {
                CollectTreeData(treeData.childTreeDatas[i], list);
            }
        }
        #endregion

        #region Items
        public UTreeItem GetItem(string id)
        {
            UTreeData treeData = GetItemData(id);
            return treeData != null ? treeData.treeItem : null;
        }

        public UTreeItem GetTreeItem(string id)
        {
            return GetItem(id);
        }

        public UTreeItem GetTreeItem(UTreeData treeData)
        {
            return treeData != null ? treeData.treeItem : null;
        }

        public UTreeItem GetTreeItem(object data)
        {
            return GetTreeItem(GetItemData(data));
        }

        /// <summary>
        /// The item at the depth-first position.
        /// </summary>
        public UTreeItem GetTreeItem(int index)
        {
            List<UTreeData> list = GetAllTreeData();
            return index >= 0 && index < list.Count ? list[index].treeItem : null;
        }

        public int GetTreeItemIndexByTreeItem(UTreeItem item)
        {
            return item != null && item.treeData != null ? GetTreeDataIndex(item.treeData.id) : -1;
        }

        public int GetTreeItemCount()
        {
            return dicTreeData.Count;
        }

        /// <summary>
        /// Builds the items of new nodes, drops those of forgotten ones, orders the items in
        /// depth-first order after the template and hides the children of collapsed nodes.
        /// </summary>
        public void ChangeData()
        {
            itemList.Clear();
            for (int i = 0; i < treeRootList.Count; i++)
            {
                ChangeItemData(treeRootList[i], 0, true);
            }
            RefreshItemVisible();
        }

        private void ChangeItemData(UTreeData treeData, int level, bool show)
        {
            treeData.level = level;
            if (treeData.treeItem == null && uTreeItem != null && itemParent != null)
            {
                GameObject obj = Instantiate(uTreeItem, itemParent, false);
                obj.name = uTreeItem.name;
                UTreeItem item = obj.GetComponent<UTreeItem>();
                item.tree = this;
                // The data is in place before the item wakes, since its Awake may read it.
                item.treeData = treeData;
                treeData.treeItem = item;
                obj.SetActive(show);
                item.ChangeData(treeData, null);
                InitItem(item);
                OnItemAdd(item);
            }
            else if (treeData.treeItem != null)
            {
                treeData.treeItem.gameObject.SetActive(show);
                treeData.treeItem.ChangeData(treeData, null);
            }
            if (treeData.treeItem != null)
            {
                treeData.treeItem.transform.SetAsLastSibling();
                itemList.Add(treeData.treeItem);
            }
            for (int i = 0; i < treeData.childTreeDatas.Count; i++)
            {
                ChangeItemData(treeData.childTreeDatas[i], level + 1, show && treeData.Expand);
            }
        }

        public void ToggleExpandTreeItem(string id)
        {
            UTreeData treeData = GetItemData(id);
            if (treeData != null)
            {
                treeData.Expand = !treeData.Expand;
                ChangeData();
            }
        }

        /// <summary>
        /// Tells each shown item whether it lies in the view now.
        /// </summary>
        public void RefreshItemVisible()
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                UTreeItem item = itemList[i];
                if (item == null || !item.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (IsItemShowInContent(item))
                {
                    item.OnVisible();
                }
                else
                {
                    item.OnInvisible();
                }
            }
        }

        /// <summary>
        /// True when the item overlaps the view.
        /// </summary>
        public bool IsItemShowInContent(UTreeItem item)
        {
            if (item == null)
            {
                return false;
            }
            Rect view = GetWorldRect(GetViewRect());
            Rect rect = GetWorldRect(item.transform as RectTransform);
            return rect.xMin <= view.xMax && rect.xMax >= view.xMin && rect.yMin <= view.yMax && rect.yMax >= view.yMin;
        }

        /// <summary>
        /// True when the whole rect lies in the view.
        /// </summary>
        public bool IsItemInContent(RectTransform rectTrans)
        {
            Rect view = GetWorldRect(GetViewRect());
            Rect rect = GetWorldRect(rectTrans);
            return rect.xMin >= view.xMin && rect.xMax <= view.xMax && rect.yMin >= view.yMin && rect.yMax <= view.yMax;
        }

        private RectTransform GetViewRect()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            if (scrollRect != null && scrollRect.viewport != null)
            {
                return scrollRect.viewport;
            }
            return transform as RectTransform;
        }

        private static Rect GetWorldRect(RectTransform rectTrans)
        {
            if (rectTrans == null)
            {
                return new Rect();
            }
            Vector3[] corners = new Vector3[4];
            rectTrans.GetWorldCorners(corners);
            return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
        }
        #endregion

        #region Select
        public void AddSelectId(string id)
        {
            if (!string.IsNullOrEmpty(id) && !multiselectItemIdList.Contains(id))
            {
                multiselectItemIdList.Add(id);
            }
        }

        public void RemoveSelectId(string id)
        {
            multiselectItemIdList.Remove(id);
        }

        public void ClearSelectId()
        {
            multiselectItemIdList.Clear();
        }

        public List<UTreeItem> GetSelectItem()
        {
            List<UTreeItem> list = new List<UTreeItem>();
            for (int i = 0; i < multiselectItemIdList.Count; i++)
            {
                UTreeItem item = GetItem(multiselectItemIdList[i]);
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public List<UTreeData> GetSelectItemData()
        {
            List<UTreeData> list = new List<UTreeData>();
            for (int i = 0; i < multiselectItemIdList.Count; i++)
            {
                UTreeData treeData = GetItemData(multiselectItemIdList[i]);
                if (treeData != null)
                {
                    list.Add(treeData);
                }
            }
            return list;
        }

        public virtual void DeselectMultiSelectItem()
        {
            for (int i = 0; i < multiselectItemIdList.Count; i++)
            {
                UTreeItem item = GetItem(multiselectItemIdList[i]);
                if (item != null)
                {
                    item.Deselect();
                }
            }
            ClearSelectId();
        }
        #endregion
    }
}
