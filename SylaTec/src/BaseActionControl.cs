/*
 * Keeps an ordered list of play entries built from the file manager's actions for one file and
 * page, and drives their playback, rollback and completion handling. EnterControl subscribes to
 * file manager changes and to the action-complete event, then builds the list. Any add, remove,
 * move or file switch on the current page rebuilds it through InitActions, and ExitControl
 * unsubscribes and rolls everything back. Subclasses start playback through FindAndPlayAction,
 * which plays entries whose start condition holds. Each completion marks its entry finished and,
 * when no blocking entry still plays, calls PlayNextAction or the all-complete hook. The per-entry
 * status (not played, playing, finished) is the state all of these read.
 */
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ND3DPPTCommon;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using BasicOperation;
using PriviZo.MediaComponent;
using System.Linq;

namespace SylaTec
{
    /// <summary>
    /// Subclasses supply the hooks PlayNextAction, OnActionPlayCompeleted and
    /// OnActionAllPlayCompeleted; the base only tracks and runs the entries.
    /// </summary>
    public abstract class BaseActionControl
    {
        /// <summary>
        /// 文件
        /// </summary>
        protected FileInstance file;
        /// <summary>
        /// 页面
        /// </summary>
        protected PageInstance page;

        /// <summary>
        /// Entries in page action order; each links to the one before it, which start conditions
        /// and same-effect lookups follow.
        /// </summary>
        protected List<PlayActionData> listPlayActions = new List<PlayActionData>();


        /// <summary>
        /// 进入当前控制器
        /// </summary>
        public virtual void EnterControl(FileInstance file, PageInstance page)
        {
            // Handlers added here must match those removed in ExitControl, or an exited controller
            // stays subscribed.
            FileManager.Instance.OnItemRemoved += Instance_OnItemRemoved;
            FileManager.Instance.OnActionAdded += Instance_OnActionAdded;
            FileManager.Instance.OnActionRemoveStart += Instance_OnActionRemoveStart;
            FileManager.Instance.OnActionRemoved += Instance_OnActionRemoved;
            FileManager.Instance.OnActionMoved += Instance_OnActionMoved;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            ActionModuleEvent.OnActionCompleteEvent.AddListener(OnActionCompeleted);
            // Subscribing comes before building the list, so any change raised afterwards rebuilds
            // it.
            this.InitActions(file, page);

        }

        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            // Rebuilds the list for the newly current file's current page; previous entries are
            // dropped without rollback. With a null file both arguments are null and the list ends
            // empty.
            InitActions(e.CurrentFile, e.CurrentFile?.CurrentPage);
        }

        /// <summary>
        /// 退出当前控制器
        /// </summary>
        public virtual void ExitControl()
        {
            FileManager.Instance.OnItemRemoved -= Instance_OnItemRemoved;
            FileManager.Instance.OnActionAdded -= Instance_OnActionAdded;
            FileManager.Instance.OnActionRemoveStart -= Instance_OnActionRemoveStart;
            FileManager.Instance.OnActionRemoved -= Instance_OnActionRemoved;
            FileManager.Instance.OnActionMoved -= Instance_OnActionMoved;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            ActionModuleEvent.OnActionCompleteEvent.RemoveListener(OnActionCompeleted);
            // Rollback runs before file and page are cleared because RollbackAction looks items up
            // through them.
            this.RollbackActions();
            this.file = null;
            this.page = null;
        }


        /// <summary>
        /// 元素删除目标，优先操作
        /// </summary>
        private void Instance_OnActionRemoveStart(object sender, ActionRemovedEventArgs e)
        {
            // Only actions of the current file are restored here; the entry list itself is rebuilt
            // afterwards by Instance_OnActionRemoved.
            if (e.File == FileManager.Instance.CurrentFile
                && e.Actions != null && e.Actions.Count > 0)
            {
                for (int i = 0; i < e.Actions.Count; i++)
                {
                    RollbackAction(e.Actions[i]);
                }
            }
        }

        /// <summary>
        /// 元素移除到回收站目标
        /// </summary>
        private void Instance_OnItemRemoved(object sender, ItemRemoveEventArgs e)
        {
            // Rebuilds only when the change touches the page being shown.
            if (FileManager.Instance.CurrentFile != null && e.File == FileManager.Instance.CurrentFile
                && e.Page == FileManager.Instance.CurrentFile.CurrentPage)
            {
                InitActions(e.File, e.Page);
            }
        }

