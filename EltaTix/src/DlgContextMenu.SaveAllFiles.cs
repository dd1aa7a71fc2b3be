/*
 * A context-menu entry that saves, without asking, every open document that is dirty or has never
 * been saved. Create and the hover, press and exit handlers follow the same pattern as the other
 * menu entries: a prefab from the asset bundle, 180 wide, with spList[1] for hover and spList[0]
 * for pressed. A click inside the entry collects the files from FileManager, passes them in one
 * batch to SaveFile.BatchSaveWithoutConfirm, and closes DlgContextMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GalroRo;
using PriviZo.PPTFile;
using System.IO;

namespace EltaTix
{
    //右键菜单保存所有文档
    class MenuItemSaveAllFiles : MenuItem
    {
        bool _isSelected = false;

        List<Sprite> spList = new List<Sprite>();
        Text textName = null;

        Image imageBG = null;
        Image imageIcon = null;

        public override GameObject Create()
        {
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();

            // If the bundle yields no prefab, setup is skipped and Create returns null.
            beg = this.LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                RectTransform rectTrans = beg.transform as RectTransform;
                rectTrans.sizeDelta = new Vector2(180f, rectTrans.sizeDelta.y);
                imageBG = beg.transform.Find("BG").GetComponent<Image>();
                textName = beg.transform.Find("Container/Name").GetComponent<Text>();
                textName.text = "保存所有文档";
                imageIcon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = this.LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "MenuItem_SaveAllFiles");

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
                    // Entering again while already highlighted runs OnExit first, so the flag and
                    // sprite are reset before being set again.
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
                    // On exit the background is cleared to no sprite.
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

                    // Example: with three files where the first is clean and saved, the second is
                    // dirty and the third has no FilePath, the list holds the second and third. An
                    // empty FilePath counts as unsaved even when the file is not dirty.
                    if (FileManager.Instance.FileCount > 0)
                    {
                        List<FileInstance> files = new List<FileInstance>();
                        for (int i = 0; i < FileManager.Instance.FileCount; i++)
                        {
                            FileInstance file = FileManager.Instance.GetFile(i);
                            if (FileManager.Instance.GetFileIsDirty(file) || string.IsNullOrEmpty(file.FilePath))
                            {
                                files.Add(file);
                            }
                        }
                        // BatchSaveWithoutConfirm is skipped when no file qualifies, but the menu
                        // still closes.
                        if (files.Count > 0)
                        {
                            SaveFile.BatchSaveWithoutConfirm(files);
                        }
                    }
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }

}
