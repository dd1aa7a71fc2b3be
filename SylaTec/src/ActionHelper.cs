/*
 * Static helpers for running actions on scene objects, working out what the current selection
 * contains, loading action icons and copying action data. Init gives the action module its camera
 * lookup and starts the effect helpers, guarded by _isInit. Release undoes that and clears
 * OnActionDataChanged so Init can run again. The selection queries resolve ActionSelection and
 * ItemSelection from the container. When actions are selected, items are found by looking up each
 * action's itemId on the current page; otherwise the item selection is used and, where needed, its
 * actions are fetched through FileManager for the current file and page.
 */
using System.Collections.Generic;
using System.IO;
using Autofac;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D.ItemText;
using ItemVideo = PriviZo.MediaComponent.ItemVideo;
using ItemChart = PriviZo.ThreeDChart.ItemChart;
using ItemAudio = PriviZo.MediaComponent.ItemAudio;
using ItemModel = PriviZo.Model.ItemModel;
using UnityEngine;
using UnityEngine.UI;
using GalroRo;
using _3DPPT_IMAGE;
using PriviZo.ActionComponent;
using PriviZo.DynamicNumber;
using PriviZo.WordCloud;

namespace SylaTec
{
    public class ActionHelper
    {
        /// <summary>
        /// Start type for which RunAction leaves what is already running on the target alone; it is
        /// compared after casting to ActionStartType.
        /// </summary>
        private const int StartTypeFollow = 2;

        /// <summary>
        /// Set at the end of Init and cleared by Release, so repeated Init calls do nothing until
        /// Release has run.
        /// </summary>
        private static bool _isInit;

        public static void Init()
        {
            if (_isInit)
            {
                return;
            }
            
            // Gives the action module a way to reach the main camera's transform; Release sets
            // this back to null.
            ActionModule.Instance.OnGetCameraTransformFunc =()=> CameraManager.MainCamera.transform;

            TextActionEffect.Init();
            VideoActionEffect.Init();
            ActionEffectHelper.InitEffectDict();
            ExtendActionHelper.Init();

            _isInit = true;
        }

        public static void Release()
        {
            PriviZo.ActionComponent.ActionModule.Instance.OnGetCameraTransformFunc = null;
            TextActionEffect.Release();
            VideoActionEffect.Release();
            ActionEffectHelper.ReleaseEffectDict();
            ExtendActionHelper.Release();
            // Dropping every subscriber here means listeners must subscribe again after the next
            // Init.
            OnActionDataChanged = null;
            _isInit = false;
        }

        #region 动作操作
        /// <summary>
        /// Does nothing when either argument is null. Unless the caller passes false or the action
        /// has the follow start type, whatever is on the target is stopped, reverted for this
        /// action's template and unique id, and removed before the new action starts. A follow-type
        /// action is therefore added alongside what is running instead of replacing it.
        /// </summary>
        public static void RunAction(GameObject objTarget, ActionData action, bool needStopRunningAction = true)
        {
            if (objTarget != null && action != null)
            {
                if (needStopRunningAction&&action.startType!=(ActionStartType)StartTypeFollow)
                {
                    PriviZo.ActionComponent.ActionModule.Instance.StopAction(objTarget);
                    PriviZo.ActionComponent.ActionModule.Instance.RevertAction(objTarget,action.actionTemplateId,action.uniqueId);
                    PriviZo.ActionComponent.ActionModule.Instance.RemoveAction(objTarget);
                }             
                PriviZo.ActionComponent.ActionModule.Instance.RunAction(objTarget, action);
            }
        }

