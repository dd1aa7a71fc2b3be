/*
 * Drives slide animations in play mode as one shared instance built on BaseActionControl. On
 * EnterControl it records the local position, rotation and scale of each item that has an action
 * on any page of the file, and ExitControl writes those values back and forgets them. InitActions
 * and first-page items created during play hide entrance-animated items, and stopping or rolling
 * back actions toggles visibility and restores transforms through SetItemActiveState. The
 * SetItemActive override also raises show or hide events on the item. Rolling back walks the
 * played list backwards to the nearest click-started step and resets its play status.
 */
using System;
using System.Collections.Generic;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using GalroRo;
using UnityEngine;

namespace SylaTec
{
    public class PlayActionControl : BaseActionControl
    {
        /// <summary>
        /// These values are compared with ActionData.groupId. Enter and exit items are re-shown on
        /// rollback, stopped exit actions hide their item, and group 4 moves items back to
        /// actionLocalPosition.
        /// </summary>
        private const int GroupEnter = 1;
        private const int GroupEffect = 2;
        private const int GroupExit = 3;
        private const int GroupPPTAnimExit = 4;

        private static PlayActionControl instance = null;
        private static object locker = new object();

        public Action<string> onRollBackAction;
        /// <summary>
        /// Created lazily with double-checked locking on locker. The private constructor makes this
        /// property the only way to get an instance.
        /// </summary>
        public static PlayActionControl Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new PlayActionControl();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Holds a transform snapshot per action, taken by RecordItemAction: index 0 is
        /// localPosition, 1 is localEulerAngles and 2 is localScale. Several actions on one item
        /// each get their own entry with the same values. Entries cover all pages of the file and
        /// stay until ExitControl clears them.
        /// </summary>
        private Dictionary<ActionData, List<Vector3>> dicActionOriPosition = new Dictionary<ActionData, List<Vector3>>();

        private PlayActionControl()
        {
        }

        public override void EnterControl(FileInstance file, PageInstance page)
        {
            base.EnterControl(file, page);
            // Removed again in ExitControl, so the handler only reacts while this control is
            // entered.
            FileManager.Instance.OnItemCreated += Instance_OnItemCreated;

            RecordFileAction(file);
        }

        public override void ExitControl()
        {
            // Read before base.ExitControl, so the restore loop looks up items in the file that
            // was active, whatever the base call does to the field.
            FileInstance file = this.file;
            base.ExitControl();
            FileManager.Instance.OnItemCreated -= Instance_OnItemCreated;

            // Writes each recorded transform back, so leaving play mode returns items to where
            // they were on entry. Items that can no longer be found are skipped, and the table is
            // emptied afterwards.
            foreach (var key in dicActionOriPosition.Keys)
            {
                var item = FileManager.Instance.GetItem(file, key.itemId);
                if (item != null)
                {
                    if (dicActionOriPosition[key] != null)
                    {
                        //需要只将文件数据还原，不生成快照
                        //播放单个动画后，快照数据被修改，没有还原动画播放前的位置数据，因此导致隐藏所有元素播放动画时，元素位置不正确
                        Vector3 pos = dicActionOriPosition[key][0];
                        Vector3 rotate = dicActionOriPosition[key][1];
                        Vector3 scale = dicActionOriPosition[key][2];
                        item.Root.transform.localPosition = pos;
                        item.Root.transform.localEulerAngles = rotate;
                        item.Root.transform.localScale = scale;
                    }
                }
            }
            dicActionOriPosition.Clear();
        }

        public override void InitActions(FileInstance file, PageInstance page)
        {
            base.InitActions(file, page);
            if ((null != file) && (null != page))
            {
                List<ActionData> list = FileManager.Instance.GetActions(file, page);
                // 隐藏所有需要进入动画的元素
                SetItemActiveState(file, page, list, true);

                // Taken right after hiding, so the page snapshot already shows the initial hidden
                // state. Init mode above means no positions or scales from the action data are
                // applied yet.
                SnapshotHelper.SnapshotPageImmediately(page);
            }
        }

        private void RecordFileAction(FileInstance file)
        {
            // Cleared first so the table only reflects the file being entered. A null file leaves
            // it empty.
            dicActionOriPosition.Clear();
            if (file != null)
            {
                for (int i = 0; i < file.PageCount; i++)
                {
                    PageInstance page = FileManager.Instance.GetPage(file, i);
                    RecordPageAction(file, page);
                }
            }
        }

        private void RecordPageAction(FileInstance file, PageInstance page)
        {
            if ((null != file) && (null != page))
            {
                var list = FileManager.Instance.GetItems(file, page);
                RecordItemAction(file, page, list);
            }
        }

