/*
 * A context-menu entry that opens the folder containing one FileInstance. Create builds the entry
 * from an asset-bundle prefab, labels it, sets its icon and loads the background sprites. The
 * mouse handlers then switch the background between hover (spList[1]), pressed (spList[0]) and
 * none, acting only while isActive and only for targets inside the entry. A click finds the folder
 * from the file's own path or, failing that, from PPTFileRecord, starts a process on it, and
 * closes DlgContextMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PriviZo.PPTFile;
using GalroRo;
using System.IO;
using System;

namespace EltaTix
{
    //右键菜单打开文件所在目录
    class MenuItemOpenFileDirectory : MenuItem
    {
        FileInstance file = null;
        bool _isSelected = false;

        List<Sprite> spList = new List<Sprite>();
        Text textName = null;

        Image imageBG = null;
        Image imageIcon = null;
        public MenuItemOpenFileDirectory(FileInstance file)
        {
            this.file = file;
        }

        public override GameObject Create()
        {
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();

            // beg is the base class's object for this entry. When the bundle load returns null,
            // the layout and label steps are skipped and null is returned, though the sprite list
            // is still loaded.
            beg = this.LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                RectTransform rectTrans = beg.transform as RectTransform;
                // The width is fixed at 180 and the prefab's height is kept.
                rectTrans.sizeDelta = new Vector2(180f,rectTrans.sizeDelta.y);
                imageBG = beg.transform.Find("BG").GetComponent<Image>();

                textName = beg.transform.Find("Container/Name").GetComponent<Text>();
                textName.text = "打开所在文件夹";
                imageIcon =  beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = this.LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "MenuItem_OpenFileDirectory");
            }
            spList = this.LoadABResourceForPrefabsBGSprite();
            return beg;
        }

        protected override void OnEnter(PriviZo.InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // A repeated enter first runs OnExit, which clears the background and the
                    // selection flag, and then highlights again.
                    if (_isSelected)
                    {
                        this.OnExit(eventInfo);
                    }
                    _isSelected = true;
                    imageBG.sprite = this.spList[1];
                }
            }
        }

        protected override void OnExit(PriviZo.InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // Clearing to null removes the hover or pressed sprite altogether rather than
                    // putting another sprite in its place.
                    imageBG.sprite = null;
                    _isSelected = false;
                }
            }
        }

        protected override void OnDown(PriviZo.InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // The pressed sprite stays until the next enter or exit replaces it.
                    imageBG.sprite = this.spList[0];
                }
            }
        }

        protected override void OnClick(PriviZo.InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    
                    if (file != null)
                    {
                        try
                        {
                            // Example: FilePath "docs/a.pptx" gives directory "docs". An empty
                            // FilePath falls back to the path PPTFileRecord holds for the file; if
                            // neither gives a directory, nothing is started.
                            string directory = string.Empty;
                            string filePath = file.FilePath;
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                directory = System.IO.Path.GetDirectoryName(filePath);
                            }
                            else if (PPTFileRecord.Instance.Contains(file))
                            {
                                filePath = PPTFileRecord.Instance.GetFilePath(file);
                                if (!string.IsNullOrEmpty(filePath))
                                {
                                    directory = System.IO.Path.GetDirectoryName(filePath);
                                }
                            }
                            if (!string.IsNullOrEmpty(directory))
                            {
                                // Process.Start with a folder path hands the folder to the shell
                                // to open. Any exception from the lookup or the start is
                                // swallowed, so the menu still closes.
                                System.Diagnostics.Process.Start(directory);
                            }
                        }
                        catch
                        {
                        }
                        
                    }
                    // Runs on every click inside the entry, including when file is null.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }

}