        /// <summary>
        /// Returns null when nothing is selected. Each item counts as text, as 3D (model, video,
        /// audio, chart, word cloud or dynamic number), or as 2D (anything else). The loop stops
        /// early once all three kinds have been seen. Example: one text item plus one model gives
        /// hasText and has3D true and has2D false, so Only3D is true while OnlyText and OnlyModel
        /// are false.
        /// </summary>
        public static SelectedActionStatus GetSelectedActionStatus()
        {
            var selectedItems = GetSelectedItems();
            if (selectedItems == null || 0 == selectedItems.Count)
            {
                return null;
            }

            bool hasText = false, has3D = false, has2D = false, hasModel = false, hasImage = false;
            foreach (var selectedItem in selectedItems)
            {
                if(!hasText)
                    hasText = selectedItem is ItemText;
                if(!has3D)
                    has3D = selectedItem is ItemModel || selectedItem is ItemVideo || selectedItem is ItemAudio ||selectedItem is ItemChart || selectedItem is ItemWordCloud || selectedItem is ItemDynamicNumber;
                if (!has2D)
                    has2D = !(selectedItem is ItemText) && false == selectedItem is ItemModel && 
                            !(selectedItem is ItemVideo) && false == selectedItem is ItemAudio &&
                            false == selectedItem is ItemChart && false == selectedItem is ItemWordCloud && 
                            false == selectedItem is ItemDynamicNumber;

                // Once has2D is true this runs for every later item, so hasModel reflects the last
                // item visited, and hasImage stays true once any visited item here is not an
                // ItemImageComp.
                if (has2D)
                {
                    hasModel = selectedItem is ItemImageComp;
                    if(!hasModel)
                        hasImage = true;
                }

                if (hasText && has3D && has2D)
                    break;
            }

            // HasModel takes has3D, not hasModel. OnlyImage needs no text, no 3D, hasImage still
            // false and the last visited item to be an ItemImageComp; a selection made only of
            // ItemImageComp items gives exactly that.
            var selectedActionStatus = new SelectedActionStatus
            {
                Has2D = has2D,
                HasModel = has3D,
                HasText = hasText,
                Only3D = !has2D,
                OnlyText = !has2D && hasText && !has3D,
                OnlyModel = !has2D && !hasText && has3D,
                OnlyImage = !hasText && !has3D && !hasImage && hasModel
            };
            return selectedActionStatus;
        }

        /// <summary>
        /// Leaves the image unchanged when it is null or the icon cannot be loaded; otherwise swaps
        /// in the sprite and resizes the image to the sprite's native size.
        /// </summary>
        public static void ReplaceActionIcon( Image image,string imageName)
        {
            if (null == image)
            {
                return;
            }

            var spriteImage = GetActionIcon(imageName);

            if (spriteImage == null)
                return;
            image.sprite = spriteImage;
            image.SetNativeSize();
        }

        /// <summary>
        /// Loads imageName plus ".png" from the action icon asset bundle under the streaming assets
        /// folder; a null or empty name returns null without touching the bundle.
        /// </summary>
        public static Sprite GetActionIcon(string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return null;
            }

            var actionAssetBundle = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/actionicon.ab");
            var spriteImage = LordeMex.LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(actionAssetBundle, imageName + ".png");
            return spriteImage;
        }

        /// <summary>
        /// Prefers the explicitly selected actions, returning ActionSelection's own list when it is
        /// non-empty. When it is empty, it falls back to the actions FileManager reports for the
        /// selected items on the current page. It can still return null or an empty list when
        /// neither source yields anything.
        /// </summary>
        public static List<ActionData> GetSelectedActions()
        {
            ActionSelection actionSelection = Autofac.DependencyInjection.Container.Resolve<ActionSelection>();
            var actions= actionSelection.GetSelectActions();

            if (actions == null || actions.Count ==0)
            {
                ItemSelection itemSelection = Autofac.DependencyInjection.Container.Resolve<ItemSelection>();
                var selectItems = itemSelection.GetSelectedItems();
                if (selectItems != null && null != FileManager.Instance.CurrentFile && null!=FileManager.Instance.CurrentFile.CurrentPage)
                {
                    actions = FileManager.Instance.GetActions(FileManager.Instance.CurrentFile,
                        FileManager.Instance.CurrentFile.CurrentPage, selectItems);
                }
            }

            return actions;
        }

