/*
 * Drives interactive image cropping in the editor. Crop requests (free, fixed-ratio or shape)
 * become ImageCutInstance objects, which are handed to ImageCutManager. Gizmo, mouse, keyboard,
 * selection and file events then confirm or abandon the active crop, and undo/redo operations are
 * recorded along the way. A confirmed cut is serialized with BinaryFormatter into Base64 on
 * ItemDataImage.CutImageData and replayed when items are created or parsed. Many dictionaries
 * keyed by item id carry scale, drag, rotation and pre-cut offsets between edits, so every path
 * that removes an item or closes a file must prune them; Init must run before events arrive and
 * Release undoes it.
 */
using ND3DPPTCommon;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
using BasicOperation;
using CameraManager = SylaTec.CameraManager;
using GizmoOperateDirection = BasicOperation.GizmoOperateDirection;
using UnityEngine;
using PriviZo.ItemCut;
using GalroRo;
using EltaTix.UndoRedoOperations;
using _3DPPT_IMAGE;
using PriviZo.UndoRedo;
using PriviZo.InputEvent;
using System;
using SylaTec;
using System.Collections.Generic;
using PriviZo.PPTFile;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTPage;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using Autofac;
using Common;
using MEC;

namespace EltaTix
{
    /// <summary>
    /// Registered as a dependency-injection singleton. It holds crop state for all images, but only
    /// one crop is edited at a time, through ImageCutManager.CurentCutInstance.
    /// </summary>
    [Register(Singleton = true)]
    public class ImageCutEditController
    {
        //多次修复需保留精度
        public const float PRECISION = 0.00001f;
        /// <summary>
        /// Makes Init run only once. Release resets it so a later Init subscribes again.
        /// </summary>
        private bool _isInit = false;

        /// <summary>
        /// True while a crop is being edited. ConfirmCut and ExitImageCutting return immediately
        /// when it is false, and RebackGizDefaultStyle clears it, so internal replays raise it by
        /// hand right before confirming.
        /// </summary>
        private bool _isImageCutMode = false;
        public bool IsImageCutMode
        {
            get
            {
                return _isImageCutMode;
            }

            set
            {
                _isImageCutMode = value;
            }
        }

        /// <summary>
        /// True while the minimum-size alert is open. It suppresses Esc exit and canvas-click
        /// confirmation, so the dialog's own callbacks decide what happens to the crop.
        /// </summary>
        private bool _isShowAlertBox = false;
        public bool IsShowAlertBox
        {
            get
            {
                return _isShowAlertBox;
            }

            set
            {
                _isShowAlertBox = value;
            }
        }
        
        /// <summary>
        /// Pending undo record for the crop in progress. OnStartRecordData opens it, confirm or
        /// exit either pushes it to UndoRedoManager or drops it, and CreateCutInstance always
        /// clears it before building a new instance.
        /// </summary>
        private UndoRedoItemImageCut _imageCutUndoRedoOperation;
        /// <summary>
        /// Frame size captured when a cut gizmo handle is pressed. OnScalingShapeObject subtracts
        /// it from the new size to get the scale delta it accumulates.
        /// </summary>
        private Vector2 _preScalesize = Vector2.zero;

        /// <summary>
        /// When set, ConfirmCut opens a fresh undo record (with cut-frame recording off) if none is
        /// pending, and clears this flag once that record has been ended.
        /// </summary>
        public bool isUndoItemCut = false;
        /// <summary>
        /// Undo record for resizing the crop frame. It is opened in OnGMouseDown, then pushed and
        /// cleared in OnScaleControlOver.
        /// </summary>
        public UndoRedoItemCutFrameOperation imageCutFrameOpertion = null;
        /// <summary>
        /// Undo record for adding the cut frame. OnStartRecordData creates it next to the main
        /// record unless frame recording is turned off, and SetShapeItemInfo pushes it.
        /// </summary>
        private UndoRedoCutFrameAdd _imageCutFrameAddOperation  = null;
        /// <summary>
        /// Items that took part in cutting, keyed by item id. IsFileContainItem,
        /// WriteCutDataToItem, UpdateCutInstanceInfo and OnStartRecordData look items up only here,
        /// so an item missing from this map is skipped by all of them.
        /// </summary>
        private Dictionary<string,ItemImageComp> _cutInstances = new Dictionary<string, ItemImageComp>();
        /// <summary>
        /// Per-item history of confirmed cuts. ConfirmCut appends a clone after every non-undo
        /// confirm and FirstCutImage clears the list. The exit and alert paths replay the newest
        /// entry to return the image to its last confirmed state.
        /// </summary>
        public Dictionary<string, List<ImageCutInstance>> cutInstanceRankLists = new Dictionary<string, List<ImageCutInstance>>();
        /// <summary>
        /// Drag offset of a cut image accumulated since its last confirmed cut. CreateCutInstance
        /// adds it to ImgoriginLocalPosition when the crop is re-entered, and a non-undo confirm
        /// removes it.
        /// </summary>
        public Dictionary<string, Vector3> dicAfaterDragCutImagePosDelta = new Dictionary<string, Vector3>();
        /// <summary>
        /// Last local rotation recorded for a cut image. RebackCutImageScaleSize re-applies it when
        /// it is not zero.
        /// </summary>
        public Dictionary<string, Vector3> dicCutImageRotAngle = new Dictionary<string, Vector3>();
        /// <summary>
        /// Raised only around the replay inside ExitImageCutting. While it is true,
        /// CreateCutInstance skips its scale correction and ScaleImageCutLogic keeps the size ratio
        /// at 1.
        /// </summary>
        private bool _isExit = false;
        /// <summary>
        /// Image size change (new minus old sizeDelta) accumulated per item since the last confirm.
        /// A non-zero entry makes CreateCutInstance treat the re-entered crop as scaled.
        /// </summary>
        private Dictionary<string, Vector2> _dicImageScalePosDeta = new Dictionary<string, Vector2>();
        /// <summary>
        /// Handle direction of the latest drag on the crop frame. CalculateScaleSize compares it
        /// with _dragDirection to tell whether the frame and the image were dragged from the same
        /// side.
        /// </summary>
        private GizmoOperateDirection _cuttingDragDirection = GizmoOperateDirection.Up;
        /// <summary>
        /// Handle direction of the latest resize of an already-cut image. It picks the branch taken
        /// in CalculateScaleSize.
        /// </summary>
        private GizmoOperateDirection _dragDirection = GizmoOperateDirection.Up;
        /// <summary>
        /// Frame size after ScaleImageCutLogic rescaled the image. Undo restores it, and
        /// ParseCutData copies it into AfaterImageScaleSize.
        /// </summary>
        private Dictionary<string, Vector2> _diCutImageScaleSize = new Dictionary<string, Vector2>();
        /// <summary>
        /// Image local position recorded by ScaleImageCutLogic before it moves the image.
        /// ParseCutData reads it back into AfaterImageScaleLocalPos.
        /// </summary>
        private Dictionary<string, Vector3> _dicCutScaleImageOriPos = new Dictionary<string, Vector3>();
        /// <summary>
        /// Frame position inside the image after a scaled cut. When non-zero, CreateCutInstance
        /// uses it instead of applying the scale delta again.
        /// </summary>
        private Dictionary<string, Vector3> _dicCutShapeLocalPos = new Dictionary<string, Vector3>();

        //Image Die and Recover 
        private Dictionary<string, Vector3> _dicBeforeCutImagePos = new Dictionary<string, Vector3>();
        /// <summary>
        /// Image position and size saved just before a scaled crop is re-entered.
        /// RebackCutImageScaleSize restores them on exit, and treats zero values as not recorded.
        /// </summary>
        private Dictionary<string, Vector2> _dicBeforeCutImageSize = new Dictionary<string, Vector2>();

        #region Public Method
        public ImageCutEditController() { }
        
        /// <summary>
        /// Runs once until Release. It subscribes to selection changes, removing the handler first
        /// so it is never attached twice, initializes ItemCutModule and then wires every other
        /// listener. If ItemSelection cannot be resolved, only the selection handler is skipped.
        /// </summary>
        public void Init()
        {
            if (!_isInit)
            {
                _isInit = true;
                ItemSelection component = DependencyInjection.Container.Resolve<ItemSelection>();
                if (component != null)
                {
                    component.onSelectedItemsChanged -= OnSelectedItemChanged;
                    component.onSelectedItemsChanged += OnSelectedItemChanged;
                }
                ItemCutModule.Instance.Initialize();
                AddListener();
            }
        }

        /// <summary>
        /// Each C# event handler is removed before it is added, so repeated calls leave exactly one
        /// subscription. The UnityEvent, OperationManager and MouseManager registrations are added
        /// directly and depend on Release to remove them.
        /// </summary>
        private void AddListener()
        {
            //ImageCut snap
            ImageCutModuleEvent.OnSnapShotEvent.AddListener(OnSnapShot);
            ImageCutModuleEvent.OnShowAlertEvent.AddListener(OnShowAlertBox);

            //Gizmo Event
            OperationManager.Instance.RegisterCustomGizmoEventObjectsScaleListener(OnScalingShapeObject);
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.onMouseClick, EMouseKey.left, OnMouseLeftClickDown);

            OperationManager.Instance.RegisterCustomGizmoEventObjectsControlOverListener(OnScaleControlOver);
            OperationManager.Instance.RegisterCustomGizmoEventObjectsMoveEndListener(OnGizmoObjMoveEnd);
            GizmoEventHandler.OnGMouseDown -= OnGMouseDown;
            GizmoEventHandler.OnGMouseDown += OnGMouseDown;

            //FileManager Event
            FileManager.Instance.OnItemRemoved -= Instance_OnItemRemoved;
            FileManager.Instance.OnItemRemoved += Instance_OnItemRemoved;
            FileManager.Instance.OnItemCreated -= Instance_OnItemCreated;
            FileManager.Instance.OnItemCreated += Instance_OnItemCreated;

            FileManager.Instance.OnActionAdded -= Instance_OnActionAdd;
            FileManager.Instance.OnActionAdded += Instance_OnActionAdd;

            FileManager.Instance.OnFileSaveStart -= Instance_OnFileSaveStart;
            FileManager.Instance.OnFileSaveStart += Instance_OnFileSaveStart;
            FileManager.Instance.OnFileCloseStart -= OnFileCloseStart;
            FileManager.Instance.OnFileCloseStart += OnFileCloseStart;

            KeyboardInputControl.Instance.AddResponseKeyboardTarget(OnKeyboardEventListener);
        }

        /// <summary>
        /// Mirrors AddListener by unsubscribing everything, then clears every per-item dictionary
        /// and releases ItemCutModule. Unlike Init, it resolves ItemSelection without a null check.
        /// </summary>
        public void Release()
        {
            _isInit = false;
            //ImageCut snap
            ImageCutModuleEvent.OnSnapShotEvent.RemoveListener(OnSnapShot);
            ImageCutModuleEvent.OnShowAlertEvent.RemoveListener(OnShowAlertBox);
            GizmoEventHandler.OnGMouseDown -= OnGMouseDown;
            OperationManager.Instance.RemoveCustomGizmoEventObjectsScaleListener(OnScalingShapeObject);
            OperationManager.Instance.RemoveCustomGizmoEventObjectsControlOverListener(OnScaleControlOver);
            OperationManager.Instance.RemoveCustomGizmoEventObjectsMoveEndListener(OnGizmoObjMoveEnd);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.onMouseClick, EMouseKey.left, OnMouseLeftClickDown);

            FileManager.Instance.OnItemRemoved -= Instance_OnItemRemoved;
            FileManager.Instance.OnItemCreated -= Instance_OnItemCreated;

            FileManager.Instance.OnActionAdded -= Instance_OnActionAdd;
            FileManager.Instance.OnFileSaveStart -= Instance_OnFileSaveStart;
            FileManager.Instance.OnFileCloseStart -= OnFileCloseStart;
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged -= OnSelectedItemChanged;
            //clean data
            _cutInstances.Clear();
            _dicImageScalePosDeta.Clear();
            _diCutImageScaleSize.Clear();
            _dicCutScaleImageOriPos.Clear();
            _dicCutShapeLocalPos.Clear();
            dicAfaterDragCutImagePosDelta.Clear();
            dicCutImageRotAngle.Clear();
            _dicBeforeCutImagePos.Clear();
            _dicBeforeCutImageSize.Clear();
            cutInstanceRankLists.Clear();
            ItemCutModule.Instance.Release();
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Refreshes the snapshot of the page that holds itemID. This happens only when that id is
        /// a tracked cut item and a file is open, and at most one snapshot is taken because the
        /// loop breaks on its first match.
        /// </summary>
        private void OnSnapShot(string itemID)
        {
            if (string.IsNullOrEmpty(itemID) || itemID == string.Empty)
            {
                return;
            }
            if (_cutInstances == null || _cutInstances.Count <= 0) return;
            //refresh snapshot
            foreach (var item in _cutInstances)
            {
                if (_cutInstances.ContainsKey(itemID))
                {
                    if (FileManager.Instance.CurrentFile != null)
                    {
                        //SnapShotMangaer
                        PageInstance page = FileManager.Instance.CurrentFile.GetPageByItem(_cutInstances[itemID]);
                        SnapshotHelper.SnapshotPage(page); 
                    }
                    break;
                }


            }
        }

