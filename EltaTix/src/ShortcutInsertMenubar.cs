/*
 * Builds the insert toolbar for text, images, audio, video, shapes and 3D models, and keeps those
 * buttons interactable only while a current file with a current page exists. Awake subscribes to
 * file, page, state and insert-completion events, and OnDestroy removes the same eight handlers.
 * Picker buttons pass the chosen path to inserters resolved from the Autofac container, and their
 * completion callbacks switch to FormatMenuBar and show the matching child bar. A shape choice
 * starts a drag-to-create session held in _dragCreateShape, with cross cursors queued. That
 * session ends when creation finishes or is cancelled, when an unrelated item is added, or on any
 * state transition. BrushEventArgs at the end carries two flags.
 */
using UnityEngine;
using PriviZo.FlyingText3D;
using PriviZo.MediaComponent;
using UnityEngine.UI;
using GalroRo;
using SylaTec;
using EltaTix.ImportItem;

namespace EltaTix
{
    /// <summary>
    /// Insert menu bar built on MenuBarBase; its buttons are looked up by child path in
    /// OnInitialise rather than assigned in the inspector.
    /// </summary>
    internal class ShortcutInsertMenubar : MenuBarBase
    {

        /// <summary>
        /// The single pending drag-to-create shape session, or null when none is running. It is set
        /// only in OnShapeStateChange and cleared only in ReleaseDragCreateShape.
        /// </summary>
        private DragCreateShape _dragCreateShape = null;
        private UnityEngine.UI.Button btnInsertText;
        private UnityEngine.UI.Button btnMoreText;
        private UnityEngine.UI.Button btnInsertImage;
        private UnityEngine.UI.Button btnMoreImage;
        private UnityEngine.UI.Button btnInsertVideo;
        private UnityEngine.UI.Button btnInsertAudio;
        private UnityEngine.UI.Button btnInsertShape;
        private UnityEngine.UI.Button btnInsert3DModel;
        private UnityEngine.UI.Button btnMoreModel;
        /// <summary>
        /// Label under the more-model button. SetLanguage tests it before use, so a missing label
        /// only skips the text update.
        /// </summary>
        private UnityEngine.UI.Text text3DModel;

        /// <summary>
        /// Every Find path here must exist under this transform, because the result is dereferenced
        /// at once. Each insert group's parent object is hidden when ModuleUIManager reports its
        /// item key inactive.
        /// </summary>
        protected override void OnInitialise()
        {
            base.OnInitialise();
            btnInsertText = transform.Find("InsertText/BtnInsertText").GetComponent<Button>();
            btnInsertText.onClick.AddListener(OnBtnInsertTextClick);
            btnMoreText = transform.Find("InsertText/BtnMoreText").GetComponent<Button>();
            btnMoreText.onClick.AddListener(OnBtnMoreTextClick);

            // Hides the whole InsertText parent, so the insert and more-text buttons disappear
            // together.
            btnInsertText.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnInsertText"));

            btnInsertImage = transform.Find("InsertImage/BtnInsertImage").GetComponent<Button>();
            btnInsertImage.onClick.AddListener(OnBtnInsertImageClick);
            btnInsertImage?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnInsertImage"));

            // The more-image button has no visibility check of its own; it follows its InsertImage
            // parent, which was set just above.
            btnMoreImage = transform.Find("InsertImage/BtnMoreImage").GetComponent<Button>();
            btnMoreImage.onClick.AddListener(OnBtnMoreImageClick);

            btnInsertAudio = transform.Find("InsertAudio/BtnInsertAudio").GetComponent<Button>();
            btnInsertAudio.onClick.AddListener(OnBtnInsertAudioClick);
            btnInsertAudio?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnInsertAudio"));

            // The child path spelling must match the hierarchy exactly, or Find returns null.
            btnInsertVideo = transform.Find("InsertVedio/BtnInsertVedio").GetComponent<Button>();
            btnInsertVideo.onClick.AddListener(OnBtnInsertVideoClick);
            btnInsertVideo?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnInsertVideo"));

            btnInsertShape = transform.Find("InsertShape/BtnInsertShape").GetComponent<Button>();
            btnInsertShape.onClick.AddListener(OnBtnInsertShapeClick);
            btnInsertShape.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnInsertShape"));

            btnInsert3DModel = transform.Find("ThreeModelResources/BtnModelResources").GetComponent<Button>();
            btnInsert3DModel?.onClick.AddListener(OnBtnInsert3DModelClick);

            btnMoreModel = transform.Find("ThreeModelResources/BtnMoreModel").GetComponent<Button>();
            text3DModel = TransformHelper.FindComponent<Text>(transform, "ThreeModelResources/BtnMoreModel/Text");

            btnMoreModel?.onClick.AddListener(OnBtnMoreModelClick);

            // Both model buttons share one hover tip here, while the other buttons receive theirs
            // in SetLanguage.
            MouseHoverTip.AddMouseHoverTip(btnInsert3DModel.gameObject, MultiLanguageDef.TIP_BtnModelResources, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnMoreModel.gameObject, MultiLanguageDef.TIP_BtnModelResources, TextAnchor.MiddleLeft, true);
            btnInsert3DModel?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("Insert3DModelResources"));

