/*
 * Builds a context-menu entry that stands for one open file and switches to it when clicked.
 * Create loads a file-specific prefab from the asset bundle, finds its Title text and BG image,
 * shows the file name with a TextContentAdapter attached, and loads the background sprites. The
 * enter, down and exit handlers swap the BG sprite for hover, press and idle. OnClick makes the
 * file current through FileManager and then closes DlgContextMenu. All handlers are gated on
 * isActive.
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
    internal class MenuItemFile : MenuItem
    {
        /// <summary>
        /// May be null; then the title keeps the prefab's text and a click only closes the menu.
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// OnEnter uses index 1 and OnDown index 0, so at least two sprites are needed.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();
        private Image imageBG = null;
        private Text textTitle = null;

        private bool _isSelected = false;

        public MenuItemFile(FileInstance file)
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
                "ContextMenuItemFile");
            // This prefab is looked up under Title and BG, and unlike the other items its width is
            // not changed here.
            if(beg != null) {
                textTitle = beg.transform.Find("Title").GetComponent<Text>();
                imageBG = beg.transform.Find("BG").GetComponent<Image>();
            }
            // textTitle stays null when the prefab failed to load, which also skips setting the
            // file name.
            if(textTitle != null&&file != null )
            {
                textTitle.text = file.FileName;

                // 设置文字滚动
                TextContentAdapter adpater = textTitle.gameObject.AddComponent<TextContentAdapter>();
                // The same name goes to both the Text component and the adapter added to it.
                adpater.SetTextContent(file.FileName);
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
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // A null file skips the switch, but the menu is still closed.
                    if (file != null)
                    {
                        FileManager.Instance.SwitchCurrentFile(file);
                    }


                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
