/*
 * Builds one context-menu entry that clears the mark on a single file. Create loads the shared
 * item prefab from the asset bundle, widens it, fills in the label and icon, and loads the
 * background sprites. OnEnter, OnDown and OnExit then swap the BG sprite for hover, press and
 * reset, and OnClick calls FileMarkHelper.ClearFileMark on the stored file before closing
 * DlgContextMenu. Every handler does nothing unless isActive is set. Each handler except OnExit
 * also needs the event target to be beg itself or one of its children.
 */
using System.IO;
using PriviZo.InputEvent;
using PriviZo.PPTFile;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

namespace EltaTix
{
    internal class MenuItemCancelMarkFile : MenuItem
    {
        /// <summary>
        /// File whose mark is cleared; OnClick does nothing while it is null.
        /// </summary>
        private FileInstance file = null;
        /// <summary>
        /// True from a hover on this item until the next OnExit; OnExit only resets the background
        /// while it is set.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Background sprites: index 0 is shown on press and index 1 on hover, so the list must
        /// hold at least two.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();
        private Text textName = null;
        private Image imageBG = null;
        private Image imageIcon = null;
        public MenuItemCancelMarkFile(FileInstance file)
        {
            this.file = file;
        }

        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                var rect = beg.transform as RectTransform;
                // Only the width is forced to 180; the height keeps the prefab's own value.
                rect.sizeDelta = new Vector2(180, rect.sizeDelta.y);
                imageBG = beg.transform.Find("BG").GetComponent<Image>();

                textName = beg.transform.Find("Container/Name").GetComponent<Text>();
                textName.text = "取消标记";

                imageIcon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                    "MenuItem_CancelMark");
            }


            spList = LoadABResourceForPrefabsBGSprite();
            return beg;
        }


        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        // Clears the flag and sprite before the hover sprite is set again below,
                        // so a repeated enter ends in the same state as a first one.
                        OnExit(eventInfo);
                    }

                    _isSelected = true;
                    imageBG.sprite = spList[1];
                }
            }
        }


        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // A null sprite is the idle look; spList has no separate idle entry.
                    imageBG.sprite = null;
                    _isSelected = false;
                }
            }
        }


        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    imageBG.sprite = spList[0];
                }
            }
        }


        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (file != null)
                {
                    if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                    {
                        // The menu is closed only after the mark is cleared, and only when both
                        // the file and target checks pass; a click with a null file leaves the
                        // menu open.
                        FileMarkHelper.Instance.ClearFileMark(file);

                        UIManager.Instance.Close<DlgContextMenu>();
                    }
                }
            }
        }
    }
}
