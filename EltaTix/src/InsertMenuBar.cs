/*
 * Runs the editor's Insert ribbon. OnInitialise finds each insert button by its hierarchy path,
 * attaches its click handler, and shows or hides its container according to ModuleUIManager. The
 * click handlers open file pickers, dialogs, or a drag-to-create shape tool that adds items to the
 * current file's current page. Awake subscribes to file, page, state and insert-completion events;
 * these toggle whether the buttons can be used and, after an insert completes, switch to the
 * matching FormatMenuBar child. Selection changes update the hyperlink button and cancel a pending
 * shape drag, and many actions are reported through StatisticManager.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using LitJson;
using Autofac;
using GalroRo;
using PRIRAVEXCommon;
using SylaTec;
using PriviZo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.DynamicNumber;
using PriviZo.FlyingText3D;
using PriviZo.Form;
using PriviZo.Hyperlink;
using PriviZo.MediaComponent;
using PriviZo.ShapeComponent;
using PriviZo.Snapshot;
using PriviZo.Update;
using PriviZo.WordCloud;
using NSVGImporter.Common;
using NSVGImporter.Data;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using static EltaTix.CursorSystem.CursorManager;
using static Autofac.DependencyInjection;
using EltaTix.CursorSystem;
using EltaTix.ImportItem;
using EventBus = PRIRAVEXEventBus;

namespace EltaTix
{
    internal sealed class InsertMenuBar : MenuBarBase
    {

        /// <summary>
        /// Insert buttons found by path in OnInitialise. Several lookups are followed by a null
        /// check, so those buttons are wired and shown only when their path is found.
        /// </summary>
        Button btnInsertShape;
        Button btnInsertText;
        Button btnInsertImage;
        Button btnMoreImage;
        Button btnInsertVideo;
        Button btnInsert3DModel;
        Button btnInsertAudio;
        Button btnInsert3DChart;
        Button btnInsertTable;
        Button btnInsertMath;
        Button btnInsertHyperlink;
        Button btnInsertDynamicNumber;
        Button btnInsertWordCloud;
        Button btnMoreModel;
        Button btnTransition;

        /// <summary>
        /// Right-container buttons for the scene background, the transition dialog and the display
        /// template dialog. Each is bound with BindButton and used through null-conditional calls.
        /// </summary>
        Button _pptSceneInsertBtn;
        Button changeScene;
        Text textDisplayTemplate;
        Button btnDisplayTemplate;
        /// <summary>
        /// Shape-drag tool that is currently in progress. It is non-null only from a shape pick in
        /// DlgGeometryView until the drag ends or is cancelled, or until ReleaseDragCreateShape
        /// runs because of a selection change, an added item or a state transition.
        /// </summary>
        private DragCreateShape _dragCreateShape = null;

        /// <summary>
        /// Button captions that SetLanguage fills from MultiLanguageDef. The colour of
        /// _txtHyperlink also shows whether the hyperlink button can be used: 221 grey when
        /// enabled, 125 grey when disabled.
        /// </summary>
        Text _txtText3D;
        Text _txtImage;
        Text _txtVideo;
        Text _txtAudio;
        Text _txtShape;
        Text _txt3DModel;
        Text _txt3DChart;
        Text _txtTable;
        Text _txtMath;
        Text _txtHyperlink;
        Text _txt3DWordCloud;

        /// <summary>
        /// Binds every insert button and its caption, applies per-module visibility, sets the
        /// initial hyperlink state, and disables inserting when no page is open. The base call runs
        /// first.
        /// </summary>
        protected override void OnInitialise()
        {
            base.OnInitialise();
            Transform uiTran = transform;

            // The final true argument is passed to every lookup in this method. The caption and
            // More button inside this block are looked up only when the main button was found.
            btnInsertText = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertText/BtnInsertText", true);
            if (btnInsertText != null)
            {
                btnInsertText.onClick.AddListener(OnBtnInsertTextClick);
                // Visibility is applied to the parent group, so the main button and its More
                // button are hidden or shown together.
                btnInsertText.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertText"));
                btnMoreText = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertText/BtnMoreText", true);
                btnMoreText.onClick.AddListener(OnBtnMoreTextClick);
                _txtText3D = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertText/BtnMoreText/Text", true);
            }
            btnInsertImage = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertImage/BtnInsertImage", true);
            if (btnInsertImage != null)
            {
                btnInsertImage.onClick.AddListener(OnBtnInsertImageClick);
                btnMoreImage = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertImage/BtnMoreImage", true);
                btnMoreImage.onClick.AddListener(OnBtnMoreImageClick);
                _txtImage = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertImage/BtnMoreImage/Text", true);
                // Visibility is keyed by the string id passed to IsItemActive. Each insert group
                // has its own id.
                btnInsertImage?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertImage"));
            }
            btnInsertVideo = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertVedio/BtnInsertVedio", true);
            if (btnInsertVideo != null)
            {
                btnInsertVideo.onClick.AddListener(OnBtnInsertVideoClick);
                _txtVideo = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertVedio/BtnMoreVedio/Text", true);
                btnInsertVideo?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertVideo"));
            }
            btnInsertAudio = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertAudio/BtnInsertAudio", true);
            if (btnInsertAudio != null)
            {
                btnInsertAudio.onClick.AddListener(OnBtnInsertAudioClick);
                _txtAudio = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertAudio/BtnMoreAudio/Text", true);
                btnInsertAudio?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertAudio"));
            }
            btnInsertShape = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertShape/BtnInsertShape", true);
            if (btnInsertShape != null)
            {
                btnInsertShape.onClick.AddListener(OnBtnInsertShapeClick);
                _txtShape = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertShape/BtnMoreShape/Text", true);
                btnInsertShape.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertShape"));
            }
            btnInsert3DModel = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/Insert3DModel/BtnInsert3DModel", true);
            if (btnInsert3DModel != null)
            {
                btnInsert3DModel.onClick.AddListener(OnBtnInsert3DModelClick);
                _txt3DModel = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/Insert3DModel/BtnInsert3DModel/Text", true);
            }
            btnInsert3DChart = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/Insert3DChart/BtnInsert3DChart", true);
            if (btnInsert3DChart != null)
            {
                btnInsert3DChart.onClick.AddListener(OnBtnInsert3DChartClick);
                _txt3DChart = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/Insert3DChart/BtnInsert3DChart/Text/Text", true);
                btnInsert3DChart.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsert3DChart"));
            }
            btnInsertTable = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertTable/BtnInsertTable", true);
            if (btnInsertTable != null)
            {
                btnInsertTable.onClick.AddListener(OnBtnInsertTableClick);
                _txtTable = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertTable/BtnInsertTable/Text", true);
                btnInsertTable.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertTable"));
            }
            // The math, word cloud and hyperlink buttons are used without a null check, so their
            // paths must exist in the prefab before this method runs.
            btnInsertMath = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertMath/BtnInsertMath", true);
            btnInsertMath.onClick.AddListener(OnBtnInsertMathClick);
            _txtMath = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertMath/BtnMoreMath/Text", true);
            btnInsertMath.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertMath"));

            btnInsertWordCloud = uiTran.FindDeepChildComponent<Button>("InsertPanel/Second/WordCloud/InsertWordCloud", true);
            btnInsertWordCloud.onClick.AddListener(OnBtnInsertWordCloud);
            _txt3DWordCloud = TransformHelper.FindComponent<Text>(uiTran, "InsertPanel/Second/WordCloud/InsertWordCloud/Text");
            btnInsertWordCloud.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuWordCloud"));

            //模型资源
            var btnInsertNDRModelResource = uiTran.FindDeepChildComponent<Button>("InsertPanel/Second/ThreeModelResources/BtnModelResources", true);
            // The model-resources button shares OnBtnInsert3DModelClick with the local model
            // button. The More button next to it opens DlgMoreModel, which offers both the
            // resource path and the local path.
            btnInsertNDRModelResource?.onClick.AddListener(OnBtnInsert3DModelClick);
            btnMoreModel = uiTran.FindDeepChildComponent<Button>("InsertPanel/Second/ThreeModelResources/BtnMoreModel", true);
            btnMoreModel?.onClick.AddListener(OnBtnMoreModelClick);
            // This reassigns _txt3DModel to the More-model caption, replacing the Insert3DModel
            // caption found earlier. SetLanguage therefore writes the 3D model label into this
            // caption.
            _txt3DModel = TransformHelper.FindComponent<Text>(uiTran, "InsertPanel/Second/ThreeModelResources/BtnMoreModel/Text");

            // Both model buttons get the same hover tip text, anchored middle-left.
            MouseHoverTip.AddMouseHoverTip(btnInsertNDRModelResource.gameObject, MultiLanguageDef.TIP_BtnModelResources, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnMoreModel.gameObject, MultiLanguageDef.TIP_BtnModelResources, TextAnchor.MiddleLeft);
            btnInsertNDRModelResource?.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("Insert3DModelResources"));

            btnInsertHyperlink = uiTran.FindDeepChildComponent<Button>("InsertPanel/Top/InsertHyperlink/BtnInsertHyperlink", true);
            btnInsertHyperlink.onClick.AddListener(OnBtnInsertHyperlinkClick);
            _txtHyperlink = uiTran.FindDeepChildComponent<Text>("InsertPanel/Top/InsertHyperlink/BtnMoreHyperlink/Text", true);
            btnInsertHyperlink.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("InsertMenuBtnInsertHyperlink"));

             // The hyperlink button starts enabled or disabled according to whatever is already
             // selected.
             CheckHyperlink(Container.Resolve<ItemSelection>().GetSelectedItems());

            btnInsertDynamicNumber = uiTran.FindDeepChildComponent<Button>("InsertPanel/Second/InsertDynamicNumber/BtnInsertDynamicNumber", true);
            if (btnInsertDynamicNumber != null)
            {
                btnInsertDynamicNumber.onClick.AddListener(OnInsertDynamicNumber);
                // The dynamic-number hover tip is given a title, a path to an asset bundle under
                // streaming assets, and the content component type to show.
                var hoverTip = btnInsertDynamicNumber.gameObject.AddComponent<DynamicNumberEntryHoverTip>();
                hoverTip.Init("插入动态数字", Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/dynamicnumbercontent.ab"), typeof(DynamicNumberEntryContent));
                // The dynamic-number button is hidden after setup regardless of any module
                // setting, so its click handler is reachable only if something else activates it.
                btnInsertDynamicNumber.gameObject.SetActive(false);
            }


            btnTransition = BindButton("RightContainer/BtnTransition", OnBtnTransition);
            btnTransition?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnTransition"));

            changeScene = BindButton("RightContainer/EditBackgroundPanelInInsertMenubar", OnBtnChangeScene);
            changeScene?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuEditBackgroundPanel"));

            btnDisplayTemplate = BindButton("RightContainer/BtnDisplayTemplatePanel", OnBtnDisplayTemplateClick);
            // The template caption is the button's direct child named Text.
            textDisplayTemplate = btnDisplayTemplate?.transform.Find("Text").GetComponent<Text>();

            btnDisplayTemplate?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnBtnDisplayTemplatePanel"));

            // Without an open file that has a current page, every insert button starts disabled,
            // including the hyperlink button. File and page events re-enable them later.
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
            {
                SetInsertinteractable(false);
            }
        }

        /// <summary>
        /// Re-checks the hyperlink button each time the menu becomes active, because the selection
        /// may have changed while the menu was hidden.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            CheckHyperlink(Container.Resolve<ItemSelection>().GetSelectedItems());
        }


        /// <summary>
        /// Subscribes to the global event bus, state changes, file and page events, and the video
        /// and audio insert-completion events. OnDestroy detaches these subscriptions, except the
        /// ImportItemModel one, which is added only here.
        /// </summary>
        void Awake()
        {
            EventBus.EventBus.Instance.AddListener(RequestRectTransformEvent.Request, RequestThemeAndTransitionCallback);

            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;

            FileManager.Instance.OnItemAdded += OnItemAdded;
            FileManager.Instance.OnFileCloseStart += Instance_OnFileCloseStart;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;

            InsertItemVideo vdInst = Container.Resolve<InsertItemVideo>();
            vdInst.OnInsertVideoEnd += OnVideoInsert;

            InsertItemAudio insertAud = Container.Resolve<InsertItemAudio>();
            insertAud.OnInsertAudioEnd += OnAudioInsert;

            // When the model import reports a confirmation, the local model picker reopens through
            // On3DmodelAgainSure.
            Container.Resolve<ImportItemModel>().OnModelSureEvent += On3DmodelAgainSure;

        }

        /// <summary>
        /// Mirrors the subscriptions made in Awake, resolving the same insert services from the
        /// container to remove the handlers.
        /// </summary>
        private void OnDestroy()
        {
            EventBus.EventBus.Instance.RemoveListener(RequestRectTransformEvent.Request, RequestThemeAndTransitionCallback);

            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;

            FileManager.Instance.OnItemAdded -= OnItemAdded;
            FileManager.Instance.OnFileCloseStart -= Instance_OnFileCloseStart;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;

            InsertItemVideo vdInst = Container.Resolve<InsertItemVideo>();
            vdInst.OnInsertVideoEnd -= OnVideoInsert;

            InsertItemAudio insertAud = Container.Resolve<InsertItemAudio>();
            insertAud.OnInsertAudioEnd -= OnAudioInsert;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }


        /// <summary>
        /// Answers a RectTransform request with the scene button's BtnChange child, tagged Theme,
        /// and the transition button's Image child, tagged TransitionEffect. This component's type
        /// is sent as the sender. A button that was not found sends no answer.
        /// </summary>
        void RequestThemeAndTransitionCallback(RequestRectTransformEvent e)
        {
            Type senderType = this.GetType();

            if (changeScene != null)
                EventBus.EventBus.Instance.DispatchEvent(new RequestRectTransformEvent(RequestRectTransformEvent.Answer, changeScene.transform.Find("BtnChange") as RectTransform, RequestRectTransformEvent.RectTransformType.Theme, senderType));
            if (btnTransition != null)
                EventBus.EventBus.Instance.DispatchEvent(new RequestRectTransformEvent(RequestRectTransformEvent.Answer, btnTransition.transform.Find("Image") as RectTransform, RequestRectTransformEvent.RectTransformType.TransitionEffect, senderType));
        }

        /// <summary>
        /// Disables inserting only when the file being closed is the one currently shown. Closing a
        /// background file changes nothing.
        /// </summary>
        void Instance_OnFileCloseStart(object sender, FileCloseEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                SetInsertinteractable(false);
            }
        }

        /// <summary>
        /// Page switches in other files are ignored. For the current file, the buttons are enabled
        /// exactly when a current page exists after the switch.
        /// </summary>
        private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                SetInsertinteractable(FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null);
            }
        }

        /// <summary>
        /// After a file switch, the buttons follow whether the new current file exists and has a
        /// current page.
        /// </summary>
        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            SetInsertinteractable(FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null);
        }

        #region 插入文字\插入图片\插入视频\插入音频\
        /// <summary>
        /// Starts horizontal 3D text creation through Text3DUtility, then records the text-click
        /// statistic.
        /// </summary>
        void OnBtnInsertTextClick()
        {
            Text3DUtility.CreateTextByDirection(PriviZo.FlyingText3D.TextDirection.Horizontal);
             
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_TextClick]);
        }

        /// <summary>
        /// Uses a platform file chooser and hands the chosen path to InsertItemVideo. Completion is
        /// reported back through OnVideoInsert. Nothing happens without an open page, but the
        /// statistic is recorded either way.
        /// </summary>
        void OnBtnInsertVideoClick()
        {

            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                // On Windows the picker blocks until it returns a path. An empty or null path
                // means nothing was chosen and no insert runs.
                if (PlatformUtility.IsWindows) { 
                    string filterStr = FileExtendHelper.Instance.GetVideoFilter();

                    string filePath = FilePickerUtility.OpenFilePicker(filterStr, "", "选择文件");
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        InsertItemVideo insertItemVideo = Container.Resolve<InsertItemVideo>();
                        insertItemVideo.Insert(filePath);
                    }
                }
                else if (PlatformUtility.IsAndroid)
                {
                     // On Android the chooser is asynchronous and filtered by the video MIME type,
                     // so the insert runs later inside the callback.
                     AndroidSender.OpenBrowser("video/*", (resPath) => {
                         Container.Resolve<InsertItemVideo>().Insert(resPath);
                     });
                }
                else
                {
                    Debug.LogError("Not support insert video on the platform.");
                }
            }
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_VedioClick]);
        }

        /// <summary>
        /// Runs when InsertItemVideo finishes. If the video module is enabled, it switches to the
        /// format menu and opens its video child bar so the new item can be edited at once.
        /// </summary>
        void OnVideoInsert(ItemVideo itemVideo)
        {
            if (ModuleUIManager.Instance.IsItemActive("VideoMenuBar"))
            {
                FormatMenuBar menu = SwitchToMenuBar<FormatMenuBar>();
                if (menu != null)
                {
                    menu.ShowChildMenuBar<VideoMenuBar>();
                }
            }
        }

        /// <summary>
        /// Same flow as video insertion, using the audio filter and MIME type and InsertItemAudio.
        /// Completion arrives in OnAudioInsert.
        /// </summary>
        void OnBtnInsertAudioClick()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                if (PlatformUtility.IsWindows) { 
                    string filterStr = FileExtendHelper.Instance.GetAudioFilter();
                    string filePath = FilePickerUtility.OpenFilePicker(filterStr, "", "选择文件");
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        InsertItemAudio insertItemAudio = Container.Resolve<InsertItemAudio>();
                        insertItemAudio.Insert(filePath);
                    }
                }
                else if (PlatformUtility.IsAndroid)
                {
                    AndroidSender.OpenBrowser("audio/*", (resPath) => {
                        Container.Resolve<InsertItemAudio>().Insert(resPath);
                    });
                }
                else
                {
                    Debug.LogError("Not support insert audio on the platform.");
                }
            }
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_AudioClick]);
        }

        /// <summary>
        /// Opens the audio child bar of the format menu after an audio insert, but only when the
        /// AudioMenuBar module is enabled.
        /// </summary>
        void OnAudioInsert(ItemAudio itemAudio)
        {
            if (ModuleUIManager.Instance.IsItemActive("AudioMenuBar"))
            {
                FormatMenuBar menu = SwitchToMenuBar<FormatMenuBar>();
                if (menu != null)
                {
                    menu.ShowChildMenuBar<AudioMenuBar>();
                }
            }
        }

        /// <summary>
        /// Opens the image drop-down under its button. The dialog's plain-insert choice reuses
        /// OnBtnInsertImageClick, and a finished photo wall goes to onCreatePhotoWallFinish.
        /// </summary>
        void OnBtnMoreImageClick()
        {
            DlgMoreImage dlgMoreImage = UIManager.Instance.Open<DlgMoreImage>();
            dlgMoreImage.onInsertImageClickEvent += OnBtnInsertImageClick;
            dlgMoreImage.onCreatePhotoWallFinishEvent += onCreatePhotoWallFinish;
            dlgMoreImage.SetPosByRect(btnMoreImage.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Opens the model drop-down under its button. The resource choice goes to
        /// OnBtnInsertNDRResources and the local-file choice goes to OnBtnInsert3DModelClick.
        /// </summary>
        void OnBtnMoreModelClick()
        {
            var dlg = UIManager.Instance.Open<DlgMoreModel>();
            dlg.OnInsertNDRClickEvent += OnBtnInsertNDRResources;
            dlg.OnInsertLocalClickEvent += OnBtnInsert3DModelClick;
            dlg.SetPosByRect(btnMoreModel.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Picks an image and inserts it through InsertItemImage, subscribing onCreateImageFinish
        /// just before each insert. Unlike video and audio, the statistic here is sent only when a
        /// page is open.
        /// </summary>
        void OnBtnInsertImageClick()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                if (PlatformUtility.IsWindows){ 
                    string filterStr = FileExtendHelper.Instance.GetImageFilter();
                    string filePath = FilePickerUtility.OpenFilePicker(filterStr, "", "选择文件");
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        InsertItemImage insertItemImage = Container.Resolve<InsertItemImage>();
                        // onCreateImageFinish removes itself on its first call, so the
                        // subscription lasts for one finished image.
                        insertItemImage.onCreateImageFinishEvent += onCreateImageFinish;
                        Container.Resolve<InsertItemImage>().Insert(filePath);
                    }
                }
                else if (PlatformUtility.IsAndroid)
                {
                    AndroidSender.OpenBrowser("image/*", (resPath) => {
                        InsertItemImage insertItemImage = Container.Resolve<InsertItemImage>();
                        insertItemImage.onCreateImageFinishEvent += onCreateImageFinish;
                        Container.Resolve<InsertItemImage>().Insert(resPath);
                    });
                }
                else
                {
                    Debug.LogError("Not support insert image on the platform.");
                }

                Dictionary<string, string> dicEvenMap = new Dictionary<string, string>();
                // IsMoreImageInsert is a one-shot flag. It is consumed and reset here, so only the
                // insert that follows a drop-down choice is tagged as coming from the list; later
                // inserts are tagged as coming from the icon.
                if (StatisticEventImpl.Instance.IsMoreImageInsert)
                {
                    dicEvenMap.Add("EntranceType", "下拉列表插入");
                    StatisticEventImpl.Instance.IsMoreImageInsert = false;
                }
                else
                {
                    dicEvenMap.Add("EntranceType", "图片图标插入");
                }

                PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_ImageClick], dicEvenMap);
            }
        }

        /// <summary>
        /// Unsubscribes first so that later image inserts do not reach this handler unless they
        /// subscribe again. The ImageMenuBar is shown even when the success flag is false.
        /// </summary>
        void onCreateImageFinish(bool success)
        {
            InsertItemImage insertItemImage = Container.Resolve<InsertItemImage>();
            insertItemImage.onCreateImageFinishEvent -= onCreateImageFinish;

            if (ModuleUIManager.Instance.IsItemActive("ImageMenuBar"))
            {
                FormatMenuBar menu = SwitchToMenuBar<FormatMenuBar>();
                if (menu != null)
                {
                    menu.ShowChildMenuBar<ImageMenuBar>();
                }
            }
        }

        /// <summary>
        /// Opens the photo wall child bar of the format menu after DlgMoreImage builds a photo
        /// wall, if that module is enabled.
        /// </summary>
        void onCreatePhotoWallFinish()
        {
            if (ModuleUIManager.Instance.IsItemActive("PhotoWallBar"))
            {
                FormatMenuBar menu = SwitchToMenuBar<FormatMenuBar>();
                if (menu != null)
                {
                    menu.ShowChildMenuBar<PhotoWallBar>();
                }
            }
        }
        #endregion


        #region 插入形状

        /// <summary>
        /// Opens the geometric shape picker anchored to the shape button. The picker reports back
        /// through OnShapeStateChange.
        /// </summary>
        void OnBtnInsertShapeClick()
        {
            DlgGeometryView.OpenShapeViewPanel(btnInsertShape.transform as RectTransform, true, ShapeBasicType.Geometric, OnShapeStateChange);
        }

        /// <summary>
        /// Only the Set state starts a drag, and only with an open page. Any exception during setup
        /// is logged and swallowed, so a failed shape pick leaves the menu usable.
        /// </summary>
        void OnShapeStateChange(Shape shape, DlgGeometryView.State state)
        {
            if (state == DlgGeometryView.State.Set)
            {
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    try
                    {
                        // Any earlier drag is released first, so at most one DragCreateShape and
                        // one set of its cursor entries exist at a time.
                        ReleaseDragCreateShape();

                        _dragCreateShape = new DragCreateShape();
                        _dragCreateShape.Init(shape);
                        _dragCreateShape.onMouseDownAction += OnMouseDownDragShape;
                        _dragCreateShape.onEndCreateShape += OnDragCreateShapeEnd;
                        _dragCreateShape.onCancel += OnCancelDragCreateShape;

                        // Queues a cross cursor bound to this menu's GameObject. Over UI, the
                        // cursor reverts to an arrow through OnCreateShapeMouseEnterUI.
                        CursorInfo cursorInitInfo = new CursorInfo();
                        cursorInitInfo.cursorStyle = CursorStyle.Cross;
                        cursorInitInfo.bindObj = this.gameObject;
                        cursorInitInfo.priority = 50;
                        cursorInitInfo.enterUIAction = OnCreateShapeMouseEnterUI;
                        CursorManager.Enqueue(cursorInitInfo);

                        // The statistic records the shape's group id and description.
                        Dictionary<string, string> dicEvenMap = new Dictionary<string, string>();
                        dicEvenMap.Add("ShapeType", shape.groupId.ToString());
                        dicEvenMap.Add("ShapeName", shape.description);
                        PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_InsertShape], dicEvenMap);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
        }

        /// <summary>
        /// Cursor hook for when the pointer is over UI during a shape drag. It sets the style to
        /// Arrow and returns true.
        /// </summary>
        bool OnCreateShapeMouseEnterUI(out CursorStyle cursorStyle)
        {
            cursorStyle = CursorStyle.Arrow;
            return true;
        }

        /// <summary>
        /// The drag tool is always released. When an item was created, it is synced, registered
        /// with ArtificialOperationItem, the page is snapshotted, and the format menu's shape bar
        /// is opened. A null item means nothing was added.
        /// </summary>
        void OnDragCreateShapeEnd(ItemShape2D itemShape2D)
        {
            ReleaseDragCreateShape();
            if (itemShape2D != null)
            {
                itemShape2D.SyncData();
                //系统维度处理
                Container.Resolve<ArtificialOperationItem>().OnAddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, itemShape2D);

                SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);

                FormatMenuBar menu = SwitchToMenuBar<FormatMenuBar>();
                if (menu != null)
                {
                    menu.ShowChildMenuBar<ShapeMenuBar>();
                }
            }
        }

        void OnCancelDragCreateShape()
        {
            ReleaseDragCreateShape();
        }

        /// <summary>
        /// Once the mouse is pressed to start drawing, the small cross is replaced by the big
        /// cross, queued with priority 51, one above the entry it replaces.
        /// </summary>
        void OnMouseDownDragShape()
        {
            CursorManager.Dequeue(CursorStyle.Cross);

            CursorInfo cursorInitInfo = new CursorInfo();
            cursorInitInfo.cursorStyle = CursorStyle.Cross_big;
            cursorInitInfo.bindObj = this.gameObject;
            cursorInitInfo.priority = 51;
            CursorManager.Enqueue(cursorInitInfo);
        }

        /// <summary>
        /// Removes both cross cursor styles, whichever one is active, then releases and clears the
        /// drag tool. It is safe to call when no drag is in progress.
        /// </summary>
        void ReleaseDragCreateShape()
        {
            CursorManager.Dequeue(CursorStyle.Cross);
            CursorManager.Dequeue(CursorStyle.Cross_big);
            if (_dragCreateShape != null)
            {
                _dragCreateShape.Release();
            }

            _dragCreateShape = null;
        }
        #endregion

        #region 插入3D模型
        /// <summary>
        /// Shows the model import UI and opens a multi-file picker. Every chosen file goes to
        /// InsertItemModel in one call. SetModelVisable(true) and the statistic run even when no
        /// page is open.
        /// </summary>
        void OnBtnInsert3DModelClick()
        {
            Container.Resolve<ImportItemModel>().SetModelVisable(true);
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {

                string filterStr = FileExtendHelper.Instance.GetModelFilter();
                var files = FilePickerUtility.OpenMultiFilesPicker(filterStr, "", "选择文件");
                if (files != null && files.Length > 0)
                {
                    Container.Resolve<InsertItemModel>().InsertFiles(files);
                }
            }

            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_Insert3DModel]);
        }

        /// <summary>
        /// The data string is ignored; a confirmation from the model importer simply reopens the
        /// local model picker.
        /// </summary>
        void On3DmodelAgainSure(string data)
        {
            OnBtnInsert3DModelClick();
        }


        #endregion

        #region 插入3D图表
        /// <summary>
        /// Opens the chart panel only when a page is open.
        /// </summary>
        void OnBtnInsert3DChartClick()
        {

            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                UIManager.Instance.Open<UIInsertChartPanel>();
            }
        } 
        #endregion


        #region 插入表格
        /// <summary>
        /// Opens the table editor just under the table button. corners[0] is the button's
        /// bottom-left corner in world space, which is converted to screen pixels.
        /// </summary>
        void OnBtnInsertTableClick()
        {
            var dlg = UIManager.Instance.Open<DlgFormEdit>();
            if (dlg != null)
            {
                var corners = new Vector3[4];
                ((RectTransform)btnInsertTable.transform).GetWorldCorners(corners);
                Vector2 v = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
                // Screen y counts up from the bottom, so subtracting the screen height gives an
                // offset from the top edge, moved up by 5. For example, with a 1080-pixel screen
                // and a corner at y 980, v.y becomes 980 minus 1075, which is -95.
                v.y -= Screen.height - 5;
                dlg.SetAnchorPosition(v);
            }
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_InsertSheet]);
        }
        #endregion


        #region 插入文字
        /// <summary>
        /// The More-text button. It is assigned inside the text-button block of OnInitialise, so it
        /// stays null when the main text button is not found.
        /// </summary>
        Button btnMoreText;
        void OnBtnMoreTextClick()
        {
            var corners = new Vector3[4];
            ((RectTransform)btnMoreText.transform).GetWorldCorners(corners);
            Vector2 v = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
            // Same top-edge conversion as the table dialog, but 2 pixels lower. A corner at y 980
            // on a 1080-pixel screen gives -102.
            v.y -= Screen.height + 2;
            var dlg = UIManager.Instance.Open<DlgMoreText>();
            dlg.SetAnchorPosition(v);
        }

        #endregion

        #region 插入公式
        /// <summary>
        /// Reuses an open formula dialog when there is one, so repeated clicks do not stack
        /// dialogs. Each click still inserts the default formula and reinitialises the web view
        /// with an empty string.
        /// </summary>
        void OnBtnInsertMathClick()
        {
            DlgMathWeb dlg = UIManager.Instance.GetExistDlg<DlgMathWeb>();
            if (dlg == null)
            {
                dlg = UIManager.Instance.Open<DlgMathWeb>();
            }

            dlg.InsertDefaultMath();
            dlg.InitWeb("");
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_InsertFormula]);
        }
        #endregion


        #region 3D模型弹窗
        /// <summary>
        /// Hides the model import UI before showing the online resource view. A confirmed import
        /// from that view comes back through OnBtnInsert3DModelClick.
        /// </summary>
        void OnBtnInsertNDRResources()
        {
            Container.Resolve<ImportItemModel>().SetModelVisable(false);

            // The resource dialog is reused if already open, so the import handler is removed
            // before it is added and repeated clicks do not stack handlers on a reused dialog.
            var dlg = UIManager.Instance.GetExistDlg<ShowMoreView>();
            if (dlg == null)
            {
                dlg = UIManager.Instance.Open<ShowMoreView>();
            }
            dlg.OnImportModelResourcesEvent -= OnBtnInsert3DModelClick;
            dlg.OnImportModelResourcesEvent += OnBtnInsert3DModelClick;
            dlg.Init();
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_3DLineInsert]);
        }
        #endregion

        #region 插入3D文字
        /// <summary>
        /// Creates a staggered, randomly coloured, repeating word cloud with the default 3D text
        /// font, adds it to the current page, and opens its edit panel. This method requires an
        /// open file and page.
        /// </summary>
        private void OnBtnInsertWordCloud()
        {
            ItemDataWordCloud wData = new ItemDataWordCloud();
            wData.Type = WordCloudType.Staggered;
            wData.ColorType = WordCloudColorType.Random;
            wData.Repeat = true;
            wData.FontName = Text3DSetting.FontName;
            wData.Radius = 10f;
            wData.LoopTime = 8;

            ItemWordCloud wc = new ItemWordCloud(wData);
            // The item is added to the page before its first text is added and before it is sized
            // and rebuilt.
            FileManager.Instance.AddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, wc);

            wData.Texts.Add(new WordCloudText() { text = "3D文字云", size = Text3DSetting.FontSize });

            // The radius is computed only after the default text is in place, and UpdateWordCloud
            // then rebuilds the cloud.
            WordCloudUtility.CalcWordCloudRadius(wc);
            wc.UpdateWordCloud();

            //系统维度处理
            Container.Resolve<ArtificialOperationItem>().OnAddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, wc);

            FormatMenuBar menu = SwitchToMenuBar<FormatMenuBar>();
            // The returned child bar may be null. The text edit panel is opened as a task only
            // when the bar was shown.
            WordCloudMenuBar cloudMenu = menu.ShowChildMenuBar<WordCloudMenuBar>();
            if (cloudMenu != null)
            {
                PRIRAVEXCommon.Task.CreateTask(cloudMenu.WaitShowEditTextPanel());
            }

            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_Insert3DText]);
        }
        #endregion


        #region 插入超链接

        /// <summary>
        /// Opens the hyperlink dialog only when exactly one selected item supports hyperlinks and
        /// the dialog module is enabled. The instance passed to the dialog comes from
        /// HyperLinkRule, not straight from the selection.
        /// </summary>
        private void OnBtnInsertHyperlinkClick()
        {
            var items = Container.Resolve<ItemSelection>().GetSelectedItems();
            if (items != null && items.Count == 1 && items[0] is IHyperlinkInstance)
            {
                IHyperlinkInstance hyperlinkInstance = HyperLinkRule.Instance.GetHyperlinkInstance();
                if (hyperlinkInstance != null && ModuleUIManager.Instance.IsItemActive("DlgHyperlinkMain"))
                {
                    DlgHyperlinkMain dlg = UIManager.Instance.Open<DlgHyperlinkMain>();
                    // The second argument tells the dialog whether the instance is a
                    // character-level link helper rather than a whole item.
                    dlg.SetCurrentItem(hyperlinkInstance, hyperlinkInstance is CharInfoHyperlinkHelper);
                    dlg.IsHyperLoadFinish = true;
                }
            }
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_InsertHyperlink]);
        }

        #endregion

        #region 插入动态数字

        /// <summary>
        /// Opens the dynamic-number picker at the bottom edge of its button, with the same top-edge
        /// conversion used for the table but no pixel offset. The default type is SKY_RUNNING.
        /// </summary>
        private void OnInsertDynamicNumber()
        {
            var dlg = UIManager.Instance.Open<DlgDynamicNumberEntry>();
            if (dlg != null)
            {
                var corners = new Vector3[4];
                ((RectTransform)btnInsertDynamicNumber.transform).GetWorldCorners(corners);
                Vector2 v = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
                v.y -= Screen.height;
                dlg.SetData(v, DynamicNumberType.SKY_RUNNING, OnSelectDynamicNumber);
            }
        }

        /// <summary>
        /// Finds the config entry whose type matches the chosen number type and builds a new
        /// ItemDynamicNumber from it. A missing config, or no matching type, logs a warning and
        /// adds nothing.
        /// </summary>
        private void OnSelectDynamicNumber(DynamicNumberItemBaseJson data)
        {
            var json = DynamicNumberUtility.GetJson();
            if (json == null || json.datas == null)
            {
                LogHelper.Log("Cna't get dynamic number config.", LogHelper.LogType.Warning);
                return;
            }

            DynamicNumberItemJson itemJson = null;
            // A linear search where the first matching entry wins, so duplicate types in the
            // config after the first are never used.
            for (int i = 0; i < json.datas.Count; i++)
            {
                if (json.datas[i].data.type == data.numberType)
                {
                    itemJson = json.datas[i];
                    break;
                }
            }

            if (itemJson == null)
            {
                LogHelper.Log("Can't get dynamic number by id " + data.numberType, LogHelper.LogType.Warning);
                return;
            }

            var itemData = new ItemDynamicNumberData();
            // The new item gets the result of Clone on the entry's data rather than the config
            // entry itself, along with the entry's start play type and end behaviour.
            itemData.numberData = itemJson.data.Clone() as DynamicNumberData;
            itemData.startPlayType = itemJson.startPlayType;
            itemData.endPlayDo = itemJson.endPlayDo;
            var item = new ItemDynamicNumber(itemData);
            FileManager.Instance.AddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, item);//添加item
            // Adjusts the new item's position against the items already on the page, then
            // registers the add with ArtificialOperationItem.
            ItemHelper.AdaptionPosition(item, FileManager.Instance.CurrentFile.CurrentPage.ListItems);
            Container.Resolve<ArtificialOperationItem>().OnAddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, item);
        }

        #endregion

        #region 背景切换
        void OnBtnTransition()
        {
            UIManager.Instance.Open<DlgTransition>();
        }

        /// <summary>
        /// Opens the scene preview sorted for backgrounds. The null-conditional call skips this if
        /// the dialog is not returned.
        /// </summary>
        void OnBtnChangeScene()
        {
            var dlg = UIManager.Instance.Open<DlgScenePreview>();
            dlg?.SetEnterType(ScenePreviewDataManager.PreviewDataSortType.BackGround);
        }
        void OnBtnDisplayTemplateClick()
        {
            UIManager.Instance.Open<DlgDisplayTemplate>();
        }

        #endregion
        /// <summary>
        /// Sets every insert button at once. The hyperlink button is only ever disabled here;
        /// enabling it is left to CheckHyperlink, because it also depends on the selection.
        /// </summary>
        private void SetInsertinteractable(bool isInteractable)
        {

            Interactable(btnInsertShape, isInteractable);
            Interactable(btnInsertText, isInteractable);
            Interactable(btnMoreText, isInteractable);
            Interactable(btnInsertImage, isInteractable);
            Interactable(btnMoreImage, isInteractable);
            Interactable(btnInsertVideo, isInteractable);
            Interactable(btnInsert3DModel, isInteractable);
            Interactable(btnInsertAudio, isInteractable);
            Interactable(btnInsert3DChart, isInteractable);
            Interactable(btnInsertTable, isInteractable);
            Interactable(btnInsertMath, isInteractable);
            Interactable(btnInsertDynamicNumber, isInteractable);
            Interactable(btnInsertWordCloud, isInteractable);

            // When disabling, the hyperlink caption is greyed to 125, matching the disabled colour
            // in CheckHyperlink.
            if (!isInteractable)
            {
                Interactable(btnInsertHyperlink, isInteractable);
                _txtHyperlink.color = new Color32(125, 125, 125, 255);
            }
        }

        /// <summary>
        /// Cancels a pending shape drag when the selection becomes anything other than exactly the
        /// shape being dragged, then refreshes the hyperlink button.
        /// </summary>
        protected override void OnSelectedItemsChange(List<BaseInstance> items)
        {
            base.OnSelectedItemsChange(items);
            if (_dragCreateShape != null && (items == null || items.Count != 1 || items[0] != _dragCreateShape.itemShape))
            {
                ReleaseDragCreateShape();
            }
            CheckHyperlink(items);
        }

        /// <summary>
        /// An added item cancels the shape drag unless it is the drag's own shape arriving as a
        /// single item. Any pending text drag is cancelled in every case.
        /// </summary>
        void OnItemAdded(object sender, ItemAddEventArgs e)
        {
            if (_dragCreateShape != null && (e.Items == null || e.Items.Count != 1 || e.Items[0] != _dragCreateShape.itemShape))
            {
                ReleaseDragCreateShape();
            }
            Text3DUtility.OnCancelDragCreateText();
        }

        /// <summary>
        /// Any state transition abandons a shape drag in progress.
        /// </summary>
        void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            if (_dragCreateShape != null)
            {
                ReleaseDragCreateShape();
            }
        }

        /// <summary>
        /// Enables the hyperlink button for exactly one selected hyperlink-capable item. For a form
        /// component, it enables the button only while 3D text input has focus, and otherwise
        /// returns without changing the current state. Every other selection disables it.
        /// </summary>
        private void CheckHyperlink(List<BaseInstance> items)
        {
            // Count above 0 and at most 1 means exactly one item. Empty, null and multi-item
            // selections fall through to the disabled state.
            if (items != null && items.Count > 0 && items.Count <= 1 && items[0] is IHyperlinkInstance)
            {
                if (items[0] is ItemFormComp)
                {
                    if (Text3DInputUtility.Instance.isFocus)
                    {
                        btnInsertHyperlink.interactable = true;
                        _txtHyperlink.color = new Color32(221, 221, 221, 255);
                    }
                    return;
                }
                else
                {
                    btnInsertHyperlink.interactable = true;
                    _txtHyperlink.color = new Color32(221, 221, 221, 255); ;
                    return; 
                }
            }
            btnInsertHyperlink.interactable = false;
            _txtHyperlink.color = new Color32(125, 125, 125, 255);
        }

        /// <summary>
        /// Applies localised captions and hover tips after the base language update.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();

            _txtText3D.text = MultiLanguageDef.MenuBar_Text;
            _txtImage.text = MultiLanguageDef.MenuBar_Image;
            _txtVideo.text = MultiLanguageDef.MenuBar_Movie;
            _txtAudio.text = MultiLanguageDef.MenuBar_Audio;
            _txtShape.text = MultiLanguageDef.MenuBar_Shape;
            _txt3DModel.text = MultiLanguageDef.MenuBar_3dModel;
            _txt3DChart.text = MultiLanguageDef.MenuBar_Chart;
            _txtTable.text = MultiLanguageDef.MenuBar_Table;
            _txtMath.text = MultiLanguageDef.MenuBar_Formula;
            _txtHyperlink.text = MultiLanguageDef.Menubar_HyperLink;

            // Hover tips are attached to the main and More buttons of text and image, and to every
            // button used here without a null check. All of these buttons must therefore exist by
            // the time SetLanguage runs.
            MouseHoverTip.AddMouseHoverTip(btnInsertText.gameObject, MultiLanguageDef.TIP_InsertText, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnMoreText.gameObject, MultiLanguageDef.TIP_InsertText, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertImage.gameObject, MultiLanguageDef.TIP_InsertImage, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnMoreImage.gameObject, MultiLanguageDef.TIP_InsertImage, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertVideo.gameObject, MultiLanguageDef.TIP_InsertVedio, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertAudio.gameObject, MultiLanguageDef.TIP_InsertAudio, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertShape.gameObject, MultiLanguageDef.TIP_InsertShape, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsert3DModel.gameObject, MultiLanguageDef.TIP_Insert3DModel, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsert3DChart.gameObject, MultiLanguageDef.TIP_Insert3DChart, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertTable.gameObject, MultiLanguageDef.TIP_InsertTable, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertMath.gameObject, MultiLanguageDef.TIP_InsertMath, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertHyperlink.gameObject, MultiLanguageDef.TIP_InsertHyperlink, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(btnInsertWordCloud.gameObject, MultiLanguageDef.TIP_InsertWordCloud, TextAnchor.MiddleLeft);

            MouseHoverTip.AddMouseHoverTip(btnTransition.gameObject, MultiLanguageDef.TIP_BtnTransition, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(changeScene.gameObject, MultiLanguageDef.TIP_EditBackgroundPanel, TextAnchor.MiddleLeft);
        }
    }
}
