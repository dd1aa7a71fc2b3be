using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 节点展开事件
    /// </summary>
    public class OnItemExpandEvent : UnityEvent<UTreeData>
    {
    }
    /// <summary>
    /// 节点伸缩事件
    /// </summary>
    public class OnItemShrinkEvent : UnityEvent<UTreeData>
    {
    }
    /// <summary>
    /// Data for one tree node. A new node starts collapsed, at level 0, with an empty id and parent
    /// id and no children.
    /// </summary>
    public class UTreeData
    {
        /// <summary>
        /// 列表节点是否展开
        /// </summary>
        public bool Expand
        {
            get => expand;
            set
            {
                // This only stores the flag. It raises no expand or shrink event and leaves offset
                // unchanged.
                expand = value;
            }
        }
        /// <summary>
        /// 列表中当前位置的Y值
        /// </summary>
        public float offset;
        /// <summary>
        /// 自定义data
        /// </summary>
        public object data;
        public UTreeItem treeItem;
        /// <summary>
        /// 节点ID
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// 父节点ID
        /// </summary>
        public string parentID = string.Empty;
        /// <summary>
        /// 节点层级(0代表根节点)
        /// </summary>
        public int level = 0;
        /// <summary>
        /// 子节点数据
        /// </summary>
        public List<UTreeData> childTreeDatas = new List<UTreeData>();
        /// <summary>
        /// 节点是否展开
        /// </summary>
        private bool expand = false;
    }
}
