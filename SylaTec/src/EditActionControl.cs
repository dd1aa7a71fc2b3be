/*
 * Drives action playback for the page being edited. A lazily created singleton, once EnterControl
 * runs, listens for action-stop events and for the file manager's page-switch and save-start
 * events until ExitControl removes them. PlayActions plays every listed action in sequence through
 * the base class, and PlayAction plays a single one. Each of the two swaps which completion
 * handler is subscribed. Finished, stopped and saved actions are rolled back or reverted, so the
 * page's items return to their unplayed state.
 */
using System.Collections.Generic;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using UnityEngine.Events;

namespace SylaTec {
public class EditActionControl : BaseActionControl {
    private static EditActionControl instance = null;
    private static object locker = new object();

    /// <summary>
    /// Double-checked locking: the outer null test skips the lock once the instance exists. The
    /// inner test stops two threads that both saw null from each creating an instance.
    /// </summary>
    public static EditActionControl Instance {
        get {
            if (instance == null) {
                lock (locker) {
                    if (instance == null) {
                        instance = new EditActionControl();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Private, so Instance is the only way to obtain the object.
    /// </summary>
    private EditActionControl() {
    }

    /// <summary>
    /// Calls must be paired with ExitControl. A second EnterControl without an exit subscribes
    /// every listener and handler again, so each would run twice per event.
    /// </summary>
    public override void EnterControl(FileInstance file, PageInstance page) {
        base.EnterControl(file, page);
        ActionModuleEvent.OnActionStopEvent.AddListener(OnActionStop);

        FileManager.Instance.OnSwitchPageStart += Instance_OnSwitchPageStart;
        FileManager.Instance.OnFileSaveStart += Instance_OnSavePageStart;
    }

    public override void ExitControl() {
        base.ExitControl();
        ActionModuleEvent.OnActionStopEvent.RemoveListener(OnActionStop);

        FileManager.Instance.OnSwitchPageStart -= Instance_OnSwitchPageStart;
        FileManager.Instance.OnFileSaveStart -= Instance_OnSavePageStart;
    }

    public void PlayActions() {
        // Removing both handlers before adding one keeps exactly one completion handler attached.
        // A sequence therefore does not also trigger single-action rollback, and repeated calls do
        // not stack the handler.
        ActionModuleEvent.OnActionCompleteEvent.RemoveListener(OnSingleActionCompeleted);
        ActionModuleEvent.OnActionCompleteEvent.RemoveListener(OnActionCompeleted);
        ActionModuleEvent.OnActionCompleteEvent.AddListener(OnActionCompeleted);

        var i = 0;
        // Every action is rolled back and marked unplayed first, so the sequence starts from a
        // clean state. For example, a rerun after a partial run does not begin from half-played
        // positions.
        for (i = 0; i < listPlayActions.Count; i++) {
            RollbackAction(listPlayActions[i].Action);
            listPlayActions[i].PlayStatus = PlayActionStatus.NonePlay;
        }

        PlayNextAction();
    }

    // 停止单个动作
    public void StopAction(ActionData action) {
        PlayActionData playActionData = null;

        // Finds the first entry wrapping this exact ActionData. If none matches, null is passed to
        // the overload taking PlayActionData.
        for (var j = 0; j < listPlayActions.Count; j++) {
            if (listPlayActions[j].Action == action) {
                playActionData = listPlayActions[j];
                break;
            }
        }

        StopAction(playActionData);
    }

    // 播放单个动作
    public void PlayAction(ActionData action) {
        ActionModuleEvent.OnActionCompleteEvent.RemoveListener(OnActionCompeleted);
        ActionModuleEvent.OnActionCompleteEvent.RemoveListener(OnSingleActionCompeleted);
        ActionModuleEvent.OnActionCompleteEvent.AddListener(OnSingleActionCompeleted);

        PlayActionData playActionData = null;

        for (var j = 0; j < listPlayActions.Count; j++) {
            if (listPlayActions[j].Action == action) {
                playActionData = listPlayActions[j];
                break;
            }
        }

        PlayAction(playActionData);
    }

    private void OnActionStop(string actionTemplateId, int uniqueId) {
        if (page != null) {
            for (var i = 0; i < listPlayActions.Count; i++) {
                var tmp = listPlayActions[i];
                // Both ids must match. Every matching entry is marked over, but is reverted only
                // if its item is still found on the page.
                if (tmp.Action.actionTemplateId == actionTemplateId && tmp.Action.uniqueId == uniqueId) {
                    tmp.PlayStatus = PlayActionStatus.PlayOver;
                    BaseInstance obj = page.GetItemByID(tmp.Action.itemId);
                    if (obj != null) {
                        ActionModule.Instance.RevertAction(obj.Root, actionTemplateId, uniqueId);
                    }
                }
            }
        }
    }

    // 单个动作播放结束
    private void OnSingleActionCompeleted(string actionTemplateId, int uniqueId) {
        ActionData action = null;
        // The loop does not break, so if several playing entries match, the last one wins. With no
        // match, null is handed to RollbackAction.
        for (var i = 0; i < listPlayActions.Count; i++) {
            var tmp = listPlayActions[i];
            if (tmp.Action.actionTemplateId == actionTemplateId && tmp.Action.uniqueId == uniqueId && tmp.PlayStatus == PlayActionStatus.Playing) {
                action = tmp.Action;
            }
        }

        RollbackAction(action);
    }

    protected override void PlayNextAction() {
        base.PlayNextAction();
        FindAndPlayAction(true);
    }

    protected override void OnActionPlayCompeleted(ActionData action) {
        base.OnActionPlayCompeleted(action);

        // In a sequence, each action is rolled back as soon as it completes.
        RollbackAction(action);
    }

    protected override void OnActionAllPlayCompeleted() {
        base.OnActionAllPlayCompeleted();

        // After the whole sequence, all entries are rolled back again and reset to unplayed, so
        // PlayActions can be called again.
        for (var i = 0; i < listPlayActions.Count; i++) {
            RollbackAction(listPlayActions[i].Action);
            listPlayActions[i].PlayStatus = PlayActionStatus.NonePlay;
        }
    }

    private void Instance_OnSwitchPageStart(object sender, PageSwitchEventArgs e) {
        // Switches in files other than the current one are ignored.
        if (e.File == FileManager.Instance.CurrentFile) {
            var lastPage = FileManager.Instance.GetPage(e.File, e.LastIndex);

            if (e.File != null && lastPage != null) {
                //停止并回退动作
                List<ActionData> actionDatas = FileManager.Instance.GetActions(e.File, lastPage);
                if (actionDatas != null) {
                    for (int i = 0; i < actionDatas.Count; i++) {
                        // Each item on the previous page that has a root has its action stopped
                        // and then removed, so nothing from the old page keeps running.
                        var item = FileManager.Instance.GetItem(e.File, lastPage, actionDatas[i].itemId);
                        if (item != null && item.Root != null) {
                            ActionModule.Instance.StopAction(item.Root);
                            ActionModule.Instance.RemoveAction(item.Root);
                        }
                    }
                }
            }

            // The control's own playing state is cleared and rolled back before InitActions
            // rebuilds the list from the page at CurrentIndex.
            StopPlayingAction();
            RollbackActions();

            var currentPage = FileManager.Instance.GetPage(e.File, e.CurrentIndex);
            InitActions(e.File, currentPage);
        }
    }

    private void Instance_OnSavePageStart(object sender, FileSaveStartEventArgs e) {
        if (e.File == FileManager.Instance.CurrentFile) {
            // When a save of the current file starts, every action on its current page is rolled
            // back. A null or empty action list does nothing.
            var actions = FileManager.Instance.GetActions(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage);
            if (actions != null && actions.Count > 0) {
                for (var i = 0; i < actions.Count; i++) {
                    RollbackAction(actions[i]);
                }
            }
        }
    }
}
}