        private void Instance_OnActionMoved(object sender, ActionMoveEventArgs e)
        {
            if (FileManager.Instance.CurrentFile != null && e.File == FileManager.Instance.CurrentFile
                && e.Page == FileManager.Instance.CurrentFile.CurrentPage)
            {
                InitActions(e.File, e.Page);
            }
        }
        /// <summary>
        /// 动作删除目标
        /// </summary>
        private void Instance_OnActionRemoved(object sender, ActionRemovedEventArgs e)
        {
            // An empty or null action list leaves the current entries unchanged.
            if (e.Actions != null && e.Actions.Count > 0 && FileManager.Instance.CurrentFile != null
                && e.File == FileManager.Instance.CurrentFile && e.Page == FileManager.Instance.CurrentFile.CurrentPage)
            {
                InitActions(e.File, e.Page);
            }
        }
        /// <summary>
        /// 动作添加目标
        /// </summary>
        private void Instance_OnActionAdded(object sender, ActionAddEventArgs e)
        {
            if (e.Actions != null && e.Actions.Count > 0 && FileManager.Instance.CurrentFile != null
                && e.File == FileManager.Instance.CurrentFile && e.Page == FileManager.Instance.CurrentFile.CurrentPage)
            {
                InitActions(e.File, e.Page);
            }
        }

        /// <summary>
        /// 动作播放完成回调
        /// </summary>
        /// <param name="actionTemplateId"></param>
        /// <param name="uniqueId"></param>
        protected virtual void OnActionCompeleted(string actionTemplateId, int uniqueId)
        {
            // Ends as the last matched entry whose item was found, or null; it is only passed on
            // to OnActionPlayCompeleted.
            ActionData action = null;
            bool isAllPlayOver = true;
            bool isNextPlay = true;
            List<PlayActionData> nextPlayActions = new List<PlayActionData>();
            // With no page nothing is scanned, both flags stay true and only the all-complete hook
            // runs.
            if (page != null)
            {
                for (int i = 0; i < listPlayActions.Count; i++)
                {
                    var playData = listPlayActions[i];
                    // The template id and unique id pair identifies the finished entry; every
                    // entry matching it is marked finished.
                    if (playData.Action.actionTemplateId == actionTemplateId && playData.Action.uniqueId == uniqueId)
                    {
                        var item = page.GetItemByID(playData.Action.itemId);
                        if (item != null)
                        {
                            action = playData.Action;
                            // For group 3 the item is hidden on completion and reverted, except
                            // for ActionDisappear, and any audio or video it holds is stopped.
                            if (playData.Action.groupId == 3)
                            {
                                SetItemActive(item, false);
                                if (actionTemplateId != "ActionDisappear")
                                {
                                    ActionModule.Instance.RevertAction(item.Root, actionTemplateId, uniqueId);
                                }
                                if (item is ItemAudio)
                                {
                                    (item as ItemAudio).Stop();
                                }
                                else if (item is ItemVideo)
                                {
                                    (item as ItemVideo)?.VideoPlayer.Stop();
                                }
                            }
                            if (action.isPlayOverHide)
                            {
                                // Hiding is delayed by DoHideItem's wait rather than done at once.
                                ND3DPPTCommon.Task.CreateTask(DoHideItem(item), true);
                            }
                        }

                        playData.PlayStatus = PlayActionStatus.PlayOver;
                    }

                    // Splits the list into segments at each click-started entry after the first
                    // and at the last index. At each split it checks that no entry gathered so far
                    // in the segment is still playing; the entry at the split is added after the
                    // check. Example: A, B with previous, C on click, with B playing, gives false
                    // at C, and no further splitting happens.
                    if (isNextPlay)
                    {
                        if ((i != 0 && playData.Action.startType == ActionStartType.StartWithClick)
                            || i == listPlayActions.Count - 1)
                        {
                            isNextPlay = nextPlayActions.All(data => data.PlayStatus != PlayActionStatus.Playing);
                            nextPlayActions.Clear();
                        }

                        nextPlayActions.Add(playData);
                    }

                    // Stays true only if every entry, matched or not, is finished.
                    if (isAllPlayOver && playData.PlayStatus != PlayActionStatus.PlayOver)
                    {
                        isAllPlayOver = false;
                    }
                }
            }

            // Nothing starts while a checked segment is still playing; a later completion repeats
            // the check.
            if (isNextPlay)
            {
                if (!isAllPlayOver)
                {
                    OnActionPlayCompeleted(action);
                    PlayNextAction();
                }
                else
                {
                    OnActionAllPlayCompeleted();
                }
            }
        }

