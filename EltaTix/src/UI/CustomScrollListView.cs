/*
 * Builds a list by cloning hidden template children; each clone gets a view script and a data
 * object. Templates and view types are registered either as a default with no key or under a
 * string key. RegisterUpdateCallback supplies the function that maps each data object to a key.
 * LoadData asks that function for a key, and AddChild clones the matching template under the same
 * parent, activates it, attaches the view type, numbers it and passes it the data. RemoveAllItem
 * destroys every clone and empties the list, leaving the templates in place.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace EltaTix.UI
{
	class CustomScrollItemView : MonoBehaviour
    {
        /// <summary>
        /// Set by AddChild to the list count before the view is added, so views are numbered 0, 1,
        /// 2 in creation order, and numbering restarts at 0 after RemoveAllItem.
        /// </summary>
        public int index;
        IScrollItemData _itemData;
        public IScrollItemData GetData()
        {
            return _itemData;
        }

        public void SetData<T>(T viewData) where T : IScrollItemData
        {
            // Null data is logged and ignored: earlier data is kept and OnRefresh is not called.
            if(viewData == null)
            {
                Debug.LogError("viewData is null",this);
                return;
            }
            _itemData = viewData;
            OnRefresh(viewData);
        }

        protected virtual void OnRefresh(IScrollItemData viewData)
        { }
	}

    /// <summary>
    /// 配置已有的子物体作为模板滚动列表
    /// </summary>
    class CustomScrollList : MonoBehaviour
    {
        Dictionary<string, Type> _viewTypeDic = new Dictionary<string, Type>();// 根据键值生产item
        Dictionary<string, Transform> _itemPrefabDic = new Dictionary<string, Transform>();//根据键值查找生产item
        List<CustomScrollItemView> _scrollItemList = new List<CustomScrollItemView>();
        Func<IScrollItemData, string> getKeyFunc; //根据不同的item数据，获取不同item的键
        Type _viewType;
        Transform _itemPrefab;

        /// <summary>
        /// 给item设定生成的模板
        /// </summary>
        /// <param name="itemPrefab"></param>
        /// <param name="itemTypeKey"></param>
        public void SetItemPrefab(Transform itemPrefab, string itemTypeKey = null)
        {
            if(itemPrefab == null)
            {
                Debug.LogError("itemPrefab is null", this);
                return;
            }

            if (string.IsNullOrEmpty(itemTypeKey))
            {
                _itemPrefab = itemPrefab;
            }
            else
            {
                _itemPrefabDic[itemTypeKey] = itemPrefab;
            }
            // The template is hidden so only its clones show; AddChild activates each clone.
            itemPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// 注册updateChild回调
        /// </summary>
        /// <param name="GetkeyFunc"></param>
        public void RegisterUpdateCallback(Func<IScrollItemData, string> GetkeyFunc)
        {
            // Uses +=, so a second registration is added to the delegate; invoking a multicast
            // Func returns only the last function's key.
            getKeyFunc += GetkeyFunc;
        }

        /// <summary>
        /// 注册带脚本的itemview
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void RegistItemView<T>(string itemTypeKey = null) where T : CustomScrollItemView
        {
            if(string.IsNullOrEmpty(itemTypeKey))
            {
                _viewType = typeof(T);
            }
            else
            {
                _viewTypeDic[itemTypeKey] = typeof(T);
            }
        }

        /// <summary>
        /// 自定义数据结构批量加载item
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="viewDatas"></param>
        public void LoadData<T>(List<T> viewDatas) where T : IScrollItemData
        {
            if(viewDatas == null)
            {
                Debug.LogError("viewDatas is null",this);
                return;
            }

            for (int i = 0; i < viewDatas.Count; i++)
            {
                LoadData(viewDatas[i]);
            }
        }

        /// <summary>
        /// 生成单个item
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="viewData"></param>
        public void LoadData<T>(T viewData) where T : IScrollItemData
        {
            // With no callback registered the key is null, so AddChild falls back to the default
            // template and view type.
            string prefabName = getKeyFunc?.Invoke(viewData);
            AddChild(prefabName,viewData);
        }

        /// <summary>
        ///  删除所有滚动列表的item
        /// </summary>
        public void RemoveAllItem()
        {
            for(int i = 0; i < _scrollItemList.Count; i++)
            {
                if(_scrollItemList[i] != null)
                    GameObject.Destroy(_scrollItemList[i].gameObject);
            }
            _scrollItemList.Clear();
        }

        public List<T> GetAllItems<T>() where T : CustomScrollItemView
        {
            // ConvertAll with "as T" gives null entries for views that are not of type T, so
            // positions still match each view's index.
            return _scrollItemList.ConvertAll(x => x as T);
        }

        /// <summary>
        /// 克隆子物体并呈现
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        protected virtual CustomScrollItemView AddChild(string itemName,IScrollItemData data)
        {
            Transform item;
            Type type;
            if (string.IsNullOrEmpty(itemName))
            {
                item = _itemPrefab;
                type = _viewType;
            }
            else
            {
                // Throws KeyNotFoundException when the key was registered in only one of the two
                // dictionaries, or in neither.
                item = _itemPrefabDic[itemName];
                type = _viewTypeDic[itemName];
            }

            var it = GameObject.Instantiate(item);
            // Passing false keeps the template's local layout values and places the clone as a
            // sibling of its template.
            it.SetParent(item.parent,false);
            it.gameObject.SetActive(true);
            var view = it.gameObject.AddComponent(type) as CustomScrollItemView;
            // Index is set before SetData so OnRefresh overrides can already read it.
            view.index = _scrollItemList.Count;
            view.SetData(data);
            _scrollItemList.Add(view);
            return view;
        }
	}
}
