/*
 * Builds a context-menu entry that opens a child panel of crop shapes while the pointer is over
 * it. Create registers the mouse handlers, loads the entry prefab and fills in its text, icons and
 * background sprites. OnEnter and OnExit share _isSelected and container: entering creates a
 * MenuContainerImageCutShapePanel holding one MenuItemShapeImageCutPanel placed against this
 * entry, and exiting destroys it only once a UI raycast shows the pointer is off the entry. The
 * handlers read obj, BG and spList, so they rely on Create having loaded the prefab.
 */
using PriviZo;
using PriviZo.DataProvider.BaseData;
using PriviZo.InputEvent;
using PriviZo.ItemCut;
using PriviZo.ShapeComponent;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
namespace EltaTix
{
    /// <summary>
    /// Entry that opens a child panel of crop shapes on hover and closes it again when the pointer
    /// truly leaves the entry; it has no click action of its own.
    /// </summary>
    internal class MenuItemShapeImageCut : MenuItem
    {
        private GameObject obj = null;
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image ExtendIcon = null;
        private Image BG = null;
        private Image Icon = null;
        /// <summary>
        /// Assigned in OnEnter when the entry becomes selected and destroyed in OnExit; each hover
        /// that opens the panel builds a new container.
        /// </summary>
        private MenuContainer container;
        private bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // Uses the same prefab as the original-size crop entry; this entry differs only in its
            // text, its icon and the extend arrow.
            obj = LoadABResource
            (
                Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                "ContextMenuItemPrefabImageCutWithChildMenu"
            );
            // If loading fails, obj stays null, only a log line is written, and Create returns
            // null.
            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageDef.CutImageTitle_CutByShape;
                }
                else if (Name == null)
                {

                    LogHelper.Log("##  Cs:MenuItemShapeImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");

                }
                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "";
                }
                else if (Name== null)
                {

                    LogHelper.Log("##  Cs:MenuItemShapeImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");

                }
                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemShapeImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");


                }
                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                   LogHelper.Log("##  Cs:MenuItemShapeImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // The extend arrow is looked up separately because this entry is the only one in
                // this file that needs it.
                ExtendIcon = obj.transform.Find("Container/ExtendIcon").GetComponent<Image>();
                if (ExtendIcon != null)
                {
                   // The shared prefab may ship with the arrow hidden; this entry shows it to
                   // signal that it has a submenu.
                   if(!ExtendIcon.gameObject.activeSelf)
				   {
					   ExtendIcon.gameObject.SetActive(true);
				   }
                   

                   ExtendIcon.sprite =  LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ExtendIcon_nor");

                }
                else
                {
                    LogHelper.Log("##  Cs:MenuItemShapeImageCut ,func:Create() ,error:获取背景 obj中的ExtendIcon为null  ##");
                }

                // Index 0 is the pressed background and index 1 the hover background, as used in
                // OnDown and OnEnter.
                spList = LoadABResourceForPrefabsBGSprite();


                // An inactive entry keeps the same icon sprite name as an active one; only the
                // texts are greyed through a rich-text color tag. For example, a title of X
                // becomes <color=#BEBEBEFF>X</color>.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ShapeImageCut_nor");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ShapeImageCut_nor");
                }

            }
            else if (obj == null)


            {
                LogHelper.Log("##  Cs:MenuItemShapeImageCut ,func:Create() ,error: obj为null  ##");
			}

			return obj;
        }
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // A second enter while already selected is treated as an exit check rather
                    // than creating another panel, so only one child panel exists at a time.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    else
                    {
                        _isSelected = true;
                        // Index 1 of spList is the hover background.
                        BG.sprite = spList[1];

                        //创建子菜单 start
                        container = new MenuContainerImageCutShapePanel();
                        // The container's Create must run before its Obj is read, because the
                        // panel item is given Obj.transform as its parent.
                        container.Create();
                        List<MenuElement> list = new List<MenuElement> ();
                        list.Add(new MenuItemShapeImageCutPanel((container as MenuContainerImageCutShapePanel).Obj.transform));
                        (container as MenuContainerImageCutShapePanel).SetPosition(obj.transform);
                        (container as MenuContainerImageCutShapePanel).CreateMenu(list);
                        //创建子菜单 end
                    }
                }
            }
        }
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    if (_isSelected)
                    {
                        // Exit events can arrive while the pointer is still over a child of the
                        // entry, so the real pointer position is tested instead of trusting the
                        // event.
                        bool isPointerOverEntry = false;
                        List<UnityEngine.EventSystems.RaycastResult> reaycasteResult = SylaTec.Tools.GetPointerOverUIObject();
                        // The loop does not stop at the first match; any single hit is enough to
                        // keep the panel.
                        for (int indexR = 0; indexR < reaycasteResult.Count; indexR++)
                        {
                            // IsChildOf also returns true for obj itself, so a hit on the entry
                            // root counts as being over it.
                            if (reaycasteResult[indexR].gameObject.transform.IsChildOf(obj.transform))
                            {
                                isPointerOverEntry = true;
                            }
                        }
                        if (!isPointerOverEntry)
                        {
                            // The background, the flag and the panel are reset together, so the
                            // next enter takes the else branch and builds a fresh panel.
                            BG.sprite = null;
                            _isSelected = false;
                            (container as MenuContainerImageCutShapePanel).Destory();
                        }
                    }
                }
            }
        }
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // Index 0 of spList is the pressed background; it stays until a later hover or
                    // exit replaces it, because this entry overrides no click handler.
                    BG.sprite = spList[0];
                }
            }
        }
	}
}