        /// <summary>
        /// 重置元素的动画
        /// </summary>
        public virtual void InitActions(FileInstance file, PageInstance page)
        {
            // file and page are kept even when no actions exist, so later lookups use them.
            this.file = file;
            this.page = page;
            listPlayActions.Clear();
            if (file != null && page != null)
            {
                var actions = FileManager.Instance.GetActions(file, page);
                if (actions != null && actions.Count > 0)
                {
                    PlayActionData preAction = null;
                    for (int i = 0; i < actions.Count; i++)
                    {
                        // Each entry links to the one built just before it; the first gets a null
                        // previous entry, which FindAndPlayAction treats as start-immediately.
                        var action = new PlayActionData(actions[i], preAction);
                        preAction = action;

                        listPlayActions.Add(action);
                    }
                }
            }
        }

        /// <summary>
        /// 回滚所有动作
        /// </summary>
        public virtual void RollbackActions()
        {
            if (listPlayActions != null)
            {
                for (int i = 0; i < listPlayActions.Count; i++)
                {
                    // Every entry is restored and reset to not played before the list is cleared,
                    // so items return to their state before playback.
                    RollbackAction(listPlayActions[i].Action);

                    listPlayActions[i].PlayStatus = PlayActionStatus.NonePlay;
                }

                listPlayActions.Clear();
            }
        }

        /// <summary>
        /// 回滚动作，恢复到原状态
        /// </summary>
        protected void RollbackAction(ActionData action)
        {
            if (action != null)
            {

                var item = FileManager.Instance.GetItem(file, page, action.itemId);
                if (item != null && item.Root != null)
                {
                    // Halts the running action, undoes its changes, then detaches it from the item
                    // root, in that order.
                    ActionModule.Instance.StopAction(item.Root);
                    ActionModule.Instance.RevertAction(item.Root, action.actionTemplateId, action.uniqueId);
                    ActionModule.Instance.RemoveAction(item.Root);
                    // Groups 3 and 1 change visibility, so their items are shown again as part of
                    // the restore.
                    if (action.groupId == 3
                        || action.groupId == 1)
                    {
                        SetItemActive(item, true);
                    }
                }
            }
        }

        /// <summary>
        /// 停止动作并恢复
        /// </summary>
        /// <param name="playAction"></param>
        protected virtual void StopAction(PlayActionData playAction)
        {
            if (playAction != null && playAction.Action != null && file != null && page != null)
            {
                var item = FileManager.Instance.GetItem(file, page, playAction.Action.itemId);
                if (item != null && item.Root != null)
                {
                    // Unlike RollbackAction this leaves visibility alone and marks the entry
                    // finished, so entries waiting on it may start.
                    ActionModule.Instance.StopAction(item.Root);
                    ActionModule.Instance.RevertAction(item.Root, playAction.Action.actionTemplateId, playAction.Action.uniqueId);
                    ActionModule.Instance.RemoveAction(item.Root);
                    playAction.PlayStatus = PlayActionStatus.PlayOver;
                }
            }
        }

