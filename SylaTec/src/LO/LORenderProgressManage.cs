/*
 * Tracks, per file, how many items each page still has to add, so that animations are attached
 * only after a page's items are in place. SetPageItemCount records the expected count. Each
 * RenderComplete call from LORenderManager stores the item and counts down, and reaching zero
 * raises OnPageItemAddCompleted with that page's items. When every registered page is at zero,
 * OnAddRenderItemCompletedEvent carries the file's accumulated unsupported animations and
 * elements, and the file's manager is removed. The UnsupportedAnimation, OtherUnsupportedElement
 * and event-args types hold the data for that report.
 */
using ND3DPPTCommon;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTParse;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SylaTec.LO
{
    /// <summary>
    /// 未支持动画
    /// </summary>
    public class UnsupportedAnimation
    {
        /// <summary>
        /// 初始动画数据
        /// </summary>
        public AnimData oriAnimData;

        /// <summary>
        /// 动作数据
        /// </summary>
        public ActionData actionData;
    }

    /// <summary>
    /// 其他不支持元素
    /// </summary>
    public class OtherUnsupportedElement
    {
        /// <summary>
        /// 元素实体
        /// </summary>
        public List<BaseInstance> instance;

        /// <summary>
        /// 元素数据
        /// </summary>
        public LOSlideItemData lOSlideItemData;
    }

    /// <summary>
    /// 添加渲染事件事件参数类
    /// </summary>
    public class OnAddRenderItemCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// 文件id
        /// </summary>
        public string fileId;

        /// <summary>
        /// 未支持动画列表
        /// </summary>
        public List<UnsupportedAnimation> animations;

        /// <summary>
        /// 未支持的其他元素列表
        /// </summary>
        public List<OtherUnsupportedElement> otherUnsupportedElements;
    }

    /// <summary>
    /// 渲染列表进度管理
    /// </summary>
    public class LORenderProgressManager
    {
        /// <summary>
        /// 加载完成通知事件
        /// </summary>
        public static event EventHandler<OnAddRenderItemCompletedEventArgs> OnAddRenderItemCompletedEvent;
        /// <summary>
        /// Raised with the file id, the page id and every item recorded for that page;
        /// LORenderManager's AddAction handles it.
        /// </summary>
        public static event Action<string, string, List<LORenderManager.RenderItemInstance>> OnPageItemAddCompleted;

        /// <summary>
        /// 实体字典
        /// </summary>
        private static Dictionary<string, LORenderProgressManager> mgrDic = new Dictionary<string, LORenderProgressManager>();

        /// <summary>
        /// 锁对象
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// 关联的文件id
        /// </summary>
        private string _fileId;

        /// <summary>
        /// 传出的参数
        /// </summary>
        private OnAddRenderItemCompletedEventArgs _args;

        /// <summary>
        /// 通过文件id获取单例
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public static LORenderProgressManager GetInstance(string fileId)
        {
            // The first request for a file id creates its manager. Later requests return the same
            // manager until it is removed.
            if (!mgrDic.ContainsKey(fileId))
            {
                lock (_locker)
                {
                    if (!mgrDic.ContainsKey(fileId))
                    {
                        mgrDic[fileId] = new LORenderProgressManager(fileId);
                    }
                }
            }

            return mgrDic[fileId];
        }

        /// <summary>
        /// 页面剩余计数
        /// </summary>
        private Dictionary<string, int> _pageItemRemainAddCountDic = new Dictionary<string, int>();

        /// <summary>
        /// 各页面已渲染元素列表
        /// </summary>
        private Dictionary<string, List<LORenderManager.RenderItemInstance>> _pageItemDic = new Dictionary<string, List<LORenderManager.RenderItemInstance>>();



        /// <summary>
        /// 用文件id来构造API,渲染进度管理
        /// </summary>
        /// <param name="fileId"></param>
        private LORenderProgressManager(string fileId)
        {
            _fileId = fileId;

            // One args object per file collects every unsupported entry, and that same object is
            // passed to the completion event.
            _args = new OnAddRenderItemCompletedEventArgs()
            {
                fileId = _fileId,
                animations = new List<UnsupportedAnimation>(),
                otherUnsupportedElements = new List<OtherUnsupportedElement>(),
            };
        }

        /// <summary>
        /// 移除实体
        /// </summary>
        /// <param name="fileId"></param>
        public static void RmoveInstance(string fileId)
        {
            if (mgrDic != null)
            {
                // Removing an id that is not present does nothing.
                mgrDic.Remove(fileId);
            }
        }

        /// <summary>
        /// 加入未支持动画
        /// </summary>
        /// <param name="oriAnimData"></param>
        /// <param name="actionData"></param>
        public void AddUnsupportedAnim(AnimData oriAnimData, ActionData actionData)
        {
            UnsupportedAnimation anim = new UnsupportedAnimation()
            {
                oriAnimData = oriAnimData,
                actionData = actionData

            };

            // LORenderManager.AddAction calls this for actions whose effect the factory marked
            // unsupported.
            _args.animations.Add(anim);
        }


        /// <summary>
        /// 加入未支持的其他元素
        /// </summary>
        /// <param name="lOSlideItemData"></param>
        /// <param name="itemList"></param>
        public void AddOtherUnsupportedElementDic(LOSlideItemData lOSlideItemData, List<BaseInstance> itemList)
        {
            OtherUnsupportedElement unsupportedElement = new OtherUnsupportedElement()
            {
                instance = itemList,
                lOSlideItemData = lOSlideItemData
            };
            _args.otherUnsupportedElements.Add(unsupportedElement);
        }







        /// <summary>
        /// 由于页面Item添加是异步添加完成才会添加动画，所以需要设置页面元素计数来实现动画添加在元素添加之后
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="count"></param>
        public void SetPageItemCount(string pageId, int count)
        {
            // Replaces any earlier count. It must be called for a page before that page's items
            // complete, otherwise RenderComplete only logs an error for them.
            _pageItemRemainAddCountDic[pageId] = count;
        }

        /// <summary>
        /// 渲染完成
        /// </summary>
        /// <param name="instance"></param>
        public void RenderComplete(LORenderManager.RenderItemInstance instance)
        {
            if (instance == null)
            {
                Debug.LogError("RenderItemInstance is null");
                return;
            }

            var pageId = instance.pageId;
            if (string.IsNullOrEmpty(pageId))
            {
                Debug.LogError("pageId is null");
                return;
            }

            if (!_pageItemDic.ContainsKey(pageId))
            {
                _pageItemDic[pageId] = new List<LORenderManager.RenderItemInstance>();
            }

            // The item is recorded before the count check, so it stays in the page list even when
            // the page has no count.
            _pageItemDic[pageId].Add(instance);

            if (_pageItemRemainAddCountDic.ContainsKey(instance.pageId))
            {
                // Example: with a count of 3, the first two completions return early and the third
                // raises the page event. Any further completion takes the count below zero and
                // returns early.
                if (--_pageItemRemainAddCountDic[instance.pageId] != 0)
                {
                    return;
                }
                else
                {
                    OnPageItemAddCompleted?.Invoke(_fileId, instance.pageId, _pageItemDic[pageId]);

                    // After this fires, the manager is taken out of the dictionary, so a later
                    // GetInstance for the same id creates a new one.
                    if (AllRenderCompleted())
                    {
                        OnAddRenderItemCompletedEvent?.Invoke(this, _args);
                        mgrDic.Remove(_fileId);
                    }
                }
            }
            else
            {
                Debug.LogError("渲染数量判断出错");
            }
        }

        /// <summary>
        /// 是否全部完成
        /// </summary>
        /// <returns></returns>
        private bool AllRenderCompleted()
        {
            // A file with no registered pages counts as complete.
            foreach (var item in _pageItemRemainAddCountDic)
            {
                if (item.Value != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
