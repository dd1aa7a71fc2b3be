/*
 * Runs a modal dialog for picking a photo wall animation style and then the image files that fill
 * it. OnEnter finds the UI by hierarchy paths and calls InitData, which sorts the keys of
 * PWAnimStyleData.PWAnimDatas into an all-styles list and three category lists and wires the left
 * tabs. A left tab calls SwithPage, which fills the pooled centre toggles through ReshCenterData;
 * a centre toggle calls CenterTogClick, which uses leftIndex to map its index back to a style,
 * shows a GIF preview and explanation, and sets currentShowType. Confirm opens a file picker,
 * copies the files to the cache and, in the copy callback, adds a PhotoWallComp with that style to
 * the page recorded when the request was made.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
using GalroRo;
using EltaTix.UI.PhotoWallEditor;
using PriviZo.ActionComponent;
using GarreLor;
using _3DPPT_IMAGE;
using GifPlugin.FreeImage;
using Autofac;
using UnityEngine.Events;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgselectphotowall.ab")]
    public class DlgSelectPhotoWall: DlgModelBase, IModal
    {
        #region fields

        private Button _btnConfirm;
        private Button _btnCancle;
        private Button _closeBtn;
        private Text _textExplain;
        private RectTransform _centerRect;
        private GameObject _itemshowTypePrefab;
        private GameObject _rawImageGifprefab;
        private Transform _gifContent;
        private GameObject ModeTips;
        /// <summary>
        /// Category tabs on the left; a tab's position in this list is the id passed back through
        /// calldata and stored in leftIndex.
        /// </summary>
        private List<PhotoWallTogEvent> LeftTogs = new List<PhotoWallTogEvent>();
        /// <summary>
        /// Pool of style toggles for the centre list; it grows on demand, and surplus toggles are
        /// hidden rather than destroyed when a category has fewer styles.
        /// </summary>
        private List<PhotoWallTogEvent> CentTogs = new List<PhotoWallTogEvent>();

        /// <summary>
        /// Every style key in PWAnimDatas enumeration order; the three lists below are subsets
        /// split by photoItemParentType.
        /// </summary>
        List<PhotoWallShowType> AllTypes = new List<PhotoWallShowType>();
        List<PhotoWallShowType> orderTypes = new List<PhotoWallShowType>();
        List<PhotoWallShowType> contrastTypes = new List<PhotoWallShowType>();
        List<PhotoWallShowType> psTypes = new List<PhotoWallShowType>();

        /// <summary>
        /// The GIF preview component of the current style; it is deleted and replaced each time a
        /// style is selected.
        /// </summary>
        UniGifComponent _gifCompl;
        /// <summary>
        /// Which list the centre toggles index into: 0 all, 1 order, 2 contrast, 3 ps.
        /// </summary>
        int leftIndex = 0;
        PhotoWallShowType currentShowType = PhotoWallShowType.order1;
        /// <summary>
        /// Index of the selected centre toggle within the shown list, or -1 while nothing is
        /// selected.
        /// </summary>
        int currentCenterId = 0;
        #endregion

        /// <summary>
        /// Invoked after the photo wall item has been added to the page.
        /// </summary>
        [HideInInspector]
        public UnityAction onBtnImageWallBarClickEvent;

        /// <summary>
        /// 插入图片墙时的遮罩界面
        /// </summary>
        public GameObject MaskPanel;

        /// <summary>
        /// Lookups use fixed child paths, so renaming prefab children breaks them; InitData must
        /// run after them because it reaches ReshCenterData, which uses _centerRect, ModeTips,
        /// _textExplain and _btnConfirm.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            Transform panelTran = this.transform.Find("Panel")?.GetComponent<Transform>();

            //设置相对于屏幕的锚点为center
            ExtensionMethod.AddComponent<UIMiddleCenterAdapter>(panelTran);

            _btnConfirm = this.transform.FindDeepChildComponent<Button>("BtnConfirm", true);
            _btnCancle = this.transform.FindDeepChildComponent<Button>("BtnCancle", true);
            _closeBtn = this.transform.Find("Panel/Head/CloseBtn").GetComponent<Button>();
            _textExplain = this.transform.FindDeepChildComponent<Text>("TextExplain", true);

            // The GIF RawImage is only a template: it is hidden here and GifLoading shows clones
            // of it.
            _rawImageGifprefab = this.transform.Find("Panel/Body/PanelRight/GifContent/RawImageGif").gameObject;
            _rawImageGifprefab.SetActive(false);
            _gifContent = this.transform.Find("Panel/Body/PanelRight/GifContent");
            _centerRect = this.transform.Find("Panel/Body/PanelCenter/Center/Viewport/Content").GetComponent<RectTransform>();
            // Template for centre toggles, hidden so that only its clones appear in the list.
            _itemshowTypePrefab = _centerRect.Find("ItemShowType").gameObject;
            ModeTips = this.transform.Find("Panel/Body/PanelCenter/ModeTips").gameObject;
            ModeTips.SetActive(false);
            _itemshowTypePrefab.SetActive(false);
            MaskPanel = this.transform.Find("MaskPanel").gameObject;
            MaskPanel.SetActive(false);

            _btnConfirm.onClick.AddListener(OnBtnConfirmClick);
            _btnCancle.onClick.AddListener(OnBtnCancleClick);
            _closeBtn.onClick.AddListener(OnBtnCancleClick);
            InitData();

            // Registered here and unregistered in OnExit, so the proxy holds the dialog only while
            // it is open.
            RegisterModal();
        }

        protected override void OnExit()
        {
            base.OnExit();
            UnregisterModal();
        }

        void InitData()
        {
            AllTypes.Clear();
            orderTypes.Clear();
            contrastTypes.Clear();
            psTypes.Clear();
            // Each style goes into AllTypes and into at most one category list; a style with any
            // other parent type appears only under the first tab.
            foreach (var item in PWAnimStyleData.PWAnimDatas)
            {
                AllTypes.Add(item.Key);
                switch (item.Value.photoItemParentType)
                {
                    case PhotoItemParentType.order:
                        orderTypes.Add(item.Key);
                        break;
                    case PhotoItemParentType.contrast:
                        contrastTypes.Add(item.Key);
                        break;
                    case PhotoItemParentType.ps_order:
                        psTypes.Add(item.Key);
                        break;
                    default:
                        break;
                }
            }
            var LeftParent = this.transform.Find("Panel/Body/LeftPanel");
            int index = 0;
            // Only children carrying PhotoWallTogEvent become tabs, and index counts only those,
            // so other children do not shift the ids.
            foreach (Transform item in LeftParent)
            {
                PhotoWallTogEvent toggleEvent = null;
                toggleEvent = item.GetComponent<PhotoWallTogEvent>();
                if (toggleEvent == null) continue;
                LeftTogs.Add(toggleEvent);
                // All tabs start off and white; the first one is then set on and highlighted
                // below.
                toggleEvent.tog.isOn = false;
                toggleEvent.text.color = Color.white;
                toggleEvent.callback += LeftTogClick;
                toggleEvent.calldata = new object[] { index };
                index++;
            }
            LeftTogs[0].tog.isOn = true;
            LeftTogs[0].text.color = new Color32(255, 195, 0, 255);
            // Fills the centre list for the first tab.
            SwithPage(0);
        }

        /// <summary>
        /// Handles both on and off changes: the tab turned on is made non-interactable so clicking
        /// it again cannot turn it off, and the tab turned off becomes clickable again.
        /// </summary>
        void LeftTogClick(object[] objs, bool value)
        {
            int id = (int)objs[0];
            if (value)
            {
                LeftTogs[id].text.color = new Color32(255, 195, 0, 255);
                SwithPage(id);
                LeftTogs[id].tog.interactable = false;
            }
            else
            {
                LeftTogs[id].text.color = Color.white;
                LeftTogs[id].tog.interactable = true;
            }
        }

        private void SwithPage(int id)
        {
            // leftIndex is stored before refreshing because CenterTogClick, called during the
            // refresh, reads it; ids outside 0..3 change leftIndex but leave the centre list as it
            // was.
            leftIndex = id;
            switch (id)
            {
                case 0:
                    ReshCenterData(AllTypes);
                    break;
                case 1:
                    ReshCenterData(orderTypes);
                    break;
                case 2:
                    ReshCenterData(contrastTypes);
                    break;
                case 3:
                    ReshCenterData(psTypes);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reuses pooled toggles by position and creates only the missing ones. Example: with 7
        /// pooled toggles and 3 styles, toggles 3 to 6 are hidden and 0 to 2 reused; with 9 styles,
        /// all 7 are reused and 2 are created.
        /// </summary>
        private void ReshCenterData(List<PhotoWallShowType> showTypes)
        {
            if (CentTogs.Count > showTypes.Count)
            {
                for (int i = showTypes.Count; i < CentTogs.Count; i++)
                {
                    CentTogs[i].gameObject.SetActive(false);
                }
            }
            // -1 marks no selection; for a non-empty list the loop below sets it to 0 at the first
            // item.
            currentCenterId = -1;
            if (showTypes.Count > 0)
            {
                ModeTips.SetActive(false);
            }
            else
            {
                // An empty category shows the tip, removes the preview, clears the explanation and
                // disables Confirm, since there is no style to insert.
                ModeTips.SetActive(true);
                if (_gifCompl != null)
                {
                    _gifCompl.Delete();
                    if (Application.isEditor)
                    {
                        UnityEngine.Object.DestroyImmediate(_gifCompl);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(_gifCompl);
                    }
                }
                _textExplain.text = string.Empty;
                _btnConfirm.interactable = false;
                return;
            }
            for (int i = 0; i < showTypes.Count; i++)
            {
                var repeatData = showTypes[i];

                PhotoWallTogEvent centerItem = null;
                if (i >= CentTogs.Count)
                {
                    // A new toggle gets CenterTogClick wired once when created; a reused toggle
                    // keeps the handler it already has, so handlers are not added twice.
                    GameObject tog = GameObject.Instantiate(_itemshowTypePrefab);
                    centerItem = tog.GetComponent<PhotoWallTogEvent>();
                    tog.transform.SetParent(_centerRect.transform, false);
                    tog.SetActive(true);
                    centerItem.callback += CenterTogClick;
                    CentTogs.Add(centerItem);
                }
                else
                {
                    centerItem = CentTogs[i];
                    centerItem.gameObject.SetActive(true);
                }
                // Rewritten on every refresh because a pooled toggle's position now refers to a
                // different list.
                centerItem.calldata = new object[] { i };
                var item = PWAnimStyleData.PWAnimDatas[repeatData];
                // Thumbnails are loaded from a path relative to StreamingAssets.
                var imagePath = Application.streamingAssetsPath + "/" + item.tumbpath;
                centerItem.raw.texture = ImageLoader.Instance.LoadTexture2D(imagePath, false, TextureFormat.RGBA32, true);
                if (i == 0)
                {
                    currentCenterId = i;
                    currentShowType = repeatData;
                    centerItem.tog.isOn = true;
                }
                else
                {
                    centerItem.tog.isOn = false;
                }
            }
            if (currentCenterId >= 0)
            {
                // Runs the selection logic for the first item directly, so its preview and
                // explanation load along with the list.
                CenterTogClick(new object[] { currentCenterId }, true);
            }
            _btnConfirm.interactable = true;
        }

        /// <summary>
        /// Maps the toggle index through leftIndex to a style. Example: leftIndex 2 and id 1 select
        /// contrastTypes[1].
        /// </summary>
        private void CenterTogClick(object[] objs, bool value)
        {
            int id = (int)objs[0];
            if (value)
            {
                // Turns off the previously selected toggle so only one centre toggle stays on; its
                // off callback makes it interactable again.
                if (currentCenterId != -1)
                {
                    if (currentCenterId != id)
                        CentTogs[currentCenterId].tog.isOn = false;
                }
                CentTogs[id].tog.interactable = false;
                switch (leftIndex)
                {
                    case 0:
                        currentShowType = AllTypes[id];
                        break;
                    case 1:
                        currentShowType = orderTypes[id];
                        break;
                    case 2:
                        currentShowType = contrastTypes[id];
                        break;
                    case 3:
                        currentShowType = psTypes[id];
                        break;
                    default:
                        break;
                }

                var repeatAnimData = PWAnimStyleData.PWAnimDatas[currentShowType];
                var imagePath = Application.streamingAssetsPath + "/" + repeatAnimData.gifpath;
                // The old preview is removed before a new one is started, so _gifCompl refers to a
                // single preview.
                if (_gifCompl != null)
                {
                    _gifCompl.Delete();
                    if (Application.isEditor)
                    {
                        UnityEngine.Object.DestroyImmediate(_gifCompl);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(_gifCompl);
                    }
                }
                StartCoroutine(GifLoading(imagePath));

                // The style data holds an index into a shared list of explanation texts rather
                // than the text itself.
                string explain = PWAnimStyleData.PWanimExplainls[repeatAnimData.PWanimExplainIndex];
                _textExplain.text = explain;
                // Updated last, so the check above compares against the previous selection.
                currentCenterId = id;
            }
            else
            {
                CentTogs[id].tog.interactable = true;
            }
        }

        /// <summary>
        /// All setup runs before the first yield, so _gifCompl is already assigned when
        /// StartCoroutine returns.
        /// </summary>
        IEnumerator GifLoading(string imagePath)
        {
            //创建gif实体
            GameObject go = GameObject.Instantiate(_rawImageGifprefab);
            // The clone keeps its world position when parented, so scale and anchored position are
            // reset right after to place it at the container's origin.
            go.transform.SetParent(_gifContent, true);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            //初始化Gif组件并加载
            _gifCompl = go.GetOrAddComponent<UniGifComponent>();
            if (_gifCompl != null)
            {
                //gif所在目录
                string gifName = Path.GetFileName(imagePath);
                // Splits the path for Init. Example: "root/gif/a.gif" gives name "a.gif" and
                // directory "root/gif/".
                string gifPath = imagePath.Replace(gifName, string.Empty);

                Debug.Log($"## Uni Output ## module:ImageComponent cls:ItemImageComp func:ReflushImage info: gif Path {gifPath}");
                Debug.Log($"## Uni Output ## module:ImageComponent cls:ItemImageComp func:ReflushImage info: gif Name {gifName}");
                _gifCompl.Init(gifPath, gifName, true, false, true, Singleton<ImageCompInitialize>.Instance.CachePath);
                _gifCompl.RawImgCompl = go.GetComponent<RawImage>();
            }

            //激活Gif显示缩略图
            go.SetActive(true);

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// The mask is shown before the picker opens and stays up until the dialog closes.
        /// </summary>
        private void OnBtnConfirmClick()
        {
            MaskPanel.SetActive(true);
            InsertPhotoWall();
        }

        private void InsertPhotoWall()
        {
            // Without a current file and page nothing is inserted, but the dialog still closes at
            // the end.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                //生成一个唯一id，标记此次图片加载请求
                string resspotGuid = System.Guid.NewGuid().ToString();
                // Filter text made of a description and a pattern list, separated by null
                // characters.
                var extensionFilter = "图片文件(*.jpg;*.png;*.gif;*.bmp;*.jpeg)\0*.jpg;*.png;*.gif;*.bmp;*.jpeg\0";
                var filePaths = FilePickerUtility.OpenMultiFilesPicker(extensionFilter, "", "选择文件");
                if (filePaths != null && filePaths.Length > 0)
                {
                    // Accepts 2 to 20 files. Example: 1 or 21 files show an alert and insert
                    // nothing; 5 files go on to the copy.
                    if (filePaths.Length < 2)
                    {
                        DlgSimpleAlert.Open("插入图片墙时,选择的图片数量小于2,无法插入");
                    }
                    else if (filePaths.Length > 20)
                    {
                        DlgSimpleAlert.Open($"图片总数大于20,无法插入");
                    }
                    else
                    {
                        List<string> filePathStrs = new List<string>();
                        for (int i = 0; i < filePaths.Length; i++)
                        {
                            filePathStrs.Add(filePaths[i]);
                        }
                        //记录发起资源拷贝的来源信息
                        ResFactorySync.Instance.AddResSpot(resspotGuid, filePathStrs, FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage);

                        //拷贝图片资源到blob目录下
                        ResFactory.Instance.SaveLocalResourcesToCache(filePathStrs, delegate (Dictionary<string, string> dicRes, string errMsg)
                        {
                            // The spot is read and then cleared, so each request is used once; a
                            // missing spot means nothing is added.
                            ResSpot resSpot = ResFactorySync.Instance.GetResSpot(resspotGuid);
                            //清除资源来源信息
                            ResFactorySync.Instance.ClearResSpot(resspotGuid);

                            if (resSpot != null)
                            {
                                List<string> lstResFileName = new List<string>();//图片资源名称列表
                                List<string> lstNewPath = new List<string>();   //图片路径列表
                                // Two parallel lists in the same order: the original paths become
                                // resource names, and the paths they were copied to become image
                                // paths.
                                foreach (string oldPath in dicRes.Keys)
                                {
                                    lstResFileName.Add(oldPath);
                                    lstNewPath.Add(dicRes[oldPath]);
                                }
                                ItemDataPhotoWall ItemData = new ItemDataPhotoWall();
                                // New walls get a fixed layout: origin, unit scale, no rotation,
                                // 500 by 500 and Normal play mode; ShowType reads currentShowType
                                // when the callback runs.
                                ItemData.LocalPosition = new Vector3(0f, 0f, 0f);
                                ItemData.LocalScale = Vector3.one;
                                ItemData.LocalRotation = Vector3.zero;
                                ItemData.PlayMode = PhotoWallPlayMode.Normal;
                                ItemData.ImgPathList = lstNewPath;
                                ItemData.ScreenSize = new Vector2(500, 500);
                                ItemData.ResFiles.AddRange(lstResFileName);
                                ItemData.ShowType = currentShowType;
                                // Both fields point at the same data object.
                                PhotoWallComp photoWallComp = new PhotoWallComp();
                                photoWallComp.itemDataPhotoWall = ItemData;
                                photoWallComp.Data = ItemData;

                                //添加组件资源
                                FileManager.Instance.AddItem(resSpot.File, resSpot.Page, photoWallComp);

                                //自适应位置
                                ItemHelper.AdaptionPosition(photoWallComp, resSpot.Page.ListItems);
                                //回调统计添加组件动作
                                ArtificialOperationItem artificialItem = DependencyInjection.Container.Resolve<ArtificialOperationItem>();
                                artificialItem.OnAddItem(resSpot.File, resSpot.Page, photoWallComp);

                                // Drops any resource entries already held for the component before
                                // registering its ResFiles.
                                FileManager.Instance.RemoveRes(photoWallComp);
                                FileManager.Instance.AddRes(photoWallComp, ItemData.ResFiles);
                                if (onBtnImageWallBarClickEvent != null)
                                {
                                    onBtnImageWallBarClickEvent.Invoke();
                                }
                            }
                        });
                    }
                }
            }
            // Closes in every path, including a cancelled picker or a rejected file count, after
            // any alert has been opened.
            UIManager.Instance.Close(this);
        }

        private void OnBtnCancleClick()
        {
            // Cancel and the head close button both close the dialog without inserting anything.
            UIManager.Instance.Close(this);
        }

        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
    }
}