        /// <summary>
        /// Shows the too-small notice, and any of its three callbacks clears _isShowAlertBox. On
        /// confirm with isInitImage, the item goes back to its last confirmed cut: a clone of the
        /// newest rank-list entry is replayed as ExitUndo and then confirmed.
        /// </summary>
        private void OnShowAlertBox(string itemId, bool isInitImage)
        {
            _isShowAlertBox = true;
            DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, string.Format(MultiLanguageDef.COMMON_PHOTOCUT_SIZEMINIZESINGLEIMAGE), () =>
            {
                _isShowAlertBox = false;
                if (isInitImage)
                {
                    if (cutInstanceRankLists.Count > 0)
                    {
                        if (_cutInstances.ContainsKey(itemId) && cutInstanceRankLists.ContainsKey(itemId))
                        {
                            List<ImageCutInstance> imageCutInstanceList = cutInstanceRankLists[itemId];
                            if (imageCutInstanceList.Count > 0)
                            {
                                //imageCutInstance 做为cut参数 请不要动态修改其中的值
                                ImageCutInstance tempInstance = imageCutInstanceList[imageCutInstanceList.Count - 1].Clone();
                                if (tempInstance.CutData != null)
                                {
                                    // ConfirmCut only runs in cut mode, so the flag is lowered for
                                    // the replay and raised again right before confirming.
                                    _isImageCutMode = false;
                                    tempInstance.RebackOriImagePosition();
                                    ItemCutInvoke(tempInstance.CutData, _cutInstances[itemId], CutOperateType.ExitUndo);
                                    _isImageCutMode = true;
                                    ConfirmCut(CutOperateType.ExitUndo, false, true);
                                    //Set Image Ontouch enabled
                                    SetImageBoxColliderState(tempInstance.CutData.TransModel, true);
                                }
                                // Re-attaches the shape frame without gizmo handles.
                                // isRedoCutFrame still defaults to true, so the cut-frame record
                                // is pushed.
                                if (_cutInstances[itemId] != null)
                                {
                                    //新增被裁剪的图形Shape
                                    SetShapeItemInfo(_cutInstances[itemId], false);
                                }
                                // With isExit true, this restores the image's pre-cut position and
                                // size; _isExit is then cleared.
                                RebackCutImageScaleSize(tempInstance, true);
                                _isExit = false;
                            }
                        }
                    }
                }

            

            }, () =>
            {
                //取消
                _isShowAlertBox = false;

            }, () =>
            {
                _isShowAlertBox = false;

            });
        }

        /// <summary>
        /// Esc abandons the crop unless the alert box is open, while Return and the save shortcut
        /// both confirm it. Only the first matching shortcut is acted on.
        /// </summary>
        private void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
        {
            if (eventinfo != null)
            {
                if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Esc, eventinfo) && !_isShowAlertBox)
                {
                    ExitImageCutting();
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Return, eventinfo))
                {
                    ConfirmCut();
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SaveFile, eventinfo))
                {
                    ConfirmCut();
                }

            }
        }

        /// <summary>
        /// Replays saved cuts on newly created images. For each image with cut data,
        /// SetOriImageInfo first restores its uncropped transform, then CutImageForParse re-runs
        /// the cut as Redo. Errors are caught per item so one bad record does not stop the rest,
        /// and the page snapshot is refreshed once after the whole batch.
        /// </summary>
        private void Instance_OnItemCreated(object sender, ItemCreatedEventArgs e)
        {
            if (e.Items != null && e.Items.Count > 0)
            {
                // Iterates a copy of e.Items rather than the event's own list.
                List<BaseInstance> itemList = new List<BaseInstance>();
                for (int i = 0; i < e.Items.Count; i++)
                {
                    itemList.Add(e.Items[i]);
                }

                for (int i = 0; i < itemList.Count; i++)
                {
                    var item = itemList[i];
                    try
                    {
                        if (item is ItemImageComp)
                        {
                            ItemImageComp itemImage = item as ItemImageComp;
                            ItemImgCutData imageCutData = GetCutDataFromItem(itemImage);
                            if (imageCutData != null)
                            {
                                SetOriImageInfo(itemImage, imageCutData);
                                // Redo makes CreateCutInstance keep the image where it is. It also
                                // skips the scale correction, the image recovery and the drag
                                // offset.
                                if (!CutImageForParse(itemImage, imageCutData, CutOperateType.Redo))
                                {
                                    Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:Instance_OnItemCreated info: The operate of Cutting parse image Fail, itemID:" + itemImage.Data.Id);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, "");
                    }

                }
                SnapshotHelper.SnapshotPage(e.Page);
            }
        }

        /// <summary>
        /// Any new action commits the crop in progress.
        /// </summary>
        private void Instance_OnActionAdd(object sender, ActionAddEventArgs e)
        {
            ConfirmCut();
        }

        /// <summary>
        /// A left click on a UI-layer object confirms the crop. The click is ignored when the
        /// clicked object's parent name contains one of the cut, undo, redo or more-cut button
        /// names; clicks on other layers are not handled here.
        /// </summary>
        private void OnMouseLeftClickDown(MouseManager.ResonseInfo eventinfo)
        {
            if (eventinfo.objTarget != null && !_isShowAlertBox)
            {
                if (eventinfo.objTarget.layer == LayerId.UI)
                {

                    //画布上的编辑类图标
                    Transform parentTrans = eventinfo.objTarget.transform.parent;
                    if (parentTrans != null)
                    {
                        if (parentTrans.name.Contains("BtnUndo") || parentTrans.name.Contains("BtnRedo") || parentTrans.name.Contains("BtnMoreImageCut") || parentTrans.name.Contains("ImageCut") || parentTrans.name.Contains("BtnImageCut"))
                        {
                            return;
                        }
                    }
                    ConfirmCut();
                }
            }
        }

        /// <summary>
        /// Starts a frame-resize undo record only when a scaling gizmo whose parent is the cut
        /// gizmo handles is pressed. The frame's size at press time is kept in _preScalesize.
        /// </summary>
        private void OnGMouseDown(GizmoEventInfo eventInfo)
        {
            if (eventInfo.gizmoKind == GizmoKind.Scaling)
            {
                GameObject parentObj = eventInfo.currentGizmo.transform.parent.gameObject;
                if (parentObj.name.Contains("ImageCutGizmoHandles"))
                {
                    //按下的是Cut的饼图
                    ImageCutInstance currentImageCutInstance = ImageCutManager.Instance.CurentCutInstance;
                    if (currentImageCutInstance != null)
                    {
                        Transform trans = currentImageCutInstance.CutShape.Root.transform;
                        if (trans != null)
                        {
                            // The record is bound to the frame's RectTransform, so its
                            // before-state is the size at the moment of the press.
                            imageCutFrameOpertion = new UndoRedoItemCutFrameOperation(trans as RectTransform);
                            _preScalesize = (trans as RectTransform).sizeDelta;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Ends a scale drag. For each scaled object it resolves the owning item, falling back to
        /// the nearest MouseEventHandler parent. If a crop is active, the pending frame record is
        /// pushed once and then cleared, so later objects in the same list push nothing. Exceptions
        /// are logged per object.
        /// </summary>
        private void OnScaleControlOver(GizmoKind gizmoKind, GizmoOperateDirection operateDirection, List<GameObject> objs)
        {
            if (gizmoKind == GizmoKind.Scaling)
            {
                foreach (var obj in objs)
                {
                    // Gizmo targets can be child objects; the owning item is then found through
                    // the MouseEventHandler above them.
                    BaseInstance item = FileManager.Instance.GetItem(obj);
                    if (item ==null)
                    {
                        MouseEventHandler handle = obj.GetComponentInParent<MouseEventHandler>();
                        if (handle != null)
                        {
                            item = FileManager.Instance.GetItem(handle.gameObject);
                        }
                    }
                    if (item != null)
                    {
                        //按下的是Cut的饼图
                        try
                        {
                            if (obj != null)
                            {
                                ImageCutInstance currentImageCutInstance = ImageCutManager.Instance.CurentCutInstance;
                                if (currentImageCutInstance !=null)
                                {
                                    if (imageCutFrameOpertion !=null)
                                    {
                                        imageCutFrameOpertion.EndRecord(obj.transform as RectTransform);
                                        UndoRedoManager.Instance.AddOperation(imageCutFrameOpertion);
                                        imageCutFrameOpertion = null;

                                    }
                                }
                            }
                           
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("## CS:ImageCutEditController Func:OnScaleControlOver Info:" + ex);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// After an image that already has cut data is moved, the move (after minus before) is
        /// stored in its serialized cut data and in dicAfaterDragCutImagePosDelta. Example: a move
        /// from (0,0,0) to (30,-10,0) adds (30,-10,0) to both.
        /// </summary>
        private void OnGizmoObjMoveEnd(GameObject obj, Vector3 preLocation, Vector3 afterLocation)
        {
            if (obj != null)
            {
                BaseInstance item = FileManager.Instance.GetItem(obj);
                if (item != null && item is ItemImageComp)
                {
                    ItemImageComp itemImage = item as ItemImageComp;
                    ItemDataImage itemImageData = itemImage.itemDataImage as ItemDataImage;
                    if (itemImageData != null && itemImageData.CutImageData != string.Empty)
                    {
                        //在剪裁图片中变换ShapeImage
                        Vector3 imagePosDelta = afterLocation - preLocation;
                        SaveImageLocalPosAfterDrag(itemImageData, imagePosDelta);
                    }
                }
            }
        }


        /// <summary>
        /// Computes the minimum frame size for a scale drag. The limit width comes from
        /// CaculateMiniSize on the parent (30 by default, 36 for 16:9), and the minimum keeps the
        /// crop ratio with that limit as its height. Example: a limit of 30 at 4:3 gives minSize
        /// (40, 30). Flipping is always forbidden; with a null object or no active crop an
        /// untouched PrevScaleInfo is returned.
        /// </summary>
        private PrevScaleInfo OnPrevScalingObject(GameObject obj, GizmoOperateDirection dragDirection)
        {
            PrevScaleInfo prevScaleInfo = new PrevScaleInfo();
            if (obj == null) return prevScaleInfo;
            Transform trans = obj.transform;
            ImageCutInstance currentImageCutInstance = ImageCutManager.Instance.CurentCutInstance;
            if (currentImageCutInstance != null && trans != null)
            {
                Vector3 afterSizePosition;
                Vector2 parentMaxMin = Vector2.zero;
                currentImageCutInstance.cutLimitWidth = CaculateMiniSize(trans.parent);
                if (currentImageCutInstance.CutData.CutMode == ImageCutMode.Scale)
                {
                    CutProportionType pType = currentImageCutInstance.CutData.CutProportion;
                    if (pType == CutProportionType.Follow16_9)
                    {
                        currentImageCutInstance.cutLimitWidth = CaculateMiniSize(trans.parent, 36f);
                        // 16:9 measures its limit with the larger pixel value, 36 instead of 30.
                        parentMaxMin = new Vector2(currentImageCutInstance.cutLimitWidth * 16.0f / 9, currentImageCutInstance.cutLimitWidth);
                    }
                    if (pType == CutProportionType.Follow1_1 || pType == CutProportionType.Original)
                    {
                        parentMaxMin = new Vector2(currentImageCutInstance.cutLimitWidth, currentImageCutInstance.cutLimitWidth);
                    }
                    if (pType == CutProportionType.Follow4_3)
                    {
                        parentMaxMin = new Vector2(currentImageCutInstance.cutLimitWidth * 4.0f / 3, currentImageCutInstance.cutLimitWidth);
                    }
                }
                else
                {
                    parentMaxMin = new Vector2(currentImageCutInstance.cutLimitWidth, currentImageCutInstance.cutLimitWidth);
                }

                prevScaleInfo.isForbiddenFlip = true;
                prevScaleInfo.minSize = parentMaxMin;

            }
            return prevScaleInfo;
        }


        /// <summary>
        /// Runs on every scale step. While a crop is active, GetCutArea bounds the dragged frame by
        /// the image's original size, AdjustCutFrameSize keeps it above the on-screen minimum, and
        /// the frame is then applied and clamped inside the image. Otherwise, when a cut image
        /// itself is scaled, its shape child is stretched to the new image size. The size change is
        /// then added both to the in-memory delta and to the serialized cut data.
        /// </summary>
        private void OnScalingShapeObject(GameObject obj, Vector2 prevScale, Vector2 afterScale, GizmoOperateDirection dragDirection)
        {
            try
            {
                if (obj != null)
                {
                    ImageCutInstance currentImageCutInstance = ImageCutManager.Instance.CurentCutInstance;
                    Rect afterScaleArea = Rect.zero;

                    if (currentImageCutInstance != null)
                    {
                        if (obj.transform.parent != null)
                        {
                            RectTransform selectObjTrans = obj.transform as RectTransform;
                            if (currentImageCutInstance.CutData != null)
                            {
                                Vector2 parentMaxMin = currentImageCutInstance.CutData.ImgOriSizeData;
                                // Kept for CalculateScaleSize, which later compares it with the
                                // direction used to resize the whole image.
                                _cuttingDragDirection = dragDirection;
                                afterScaleArea = GetCutArea(parentMaxMin, selectObjTrans, currentImageCutInstance.CutData, afterScale, dragDirection);
                                AdjustCutFrameSize(selectObjTrans, prevScale, ref afterScaleArea, dragDirection);
                                RefreshShapeSize(selectObjTrans, afterScaleArea);
                                AdjustShapeLocalPos(obj.transform);

                            }
                        }

                    }
                    else
                    {
                        BaseInstance item = FileManager.Instance.GetItem(obj);
                        if (item is ItemImageComp)
                        {
                            ItemImageComp itemImage = item as ItemImageComp;
                            ItemDataImage itemImageData = itemImage.itemDataImage as ItemDataImage;
                            if (itemImageData != null && itemImageData.CutImageData != string.Empty)
                            {
                                RectTransform imageRect = obj.transform as RectTransform;
                                if (imageRect != null)
                                {
                                    // The shape child is found by the name "Shape2D=" followed by
                                    // the item id.
                                    Transform shapeTrans = imageRect.Find("Shape2D=" + itemImageData.Id);
                                    if (shapeTrans != null)
                                    {
                                        RectTransform shapeRect = shapeTrans as RectTransform;
                                        if (shapeRect != null)
                                        {
                                            // x and y stay 0, so RefreshShapeSize also recentres
                                            // the shape on the image.
                                            afterScaleArea.width = imageRect.sizeDelta.x;
                                            afterScaleArea.height = imageRect.sizeDelta.y;
                                            RefreshShapeSize(shapeRect, afterScaleArea);

                                            // The delta is measured from _preScalesize. Example:
                                            // with _preScalesize (200,100) and afterScale
                                            // (260,120), this step adds (60,20).
                                            if (_dicImageScalePosDeta.ContainsKey(itemImageData.Id))
                                            {
                                                _dicImageScalePosDeta[itemImageData.Id] += new Vector2((afterScale - _preScalesize).x, (afterScale - _preScalesize).y);
                                            }
                                            else
                                            {
                                                Vector3 scalePosDelta = new Vector2((afterScale - _preScalesize).x, (afterScale - _preScalesize).y);
                                                _dicImageScalePosDeta.Add(itemImageData.Id, scalePosDelta);
                                            }

                                            _dragDirection = dragDirection;
                                            Vector2 afterImageSize = new Vector2(imageRect.sizeDelta.x, imageRect.sizeDelta.y);
                                            // Decodes CutImageData, sets the post-scale size, adds
                                            // the same delta and writes the record back as Base64.
                                            // CutSaveDataBinder rejects any type outside its
                                            // allowed set, and a record that is not
                                            // ItemCutSaveData throws on property access, which the
                                            // outer catch logs.
                                            byte[] postData = Convert.FromBase64String(itemImageData.CutImageData);
                                            using (MemoryStream ms = new MemoryStream(postData))
                                            {
                                                BinaryFormatter bf = new BinaryFormatter();
                                                bf.Binder = new CutSaveDataBinder();
                                                ItemCutSaveData cutData = bf.Deserialize(ms) as ItemCutSaveData;
                                                cutData.AfaterScaleSize = new CutFloat2(afterImageSize.x, afterImageSize.y);
                                                cutData.ImageScalePosDelta += new CutFloat2((afterScale - _preScalesize).x, (afterScale - _preScalesize).y);
                                                itemImageData.CutImageData = SerilizeSaveCutData(cutData);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("## CS:ImageCutEditController Func:OnScalingShapeObject Info:" + ex);
            }




        }
        #endregion

        #region Method For Event Handler
        /// <summary>
        /// Saving a file commits the crop first, so the saved cut data is current.
        /// </summary>
        private void Instance_OnFileSaveStart(object sender, FileSaveStartEventArgs e)
        {
            ConfirmCut();
        }

        /// <summary>
        /// Abandons any crop, then drops the per-item state of items that belong to the closing
        /// file. IsFileContainItem finds items only through _cutInstances, so that map is pruned
        /// last; pruning it first would make every other check return false. Keys are copied to a
        /// list because a dictionary cannot be changed while it is being enumerated.
        /// </summary>
        private void OnFileCloseStart(object sender, FileCloseEventArgs e)
        {
            ExitImageCutting();
            List<string> delKeys = new List<string>(cutInstanceRankLists.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    cutInstanceRankLists.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(_dicImageScalePosDeta.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    _dicImageScalePosDeta.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(_diCutImageScaleSize.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    _diCutImageScaleSize.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(_dicCutScaleImageOriPos.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    _dicCutScaleImageOriPos.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(_dicCutShapeLocalPos.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    _dicCutShapeLocalPos.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(dicAfaterDragCutImagePosDelta.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    dicAfaterDragCutImagePosDelta.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(dicCutImageRotAngle.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    dicCutImageRotAngle.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(_dicBeforeCutImagePos.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    _dicBeforeCutImagePos.Remove(delKeys[i]);
                }
            }
            delKeys = new List<string>(_dicBeforeCutImageSize.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                if (IsFileContainItem(e.File, delKeys[i]))
                {
                    _dicBeforeCutImageSize.Remove(delKeys[i]);
                }
            }
            // Items the file still contains are removed from both this controller and
            // ImageCutManager.
            delKeys = new List<string>(_cutInstances.Keys);
            for (int i = 0; i < delKeys.Count; i++)
            {
                BaseInstance item = _cutInstances[delKeys[i]];
                PageInstance page = e.File.GetPageByItem(item);
                if (page != null)
                {
                    if (FileManager.Instance.ContainItem(page, item))
                    {
                        _cutInstances.Remove(delKeys[i]);
                        ImageCutManager.Instance.RemoveCutInstance(delKeys[i]);
                    }
                }
            }
        }

        #endregion

        #region Other
        /// <summary>
        /// Returns the selected image items. It returns null, not an empty list, when nothing or no
        /// image is selected, so callers must test for null.
        /// </summary>
        public static List<ItemImageComp> GetSelectItemList()
        {
            List<BaseInstance> items = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();

            List<ItemImageComp> itemImageList = new List<ItemImageComp>();
            if (items != null && items.Count > 0)
            {
                foreach (BaseInstance item in items)
                {
                    if (item is ItemImageComp)
                    {
                        ItemImageComp imageData = item as ItemImageComp;
                        if (imageData != null)
                        {
                            itemImageList.Add(imageData);
                        }
                    }
                }

            }
            if (itemImageList.Count == 0)
            {
                return null;
            }
            return itemImageList;
        }

        /// <summary>
        /// While a crop is being edited, a null selection or any selected item other than the one
        /// being cut commits the crop. An empty list changes nothing.
        /// </summary>
        private void OnSelectedItemChanged(List<BaseInstance> obj)
        {
            if (ImageCutManager.Instance.CurentCutInstance != null && _isImageCutMode)
            {
                if (obj == null)
                {
                    ConfirmCut();
                }
                else
                {
                    foreach (BaseInstance item in obj)
                    {
                        if (item.Data.Id != ImageCutManager.Instance.CurentCutInstance.CutData.ItemId)
                        {
                            ConfirmCut();
                            break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Handles only removals from the current page of the current file. For each removed image
        /// it drops the manager's instance and abandons whatever crop is active, even one on
        /// another image. It then deletes every per-item entry, so a later item with the same id
        /// starts clean.
        /// </summary>
        private void Instance_OnItemRemoved(object sender, ItemRemoveEventArgs e)
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                if (e.File == FileManager.Instance.CurrentFile && e.Page == FileManager.Instance.CurrentFile.CurrentPage)
                {
                    if (e.Items != null)
                    {
                        foreach (BaseInstance item in e.Items)
                        {
                            if (item is ItemImageComp)
                            {
                                ImageCutManager.Instance.RemoveCutInstance(item.Data.Id);
                                ImageCutInstance currentImageCutInstance = ImageCutManager.Instance.CurentCutInstance;
                                if (currentImageCutInstance != null)
                                {
                                    ExitImageCutting(currentImageCutInstance);
                                    currentImageCutInstance = null;
                                }
                                if (_cutInstances.ContainsKey(item.Data.Id))
                                {
                                    _cutInstances.Remove(item.Data.Id);
                                }
                                if (_dicImageScalePosDeta.ContainsKey(item.Data.Id))
                                {
                                    _dicImageScalePosDeta.Remove(item.Data.Id);
                                }
                                if (_diCutImageScaleSize.ContainsKey(item.Data.Id))
                                {
                                    _diCutImageScaleSize.Remove(item.Data.Id);
                                }
                                if (_dicCutScaleImageOriPos.ContainsKey(item.Data.Id))
                                {
                                    _dicCutScaleImageOriPos.Remove(item.Data.Id);
                                }
                                if (_dicCutShapeLocalPos.ContainsKey(item.Data.Id))
                                {
                                    _dicCutShapeLocalPos.Remove(item.Data.Id);
                                }
                                if (dicAfaterDragCutImagePosDelta.ContainsKey(item.Data.Id))
                                {
                                    dicAfaterDragCutImagePosDelta.Remove(item.Data.Id);
                                }
                                if (dicCutImageRotAngle.ContainsKey(item.Data.Id))
                                {
                                    dicCutImageRotAngle.Remove(item.Data.Id);
                                }
                                if (_dicBeforeCutImagePos.ContainsKey(item.Data.Id))
                                {
                                    _dicBeforeCutImagePos.Remove(item.Data.Id);
                                }
                                if (_dicBeforeCutImageSize.ContainsKey(item.Data.Id))
                                {
                                    _dicBeforeCutImageSize.Remove(item.Data.Id);
                                }
                                if (cutInstanceRankLists.ContainsKey(item.Data.Id))
                                {
                                    cutInstanceRankLists.Remove(item.Data.Id);
                                }

                            }
                        }
                    }
                    
                }
            }
        }
        #endregion

        /// <summary>
        /// Entry point for a crop request, dispatching on the cut mode. None or an unknown mode
        /// does nothing and returns false; a null image is logged and also returns false.
        /// </summary>
        public bool ImageCutFunc(ItemImageComp imgItem, ImageCutMode cutMode = ImageCutMode.None, CutProportionType pType = CutProportionType.None, CutShapeBasicType shapeType = CutShapeBasicType.Shape_Stars)
        {
            bool result = false;
            if (imgItem == null)
            {
                Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:ImageCutFunc info:imgItem is null ");
                return false;
            }
            switch (cutMode)
            {
                case ImageCutMode.None:
                    {
                        break;
                    }
                case ImageCutMode.Free:
                    {
                        result = ImageCutFreeFunc(imgItem);
                        break;
                    }
                case ImageCutMode.Scale:
                    {
                        result = RaitoImageCut(imgItem, pType);
                        break;
                    }
                case ImageCutMode.Shape:
                    {
                        result = CutForShape(imgItem, shapeType);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Builds a free-mode cut description from the image and starts it. An exception is logged
        /// and reported as false.
        /// </summary>
        public bool ImageCutFreeFunc(ItemImageComp imgItem)
        {
            bool result = false;
            ItemImgCutData imageCutData = SetImageCutData(imgItem, ImageCutMode.Free);
            try
            {
                result = ItemCutInvoke(imageCutData, imgItem);

            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }

            return result;
        }
        //比例有范围，需做限制
        public bool RaitoImageCut(ItemImageComp imgItem, CutProportionType pType = CutProportionType.None)
        {
            // Dispatches scale mode to one helper per proportion. None returns false without
            // starting a crop.
            bool result = false;
            switch (pType)
            {
                case CutProportionType.None:
                    {
                        break;
                    }
                case CutProportionType.Original:
                    {
                        result = OriginalCut(imgItem);
                        break;
                    }
                case CutProportionType.Follow1_1:
                    {
                        result = CutFor1_1(imgItem);
                        break;
                    }
                case CutProportionType.Follow4_3:
                    {
                        result = CutFor4_3(imgItem);
                        break;
                    }
                case CutProportionType.Follow16_9:
                    {
                        result = CutFor16_9(imgItem);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Original proportion: SetWidthHeightByProp later derives the ratio from ImgoriginWidth /
        /// ImgoriginHeight.
        /// </summary>
        private bool OriginalCut(ItemImageComp imgItem)
        {
            bool result = false;
            ItemImgCutData imageCutData = SetImageCutData(imgItem, ImageCutMode.Scale, CutProportionType.Original);
            try
            {
                result = ItemCutInvoke(imageCutData, imgItem);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// Square crop; SetWidthHeightByProp later forces a 1:1 ratio on corner drags.
        /// </summary>
        private bool CutFor1_1(ItemImageComp imgItem)
        {
            bool result = false;
            ItemImgCutData imageCutData = SetImageCutData(imgItem, ImageCutMode.Scale, CutProportionType.Follow1_1);
            try
            {
                result = ItemCutInvoke(imageCutData, imgItem);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// 4:3 crop; corner drags are later constrained to a width/height of 4/3.
        /// </summary>
        private bool CutFor4_3(ItemImageComp imgItem)
        {
            bool result = false;
            ItemImgCutData imageCutData = SetImageCutData(imgItem, ImageCutMode.Scale, CutProportionType.Follow4_3);
            try
            {
                result = ItemCutInvoke(imageCutData, imgItem);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }

            return result;
        }
        /// <summary>
        /// 16:9 crop; corner drags use a width/height of 16/9, and the minimum size uses the larger
        /// pixel limit.
        /// </summary>
        private bool CutFor16_9(ItemImageComp imgItem)
        {
            bool result = false;
            ItemImgCutData imageCutData = SetImageCutData(imgItem, ImageCutMode.Scale, CutProportionType.Follow16_9);
            try
            {
                result = ItemCutInvoke(imageCutData, imgItem);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// Shape crops are built with a 1:1 proportion and the chosen basic shape.
        /// </summary>
        private bool CutForShape(ItemImageComp imgItem, CutShapeBasicType shapeBasicType)
        {
            bool result = false;
            ItemImgCutData imageCutData = SetImageCutData(imgItem, ImageCutMode.Shape, CutProportionType.Follow1_1, shapeBasicType);
            try
            {
                result = ItemCutInvoke(imageCutData, imgItem);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return result;
        }

        /// <summary>
        /// Snapshots the image into a new ItemImgCutData: stored width and height, the current
        /// sizeDelta and local position of transformModel, stored rotation, source file and id.
        /// CutSize starts as the full stored size, so a new crop covers the whole picture.
        /// transformModel must be a RectTransform, or the casts throw.
        /// </summary>
        private ItemImgCutData SetImageCutData(ItemImageComp itemImage, ImageCutMode cutMode = ImageCutMode.None, CutProportionType pType = CutProportionType.None, CutShapeBasicType shapeType = CutShapeBasicType.Shape_Stars)
        {
            ItemImgCutData imageCutData = new ItemImgCutData();
            imageCutData.CutMode = cutMode;
            imageCutData.CutProportion = pType;
            imageCutData.CutShapeId = shapeType;
            imageCutData.ImgWidth = itemImage.itemDataImage.Width;
            imageCutData.ImgHeight = itemImage.itemDataImage.Height;
            imageCutData.ImgSizeData = ((RectTransform)itemImage.transformModel).sizeDelta;
            imageCutData.ImgLocalPosition = ((RectTransform)itemImage.transformModel).localPosition;
            imageCutData.ImgoriginLocalRot = itemImage.itemDataImage.LocalRotation;
            imageCutData.ResFile = itemImage.ImageFile; ;
            imageCutData.TransModel = itemImage.transformModel;
            imageCutData.CutSize = new Vector2(itemImage.itemDataImage.Width, itemImage.itemDataImage.Height);
            imageCutData.ItemId = itemImage.Data.Id;
            if (itemImage.frame !=null)
            {
                imageCutData.IsFrameExist = true;
            }
            else
            {
                imageCutData.IsFrameExist = false;
            }
            return imageCutData;
        }

        /// <summary>
        /// Checks the description (mode set, transform and path present), requires the file or a
        /// directory to exist, registers the item, then asks ImageCutManager to begin cutting. A
        /// plain request (None) made while already cutting only commits the current crop and
        /// returns false. The method returns true only when an instance was created and begun.
        /// </summary>
        public bool ItemCutInvoke(ItemImgCutData imageCutData, ItemImageComp item, CutOperateType operateType = CutOperateType.None)
        {
            bool result = false;
            if (imageCutData == null)
            {
                Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:ItemCutInvoke info: imageCutData is null ");
                return result;
            }
            
                if (IsValidity(imageCutData))
                {
                    if (CheckFilePath(imageCutData.ResFile))
                    {
                        if (item != null)
                        {
                            if (!_cutInstances.ContainsKey(item.Data.Id))
                            {
                                _cutInstances.Add(item.Data.Id, item);
                            }
                        }
                        else
                        {
                            Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:ItemCutInvoke info: item is null ");
                        }

                    if (_isImageCutMode && operateType == CutOperateType.None)
                    {
                        ConfirmCut();
                        return false;
                    }
                    // For ExitUndo, CreateCutInstance returns null, so no new cut is begun in that
                    // case.
                    ImageCutInstance imageCutInstance = CreateCutInstance(imageCutData, item, operateType);
                        if (imageCutInstance != null)
                        {
                            ImageCutManager.Instance.BeginCutImage(imageCutInstance);
                            result = true;

                        }


                }
                else
                {
                    Debug.Log(string.Format("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:ItemCutInvoke info: ImageCut Failed, ResFlie Path Is not Exist! esFlie Path:{0}", imageCutData.ResFile));
                }

            }
            else
            {
                Debug.Log(string.Format("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:ItemCutInvoke info: ImageCut Failed, ResFlie Path:{0}, CutMode:{1}", imageCutData.ResFile, imageCutData.CutMode));
            }

            return result;
        }

        /// <summary>
        /// Finds the cut shape child named with the item id, or with CutImageID when the item was
        /// cut under its original id; nothing happens if neither exists. With isAddGiz it enters
        /// cut mode, makes the shape selectable, attaches ImageCutEventHandler, selects it and
        /// swaps in cut gizmo handles loaded from the asset bundle. With isRedoCutFrame it closes
        /// the frame-add record with a clone of the current instance and pushes it.
        /// </summary>
        public void SetShapeItemInfo(ItemImageComp item, bool isAddGiz = true, bool isRedoCutFrame=true)
        {
            if (item == null) return;
            Transform shape = ExtensionMethod.FindDeepChild(item.Root.transform, "Shape2D=" + item.Data.Id);
            if (shape == null)
            {
                shape = ExtensionMethod.FindDeepChild(item.Root.transform, "Shape2D=" + (item.itemDataImage as ItemDataImage).CutImageID);
            }
            if (shape != null)
            {
                if (isAddGiz)
                {
                    _isImageCutMode = true;
                    shape.SetLayer(LayerId.Selectable);
                    shape.gameObject.AddComponent<ImageCutEventHandler>();

                    SelectionManager.Instance.Select(new List<GameObject>() { shape.gameObject });
                    //gizmo handle prefab
                    GameObject cutGizWindow = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<GameObject>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/ItemCutComponent/imagecutgizmohandles.ab"), "imagecutgizmohandles", false);
                    if (cutGizWindow != null)
                    {
                        cutGizWindow = GameObject.Instantiate(cutGizWindow);
                        // Switching to the default prefab first lets the new handles replace
                        // whatever custom handles were active.
                        EasyGizmoManager.Instance.UseDefaultGizmoHandlePrefab();
                        EasyGizmoManager.Instance.UseNewGizmoHandlePrefab(cutGizWindow);
                    }
                }
                //Record Cut _Frame
               
                if(isRedoCutFrame)
                {
                    ImageCutInstance imageCutInstance = ImageCutManager.Instance.CurentCutInstance;
                    if (imageCutInstance != null)
                    {
                        if (_imageCutFrameAddOperation != null)
                        {
                            ImageCutInstance tempInstance = imageCutInstance.Clone();
                            _imageCutFrameAddOperation.EndRecord(item, tempInstance);
                            UndoRedoManager.Instance.AddOperation(_imageCutFrameAddOperation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without a TransModel, the item is found by matching its CutImageID against
        /// ImgoriginCutId, and the found transform and id are written back into the cut data. With
        /// a TransModel, it is found by ItemId. Only the current page is searched, and null is
        /// returned when nothing matches.
        /// </summary>
        public ItemImageComp GetCutImageItem(ImageCutInstance cutInstance)
        {
            ItemImageComp itemImage = null;
            if (cutInstance != null)
            {
                //初始化前ID为OriginalCutId（基本数据），初始化后ID为当前ID，其他操作ID为当前ID
                if (cutInstance.CutData.TransModel == null)
                {
                    //ItemCutPlugin初始化调用接口时，没有ImageItem
                    //Undo-performItemAddWithRedoInfo调用接口时，没有ImageItem，有TransModel
                    itemImage = GetTransInfo(cutInstance);

                    if (itemImage != null)
                    {
                        cutInstance.CutData.TransModel = itemImage.transformModel;
                        cutInstance.CutData.ItemId = itemImage.Data.Id;
                    }
                }
                else
                {
                    //ItemCutPlugin初始化调用接口时，没有TransModel,如果有剪裁数据就有ItemInstance 
                    //Undo-performItemAddWithRedoInfo调用接口时，没有ImageItem，有TransModel
                    itemImage = GetTransInfo(cutInstance, false);

                }
            }
            return itemImage;
        }
        /// <summary>
        /// Commits the current crop, returning false at once outside cut mode. It then updates ids
        /// and counters and asks ImageCutManager to confirm. On success it closes the undo record,
        /// writes serialized data to the item, pushes the record only for user confirms (None),
        /// restores normal gizmos and, for non-undo confirms, appends a clone to the rank list. A
        /// failed confirm or any exception abandons the crop instead, and the action list positions
        /// are refreshed in every case.
        /// </summary>
        public bool ConfirmCut(CutOperateType operateType = CutOperateType.None, bool isSelectImage = false, bool isExit = false, bool isParseCut = false)
        {
            if (!_isImageCutMode) return false;
            bool result = false;
            ImageCutInstance cutInstance = ImageCutManager.Instance.CurentCutInstance;
            {
                if (cutInstance != null)
                {
                    try
                    {
                        if (!isExit)
                        {
                            // Unless exiting, the stored frame position and scale delta are
                            // dropped so the next entry does not apply the same correction twice.
                            if (_dicCutShapeLocalPos.ContainsKey(cutInstance.CutData.ItemId))
                            {
                                _dicCutShapeLocalPos.Remove(cutInstance.CutData.ItemId);
                            }
                            //修复形状修改边距发生大小为位置改变，裁剪后存档时，存档裁剪dic中记录的改变数据对位置造成再次影响
                            if (_dicImageScalePosDeta.ContainsKey(cutInstance.CutData.ItemId))
                            {
                                _dicImageScalePosDeta.Remove(cutInstance.CutData.ItemId);
                            }
                        }



                        if (isUndoItemCut && _imageCutUndoRedoOperation == null)
                        {
                            OnStartRecordData(cutInstance.Clone(), false, true);
                        }

                        //更新裁剪的instance的相关数据，该方法在Undo中不能修改_cutInstances中的数据,撤销操作的数据正式确认
                        bool isUndo = operateType == CutOperateType.Undo || operateType == CutOperateType.ExitUndo ? true : false;
                        UpdateCutInstanceInfo(cutInstance, operateType, isUndo);

                        //确认裁剪操作(最后的Cut_Instance为实时位置信息)
                        bool isSuccess = ImageCutManager.Instance.ConfirmCutting(operateType == CutOperateType.ExitUndo);

                        // From here on a clone is used, so later edits to the live instance do not
                        // change what is written or recorded.
                        ImageCutInstance tempCutInstance = cutInstance.Clone();

                        if (isSuccess)
                        {
                            //Undo
                            if (_imageCutUndoRedoOperation != null)
                            {
                                _imageCutUndoRedoOperation.EndRecord(null, tempCutInstance);
                                if (isUndoItemCut)
                                {
                                    isUndoItemCut = false;
                                }
                            }
                            //RectTran Drage update cutData
                            tempCutInstance.UpadateImagePosition(false);
                            //Write Data to item
                            if (!WriteCutDataToItem(tempCutInstance.CutData, isExit,isParseCut)) //Exit/Undo后修复CutSave数据
                            {
                                Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:ConfirmCut info: DataWrite Fail");
                            }

                            if (_imageCutUndoRedoOperation != null)
                            {
                                if (operateType == CutOperateType.None)
                                {
                                    UndoRedoManager.Instance.AddOperation(_imageCutUndoRedoOperation);
                                }
                                _imageCutUndoRedoOperation = null;
                            }
                            // Also leaves cut mode; for non-undo confirms the image collider is
                            // re-enabled.
                            RebackGizDefaultStyle(tempCutInstance, !isUndo);

                            if (!isUndo)
                            {
                                if (cutInstanceRankLists.ContainsKey(tempCutInstance.CutData.ItemId))
                                {
                                    cutInstanceRankLists[tempCutInstance.CutData.ItemId].Add(tempCutInstance.Clone());
                                }
                                else
                                {
                                    cutInstanceRankLists.Add(tempCutInstance.CutData.ItemId, new List<ImageCutInstance>() { tempCutInstance.Clone() });
                                }
                                //记录确认图片裁剪后Drage偏移量，用于全量相关属性重置参考使用
                                if (dicAfaterDragCutImagePosDelta.ContainsKey(cutInstance.CutData.ItemId))
                                {
                                    dicAfaterDragCutImagePosDelta.Remove(cutInstance.CutData.ItemId);
                                }
                            }

                            if (tempCutInstance.CutShape != null && tempCutInstance.CutShape.Root != null)
                            {
                                // The confirmed shape goes back to the default layer, so it is no
                                // longer picked as a cut frame.
                                tempCutInstance.CutShape.Root.transform.SetLayer(LayerId.Default);
                            }

                            // isSelectImage reselects the image and attaches the gizmo to it.
                            if (isSelectImage && cutInstance.CutData.TransModel != null)
                            {
                                SelectionManager.Instance.Select(new List<GameObject>() { cutInstance.CutData.TransModel.gameObject });
                                //attack gizmo    
                                SelectionManager.Instance.Attach2Target(new List<GameObject>() { cutInstance.CutData.TransModel.gameObject });
                            }
                            result = true;
                        }
                        else //Exit
                        {
                            ExitImageCutting(cutInstance);

                        }

                    }
                    catch (Exception ex)
                    {
                        ExitImageCutting(cutInstance);
                        Debug.Log(ex);
                    }
                    finally
                    {
                        ActionItemManager.Instance.RefreshActionNumListPos();
                    }

                }
                else
                {
                    Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:ConfirmCut info: cutInstance is null ");
                }


            }
            return result;
        }

        //[isExit==true||isUndo==true]不修复Drag、剪裁大小的偏移,重置到上一次确认裁剪后的状态
        public void ExitImageCutting(ImageCutInstance _cutInstance = null, bool isExit = true)
        {
            // Abandons the crop of the given or current instance and returns the image to its last
            // confirmed cut. With isExit, the undo record is closed as an exit and pushed; on a
            // first cut it keeps the frame's current size and position. If the item has no saved
            // data yet, its own id becomes the original cut id. When a rank list exists, its
            // newest entry is replayed as ExitUndo and confirmed; otherwise the item is just
            // forgotten. Errors are logged, not thrown.
            if (!_isImageCutMode) return;
            try
            {
                ImageCutInstance cutInstance = null;
                if (_cutInstance != null)
                {
                    cutInstance = _cutInstance;
                }
                else
                {
                    cutInstance = ImageCutManager.Instance.CurentCutInstance;
                }
                if (cutInstance != null)
                {
                    //复原时重新实例化
                    string itemCutID = cutInstance.CutData.ItemId;
                    if (_imageCutUndoRedoOperation != null)
                    {
                        if (isExit)
                        {
                            if (cutInstance.CutShape.Root != null)
                            {
                                ImageCutInstance tempCutInstance = cutInstance.Clone();
                                if (cutInstance.isFirstCut)
                                {
                                    GameObject shapeObject = tempCutInstance.CutShape.Root;
                                    tempCutInstance.CutData.CutSize = (shapeObject.transform as RectTransform).sizeDelta;
                                    tempCutInstance.CutData.LocalPos = (shapeObject.transform as RectTransform).localPosition;
                                    if (_cutInstances.ContainsKey(itemCutID))
                                    {
                                        ItemDataImage itemImgData = _cutInstances[itemCutID].itemDataImage as ItemDataImage;
                                        if (itemImgData.CutImageData == string.Empty)
                                        {
                                            tempCutInstance.CutData.ImgoriginCutId = itemCutID;
                                            itemImgData.CutImageID = itemCutID;
                                        }
                                    }

                                }
                                _imageCutUndoRedoOperation.EndRecord(null, tempCutInstance, true);
                                UndoRedoManager.Instance.AddOperation(_imageCutUndoRedoOperation);
                            }
                        }
                        _imageCutUndoRedoOperation = null;
                    }
                    // The live crop is ended in the manager before the last confirmed cut is
                    // replayed.
                    ImageCutManager.Instance.ExitCutting(cutInstance);

                    if (cutInstanceRankLists.Count > 0)
                    {
                        if (_cutInstances.ContainsKey(itemCutID) && cutInstanceRankLists.ContainsKey(itemCutID))
                        {
                            List<ImageCutInstance> imageCutInstanceList = cutInstanceRankLists[itemCutID];
                            if (imageCutInstanceList.Count > 0)
                            {
                                //回退到确认无损保存状态
                                _isImageCutMode = false;
                                //imageCutInstance 做为cut参数 请不要动态修改其中的值
                                ImageCutInstance tempInstance = imageCutInstanceList[imageCutInstanceList.Count - 1].Clone();
                                // The replayed clone takes the live instance's original image
                                // position, so the reference point matches where the image
                                // currently started from.
                                if (tempInstance.CutData.ImgoriginLocalPosition != cutInstance.CutData.ImgoriginLocalPosition)
                                {
                                    tempInstance.CutData.ImgoriginLocalPosition = cutInstance.CutData.ImgoriginLocalPosition;//如果没有Drag图片。则不用重置位置信息
                                }
                                cutInstance = tempInstance;
                           
                                cutInstance.RebackOriImagePosition();
                                // _isExit stays raised only for the replay, so CreateCutInstance
                                // and ScaleImageCutLogic skip their scale correction.
                                _isExit = isExit;
                                ItemCutInvoke(cutInstance.CutData, _cutInstances[itemCutID], CutOperateType.ExitUndo);
                                // Cut mode is raised again so the following ConfirmCut does not
                                // return early.
                                _isImageCutMode = true;
                                //Set Image Ontouch enabled                              
                                 if (cutInstance.imgBoxCollider !=null)
                                {
                                    cutInstance.imgBoxCollider.enabled = true;
                                }                                 
                                // Confirms the replay as ExitUndo: no undo record is pushed, and
                                // MarkInstanceID and the rank list stay as they are.
                                ConfirmCut(CutOperateType.ExitUndo, false, isExit);
                                if (_cutInstances[itemCutID] != null)
                                {
                                    //新增被裁剪的图形Shape
                                    SetShapeItemInfo(_cutInstances[itemCutID], false);
                                }
                                RebackCutImageScaleSize(cutInstance, isExit);
                                _isExit = false;

                            }
                        }

                    }
                    else
                    {
                        //1、Esc Before cut/ImgCutData is null
                        if (_cutInstances != null && _cutInstances.ContainsKey(itemCutID))
                        {
                            // No confirmed cut exists, for example Esc before the first confirm,
                            // so the item is no longer tracked.
                            _cutInstances.Remove(itemCutID);
                        }
                    }
                    //删除记录操作列表   
                    List<ImageCutInstance> imageCutInstanceLists = ImageCutManager.Instance.CutImageInstances;
                    // Syncs the manager's stored image position for this item with the transform's
                    // current one. A non-zero drag offset is dropped, since it is now part of that
                    // position.
                    for (int i = 0; i < imageCutInstanceLists.Count; i++)
                    {
                        if (imageCutInstanceLists[i].CutData.ItemId == cutInstance.CutData.ItemId)
                        {
                            imageCutInstanceLists[i].CutData.ImgLocalPosition = cutInstance.CutData.TransModel.localPosition;
                            if (dicAfaterDragCutImagePosDelta.ContainsKey(cutInstance.CutData.ItemId))
                            {
                                Vector3 afterDragPosDelta = dicAfaterDragCutImagePosDelta[cutInstance.CutData.ItemId];
                                if (afterDragPosDelta != Vector3.zero)
                                {
                                    dicAfaterDragCutImagePosDelta.Remove(cutInstance.CutData.ItemId);
                                }
                            }
                            break;
                        }
                    }

                    RebackGizDefaultStyle(cutInstance, true);
                    //删除后ExitCutting重新实例化Cut后刷新Snapshot
                    //SnapshotPage
                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                }
            }catch(Exception ex)
            {
                Debug.LogError("## CS:ImageCutEditController Func:ExitImageCutting Info:" + ex);

            }


        }

        /// <summary>
        /// Leaves cut mode: removes ImageCutEventHandler from the frame, re-enables the image
        /// collider when isExist, reselects the image, attaches the gizmo and restores the default
        /// handles. Unless isUndo, the selection is cleared one frame later, after the selection
        /// made here has taken effect. A null instance does nothing.
        /// </summary>
        public void RebackGizDefaultStyle(ImageCutInstance cutInstance, bool isExist = false, bool isUndo = false)
        {
            if (cutInstance == null)
            {
                return;
            }

            if (cutInstance.CutShape != null)
            {
                if (cutInstance.CutShape.Root != null)
                {
                    ImageCutEventHandler imgCutGizoHandler = cutInstance.CutShape.Root.GetComponent<ImageCutEventHandler>();
                    if (imgCutGizoHandler != null)
                    {
                        UnityEngine.Object.DestroyImmediate(imgCutGizoHandler);
                    }
                }

            }

            //Set Image Ontouch enabled
            _isImageCutMode = false;
            if (isExist)
            {
                if (cutInstance.imgBoxCollider != null)
                {
                    cutInstance.imgBoxCollider.enabled = true;
                }
                else
                {
                    SetImageBoxColliderState(cutInstance.CutData.TransModel, true);
                }
            }

            //Recover Selection
            if (cutInstance.CutData.TransModel != null)
            {
                SelectionManager.Instance.Select(new List<GameObject>() { cutInstance.CutData.TransModel.gameObject });
                SelectionManager.Instance.Attach2Target(new List<GameObject>() { cutInstance.CutData.TransModel.gameObject });
            }
            EasyGizmoManager.Instance.UseDefaultGizmoHandlePrefab();
            if (!isUndo)
            {
                Timing.RunCoroutine(MyCoroutine.Instance.WaitFrame(1, () =>
                {
                    DependencyInjection.Container.Resolve<ItemSelection>().Select(null);
                }));
            }
        }

        /// <summary>
        /// Removes the rank-list entry whose MarkInstanceID matches the instance's. It decrements
        /// that counter on the instance and on the first manager instance of the same item.
        /// Example: entries marked 1 and 2 with the instance at 2 leave [1], with both counters at
        /// 1. Nothing changes if no entry matches.
        /// </summary>
        public void RemoveCutInstanceFromList(ImageCutInstance cutInstance)
        {
            if (cutInstance == null || cutInstanceRankLists == null)
            {
                return;
            }
            if (cutInstanceRankLists.ContainsKey(cutInstance.CutData.ItemId))
            {
                List<ImageCutInstance> ImageCutInstanceLists = cutInstanceRankLists[cutInstance.CutData.ItemId];
                ImageCutInstance tempCutInstance = null;
                foreach (ImageCutInstance item in ImageCutInstanceLists)
                {
                    if (item.CutData.MarkInstanceID == cutInstance.CutData.MarkInstanceID)
                    {
                        if (ImageCutManager.Instance.CutImageInstances.Count != 0)
                        {
                            for (int i = 0; i < ImageCutManager.Instance.CutImageInstances.Count; i++)
                            {
                                if (ImageCutManager.Instance.CutImageInstances[i].CutData.ItemId ==
                                    cutInstance.CutData.ItemId)
                                {
                                    ImageCutManager.Instance.CutImageInstances[i].CutData.MarkInstanceID--;
                                    break;
                                }
                            }
                        }

                        cutInstance.CutData.MarkInstanceID--;
                        tempCutInstance = item;
                        break;
                    }
                }

                if (tempCutInstance != null)
                {
                    ImageCutInstanceLists.Remove(tempCutInstance);
                }
                cutInstanceRankLists[cutInstance.CutData.ItemId] = ImageCutInstanceLists;
            }
        }

        //错选控制，裁剪的selectObjTrans不能超出实例图片的方位
        public void AdjustShapeLocalPos(Transform selectObj)
        {
            // Clamps the frame's centre so the frame stays inside its parent image, checking
            // corners before edges. halfWidth and halfHeight are how far the centre may move.
            // Example: an image of 400x300 with a 200x100 frame gives halfWidth 100 and halfHeight
            // 100. A centre at (150,120) then snaps to (100,100), and one at (50,-130) to
            // (50,-100).
            if (selectObj == null)
            {
                return;
            }
            ImageCutInstance currentImageCutInstace = ImageCutManager.Instance.CurentCutInstance;
            if (selectObj.parent != null && currentImageCutInstace != null)
            {
                RectTransform selectObjTrans = selectObj as RectTransform;
                RectTransform parentTrans = selectObj.parent as RectTransform;
                if (parentTrans != null)
                {
                    float outRadius = 0.5f *
                                      Mathf.Sqrt(parentTrans.sizeDelta.x * parentTrans.sizeDelta.x +
                                                 parentTrans.sizeDelta.y * parentTrans.sizeDelta.y);
                    float innerRadius = 0.5f *
                                        Mathf.Sqrt(selectObjTrans.sizeDelta.x * selectObjTrans.sizeDelta.x +
                                                   selectObjTrans.sizeDelta.y * selectObjTrans.sizeDelta.y);
                    float halfHeight = 0.5f * parentTrans.sizeDelta.y - 0.5f * selectObjTrans.sizeDelta.y;
                    float halfWidth = 0.5f * parentTrans.sizeDelta.x - 0.5f * selectObjTrans.sizeDelta.x;

                    Vector2 leftUpMaxMin = new Vector2(-halfWidth, halfHeight);
                    Vector2 leftDownMaxMin = new Vector2(-halfWidth, -halfHeight);
                    Vector2 rightDownMaxMin = new Vector2(halfWidth, -halfHeight);
                    Vector2 rightUpMaxMin = new Vector2(halfWidth, halfHeight);

                    Vector2 leftMaxMin = new Vector2(-halfWidth, 0);
                    Vector2 downMaxMin = new Vector2(0, -halfHeight);
                    Vector2 rightMaxMin = new Vector2(halfWidth, 0);
                    Vector2 upMaxMin = new Vector2(0, halfHeight);

                    if (selectObjTrans.localPosition.x < -halfWidth)
                    {
                        //left zero,leftup leftdown
                        if (selectObjTrans.localPosition.y < -halfHeight)
                        {
                            selectObjTrans.localPosition = leftDownMaxMin;
                        }
                        else if (selectObjTrans.localPosition.y > halfHeight)
                        {
                            selectObjTrans.localPosition = leftUpMaxMin;
                        }
                        else
                        {
                            selectObjTrans.localPosition = new Vector3(leftMaxMin.x, selectObjTrans.localPosition.y);
                        }
                    }

                    if (selectObjTrans.localPosition.x > halfWidth)
                    {
                        //right zero
                        if (selectObjTrans.localPosition.y < -halfHeight)
                        {
                            selectObjTrans.localPosition = rightDownMaxMin;
                        }
                        else if (selectObjTrans.localPosition.y > halfHeight)
                        {
                            selectObjTrans.localPosition = rightUpMaxMin;
                        }
                        else
                        {
                            selectObjTrans.localPosition = new Vector3(rightMaxMin.x, selectObjTrans.localPosition.y);
                        }
                    }

                    //alone
                    if (selectObjTrans.localPosition.x < halfWidth && selectObjTrans.localPosition.x > -halfWidth)
                    {
                        //down
                        if (selectObjTrans.localPosition.y < -halfHeight)
                        {
                            selectObjTrans.localPosition = new Vector3(selectObjTrans.localPosition.x, downMaxMin.y);
                        }
                        else if (selectObjTrans.localPosition.y > halfHeight)
                        {
                            //up
                            selectObjTrans.localPosition = new Vector3(selectObjTrans.localPosition.x, upMaxMin.y);
                        }
                    }
                }
            }
        }

        //Image SIzeDelta Drag
        public void RefreshShapeSize(BaseInstance item, Vector2 beforeImageSize, Vector2 afterImageSize, Vector3 localImagePosDelta, Vector3 imageRotAngle, bool isUndo)
        {
            // Applies an image resize to an already-cut image by setting its shape child to
            // afterImageSize. For undo, the scale delta, frame position and rotation entries are
            // dropped and an existing drag entry is overwritten. Otherwise the size change and
            // drag delta are added and the rotation is replaced. Example: before (200,100) and
            // after (240,100) add (40,0). Images without cut data are ignored.
            if (item == null)
            {
                return;
            }
            if (item is ItemImageComp)
            {
                ItemImageComp itemImage = item as ItemImageComp;
                if ((itemImage.itemDataImage as ItemDataImage).CutImageData != string.Empty)
                {
                    Transform shape = ExtensionMethod.FindDeepChild(itemImage.Root.transform, "Shape2D=" + itemImage.Data.Id);
                    if (shape == null)
                    {
                        shape = ExtensionMethod.FindDeepChild(itemImage.Root.transform, "Shape2D=" + (itemImage.itemDataImage as ItemDataImage).CutImageID);
                    }
                    if (shape != null)
                    {
                        RectTransform shapeRectTrans = shape as RectTransform;
                        {
                            shapeRectTrans.sizeDelta = afterImageSize;
                        }
                    }


                    string id = (itemImage.itemDataImage as ItemDataImage).Id;
                    if (isUndo)
                    {
                        if (_dicImageScalePosDeta.ContainsKey(id))
                        {
                            _dicImageScalePosDeta.Remove(id);
                            if (_dicCutShapeLocalPos.ContainsKey(id))
                            {
                                _dicCutShapeLocalPos.Remove(id);
                            }
                        }
                        if (dicAfaterDragCutImagePosDelta.ContainsKey(id))
                        {
                            dicAfaterDragCutImagePosDelta[id] = localImagePosDelta;
                        }
                        if (dicCutImageRotAngle.ContainsKey(id))
                        {
                            dicCutImageRotAngle.Remove(id);
                        }
                    }
                    else
                    {
                        Vector2 scalePosDelta = new Vector2((afterImageSize - beforeImageSize).x, (afterImageSize - beforeImageSize).y);
                        if (_dicImageScalePosDeta.ContainsKey(id))
                        {
                            _dicImageScalePosDeta[id] += scalePosDelta;
                        }
                        else
                        {
                            _dicImageScalePosDeta.Add(id, scalePosDelta);
                        }
                        if (dicAfaterDragCutImagePosDelta.ContainsKey(id))
                        {
                            dicAfaterDragCutImagePosDelta[id] += localImagePosDelta;
                        }
                        else
                        {
                            dicAfaterDragCutImagePosDelta.Add(id, localImagePosDelta);
                        }
                        if (dicCutImageRotAngle.ContainsKey(id))
                        {
                            dicCutImageRotAngle[id] = imageRotAngle;
                        }
                        else
                        {
                            dicCutImageRotAngle.Add(id, imageRotAngle);
                        }
                    }

                }

            }
        }
        /// <summary>
        /// Adds dragDelta to AfaterDragPosDelta in the serialized cut data and to the in-memory
        /// drag entry, then writes the record back as Base64. It is reached only for images whose
        /// cut data is already set.
        /// </summary>
        public void SaveImageLocalPosAfterDrag(ItemDataImage itemImageData, Vector3 dragDelta)
        {
            if (itemImageData == null)
            {
                return;
            }
            byte[] postData = Convert.FromBase64String(itemImageData.CutImageData);
            using (MemoryStream ms = new MemoryStream(postData))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new CutSaveDataBinder();
                ItemCutSaveData cutData = bf.Deserialize(ms) as ItemCutSaveData;
                if (cutData != null)
                {
                    cutData.AfaterDragPosDelta += new CutFloat3(dragDelta.x, dragDelta.y, dragDelta.z);
                }
                if (dicAfaterDragCutImagePosDelta.ContainsKey(itemImageData.Id))
                {
                    dicAfaterDragCutImagePosDelta[itemImageData.Id] += dragDelta;
                }
                else
                {
                    dicAfaterDragCutImagePosDelta.Add(itemImageData.Id, dragDelta);
                }
                itemImageData.CutImageData = SerilizeSaveCutData(cutData);
            }
        }

        //Resize Cut Shape Size
        public void ReviseCutShapeSize(BaseInstance item)
        {
            // Stretches the cut shape to the item's current root size. The Rect keeps x and y at
            // 0, so the shape is also recentred.
            if (item == null)
            {
                return;
            }
            if (item is ItemImageComp)
            {
                ItemImageComp itemImage = item as ItemImageComp;
                ItemDataImage itemImageData = itemImage.itemDataImage as ItemDataImage;
                if (itemImageData != null && itemImageData.CutImageData != string.Empty)
                {
                    if (itemImageData.CutImageData != string.Empty)
                    {
                        RectTransform frameRect = item.Root.transform as RectTransform;
                        if (frameRect != null)
                        {
                            Transform shapeTrans = frameRect.Find("Shape2D=" + itemImageData.Id);
                            if (shapeTrans != null)
                            {
                                RectTransform shapeRect = shapeTrans as RectTransform;
                                if (shapeRect != null)
                                {
                                    Rect afterScaleArea = new Rect();
                                    afterScaleArea.width = frameRect.sizeDelta.x;
                                    afterScaleArea.height = frameRect.sizeDelta.y;
                                    RefreshShapeSize(shapeRect, afterScaleArea);
                                }
                            }
                        }
                    }
                }
            }
        }
        //确认剪裁后新增的ShapeFrame边界处理（极小Frame偏移量修正）
        public void AdjustCutFrameSize(RectTransform selectObjTrans, Vector2 prevScale, ref Rect afterScaleArea, GizmoOperateDirection dragDirection)
        {
            // Keeps the frame from being dragged below the on-screen minimum. It acts only when
            // the frame's screen bounds fall below cutLimitWidth or cutLimitHeight. afterScaleArea
            // is then replaced by the previous size, moved half the shrink toward the dragged side
            // so the opposite edge stays put; if both width and height grew, the new size is kept.
            // Otherwise afterScaleArea is not touched.
            if (selectObjTrans == null)
            {
                return;
            }
            Rect tempRect = Rect.zero;
            Vector2 afterScale = new Vector2(afterScaleArea.width, afterScaleArea.height);
            ImageCutInstance currentImageCutInstace = ImageCutManager.Instance.CurentCutInstance;
            if (currentImageCutInstace != null)
            {
                Vector2 boundsScreenSize = Vector2.zero;

                boundsScreenSize.x = BoundsManager.Instance.GetTransSizetInScreen(new List<Transform>() { currentImageCutInstace.CutShape.Root.transform })[0];
                boundsScreenSize.y = BoundsManager.Instance.GetTransSizetInScreen(new List<Transform>() { currentImageCutInstace.CutShape.Root.transform })[1];
                if (boundsScreenSize.x < currentImageCutInstace.cutLimitWidth || boundsScreenSize.y < currentImageCutInstace.cutLimitHeight)
                {
                    Vector3 afterSizePosition = selectObjTrans.localPosition;
                    Vector2 afterShapeSize = selectObjTrans.sizeDelta;
                    tempRect.x = afterSizePosition.x;
                    tempRect.y = afterSizePosition.y;
                    tempRect.width = prevScale.x;
                    tempRect.height = prevScale.y;
                    // Example: a Left drag from width 100 to 80 gives delWidth -20, so x moves by
                    // -10 and the width stays 100.
                    float delWidth = afterScale.x - prevScale.x;
                    float delHeight = afterScale.y - prevScale.y;
                    switch (dragDirection)
                    {
                        case GizmoOperateDirection.LeftDown:
                        {
                            if (delWidth < 0)
                            {
                                tempRect.x += 0.5f * delWidth;
                            }

                            if (delHeight < 0)
                            {
                                tempRect.y -= 0.5f * delHeight;
                            }
                            break;
                        }
                        case GizmoOperateDirection.Down:
                        {
                            if (delHeight < 0)
                            {
                                tempRect.y -= 0.5f * delHeight;
                            }
                            break;
                        }
                        case GizmoOperateDirection.RightDown:
                        {
                            if (delWidth < 0)
                            {
                                tempRect.x -= 0.5f * delWidth;
                            }

                            if (delHeight < 0)
                            {
                                tempRect.y -= 0.5f * delHeight;
                            }
                            break;
                        }
                        case GizmoOperateDirection.LeftUp:
                        {
                            if (delWidth < 0)
                            {
                                tempRect.x += 0.5f * delWidth;
                            }

                            if (delHeight < 0)
                            {
                                tempRect.y += 0.5f * delHeight;
                            }

                            break;
                        }
                        case GizmoOperateDirection.Up:
                        {
                            if (delHeight < 0)
                            {
                                tempRect.y += 0.5f * delHeight;
                            }

                            break;
                        }
                        case GizmoOperateDirection.RightUp:
                        {
                            if (delWidth < 0)
                            {
                                tempRect.x -= 0.5f * delWidth;
                            }

                            if (delHeight < 0)
                            {
                                tempRect.y += 0.5f * delHeight;
                            }

                            break;
                        }
                        case GizmoOperateDirection.Left:
                        {
                            if (delWidth < 0)
                            {
                                tempRect.x += 0.5f * delWidth;
                            }

                            break;
                        }
                        case GizmoOperateDirection.Right:
                        {
                            if (delWidth < 0)
                            {
                                tempRect.x -= 0.5f * delWidth;
                            }

                            break;
                        }
                    }
                    //上次确认的裁剪区域要大于极限
                    if (delWidth > 0 && delHeight > 0)
                    {
                        tempRect.width = afterScale.x;
                        tempRect.height = afterScale.y;
                    }

                }
                else
                {
                    return;
                }
            }
            // tempRect stays zero when there is no active crop; the caller's area is then not
            // replaced.
            if (tempRect != Rect.zero)
            {
                afterScaleArea = tempRect;
            }
        }

        /// <summary>
        /// Restores image geometry after an exit replay or an undo. On exit, the position and size
        /// saved by SaveBeforeCutImageInfo are restored when non-zero. On undo, if the original
        /// size differs from the current size, the size recorded by ScaleImageCutLogic is used. A
        /// recorded non-zero rotation is re-applied either way. When a size was restored, the shape
        /// child is stretched to the image and recentred.
        /// </summary>
        private void RebackCutImageScaleSize(ImageCutInstance cutInstance, bool isExit)
        {
            if (cutInstance == null || cutInstance.CutData.TransModel == null)
            {
                return;
            }
            Transform transImage = cutInstance.CutData.TransModel;
            RectTransform imageRectTrans = transImage as RectTransform;
            if (imageRectTrans != null)
            {
                Vector2 currentSize = Vector2.zero;
                Vector3 oriShapeImgrdiffValue = Vector3.zero;
                string itemId = cutInstance.CutData.ItemId;
                if (isExit)
                {
                    if (_dicBeforeCutImagePos.ContainsKey(itemId))
                    {
                        oriShapeImgrdiffValue = _dicBeforeCutImagePos[itemId];
                        if (oriShapeImgrdiffValue != Vector3.zero)
                        {
                            imageRectTrans.localPosition = oriShapeImgrdiffValue;
                        }
                    }
                    if (_dicBeforeCutImageSize.ContainsKey(itemId))
                    {
                        currentSize = _dicBeforeCutImageSize[itemId];
                        if (currentSize != Vector2.zero)
                        {
                            imageRectTrans.sizeDelta = currentSize;
                        }
                    }

                }
                else //undo
                {
                    if (cutInstance.CutData.ImgOriSizeData != cutInstance.CutData.ImgSizeData)//实际图片大小（转换后大小）变化时，注意和初始通过分辨率减半大小的比较
                    {
                        if (_diCutImageScaleSize.ContainsKey(cutInstance.CutData.ItemId))
                        {
                            currentSize = _diCutImageScaleSize[cutInstance.CutData.ItemId];//获取实际修改值
                            imageRectTrans.sizeDelta = currentSize;
                        }
                    }
                }


                //Drag之后若取消，则撤销到Drag后的状态
                if (dicCutImageRotAngle.ContainsKey(itemId))
                {
                    Vector3 angle = dicCutImageRotAngle[itemId];
                    if (angle != Vector3.zero)
                    {
                        imageRectTrans.localEulerAngles = angle;
                    }
                }

                //实时修改后确认（undo）/修复（Exit）剪裁
                if (currentSize != Vector2.zero)
                {
                    Transform shape = imageRectTrans.Find("Shape2D=" + cutInstance.CutData.ItemId);
                    if (shape != null)
                    {
                        RectTransform shapeRect = shape as RectTransform;
                        if (shapeRect != null)
                        {
                            Rect afterScaleArea = new Rect();
                            afterScaleArea.width = imageRectTrans.sizeDelta.x;
                            afterScaleArea.height = imageRectTrans.sizeDelta.y;
                            RefreshShapeSize(shapeRect, afterScaleArea);
                        }
                    }
                }
            }
        }
        #region Private Method
        /// <summary>
        /// Builds the instance to edit; ExitUndo skips everything and returns null. User and create
        /// requests first store the image's screen size as CutImageConvertSize. If ImageCutManager
        /// already holds an instance for this item, it is reused: the frame may be inherited, a
        /// pending scale change applied, and the image restored to its pre-cut size and position
        /// plus any drag. The new cut data then replaces the old. Otherwise FirstCutImage creates
        /// one.
        /// </summary>
        private ImageCutInstance CreateCutInstance(ItemImgCutData imageCutData, ItemImageComp itemImage, CutOperateType operateType = CutOperateType.None)
        {
            if (imageCutData == null || itemImage == null)
            {
                return null;
            }
            ImageCutInstance cutInstance = null;

            // Any record left from a previous crop is discarded before a new one may be opened.
            _imageCutUndoRedoOperation = null;
            if (operateType == CutOperateType.None || operateType == CutOperateType.Create)
            {
                Vector2 boundsScreenSize = Vector2.zero;

                boundsScreenSize.x = BoundsManager.Instance.GetTransSizetInScreen(new List<Transform>() { imageCutData.TransModel })[0];
                boundsScreenSize.y = BoundsManager.Instance.GetTransSizetInScreen(new List<Transform>() { imageCutData.TransModel })[1];
                imageCutData.CutImageConvertSize = boundsScreenSize;

            }
            if (operateType != CutOperateType.ExitUndo)
            {

                bool isUndo = operateType == CutOperateType.Undo || operateType == CutOperateType.ExitUndo ? true : false;

                //继承上一次改动  被恢复图片的imgCutData无效 使用最后一次操作（Undo —> Exit？）
                foreach (ImageCutInstance cutInstanceTemp in ImageCutManager.Instance.CutImageInstances)
                {
                    if (cutInstanceTemp.CutData.ItemId == imageCutData.ItemId)
                    {
                        string cutItemId = imageCutData.ItemId;
                        // Decides whether the new crop keeps the old frame's size. It also copies
                        // the old frame size and, for None or Create, its position into
                        // imageCutData.
                        bool isHeritCutArea = InheritCutArea(cutInstanceTemp, imageCutData, operateType);
                        bool isScale = false;
                        if (_dicImageScalePosDeta.ContainsKey(cutItemId))
                        {
                            // The position and size before re-entering are kept for exit, but not
                            // while replaying (ExitUndo, Redo).
                            if (operateType != CutOperateType.ExitUndo && operateType != CutOperateType.Redo)
                            {
                                //保存裁剪Shape前的Transform数据
                                SaveBeforeCutImageInfo(imageCutData);
                            }

                            if (!_isExit)
                            {
                                //修复高宽后，重复裁剪Shape第二次裁剪应用第得到的imageCutData，第一次确认时更改的修正数据已保存到instace的CutArea中
                                //1.修复高度优先判断Instance的CutArea ，不修改cutdata的
                                bool isPriorityUseInstanceArea = false;
                                // A stored non-zero frame position means the scale change was
                                // already applied at the last confirm, so it is reused instead of
                                // scaling again.
                                if (_dicCutShapeLocalPos.ContainsKey(cutItemId))
                                {
                                    Vector2 correntCutPointArea = _dicCutShapeLocalPos[cutItemId];
                                    if (correntCutPointArea != Vector2.zero)
                                    {
                                        imageCutData.LocalPos = correntCutPointArea;
                                        isPriorityUseInstanceArea = true;
                                    }
                                }
                                if (!isPriorityUseInstanceArea && _dicImageScalePosDeta[cutItemId] != Vector2.zero)//创建Instance：非编辑状态ExitUndo操作会响应重复剪裁问题，导致宽高多次修正
                                {
                                    isScale = true;
                                    imageCutData.ImageScalePosDelta = _dicImageScalePosDeta[cutItemId];

                                    if (operateType != CutOperateType.Redo)
                                    {
                                        // case-1 Resize Happen
                                        ScaleImageCutLogic(cutInstanceTemp, imageCutData, operateType, isHeritCutArea);
                                    }
                                    cutInstanceTemp.CutData.ImgoriginLocalPosition = imageCutData.ImgoriginLocalPosition;

                                }

                            }
                        }
                        // Redo keeps the image as it is. Other operations put it back to its
                        // pre-cut size and position before editing.
                        if (operateType != CutOperateType.Redo)
                        {
                            //还原图片大小和位置
                            ImageCutManager.Instance.RecoverImage(cutInstanceTemp);
                        }


                        RectTransform imageRectTrans = cutInstanceTemp.CutData.TransModel as RectTransform;
                        if (!isUndo)
                        {
                            if (imageRectTrans != null)
                            {
                                //Undo-record DargAfter delta to recover
                                if (dicAfaterDragCutImagePosDelta.ContainsKey(cutItemId))
                                {
                                    Vector3 afterDragPosDelta = dicAfaterDragCutImagePosDelta[cutItemId];
                                    if (afterDragPosDelta != Vector3.zero)
                                    {
                                        if (operateType != CutOperateType.Redo)
                                        {
                                            // Redo uses the stored position as it is. Otherwise
                                            // the drag made since the last confirm is added, so
                                            // the reference point follows the image.
                                            cutInstanceTemp.CutData.ImgoriginLocalPosition += afterDragPosDelta;
                                        }
                                        imageCutData.ImgoriginLocalPosition = cutInstanceTemp.CutData.ImgoriginLocalPosition;
                                    }
                                }
                                //还原图片拖拽到裁剪所在的位置
                                imageRectTrans.localPosition = cutInstanceTemp.CutData.ImgoriginLocalPosition;
                                //保证私有变量ImgOriCutSizeData 不变  重置到变换前的大小
                                if (!isScale)
                                {
                                    // A scaled image keeps the size ScaleImageCutLogic gave it;
                                    // otherwise it returns to its original size.
                                    imageRectTrans.sizeDelta = cutInstanceTemp.CutData.ImgOriSizeData;
                                }
                            }

                            //模式不变，影响强继承
                            if (!isHeritCutArea && operateType != CutOperateType.Redo)//undo/原始剪裁 传过来的imageCutData表示原始形状，CutData只是新增时带入的形状数据
                            {
                                // Changing mode, proportion or shape without inheriting resets the
                                // crop to the whole image, using the new original size when
                                // scaled.
                                if (!(imageCutData.CutMode == cutInstanceTemp.CutData.CutMode && imageCutData.CutProportion == cutInstanceTemp.CutData.CutProportion) ||
                                !(imageCutData.CutShapeId == cutInstanceTemp.CutData.CutShapeId))
                                {
                                    if (isScale)
                                    {
                                        imageCutData.CutSize = imageCutData.ImgOriSizeData;
                                    }
                                    else
                                    {
                                        imageCutData.CutSize = cutInstanceTemp.CutData.ImgOriSizeData;
                                    }
                                    imageCutData.ImgWidth = imageCutData.CutSize.x;
                                    imageCutData.ImgHeight = imageCutData.CutSize.y;

                                }
                            }
                            // The new data continues the existing MarkInstanceID sequence.
                            imageCutData.MarkInstanceID = cutInstanceTemp.CutData.MarkInstanceID;
                        }
                        //修复拖拽后Undo ExitUndo对相应数据的影响
                        if (!isScale)
                        {
                            imageCutData.ImgoriginWidth = cutInstanceTemp.CutData.ImgoriginWidth;
                            imageCutData.ImgoriginHeight = cutInstanceTemp.CutData.ImgoriginHeight;
                            //记录ImageItem的大小，搜索Instance找到对应数据
                            if (operateType == CutOperateType.None || operateType == CutOperateType.Create)
                            {
                                imageCutData.ImgoriginLocalPosition = cutInstanceTemp.CutData.ImgoriginLocalPosition;
                            }
                            //undo的实例应记录变更后imgData数据用于fix
                            if (!isUndo || _isExit)
                            {
                                // An undo keeps the incoming original size unless it is replaying
                                // an exit.
                                imageCutData.ImgOriSizeData = cutInstanceTemp.CutData.ImgOriSizeData;

                            }
                        }
                        imageCutData.ImgoriginCutId = cutInstanceTemp.CutData.ImgoriginCutId;
                        // The existing instance object is reused with the new data; clearing
                        // CutShape lets a fresh frame be built for it.
                        cutInstanceTemp.CutData = imageCutData;
                        cutInstanceTemp.CutShape = null;
                        cutInstance = cutInstanceTemp;
                        cutInstance.isFirstCut = false;
                        if (!isUndo)
                        {
                            cutInstanceTemp.selectionBoxLineColor = MonoSingletonBase<EditorObjectSelection>.Instance.ObjectSelectionSettings.ObjectSelectionBoxRenderSettings.SelectionBoxLineColor;
                            cutInstanceTemp.selectionBoxStyle = MonoSingletonBase<EditorObjectSelection>.Instance.ObjectSelectionSettings.ObjectSelectionBoxRenderSettings.SelectionBoxStyle;
                            OnStartRecordData(cutInstanceTemp.Clone());
                        }

                        break;

                    }
                }
                //first cut
                if (cutInstance == null)
                {
                    cutInstance = FirstCutImage(imageCutData, itemImage, operateType);
                }
                // User and create requests record the image's current rotation as its original
                // one.
                if (operateType == CutOperateType.None || operateType == CutOperateType.Create)
                {
                    cutInstance.CutData.ImgoriginLocalRot = cutInstance.CutData.TransModel.localEulerAngles;
                }

                //Undo ExitUndo The currentCutInstance  is differ from netInstance. don't use it in these two operation
                cutInstance.operateType = (int)operateType;
            }


            return cutInstance;
        }
        //Image Data Die 
        private void SaveBeforeCutImageInfo(ItemImgCutData imageCutData)
        {
            // Stores or overwrites the image's current local position and size for this item;
            // RebackCutImageScaleSize reads them back on exit.
            if (imageCutData != null && imageCutData.TransModel != null)
            {
                RectTransform imageRectTrans = imageCutData.TransModel as RectTransform;
                if (_dicBeforeCutImagePos.ContainsKey(imageCutData.ItemId))
                {
                    _dicBeforeCutImagePos[imageCutData.ItemId] = imageRectTrans.localPosition;
                }
                else
                {
                    _dicBeforeCutImagePos.Add(imageCutData.ItemId, imageRectTrans.localPosition);
                }

                if (_dicBeforeCutImageSize.ContainsKey(imageCutData.ItemId))
                {
                    _dicBeforeCutImageSize[imageCutData.ItemId] = imageRectTrans.sizeDelta;
                }
                else
                {
                    _dicBeforeCutImageSize.Add(imageCutData.ItemId, imageRectTrans.sizeDelta);
                }
            }
        }

        /// <summary>
        /// Creates the instance for an image that has no manager instance yet. Its current size and
        /// position become the original values, the item id becomes the original cut id if none is
        /// set, and MarkInstanceID starts at 0. Undo removes the matching rank entry, while any
        /// other operation clears the item's rank list. Both the undo record (marked as initial)
        /// and the frame-add record are opened.
        /// </summary>
        private ImageCutInstance FirstCutImage(ItemImgCutData cutData, ItemImageComp itemImage, CutOperateType operateType = CutOperateType.None)
        {
            ImageCutInstance imageCutInstance = null;
            RectTransform imageRectTrans = itemImage.transformModel as RectTransform;

            //初始信息暂定为image初始信息

            cutData.ImgoriginWidth = imageRectTrans.sizeDelta.x;
            cutData.ImgoriginHeight = imageRectTrans.sizeDelta.y;
            cutData.ImgoriginLocalPosition = imageRectTrans.localPosition;
            cutData.ImgOriSizeData = new Vector2(imageRectTrans.sizeDelta.x, imageRectTrans.sizeDelta.y);

            if (string.IsNullOrEmpty(cutData.ImgoriginCutId))
            {
                cutData.ImgoriginCutId = itemImage.Data.Id;
            }


            cutData.MarkInstanceID = 0;
            imageCutInstance = new ImageCutInstance(cutData);
            if (operateType == CutOperateType.Undo)
            {
                RemoveCutInstanceFromList(imageCutInstance);
            }
            else
            {
                if (cutInstanceRankLists.ContainsKey(cutData.ItemId))
                {
                    cutInstanceRankLists[cutData.ItemId].Clear();
                }
            }

            imageCutInstance.isFirstCut = true;
            imageCutInstance.selectionBoxLineColor = MonoSingletonBase<EditorObjectSelection>.Instance.ObjectSelectionSettings.ObjectSelectionBoxRenderSettings.SelectionBoxLineColor;
            imageCutInstance.selectionBoxStyle = MonoSingletonBase<EditorObjectSelection>.Instance.ObjectSelectionSettings.ObjectSelectionBoxRenderSettings.SelectionBoxStyle;

            OnStartRecordData(imageCutInstance.Clone(), true);
            return imageCutInstance;
        }

        /// <summary>
        /// A cut needs a mode other than None, a transform and a non-empty resource path.
        /// </summary>
        private bool IsValidity(ItemImgCutData imgCutData)
        {
            if (imgCutData.CutMode == ImageCutMode.None)
            {
                return false;
            }
            if (imgCutData.TransModel == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(imgCutData.ResFile))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts a path to either an existing file or an existing directory.
        /// </summary>
        private bool CheckFilePath(string filepath)
        {
            if (File.Exists(filepath) || Directory.Exists(filepath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 图片裁剪框的继承
        /// </summary>
        /// <param name="cutInstance"></param>
        /// <param name="imageCutData"></param>
        /// <param name="operateType"></param>
        /// <returns></returns>
        private bool InheritCutArea(ImageCutInstance cutInstance, ItemImgCutData imageCutData, CutOperateType operateType = CutOperateType.None)
        {
            // The old frame is carried over when the new request has the same mode, proportion and
            // shape, or goes from Scale to Free. The new cut size is then the live frame size, and
            // true is returned only if such a frame exists. For None or Create the frame position
            // is copied too; other operations keep their own.
            bool result = false;
            bool isProEqulCutType = false;

            if (cutInstance.CutData.CutMode == ImageCutMode.Scale && imageCutData.CutMode == ImageCutMode.Free)
            {
                isProEqulCutType = true;
            }
            if (imageCutData.CutMode == cutInstance.CutData.CutMode && imageCutData.CutProportion == cutInstance.CutData.CutProportion && imageCutData.CutShapeId == cutInstance.CutData.CutShapeId)
            {
                isProEqulCutType = true;
            }

            if (isProEqulCutType)
            {
                //初始化剪裁后的第二次调用((operateType == CutOperateType.None || operateType == CutOperateType.Create)只向instanceLists添加一个数据）,此时初始化已执行
                if (cutInstance.CutShape != null && cutInstance.CutShape.Root != null)
                {
                    RectTransform cutShapeTransform = cutInstance.CutShape.Root.transform as RectTransform;
                    imageCutData.CutSize = cutShapeTransform.sizeDelta;
                    imageCutData.ImgWidth = imageCutData.CutSize.x;
                    imageCutData.ImgHeight = imageCutData.CutSize.y;
                    result = true;
                }
                if (operateType == CutOperateType.None || operateType == CutOperateType.Create)
                {

                    //ExitUndo不继承LocalPos，当前图片尺寸和裁剪尺寸不一至则无法确保位置的唯一性
                    imageCutData.LocalPos = cutInstance.CutData.LocalPos;
                }
            }
            return result;
        }
        //比例裁剪，图片大小改变，相应CutImageData也需要改动
        private void ScaleImageCutLogic(ImageCutInstance cutInstance, ItemImgCutData imageCutData, CutOperateType operateType = CutOperateType.None, bool isHeritCutArea = true)
        {
            // Rescales the image so the crop keeps its content after the frame changed size. The
            // ratio is the new frame size over the cut size, using the live frame if present, else
            // the stored shape size plus the scale delta. Example: a cut width of 100 that is now
            // 150 gives 1.5, so an original image width of 400 becomes 600. While _isExit the
            // ratios stay 1, and Undo or ExitUndo compute but apply nothing.
            if (cutInstance.CutShape != null)
            {
                float afterImageCutShapeWidth = cutInstance.CutShape.Width;
                float afterImageCutShapeHeight = cutInstance.CutShape.Height;
                //dynamic modify
                if (cutInstance.CutShape.Root != null)
                {
                    RectTransform cutShapeTransform = cutInstance.CutShape.Root.transform as RectTransform;
                    afterImageCutShapeWidth = cutShapeTransform.sizeDelta.x;
                    afterImageCutShapeHeight = cutShapeTransform.sizeDelta.y;
                }
                else
                {
                    //programming modify
                    afterImageCutShapeWidth += imageCutData.ImageScalePosDelta.x;
                    afterImageCutShapeHeight += imageCutData.ImageScalePosDelta.y;
                }
                float imageCutShapeWidthProp = 1.0f;
                float imageCutShapeHeightProp = 1.0f;
                //undo/redo/exitundo
                if (!_isExit)
                {
                    imageCutShapeWidthProp = afterImageCutShapeWidth / cutInstance.CutData.CutSize.x;
                    imageCutShapeHeightProp = afterImageCutShapeHeight / cutInstance.CutData.CutSize.y;
                }

                float afterImageWidth = cutInstance.CutData.ImgoriginWidth * imageCutShapeWidthProp;
                float afterImageHeight = cutInstance.CutData.ImgoriginHeight * imageCutShapeHeightProp;//算得目标剪裁大小后新图片大小

                float addImageWidth = afterImageWidth - cutInstance.CutData.ImgoriginWidth;
                float addImageHeight = afterImageHeight - cutInstance.CutData.ImgoriginHeight;

                #region Cache CutData And  CutInstance
                RectTransform imageRectTrans = cutInstance.CutData.TransModel as RectTransform;
                if (imageRectTrans != null && (operateType != CutOperateType.Undo && operateType != CutOperateType.ExitUndo))
                {
                    Vector3 tempPos = imageCutData.ImgLocalPosition;
                    if (operateType == CutOperateType.Redo)
                    {
                        tempPos = imageCutData.ImgLocalPosition;
                    }
                    if (_dicCutScaleImageOriPos.ContainsKey(imageCutData.ItemId))
                    {
                        _dicCutScaleImageOriPos[imageCutData.ItemId] = tempPos;
                    }
                    else
                    {
                        //记录按比例剪裁，剪裁OK后的图像位置信息  -用于按比例剪裁和全量数据复原
                        _dicCutScaleImageOriPos.Add(imageCutData.ItemId, tempPos);
                    }
                    //重置剪裁图像位置到原始剪裁位置上
                    imageRectTrans.localPosition = cutInstance.CutData.ImgoriginLocalPosition;
                    Vector2 addShapeLocalPosition = Vector2.zero;
                    Vector3 afterImageLocalPosition = Vector2.zero;
                    Vector2 imageCutShapeProp = new Vector2(imageCutShapeWidthProp, imageCutShapeHeightProp);
                    Vector2 changeImageSizeDeltaP = new Vector2(addImageWidth, addImageHeight);
                    // CalculateScaleSize turns the ratio and the size change into the image offset
                    // and the frame shift, based on the two drag directions.
                    CalculateScaleSize(cutInstance, imageCutShapeProp, changeImageSizeDeltaP, ref afterImageLocalPosition, ref addShapeLocalPosition);

                    //新图像的位置为:image本身位置- content图像增量*0.5f + shape图像增量*0.5*(cutProp - 1)
                    imageRectTrans.localPosition += afterImageLocalPosition;//修改后的大小-修改前的大小
                    imageRectTrans.sizeDelta = new Vector2(afterImageWidth, afterImageHeight);

                    //记录imageItem放大后的原始大小和和位置，给下次放大使用
                    //保存imageItem的大小，give custData Id to find the right cutData
                    imageCutData.ImgoriginWidth = imageRectTrans.sizeDelta.x;
                    imageCutData.ImgoriginHeight = imageRectTrans.sizeDelta.y;
                    imageCutData.ImgoriginLocalPosition = imageRectTrans.localPosition;
                    imageCutData.ImgOriSizeData = imageRectTrans.sizeDelta;
                    if (isHeritCutArea)
                    {
                        if (!_isExit) //编辑状态按比例缩放修改遮罩层的位置数据  Exit状态放大比例修复确认状态的位置数据
                        {
                            imageCutData.LocalPos += new Vector3(addShapeLocalPosition.x, addShapeLocalPosition.y);
                        }
                        else
                        {
                            //恢复确认后的Mask区域大小尺寸
                            if (_dicCutShapeLocalPos.ContainsKey(cutInstance.CutData.ItemId))
                            {
                                imageCutData.LocalPos = _dicCutShapeLocalPos[cutInstance.CutData.ItemId];
                            }
                        }

                    }

                    //记录修改后的数据，用于Exit时候恢复，可解决剪裁框大小的传递的继承问题  
                    Vector2 afterImageScaleSize = new Vector2(afterImageCutShapeWidth, afterImageCutShapeHeight);
                    // Kept so an undo can put this frame size back and ParseCutData can carry it
                    // into reloaded data.
                    if (_diCutImageScaleSize.ContainsKey(imageCutData.ItemId))
                    {
                        _diCutImageScaleSize[imageCutData.ItemId] = afterImageScaleSize;
                    }
                    else
                    {
                        _diCutImageScaleSize.Add(imageCutData.ItemId, afterImageScaleSize);
                    }
                    

                    if (_dicCutShapeLocalPos.ContainsKey(cutInstance.CutData.ItemId))
                    {
                        _dicCutShapeLocalPos[cutInstance.CutData.ItemId] = imageCutData.LocalPos;

                    }
                    else
                    {
                        // 记录按比例剪裁Shape和Image位置信息 记录Shape相对于Image的Locapos数据 
                        //临时存储在imageCutData中以便cutinstance构建（第一次剪裁在Instance的Cutdata中备份后资源中使用）
                        _dicCutShapeLocalPos.Add(imageCutData.ItemId, imageCutData.LocalPos);
                    }

                }
                #endregion
            }
        }

        // 比例裁剪位置偏移问题
        //Image local Position by that calculated，和方向有关，必须严格校验
        private void CalculateScaleSize(ImageCutInstance cutInstance, Vector2 scaleRatio, Vector2 deltaImageSize,
            ref Vector3 ImageLocalPosition, ref Vector2 shapeLocalPos)
        {
            // Picks signs for the image offset and frame shift from _dragDirection, the side used
            // to resize the image, and _cuttingDragDirection, the side used to resize the frame.
            // When both match, the image moves by half its size change. When they differ, the part
            // of the change caused by the frame, (ratio - 1) times the cut size, is subtracted on
            // the affected axes. Directions not listed leave both outputs at the caller's zero.
            if (_dragDirection == GizmoOperateDirection.LeftUp)
            {

                float imageCutShapeWProp = -1.0f;
                // The sign of the whole offset flips with whether the image grew (ratio above 1)
                // or shrank.
                imageCutShapeWProp = scaleRatio.x > 1.0f ? -1 : 1;

                float imageCutShapeHProp = 1.0f;
                float imageModifyProp = 1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x),
                         Mathf.Abs(0.5f * deltaImageSize.y), 0);

                }
                else
                {
                    //说明剪裁过程中改变的方向
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                        , Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    //重新设置caluateProp
                    imageCutShapeHProp = -1.0f;
                    imageModifyProp = -1.0f;
                    if (_cuttingDragDirection == GizmoOperateDirection.Up || _cuttingDragDirection == GizmoOperateDirection.RightUp)
                    {
                        imageModifyProp = 1.0f;

                        ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                         , Mathf.Abs(0.5f * deltaImageSize.y), 0);
                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.Left || _cuttingDragDirection == GizmoOperateDirection.LeftDown)
                    {
                        imageCutShapeHProp = 1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x),
                          Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.Down || _cuttingDragDirection == GizmoOperateDirection.Right)
                    {
                        if (_cuttingDragDirection == GizmoOperateDirection.Right)
                        {
                            ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                           , Mathf.Abs(0.5f * deltaImageSize.y), 0);
                        }
                        else
                        {
                            ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x)
                            , Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                        }

                    }
                }
                // Frame shift = sign x half the uncropped margin x (ratio - 1). Example: original
                // width 400, cut width 100 and ratio 1.5 give 0.5 x 300 x 0.5 = 75.
                shapeLocalPos.x = imageCutShapeHProp * 0.5f * (cutInstance.CutData.ImgoriginWidth - cutInstance.CutData.CutSize.x) * (scaleRatio.x - 1);
                shapeLocalPos.y = imageModifyProp * 0.5f * (cutInstance.CutData.ImgoriginHeight - cutInstance.CutData.CutSize.y) * (scaleRatio.y - 1);
            }
            if (_dragDirection == GizmoOperateDirection.RightDown)
            {

                float imageCutShapeWProp = -1.0f;
                imageCutShapeWProp = scaleRatio.x > 1.0f ? 1 : -1;
                float imageCutShapeHProp = -1.0f;
                float imageModifyProp = -1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x),
                         Mathf.Abs(0.5f * deltaImageSize.y), 0);

                }
                else
                {
                    //说明剪裁过程中改变的方向
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                        , Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    //重新设置caluateProp
                    imageCutShapeHProp = 1.0f;
                    imageModifyProp = 1.0f;
                    if (_cuttingDragDirection == GizmoOperateDirection.Up || _cuttingDragDirection == GizmoOperateDirection.Left)
                    {
                        if (_cuttingDragDirection == GizmoOperateDirection.Left)
                        {
                            ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                           , Mathf.Abs(0.5f * deltaImageSize.y), 0);
                        }
                        else
                        {
                            ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x)
                            , Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                        }
                    }

                    if (_cuttingDragDirection == GizmoOperateDirection.LeftDown)
                    {
                        imageModifyProp = -1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                            , Mathf.Abs(0.5f * deltaImageSize.y), 0);
                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.RightUp)
                    {
                        imageCutShapeHProp = -1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x),
                           Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.RightDown || _cuttingDragDirection == GizmoOperateDirection.Down || _cuttingDragDirection == GizmoOperateDirection.Right)
                    {
                        imageCutShapeHProp = -1.0f;
                        imageModifyProp = -1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x),
                            Mathf.Abs(0.5f * deltaImageSize.y), 0);
                    }
                }
                shapeLocalPos.x = imageCutShapeHProp * 0.5f * (cutInstance.CutData.ImgoriginWidth - cutInstance.CutData.CutSize.x) * (scaleRatio.x - 1);
                shapeLocalPos.y = imageModifyProp * 0.5f * (cutInstance.CutData.ImgoriginHeight - cutInstance.CutData.CutSize.y) * (scaleRatio.y - 1);
            }
            if (_dragDirection == GizmoOperateDirection.RightUp)
            {

                float imageCutShapeWProp = -1.0f;
                imageCutShapeWProp = scaleRatio.x > 1.0f ? -1 : 1;
                float imageCutShapeHProp = -1.0f;
                float imageModifyProp = 1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(-Mathf.Abs(0.5f * deltaImageSize.x),
                         Mathf.Abs(0.5f * deltaImageSize.y), 0);

                }
                else
                {
                    //说明剪裁过程中改变的方向
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(-Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                        , Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    imageCutShapeHProp = 1.0f;
                    imageModifyProp = -1.0f;
                    if (_cuttingDragDirection == GizmoOperateDirection.Left || _cuttingDragDirection == GizmoOperateDirection.LeftUp || _cuttingDragDirection == GizmoOperateDirection.Up)
                    {
                        imageModifyProp = 1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(-Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                         , Mathf.Abs(0.5f * deltaImageSize.y), 0);
                    }

                    if (_cuttingDragDirection == GizmoOperateDirection.RightDown || _cuttingDragDirection == GizmoOperateDirection.Down || _cuttingDragDirection == GizmoOperateDirection.Right)
                    {
                        imageCutShapeHProp = -1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(-Mathf.Abs(0.5f * deltaImageSize.x),
                            Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    }

                }

                shapeLocalPos.x = imageCutShapeHProp * 0.5f * (cutInstance.CutData.ImgoriginWidth - cutInstance.CutData.CutSize.x) * (scaleRatio.x - 1);
                shapeLocalPos.y = imageModifyProp * 0.5f * (cutInstance.CutData.ImgoriginHeight - cutInstance.CutData.CutSize.y) * (scaleRatio.y - 1);
            }
            if (_dragDirection == GizmoOperateDirection.LeftDown)
            {

                float imageCutShapeWProp = -1.0f;
                imageCutShapeWProp = scaleRatio.x > 1.0f ? -1 : 1;
                float imageCutShapeHProp = 1.0f;
                float imageModifyProp = -1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x),
                         -Mathf.Abs(0.5f * deltaImageSize.y), 0);

                }
                else
                {
                    //说明剪裁过程中改变的方向
                    ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                        , -Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    imageCutShapeHProp = -1.0f;
                    imageModifyProp = 1.0f;
                    if (_cuttingDragDirection == GizmoOperateDirection.Left || _cuttingDragDirection == GizmoOperateDirection.LeftUp)
                    {
                        imageCutShapeHProp = 1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x),
                               -Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.RightDown || _cuttingDragDirection == GizmoOperateDirection.Down)
                    {
                        imageModifyProp = -1.0f;
                        ImageLocalPosition = imageCutShapeWProp * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x)
                            , -Mathf.Abs(0.5f * deltaImageSize.y), 0);
                    }
                   
                }
                shapeLocalPos.x = imageCutShapeHProp * 0.5f * (cutInstance.CutData.ImgoriginWidth - cutInstance.CutData.CutSize.x) * (scaleRatio.x - 1);
                shapeLocalPos.y = imageModifyProp * 0.5f * (cutInstance.CutData.ImgoriginHeight - cutInstance.CutData.CutSize.y) * (scaleRatio.y - 1);
            }

            // Left changes only the horizontal image offset, but it also writes the vertical frame
            // shift with a fixed negative sign.
            if (_dragDirection == GizmoOperateDirection.Left)
            {
                float addCutWidth = -1;
                addCutWidth = scaleRatio.x > 1.0f ? -1 : 1;
                float imageModifProp = 1.0f;
                float imageStateProp = -1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = addCutWidth * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x), 0, 0);

                }
                else
                {
                    ImageLocalPosition = addCutWidth * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x), 0, 0);
                    if (_cuttingDragDirection == GizmoOperateDirection.RightDown || _cuttingDragDirection == GizmoOperateDirection.Right || _cuttingDragDirection == GizmoOperateDirection.RightUp)
                    {
                        imageModifProp = -1.0f;
                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.LeftDown || _cuttingDragDirection == GizmoOperateDirection.Down || _cuttingDragDirection == GizmoOperateDirection.LeftUp)
                    {
                        ImageLocalPosition = addCutWidth * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x), 0, 0);
                    }
                }
                shapeLocalPos.x = imageModifProp * 0.5f * (cutInstance.CutData.ImgoriginWidth - cutInstance.CutData.CutSize.x) * (scaleRatio.x - 1);
                shapeLocalPos.y = imageStateProp * 0.5f * (cutInstance.CutData.ImgoriginHeight - cutInstance.CutData.CutSize.y) * (scaleRatio.y - 1);
            }
            if (_dragDirection == GizmoOperateDirection.Right)
            {
                float addCutWidth = -1;
                addCutWidth = scaleRatio.x > 1.0f ? 1 : -1;
                float imageModifProp = -1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = addCutWidth * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x), 0, 0);

                }
                else
                {
                    //说明剪裁过程中改变的方向
                    ImageLocalPosition = addCutWidth * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x - (scaleRatio.x - 1) * cutInstance.CutData.CutSize.x), 0, 0);
                    if (_cuttingDragDirection == GizmoOperateDirection.RightDown || _cuttingDragDirection == GizmoOperateDirection.Down || _cuttingDragDirection == GizmoOperateDirection.RightUp)
                    {
                        ImageLocalPosition = addCutWidth * new Vector3(Mathf.Abs(0.5f * deltaImageSize.x), 0, 0);
                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.LeftDown || _cuttingDragDirection == GizmoOperateDirection.Left || _cuttingDragDirection == GizmoOperateDirection.LeftUp)
                    {
                        imageModifProp = 1.0f;
                    }
                }
                shapeLocalPos.x = imageModifProp * 0.5f * (cutInstance.CutData.ImgoriginWidth - cutInstance.CutData.CutSize.x) * (scaleRatio.x - 1);
            }
            // Up and Down change only the vertical offset and the vertical frame shift.
            if (_dragDirection == GizmoOperateDirection.Up)
            {
                float addCutHeight = -1;
                addCutHeight = scaleRatio.y > 1.0f ? -1 : 1;
                float imageModifProp = 1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = addCutHeight * new Vector3(0, Mathf.Abs(0.5f * deltaImageSize.y), 0);

                }
                else
                {
                    ImageLocalPosition = addCutHeight * new Vector3(0, Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    if (_cuttingDragDirection == GizmoOperateDirection.RightUp || _cuttingDragDirection == GizmoOperateDirection.LeftUp)
                    {
                        ImageLocalPosition = addCutHeight * new Vector3(0, Mathf.Abs(0.5f * deltaImageSize.y), 0);

                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.Down || _cuttingDragDirection == GizmoOperateDirection.RightDown || _cuttingDragDirection == GizmoOperateDirection.LeftDown || _cuttingDragDirection == GizmoOperateDirection.Left)
                    {
                        imageModifProp = -1.0f;
                    }

                }
                shapeLocalPos.y = imageModifProp * 0.5f * (cutInstance.CutData.ImgoriginHeight - cutInstance.CutData.CutSize.y) * (scaleRatio.y - 1);
            }
            if (_dragDirection == GizmoOperateDirection.Down)
            {
                float addCutHeight = -1;
                addCutHeight = scaleRatio.y > 1.0f ? 1 : -1;

                float imageModifProp = -1.0f;
                if (_cuttingDragDirection == _dragDirection)
                {
                    ImageLocalPosition = addCutHeight * new Vector3(0, Mathf.Abs(0.5f * deltaImageSize.y), 0);

                }
                else
                {
                    ImageLocalPosition = addCutHeight * new Vector3(0, Mathf.Abs(0.5f * deltaImageSize.y - (scaleRatio.y - 1) * cutInstance.CutData.CutSize.y), 0);
                    if (_cuttingDragDirection == GizmoOperateDirection.RightDown || _cuttingDragDirection == GizmoOperateDirection.LeftDown)
                    {
                        ImageLocalPosition = addCutHeight * new Vector3(0, Mathf.Abs(0.5f * deltaImageSize.y), 0);

                    }
                    if (_cuttingDragDirection == GizmoOperateDirection.Up || _cuttingDragDirection == GizmoOperateDirection.LeftUp || _cuttingDragDirection == GizmoOperateDirection.RightUp || _cuttingDragDirection == GizmoOperateDirection.Left)
                    {
                        imageModifProp = 1.0f;
                    }

                }
                shapeLocalPos.y = imageModifProp * 0.5f * (cutInstance.CutData.ImgoriginHeight - cutInstance.CutData.CutSize.y) * (scaleRatio.y - 1);
            }

        }

        /// <summary>
        /// Scans the current page for an image item, matching CutImageID to the original cut id
        /// when isInit and the item id otherwise. Returns the first match or null.
        /// </summary>
        private ItemImageComp GetTransInfo(ImageCutInstance itemCutInstance, bool isInit = true)
        {
            ItemImageComp itemImage = null;
            if (itemCutInstance == null)
            {
                return itemImage;
            }
            List<BaseInstance> itemList = FileManager.Instance.CurrentFile.CurrentPage.ListItems;
            foreach (BaseInstance item in itemList)
            {
                if (item is ItemImageComp)
                {
                    if (isInit)
                    {
                        string imageOrignalCutId = ((item as ItemImageComp).itemDataImage as ItemDataImage).CutImageID;
                        if (imageOrignalCutId == itemCutInstance.CutData.ImgoriginCutId)
                        {
                            itemImage = item as ItemImageComp;
                            break;
                        }
                    }
                    else
                    {
                        if (item.Data.Id == itemCutInstance.CutData.ItemId)
                        {
                            itemImage = item as ItemImageComp;
                            break;
                        }
                    }
                }
            }
            return itemImage;
        }

        /// <summary>
        /// Places the shape at size.x and size.y, keeping z, and sets its size. A zero Rect is
        /// ignored, so a zero size at the origin is never applied.
        /// </summary>
        private void RefreshShapeSize(RectTransform shapeTrans, Rect size)
        {
            if (shapeTrans == null || size == Rect.zero) return;
            shapeTrans.localPosition = new Vector3(size.x, size.y,shapeTrans.localPosition.z);
            shapeTrans.sizeDelta = new Vector2(size.width, size.height);
        }

        /// <summary>
        /// Converts a minimum size in screen pixels into page-local units at the object's depth. It
        /// finds the depth along the camera's view axis and measures the distance between the first
        /// two frustum corners there. That distance is divided by the page's world scale and
        /// multiplied by limitSize / Screen.width. Example: distance 2, scale 0.002, limit 30 on a
        /// 1000-pixel screen gives 30. If no intersection is found, limitSize is returned
        /// unchanged.
        /// </summary>
        private float CaculateMiniSize(Transform objTras, float limitSize = 30.0f)
        {
            Vector3 crossPoint;
            Vector3 currentObjPositon = objTras.position;
            Transform camTrans = CameraManager.MainCamera.transform;
            float prop = limitSize;
            if (MathfHelper.CalPlaneLineIntersectPoint(camTrans.forward, camTrans.position
                , camTrans.forward, currentObjPositon, out crossPoint))
            {
                float depth = Vector3.Distance(crossPoint, currentObjPositon);
                var corners = Tools.GetCorners(camTrans, CameraManager.MainCamera.fieldOfView,
                      CameraManager.MainCamera.aspect,
                      depth);
                float pixelLength = Vector3.Distance(corners[0], corners[1]);//真实长度
                Vector3 pageLocalScale = new Vector3(0.00182f, 0.00182f, 0.00182f);
                PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
                if (page != null)
                    pageLocalScale = page.Root.transform.lossyScale;
                prop = pixelLength / pageLocalScale.x * prop / Screen.width;
            }
            return prop;
        }

        /// <summary>
        /// Builds the frame's new rect from its live position and size, then pulls back any edge
        /// dragged past the parent image before applying the crop ratio. parentHalf values are how
        /// far the frame may sit from the centre; they are clamped at 0 when the frame is larger
        /// than the image. Only the edges on the dragged side are checked.
        /// </summary>
        private Rect GetCutArea(Vector2 parentSizeDel, RectTransform selectObjTrans, ItemImgCutData cutData, Vector2 afterScale, GizmoOperateDirection dragDirection)
        {
            Rect afterScaleArea = Rect.zero;

            //实时拉伸后的屏幕长宽
            Vector2 shapeNewSize = selectObjTrans.sizeDelta;
            //获取父级对象约束的当前 left right width height
            float parentHalfWidth = 0.5f * (parentSizeDel.x - shapeNewSize.x);
            float parentHalfHeight = 0.5f * (parentSizeDel.y - shapeNewSize.y);

            if (parentHalfWidth < 0)
            {
                parentHalfWidth = 0;

            }
            if (parentHalfHeight < 0)
            {
                parentHalfHeight = 0;
            }
            //以左下角点临时处理
            //剪裁对象的云实时位置
            Vector3 afterSizePosition = selectObjTrans.localPosition;
            //修正原始点的剪裁区域
            afterScaleArea.x = afterSizePosition.x;
            afterScaleArea.y = afterSizePosition.y;
            afterScaleArea.width = shapeNewSize.x;
            afterScaleArea.height = shapeNewSize.y;

            //父级极限剪裁区域
            Vector3 rightdownMaxPointPosition = selectObjTrans.localPosition + new Vector3(parentHalfWidth, -parentHalfHeight, 0);

            Vector3 leftdownMaxPoint = new Vector3(rightdownMaxPointPosition.x, rightdownMaxPointPosition.y - shapeNewSize.y, rightdownMaxPointPosition.z);
            Vector3 rightdownMaxPoint = new Vector3(rightdownMaxPointPosition.x + shapeNewSize.x, rightdownMaxPointPosition.y - shapeNewSize.y, rightdownMaxPointPosition.z);
            Vector3 rightupMaxPoint = new Vector3(rightdownMaxPointPosition.x + shapeNewSize.x, rightdownMaxPointPosition.y, rightdownMaxPointPosition.z);

            Vector3 leftdownParentPoint = new Vector3(0, 0, 0);
            Vector3 leftupParentPoint = new Vector3(0, -parentSizeDel.y, rightdownMaxPointPosition.z);
            Vector3 rightupParentPoint = new Vector3(parentSizeDel.x, -leftdownParentPoint.y, rightdownMaxPointPosition.z);
            Vector3 rightdownParentPoint = new Vector3(parentSizeDel.x, 0, rightdownMaxPointPosition.z);

            //当方向为左
            if (dragDirection == GizmoOperateDirection.LeftDown || dragDirection == GizmoOperateDirection.Left
                                                                || dragDirection == GizmoOperateDirection.LeftUp)
            {
                //突破下边界
                if (leftdownMaxPoint.x < leftdownParentPoint.x)
                {
                    // Left overflow: the rect moves right by the overflow and loses twice that
                    // width.
                    float modifyWidth = leftdownParentPoint.x - leftdownMaxPoint.x;//[afterScale.x - beginhalfW*2,0] {(a,0]}
                    afterScaleArea.x += modifyWidth;
                    afterScaleArea.width -= 2 * modifyWidth;
                }
            }
            //当方向为下时
            if (dragDirection == GizmoOperateDirection.LeftDown || dragDirection == GizmoOperateDirection.Down
                                                                || dragDirection == GizmoOperateDirection.RightDown)
            {
                //突破下边界
                if (rightupMaxPoint.y > rightupParentPoint.y)
                {
                    float modifyHeight = -leftdownParentPoint.y + rightupMaxPoint.y;
                    afterScaleArea.y -= modifyHeight;
                    afterScaleArea.height-= 2 * modifyHeight;
                }
            }
            //当方向为右时
            if (dragDirection == GizmoOperateDirection.RightUp || dragDirection == GizmoOperateDirection.Right
                                                               || dragDirection == GizmoOperateDirection.RightDown)
            {
                //突破右边界
                if (rightdownMaxPoint.x > rightupParentPoint.x)
                {
                    // Right overflow: the centre moves half the overflow to the left and the width
                    // shrinks by the overflow.
                    float modifyWidth = rightdownMaxPoint.x - rightupParentPoint.x;
                    afterScaleArea.x = selectObjTrans.localPosition.x - 0.5f * modifyWidth;
                    afterScaleArea.width = shapeNewSize.x - modifyWidth;
                }
            }
            //当方向为上
            if (dragDirection == GizmoOperateDirection.LeftUp || dragDirection == GizmoOperateDirection.Up
                                                              || dragDirection == GizmoOperateDirection.RightUp)
            {
                //突破上边界
                if (leftdownMaxPoint.y < leftupParentPoint.y)
                {
                    // Top overflow: the centre moves up by half the overflow and the height
                    // shrinks by it.
                    float modifyHeight = -leftdownMaxPoint.y + leftupParentPoint.y;
                    afterScaleArea.y = selectObjTrans.localPosition.y + 0.5f * modifyHeight;
                    afterScaleArea.height = shapeNewSize.y - modifyHeight;
                }
            }
            //将剪裁区域的宽高控制在原始图片的宽高比或正方形范围内
            SetWidthHeightByProp(cutData, dragDirection,ref afterScaleArea);
            return afterScaleArea;
        }

        /// <summary>
        /// For scale crops on corner drags, fits the rect to the target ratio inside the current
        /// rect, then shifts it by half the removed size toward the dragged corner. Example:
        /// 200x100 at 4:3 becomes 133.3x100, shifted 33.3 on x. At 16:9, 150x100 first tries a
        /// width of 177.8, which is too wide, so it becomes 150x84.4. Edge drags and non-scale
        /// modes are left unchanged.
        /// </summary>
        private void SetWidthHeightByProp(ItemImgCutData cutData, GizmoOperateDirection dragDirection, ref Rect rectArea)
        {
            float ratio = -1;
            if (cutData.CutMode == ImageCutMode.Scale)
            {
                switch (cutData.CutProportion)
                {
                    case CutProportionType.Original:
                        {
                            ratio = cutData.ImgoriginWidth / cutData.ImgoriginHeight;
                            break;
                        }
                    case CutProportionType.Follow1_1:
                        {
                            ratio = 1;
                            break;
                        }
                    case CutProportionType.Follow4_3:
                        {
                            ratio = 4f / 3;
                            break;
                        }
                    case CutProportionType.Follow16_9:
                        {
                            ratio = 16f / 9;
                            break;
                        }
                    default:
                        {
                            ratio = -1.0f;
                            break;
                        }
                }
            }


            if (dragDirection == GizmoOperateDirection.RightDown || dragDirection == GizmoOperateDirection.LeftDown
             || dragDirection == GizmoOperateDirection.RightUp || dragDirection == GizmoOperateDirection.LeftUp)
            {
                if (ratio != -1.0f)
                {
                    float afterWidthShape = 0;
                    float afterHeigtShape = 0;
                    // The shorter side is kept, and the other side is derived from it with the
                    // ratio.
                    float minWidth = Mathf.Min(rectArea.width, rectArea.height);
                    if (rectArea.width > rectArea.height)
                    {
                        afterWidthShape = minWidth * ratio;
                        afterHeigtShape = minWidth;
                        if (afterWidthShape > rectArea.width)
                        {
                            afterWidthShape = rectArea.width;
                            afterHeigtShape = afterWidthShape * 1.0f / ratio;
                        }

                    }
                    else
                    {
                        afterWidthShape = minWidth;
                        afterHeigtShape = minWidth * 1.0f / ratio;
                    }
                    float changeWidth = rectArea.width - afterWidthShape;
                    float changeHeight = rectArea.height - afterHeigtShape;
                    // A left corner shifts x by plus half the removed width and a right corner by
                    // minus half; y does the same for up and down.
                    if (dragDirection == GizmoOperateDirection.LeftUp || dragDirection == GizmoOperateDirection.LeftDown)
                    {
                        rectArea.x += 0.5f * changeWidth;
                    }
                    else
                    {
                        rectArea.x -= 0.5f * changeWidth;
                    }
                    if (dragDirection == GizmoOperateDirection.LeftUp || dragDirection == GizmoOperateDirection.RightUp)
                    {
                        rectArea.y += 0.5f * changeHeight;
                    }
                    else
                    {
                        rectArea.y -= 0.5f * changeHeight;
                    }
                    rectArea.width = afterWidthShape;
                    rectArea.height = afterHeigtShape;
                }
            }

        }

        /// <summary>
        /// True only when the id is tracked in _cutInstances and the file has a page that contains
        /// that item.
        /// </summary>
        private bool IsFileContainItem(FileInstance file, string itemId)
        {
            bool result = false;
            BaseInstance item = null;
            if (_cutInstances.ContainsKey(itemId))
            {
                item = _cutInstances[itemId];
            }
            if (item != null)
            {
                PageInstance page = file.GetPageByItem(item);
                if (page != null)
                {
                    result = FileManager.Instance.ContainItem(page, item);

                }
            }
            return result;
        }

        /// <summary>
        /// Opens the undo record for a tracked item with a snapshot of the instance, where isInit
        /// marks a first cut. The frame-add record is opened too unless isRecordCutFrame is set.
        /// Untracked items get no record.
        /// </summary>
        private void OnStartRecordData(ImageCutInstance currentImageCutInstace, bool isInit = false, bool isRecordCutFrame = false)
        {
            if (currentImageCutInstace != null)
            {
                if (_cutInstances.ContainsKey(currentImageCutInstace.CutData.ItemId))
                {
                    if (_cutInstances[currentImageCutInstace.CutData.ItemId] != null)
                    {
                        ItemImageComp itemImage = _cutInstances[currentImageCutInstace.CutData.ItemId];
                        _imageCutUndoRedoOperation = new UndoRedoItemImageCut(itemImage, currentImageCutInstace, isInit);
                        //undoredo recordCutFrame
                        if (!isRecordCutFrame)
                        {
                            _imageCutFrameAddOperation = new UndoRedoCutFrameAdd(itemImage, currentImageCutInstace, isInit);
                        }
                    }
                }
            }
            else
            {
                Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:OnStartRecordData info: imageCutInstace is null ");
            }
        }

        /// <summary>
        /// On a non-undo confirm, increments MarkInstanceID. On the very first user or create
        /// confirm (counter 0), it first stamps the item's id as both CutImageID and the original
        /// cut id. Example: a first confirm leaves the counter at 1, with both ids equal to the
        /// item id.
        /// </summary>
        private void UpdateCutInstanceInfo(ImageCutInstance imageCutInstace, CutOperateType operateType, bool isUndoOperate)
        {
            if (imageCutInstace != null)
            {
                if (_cutInstances.ContainsKey(imageCutInstace.CutData.ItemId))
                {
                    if (_cutInstances[imageCutInstace.CutData.ItemId] != null)
                    {
                        //记录ImageData的OriId和CutId
                        ItemImageComp itemImage = _cutInstances[imageCutInstace.CutData.ItemId];
                        if (!isUndoOperate)
                        {
                            if ((operateType == CutOperateType.None || operateType == CutOperateType.Create) && imageCutInstace.CutData.MarkInstanceID == 0)
                            {
                                (itemImage.itemDataImage as ItemDataImage).CutImageID = itemImage.Data.Id;
                                imageCutInstace.CutData.ImgoriginCutId = itemImage.Data.Id;//避免合并失败  第一次裁剪更新第二次的属性
                            }
                            imageCutInstace.CutData.MarkInstanceID++;
                        }
                    }
                }
            }
            else
            {
                Debug.Log("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:UpdateCutInstanceInfo info: imageCutInstace is null ");

            }
        }

        //序列化保存数据（小心数据溢出）
        public string SerilizeSaveCutData(ItemCutSaveData cutData)
        {
            // Serializes the record with BinaryFormatter into memory and returns the stream's
            // buffer as Base64. The readers decode it through CutSaveDataBinder.
            string value = string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, cutData);
                ms.Seek(0, SeekOrigin.Begin);
                byte[] bytes = ms.GetBuffer();
                value = Convert.ToBase64String(bytes);
            }
            return value;
        }

        /// <summary>
        /// Clears CutImageData on the matching image of the current page. Returns false when no
        /// such image is found or its data is not ItemDataImage.
        /// </summary>
        public bool RemoveCutDataFromItem(ItemImgCutData cutData)
        {
            bool result = false;
            if (cutData != null)
            {
                List<BaseInstance> itemList = FileManager.Instance.CurrentFile.CurrentPage.ListItems;
                foreach (BaseInstance item in itemList)
                {
                    if (item is ItemImageComp)
                    {
                        ItemImageComp itemImage = item as ItemImageComp;
                        if (itemImage.Data.Id == cutData.ItemId)
                        {
                            ItemDataImage itemDataImage = itemImage.itemDataImage as ItemDataImage;
                            if (itemDataImage != null)
                            {
                                itemDataImage.CutImageData = string.Empty;
                                result = true;
                                break;
                            }

                        }
                    }
                }
            }




            return result;
        }

        /// <summary>
        /// Applies a crop read from an imported presentation. The cut data starts from the image's
        /// current state, with its stored width, height and current transform as originals. The
        /// given corner position becomes LocalPos through the inverse of the left-top formula in
        /// SaveCutData. ImgWidth and ImgoriginWidth both come from the stored width here, so the
        /// half-size terms cancel and LocalPos is cutImagePos with y negated.
        /// </summary>
        public void PPTXParseCutImage(ItemImageComp itemImage, Vector2 cutSize, Vector3 cutImagePos, ImageCutMode cutMode = ImageCutMode.Free, CutProportionType pType = CutProportionType.None, CutShapeBasicType shapeType = CutShapeBasicType.Shape_Stars)
        {
            if (itemImage != null)
            {
                ItemImgCutData imageCutData = SetImageCutData(itemImage, ImageCutMode.None);

                imageCutData.CutMode = cutMode;
                imageCutData.ImgoriginWidth = itemImage.itemDataImage.Width;
                imageCutData.ImgoriginHeight = itemImage.itemDataImage.Height;
                imageCutData.ImgOriSizeData = (itemImage.transformModel as RectTransform).sizeDelta;
                imageCutData.ImgoriginLocalPosition = (itemImage.transformModel as RectTransform).localPosition;
                imageCutData.ImgoriginLocalRot = (itemImage.transformModel as RectTransform).localEulerAngles;

                imageCutData.CutSize = cutSize;

                //记录的是左上角位置

                Vector2 leftTopPoint = Vector2.one;
                leftTopPoint.x = cutImagePos.x + (imageCutData.ImgWidth * 0.5f) - (imageCutData.ImgoriginWidth * 0.5f);
                leftTopPoint.y = -(imageCutData.ImgHeight * 0.5f) + (imageCutData.ImgoriginHeight * 0.5f) - (cutImagePos.y);
                imageCutData.LocalPos = leftTopPoint;
                CutImageForParse(itemImage, imageCutData);
            }
        }

        /// <summary>
        /// Replays a cut without user editing. It starts the cut, forces cut mode so ConfirmCut
        /// runs, seeds the scale size and position maps, and confirms with isParseCut.
        /// Dictionary.Add throws if the id already has an entry. Afterwards the saved post-scale
        /// size is applied to the image and its shape, the scale and drag deltas are accumulated,
        /// the drag is added to the position, and the collider is enabled.
        /// </summary>
        private bool CutImageForParse(ItemImageComp itemImage, ItemImgCutData cutData, CutOperateType operateType = CutOperateType.Create)
        {
            bool result = false;
            //剪裁图片操作 出发逻辑结果 cutInstance？
            ItemCutInvoke(cutData, itemImage, operateType);
            _isImageCutMode = true;
            // Zero vectors mean the record holds no value for these fields.
            if (cutData.AfaterImageScaleSize != Vector2.zero)
            {
                _diCutImageScaleSize.Add(cutData.ItemId, cutData.AfaterImageScaleSize);
            }
            if (cutData.AfaterImageScaleLocalPos != Vector2.zero)
            {
                _dicCutScaleImageOriPos.Add(cutData.ItemId, cutData.AfaterImageScaleLocalPos);
            }
            result = ConfirmCut(operateType, false, false, true);
            if (itemImage != null && itemImage.itemDataImage != null)
            {
                ItemDataImage itemImageData = itemImage.itemDataImage as ItemDataImage;
                if (itemImageData != null)
                {
                    RectTransform rect= itemImage.transformModel as RectTransform;
                    if (rect != null)
                    {
                        
                        // A zero AfaterScaleSize means the image was not scaled after its cut.
                        if (cutData.AfaterScaleSize != Vector2.zero)
                        {
                            rect.sizeDelta = new Vector2(cutData.AfaterScaleSize.x, cutData.AfaterScaleSize.y);
                            Transform shape = ExtensionMethod.FindDeepChild(itemImage.Root.transform, "Shape2D=" + itemImage.Data.Id);
                            if (shape == null)
                            {
                                shape = ExtensionMethod.FindDeepChild(itemImage.Root.transform, "Shape2D=" + itemImageData.CutImageID);
                            }
                            if (shape != null)
                            {
                                RectTransform shapeRect = shape as RectTransform;
                                shapeRect.sizeDelta = rect.sizeDelta;
                            }
                        }
                        if (_dicImageScalePosDeta.ContainsKey(itemImage.Data.Id))
                        {
                            _dicImageScalePosDeta[itemImage.Data.Id] += cutData.ImageScalePosDelta;
                        }
                        else
                        {
                            _dicImageScalePosDeta.Add(itemImage.Data.Id, cutData.ImageScalePosDelta);
                        }
                        if (cutData.AfaterDragPosDelta != Vector3.zero)
                        {
                            if (dicAfaterDragCutImagePosDelta.ContainsKey(itemImage.Data.Id))
                            {
                                dicAfaterDragCutImagePosDelta[itemImage.Data.Id] += cutData.AfaterDragPosDelta;

                            }
                            else
                            {
                                dicAfaterDragCutImagePosDelta.Add(itemImage.Data.Id, cutData.AfaterDragPosDelta);
                            }
                            rect.localPosition += new Vector3(cutData.AfaterDragPosDelta.x, cutData.AfaterDragPosDelta.y, cutData.AfaterDragPosDelta.z);

                        }

                    }
                }
            }
            if (itemImage != null)
            {
                SetImageBoxColliderState(itemImage.Root.transform, true);
            }
            return result;
        }

        /// <summary>
        /// Gets or adds a BoxCollider on the transform and enables it.
        /// </summary>
        private void SetImageBoxColliderState(Transform imageTrans, bool isShow)
        {
            if (imageTrans == null)
            {
                return;
            }
            BoxCollider imageCollider = imageTrans.GetOrAddComponent<BoxCollider>();
            if (imageCollider != null)
            {
                imageCollider.enabled = true;
            }
        }

        /// <summary>
        /// Decodes and deserializes the item's saved cut record, converts it, and then overrides
        /// id, resource file and transform with the live item's values. This binds data copied from
        /// another item to this one, and the counter restarts at 0. Any failure is logged and null
        /// is returned; a record that is not ItemCutSaveData fails the same way.
        /// </summary>
        private ItemImgCutData GetCutDataFromItem(ItemImageComp itemImage)
        {
            ItemImgCutData imageCutData = null;
            if (itemImage != null && itemImage.itemDataImage != null)
            {
                ItemDataImage itemImageData = itemImage.itemDataImage as ItemDataImage;
                if (itemImageData != null && itemImageData.CutImageData != string.Empty)
                {
                    try
                    {
                        byte[] postData = Convert.FromBase64String(itemImageData.CutImageData);
                        using (MemoryStream ms = new MemoryStream(postData))
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Binder = new CutSaveDataBinder();
                            ItemCutSaveData cutData = bf.Deserialize(ms) as ItemCutSaveData;
                            imageCutData = ParseCutData(cutData);
                            imageCutData.ItemId = itemImage.Data.Id;
                            imageCutData.ResFile = itemImage.ImageFile;
                            imageCutData.TransModel = itemImage.transformModel;

                            imageCutData.MarkInstanceID = 0;
                            imageCutData.IsNewCreateElementCut = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(string.Format("## Uni Output ## module:3DPPTEditor cls:ImageCutEditController func:GetCutDataFromItem info: " + ex, 0));
                    }
                }
            }
            return imageCutData;
        }

        /// <summary>
        /// Puts the image back to its pre-cut geometry (size, anchored position, rotation) and
        /// writes the same originals into the item's data, so the replayed cut starts from the
        /// uncropped image. Returns false when the item has no cut data or its transform is not a
        /// RectTransform.
        /// </summary>
        private bool SetOriImageInfo(ItemImageComp itemImage, ItemImgCutData cutData)
        {
            bool result = false;
            ItemDataImage itemImageData = itemImage.itemDataImage as ItemDataImage;
            if (itemImageData != null && itemImageData.CutImageData != string.Empty)
            {
                RectTransform rectTrans = itemImage.transformModel as RectTransform;

                if (rectTrans != null)
                {
                    rectTrans.sizeDelta = cutData.ImgOriSizeData;
                    rectTrans.anchoredPosition3D = cutData.ImgoriginLocalPosition;
                    rectTrans.localRotation = Quaternion.Euler(cutData.ImgoriginLocalRot);
                    itemImage.itemDataImage.Width = cutData.ImgoriginWidth;
                    itemImage.itemDataImage.Height = cutData.ImgoriginHeight;
                    itemImage.itemDataImage.LocalPosition = cutData.ImgoriginLocalPosition;
                    itemImage.itemDataImage.LocalRotation = cutData.ImgoriginLocalRot;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Stores the confirmed cut on the tracked item. On exit or parse, the stored record may
        /// replace cutData first. The full record is serialized into CutImageData, and a compact
        /// left-top and size record goes into SaveAsCutImageData. Returns true when CutImageData
        /// ends up non-empty; an untracked id returns false.
        /// </summary>
        private bool WriteCutDataToItem(ItemImgCutData cutData, bool isExit = false, bool isParseCut = false)
        {
            bool result = false;
            if (cutData != null)
            {
                foreach (KeyValuePair<string, ItemImageComp> kv in _cutInstances)
                {

                    if (kv.Key == cutData.ItemId)
                    {
                        ItemDataImage itemImageData = _cutInstances[cutData.ItemId].itemDataImage as ItemDataImage;
                        if (itemImageData != null)
                        {
                            //恢复剪裁前的数据到新一轮的裁剪数据中，也需要在instance中恢复
                            if (isExit || isParseCut)
                            {
                                ReviseScaleData(itemImageData, ref cutData);
                            }
                            ItemCutSaveData saveData = SaveCutData(cutData);
                            // This overload builds the compact record from the full one just made.
                            itemImageData.SaveAsCutImageData = SaveCutData(saveData);
                            itemImageData.CutImageData = SerilizeSaveCutData(saveData);

                            if (itemImageData.CutImageData != string.Empty)
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }
        //比例裁剪来回剪裁后丢失问题解决,再次进入剪裁需要重复记录数据
        private void ReviseScaleData(ItemDataImage imageData, ref ItemImgCutData cutSaveData)
        {
            // Replaces cutData with the stored record in two cases: cutData has no scale or drag
            // result while the stored record has both, or cutData's post-scale size equals the
            // stored one. Items without a stored record are left alone.
            if (imageData.CutImageData != string.Empty)
            {
                byte[] postData = Convert.FromBase64String(imageData.CutImageData);
                using (MemoryStream ms = new MemoryStream(postData))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new CutSaveDataBinder();
                    ItemCutSaveData itemCutSaveData = bf.Deserialize(ms) as ItemCutSaveData;
                    if (cutSaveData.AfaterScaleSize == Vector2.zero && cutSaveData.AfaterDragPosDelta == Vector3.zero)
                    {
                        if (itemCutSaveData.AfaterScaleSize != CutFloat2.zero && itemCutSaveData.AfaterDragPosDelta != CutFloat3.zero)
                        {
                            
                            cutSaveData = ParseCutData(itemCutSaveData);
                        }
                    }
                    Vector2 scaleSize = new Vector2(itemCutSaveData.AfaterScaleSize.x, itemCutSaveData.AfaterScaleSize.y);
                    if(cutSaveData.AfaterScaleSize == scaleSize) //修复cutSaveData.AfaterScaleSize
                    {
                       
                        cutSaveData = ParseCutData(itemCutSaveData);
                    }
                  
                }
            }
        }

        /// <summary>
        /// Turns a full record into the compact one: shape type name, the frame's left-top corner
        /// relative to the original image's corner with y flipped, and the cut size. Values within
        /// PRECISION of zero are snapped to 0. Example: LocalPos.x 10, ImgWidth 100 and
        /// ImgoriginWidth 200 give 10 - 50 + 100 = 60.
        /// </summary>
        private CutImageSaveData SaveCutData(ItemCutSaveData cutData)
        {

            CutImageSaveData saveData = new CutImageSaveData();
            if (cutData != null)
            {
                Vector2 leftTopPoint = Vector2.one;
                leftTopPoint.x = cutData.LocalPos.x - (cutData.ImgWidth * 0.5f) + (cutData.ImgoriginWidth * 0.5f);
                leftTopPoint.y = -(cutData.LocalPos.y) - (cutData.ImgHeight * 0.5f) + (cutData.ImgoriginHeight * 0.5f);
                if (Math.Abs(leftTopPoint.x) < PRECISION)
                {
                    leftTopPoint.x = 0;
                }
                if (Math.Abs(leftTopPoint.y) < PRECISION)
                {
                    leftTopPoint.y = 0;
                }
                saveData.type = cutData.CutShapeId.ToString();
                saveData.x = leftTopPoint.x;
                saveData.y = leftTopPoint.y;//保存左上角位置
                saveData.width = cutData.ImgWidth;
                saveData.height = cutData.ImgHeight;
            }
            return saveData;
        }
        //数据保存 copy current job Data
        private ItemCutSaveData SaveCutData(ItemImgCutData cutData)
        {
            // Copies the cut data into the serializable ItemCutSaveData, with CutFloat2/CutFloat3
            // in place of Unity vectors; only x and y are kept from ImgLocalPosition and
            // ImgSizeData. TransModel and ResFile are not stored, which is why GetCutDataFromItem
            // refills them.
            ItemCutSaveData saveData = new ItemCutSaveData();

            //origin image data
            saveData.ImgoriginWidth = cutData.ImgoriginWidth;
            saveData.ImgoriginHeight = cutData.ImgoriginHeight;
            saveData.ImgoriginLocalPosition = new CutFloat3(cutData.ImgoriginLocalPosition.x, cutData.ImgoriginLocalPosition.y, cutData.ImgoriginLocalPosition.z);
            saveData.ImgoriginLocalRot = new CutFloat3(cutData.ImgoriginLocalRot.x, cutData.ImgoriginLocalRot.y, cutData.ImgoriginLocalRot.z);
            saveData.ImgoriginCutId = cutData.ImgoriginCutId;
            saveData.ImgOriSizeData = new CutFloat2(cutData.ImgOriSizeData.x, cutData.ImgOriSizeData.y);

            //current image data
            saveData.ImgWidth = cutData.ImgWidth;
            saveData.ImgHeight = cutData.ImgHeight;
            saveData.ImgSizeData = new CutFloat2(cutData.ImgSizeData.x, cutData.ImgSizeData.y);
            saveData.ImgLocalPosition = new CutFloat2(cutData.ImgLocalPosition.x, cutData.ImgLocalPosition.y);
            saveData.ItemId = cutData.ItemId;
            //current cut data
            saveData.CutImageConvertSize = new CutFloat2(cutData.CutImageConvertSize.x, cutData.CutImageConvertSize.y);
            saveData.CutSize = new CutFloat2(cutData.CutSize.x, cutData.CutSize.y);
            saveData.IsFrameExist = cutData.IsFrameExist;
            saveData.LocalPos = new CutFloat3(cutData.LocalPos.x, cutData.LocalPos.y, cutData.LocalPos.z);
            saveData.CutMode = cutData.CutMode;
            saveData.CutProportion = cutData.CutProportion;
            saveData.CutShapeId = cutData.CutShapeId;
            saveData.ContentType = cutData.ContentType;
            saveData.MarkInstanceID = cutData.MarkInstanceID;

            //image result  比例剪裁 Modify
            //保存裁剪后的图片大小 因为在比例剪裁不能直接获取原始大小和imageitem大小一至
            saveData.ImageScalePosDelta = new CutFloat2(cutData.ImageScalePosDelta.x, cutData.ImageScalePosDelta.y);
            saveData.AfaterScaleSize = new CutFloat2(cutData.AfaterScaleSize.x, cutData.AfaterScaleSize.y);
            saveData.AfaterDragPosDelta = new CutFloat3(cutData.AfaterDragPosDelta.x, cutData.AfaterDragPosDelta.y, cutData.AfaterDragPosDelta.z);
            saveData.ScreenItemSize = new CutFloat2(cutData.ScreenItemSize.x, cutData.ScreenItemSize.y);
            return saveData;
        }

        private ItemImgCutData ParseCutData(ItemCutSaveData saveData)
        {
            // Inverse of the full SaveCutData. AfaterImageScaleSize and AfaterImageScaleLocalPos
            // are not in the record. They come from this controller's maps keyed by the original
            // cut id, so they are filled only while those entries still exist.
            ItemImgCutData cutData = new ItemImgCutData();
            //origin image data
            cutData.ImgoriginWidth = saveData.ImgoriginWidth;
            cutData.ImgoriginHeight = saveData.ImgoriginHeight;
            cutData.ImgoriginLocalPosition = new Vector3(saveData.ImgoriginLocalPosition.x, saveData.ImgoriginLocalPosition.y, saveData.ImgoriginLocalPosition.z);
            cutData.ImgoriginLocalRot = new Vector3(saveData.ImgoriginLocalRot.x, saveData.ImgoriginLocalRot.y, saveData.ImgoriginLocalRot.z);
            cutData.ImgoriginCutId = saveData.ImgoriginCutId;
            cutData.ImgOriSizeData = new Vector2(saveData.ImgOriSizeData.x, saveData.ImgOriSizeData.y);
            //current image data
            cutData.ImgWidth = saveData.ImgWidth;
            cutData.ImgHeight = saveData.ImgHeight;
            cutData.ImgSizeData = new Vector3(saveData.ImgSizeData.x, saveData.ImgSizeData.y);
            cutData.ImgLocalPosition = new Vector2(saveData.ImgLocalPosition.x, saveData.ImgLocalPosition.y);
            cutData.ItemId = saveData.ItemId;
            //current cut data
            cutData.CutSize = new Vector2(saveData.CutSize.x, saveData.CutSize.y);
            cutData.CutImageConvertSize = new Vector2(saveData.CutImageConvertSize.x, saveData.CutImageConvertSize.y);
            cutData.IsFrameExist = saveData.IsFrameExist;
            cutData.LocalPos = new Vector3(saveData.LocalPos.x, saveData.LocalPos.y, saveData.LocalPos.z);
            cutData.CutMode = saveData.CutMode;
            cutData.CutProportion = saveData.CutProportion;
            cutData.CutShapeId = saveData.CutShapeId;
            cutData.ContentType = saveData.ContentType;
            cutData.MarkInstanceID = saveData.MarkInstanceID;
            if (_diCutImageScaleSize.ContainsKey(cutData.ImgoriginCutId))
            {
                cutData.AfaterImageScaleSize = new Vector2(_diCutImageScaleSize[cutData.ImgoriginCutId].x, _diCutImageScaleSize[cutData.ImgoriginCutId].y);
            }
            if (_dicCutScaleImageOriPos.ContainsKey(cutData.ImgoriginCutId))
            {
                cutData.AfaterImageScaleLocalPos = new Vector2(_dicCutScaleImageOriPos[cutData.ImgoriginCutId].x, _dicCutScaleImageOriPos[cutData.ImgoriginCutId].y);
            }
            //image result
            cutData.ImageScalePosDelta = new Vector2(saveData.ImageScalePosDelta.x, saveData.ImageScalePosDelta.y);
            cutData.AfaterScaleSize = new Vector2(saveData.AfaterScaleSize.x, saveData.AfaterScaleSize.y);
            cutData.AfaterDragPosDelta = new Vector3(saveData.AfaterDragPosDelta.x, saveData.AfaterDragPosDelta.y, saveData.AfaterDragPosDelta.z);
            // The stored ScreenItemSize can be null; the field then keeps its default.
            if (saveData.ScreenItemSize != null)
            {
                cutData.ScreenItemSize = new Vector2(saveData.ScreenItemSize.x, saveData.ScreenItemSize.y);
            }
            return cutData;
        }
        #endregion

        //剪裁存档数据只包含本程序集的类型、基础类型和枚举
        private sealed class CutSaveDataBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves a serialized type name and accepts it only if it comes from
            /// ItemCutSaveData's assembly or is a primitive, an enum or string. Anything else,
            /// including names that cannot be resolved, throws SerializationException and stops
            /// deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && (type.Assembly == typeof(ItemCutSaveData).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string)))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in cut data: " + typeName);
            }
        }

        /// <summary>
        /// Origin of a cut call: None is a user request, Create a cut rebuilt from parsed data,
        /// Undo and Redo come from history, and ExitUndo replays the last confirmed cut when
        /// leaving. ConfirmCut pushes undo records only for None, and Undo or ExitUndo never
        /// advance MarkInstanceID or the rank list.
        /// </summary>
        public enum CutOperateType
        {
            None,
            Create,
            Undo,
            Redo,
            ExitUndo
        }
    }
}