        /// <summary>
        /// With actions selected, returns the distinct items they belong to on the current page in
        /// first-seen order, skipping ids the page does not contain. It returns null if actions are
        /// selected but no file or page is open. With no actions selected, the item selection is
        /// returned as is.
        /// </summary>
        public static List<BaseInstance> GetSelectedItems()
        {
            ActionSelection actionSelection = Autofac.DependencyInjection.Container.Resolve<ActionSelection>();
            var selectActions = actionSelection.GetSelectActions();

            List<BaseInstance> selectedItems = null;

            if (selectActions != null && selectActions.Count>0)
            {
                if(null != FileManager.Instance.CurrentFile && null!=FileManager.Instance.CurrentFile.CurrentPage)
                {
                    List<string> itemIds=new List<string>();
                    // Duplicate ids are dropped here so an item with several selected actions
                    // appears once; actions on items A, B, A give ids [A, B].
                    selectActions.ForEach(data =>
                    {
                        if(!itemIds.Contains(data.itemId))
                            itemIds.Add(data.itemId);
                    });
                    selectedItems = new List<BaseInstance>();
                    itemIds.ForEach(itemId =>
                    {
                        var item = FileManager.Instance.CurrentFile.CurrentPage.GetItemByID(itemId);
                        if (null != item)
                        {
                            selectedItems.Add(item);
                        }
                    });
                }
               
            }
            else
            {
                ItemSelection itemSelection = Autofac.DependencyInjection.Container.Resolve<ItemSelection>();
                selectedItems = itemSelection.GetSelectedItems();
            }

            return selectedItems;
        }

        /// <summary>
        /// Combines both queries on a single read of the action selection. actionDatas starts as
        /// the action selection itself. It is replaced by FileManager's actions for the selected
        /// items only when that selection is empty and items are selected on an open page.
        /// </summary>
        public static void GetSelectedActionsAndItems(out List<ActionData> actionDatas,
            out List<BaseInstance> selectedItems)
        {
            ActionSelection actionSelection = Autofac.DependencyInjection.Container.Resolve<ActionSelection>();
            var selectActions = actionSelection.GetSelectActions();

            actionDatas = selectActions;
            selectedItems = null;

            if (selectActions != null && selectActions.Count > 0)
            {
                if (null != FileManager.Instance.CurrentFile && null!=FileManager.Instance.CurrentFile.CurrentPage)
                {
                    List<string> itemIds=new List<string>();
                    selectActions.ForEach(data =>
                    {
                        if(!itemIds.Contains(data.itemId))
                            itemIds.Add(data.itemId);
                    });
                    selectedItems = new List<BaseInstance>();
                    foreach (var actionDataItemUid in itemIds)
                    {
                        var item = FileManager.Instance.CurrentFile.CurrentPage.GetItemByID(actionDataItemUid);
                        if (null != item)
                        {
                            selectedItems.Add(item);
                        }
                    }
                }
            }
            else
            {
                ItemSelection itemSelection = Autofac.DependencyInjection.Container.Resolve<ItemSelection>();
                selectedItems = itemSelection.GetSelectedItems();
                if (selectedItems != null && selectedItems.Count>0 && null != FileManager.Instance.CurrentFile && null!=FileManager.Instance.CurrentFile.CurrentPage)
                {
                    actionDatas = FileManager.Instance.GetActions(FileManager.Instance.CurrentFile,
                        FileManager.Instance.CurrentFile.CurrentPage, selectedItems);
                }
            }
        }

        /// <summary>
        /// Clears Target on every nested action of an assembled action before copying, so the copy
        /// does not carry those references. This also clears them on the passed-in action itself.
        /// Returns null for null input or when the copy is not an ActionData.
        /// </summary>
        public static ActionData CopyActionData(ActionData action)
        {
            if (action == null)
            {
                return null;
            }

            (action.baseParam as PriviZo.ActionComponent.ActionAssemble.Param)?.actions.ForEach((actionx => actionx.Target = null));

            return DataConvertHelper.CopyTargetObject(action) as ActionData;
        }

        /// <summary>
        /// Callback taking a list of actions; Release sets it to null, dropping every subscriber.
        /// </summary>
        public static System.Action<List<ActionData>> OnActionDataChanged;
        #endregion 动作操作
    }
}
