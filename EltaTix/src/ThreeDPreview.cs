/*
 * Previews 3D model resources in a selectable list and lets the user either play a model in the
 * window or insert it into the document. SetData mirrors the resource list into ItemEntity records
 * keyed by identifier, whose download status drives the insert button label. Download and import
 * events arrive through listeners registered in OnEnter and removed in OnExit, and
 * _playModelStatus decides whether an event belongs to in-window playback or to an insert. During
 * playback the bar shows download as 0–60% and model loading as 60–100%; a model already on disk
 * reports loading as 0–100%.
 */
using System;
using System.Collections.Generic;
using HTTPClient;
using QuaroTia.Common;
using PriviZo;
using PriviZo.DataProvider.BaseData;
using PriviZo.Model;
using PriviZo.Network;
using PriviZo.Network.ContentManager;
using PriviZo.Statistic;
using PriviZo.UndoRedo;
using ND3DPPTCommon;
using GalroRo;
using EltaTix.ResourcesCenterData;
using EltaTix.ResourcesCenterData.DataModel;
using EltaTix.UndoRedoOperations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace EltaTix
{
    /// <summary>
    /// 3d模型预览
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "DlgResourcePreview.prefab")]
    public partial class ThreeDPreview : PreviewWindowBase
    {
        /// <summary>
        /// Created once in OnEnter from RawImageView.prefab under _viewContent and reused on later
        /// entries; shows the cover and then the full preview image.
        /// </summary>
        protected RawImage _previewImage;
        /// <summary>
        /// List given to SetData; indexed with the base class's _selectedIndex, in the same order
        /// as the items handed to SetNewItemEntities.
        /// </summary>
        private List<ResourceEntity> _entitys;
        /// <summary>
        /// Model built by CreateModelUpdateStatus for playback; destroyed on each new selection, on
        /// exit, and when an import fails.
        /// </summary>
        private ItemModel _itemModel;
        /// <summary>
        /// 添加模型操作面板
        /// </summary>
        private ModelControlPanel _modelControlPanel;
        /// <summary>
        /// 查看模型状态
        /// </summary>
        private bool _playModelStatus;
        /// <summary>
        /// 下载状态
        /// </summary>
        private bool _downloadStatus;

        private string _currentIdentifier;

        /// <summary>
        /// 查看模型下载完成
        /// </summary>
        private bool _playDownloadComplete;
        /// <summary>
        /// Per-frame subscription that spins the loading icon; at most one exists because
        /// ShowLoading and HideLoading dispose it before replacing or dropping it.
        /// </summary>
        private IDisposable _rotateLoadingIconTask;

        /// <summary>
        /// Resets the play and download flags for a fresh session.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            _playModelStatus = false;
            _downloadStatus = false;
            _playDownloadComplete = false;
            if (_previewImage == null)
            {
                //AddRawImage
                var prefab = RCUtil.LoadAsset<GameObject>("RawImageView.prefab");
                // worldPositionStays false keeps the prefab's local RectTransform layout inside
                // the view content.
                var instance = Object.Instantiate(prefab);
                instance.transform.SetParent(_viewContent.transform, false);
                _previewImage = instance.GetComponent<RawImage>();
            }

            _infoText.gameObject.SetActive(true);
            if (_PlayBtn)
            {
                _PlayBtn.gameObject.SetActive(true);
                // Removing before adding keeps a single OnPlayBtn handler when the window is
                // entered again.
                _PlayBtn.onClick.RemoveListener(OnPlayBtn);
                _PlayBtn.onClick.AddListener(OnPlayBtn);
            }

            ShowPageSelector = true;
            SetContentBgColor(Color.white);
            InitListener();
            // Drops entries from the previous session so SetData's Add calls do not meet
            // identifiers that are already present.
            _itemEntitys.Clear();
        }

        protected override void SetLanguage()
        {
            base.SetLanguage();

        }

        /// <summary>
        /// Same ItemEntity objects that SetData passes to SetNewItemEntities, so status changes
        /// here are visible through those items.
        /// </summary>
        private Dictionary<string, ItemEntity> _itemEntitys = new Dictionary<string, ItemEntity>();
        /// <summary>
        /// Unknown identifiers are ignored.
        /// </summary>
        private void UpdateItemEntityStatus(string identifier, DownloadStatus status)
        {
            ItemEntity entity;
            if (_itemEntitys.TryGetValue(identifier, out entity))
            {
                _itemEntitys[identifier].status = status;
            }
        }
        private ItemEntity GetItemEntityStatus(string identifier)
        {
            ItemEntity entity;
            if(_itemEntitys.TryGetValue(identifier, out entity))
            {
                
            }
            // TryGetValue leaves entity null when the identifier is absent, so callers test
            // against null.
            return entity;
        }
        /// <summary>
        /// Maps the entity's status to the insert label and button state: Success gives Insert,
        /// enabled; Downloading gives Downloading, disabled; any other status gives Download
        /// resource, enabled, and hides the spinner. Does nothing if the identifier is unknown or
        /// either control is missing.
        /// </summary>
        private void SetInsertText(string identifier)
        {
            ItemEntity entity;
            if (_itemEntitys.TryGetValue(identifier, out entity))
            {
                if (_insertText && insertBtn)
                {
                    var text = MultiLanguageDef.Ndr_Insert;
                    if (entity.status == DownloadStatus.Success)
                    {
                        // During playback the spinner stays until the model import reports
                        // Complete or an error.
                        if (!_playModelStatus)
                        {
                            HideLoading();
                        }

                        text = MultiLanguageDef.Ndr_Insert;
                        insertBtn.interactable = true;
                    }
                    else if (entity.status == DownloadStatus.Downloading)
                    {
                        text = MultiLanguageDef.Ndr_Downloading;
                        insertBtn.interactable = false;
                    }
                    else
                    {
                        
                        text = MultiLanguageDef.Ndr_DownloadResource;
                        insertBtn.interactable = true;
                        HideLoading();
                    }

                    _insertText.text = text;
                    _insertText.SetTextWithEllipsis(82, "...");
                }
            }
        }

        /// <summary>
        /// Import events arrive for every model import, so _playModelStatus decides whether one is
        /// the preview model or the result of an insert started with OnInsertBtn.
        /// </summary>
        private void OnModelImportListener(object sender, ModelEventArgs e)
        {
            if (e.ImportType == ImportTypeEnum.Complete)
            {
                if (_playModelStatus)
                {
                    var id = _entitys[_selectedIndex].Identifier;
                    // Acts only when the event's extData matches the selected identifier, which
                    // CreateModelUpdateStatus stores in the model data.
                    if (_itemModel is ItemModel && id.Equals(e.extData))
                    {
                        // Reuses an open ModelControlPanel if one exists, opens it otherwise, then
                        // reparents it into the view and binds it to the loaded model's root.
                        _modelControlPanel = UIManager.Instance.GetExistDlg<ModelControlPanel>();
                        if (_modelControlPanel == null)
                        {
                            _modelControlPanel = UIManager.Instance.Open<ModelControlPanel>();
                        }
                        _modelControlPanel.transform.SetParent(_viewContent.transform, false);
                        _modelControlPanel.Init(_itemModel.Root.gameObject);
                        _modelControlPanel.gameObject.SetActive(false);
                        _modelControlPanel.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                        _modelControlPanel.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                        SetLoadingProcess(1);
                        SetBtnStatus(false);
                        // The panel stays hidden until this half-second timer fires; then the
                        // still image is hidden and the panel shown.
                        Observable.Timer(TimeSpan.FromSeconds(0.5))
                            .Subscribe((_) =>
                            {
                                if (_previewImage)
                                {
                                    _previewImage.gameObject.SetActive(false);
                                }

                                _modelControlPanel.gameObject.SetActive(true);
                            });
                    }

                    HideLoading();
                }
                else
                {
                    OnInsertComplete(true);
                }
            }
            else if (e.ImportType == ImportTypeEnum.Loading)
            {
                if (_playModelStatus)
                {
                    // Maps model loading into the last 40% after download filled 0–60%: progress
                    // 0.5 gives 0.6 + 0.2 = 0.8, shown as 80%. When the file was already on disk
                    // (_playDownloadComplete), raw progress is shown, so 0.5 shows 50%.
                    var loadProcess = 0.6f + e.Progress * 0.4f;
                    if (_playDownloadComplete)
                    {
                        loadProcess = e.Progress;
                    }
                    
                    SetLoadingProcess(loadProcess);
                }
            }
            else if (e.ImportType == ImportTypeEnum.DataError ||
                     e.ImportType == ImportTypeEnum.PhysicalDeviceError)
            {
                if (_playModelStatus)
                {
                    // Brings back the navigation and play buttons and discards the partly loaded
                    // model.
                    SetBtnStatus(true);
                    if (_modelControlPanel && _itemModel != null)
                    {
                        _modelControlPanel.HideView();
                        _itemModel.Destroy();
                    }

                    DlgToast.ShowToast(MultiLanguageDef.Ndr_ResourceError);
                    Debug.LogError("OnModelImportListener");
                }
                else
                {
                    OnInsertComplete(false);
                }

                HideLoading();
            }
        }

        /// <summary>
        /// Unregistering stops the data and model managers from calling into this window after it
        /// closes.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            if (_itemModel is ItemModel)
            {
                _itemModel.Destroy();
            }
            if (_modelControlPanel)
            {
                _modelControlPanel.HideView();
            }
            UnInitListener();
        }

        private void InitListener()
        {
            ResourcesCenterDataMgr.Instance.AddDownloadFinishEventListener(DownloadModelFinishListener);
            ResourcesCenterDataMgr.Instance.AddProgressEventListener(DownloadModelProgressListener);
            ResourcesCenterDataMgr.Instance.AddDownloadStateChangeListener(DownloadModelStatusChanged);
            ModelEventManager.Instance.OnModelEventImport += OnModelImportListener;
        }

        private void UnInitListener()
        {
            ResourcesCenterDataMgr.Instance.RemoveDownloadFinishEventListener(DownloadModelFinishListener);
            ResourcesCenterDataMgr.Instance.RemoveProgressEventListener(DownloadModelProgressListener);
            ResourcesCenterDataMgr.Instance.RemoveDownloadStateChangeListener(DownloadModelStatusChanged);
            ModelEventManager.Instance.OnModelEventImport -= OnModelImportListener;
        }

        /// <summary>
        /// Needs entity's identifier to be in entitys; otherwise it logs and returns, with _entitys
        /// replaced but no items set. Example: three entries whose second matches gives
        /// selectedIndex 1.
        /// </summary>
        public void SetData(ResourceEntity entity, List<ResourceEntity> entitys)
        {
            int selectedIndex = -1;
            for (int i = 0; i < entitys.Count; i++)
            {
                if (entitys[i].Identifier == entity.Identifier)
                {
                    selectedIndex = i;
                    break;
                }
            }

            _entitys = entitys;
            if (selectedIndex == -1)
            {
                Debug.LogErrorFormat("数据出错");
                return;
            }
            else
            {

                var newItems = new List<PreviewBase.ItemEntity>();
                foreach (var item in _entitys)
                {
                    var newEntity = new PreviewBase.ItemEntity();
                    newEntity.title = item.Title;
                    newEntity.identifier = item.Identifier;
                    newEntity.thumImgUrl = item.CoverUrl;
                    // Each resource needs at least one preview URL.
                    newEntity.previewImgUrl = item.Previews[0];
                    newEntity.status = DownloadStatus.Waiting;
                    newEntity.category = "ThreeModel";
                    // A non-empty path means the model is already on disk, so its status starts at
                    // Success instead of Waiting.
                    var path = ResourcesCenterDataMgr.Instance.LoadFile(newEntity.category, newEntity.identifier, "",
                        version: 0);
                    if (!string.IsNullOrEmpty(path))
                    {
                        newEntity.status = DownloadStatus.Success;

                    }
                    newItems.Add(newEntity);
                    // Dictionary Add needs identifiers to be unique in the list; a repeated one
                    // throws.
                    _itemEntitys.Add(newEntity.identifier, newEntity);
                }
                SetNewItemEntities(newItems, selectedIndex);
            }
        }

        /// <summary>
        /// Tears down any model from the last selection, fills title, size and tags, requests likes
        /// and images, then refreshes download state and the buttons.
        /// </summary>
        protected override void OnSelectItem(int index)
        {
            base.OnSelectItem(index);
            _playDownloadComplete = false;
            insertState = PreviewInsertState.Hide;
            if (_itemModel is ItemModel)
            {
                _itemModel.Destroy();
            }

            if (_modelControlPanel)
            {
                _modelControlPanel.HideView();
            }
            var item = _items[_selectedIndex];
            _titleText.text = _entitys[_selectedIndex].Title;
            // Builds "label：size" with a full-width colon, the size formatted by FileSizeToString.
            _infoText.text =string.Format("{0}：{1}",MultiLanguageDef.Ndr_FileSize, FileSizeToString(_entitys[_selectedIndex].TotalSourceSize));
            newIcon.gameObject.SetActive(_entitys[_selectedIndex].IsNewTag);
            hotIcon.gameObject.SetActive(_entitys[_selectedIndex].IsHotTag);
            essenceIcon.gameObject.SetActive(_entitys[_selectedIndex].IsFineTag);

            // Likes are fetched asynchronously; the label changes when the callback runs.
            ResourcesCenterDataMgr.Instance.UpdateDownloadsAndLikes(item.identifier,info =>
            {
                likedBtnText.text = $"{MultiLanguageDef.Ndr_Parise}({info.Likes})";
            });

            //预览图
            ResourcesCenterDataMgr.Instance.LoadThumbnail(item.thumImgUrl, t2d =>
            {
                // The full preview is requested only after the cover arrives, so the larger image
                // replaces the cover, each followed by a resize.
                _previewImage.texture = t2d;
                ResizePreviewImage();
                //加载原图
                ResourcesCenterDataMgr.Instance.LoadThumbnail(item.previewImgUrl, t =>
                {
                    _previewImage.texture = t;
                    ResizePreviewImage();
                });
            });

            //下载状态
            if (GetItemEntityStatus(item.identifier) != null)
            {
                // If the file is not on disk, SetInsertText below hides the spinner for Waiting or
                // keeps it for Downloading.
                ShowLoading();
                var path = ResourcesCenterDataMgr.Instance.LoadFile(item.category, item.identifier, "", version: 0);
                if (!string.IsNullOrEmpty(path))
                {
                    UpdateItemEntityStatus(item.identifier, DownloadStatus.Success);
                    HideLoading();
                }
            }

            SetInsertText(item.identifier);
            _previewImage.gameObject.SetActive(true);
            // Leaving playback mode hides the spinner left from the play flow.
            if (_playModelStatus)
            {
                HideLoading();
            }

            _playModelStatus = false;
            // Shows the navigation and play buttons hidden during playback.
            SetBtnStatus(true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Select_Resource]);
        }

        /// <summary>
        /// These four navigation overrides keep the base behaviour and add one statistic event
        /// each.
        /// </summary>
        protected override void OnRightScrollBtnClick()
        {
            base.OnRightScrollBtnClick();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Next_Group]);
        }

        protected override void OnLeftScrollBtnClick()
        {
            base.OnLeftScrollBtnClick();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Previous_Group]);
        }

        protected override void OnPrevBtnClick()
        {
            base.OnPrevBtnClick();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Previous]);
        }

        protected override void OnNextBtnClick()
        {
            base.OnNextBtnClick();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Next]);
        }

        /// <summary>
        /// Fits the texture inside viewContentRect keeping aspect ratio; with no texture it fills
        /// the whole area. Example: 1920x1080 into 800x600: ratio 1.78 is not below 1.33, so y =
        /// 800/1.78 = 450, x = 800.
        /// </summary>
        private void ResizePreviewImage()
        {
            RectTransform rect = _previewImage.GetComponent<RectTransform>();
            if (_previewImage.texture == null)
            {
                rect.sizeDelta = viewContentRect;
                return;
            }
            rect.sizeDelta = RCUtil.ContentSizeContain(new Vector2(_previewImage.texture.width, _previewImage.texture.height), viewContentRect);
        }

        /// <summary>
        /// Starts in-window playback: unsupported formats only get a toast. If already downloaded,
        /// the model is created at once; otherwise a download starts and
        /// DownloadModelFinishListener creates the model when it ends.
        /// </summary>
        private void OnPlayBtn()
        {
            if (ResourcesCenterDataMgr.Instance.NonsupportThreeDResources(_entitys[_selectedIndex].FormatType))
            {
                DlgToast.ShowToast(MultiLanguageDef.Ndr_NotSupportFilePlay);
                return;
            }

            _playDownloadComplete = false;
            SetBtnStatus(false);
            SetLoadingProcess(0);
            ShowLoading();
            _playModelStatus = true;
            if (HttpDownloadBigFileManager.Instance.IsDownloaded(_entitys[_selectedIndex].Identifier))
            {
                CreateModelUpdateStatus(_entitys[_selectedIndex].Identifier);
                // CreateModelUpdateStatus set 60%; resetting to 0 and setting
                // _playDownloadComplete makes the import progress show its full 0–100% range.
                SetLoadingProcess(0.0f);
                _playDownloadComplete = true;
            }
            else
            {
                ResourcesCenterDataMgr.Instance.DownloadFile("ThreeModel", _entitys[_selectedIndex]);
            }
                
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Play]);
        }
        
        /// <summary>
        /// Only Failed is handled. Buttons return, the failure is reported as a toast during
        /// playback or as a failed insert otherwise, and the status goes back to Waiting so the
        /// label offers the download again.
        /// </summary>
        private void DownloadModelStatusChanged(DownloadObjectItem downloadItem)
        {
            if (downloadItem.downloadStatus == DownloadStatus.Failed)
            {
                HideLoading();
                SetBtnStatus(true);

                if (_playModelStatus)
                {
                    DlgToast.ShowToast(MultiLanguageDef.Ndr_ResourceError);
                    Debug.LogError("DownloadModelStatusChanged");
                }
                else
                {
                    OnInsertComplete(false);
                }
                
                _downloadStatus = false;
                UpdateItemEntityStatus(downloadItem.identifier, DownloadStatus.Waiting);
                SetInsertText(downloadItem.identifier);
            }
        }

        /// <summary>
        /// Progress is shown whatever identifier it is for. During playback download fills only
        /// 0–60%: totalProgress 0.5 gives 0.3, shown as 30%.
        /// </summary>
        private void DownloadModelProgressListener(string identifier, DownloadObjectItem downloadItem)
        {
            if (downloadItem.downloadStatus == DownloadStatus.Downloading)
            {
                float process = downloadItem.totalProgress;
                if(_playModelStatus)
                {
                    process = downloadItem.totalProgress * 0.6f;
                }
                SetLoadingProcess(process);
                var id = _entitys[_selectedIndex].Identifier;
                if (id.Equals(identifier))
                {
                    // _downloadStatus is set by OnInsertBtn, so only the first progress event for
                    // the selected item after an insert switches its label to Downloading.
                    if (_downloadStatus)
                    {
                        UpdateItemEntityStatus(identifier, DownloadStatus.Downloading);
                        SetInsertText(identifier);
                        _downloadStatus = false;
                    }
                }

            }
        }

        /// <summary>
        /// Marks any finished identifier as Success; the model is loaded only when it is the
        /// selected one and playback is active.
        /// </summary>
        private void DownloadModelFinishListener(string identifier, List<string> paths)
        {
            SetDownloadFinishIcon(identifier);
            _downloadStatus = false;
            UpdateItemEntityStatus(identifier, DownloadStatus.Success);
            SetInsertText(identifier);
            var id = _entitys[_selectedIndex].Identifier;
            if (id.Equals(identifier))
            {
               
                if (_playModelStatus)
                {
                    CreateModelUpdateStatus(identifier);
                }
            }
        }

        /// <summary>
        /// Builds the model from the local file at 1.2 scale, position z = 1 and 180 degrees about
        /// Y. Does nothing if no local path exists. extData carries the identifier back through
        /// import events to OnModelImportListener.
        /// </summary>
        private void CreateModelUpdateStatus(string identifier)
        {
            var path = ResourcesCenterDataMgr.Instance.LoadFile("ThreeModel", identifier, "", version: 0);
            if (!string.IsNullOrEmpty(path))
            {
                ItemDataModel data = new ItemDataModel();
                data.AbsolutePath = path;
                data.modelProgres = ItemDataModel.ModelProgres.LOADING;

                data.LocalScale = new Vector3(1.2f, 1.2f, 1.2f);
                data.LocalPosition = new Vector3(0, 0, 1);
                data.LocalRotation = new Vector3(0, 180, 0);
                data.extData = identifier;
                _itemModel = new ItemModel(data);
                _itemModel.Data = data;
                _itemModel.Create(null);

                SetLoadingProcess(0.6f);
                insertState = PreviewInsertState.DownLoaded;
            }

        }

        /// <summary>
        /// Hides the previous, next and play buttons while a model loads or is shown, and shows
        /// them again afterwards.
        /// </summary>
        private void SetBtnStatus(bool isActive)
        {
            if (_nextBtn) _nextBtn.gameObject.SetActive(isActive);

            if (_prevBtn) _prevBtn.gameObject.SetActive(isActive);
            if (_PlayBtn) _PlayBtn.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Clearing _playModelStatus makes later import events count as insert results;
        /// _downloadStatus lets the progress listener update the label once.
        /// </summary>
        protected override void OnInsertBtn()
        {
            base.OnInsertBtn();
            _playModelStatus = false;
            _downloadStatus = true;
            SetLoadingProcess(0);

            if (ResourcesCenterDataMgr.Instance.NonsupportThreeDResources(_entitys[_selectedIndex].FormatType))
            {
                DlgSimpleAlert.Open(MultiLanguageDef.Ndr_NotSupportFileInsert);
                // This return comes before ShowLoading, so no spinner appears for an unsupported
                // format.
                return;
            }

            ShowLoading();
            var path = ResourcesCenterDataMgr.Instance.LoadFile("ThreeModel", _entitys[_selectedIndex].Identifier, "", version: 0);
            // A model already on disk is inserted directly; otherwise a placeholder is inserted,
            // and it downloads the resource.
            if (!string.IsNullOrEmpty(path))
            {
                new InsertItemModel().Insert(path, null);
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Insert]);
                HideLoading();
            }
            else
            {
                //插入占位符的时候会自动下载，这儿不需要下载
                new InsertPlaceholder().FakeInsert("ThreeModel", _entitys[_selectedIndex], -1);
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_DownloadResource]);
            }

        }

        /// <summary>
        /// Records the insert result in insertState: true gives InsertComplet, false gives
        /// InsertFalse.
        /// </summary>
        protected void OnInsertComplete(bool complete)
        {
            if (complete)
            {
                insertState = PreviewInsertState.InsertComplet;
            }
            else
            {
               insertState = PreviewInsertState.InsertFalse;
            }
        }

        /// <summary>
        /// Does nothing when _loading is missing. Disposing the old subscription first keeps
        /// repeated calls from stacking rotations; the icon turns -10 degrees about Z every frame.
        /// </summary>
        private void ShowLoading()
        {
            if (_loading)
            {
                _loading.gameObject.SetActive(true);
                if (_rotateLoadingIconTask != null)
                {
                    _rotateLoadingIconTask.Dispose();
                    _rotateLoadingIconTask = null;
                }
                _rotateLoadingIconTask = Observable.EveryUpdate()
                    .Subscribe(_ =>
                    {
                        _loadingIcon?.transform.Rotate(Vector3.forward, -10);
                    });
            }
        }

        private void HideLoading()
        {
            if (_loading)
            {
                _loading.gameObject.SetActive(false);
                if(_rotateLoadingIconTask != null)
                {
                    _rotateLoadingIconTask.Dispose();
                    _rotateLoadingIconTask = null;
                }
            }
        }

        /// <summary>
        /// Rounds to two decimals, then scales to a percentage: 0.254 rounds to 0.25 and shows 25%.
        /// </summary>
        private void SetLoadingProcess(float process)
        {
            double intValue = System.Math.Round(process, 2) * 100;
            if (_loadingText)
            {
                _loadingText.text = $"{intValue}%";
            }
        }
    }
}
