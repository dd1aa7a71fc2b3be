/*
 * Handles the editor's mouse-wheel, selection, focus, settings and scene events for the
 * application manager, and computes the scale that fits a slide page into the view. Ctrl+wheel
 * zooms the page, and a middle-button wheel with no modifier keys moves between pages, either
 * through playback or through the file manager in edit mode. A selection change is sent on to the
 * form event manager and then decides which focus target receives keyboard input. The clipboard
 * and keyboard responders are registered in GotFocus. Scene load start re-tracks every page of
 * every open file, and the page-to-screen ratio feeds the scene track controller and the scaling
 * of parsed pages.
 */
using GalroRo;
using SylaTec;
using CameraManager = SylaTec.CameraManager;
using PriviZo.DataProvider.BaseData;
using PriviZo.InputEvent;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using PriviZo.UndoRedo;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PriviZo.PPTFile;
using PriviZo.Statistic;
using UnityEngine.UI;
using Autofac;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.Form;
using PriviZo.Form.Events;
using PriviZo.MediaComponent;
using EMouseEvent = PriviZo.InputEvent.EMouseEvent;
using EMouseKey = PriviZo.InputEvent.EMouseKey;
using PriviZo.PPTPage;
using SylaTec;
using GalroRo;
using PriviZo.Clipboard;
using PriviZo.InputEvent;
using PriviZo.UndoRedo;
using BasicOperation;
using MouseEventHandler = BasicOperation.MouseEventHandler;
using GalroRo;
using Autofac;
using LitJson;
using MultiLanguage;
using PriviZo.PPTSceneModule;
using GalroRo;
using PriviZo.Update;
using AutoBackup;
using PriviZo.UndoRedo;
using SylaTec;
using System.Runtime;

namespace EltaTix
{
    public partial class AppManager : MonoBehaviour, IFocusable, IKeyboardResponser, IClipboardResponser
    {
        /// <summary>
        /// Single shared reference for the application manager; the static members here are read
        /// without an instance.
        /// </summary>
        private static AppManager instance = null;

        /// <summary>
        /// Handle of the main window; zero until set elsewhere.
        /// </summary>
        public static System.IntPtr MainWindowHandle = System.IntPtr.Zero;        
        private static System.IntPtr intptrExistProcess = System.IntPtr.Zero;





        /// <summary>
        /// Maps an integer language id, the numeric value of the settings language, to the option
        /// string passed to the updater; ApplySetting sends the option only for ids that have an
        /// entry.
        /// </summary>
        Dictionary<int, string> UpdateLanguageDic = new Dictionary<int, string>();

        string tempDirctory = string.Empty;

        string roamingDirctory = string.Empty;

        private FileInstance fileDefault = null;

        private bool isEditor = false;

        #region 状态字段

        private static bool _lateInitFlag = false;

        public static bool _updateQuitFlag = false;

        public static bool _forceUpdateFlag = false;

        public static bool UpdaterIsRestart = false;

        /// <summary>
        /// Read only by OnScrollPage: when false, the mouse wheel does not change pages during
        /// Play, although edit-mode wheel paging still works.
        /// </summary>
        public static bool UseMouseScrolSwitchPageInPlayState = true;


        #endregion
        public static FSMStateEnum FSMState = FSMStateEnum.Edit;


        private List<DlgModelBase> _dlgModelBaseUIs = new List<DlgModelBase>();
        public static Type DefaultUIType = typeof(DlgMain);
        #region 事件捕获

