/*
 * Holds microblog post data and builds one UI item per post inside a panel, a few at a time.
 * MicroblogInfo and MicroblogImageInfo are plain data holders. MicroblogDataManager is a lazily
 * created singleton that loads an item prefab from an asset bundle on first access. LoadMicroblogs
 * clears the old items, takes a new post list and builds the first batch through
 * LoadMoreMicroblog, which instantiates the prefab under the panel's content rect and fills it
 * with UIMicroblogItem.ShowInfo. SetActive then leaves a single item visible, and uiPanel has to
 * be set before any item is built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvvoTix.MicroBlog
{
    /// <summary>
    /// 微博信息数据封装类
    /// </summary>
    public class MicroblogInfo
    {
        /// <summary>
        ///  微博编号
        /// </summary>
        public string id;
        /// <summary>
        /// 用户ID
        /// </summary>
        public int uid;
        /// <summary>
        ///  昵称
        /// </summary>
        public string name;
        /// <summary>
        /// 微博内容
        /// </summary>
        public string content;
        /// <summary>
        /// 相关文章
        /// </summary>
        public string article;
        /// <summary>
        /// 头像图片
        /// </summary>
        public Texture2D faceTex;
        /// <summary>
        /// 日期
        /// </summary>
        public string date;
        /// <summary>
        /// 浏览次数
        /// </summary>
        public int glance_num;
        /// <summary>
        /// 来源
        /// </summary>
        public string source;
        /// <summary>
        ///  单位
        /// </summary>
        public string organization;
        /// <summary>
        ///  追加
        /// </summary>
        public string addition;
        /// <summary>
        ///  图片列表
        /// </summary>
        public string image_list;

        /// <summary>
        /// 图片信息
        /// </summary>
        public List<MicroblogImageInfo> imgListinfo;
    }
    /// <summary>
    /// 微博图片信息
    /// </summary>
    public class MicroblogImageInfo
    {
        public string id;
        public string extension;
        public float width;
        public float height;
        public string md5;
    }

    /// <summary>
    /// 微博数据管理类
    /// </summary>
    public class MicroblogDataManager
    {
        /// <summary>
        /// After LoadMicroblogs this holds the caller's list itself, not a copy, so later changes
        /// to that list affect what LoadMoreMicroblog builds.
        /// </summary>
        private List<MicroblogInfo> _microblogInfoList = new List<MicroblogInfo>();
        /// <summary>
        /// Built items are kept in creation order, so an index here matches the post index in
        /// _microblogInfoList from the last LoadMicroblogs.
        /// </summary>
        private List<UIMicroblogItem> _microblogItemList = new List<UIMicroblogItem>();

        private static MicroblogDataManager _instance;
        private GameObject _itemPrefab;
        public static MicroblogDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MicroblogDataManager();
                    _instance.Init();
                }
                return _instance;
            }
        }


        private UIDlgMicroblogsPanel _uiPanel;

        public UIDlgMicroblogsPanel uiPanel
        {
            get{return _uiPanel;}
            set{_uiPanel = value;}
        }
        /// <summary>
        /// The field is static, so the path is built once when the type is first used.
        /// </summary>
        public static string WeiboABPath = Application.streamingAssetsPath + "/ThirdPlugins/Weibo/weibo.ab";
        private void Init()
        {
            _itemPrefab = LoadAssetsByAssetBundle.Instance.LoadAseets<GameObject>(WeiboABPath, "MicroblogItem");
        }

        public void Release()
        {

        }
        /// <summary>
        /// Index of the next post LoadMoreMicroblog will build; LoadMicroblogs resets it to 0.
        /// </summary>
        int _curIndex = 0;
        public void CreateItems(MicroblogInfo info)
        {
            GameObject itemStyle = GameObject.Instantiate(_itemPrefab);
            // The copy made above is created either way, but it is parented and tracked only when
            // the panel has a content rect.
            if (itemStyle != null && _uiPanel.RectMicroblogContent != null)
            {
                // Passing false keeps the prefab's local position, rotation and scale under the
                // new parent instead of preserving its world placement.
                itemStyle.transform.SetParent(_uiPanel.RectMicroblogContent, false);
                UIMicroblogItem item = itemStyle.AddComponent<UIMicroblogItem>();
                if (item != null)
                {
                    item.ShowInfo(info);
                    _microblogItemList.Add(item);
                }
            }
        }

        public void ClearItem()
        {
            if (_microblogItemList != null)
            {
                for (int i = 0; i < _microblogItemList.Count; i++)
                {
                    // Unity defers Destroy to the end of the frame, while the list is emptied at
                    // once.
                    GameObject.Destroy(_microblogItemList[i].transform.gameObject);
                }
                _microblogItemList.Clear();
            }
        }
        /// <summary>
        /// 加载微博
        /// </summary>
        /// <param name="microblogInfoList"></param>
        public void LoadMicroblogs(List<MicroblogInfo> microblogInfoList)
        {
            ClearItem();
            _curIndex = 0;
            _microblogInfoList = microblogInfoList;
            LoadMoreMicroblog();
            // After the first batch only item 0 stays active. Items added later by
            // LoadMoreMicroblog are not passed through SetActive.
            SetActive(0);
        }
        /// <summary>
        /// 加载更多的微博
        /// </summary>
        public void LoadMoreMicroblog(int count = 5)
        {
            // A batch creates up to count posts; with 12 posts and count 5,
            // the batches give 5, 5 and then the last 2 items.
            if (_microblogInfoList != null && _curIndex < _microblogInfoList.Count)
            {
                for (int i = 0; i < count && _curIndex < _microblogInfoList.Count; i++)
                {
                    CreateItems(_microblogInfoList[_curIndex]);
                    _curIndex++;
                }
            }
        }

        /// <summary>
        /// 设置显示index的 微博
        /// </summary>
        public void SetActive(int index)
        {
            if (_microblogItemList != null && _microblogItemList.Count > 0)
            {
                for (int i = 0; i < _microblogItemList.Count; i++)
                {
                    // An index outside 0 to Count-1 hides every item, so with 5 items SetActive(5)
                    // leaves none shown.
                    if (i == index)
                    {
                        _microblogItemList[i].transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        _microblogItemList[i].transform.gameObject.SetActive(false);

                    }
                }
            }
        }
    }
}