            // With no open file or page at startup, every insert button starts disabled. The
            // file-switch and page-switch handlers enable them later.
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
            {
                SetInsertinteractable(false);
            }
        }

        /// <summary>
        /// The inserters are resolved from the container. OnDestroy resolves them again to
        /// unsubscribe, so the handlers are removed only if Resolve yields the same instances that
        /// were subscribed here.
        /// </summary>
        private void Awake()
        {
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
            FileManager.Instance.OnItemAdded += OnItemAdded;
            FileManager.Instance.OnFileCloseStart += Instance_OnFileCloseStart;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;

            var itemViedo_ = Autofac.ResolutionExtensions.Resolve<InsertItemVideo>(Autofac.DependencyInjection.Container);
            itemViedo_.OnInsertVideoEnd += OnVideoInsert;

            var itemAudio = Autofac.ResolutionExtensions.Resolve<InsertItemAudio>(Autofac.DependencyInjection.Container);
            itemAudio.OnInsertAudioEnd += OnAudioInsert;
            var importItemModel = Autofac.ResolutionExtensions.Resolve<ImportItemModel>(Autofac.DependencyInjection.Container);
            importItemModel.OnModelSureEvent += On3DmodelAgainSure;
        }
        /// <summary>
        /// Mirrors Awake handler for handler. It also closes the shape dialog that
        /// OnBtnInsertShapeClick may have left open.
        /// </summary>
        private void OnDestroy()
        {
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
            FileManager.Instance.OnItemAdded -= OnItemAdded;
            FileManager.Instance.OnFileCloseStart -= Instance_OnFileCloseStart;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;
            var itemViedo_ = Autofac.ResolutionExtensions.Resolve<InsertItemVideo>(Autofac.DependencyInjection.Container);
            itemViedo_.OnInsertVideoEnd -= OnVideoInsert;

            var itemAudio = Autofac.ResolutionExtensions.Resolve<InsertItemAudio>(Autofac.DependencyInjection.Container);
            itemAudio.OnInsertAudioEnd -= OnAudioInsert;
            var importItemModel = Autofac.ResolutionExtensions.Resolve<ImportItemModel>(Autofac.DependencyInjection.Container);
            importItemModel.OnModelSureEvent -= On3DmodelAgainSure;

            UIManager.Instance.Close<DlgGeometryView>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// Hiding the bar also closes any open shape dialog.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            UIManager.Instance.Close<DlgGeometryView>();
        }