        /// <summary>
        /// Only actions whose item and Root both exist are recorded, and a null or empty item list
        /// records nothing. Indexed assignment means a repeated ActionData replaces its earlier
        /// snapshot instead of throwing.
        /// </summary>
        private void RecordItemAction(FileInstance file, PageInstance page, List<BaseInstance> listItems)
        {
            if ((file != null) && (page != null) && (listItems != null) && (listItems.Count > 0))
            {
                List<ActionData> actions = FileManager.Instance.GetActions(file, page, listItems);
                if (actions != null)
                {
                    for (int j = 0; j < actions.Count; j++)
                    {
                        ActionData action = actions[j];
                        if (action != null)
                        {
                            var item = FileManager.Instance.GetItem(file, page, action.itemId);
                            if (item != null && item.Root != null)
                            {
                                //记录初始位置信息
                                var originpos = new List<Vector3>();
                                originpos.Add(item.Root.transform.localPosition);
                                originpos.Add(item.Root.transform.localEulerAngles);
                                originpos.Add(item.Root.transform.localScale);
                                dicActionOriPosition[action] = originpos;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回滚动作
        /// </summary>
        public override void RollbackActions()
        {
            if ((null != file) && (null != page))
            {
                RollbackActions(page);
            }

            base.RollbackActions();
        }

        /// <summary>
        /// Works in two passes. First, each action on the page is stopped and removed from its
        /// item's Root. Then each recorded entry whose item is found on this page is put back:
        /// enter and exit items are re-shown through base.SetItemActive, which skips the show event
        /// that this class's override raises, and the recorded position, rotation and scale are
        /// reapplied.
        /// </summary>
        public void RollbackActions(PageInstance page)
        {
            if ((null != file) && (null != page))
            {
                List<ActionData> actions = FileManager.Instance.GetActions(file, page);
                if (actions != null)
                {
                    for (int i = 0; i < actions.Count; i++)
                    {
                        BaseInstance item = FileManager.Instance.GetItem(file, page, actions[i].itemId);
                        if (item != null && item.Root != null)
                        {
                            ActionModule.Instance.StopAction(item.Root);
                            ActionModule.Instance.RemoveAction(item.Root);
                        }
                    }
                }

                foreach (var key in dicActionOriPosition.Keys)
                {
                    var item = FileManager.Instance.GetItem(file, page, key.itemId);
                    if (item != null)
                    {
                        if (key.groupId == GroupExit || key.groupId == GroupEnter)
                        {
                            base.SetItemActive(item, true);
                        }

                        //重置动画后修改的位置值
                        if (dicActionOriPosition[key] != null)
                        {
                            Vector3 pos = dicActionOriPosition[key][0];
                            Vector3 rotate = dicActionOriPosition[key][1];
                            Vector3 scale = dicActionOriPosition[key][2];
                            item.Root.transform.localPosition = pos;
                            item.Root.transform.localEulerAngles = rotate;
                            item.Root.transform.localScale = scale;
                        }
                    }
                }
            }
        }

        public void PlayNextActionWithSwitchPage()
        {
            // Runs the same search as PlayNextAction but passes true, and does not call
            // base.PlayNextAction first.
            FindAndPlayAction(true);
        }

        protected override void PlayNextAction()
        {
            base.PlayNextAction();
            FindAndPlayAction(false);
        }

        /// <summary>
        /// Reacts only in Play state and only to items on the first page (index 0) of their file.
        /// Each new item's actions go through SetItemActiveState in init mode, so an item created
        /// with an entrance action starts hidden.
        /// </summary>
        protected void Instance_OnItemCreated(object sender, ItemCreatedEventArgs e)
        {
            if (e.Items != null && PPTStateManager.Instance.CurState == FSMStateEnum.Play)
            {
                foreach (var item in e.Items)
                {
                    FileInstance file = FileManager.Instance.GetFileByItem(item);
                    PageInstance page = FileManager.Instance.GetPage(item);
                    if (file != null && page != null && FileManager.Instance.GetPageIndex(file, page) == 0)
                    {
                        List<ActionData> list = FileManager.Instance.GetActions(file, page, item);
                        if (list != null && list.Count > 0)
                        {
                            Instance.SetItemActiveState(file, page, list, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each action, scans earlier list entries for an OnClick action on the same item. If
        /// one exists, that earlier step already decided the item's state and this action is
        /// skipped. Otherwise an enter action hides the item, and any other group shows it; outside
        /// init mode, a group-4 item is first moved to actionLocalPosition and an ActionEnlargeIn
        /// effect gets animInitScale.
        /// </summary>
        protected void SetItemActiveState(FileInstance file, PageInstance page, List<ActionData> listActions, bool isInit = false)
        {
            if ((file != null) && (page != null) && (listActions != null))
            {
                for (int i = 0; i < listActions.Count; i++)
                {
                    ActionData action = listActions[i];
                    if (action != null)
                    {
                        // Example: for [A: OnClick enter on item 5, B: WithPrevious effect on item
                        // 5], A hides item 5. At i=1 the scan finds A at j=0, so B leaves item 5
                        // hidden.
                        bool isFindPreEnterAction = false;
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (listActions[j].startType == ActionStartType.OnClick
                                && listActions[j].itemId == action.itemId)
                            {
                                isFindPreEnterAction = true;
                                break;
                            }
                        }

                        if (!isFindPreEnterAction)
                        {
                            var item = FileManager.Instance.GetItem(file, page, action.itemId);
                            if (item != null && item.Root != null)
                            {
                                if (action.groupId == GroupEnter)
                                {
                                    SetItemActive(item, false);
                                }
                                else
                                {
                                    // Skipped in init mode, so InitActions and newly created items
                                    // only have their visibility toggled, not their position.
                                    if (action.groupId == GroupPPTAnimExit && !isInit)
                                    {
                                        item.Root.transform.localPosition = action.actionLocalPosition;
                                    }

                                    //如果有enlarge 设置该action初始的scale，保证动作结束后可以回复原始大小
                                    if (action.groupId == GroupEffect &&
                                        action.actionTemplateId == "ActionEnlargeIn" && !isInit)
                                    {
                                        if (item.Root != null)
                                        {
                                            item.Root.transform.localScale = action.animInitScale;
                                        }
                                    }

                                    SetItemActive(item, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void StopAction(PlayActionData playAction)
        {
            base.StopAction(playAction);
            if (playAction != null && playAction.Action != null)
            {
                // A stopped exit action hides its item after the base stop has run.
                if (playAction.Action.groupId == GroupExit &&
                    file != null && page != null)
                {
                    var item = FileManager.Instance.GetItem(file, page, playAction.Action.itemId);
                    if (item != null && item.Root != null)
                    {
                        SetItemActive(item, false);
                    }
                }
            }
        }

        /// <summary>
        /// 设置与指定页相关的元素状态
        /// 预览是初始化预览数据
        /// </summary>
        /// <param name="file"></param>
        /// <param name="pageIndx"></param>
        public void SetItemActive(FileInstance file, int pageIndx)
        {
            // The page and its action list come from FileManager.Instance.CurrentFile, while items
            // are looked up in the file argument. Nothing runs unless file, page and list are all
            // non-null.
            PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, pageIndx);
            List<ActionData> list = FileManager.Instance.GetActions(FileManager.Instance.CurrentFile, page);
            if ((file != null) && (page != null) && (list != null))
            {
                // Unlike SetItemActiveState, this shows every item with an action, including
                // entrance items, and makes no earlier-click check.
                for (int i = 0; i < list.Count; i++)
                {
                    ActionData action = list[i];
                    if (action != null)
                    {
                        var item = FileManager.Instance.GetItem(file, page, action.itemId);
                        if (item != null)
                        {
                            if (item.Root != null)
                            {
                                if (action.groupId == GroupPPTAnimExit)
                                {
                                    item.Root.transform.localPosition = action.actionLocalPosition;
                                }

                                SetItemActive(item, true);
                            }
                        }
                    }
                }
            }
        }
        protected override void OnActionCompeleted(string actionTemplateId, int uniqueId)
        {
            base.OnActionCompeleted(actionTemplateId, uniqueId);
            // Each completed action triggers a page snapshot. This is the non-immediate
            // counterpart of the one taken in InitActions.
            SnapshotHelper.SnapshotPage(page);
        }

        /// <summary>
        /// 判断当前页是否还有播放动画
        /// </summary>
        /// <returns></returns>
        public bool HasUnPlayAction()
        {
            // Becomes true as soon as any entry is NonePlay or Playing. An empty listPlayActions
            // gives false.
            bool res = false;

            for (int i = 0; i < listPlayActions.Count; i++)
            {
                if (listPlayActions[i].PlayStatus == PlayActionStatus.NonePlay
                    || listPlayActions[i].PlayStatus == PlayActionStatus.Playing)
                {
                    res = true;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// 是否可以回退前一个动画
        /// </summary>
        /// <returns></returns>
        public bool HasCanRollBackPreAction()
        {
            // Checks every played entry from the end without stopping early. The result is true if
            // any played entry is WithPrevious, is OnClick or has no PreAction; unplayed entries,
            // and JoinGroup entries that have a PreAction, never set it.
            bool res = false;
            //从后面往前回退.停在第一个(单击和前一个动作事件)
            for (int i = listPlayActions.Count - 1; i >= 0; i--)
            {
                var next = listPlayActions[i];
                if (next.PlayStatus == PlayActionStatus.NonePlay)
                {
                    continue;
                }

                if (next.Action.startType == ActionStartType.WithPrevious)
                {
                    res = true;
                }
                else if (next.Action.startType == ActionStartType.OnClick || next.PreAction == null)
                {
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// 获取回滚动作
        /// </summary>
        /// <returns></returns>
        public List<ActionData> GetRollbaclActions()
        {
            // Returns null, not an empty list, when no played entry matches. Entries are added
            // newest first: WithPrevious and JoinGroup entries are collected and the walk
            // continues, and the first OnClick or PreAction-less entry is added and ends it.
            // Example: [A OnClick played, B WithPrevious played, C OnClick NonePlay] gives [B, A].
            // Played entries of other start types that have a PreAction are passed over.
            List<ActionData> actions = null;
            //从后面往前回退.停在第一个(单击和前一个动作事件)
            for (int i = listPlayActions.Count - 1; i >= 0; i--)
            {
                var next = listPlayActions[i];
                if (next.PlayStatus == PlayActionStatus.NonePlay)
                {
                    continue;
                }

                bool stop = false;
                //同时出现或者继续点击都需要单独停留一次
                if (next.Action.startType == ActionStartType.WithPrevious || next.Action.startType == ActionStartType.JoinGroup)
                {
                    if (actions == null)
                    {
                        actions = new List<ActionData>();
                    }

                    actions.Add(next.Action);
                }
                else if (next.Action.startType == ActionStartType.OnClick || next.PreAction == null)
                {
                    stop = true;
                    if (actions == null)
                    {
                        actions = new List<ActionData>();
                    }
                    actions.Add(next.Action);
                }

                if (stop)
                {
                    break;
                }
            }

            return actions;
        }

        /// <summary>
        /// 回退前一个动画
        /// </summary>
        public bool RollBackPreActionState()
        {
            //是否执行动画回滚
            bool res = false;
            //停止播放动画
            StopPlayingAction();

            // Uses the same backward walk as GetRollbaclActions, but this one changes play state
            // instead of only reading it.
            List<ActionData> actions = new List<ActionData>();

            //从后面往前回退.停在第一个(单击和前一个动作事件)
            for (int i = listPlayActions.Count - 1; i >= 0; i--)
            {
                var next = listPlayActions[i];
                if (next.PlayStatus == PlayActionStatus.NonePlay)
                {
                    continue;
                }

                // Each played entry visited is set to NonePlay, even one that is not added to
                // actions, because the reset comes before the start-type check. HasUnPlayAction
                // then sees these entries as pending again.
                next.PlayStatus = PlayActionStatus.NonePlay;
                bool stop = false;
                //同时出现或者继续点击都需要单独停留一次
                if (next.Action.startType == ActionStartType.WithPrevious || next.Action.startType == ActionStartType.JoinGroup)
                {
                    res = true;
                    actions.Add(next.Action);
                }
                else if (next.Action.startType == ActionStartType.OnClick || next.PreAction == null)
                {
                    stop = true;
                    res = true;
                    actions.Add(next.Action);

                    // Only the entry that ends the walk reports through onRollBackAction, and only
                    // for an exit action, passing its itemId.
                    if (next.Action.groupId == GroupExit)
                    {
                        if (onRollBackAction != null)
                        {
                            onRollBackAction(next.Action.itemId);
                        }
                    }
                }

                if (stop)
                {
                    break;
                }
            }

            if (actions.Count > 0)
            {
                // Runs outside init mode, so besides re-hiding entrance items this moves group-4
                // items back to actionLocalPosition and sets ActionEnlargeIn items back to
                // animInitScale. The list is ordered newest first, and res is true exactly when it
                // is non-empty.
                SetItemActiveState(file, page, actions, false);
            }

            return res;
        }

        /// <summary>
        /// Adds event dispatch to the base toggle. Only when base.SetItemActive returns true is
        /// IShowItemHandler or IHideItemHandler run on item.Root, with pooled event data that is
        /// released right after. The base result is returned unchanged.
        /// </summary>
        protected override bool SetItemActive(BaseInstance item, bool active)
        {
            if (base.SetItemActive(item, active))
            {
                EventDataBase eventData = SinglePool<EventDataBase>.Get();
                if (active)
                {
                    ExecuteEvents.Execute<IShowItemHandler>(item.Root, eventData,
                        PlayStateEvents.showItemHandler);
                }
                else
                {
                    ExecuteEvents.Execute<IHideItemHandler>(item.Root, eventData,
                        PlayStateEvents.hideItemHandler);
                }
                SinglePool<EventDataBase>.Release(eventData);

                return true;
            }

            return false;
        }
    }
}
