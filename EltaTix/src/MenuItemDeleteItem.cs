/*
 * Builds the Delete entry of the context menu for the current item selection. Clicking it removes
 * the selected items from the current page and sends one statistics event per selected item.
 * Create loads the shared item prefab from the StreamingAssets bundle and sets the localized
 * label, an empty shortcut hint and the normal or disabled icon. It caches the Text and Image
 * parts and the background sprites in fields. The enter, exit and down handlers only swap the BG
 * sprite, guarded by isActive and _isSelected, and the public isAutoCloseSelf flag decides whether
 * a click closes the menu.
 */
using System.Collections.Generic;
using System.IO;
using MultiLanguage;
using PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.UI;
using Autofac;
using GalroRo;
using PriviZo.Statistic;

namespace EltaTix
{
    class MenuItemDeleteItem : MenuItem
    {
        private Text Name = null;
        /// <summary>
        /// Defaults to true; when a caller sets it to false, OnClick still deletes but leaves the
        /// context menu open.
        /// </summary>
        public bool isAutoCloseSelf = true;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        private bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();
            //利用LoadABResource加载 上下文菜单的项 
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab")
                                , "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_DELETE");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // No shortcut is shown for this entry, so the hint is cleared.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.Warning);
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // Index 1 is the hover sprite and index 0 the pressed one, so the list needs at
                // least two entries.
                spList = LoadABResourceForPrefabsBGSprite();

                // When false, the disabled icon is used and both texts are wrapped in a grey
                // rich-text color tag around their current values.
                if (!isActive)  //如果不能操作当前选中的控件
                {
                    if (Name != null)
                    {

                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteItem_dis");


                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);

                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteItem_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error: obj为null  ##");
            }

            return beg;
        }

        /// <summary>
        /// IsChildOf also accepts beg itself. A repeated enter while selected runs OnExit first, so
        /// the item ends selected with the hover sprite at index 1.
        /// </summary>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {

            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;

                    BG.sprite = spList[1];

                }
            }
        }

        /// <summary>
        /// No target check: any exit while selected drops the background sprite and the flag.
        /// </summary>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    BG.sprite = null;
                    _isSelected = false;
                }

            }

        }

        /// <summary>
        /// The pressed sprite stays until an exit while selected or a new enter replaces it.
        /// </summary>
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {

                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                    // The selection is read from the ItemSelection resolved from the dependency
                    // container at click time; nothing about it is stored during Create.
                    List<PriviZo.DataProvider.BaseData.BaseInstance> list = DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().GetSelectedItems();
                    // Items are removed only when a current file with a current page exists and
                    // the selection is non-empty; otherwise the close step below still runs.
                    if (GalroRo.FileManager.Instance.CurrentFile != null && GalroRo.FileManager.Instance.CurrentFile.CurrentPage != null)
                        if (list != null && list.Count > 0)
                        {
                            //删除图层栏中选中的条目，以及pptpage中的条目
                            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItems(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, list);
                            // Removal runs in this order: first the item operation handler's
                            // OnDeleteItems, then the file manager's RemoveItem, both with the
                            // same file, page and list.
                            FileManager.Instance.RemoveItem(GalroRo.FileManager.Instance.CurrentFile, GalroRo.FileManager.Instance.CurrentFile.CurrentPage, list);

                        }

                    if (isAutoCloseSelf)
                        UIManager.Instance.Close<DlgContextMenu>();

                    // Sends one statistic event per selected item, each with a map whose Type is
                    // the item's runtime class name. For example, three selected items of two
                    // classes send three events, two of them sharing a Type value.
                    for (int i = 0; i < list.Count; i++)
                    {
                        Dictionary<string, string> map = new Dictionary<string, string>();
                        string type = list[i].GetType().Name;
                        map.Add("Type", type);
                        StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_Menu_Delete], map);
                    }
                }
            }

        }
    }
}
