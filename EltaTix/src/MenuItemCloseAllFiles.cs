/*
 * Builds a context-menu entry that closes every open file at once. Create loads the shared item
 * prefab from the asset bundle, sets its width to 180, fills in the label and icon, and loads the
 * background sprites used by the pointer handlers. Hover, press and exit swap the BG sprite, and
 * _isSelected tracks whether the hover sprite is showing. On a click inside the item, OnClick
 * gathers all files from FileManager into one list, passes it to CloseFile.BatchClose, and then
 * closes DlgContextMenu. All handlers are gated on isActive.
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
    internal class MenuItemCloseAllFiles : MenuItem
    {
        private bool _isSelected = false;
        /// <summary>
        /// OnEnter reads index 1 and OnDown index 0, so fewer than two sprites would throw on the
        /// first hover or press.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();
        private Text textName = null;
        private Image imageBG = null;
        private Image imageIcon = null;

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
                // Only the width is forced to 180; the height comes from the prefab.
                rect.sizeDelta = new Vector2(180, rect.sizeDelta.y);
                imageBG = beg.transform.Find("BG").GetComponent<Image>();

                textName = beg.transform.Find("Container/Name").GetComponent<Text>();
                textName.text = "关闭所有文档";

                imageIcon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = LoadAbresourceForSprite(
                    Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                    "MenuItem_CloseAllFiles");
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
                        // Clears the flag and sprite first, so the state below is set fresh even
                        // if an earlier exit was missed.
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
                    // A null sprite is the idle look; spList has no idle entry.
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
                    // With no open files the list and the batch close are skipped, but the menu
                    // below is still closed.
                    if(FileManager.Instance.FileCount > 0)
                    {
                        // Reading every index into a separate list first means the loop has
                        // finished walking FileManager before any file is closed. For three open
                        // files the list holds indexes 0, 1 and 2 in that order.
                        List<FileInstance> files = new List<FileInstance>();
                        for (int i = 0; i < FileManager.Instance.FileCount; i++)
                        {
                            var files2 = FileManager.Instance.GetFile(i);
                          
                            files.Add(files2);
                        }
                        CloseFile.BatchClose(files);
                    }
                   
                    // Runs on any click inside the item, whether or not files were closed.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
