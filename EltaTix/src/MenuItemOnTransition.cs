/*
 * Builds the right-click menu row that opens the slide transition dialog and drives its highlight
 * from mouse events. Create registers the enter, exit, down and click listeners, loads the shared
 * row prefab from the bundle the other rows use, and sets the localized label, an empty shortcut
 * and an icon chosen by isActive. The mouse handlers swap the BG sprite between hover, pressed and
 * none, and a click on the row opens the dialog, closes the menu and records a usage event. When
 * isActive is false every handler does nothing, so the row is only displayed.
 */
using System.Collections.Generic;
using PriviZo;
using InputEvent = PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Context-menu entry that opens the slide transition dialog. There is no constructor, so
    /// isActive keeps its base-class value.
    /// </summary>
    class MenuItemOnTransition : MenuItem
    {

        /// <summary>
        /// These references are filled from the prefab in Create and stay null if the prefab or a
        /// child is missing.
        /// </summary>
        UnityEngine.UI.Text Name=null;
        UnityEngine.UI.Text ShortCutKey = null;
        UnityEngine.UI.Image BG = null;
        UnityEngine.UI.Image Icon = null;
        bool _isSelected = false;
        /// <summary>
        /// Empty until Create loads the background sprites; the handlers index into it.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();
        public override GameObject Create()
        {
            // Registering happens before beg is assigned, so the handlers rely on Create having
            // finished before the first event reaches them.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // The same prefab as the other context-menu rows; only the text and icon set below
            // tell this row apart.
            beg =LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_MODIFYPAGETRANS");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemChangeState ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {

                    // This row has no shortcut, so the text is cleared rather than left at the
                    // prefab's default.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemChangeState ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemChangeState ,func:Create() ,error:获取背景 obj中的Icon为null  ##");

                }
                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemChangeState ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // Loaded once per Create, and each later hover or press picks an index from this
                // list.
                spList = LoadABResourceForPrefabsBGSprite();
                if (!isActive)
                {
                    // Only Name is checked, yet Icon and ShortCutKey are also dereferenced in the
                    // disabled branch.
                    if (Name != null)
                    {
                        // 状态为没激活
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ChangeState_dis");
                        // The grey tag is added around the localized name, so the name has to be
                        // assigned before this step.
                        Name.text = $"<color=#BEBEBEFF>{Name.text}</color>";
                        ShortCutKey.text = $"<color=#BEBEBEFF>{ShortCutKey.text}</color>";
                    }
                }
                else 
                {
                    // The active icon uses the _nor sprite and the inactive branch the _dis
                    // sprite, both from the same bundle.
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ChangeState_nor");

                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemChangeState ,func:Create() ,error: obj为null  ##");
            }

            // Null means the prefab failed to load; that case has already been logged above.
            return beg;

        }
        protected override void OnEnter(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Only hover on this entry or its children changes the highlight.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        // Running the exit path first resets BG and _isSelected before the hover
                        // look is applied again.
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    // Index 1 is the hover background and index 0 the pressed one, so the sprite
                    // list needs at least two entries.
                    BG.sprite = spList[1];
                }
            }
        }
        protected override void OnExit(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // Exit is not filtered by target, so leaving any object while this row is
                    // selected clears its highlight.
                    BG.sprite =null;
                    _isSelected = false;
                }
            }
        }

        protected override void OnDown(InputEvent.MouseManager.ResonseInfo eventinfo) 
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // Shows the pressed background only for presses on this row or its children.
                    BG.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // The pressed sprite is set on click as well, since the down handler does not
                    // always run before it.
                    BG.sprite = spList[0];
                    // The transition dialog is opened before the context menu is closed.
                    UIManager.Instance.Open<DlgTransition>();
                    // Closing the context menu after opening the dialog leaves only the transition
                    // dialog on screen.
                    UIManager.Instance.Close<DlgContextMenu>();
                    // The usage event is sent only after a click passes both the active and target
                    // checks.
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_Transition_Change]);
                }
            }
        }
    }
}
