/*
 * Builds a context-menu entry that deletes the selected animation actions from the current page
 * and records the deletion as one undo-redo operation. Create loads the child-menu variant of the
 * item prefab into its own obj field and sets a fixed label. OnEnter and OnExit are empty, so the
 * entry shows no hover change. On click, the actions come from the ActionSelection resolved from
 * the dependency container. Each action's item and index are captured, then the actions are
 * removed through the file manager and deselected, and the removed ones are packed into undo
 * infos.
 */
using System.Collections.Generic;
using PriviZo.ActionComponent;

using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.InputEvent;
using PriviZo.Statistic;
using PriviZo.UndoRedo;
using UnityEngine;
using UnityEngine.UI;
using GalroRo;
using SylaTec;

namespace EltaTix
{
    class MenuItemDeleteAction : MenuItem
    {
        /// <summary>
        /// Holds the loaded prefab root; this class uses it instead of beg, and OnClick tests the
        /// click target against it.
        /// </summary>
        private GameObject obj = null;

        /// <summary>
        /// 获取菜单项
        /// </summary>
        /// <returns></returns>
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();
            //利用LoadABResource加载 上下文菜单的项 
            obj = LoadABResource(System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath
                , "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithChildMenu");
            if (obj != null)
            {
                Text Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // A fixed literal rather than a localized string ID, so the label does not
                    // follow the language setting.
                    Name.text = "删除动画";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteAction ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemDeleteAction ,func:Create() ,error: obj为null  ##");
            }

            return obj;
        }

        /// <summary>
        /// 鼠标进入触发的回调事件
        /// 鼠标进入时事件的响应
        /// </summary>
        /// <param name="eventinfo"></param>
        protected override void OnEnter(MouseManager.ResonseInfo eventinfo)
        {

        }

        /// <summary>
        /// 鼠标离开时触发的回调事件
        /// 鼠标离开时事件的相应
        /// </summary>
        /// <param name="eventinfo"></param>
        protected override void OnExit(MouseManager.ResonseInfo eventinfo)
        {

        }

        /// <summary>
        /// 删除动画触发的方法
        /// Event onclick事件,删除动画
        /// </summary>
        /// <param name="eventinfo"></param>
        protected override void OnClick(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    //如果点中了菜单的项
                    ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
                    List<ActionData> selectedActions = actionSelection.GetSelectActions();
                    // With no selected actions nothing happens and the menu stays open. With a
                    // selection but no current file or page, the removal is skipped, yet the menu
                    // still closes and the statistic is sent.
                    if (selectedActions != null && selectedActions.Count > 0)
                    {
                        //文件存在
                        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                        {
                            // Item and action index are captured before RemoveAction, so the undo
                            // info holds each action's index from before the removal. For example,
                            // selected A at index 2 and B at index 5 map A→2 and B→5, and give two
                            // undo infos with those indices below. A duplicate in the selection
                            // only overwrites its own key.
                            Dictionary<ActionData, BaseInstance> actiondatatoitem = new Dictionary<ActionData, BaseInstance>();
                            Dictionary<ActionData, int> actiondatatoIndex = new Dictionary<ActionData, int>();
                            for (int i = 0; i < selectedActions.Count; i++)
                            {
                                ActionData action = selectedActions[i];
                                if (action != null)
                                {
                                    actiondatatoitem[action] = FileManager.Instance.GetItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, action.itemId);
                                    actiondatatoIndex[action] = FileManager.Instance.GetActionIndex(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, action);
                                }
                            }

                            //从文件管理器中删除actiondatalist
                            List<ActionData> actiondatalist = FileManager.Instance.RemoveAction(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selectedActions);
                            //取消选中已删除的动画
                            DependencyInjection.Container.Resolve<ActionSelection>().Deselect(selectedActions);
                            // Only the actions RemoveAction reports are recorded. Each must be one
                            // of the non-null selected actions, because both dictionaries are read
                            // by indexer and a missing key throws KeyNotFoundException.
                            if (actiondatalist != null && actiondatalist.Count > 0)
                            {
                                List<ActionUndoRedoInfo> list = new List<ActionUndoRedoInfo>();
                                for (int i = 0; i < actiondatalist.Count; i++)
                                {
                                    ActionData data = actiondatalist[i];
                                    if (data != null)
                                    {
                                        ActionUndoRedoInfo info = new ActionUndoRedoInfo();
                                        info.actionData = data;
                                        info.item = actiondatatoitem[data];
                                        info.actionIndex = actiondatatoIndex[data];
                                        list.Add(info);
                                    }
                                }
                                // All infos go into one UndoRedoActionDelete for the current file
                                // and page. When RemoveAction returns null or an empty list, no
                                // operation is added.
                                UndoRedoOperations.UndoRedoActionDelete returndel = new UndoRedoOperations.UndoRedoActionDelete(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, list);
                                UndoRedoManager.Instance.AddOperation(returndel);
                            }
                        }
                        //关闭删除界面
                        UIManager.Instance.Close<DlgContextMenu>();
                        StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ActionWindow_Morechoice_DeleteAction]);
                    }
                }
            }
        }
    }
}