        /// <summary>
        /// Only a close of the current file disables the buttons; closing a background file leaves
        /// them unchanged.
        /// </summary>
        private void Instance_OnFileCloseStart(object sender, FileCloseEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                SetInsertinteractable(false);
            }
        }

        /// <summary>
        /// Page switches in files other than the current one are ignored.
        /// </summary>
        private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                SetInsertinteractable(FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null);
            }
        }

        /// <summary>
        /// Recomputes the enabled state for whichever file is current after the switch, including
        /// no file at all.
        /// </summary>
        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            SetInsertinteractable(FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null);
        }

        /// <summary>
        /// Unlike the picker handlers, this does not check for a current page itself. It relies on
        /// SetInsertinteractable having disabled the button when no page exists.
        /// </summary>
        private void OnBtnInsertTextClick()
        {
            Text3DUtility.CreateTextByDirection(TextDirection.Horizontal);
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_TextClick]);
        }

        /// <summary>
        /// Anchors the more-text dialog under the button. GetWorldCorners fills bottom-left first,
        /// and that corner is converted to screen pixels, whose origin is bottom-left.
        /// </summary>
        private void OnBtnMoreTextClick()
        {
            Vector3[] cornerCoords = new Vector3[4];
            (btnMoreText.transform as RectTransform).GetWorldCorners(cornerCoords);
            Vector2 position = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, cornerCoords[0]);
            // Turns the y value into a negative offset from the top edge with a 2 px gap. For
            // example, on a 1080 px screen a corner at y = 1000 gives 1000 - 1082 = -82.
            position.y -= Screen.height + 2;
            DlgMoreText dlgMoreText = UIManager.Instance.Open<DlgMoreText>();
            dlgMoreText.SetAnchorPosition(position);
        }

        /// <summary>
        /// With no current page, nothing happens and no statistic is sent. A cancelled picker
        /// returns an empty path, which skips Insert but still records the click.
        /// </summary>
        private void OnBtnInsertVideoClick()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                string filter = FileExtendHelper.Instance.GetVideoFilter();
                string file = FilePickerUtility.OpenFilePicker(filter);

                if (!string.IsNullOrEmpty(file))
                {
                    var itemViedo_ = Autofac.ResolutionExtensions.Resolve<InsertItemVideo>(Autofac.DependencyInjection.Container);
                    itemViedo_.Insert(file);
                }
                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_VideoClick]);
            }
        }

        /// <summary>
        /// Runs when InsertItemVideo raises OnInsertVideoEnd. The menu switch happens only if the
        /// VideoMenuBar item is active, and SwitchToMenuBar may return null.
        /// </summary>
        private void OnVideoInsert(ItemVideo itemVideo)
        {
            if (ModuleUIManager.Instance.IsItemActive("VideoMenuBar"))
            {
                FormatMenuBar formatMenuBar = SwitchToMenuBar<FormatMenuBar>();
                if (formatMenuBar != null)
                {
                    formatMenuBar.ShowChildMenuBar<VideoMenuBar>();
                }
            }
        }

        /// <summary>
        /// Same flow as the video handler: current page required, empty path skips the insert, and
        /// the statistic is recorded either way.
        /// </summary>
        private void OnBtnInsertAudioClick()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                string filter = FileExtendHelper.Instance.GetAudioFilter();
                string file = FilePickerUtility.OpenFilePicker(filter);

                if (!string.IsNullOrEmpty(file))
                {
                    var inserItemAudio = Autofac.ResolutionExtensions.Resolve<InsertItemAudio>(Autofac.DependencyInjection.Container);
                    inserItemAudio.Insert(file);
                }
                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_AudioClick]);
            }
        }

        /// <summary>
        /// Audio counterpart of OnVideoInsert, gated on the AudioMenuBar item.
        /// </summary>
        private void OnAudioInsert(ItemAudio itemAudio)
        {
            if (ModuleUIManager.Instance.IsItemActive("AudioMenuBar"))
            {
                FormatMenuBar formatMenuBar = SwitchToMenuBar<FormatMenuBar>();
                if (formatMenuBar != null)
                {
                    formatMenuBar.ShowChildMenuBar<AudioMenuBar>();
                }
            }
        }

        /// <summary>
        /// The dialog's insert event reuses the direct image handler, so both paths go through the
        /// same picker. The dialog is positioned against btnMoreImage's rect.
        /// </summary>
        private void OnBtnMoreImageClick()
        {
            var view = UIManager.Instance.Open<DlgMoreImage>();
            view.onInsertImageClickEvent += OnBtnInsertImageClick;
            view.onCreatePhotoWallFinishEvent += onCreatePhotoWallFinish;
            view.SetPosByRect(btnMoreImage.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Subscribes onCreateImageFinish before calling Insert, so the completion callback is
        /// attached when creation finishes. The callback removes itself afterwards.
        /// </summary>
        private void OnBtnInsertImageClick()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                string filter = FileExtendHelper.Instance.GetImageFilter();
                string file = FilePickerUtility.OpenFilePicker(filter);

                if (!string.IsNullOrEmpty(file))
                {
                    var itemImage = Autofac.ResolutionExtensions.Resolve<InsertItemImage>(Autofac.DependencyInjection.Container);
                    itemImage.onCreateImageFinishEvent += onCreateImageFinish;
                    Autofac.ResolutionExtensions.Resolve<InsertItemImage>(Autofac.DependencyInjection.Container).Insert(file, null);
                }
                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_ImageClick]);
            }
        }

        /// <summary>
        /// Unsubscribes first, so each subscription made in OnBtnInsertImageClick handles exactly
        /// one completion. The menu switch does not depend on the success flag.
        /// </summary>
        private void onCreateImageFinish(bool success)
        {
            var itemImage = Autofac.ResolutionExtensions.Resolve<InsertItemImage>(Autofac.DependencyInjection.Container);
            itemImage.onCreateImageFinishEvent -= onCreateImageFinish;
            if (ModuleUIManager.Instance.IsItemActive("ImageMenuBar"))
            {
                FormatMenuBar formatMenuBar = SwitchToMenuBar<FormatMenuBar>();
                if (formatMenuBar != null)
                {
                    formatMenuBar.ShowChildMenuBar<ImageMenuBar>();
                }
            }
        }

        /// <summary>
        /// Unlike the other completion handlers, this one shows PhotoWallBar without consulting
        /// ModuleUIManager.
        /// </summary>
        private void onCreatePhotoWallFinish()
        {
            FormatMenuBar formatMenuBar = SwitchToMenuBar<FormatMenuBar>();
            if (formatMenuBar != null)
            {
                formatMenuBar.ShowChildMenuBar<PhotoWallBar>();
            }
        }

        /// <summary>
        /// Opens the shape picker anchored to the shape button with Rectangle as the basic type.
        /// Selections come back through OnShapeStateChange.
        /// </summary>
        private void OnBtnInsertShapeClick()
        {
            DlgGeometryView.OpenShapeViewPanel(btnInsertShape.transform as RectTransform, true, PriviZo.ShapeComponent.ShapeBasicType.Rectangle, OnShapeStateChange);
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_ShapeClick]);
        }
        /// <summary>
        /// Only the Set state starts a session, and only while a page exists. Any earlier session
        /// is released first, so at most one DragCreateShape and one set of cross cursors exist at
        /// a time.
        /// </summary>
        private void OnShapeStateChange(PriviZo.ShapeComponent.Shape shape, DlgGeometryView.State state)
        {
            if (state == DlgGeometryView.State.Set)
            {
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    ReleaseDragCreateShape();

                    _dragCreateShape = new DragCreateShape();
                    _dragCreateShape.Init(shape);
                    _dragCreateShape.onMouseDownAction += OnMouseDownDragShape;
                    _dragCreateShape.onEndCreateShape += OnDragCreateShapeEnd;
                    _dragCreateShape.onCancel += OnCancelDragCreateShape;

                    // Queues a priority-50 cross bound to this object. While over UI,
                    // enterUIAction reports Arrow instead.
                    CursorSystem.CursorManager.Enqueue(new CursorSystem.CursorInfo()
                    {
                        cursorStyle = CursorSystem.CursorStyle.Cross,
                        bindObj = this.gameObject,
                        priority = 50,
                        enterUIAction = OnCreateShapeMouseEnterUI,
                    });
                }
            }
        }

        /// <summary>
        /// Always reports Arrow as the style and returns true.
        /// </summary>
        private bool OnCreateShapeMouseEnterUI(out CursorSystem.CursorStyle cursorStyle)
        {
            cursorStyle = CursorSystem.CursorStyle.Arrow;
            return true;
        }

        /// <summary>
        /// Releases the session and its cursors before anything else. A null item skips
        /// registration and the menu switch.
        /// </summary>
        private void OnDragCreateShapeEnd(PriviZo.ShapeComponent.ItemShape2D itemShape2D)
        {
            ReleaseDragCreateShape();
            if (itemShape2D != null)
            {
                itemShape2D.SyncData();
                // Registers the new shape with the current file and page. This reads CurrentFile
                // and CurrentPage without a null check, so they must still be set when the drag
                // ends.
                Autofac.ResolutionExtensions.Resolve<ArtificialOperationItem>(Autofac.DependencyInjection.Container).OnAddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, itemShape2D);

                SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                FormatMenuBar formatMenuBar = SwitchToMenuBar<FormatMenuBar>();
                if (formatMenuBar != null)
                {
                    formatMenuBar.ShowChildMenuBar<ShapeMenuBar>();
                }
            }
        }

        private void OnCancelDragCreateShape()
        {
            ReleaseDragCreateShape();
        }

        /// <summary>
        /// On the first press, the small cross is swapped for a priority-51 big cross.
        /// ReleaseDragCreateShape removes both.
        /// </summary>
        private void OnMouseDownDragShape()
        {
            CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Cross);
            CursorSystem.CursorManager.Enqueue(new CursorSystem.CursorInfo()
            {
                cursorStyle = CursorSystem.CursorStyle.Cross_big,
                bindObj = this.gameObject,
                priority = 51,
            });
        }

        /// <summary>
        /// Dequeues both cursor styles whether or not a session exists, so it can be called when no
        /// session is running. The null check only guards Release.
        /// </summary>
        private void ReleaseDragCreateShape()
        {
            CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Cross);
            CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Cross_big);
            if (_dragCreateShape != null)
            {
                _dragCreateShape.Release();
            }
            _dragCreateShape = null;
        }

        /// <summary>
        /// An addition made by the session itself leaves the session alive; any other addition ends
        /// it. The text drag is cancelled on every addition.
        /// </summary>
        private void OnItemAdded(object sender, ItemAddEventArgs e)
        {
            //释放企泡拖动创建图形
            if (_dragCreateShape != null)
            {
                // One added item equal to the session's itemShape keeps the session. Two items, or
                // one different item, release it.
                if (e.Items != null && e.Items.Count == 1 && e.Items[0] == _dragCreateShape.itemShape)
                {
                    //当前事件为空泡拖动创建引起的图形插入
                }
                else
                {
                    //其他引起的插入,释放企泡拖动创建图形
                    ReleaseDragCreateShape();
                }
            }

            //其他插入内容引起拖动创建企泡的释放
            Text3DUtility.OnCancelDragCreateText();
        }

        /// <summary>
        /// Any state transition, whatever its arguments, ends an active shape session.
        /// </summary>
        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            if (_dragCreateShape != null)
            {
                ReleaseDragCreateShape();
            }
        }
        /// <summary>
        /// 设置插入按钮的交互状态
        /// </summary>
        private void SetInsertinteractable(bool isInteractable)
        {
            // btnMoreModel is not part of this set and keeps its current interactable state.
            btnInsertShape.interactable = isInteractable;

            btnInsertText.interactable = isInteractable;
            btnMoreText.interactable = isInteractable;

            btnInsertImage.interactable = isInteractable;
            btnMoreImage.interactable = isInteractable;

            btnInsertVideo.interactable = isInteractable;

            btnInsertAudio.interactable = isInteractable;

            btnInsert3DModel.interactable = isInteractable;
        }

        /// <summary>
        /// Sets the model visible before the page check. The multi-file picker returns null or an
        /// empty array when nothing is chosen, which skips InsertFiles. The statistic is recorded
        /// even when no page exists.
        /// </summary>
        private void OnBtnInsert3DModelClick()
        {
            var importItemModel = Autofac.ResolutionExtensions.Resolve<ImportItemModel>(Autofac.DependencyInjection.Container);
            importItemModel.SetModelVisable(true);
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                string filter = FileExtendHelper.Instance.GetModelFilter();
                // All selected paths are passed to InsertFiles in a single call.
                string[] files = FilePickerUtility.OpenMultiFilesPicker(filter);
                if (files != null && files.Length > 0)
                {
                    Autofac.ResolutionExtensions.Resolve<InsertItemModel>(Autofac.DependencyInjection.Container).InsertFiles(files);
                }
            }
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_3DLocalInsert]);
        }
        /// <summary>
        /// 更多按钮的点击事件
        /// </summary>
        private void OnBtnMoreModelClick()
        {
            // The dialog's local-insert event runs the same handler as the direct 3D model button.
            DlgMoreModel dlgMoreModel = UIManager.Instance.Open<DlgMoreModel>();
            dlgMoreModel.OnInsertNDRClickEvent += OnBtnInsertNDRResources;
            dlgMoreModel.OnInsertLocalClickEvent += OnBtnInsert3DModelClick;
            dlgMoreModel.SetPosByRect(btnMoreModel.GetComponent<RectTransform>());
        }
        /// <summary>
        /// 插入资源库
        /// </summary>
        private void OnBtnInsertNDRResources()
        {
            // Sets the model invisible, then reuses an existing ShowMoreView if there is one,
            // opening a new one only otherwise.
            var importItemModel = Autofac.ResolutionExtensions.Resolve<ImportItemModel>(Autofac.DependencyInjection.Container);
            importItemModel.SetModelVisable(false);
            ShowMoreView showview = UIManager.Instance.GetExistDlg<ShowMoreView>();
            if (showview == null)
            {
                showview = UIManager.Instance.Open<ShowMoreView>();
            }
            // A reused ShowMoreView keeps its handlers, so this one is removed before it is added.
            // A single import event then runs the local picker once.
            showview.OnImportModelResourcesEvent -= OnBtnInsert3DModelClick;
            showview.OnImportModelResourcesEvent += OnBtnInsert3DModelClick;
            showview.Init();
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_3DLineInsert]);
        }
        /// <summary>
        /// 重新选择模型
        /// </summary>
        private void On3DmodelAgainSure(string data)
        {
            // The data argument is ignored; a confirmation always reopens the local model picker.
            OnBtnInsert3DModelClick();
        }
        /// <summary>
        /// 设置多语言
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            if (text3DModel)
            {
                text3DModel.text = MultiLanguageDef.MenuBar_3dModel;
            }
            MouseHoverTip.AddMouseHoverTip(btnInsertText.gameObject, MultiLanguageDef.TIP_InsertText, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnMoreText.gameObject, MultiLanguageDef.TIP_InsertText, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnInsertImage.gameObject, MultiLanguageDef.TIP_InsertImage, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnMoreImage.gameObject, MultiLanguageDef.TIP_InsertImage, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnInsertVideo.gameObject, MultiLanguageDef.TIP_InsertVedio, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnInsertAudio.gameObject, MultiLanguageDef.TIP_InsertAudio, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnInsertShape.gameObject, MultiLanguageDef.TIP_InsertShape, TextAnchor.MiddleLeft, true);
        }
    }

    /// <summary>
    /// Carries two independent flags, both false by default; nothing in this file reads or sets
    /// them.
    /// </summary>
    public class BrushEventArgs : System.EventArgs
    {
        private bool doClose = false;
        public bool DoClose
        {
            get { return doClose; }
            set { doClose = value; }
        }
        private bool doOpen = false;
        public bool DoOpen
        {
            get { return doOpen; }
            set { doOpen = value; }
        }
    }
}
