/*
 * A context-menu entry that starts a save-as for the FileInstance given to the constructor. Its
 * setup and its hover, press and exit handling match the other entries: an asset-bundle prefab 180
 * wide, with spList[1] on hover, spList[0] on press and no sprite on exit, each acting only while
 * isActive and for targets inside the entry. A click hands the file to SaveFile.SaveAs along with
 * a callback that closes DlgContextMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PriviZo.PPTFile;
using GalroRo;
using System.IO;

namespace EltaTix
{
    //右键菜单另存为
    class MenuItemSaveAs : MenuItem
    {
        FileInstance file = null;
        bool _isSelected = false;

        List<Sprite> spList = new List<Sprite>();
        Text textName = null;

        Image imageBG = null;
        Image imageIcon = null;
        public MenuItemSaveAs(FileInstance file)
        {
            this.file = file;
        }

        public override GameObject Create()
        {
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();

            // A null prefab skips the layout, label and icon steps, and Create returns null.
            beg = this.LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                RectTransform rectTrans = beg.transform as RectTransform;
                rectTrans.sizeDelta = new Vector2(180f, rectTrans.sizeDelta.y);
                imageBG = beg.transform.Find("BG").GetComponent<Image>();

                textName = beg.transform.Find("Container/Name").GetComponent<Text>();
                textName.text = "另存为...";
                imageIcon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = this.LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "MenuItem_SaveAs");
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
                    // A repeated enter goes through OnExit first, so the state is reset before the
                    // hover sprite is set.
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
                    // The pressed sprite stays until an exit or enter replaces it.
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
                    // Unlike the other entries, this one does not close the menu directly. The
                    // menu closes only when SaveFile.SaveAs invokes the callback, so if that never
                    // happens the menu stays open.
                    SaveFile.SaveAs(file,
                       ()=> {
                           UIManager.Instance.Close<DlgContextMenu>();
                       }
                       );
                }
            }
        }
    }

}
