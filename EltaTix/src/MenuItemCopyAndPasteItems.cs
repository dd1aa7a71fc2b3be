/*
 * Builds a context-menu row that copies the current selection and pastes it straight away. Create
 * subscribes only the click, enter and exit handlers to the global MouseManager, instantiates the
 * shared item prefab, and loads its icon and the click and hover backgrounds. The handlers share
 * beg, BG, spList and _isSelected to swap the row background. OnClick acts only while isActive is
 * true and the event target lies under beg. The copy result decides whether paste and statistics
 * run, and isAutoCloseSelf decides whether DlgContextMenu closes afterwards.
 */
using PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.UI;
using PRIRAVEXCommon;
using MultiLanguage;
using System.IO;
using Autofac;

namespace EltaTix {

    /// <summary>
    /// 菜单组件复制粘贴
    /// </summary>
    class MenuItemCopyAndPasteItems:MenuItem {
        /// <summary>
        /// When false, the item leaves the context menu open after a click.
        /// </summary>
        public bool isAutoCloseSelf = true;

        private Text Name = null;
        private Image BG = null;
        private Image Icon = null;

        private bool _isSelected = false;
        private System.Collections.Generic.List<Sprite> spList = new System.Collections.Generic.List<Sprite>();

        public override GameObject Create() {
            //初始化 监听函数
            OnMouseClick();
            // No Down listener is registered, so only hover and click change the background.
            OnMouseEnter();
            OnmouseExit();


            //创建item的
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");

            if (beg != null) {

                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null) {
                    // It uses the same label ID as the text-copy item, so the row reads as a plain
                    // copy even though a click also pastes.
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_COPY");
                } else if (Name == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的Name为null  ##",LogHelper.LogType.Important);
                } else if (Name == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##",LogHelper.LogType.Important);
                }


                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的Icon为null  ##",LogHelper.LogType.Important);
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的BG为null  ##",LogHelper.LogType.Important);
                }
                
                // Index 0 is the click sprite and index 1 the hover sprite, in the order
                // LoadABResourceForPrefabsBGSprite adds them.
                spList = LoadABResourceForPrefabsBGSprite();

                //根据是否有效 来显示文本和小图标
                if (isActive == false) {
                    if (Name != null) {
                        // This item has no shortcut label, so only the icon and name are greyed.
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Copy_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                    }
                } else {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Copy_nor");
                }

            } else if (beg == null) {
                LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error: obj为null  ##",LogHelper.LogType.Important);
            }

            return beg;
        }

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo) {
            if (isActive) {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform)) {
                    if (_isSelected) {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    // The hover sprite is applied after any earlier hover is cleared by the OnExit
                    // call above.
                    BG.sprite = spList[1];
                }
            }
        }

        protected override void OnExit(MouseManager.ResonseInfo eventInfo) {
            if (isActive) {
                // Exit events are not filtered by target, so any reported Exit clears the hover
                // once _isSelected is set.
                if (_isSelected) {
                    BG.sprite = null;
                    _isSelected = false;
                }
            }

        }
        protected override void OnClick(MouseManager.ResonseInfo eventInfo) {
            if (isActive) {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform)) {
                    // Since no Down listener exists, this is the only place the click background
                    // is shown.
                    BG.sprite = spList[0];

                    // Paste and statistics run only when the copy succeeds. One statistic event is
                    // sent per selected item, tagged with that item's runtime type name.
                    if (ClipboardCopy.Instance.CopyItems()) {
                        PriviZo.Clipboard.ClipboardManager.Instance.InvokePaste();
                        // The selection is resolved from the dependency container and read after
                        // InvokePaste has run.
                        var slection = DependencyInjection.Container.Resolve<SylaTec.ItemSelection>();
                        var list = slection.GetSelectedItems();
                        for (int i = 0; i < list.Count; i++) {
                            // A fresh dictionary is made per item. For example, three selected
                            // items send three events, each with a single Type entry.
                            var dic = new System.Collections.Generic.Dictionary<string, string>();

                            var type = list[i].GetType().Name;
                            dic.Add("Type", type);
                            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_Menu_Copy],dic);
                        }
                    }
                     
                    // This runs whether or not the copy succeeded.
                    if (isAutoCloseSelf) {
                        UIManager.Instance.Close<DlgContextMenu>();
                    }
                }

            }
        }
    }
}
