/*
 * A context-menu entry that makes its file the current one and opens that file's path in an
 * external presentation program, trying WPS first and MSPPT second. Create calls the base class's
 * four mouse setup methods, loads the item prefab into the inherited beg field, sets its label and
 * icon, and loads the background sprites. OnEnter and OnDown put sprites on the background, and
 * OnExit clears it. OnClick runs OpenFile and then closes the context menu. StartProcessByToast
 * shows toasts around the launch and, if the launch succeeds, minimizes the window two seconds
 * later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GalroRo;
using PriviZo;
using PriviZo.DataProvider;
using PriviZo.InputEvent;
using PriviZo.PPTFile;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
namespace EltaTix
{
    /// <summary>
    /// 切换到WPS/MSPPT
    /// </summary>
    internal class MenuItemKeySwitch : MenuItem
    {
        /// <summary>
        /// May be null, and then OpenFile does nothing.
        /// </summary>
        private FileInstance file = null;
        private bool _isSelected = false;
        /// <summary>
        /// Background sprites used by index: [1] is shown on hover and [0] on press, so the list
        /// must hold at least two entries.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();


        private Text textName = null;
        private Image imageBG = null;
        private Image imageIcon = null;


       

        public MenuItemKeySwitch(FileInstance file)
        {
            this.file = file;
        }

        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // The handlers test event targets against beg with IsChildOf, so only clicks inside
            // this item's object count.
            beg = LoadABResource
            (
                Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                "ContextMenuItemPrefabWithoutChildMenu"
            );
            if (beg != null)
            {

                RectTransform rt = beg.transform as RectTransform;
                // The width is fixed at 180 and the prefab's height is kept.
                rt.sizeDelta = new Vector2(180, rt.sizeDelta.y);
                imageBG = beg.transform.Find("BG").GetComponent<Image>();
                textName = beg.transform.Find("Container/Name").GetComponent<Text>();
                textName.text = "用普通PPT打开";
                imageIcon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                imageIcon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "MenuItem_KeySwitch");
                KeySwitchEntryHoverTip tip = beg.gameObject.AddComponent<KeySwitchEntryHoverTip>();
            }
            // This runs even when the prefab failed to load, and beg is then returned as null.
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
                        // Re-entering while selected first resets through OnExit, so selection
                        // state is rebuilt instead of stacked.
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    imageBG.sprite = spList[1];
                }
            }
        }
        /// <summary>
        /// This does not check the target, so any exit while the item is selected clears the
        /// background.
        /// </summary>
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
                    OpenFile();
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }

       private void OpenFile()
       {
            if (file != null)
            {
                string path = file.FilePath;
                // The file's own path wins; the recorded path is used only when FilePath is empty
                // and PPTFileRecord knows the file.
                if (path == string.Empty && PPTFileRecord.Instance.Contains(file))
                {
                    path = PPTFileRecord.Instance.GetFilePath(file);
                }
                // The file becomes current before the path check, so this switch happens even when
                // nothing can be opened.
                GalroRo.FileManager.Instance.SwitchCurrentFile(file);
                FileInfo fInfo = string.IsNullOrEmpty(path) ? null : new FileInfo(path);
                // An empty or missing path gives no FileInfo, so there is nothing to open.
                if (fInfo == null)
                {
                    LogHelper.Log("OpenFile-Path:" + path);
                    return;
                }
                // If both programs are installed, WPS is used.
                if (ProcessTool.IsInstallWps())
                {
                    string pName = ProcessTool.GetWPPByRegister();
                    StartProcessByToast(pName, path);
                }
                else if (ProcessTool.IsInstallMSPPT())
                {
                    string pName = ProcessTool.GetInstallMSPPT();
                    StartProcessByToast(pName, path);
                }
                else
                {
                    DlgToast.ShowToast("还未安装MSPPT/WPS，无法切换");
                }
            }
           
        }

        private void StartProcessByToast(string exeName, string path)
        {
    
                DlgToast.ShowToast("正在为您启动MSPPT/WPS");
         
            bool isStart = ProcessTool.StartProcess(exeName, path);
            if (!isStart)
            {
                DlgToast.ShowToast("MSPPT/WPS程序异常，无法切换");
            }
            else
            {
                // The minimize is delayed by two seconds on a timer rather than done at once.
                Observable.Timer(System.TimeSpan.FromSeconds(2)).Subscribe(_ =>
                {
                    WindowController.Instance.ShowWnd(WStyle.SW_MINIMIZE, true);
                });
            }
         
        }

    }
}