        /// <summary>
        /// 播放动作
        /// </summary>
        /// <param name="playAction"></param>
        protected void PlayAction(PlayActionData playAction)
        {
            if (file != null && page != null)
            {
                if (playAction != null)
                {
                    try
                    {
                        var item = FileManager.Instance.GetItem(file, page, playAction.Action.itemId);
                        if (item != null && item.Root != null)
                        {
                            // Group 1 items are shown before running so the action plays on a
                            // visible object.
                            if (playAction.Action.groupId == 1)
                            {
                                SetItemActive(item, true);
                            }

                            // 记录移动特效的元素相对父物体的位置
                            if (playAction.Action.groupId == 4)
                            {
                                // Stored for SetPathActionLocation, which moves a following group
                                // 4 entry on the same item back to this point.
                                playAction.Action.actionLocalPosition = item.Root.transform.localPosition;
                            }

                            ActionHelper.RunAction(item.Root, playAction.Action, true);
                        }
                        else
                        {
                            LogHelper.Log($"PlayAction itemId {playAction.Action.itemId}", LogHelper.LogType.AutoTest);
                        }
                        // Set even when the item is missing, so such an entry counts as playing
                        // until a matching completion arrives; if an exception is thrown it is
                        // logged and the status stays unchanged.
                        playAction.PlayStatus = PlayActionStatus.Playing;
                    }
                    catch (Exception e)
                    {
                        LogHelper.LogError(e, "");
                    }
                }
                else
                {
                    LogHelper.Log($"PlayAction playAction is null", LogHelper.LogType.AutoTest);
                    return;
                }
            }
            else
            {
                LogHelper.Log($"BaseActionControl PlayAction file page is empty", LogHelper.LogType.AutoTest);
            }
        }

        /// <summary>
        /// 停止正在播放的动作
        /// </summary>
        protected void StopPlayingAction()
        {
            // Only stops entries before the first click-started entry that has a previous entry
            // and has not played yet.
            for (int i = 0; i < listPlayActions.Count; i++)
            {
                var playAction = listPlayActions[i];
                if (playAction != null && playAction.Action != null)
                {
                    if (playAction.Action.startType == ActionStartType.StartWithClick
                        && playAction.PreAction != null
                        && playAction.PlayStatus == PlayActionStatus.NonePlay)
                    {
                        break;
                    }

                    // Stopped entries become finished, so the following checks in
                    // FindAndPlayAction see them as done.
                    if (playAction.PlayStatus == PlayActionStatus.Playing)
                    {
                        StopAction(playAction);
                    }
                }
            }
        }

        /// <summary>
        /// 播放下一个动作
        /// </summary>
        protected virtual void PlayNextAction()
        {

        }

        /// <summary>
        /// 根据动作的播放状态，播放接下来的动作
        /// </summary>
        protected void FindAndPlayAction(bool isClick)
        {
            // Running entries up to the next waiting click entry are stopped first, so a click
            // cuts the current step short before starting the next one.
            StopPlayingAction();
            for (int i = 0; i < listPlayActions.Count; i++)
            {
                var playAction = listPlayActions[i];
                // Entries already playing or finished are skipped; the loop stops at the first
                // not-played entry whose condition fails, so all later entries wait too.
                if (playAction.PlayStatus == PlayActionStatus.NonePlay)
                {
                    SetScaleEffectActionSize(playAction);

                    if (playAction.PreAction == null)
                    {
                        // 无前置动作
                        PlayAction(playAction);
                    }
                    else if (playAction.Action.startType == ActionStartType.StartWithClick)
                    {
                        // 鼠标点击
                        if (!isClick
                            || (playAction.PreAction.PlayStatus != PlayActionStatus.PlayOver))
                        {
                            // Trace: after a click plays entry C, a following click entry D sees C
                            // still playing and breaks, so one click advances one step.
                            break;
                        }

                        // When the previous click step was a group 3 action on the same item, the
                        // item root is shown directly so this action is visible.
                        if (playAction.PreAction.Action.groupId == 3
                            && playAction.PreAction.Action.itemId == playAction.Action.itemId)
                        {
                            var item = page.GetItemByID(playAction.Action.itemId);
                            if (item != null)
                            {
                                item.Root.SetActive(true);
                            }
                        }
                        else if (playAction.PreAction.Action.isNextClickHide)
                        {
                            var item = page.GetItemByID(playAction.PreAction.Action.itemId);
                            SetItemActive(item, false);
                        }

                        SetPathActionLocation(playAction);
                        PlayAction(playAction);

                    }
                    else if (playAction.Action.startType == ActionStartType.StartWithPrevAction)
                    {
                        // 与上个动作同时
                        var playingDoubleAction = CheckIsSameEffectAction(playAction.PreAction, playAction);
                        // A still-playing earlier entry with the same effect type on the same item
                        // is stopped and reverted before this one starts.
                        if (playingDoubleAction != null)
                        {
                            StopAction(playingDoubleAction);
                        }
                        SetPathActionLocation(playAction);
                        PlayAction(playAction);

                    }
                    else if (playAction.Action.startType == ActionStartType.StartAfterPrevAction)
                    {
                        // 上个动作播放完成之后
                        if (playAction.PreAction == null || playAction.PreAction.PlayStatus != PlayActionStatus.PlayOver)
                        {
                            // PreAction is never null here, since the first branch handles that
                            // case.
                            break;
                        }

                        SetPathActionLocation(playAction);
                        PlayAction(playAction);

                    }
                }
            }
        }

