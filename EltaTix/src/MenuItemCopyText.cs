/*
 * Builds a context-menu row that copies the focused text. Create subscribes all four mouse
 * handlers to the global MouseManager, instantiates the shared item prefab, sets the label,
 * shortcut and icon, and loads the click and hover backgrounds into spList. The handlers share
 * beg, BG, spList and _isSelected. Entering shows the hover sprite, a left press under beg shows
 * the click sprite, and any exit clears it. A click under beg hands off to FocusItemText before
 * DlgContextMenu closes.
 */
using PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.UI;
using PRIRAVEXCommon;
using MultiLanguage;
using System.IO;

namespace EltaTix {
    /// <summary>
    /// Context-menu item that copies the focused text. It shows Ctrl+C as its shortcut.
    /// </summary>
    class MenuItemCopyText:MenuItem {

        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        private bool _isSelected = false;
        private System.Collections.Generic.List<Sprite> spList = new System.Collections.Generic.List<Sprite>();

        public override GameObject Create() {

            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");

            if (beg != null) {

                // The label text is shared with the copy-and-paste item.
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null) {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_COPY");
                } else if (Name == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null) {
                    // The shortcut is a literal string that does not pass through
                    // MultiLanguageManager, so it reads the same in every language.
                    ShortCutKey.text = "Ctrl+C";
                } else if (Name == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }


                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null) {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                
                // spList[0] is the click sprite and spList[1] the hover sprite, matching the
                // indices the handlers below use.
                spList = LoadABResourceForPrefabsBGSprite();

                // A disabled item gets a greyed icon and grey labels. Its handlers ignore input
                // while isActive is false.
                if (isActive == false) {
                    if (Name != null) {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Copy_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        // When disabled, both labels get the same grey rich-text tag. For example,
                        // Ctrl+C becomes <color=#BEBEBEFF>Ctrl+C</color>.
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                } else {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Copy_nor");
                }

            } else if (beg == null) {
                LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error: obj为null  ##");
            }

            return beg;
        }

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo) {
            if (isActive) {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform)) {
                    if (_isSelected) {
                        // OnExit resets _isSelected to false and BG.sprite to null before the
                        // hover sprite is applied below.
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    BG.sprite = spList[1];
                }
            }
        }

        protected override void OnExit(MouseManager.ResonseInfo eventInfo) {
            if (isActive) {
                if (_isSelected) {
                    // Without a target check, this runs for any Exit event the manager reports
                    // while the row is marked selected.
                    BG.sprite = null;
                    _isSelected = false;
                }
            }

        }

        protected override void OnDown(MouseManager.ResonseInfo eventinfo) {
            if (isActive) {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform)) {
                    // The click sprite set here stays visible until an Exit event clears it.
                    BG.sprite = spList[0];
                }
            }
        }
        protected override void OnClick(MouseManager.ResonseInfo eventInfo) {
            if (isActive) {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform)) {
                    // Clicking only copies the text and closes the menu. No pressed background is
                    // set here, so OnDown supplies that state.
                    FocusItemText focus = new FocusItemText();
                    focus.CopyForContextMenu();
                    // The menu closes only after CopyForContextMenu returns, so the copy runs
                    // while the menu is still open.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
