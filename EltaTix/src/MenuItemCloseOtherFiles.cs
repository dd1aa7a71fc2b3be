/*
 * Builds a context-menu entry that closes every open file except the one passed to the
 * constructor. Create loads the shared item prefab from the asset bundle, sets its width to 180,
 * fills in the label and icon, and loads the background sprites. The enter, down and exit handlers
 * swap the BG sprite in the same way as the sibling menu items. On a click inside the item,
 * OnClick collects all other files from FileManager, makes the kept file current, batch-closes the
 * rest, and closes DlgContextMenu. Every handler is gated on isActive.
 */
using System.Collections.Generic;
using System.IO;
using GalroRo;
using PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.UI;

using PriviZo.PPTFile;

namespace EltaTix
{
    internal class MenuItemCloseOtherFiles : MenuItem
    {
        /// <summary>
        /// File kept open on click; each FileManager entry is compared against it with ==.
        /// </summary>
        private FileInstance file = null;
        private bool _isSelected = false;
        /// <summary>
        /// Index 0 is the pressed background and index 1 the hover background; both must exist.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();
        private Text textName = null;
        private Image imageBG = null;
        private Image imageIcon = null;
        public MenuItemCloseOtherFiles(FileInstance file)
        {
            this.file = file;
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
                textName.text = "关闭其他文档";

                imageIcon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                    "MenuItem_CloseOtherFiles");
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
                        // Resets flag and sprite so a repeated enter starts from the idle state.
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
                    // A null sprite is the idle look.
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
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if(FileManager.Instance.FileCount > 0)
                    {
                        List<FileInstance> files = new List<FileInstance>();
                        for (int i = 0; i < FileManager.Instance.FileCount; i++)
                        {
                            var files2 = FileManager.Instance.GetFile(i);
                            // Example: with files A, B and C open and file set to B, the loop
                            // collects A and C only.
                            if (files2 == file)
                            {
                                continue;
                            }
                            files.Add(files2);
                        }

                        // When file is the only open file the list stays empty, so neither the
                        // switch nor the close runs, though the menu is still closed below.
                        if (files != null && files.Count > 0)
                        {
                            // The kept file is made current before the batch close, so it is
                            // already current when BatchClose starts on the others.
                            FileManager.Instance.SwitchCurrentFile(file);
                            CloseFile.BatchClose(files);
                        }
                       
                    }
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