        /// <summary>
        /// 鼠标事件
        /// </summary>
        /// <param name="eventinfo"></param>
        void OnGeneralMouseEventListener(MouseManager.ResonseInfo eventinfo)
        {
            // Ctrl+wheel zoom applies only while Ctrl is held, only in the middle of a scroll
            // (neither its begin nor its end event), only with the pointer inside the window, and
            // only when no modal dialog is open.
            if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if(!eventinfo.isEventEnd && !eventinfo.isEventBegin && MouseInScreen())
                {
                    if (eventinfo.delta != Vector2.zero && ModalProxy.Instance.Count == 0)
                    {
                        bool doScroll = true;
                        // Over UI, zoom continues only if the last wheel action was a scene zoom
                        // and the target lies inside the main dialog's menu bar. Over the scene,
                        // zoom is skipped whenever any item is selected.
                        if (eventinfo.objTarget != null && eventinfo.objTarget.layer == LayerId.UI)
                        {
                            doScroll = MouseScrollHelper.mouseScrollType == MouseScrollHelper.MouseScrollType.EditScene && MouseInMenuBar(eventinfo.objTarget.transform);
                        }
                        else
                        {
                            List<BaseInstance> items = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                            if (items != null && items.Count > 0)
                                doScroll = false;
                        }
                        if (doScroll)
                        {
                            MouseScrollHelper.mouseScrollType = MouseScrollHelper.MouseScrollType.EditScene;
                            // The zoom step is proportional to wheel travel: a delta.y of 2
                            // changes the page scale by 2 * 0.05 = 0.1, down to shrink and up to
                            // enlarge.
                            float deltaY = Mathf.Abs(eventinfo.delta.y);
                            if (eventinfo.isScrollDown)
                            {
                                PageScaleController.Instance.DecPageScale(deltaY * 1f * 0.05f);
                                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_ScrollDown]);
                            }
                            else if (eventinfo.isScrollUp)
                            {
                                PageScaleController.Instance.AddPageScale(deltaY * 1f * 0.05f);
                                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_ScrollUp]);
                            }
                        }
                    }                    
                }
            }
            // Runs for every mouse event, even after a zoom; OnScrollPage rejects Ctrl and Shift
            // itself, so a Ctrl+wheel never also changes the page.
            OnScrollPage(eventinfo);
        }


        private void OnScrollPage(MouseManager.ResonseInfo eventinfo)
        {

            // Page switching reacts only to middle-button wheel events whose target is not on the
            // UI layer, so scrolling inside panels is left alone.
            if ( eventinfo.mousekey == EMouseKey.Middle && (eventinfo.objTarget == null || eventinfo.objTarget.layer != LayerId.UI)) 
            {

                if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl)  && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    if (!eventinfo.isEventEnd && !eventinfo.isEventBegin && MouseInScreen())
                    {
                        if (ModalProxy.Instance.Count == 0)
                        {
                            // In Play state the wheel drives playback (down for the next page, up
                            // for the previous); in any other state it changes the current page of
                            // the open file directly.
                            if (PPTStateManager.Instance.CurState == FSMStateEnum.Play)
                            {
                                if (UseMouseScrolSwitchPageInPlayState)
                                {
                                    if (eventinfo.isScrollDown)
                                    {
                                        PlayControl.Instance.SwitchNextPage();
                                    }
                                    else if (eventinfo.isScrollUp)
                                    {
                                        PlayControl.Instance.SwitchLastPage();
                                    }
                                }
                            }
                            else
                            {
                                if (FileManager.Instance.CurrentFile != null)
                                {
                                    if (eventinfo.isScrollDown)
                                    {
                                        // Asks for the page one index past the current page and
                                        // switches only if a page comes back, so no switch happens
                                        // when GetPage returns null.
                                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
                                        if (page != null)
                                        {
                                            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                                        }
                                    }
                                    else if (eventinfo.isScrollUp)
                                    {
                                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex - 1);
                                        if (page != null)
                                        {
                                            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

        }

        private bool MouseInScreen()
        {


            Vector2 mousePoint = Input.mousePosition;
            // The comparisons are strict, so a pointer exactly on pixel 0 or on the width/height
            // edge counts as outside the window.
            return mousePoint.x > 0 && mousePoint.x < Screen.width && mousePoint.y > 0 && mousePoint.y < Screen.height;
        }

        private bool MouseInMenuBar(Transform tran)
        {
            DlgMain dlgMain =UIManager.Instance.GetExistDlg<DlgMain>();
            if (dlgMain!=null)
            {
                return dlgMain.TransfromInMenuBar(tran);
            }
            else
            return false;
        }

    
      

        /// <summary>
        /// Opens the floating 3D text editor over a form text item. It does nothing in Play state
        /// or when the item or its root is missing, and nothing if the root has no TextObjectInfo.
        /// </summary>
        private static void EditFormText(ItemText itemText, int pageIndex, bool show)
        {
            if (itemText != null && itemText.Root != null)
            {
                if (PPTStateManager.Instance.CurState == FSMStateEnum.Play)
                    return;
                TextObjectInfo textInfo = itemText.Root.GetComponent<TextObjectInfo>();
                if (textInfo != null)
                {
                    FormText3DInput input = textInfo.gameObject.GetComponent<FormText3DInput>();
                    // The input is created once, with its change listener attached only then, so
                    // repeated calls add no duplicate listeners. An existing input is shown again,
                    // bound to the given item's paragraphs (its cell may now show another column's).
                    if (input == null)
                    {
                        input = Text3DInputUtility.Instance.ShowInput<FormText3DInput>(itemText);
                        input.onValueChange.AddListener(OnTextValueChange);
                    }
                    else
                    {
                        Text3DInputUtility.Instance.ShowInput<FormText3DInput>(itemText);
                    }
                    
                    // The assignment runs on both branches, so a reused input always points at the
                    // item just passed in.
                    input.itemText = itemText;
                    // Makes this input the one the form module treats as the active 3D text input.
                    FormModule.Instance.FlyingTextInput = input;
                }
            }
        }
        
        /// <summary>
        /// Relays every text change from the 3D input to the form event manager, with the input's
        /// transform and the new text.
        /// </summary>
        private static void OnTextValueChange(Transform tran, string text)
        {
            FormEventManager.Instance.On3DTextValueChanged(tran, text);
        }

        /// <summary>
        /// Each of these pointer relays passes the event to the MouseEventHandler on the form
        /// object, if one is present, through its "Precisely" variant; an object without a handler
        /// ignores the event.
        /// </summary>
        private static void OnPointerEnterForm(GameObject formObject, UnityEngine.EventSystems.PointerEventData eventData)
        {
            MouseEventHandler mouseEventHandler = formObject.GetComponent<MouseEventHandler>();
            if (mouseEventHandler != null)
            {
                mouseEventHandler.OnPointerEnterPrecisely(eventData);
            }
        }

        private static void OnPointerExitForm(GameObject formObject, UnityEngine.EventSystems.PointerEventData eventData)
        {
            MouseEventHandler mouseEventHandler = formObject.GetComponent<MouseEventHandler>();
            if (mouseEventHandler != null)
            {
                mouseEventHandler.OnPointerExitPrecisely(eventData);
            }
        }

        private static void OnPointerDownForm(GameObject formObject, UnityEngine.EventSystems.PointerEventData eventData)
        {
            MouseEventHandler mouseEventHandler = formObject.GetComponent<MouseEventHandler>();
            if (mouseEventHandler != null)
            {
                mouseEventHandler.OnPointerDownPrecisely(eventData);
            }
        }

        private static void OnPointerUpForm(GameObject formObject, UnityEngine.EventSystems.PointerEventData eventData)
        {
            MouseEventHandler mouseEventHandler = formObject.GetComponent<MouseEventHandler>();
            if (mouseEventHandler != null)
            {
                mouseEventHandler.OnPointerUpPrecisely(eventData);
            }
        }

        private static void OnBeginDragForm(GameObject formObject, UnityEngine.EventSystems.PointerEventData eventData)
        {
            MouseEventHandler mouseEventHandler = formObject.GetComponent<MouseEventHandler>();
            if (mouseEventHandler != null)
            {
                mouseEventHandler.OnBeginDragPrecisely(eventData);
            }
        }

        private static void OnDragForm(GameObject formObject, UnityEngine.EventSystems.PointerEventData eventData)
        {
            MouseEventHandler mouseEventHandler = formObject.GetComponent<MouseEventHandler>();
            if (mouseEventHandler != null)
            {
                mouseEventHandler.OnDragPrecisely(eventData);
            }
        }

        private static void OnEndDragForm(GameObject formObject, UnityEngine.EventSystems.PointerEventData eventData)
        {
        }
        private static void OnEnableMouseEventHandler(GameObject formObject, bool enable)
        {
        }

        /// <summary>
        /// Clears the editor selection; the true argument is passed through to ClearSelection as
        /// given.
        /// </summary>
        private static void OnClearSelection()
        {
            EditorObjectSelection.Instance.ClearSelection(true);
        }

        private static GameObject OnPickSelectObject()
        {
            return EditorObjectSelection.Instance.GetPickedObject();
        }

        /// <summary>
        /// Shows or hides the transform gizmo as the caller requests.
        /// </summary>
        private static void OnEnableGizmo(bool enable)
        {
            EasyGizmoManager.Instance.ShowGizmo(enable);
        }


        /// <summary>
        /// Passes the application-freeze notification to the media module's event.
        /// </summary>
        private void OnApplicationFreeze()
        {
            MediaModuleEvent.OnApplicationFreeze.Invoke();
        }
        #endregion
        /// <summary>
        /// Sends a new selection to the form layer. Every real form component goes into the list
        /// given to OnEditSelectListChange. Each real form item is also reported as the current
        /// item in order, so the last one in the list stays current. If none are real, the current
        /// item is cleared.
        /// </summary>
        private void OnSelectedItemsChange( List<BaseInstance> items)
        {
            if(items!=null&&items.Count>0)
            {
                List<ItemFormComp> itemFormCompList = new List<ItemFormComp>();
                for (int i = 0; i < items.Count;i++)
                {
                    BaseInstance instance = items[i];
                    if (instance == null)
                    {
                        // A null entry is resolved through a MouseEventHandler found on this
                        // component's GameObject or its parents, and then through the file
                        // manager's item lookup; if that fails the entry is skipped.
                        MouseEventHandler mouseEventHanlder = gameObject.GetComponentInParent<MouseEventHandler>();
                        if (mouseEventHanlder != null)
                        {
                            instance = FileManager.Instance.GetItem(mouseEventHanlder.gameObject);
                            if (instance != null)
                            {
                                OnSelectItem(instance);
                            }
                        }
                    }                      
                    else
                    {
                        OnSelectItem(instance);
                    }
                    if (instance != null && instance is ItemFormComp)
                    {
                        ItemFormComp formComp = instance as ItemFormComp;
                        if (formComp.itemDataForm.IsRealItem)
                        {
                            itemFormCompList.Add(formComp);
                        }
                    }                      
                }
                FormEventManager.Instance.OnEditSelectListChange(itemFormCompList);
                if (itemFormCompList.Count == 0)
                {
                    FormEventManager.Instance.OnGetSelectCurrentItem(null);
                }
            }
            else
            {
                // A null or empty selection clears both the form edit list and the current form
                // item.
                FormEventManager.Instance.OnEditSelectListChange(null);
                FormEventManager.Instance.OnGetSelectCurrentItem(null);
            }
            // Focus is updated after the form events, whatever the selection held.
            SetFocus(items);
        }

        /// <summary>
        /// A single selected item that has a FocusItem on its root takes focus itself. A single
        /// item without one, or more than one item, sends focus to the application manager. A null
        /// or empty list, or a single null item or rootless item, leaves focus unchanged.
        /// </summary>
        void SetFocus(List<BaseInstance> items)
        {
            if (items != null)
            {
                bool setAppFocus = false;
                if (items.Count == 1)
                {
                    if (items[0] != null && items[0].Root != null)
                    {
                        FocusItem focusItem = items[0].Root.GetComponent<FocusItem>();
                        if (focusItem != null)
                        {
                            FocusControl.Instance.SetFocus(focusItem);
                        }
                        else
                        {
                            setAppFocus = true;
                        }
                    }
                }
                else if (items.Count > 1)
                {
                    setAppFocus = true;
                }
                if (setAppFocus)
                {
                    FocusControl.Instance.SetFocus(this);
                }
            }
        }

        void OnSelectItem(BaseInstance item)
        {
            if (item != null)
            {
                // Only form components marked as real items count as the current form item; any
                // other item type is ignored.
                if (item is ItemFormComp && (item as ItemFormComp).itemDataForm.IsRealItem)
                {
                    FormEventManager.Instance.OnGetSelectCurrentItem(item as ItemFormComp);
                }
            }
        }
        /// <summary>
        /// Returns the item after currentItem on the current page, wrapping round: with 3 items and
        /// the current one at index 2, (2 + 1) % 3 = 0 picks the first. When the item is not on the
        /// page, or there is no current file or page, currentItem itself comes back, and null gives
        /// null.
        /// </summary>
        BaseInstance GetNextItem(BaseInstance currentItem)
        {
            BaseInstance nextItem=currentItem;
            if (nextItem != null)
            {
                List<BaseInstance> allItem = FileManager.Instance.CurrentFile?.CurrentPage?.ListItems;
                for (int i = 0; allItem != null && i < allItem.Count;i++)
                {
                    if(allItem[i].Equals(nextItem))
                    {
                        nextItem = allItem[(i + 1) % allItem.Count];
                        break;
                    }
                }
            }
            return nextItem;
        }

        /// <summary>
        /// First item of the current page, or null when there is no current file, no page or no
        /// items.
        /// </summary>
        BaseInstance GetStartItem()
        {
            BaseInstance startItem = null;
            List<BaseInstance> allItem = FileManager.Instance.CurrentFile?.CurrentPage?.ListItems;
            if(allItem!=null&&allItem.Count>0)
            {
                startItem = allItem[0];
            }
            return startItem;
        }




        #region IFocus

        /// <summary>
        /// On gaining focus, the manager becomes the current keyboard and clipboard responder and
        /// registers its GameObject for keyboard events.
        /// </summary>
        public void GotFocus()
        {
            KeyboardGeneralControl.Instance.SetCurrentResponser(this);
            KeyboardInputControl.Instance.AddResponseKeyboardTarget(gameObject, OnKeyboardEventListener);

            ClipboardResponControl.Instance.SetCurrentResponser(this);
        }

        /// <summary>
        /// Only the keyboard target registration is removed here; the clipboard and general
        /// keyboard responder settings stay as GotFocus left them.
        /// </summary>
        public void LostFocus()
        {
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(gameObject);
        }

        #endregion
        #region IKeyboardListener

        /// <summary>
        /// Keyboard events from the general keyboard control take the same handler as the ones
        /// registered in GotFocus.
        /// </summary>
        public void Response(KeyboardManager.ResonseInfo eventinfo)
        {
            OnKeyboardEventListener(eventinfo);

        }
        #endregion

        #region 微课笔记外卖 应用配置相关
        

        /// <summary>
        /// Applies changed settings only when the event carries a model.
        /// </summary>
        private void Instance_OnApplyProcessEvent(object sender, PublicSettingArgs e)
        {
            if (e.Model != null)
            {
                ApplySetting(e);
            }
        }

        private void Instance_OnLoadCompletedEvent(object sender, PublicSettingArgs e)
        {
            if (e.Model != null)
            {
                // The installer's language must be read before IsFirstInstall is checked; on first
                // install it replaces the stored settings language.
                InstallMultiLanguageConfig.Instance.GetInstallLanguage();
                if (InstallMultiLanguageConfig.Instance.IsFirstInstall)
                {
                    PublicSettingManager.Instance.PublicSettingModel.language = InstallMultiLanguageConfig.Instance.InstallLanguage;
                }

                //兼容性处理:由于安装程序存的值是1,2,而应用设置存的值是0,1
                int parsedValue = 0;
                // An enum's ToString returns digits only when the value matches no named member,
                // so a parse that succeeds means the stored value is outside the enum, and it
                // falls back to SimplifiedChinese; the region falls back to China by the same
                // test.
                if (Int32.TryParse(e.Model.language.ToString(), out parsedValue))
                {
                    e.Model.language = LanguageType.SimplifiedChinese;
                }
                if (Int32.TryParse(e.Model.resourceRegion.ToString(), out parsedValue))
                {
                    e.Model.resourceRegion = ResourceType.China;
                }

                // The normalized settings are saved before they are applied, so the file on disk
                // matches what takes effect.
                PublicSettingManager.Instance.SaveConfigToFile();

                ApplySetting(e);
            }
        }

        /// <summary>
        /// Pushes one settings model into the running systems: auto-backup config, UI language,
        /// updater language, basic-operation shortcuts and frame rate.
        /// </summary>
        void ApplySetting(PublicSettingArgs e)
        {
            MonoSingleton<AutoBackupSystem>.Instance.AutoBackupConfig = e.Model.autoBackupConfig;
            MultiLanguageManager.Instance.SetLanguage(MultiLanguageDef.ConvertLanguage(e.Model.language));
            int languageId = (int)e.Model.language;
            // UpdateLanguageDic is filled only when the updater was loaded (Windows, with its SDK).
            if (UpdateLanguageDic.ContainsKey(languageId))
                UpdateManager.Instance.SetOptionW(PriviZo.Update.OptionType.language, UpdateLanguageDic[languageId]);
            BasicOperationModule.Instance.EnableShortcut(e.Model.EnableBasicOperationShortcut);
            FrameUtility.SetFrameRate(e.Model.FrameRate);
        }

      

        #endregion

        #region 场景相关

        void OnPPTSceneCreated()
        {
            ScenePreviewDataManager.Instance.RequestOnlineRes();
        }

        /// <summary>
        /// Prepares scene tracks for a new scene. The camera is flagged as not initialized until
        /// the load completes, and an empty folder name does nothing more. Otherwise the track
        /// controller is cleared and rebuilt from the scene folder, with GetPPTRatio as its
        /// per-page scale callback.
        /// </summary>
        void OnSceneLoadStart(string folder)
        {
            MonoSingleton<CameraController>.Instance.IsInited = false;

            if (!string.IsNullOrEmpty(folder))
            {
                string rootPath = PPTSceneController.Instance.ScenesPath;
                string scenePath = Path.Combine(rootPath, folder);
                SceneTrackController.Instance.Clear();
                SceneTrackController.Instance.Initialize(scenePath, GetPPTRatio);
                if (FileManager.Instance.FileCount > 0)
                {
                    string defaultSceneID= PPTSceneController.Instance.GetDefaultSceneID();
                    for (int i = 0; i < FileManager.Instance.FileCount; i++)
                    {
                        FileInstance file = FileManager.Instance.GetFile(i);
                        if (file != null)
                        {
                            // Tracks are rebuilt from scratch only for a file that already had a
                            // theme different from the scene's default; a file with no theme keeps
                            // its stored indices. Every file is then stamped with the default
                            // theme.
                            bool needUpdateSceneTrack = !string.IsNullOrEmpty(file.SceneThemeId) && !file.SceneThemeId.Equals(defaultSceneID);
                            file.SceneThemeId = defaultSceneID;
                            for (int j = 0; j < file.PageCount; j++)
                            {
                                PageInstance page = FileManager.Instance.GetPage(file, j);
                                if (page != null)
                                {
                                    int trackIndex = -1;
                                    int lastTrackIndex = -1;
                                    int pageIndex = FileManager.Instance.GetPageIndex(file, page);
                                    // A file that keeps its tracks passes each page's stored track
                                    // index and the previous page's. The first page has no
                                    // predecessor, so its previous index is -1. A rebuilt file
                                    // passes -1 for both.
                                    if (!needUpdateSceneTrack)
                                    {
                                        trackIndex = page.TrackIndex ;
                                        // The previous page is looked up in the file being iterated.
                                        PageInstance lastPage = FileManager.Instance.GetPage(file, pageIndex - 1);
                                        lastTrackIndex = lastPage?.TrackIndex ?? -1;
                                    }
                                    SceneTrackController.Instance.SetPageSceneTrack(page, pageIndex, trackIndex, lastTrackIndex, page.PanoramaKey);
                                    SceneTrackController.Instance.SetGObjByPPTPoint(page.Root, SceneTrackController.Instance.GetSceneTrackByPage(page), j);
                                }
                            }
                            int fileOpertationCount = FileOperationRecord.Instance.GetRecordCount(file);
                            int recordCount =UndoRedoManager.Instance.GetMappingObjectUndoCount(file);                          
                            // The file is marked dirty if its scene record is dirty or if its
                            // operation record count no longer equals its undo count, so a scene
                            // change alone can mark the file unsaved.
                            FileManager.Instance.SetFileIsDirty(file, FileSceneRecord.Instance.IsDirty(file) || fileOpertationCount != recordCount);
                        }
                    }
                    // The main camera is placed on the current page's track, or on track 0 when
                    // there is no current file or page.
                    int currentTrackIndex = FileManager.Instance.CurrentFile?.CurrentPage?.TrackIndex ?? 0;
                    SceneTrack track = SceneTrackController.Instance.GetSceneTrackByTrackIndex(currentTrackIndex);
                    SceneTrackController.Instance.SetGObjByCamPoint(CameraManager.MainCamera.gameObject, track);
                }
            }
        }

        /// <summary>
        /// A successful load resets the page scale to 1 and hides the image-background scene. The
        /// camera counts as initialized only when the default scene is 3D, which completes the
        /// reset done in OnSceneLoadStart.
        /// </summary>
        void OnPPTSceneLoadCompleted(string folder,bool isSuccess)
        {
            if (isSuccess)
            {
                PageScaleController.Instance.SetPageScale(1);
                ImageBgComponent.ImageScene.Instance.GObject?.SetActive(false);
                MonoSingleton<CameraController>.Instance.IsInited = PPTSceneController.Instance.DefaultSceneIs3D();
            }          
        }

        void OnLoadSceneFromFile(object sender,LoadSceneEventArgs arg)
        {
            PPTSceneController.Instance.LoadSceneFromArgs(arg);
        }

        /// <summary>
        /// Callback handed to the scene track controller; it fixes the world flag and version to
        /// the scene track manager's current values.
        /// </summary>
        float GetPPTRatio(FileInstance file,int pageIndex)
        {
            return GetRatioInPPTX2Screen(file,pageIndex, SceneTrackManager.Instance.isWorld, SceneTrackManager.Instance.Version);
        }


        /// <summary>
        /// Clearing or applying a display template changes page appearance, so each affected page
        /// is snapshotted again; a null or empty page list does nothing.
        /// </summary>
        private void Instance_OnTemplateClear(object sender, DisplayTemplateClearEventArgs e)
        {
            if (e.Pages != null && e.Pages.Count > 0)
            {
                for (int i = 0; i < e.Pages.Count; i++)
                {
                    SnapshotHelper.SnapshotPage(e.Pages[i]);
                }
            }
        }

        private void Instance_OnTemplateApply(object sender, DisplayTemplateApplyEventArgs e)
        {
            if (e.Pages != null && e.Pages.Count > 0)
            {
                for (int i = 0; i < e.Pages.Count; i++)
                {
                    SnapshotHelper.SnapshotPage(e.Pages[i]);
                }
            }
        }

        private void Instance_OnParseCompletedEvent(object sender, EventArgs e)
        {
           
        }

        private void Instance_OnParsePagesInsertCompletedEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Once a page's items are parsed, its root is scaled to its camera track. The track's PPT
        /// point scale is multiplied on every axis by the page-to-screen ratio, and a snapshot
        /// follows after 0.1 seconds. A page not found in the file (index -1) is skipped, a missing
        /// track is logged, and any exception is logged instead of being thrown.
        /// </summary>
        private void OnParsePageItemsCompleted(string fileId,string pageID)
        {
            FileInstance file = FileManager.Instance.GetFileById(fileId);
            if (file != null)
            {
                PageInstance page = FileManager.Instance.GetPage(file, pageID);
                if (page != null)
                {
                    int pageIndex = FileManager.Instance.GetPageIndex(file, page);
                    try
                    {
                        if (pageIndex > -1)
                        {
                            SceneTrack cameraTrack = SceneTrackManager.Instance.GetSceneTrack(page.TrackIndex);
                            if (cameraTrack != null)
                            {
                                Vector3 pointScale = cameraTrack.GetPPTPointScaleWithRatio();
                                float scaleRatio = GetRatioInPPTX2Screen(file, pageIndex, SceneTrackManager.Instance.isWorld, SceneTrackManager.Instance.Version);
                                pointScale.x *= scaleRatio;
                                pointScale.y *= scaleRatio;
                                pointScale.z *= scaleRatio;
                                page.Root.transform.localScale = pointScale;
                                SnapshotHelper.SnapshotPageDelay(page, 0.1f);
                            }
                            else
                            {
                                LogHelper.LogError(string.Format("ParsePageItemsCompleted page scenetrack is null,pageindex {0} TrackIndex {1}", pageIndex, page.TrackIndex));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.LogError(e, "");
                    }
                }
            }                        
        }

        /// <summary>
        /// Shows a one-button alert; both the confirm button and the close button run
        /// CloseFileBrokenTip.
        /// </summary>
        private void OnPPTFileBroken(object sender, EventArgs e)
        {
            DlgAlertBox.CustomParam customParam  = new DlgAlertBox.CustomParam
            {
                buttonArr = new DlgAlertBox.ButtonType[] { DlgAlertBox.ButtonType.Center },
                buttonTextArr = new string[] { MultiLanguageDef.Common_Confirm },
                buttonClickActionArr = new Action[] { CloseFileBrokenTip},
                buttonSpacing = 0,
                centerText = "文件已损坏，无法打开",
                OnCloseButtonClickAction = CloseFileBrokenTip,
                titleText = MultiLanguageDef.COMMON_NOTIFY,
            };
            DlgAlertBox.CustomShow(customParam);
        }


        void CloseFileBrokenTip()
        {
            UIManager.Instance.Close<DlgAlertBox>();
        }

        #endregion
        #region 操作相关




        /// <summary>
        /// Returns the scale for a page. In world mode this is pptSceneHeight, which depends on
        /// version; otherwise it is the width-based ratio adjusted for camera aspect and horizontal
        /// limit, whatever the version. A missing page or data, or a zero width, returns 1, which
        /// also avoids dividing by zero below.
        /// </summary>
        internal float GetRatioInPPTX2Screen(FileInstance file,int pageIndex, bool isWorld, int version)
        {

            PageInstance page = file?.GetPage(pageIndex);
            var pageWidth = 0.0f;
            var pageHeight = 0.0f;


            if (page != null && page.Data!=null)
            {
                pageWidth = page.Data.Width;
                pageHeight = page.Data.Height;
            }

            var resultScale = 1.0f;

            if (pageWidth == 0)
            {
                return resultScale;
            }

            // This width-derived ratio is the starting value of pptSceneHeight and the base of the
            // non-world result.
            var ratio = 33.87f / (pageWidth / 28.346f);

            var pptSceneHeight = ratio;

            // Maps page width onto a 16-unit-wide frame, so cameraHeight is the page height on
            // a 16-wide basis. A 16:9 page gives 9, and a 4:3 page gives 12.
            var ratioPPTX2Screen = pageWidth / 16.0f;


            var cameraHeight = pageHeight / ratioPPTX2Screen;
            // Version 0 example: for a 960 x 540 page, cameraHeight is 540 / (960 / 16) = 9, which
            // is not above 9, so pptSceneHeight = ratio * 1920 / 960 = ratio * 2. Taller pages
            // switch to the height-based formula scaled by 1080 / pageHeight.
            if (version == 0)
            {
                if (cameraHeight > 9.0f)
                {
                    pptSceneHeight = 19.05f / (pageHeight / 28.346f);
                    pptSceneHeight *= 1080.0f / pageHeight;
                }
                else
                {
                    pptSceneHeight *= 1920.0f / pageWidth;
                }
            }
            else if (version == 1)
            {
                if (cameraHeight > 10.0f)
                {
                    pptSceneHeight = 19.05f / (pageHeight / 28.346f);
                }
            }

            // Camera aspect is rounded to two decimals and compared with 16:9. For 1920 x 1080 the
            // aspect rounds to 1.78, giving a tolerance of about 1.0013; for 1600 x 1200 it is
            // 1.33, giving about 0.748.
            var cameraRatio = System.Math.Round(CameraManager.MainCamera.pixelWidth / (float)CameraManager.MainCamera.pixelHeight, 2);
            var tolerance = (float)cameraRatio / 1.7777778f;
            // Horizontal limit per screen pixel. With tolerance it scales the non-world result to
            // the current window.
            var screenWidth = PPTRatioController.Instance.GetHoriLimit() / CameraManager.MainCamera.pixelWidth;
            resultScale = isWorld ? pptSceneHeight : tolerance * screenWidth * ratio;

            return resultScale;
        }

        #endregion

        public AppManager() : base()
        {
        }

        #region 跟进外部指令启动程序相关部分

        /// <summary>
        /// Sends the init message to the launcher window only when the launch command supplied a
        /// nonzero window handle; the handle is cast to int for the send.
        /// </summary>
        private void SendInitSuccess()
        {
            Debug.Log("SendInitSuccess");
            LauncherSender sender = new LauncherSender();
            if (_launcher.CommandsParser.CommandParam.hwnd != System.IntPtr.Zero)
            {
                if (sender != null)
                {
                    CommandsParser.InitMessage initmessage = new CommandsParser.InitMessage();
                    sender.Send((int)_launcher.CommandsParser.CommandParam.hwnd, initmessage);
                }
            }

        }
        #endregion

        /// <summary>
        /// Copy and cut act on the clipboard copy helper; paste goes through the clipboard manager.
        /// </summary>
        public void Copy()
        {
            ClipboardCopy.Instance.CopyItems();
        }

        public void Cut()
        {
            ClipboardCopy.Instance.CutItems();
        }

        public void Paste()
        {
            ClipboardManager.Instance.InvokePaste();
        }

        /// <summary>
        /// Number of currently selected items, resolved from the dependency container each call; a
        /// null selection list counts as 0.
        /// </summary>
        public int GetCutCopyTargetCount()
        {
            int count = 0;
            var items =DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (items != null)
            {
                count = items.Count;
            }
            return count;

        }
            
    }
}