        private IEnumerator DoHideItem(BaseInstance item)
        {
            // Short wait before the hide that completion schedules.
            yield return new WaitForSeconds(0.1f);
            if (item != null)
            {
                SetItemActive(item, false);
            }
        }

        /// <summary>
        /// Called only for entries with a previous entry; a null PreAction would throw.
        /// </summary>
        private void SetPathActionLocation(PlayActionData playAction)
        {
            // 路径动画是否与上一个动作一致
            if (playAction.PreAction.Action.groupId == 4
                && playAction.Action.groupId == 4
                && playAction.PreAction.Action.itemId == playAction.Action.itemId)
            {
                // 获取更改的物体
                var item = page.GetItemByID(playAction.Action.itemId);
                if (item != null)
                {
                    // 记录移动特效的元素相对父物体的位置
                    item.Root.transform.localPosition = playAction.PreAction.Action.actionLocalPosition;
                }
            }
        }
        /// <summary>
        /// For ActionEnlargeIn in group 2, records the item's current scale as the action's start
        /// scale; FindAndPlayAction calls it for every not-played entry it reaches.
        /// </summary>
        public void SetScaleEffectActionSize(PlayActionData playAction)
        {
            if (playAction == null)
            {
                return;
            }
            if (playAction.Action.groupId == 2 && playAction.Action.actionTemplateId == "ActionEnlargeIn")
            {
                var item = page.GetItemByID(playAction.Action.itemId);
                if (item != null && item.Root != null)
                {
                    playAction.Action.animInitScale = item.Root.transform.localScale;
                }
            }
        }
        /// <summary>
        /// 是否动作是反向特效
        /// </summary>
        /// <param name="prevPlayAction"></param>
        /// <param name="curPlayAction"></param>
        /// <returns>反向的特效，没有返回null</returns>
        public PlayActionData CheckIsSameEffectAction(PlayActionData prevPlayAction, PlayActionData curPlayAction)
        {
            // Walks back through previous entries while each is playing and returns the first with
            // the same effect type and item. The walk ends at the first entry that is not playing,
            // or at the list start. Example: chain A playing, B playing, current C; if only A
            // matches, B is checked, then A is returned.
            PlayActionData playingDoubleAction = null;
            if (prevPlayAction != null && prevPlayAction.Action != null && prevPlayAction.PlayStatus == PlayActionStatus.Playing)
            {
                if (prevPlayAction.Action.effectType == curPlayAction.Action.effectType
                    && prevPlayAction.Action.itemId == curPlayAction.Action.itemId)
                {
                    playingDoubleAction = prevPlayAction;
                }
                else
                {
                    playingDoubleAction = CheckIsSameEffectAction(prevPlayAction.PreAction, curPlayAction);
                }
            }
            return playingDoubleAction;
        }

        /// <summary>
        /// 动作播放完成
        /// </summary>
        protected virtual void OnActionPlayCompeleted(ActionData action)
        {

        }

        /// <summary>
        /// 所有动作播放完成
        /// </summary>
        protected virtual void OnActionAllPlayCompeleted()
        {

        }

        /// <summary>
        /// Returns true only when the active state actually changed; item.Root must be non-null
        /// whenever item is.
        /// </summary>
        protected virtual bool SetItemActive(BaseInstance item, bool active)
        {
            if (item != null && item.Root.activeSelf != active)
            {
                item.Root.SetActive(active);
                return true;
            }
            return false;
        }

    }
}
