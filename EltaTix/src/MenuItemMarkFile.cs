/*
 * Builds a context-menu entry that opens the mark dialog for one file, placed relative to a
 * position given by the caller. Create loads the shared item prefab from the asset bundle, sets
 * its width to 180, fills in the label and icon, and loads the background sprites. The enter, down
 * and exit handlers swap those sprites on the BG image. On a click inside the item, OnClick opens
 * DlgFileMark, hands it the file, moves it next to anchorPosition and closes DlgContextMenu. All
 * handlers are gated on isActive.
 */
using System.IO;
using PriviZo.InputEvent;
using PriviZo.PPTFile;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

namespace EltaTix
{
    internal class MenuItemMarkFile : MenuItem
    {
        private FileInstance file = null;
        /// <summary>
        /// Used only in OnClick to place DlgFileMark; stored exactly as given.
        /// </summary>
        private Vector2 anchorPosition = Vector2.zero;
        private bool _isSelected = false;
        /// <summary>
        /// Index 0 is the pressed background and index 1 the hover background.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();
        private Text textName = null;
        private Image imageBG = null;
        private Image imageIcon = null;
        public MenuItemMarkFile(FileInstance file, Vector2 anchorPosition)
        {
            this.file = file;
            this.anchorPosition = anchorPosition;
        }
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                var rect = beg.transform as RectTransform;
                rect.sizeDelta = new Vector2(180, rect.sizeDelta.y);
                imageBG = beg.transform.Find("BG").GetComponent<Image>();

                textName = beg.transform.Find("Container/Name").GetComponent<Text>();
                textName.text = "标记";

                imageIcon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                    "MenuItem_Mark");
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
                        // Resets flag and sprite so a repeated enter starts from idle.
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
                // The null check comes before the target check; with no file the click does
                // nothing and the menu stays open.
                if (file != null)
                {
                    if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                    {
                        var dlgMark = UIManager.Instance.Open<DlgFileMark>();
                        // If the dialog fails to open, its setup is skipped but the context menu
                        // is still closed below.
                        if (dlgMark != null)
                        {
                            dlgMark.SetFile(file);
                            RectTransform rectTransform = dlgMark.transform as RectTransform;
                            // Shifts the dialog half its width right and half its height down from
                            // anchorPosition. Example: anchorPosition (100, -50) with a 200 by 120
                            // dialog gives (200, -110, 0).
                            rectTransform.anchoredPosition3D = new Vector3(anchorPosition.x + rectTransform.sizeDelta.x/2, anchorPosition.y - rectTransform.sizeDelta.y/2, 0);
                        }

                        UIManager.Instance.Close<DlgContextMenu>();
                    }
                }
            }
        }
    }
}
