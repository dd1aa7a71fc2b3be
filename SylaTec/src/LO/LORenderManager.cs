/*
 * Queues slide items and animation actions for pages and drains both queues from one coroutine,
 * taking at most twenty of each per frame. Items queued by AddRenderTask or InsertRenderTask are
 * grouped by file and page, passed to FileManager, and reported to that file's
 * LORenderProgressManager. When a page reports complete, the AddAction handler subscribed in Init
 * builds that page's animation actions and swaps some entrance and exit effects for plain appear
 * or disappear. Action instances queued by AddActionRenderTask get their item ids remapped before
 * being added. Init sets up the render SDK and the subscription, DoParse starts the loop, and
 * StopRenderTask clears both queues and the loop flag.
 */
using ND3DPPTCommon;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTParse;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using _3DPPT_IMAGE;

namespace SylaTec.LO
{
    /// <summary>
    /// 渲染管理类
    /// </summary>
    public class LORenderManager
    {
        /// <summary>
        /// 锁
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// 单例对象
        /// </summary>
        private static LORenderManager _instance;

        /// <summary>
        /// 没帧最大渲染数量
        /// </summary>
        private readonly int MaxRenderItemPerFrame = 20;

        /// <summary>
        /// 渲染Item的列表
        /// </summary>
        private List<LORenderManager.RenderItemInstance> _itemRenderList = new List<LORenderManager.RenderItemInstance>();

        /// <summary>
        /// 渲染动画的列表
        /// </summary>
        private List<LORenderManager.RenderActionInstance> _actionRenderList = new List<LORenderManager.RenderActionInstance>();

        /// <summary>
        /// 动画工厂
        /// </summary>
        private LOActionDataFactory _loActionDataFactory = new LOActionDataFactory();

        /// <summary>
        /// 渲染任务
        /// </summary>
        private Task _renderItemTask;

        /// <summary>
        /// 渲染的标识
        /// </summary>
        private bool _renderFlag;

        /// <summary>
        /// 渲染管理类
        /// </summary>
        public LORenderManager()
        {

        }

        /// <summary>
        /// 单例
        /// </summary>
        public static LORenderManager Instance
        {
            // The outer null test avoids taking the lock once the instance exists. The inner test
            // stops two threads that both saw null from each creating an instance.
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new LORenderManager();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The native SDK is loaded before Init, which receives the ConvertSvm folder resolved
            // one level above the Unity data path.
            RenderSdkApi.Load();
            RenderSdkApi.Init(string.Format("{0}/../LO/ConvertSvm", Application.dataPath));
            // The render log folder is placed beside the parse manager's temp directory, under
            // Log/RenderSdk.
            RenderSdkApi.SetLogDirectory(string.Format("{0}/Log/RenderSdk", Path.GetDirectoryName(LOParseManager.Instance.TempDirectory)));
            // Animations for rendered items are added only through this subscription, once a
            // page's expected item count has been reached.
            LORenderProgressManager.OnPageItemAddCompleted += AddAction;
        }

        /// <summary>
        /// 渲染执行任务
        /// </summary>
        public void DoParse()
        {
            // Only one coroutine is created; calling again while it exists just sets the flags
            // again.
            if (_renderItemTask == null)
            {
                _renderItemTask = Task.CreateTask(RenderWorkTask(), true);
            }

            SvmRenderHelper.Running = true;
            // RenderWorkTask keeps looping while this flag is true, so clearing it ends the loop
            // at the end of the frame in progress.
            _renderFlag = true;
        }

        /// <summary>
        /// 停止渲染任务
        /// </summary>
        public void StopRenderTask()
        {
            // Pending items and actions are dropped, so anything queued but not yet taken in a
            // batch is never added to a page.
            _itemRenderList?.Clear();
            _actionRenderList?.Clear();

            _renderFlag = false;
            _renderItemTask = null;
            SvmRenderHelper.Running = false;
            // Also tells the render SDK to stop its asynchronous work and clears the helper's
            // running flag.
            RenderSdkApi.StopAsyncTask();

            if (_renderItemTask != null)
            {
                _renderItemTask.Stop();
                _renderItemTask = null;
            }
        }

        /// <summary>
        /// 释放SDK
        /// </summary>
        public void ReleaseRenderSdk()
        {
            RenderSdkApi.UnInit();
            RenderSdkApi.UnLoad();
        }

