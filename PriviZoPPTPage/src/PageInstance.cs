using System.Collections.Generic;
using UnityEngine;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;

namespace PriviZo.PPTPage
{
    /// <summary>
    /// One page of a file: its "PageRoot" object, its items and its actions (kept in its data).
    /// </summary>
    public class PageInstance : BaseInstance
    {
        private PageData m_pagedata = null;

        private List<BaseInstance> listItems = new List<BaseInstance>();

        public PageInstance()
            : this(new PageData())
        {
        }

        public PageInstance(PageData pagedata)
        {
            m_pagedata = pagedata;
            this.Data = m_pagedata;
        }

        public PageData pageData
        {
            get { return m_pagedata; }
        }

        /// <summary>
        /// The page's id, which is its data's id.
        /// </summary>
        public string PageID
        {
            get { return m_pagedata.Id; }
            set { m_pagedata.Id = value; }
        }

        public int TrackIndex
        {
            get { return m_pagedata.trackIndex; }
            set { m_pagedata.trackIndex = value; }
        }

        public string PanoramaKey
        {
            get { return m_pagedata.panoramaKey; }
            set { m_pagedata.panoramaKey = value; }
        }

        public string NoteContent
        {
            get { return m_pagedata.noteContent; }
            set { m_pagedata.noteContent = value; }
        }

        #region DisplayTemplate
        public string DisplayTemplateId
        {
            get { return m_pagedata.displayTemplateId; }
            set { m_pagedata.displayTemplateId = value; }
        }

        public int DisplayTemplatePageSize
        {
            get { return m_pagedata.displayTemplatePageSize; }
            set { m_pagedata.displayTemplatePageSize = value; }
        }

        public float DisplayTemplatePageSizeValue
        {
            get { return m_pagedata.displayTemplatePageSizeValue; }
            set { m_pagedata.displayTemplatePageSizeValue = value; }
        }

        public int DisplayTemplatePlaceType
        {
            get { return m_pagedata.displayTemplatePlaceType; }
            set { m_pagedata.displayTemplatePlaceType = value; }
        }

        public Vector3 DisplayTemplatePosition
        {
            get { return m_pagedata.displayTemplatePosition; }
            set { m_pagedata.displayTemplatePosition = value; }
        }

        public Vector3 DisplayTemplateRotation
        {
            get { return m_pagedata.displayTemplateRotation; }
            set { m_pagedata.displayTemplateRotation = value; }
        }

        public Vector3 DisplayTemplateScale
        {
            get { return m_pagedata.displayTemplateScale; }
            set { m_pagedata.displayTemplateScale = value; }
        }
        #endregion

        public List<BaseInstance> ListItems
        {
            get { return listItems; }
        }

        public List<ActionData> Actions
        {
            get { return m_pagedata.ActionDatas; }
        }

        #region Items
        /// <summary>
        /// Appends the item; a non-empty itemId becomes its data's id.
        /// </summary>
        public void AddItem(BaseInstance item, string itemId)
        {
            if (item != null && !listItems.Contains(item))
            {
                if (!string.IsNullOrEmpty(itemId))
                {
                    item.Data.Id = itemId;
                }
                listItems.Add(item);
            }
        }

        public void RemoveItem(BaseInstance item)
        {
            listItems.Remove(item);
        }

        public BaseInstance GetItem(int index)
        {
            return index >= 0 && index < listItems.Count ? listItems[index] : null;
        }

        public BaseInstance GetItemByID(string itemId)
        {
            return listItems.Find(item => item != null && item.Data != null && item.Data.Id == itemId);
        }

        /// <summary>
        /// The item the action plays on, or null when it is not on the page.
        /// </summary>
        public BaseInstance GetItemByAction(ActionData action)
        {
            return action != null ? GetItemByID(action.itemId) : null;
        }

        public bool ContainItem(BaseInstance item)
        {
            return listItems.Contains(item);
        }

        public bool ContainItem(BaseData itemData)
        {
            return listItems.Exists(item => item != null && item.Data == itemData);
        }

        public bool ContainItem(string itemId)
        {
            return GetItemByID(itemId) != null;
        }
        #endregion

        #region Actions
        /// <summary>
        /// Appends the actions the page does not hold yet and returns them.
        /// </summary>
        public List<ActionData> AddAction(List<ActionData> listActions)
        {
            List<ActionData> listAdded = new List<ActionData>();
            for (int i = 0; i < listActions.Count; i++)
            {
                if (listActions[i] != null && !ContainAction(listActions[i]))
                {
                    Actions.Add(listActions[i]);
                    listAdded.Add(listActions[i]);
                }
            }
            return listAdded;
        }

        /// <summary>
        /// Inserts each action the page does not hold yet at its index (at the end when the index
        /// is past it) and returns them.
        /// </summary>
        public List<ActionData> AddAction(List<ActionData> listActions, List<int> listIndexs)
        {
            List<ActionData> listAdded = new List<ActionData>();
            for (int i = 0; i < listActions.Count && i < listIndexs.Count; i++)
            {
                if (listActions[i] != null && !ContainAction(listActions[i]))
                {
                    Actions.Insert(Mathf.Clamp(listIndexs[i], 0, Actions.Count), listActions[i]);
                    listAdded.Add(listActions[i]);
                }
            }
            return listAdded;
        }

        public void RemoveAction(List<ActionData> listActions)
        {
            for (int i = 0; i < listActions.Count; i++)
            {
                Actions.Remove(listActions[i]);
            }
        }

        /// <summary>
        /// Moves each action to its target index in turn; false when an action is not on the page.
        /// </summary>
        public bool MoveAction(List<ActionData> listActions, List<int> listTargetIndexs)
        {
            if (listActions.Count != listTargetIndexs.Count || !listActions.TrueForAll(ContainAction))
            {
                return false;
            }
            for (int i = 0; i < listActions.Count; i++)
            {
                Actions.Remove(listActions[i]);
                Actions.Insert(Mathf.Clamp(listTargetIndexs[i], 0, Actions.Count), listActions[i]);
            }
            return true;
        }

        public bool ContainAction(ActionData action)
        {
            return Actions.Contains(action);
        }

        public int GetActionIndex(ActionData action)
        {
            return Actions.IndexOf(action);
        }

        /// <summary>
        /// The actions that play on the item, in page order.
        /// </summary>
        public List<ActionData> GetActions(BaseInstance item)
        {
            return Actions.FindAll(action => item != null && item.Data != null && action.itemId == item.Data.Id);
        }
        #endregion

        #region RunTime
        public void SetActive(bool active)
        {
            if (Root != null)
            {
                Root.SetActive(active);
            }
        }

        public override void SyncData()
        {
            base.SyncData();
            for (int i = 0; i < listItems.Count; i++)
            {
                if (listItems[i] != null)
                {
                    listItems[i].SyncData();
                }
            }
            // The data carries the items' data too, so a page copied by its data (the clipboard's
            // copy of a page) keeps its items; a file's pages drop them on load, as each item is
            // its own node there.
            m_pagedata.ItemDatas = listItems.FindAll(item => item != null && item.Data != null).ConvertAll(item => item.Data);
        }

        public override void Create(GameObject parent)
        {
            // A root that already exists is kept, so calling Create again does not build a second
            // root.
            if (null == this.Root)
            {
                this.Root = new GameObject();
                this.Root.name = "PageRoot";
                base.Create(parent);
            }
        }
        #endregion
    }
}