        /// <summary>
        /// 添加渲染任务
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="pageId"></param>
        /// <param name="xmlId"></param>
        /// <param name="item"></param>
        /// <param name="animList"></param>
        public void AddRenderTask(string fileId, string pageId, string xmlId, BaseInstance item, List<AnimData> animList, LOSlideItemData slideItem)
        {
            RenderItemInstance instance = new RenderItemInstance()
            {
                fileId = fileId,
                pageId = pageId,
                xmlId = xmlId,
                item = item,
                animList = animList,
                slideItem = slideItem,
            };
           
            if (_itemRenderList != null)
            {
                // Locking on the list itself pairs with the locks in RenderWorkTask, so an add
                // from another thread cannot interleave with a batch being removed.
                lock (_itemRenderList)
                {
                    _itemRenderList.Add(instance);
                }
            }
        }

        /// <summary>
        /// 添加动画渲染任务
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="pageId"></param>
        /// <param name="actions"></param>
        /// <param name="keyValues"></param>
        public void AddActionRenderTask(string fileId, string pageId, List<ActionData> actions, Dictionary<string, BaseInstance> keyValues)
        {
            RenderActionInstance instance = new RenderActionInstance()
            {
                fileId = fileId,
                pageId = pageId,
                actions = actions,
                actionId = keyValues
            };
            
            if (_actionRenderList != null)
            {
                lock (_actionRenderList)
                {
                    _actionRenderList.Add(instance);
                }
            }
        }

        /// <summary>
        /// 插入item渲染
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="pageId"></param>
        /// <param name="xmlId"></param>
        /// <param name="item"></param>
        /// <param name="animList"></param>
        /// <param name="index">插入渲染队列的位置（当前始终插入队首）</param>
        public void InsertRenderTask(string fileId, string pageId, string xmlId, BaseInstance item, List<AnimData> animList, int index, LOSlideItemData slideItem)
        {
            RenderItemInstance instance = new RenderItemInstance()
            {
                fileId = fileId,
                pageId = pageId,
                xmlId = xmlId,
                item = item,
                animList = animList,
                slideItem = slideItem,
            };
            
            if (_itemRenderList != null)
            {
                lock (_itemRenderList)
                {
                    // Placing the instance at position 0 puts it into the next frame's batch,
                    // ahead of items queued earlier.
                    _itemRenderList.Insert(0, instance);
                }
            }
        }

        /// <summary>
        /// 渲染元素列表
        /// </summary>
        /// <param name="list"></param>
        private void RenderItemList(List<RenderItemInstance> list)
        {
            // RenderWorkTask passes null for a frame in which nothing was queued.
            if (list == null || list.Count == 0)
            {
                return;
            }
            
            var fileMgr = FileManager.Instance;

            //按文件分组
            var xGroup = list.GroupBy(x => x.fileId);

            // Example: a batch holding items of file F on pages P1 and P2 becomes one AddItem call
            // per page, followed by one RenderComplete call per item.
            foreach (var item in xGroup)
            {
                var fileId = item.Key;
                FileInstance file = fileMgr.GetFileById(fileId);
                if(file != null)
                {
                    //按页分组
                    var xPageGroup = item.GroupBy(x => x.pageId);

                    foreach (var page in xPageGroup)
                    {
                        var pageId = page.Key;
                        PageInstance pageInstance = fileMgr.GetPage(file, pageId);
                        if(pageInstance != null)
                        {
                            // All items of one page go to FileManager in a single call, in queue
                            // order.
                            fileMgr.AddItem(file, pageInstance, page.Select(x => x.item).ToList());
                        }
                        else
                        {
                            UnityEngine.Debug.Log("RenderItem page is null");
                        }
                    }

                    var pGV = LORenderProgressManager.GetInstance(fileId);
                    // Every item of the file group is reported, including items whose page lookup
                    // failed. Each report can trigger AddAction through OnPageItemAddCompleted.
                    foreach (var page in item)
                    {
                        pGV.RenderComplete(page);
                    }
                }
                else
                {
                    LogHelper.Log("OnParseCurrentFileNULL!");
                    // When the file no longer exists, its progress tracking is dropped as well, so
                    // no completion events are raised for it.
                    LORenderProgressManager.RmoveInstance(fileId);
                }
            }
        }
        
        /// <summary>
        /// 添加动画
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="pageId"></param>
        /// <param name="itemList"></param>
        private void AddAction(string fileId, string pageId, List<LORenderManager.RenderItemInstance> itemList)
        {
            // Called once a page's items have all been added, with every item recorded for that
            // page.
            if (itemList == null || itemList.Count == 0)
            {
                return;
            }

            //文件为空则不添加      
            var fileInstance = GalroRo.FileManager.Instance.GetFileById(fileId);
            if (fileInstance == null)
            {
                return;
            }

            //页面为空则不添加    
            var page = GalroRo.FileManager.Instance.GetPage(fileInstance, pageId);
            if (page == null)
            {
                return;
            }

            // The animation list comes from the first item only; the other items' lists are not
            // read.
            var animList = itemList[0].animList;

            if (animList == null)
            {
                return;
            }

            FileManager fmgr = FileManager.Instance;

            var pGV = LORenderProgressManager.GetInstance(fileId);

            //添加动画：同一动画作用于多个元素时，后续元素的动画在上一个之后播放
            for (int i = 0; i < animList.Count; i++)
            {
                var anim = animList[i];

                if (anim == null)
                {
                    continue;
                }

                bool isSpport = true;
                // The factory maps preset and type to an action id and may set isSpport to false
                // through the ref argument. Actions built in that case are reported as unsupported
                // further down.
                int actionId = _loActionDataFactory.GetActionIdByType(anim.AnimPresetId, anim.AnimType, ref isSpport);

                // An id of 0 means no action is built for this animation.
                if (actionId == 0)
                {
                    continue;
                }

                // This flag is reset for each animation. Example: one animation matching three
                // items gives the first action its own start type and the second and third
                // afterprevious, so they play one after another.
                bool haveParentAction = false;

                for (int j = 0; j < itemList.Count; j++)
                {
                    var itemInstance = itemList[j];

                    if (itemInstance == null || itemInstance.item == null || itemInstance.item.Data == null)
                    {
                        continue;
                    }

                    var xmlId = itemInstance.xmlId;
                    var itemId = itemInstance.item.Data.Id;

                    // Items are matched to the animation by XML id, but the action is built with
                    // the item's data Id.
                    if (anim.AnimTargetId != xmlId)
                    {
                        continue;
                    }

                    var actiondata = _loActionDataFactory.CreateActionData(anim, actionId, itemId);
                    if (actiondata == null)
                    {
                        continue;
                    }
                    else
                    {
                        if (haveParentAction)
                        {
                            actiondata.startType = ActionStartType.afterprevious;
                        }
                        haveParentAction = true;

                        // Entrance and exit effects listed in GetUnsupportAnimationType are
                        // replaced before the action is stored, so FileManager and the unsupported
                        // report both receive the substitute template id.
                        ShildPartAction(itemList[j], ref actiondata);
                        fmgr.AddAction(fileInstance, page, new List<ActionData>() { actiondata });
                        
                        if (!isSpport)
                        {
                            pGV.AddUnsupportedAnim(anim,actiondata); 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 屏蔽部分action
        /// </summary>
        /// <param name="renderItem"></param>
        /// <param name="actionData"></param>
        private void ShildPartAction(LORenderManager.RenderItemInstance renderItem, ref ActionData actionData)
        {
            if (actionData == null)
            {
                return;
            }

            BaseInstance instance = renderItem.item;

            if (instance != null)
            {
                // Example: ActionFadeIn on an instance that is not an ItemImageComp becomes
                // ActionAppear. On an ItemImageComp it changes only when the slide item is a shape
                // or text, and otherwise it stays ActionFadeIn.
                switch (GetUnsupportAnimationType(actionData.actionTemplateId))
                {
                    //进入动画：若元素是组件，则仅形状或文本用出现动画替换
                    case 1:
                        if (instance is ItemImageComp)
                        {
                            if (renderItem.slideItem is LOSlideShapeData || renderItem.slideItem is ITexter)
                            {
                                actionData.actionTemplateId = "ActionAppear";
                            }
                            else
                            {
                                // Components that are neither shape nor text keep their original
                                // entrance effect.
                                return;
                            }
                        }
                        else
                        {
                            actionData.actionTemplateId = "ActionAppear";
                        }
                        break;
                            
                    //退出动画：若元素是组件，则仅形状或文本用消失动画替换
                    case 2:
                        // Exit effects follow the same rule, with ActionDisappear as the
                        // substitute; a component that is neither shape nor text keeps its effect
                        // here too.
                        if (instance is ItemImageComp)
                        {
                            if (renderItem.slideItem is LOSlideShapeData || renderItem.slideItem is ITexter)
                            {
                               actionData.actionTemplateId = "ActionDisappear";
                            }
                        }
                        else
                        {
                            actionData.actionTemplateId = "ActionDisappear";
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 获取不支持动画的类型
        /// </summary>
        /// <param name="actionTemplateId"></param>
        /// <returns>-1：不是不支持动画类型；1：appear；2：disappear</returns>
        private int GetUnsupportAnimationType(string actionTemplateId)
        {
            // Null, empty or unlisted names give -1. The two switches share no names, so at most
            // one of them assigns t.
            int t = -1;

            if (!string.IsNullOrEmpty(actionTemplateId))
            {
                switch (actionTemplateId)
                {
                    case "ActionBlindsIn":
                    case "ActionWheelIn":
                    case "ActionRhombusIn":
                    case "ActionCircleIn":
                    case "ActionBoxIn":
                    case "ActionFadeIn":
                        t = 1;
                        break;

                    default:
                        break;
                }

                switch (actionTemplateId)
                {
                    case "ActionBlindsOut":
                    case "ActionWheelOut":
                    case "ActionRhombusOut":
                    case "ActionCircleOut":
                    case "ActionBoxOut":
                    case "ActionFadeOut":
                        t = 2;
                        break;

                    default:
                        break;
                }
            }
            return t;
        }
        
        /// <summary>
        /// 渲染任务
        /// </summary>
        /// <returns></returns>
        private IEnumerator RenderWorkTask()
        {
            // A do-while makes at least one pass run even if the flag was cleared before the
            // coroutine's first step.
            do
            {
                List<RenderItemInstance> tempItemList = null;
                lock (_itemRenderList)
                {
                    if (_itemRenderList.Count > 0)
                    {
                        tempItemList = new List<RenderItemInstance>();

                        // Items are taken from the front in order. Example: with 45 queued,
                        // successive frames take 20, 20, then 5.
                        if (_itemRenderList.Count > MaxRenderItemPerFrame)
                        {
                            for (int i = 0; i < MaxRenderItemPerFrame; i++)
                            {
                                tempItemList.Add(_itemRenderList[0]);
                                _itemRenderList.RemoveAt(0);
                            }
                        }
                        else
                        {
                            tempItemList.AddRange(_itemRenderList);
                            _itemRenderList.Clear();
                        }
                    }
                }
                // Rendering happens outside the lock, so producers can keep adding while
                // FileManager works.
                RenderItemList(tempItemList);

                List<RenderActionInstance> tempActionList = null;
                lock (_actionRenderList)
                {
                    if (_actionRenderList.Count > 0)
                    {
                        tempActionList = new List<RenderActionInstance>();

                        if (_actionRenderList.Count > MaxRenderItemPerFrame)
                        {
                            for (int i = 0; i < MaxRenderItemPerFrame; i++)
                            {
                                tempActionList.Add(_actionRenderList[0]);
                                _actionRenderList.RemoveAt(0);
                            }
                        }
                        else
                        {
                            tempActionList.AddRange(_actionRenderList);
                            _actionRenderList.Clear();
                        }
                    }
                }

                //换id操作
                if (tempActionList != null)
                {
                    // For each action whose itemId is a key in the instance's dictionary, the
                    // itemId is replaced with the Data.Id of the instance stored under that key.
                    for (int i = 0; i < tempActionList.Count; i++)
                    {
                        for (int j = 0; j < tempActionList[i].actions.Count; j++)
                        {
                            if (tempActionList[i].actionId.ContainsKey(tempActionList[i].actions[j].itemId))
                            {
                                string targetId = tempActionList[i].actionId[tempActionList[i].actions[j].itemId].Data.Id;

                                tempActionList[i].actionId.Remove(targetId);

                                tempActionList[i].actions[j].itemId = targetId;
                            }
                        }

                        // The file and page are looked up again from FileManager for every action
                        // instance before its actions are added.
                        FileManager.Instance.AddAction(FileManager.Instance.GetFileById(tempActionList[i].fileId), FileManager.Instance.GetPage(FileManager.Instance.GetFileById(tempActionList[i].fileId), tempActionList[i].pageId), tempActionList[i].actions);
                    }
                }

                // Yielding once per pass spreads the batches across frames.
                yield return null;
            } while (_renderFlag);

            // Clearing the reference lets a later DoParse create a new coroutine.
            _renderItemTask = null;

        }

        /// <summary>
        /// 渲染Item的实体
        /// </summary>
        public class RenderItemInstance
        {
            /// <summary>
            /// 文件id
            /// </summary>
            public string fileId;

            /// <summary>
            /// 页面id
            /// </summary>
            public string pageId;

            /// <summary>
            /// xmlid
            /// </summary>
            public string xmlId;

            /// <summary>
            /// 动画列表
            /// </summary>
            public List<AnimData> animList;

            /// <summary>
            /// 元素实体
            /// </summary>
            public BaseInstance item;


            /// <summary>
            /// 元素数据
            /// </summary>
            public LOSlideItemData slideItem;
        }

        /// <summary>
        /// 渲染动画的实体
        /// </summary>
        private class RenderActionInstance
        {
            /// <summary>
            /// 文件id
            /// </summary>
            public string fileId;

            /// <summary>
            /// 页面id
            /// </summary>
            public string pageId;

            /// <summary>
            /// 动画列表
            /// </summary>
            public List<ActionData> actions;

            /// <summary>
            /// 动画id字典
            /// </summary>
            public Dictionary<string, BaseInstance> actionId;
        }
    }
}
