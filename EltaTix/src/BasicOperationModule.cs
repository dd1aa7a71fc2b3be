/*
 * Connects the BasicOperation gizmo and selection plugin to the application through a lazily
 * created singleton. Initialize configures the plugin and subscribes handlers to selection, gizmo,
 * shortcut and action events, and Release removes the same delegates, so the two should be called
 * as a pair. The scale, rotate and control-over callbacks look up the data model for the
 * manipulated GameObject through FileManager and pass it to that object's PPTMouseEventHandler.
 * Gizmo mouse events push cursor styles onto CursorSystem.CursorManager and pop them again; the
 * style depends on the gizmo kind and, for size handles, on the handle's index. Action play and
 * stop events hide the gizmo while an action runs on a selected item and show it again afterwards.
 */
using System;
using System.Collections.Generic;
using BasicOperation;
using MouseEventHandler = BasicOperation.MouseEventHandler;
using GizmoOperateDirection = BasicOperation.GizmoOperateDirection;
using UnityEngine;
using UnityEngine.EventSystems;
using Autofac;
using PriviZo.Form;
using GalroRo;
using SylaTec;
using PriviZo.ActionComponent;

namespace EltaTix {
    public class BasicOperationModule {
        /// <summary>
        /// Stays null until Instance is first read; nothing in this class resets it.
        /// </summary>
        private static BasicOperationModule _instance;

        /// <summary>
        /// Uses double-checked locking. The outer test avoids taking the lock once the instance
        /// exists. The inner test stops two threads that both passed the outer test from each
        /// creating an instance. The static locker is initialized before any static member is used,
        /// so it is never null here.
        /// </summary>
        public static BasicOperationModule Instance {
            get {
                if (_instance == null) {
                    lock (locker) {
                        if (_instance == null) {
                            _instance = new BasicOperationModule();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Raised only through OnMouseStartDragInvoke, and OnMouseDragEnd only through
        /// OnMouseEndDragInvoke; nothing else in this class fires either event.
        /// </summary>
        public event EventHandler OnMouseDragStart;
        public event EventHandler OnMouseDragEnd;

        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private BasicOperationModule() {

        }
        ~BasicOperationModule() {

        }
        /// <summary>
        /// Lock object used only by the Instance getter.
        /// </summary>
        private static object locker = new object();


        /// <summary>
        /// Builds the plugin config and calls Init, then adjusts EasyGizmoManager,
        /// EditorObjectSelection and the gizmo camera, then subscribes the handlers. If this is
        /// called twice without Release, each GizmoEventHandler event receives every handler twice.
        /// </summary>
        public void Initialize() {
            ConfigParams configParams = new ConfigParams();
            configParams.mainRenderCamera = Camera.main;
            // Converts a layer index into a bit mask; a layer id of 8 gives 1 << 8 = 256. The
            // unselectable mask is built the same way from the UI layer.
            configParams.selectableLayerBinary = 1 << SylaTec.LayerId.Selectable;
            configParams.gizmoLayerIdx = SylaTec.LayerId.GizmoLayer;
            configParams.unSelectableLayerBinary = 1 << SylaTec.LayerId.UI;
            configParams.resourcePath = Application.streamingAssetsPath + "/ThirdPlugins/BasicOperation/basicoperationres.ab";
            // Shortcuts start off. EnableShortcut later switches isSupportShortcut,
            // handlePositionAdapt and limitMoveStepRange on or off together.
            configParams.shortcutConfig.isSupportShortcut = false;
            configParams.shortcutConfig.handlePositionAdapt = false;
            configParams.shortcutConfig.limitMoveStepRange = false;
            configParams.shortcutConfig.moveShortcutDelta = 0.1f;

            BasicOperationPlugin.Instance.Init(configParams);

            // These static gizmo sizes and the selection box settings are assigned after Init, so
            // the values set here are the ones that remain in place.
            EasyGizmoManager.GIZMO_FRAME_WIDTH = 2f;
            EasyGizmoManager.ROTATE_RADIUS_EXPAND = 15f;
            EditorObjectSelection.Instance.ObjectSelectionSettings.ObjectSelectionBoxRenderSettings.SelectionBoxStyle = ObjectSelectionBoxStyle.Link;
            EditorObjectSelection.Instance.ObjectSelectionSettings.ObjectSelectionBoxRenderSettings.SelectionBoxLineColor = new Color32(255, 192, 0, 255);
            // Unity renders cameras with a lower depth first, so this sets where the gizmo camera
            // falls in that order.
            BasicOperation.CameraManager.Instance.GizmoCam.depth = 0f;


            // Each registration from here down has a matching removal in Release, using the same
            // method group.
            ShortcutKeysManager.Instance.shorcutControlObj.RegisterShortcutEventObjectsScaleListener(OnShortcutScalingObject);
            SelectionManager.Instance.RegisterSelectionListChangeListener(SelectionChange);
            OperationManager.Instance.RegisterCustomGizmoEventObjectsControlOverListener(OnControlOver);
            OperationManager.Instance.RegisterCustomGizmoEventObjectsPreScaleListener(OnPrevScalingObject);
            OperationManager.Instance.RegisterCustomGizmoEventObjectsScaleListener(OnScalingObject);
            OperationManager.Instance.RegisterCustomGizmoEventObjectsRotateListener(OnRotatingObject);
            OperationManager.Instance.RegisterCustomGizmoEventObjectsMoveEndListener(OnGizmo2DEventInvoke);
            OperationManager.Instance.RegisterAttachGizmoListener(SetGameObjectTips);
            GizmoEventHandler.OnGMouseEnter += OnGMouseEnter;
            GizmoEventHandler.OnGMouseDown += OnGMouseDown;
            GizmoEventHandler.OnGMouseUp += OnGMouseUp;
            GizmoEventHandler.OnGMouseEndDrag += OnGMouseEndDrag;
            GizmoEventHandler.OnGMouseExit += OnGMouseExit;
            GizmoEventHandler.OnGMouseInteractable += OnGMouseInteractable;

            ActionModuleEvent.OnActionStopEvent.AddListener(OnActionStopEvent);
            // Stop and complete both go to OnActionStopEvent, so a finished action restores the
            // gizmo in the same way as a stopped one.
            ActionModuleEvent.OnActionCompleteEvent.AddListener(OnActionStopEvent);
            ActionModuleEvent.OnReadPlayActionEvent.AddListener(OnReadPlayActionEvent);


            // Keeps only the singleton EditorObjectSelection. Destroy is called on each extra
            // component, not on its GameObject.
            EditorObjectSelection[] editorObjectSelection = UnityEngine.Object.FindObjectsOfType(typeof(EditorObjectSelection)) as EditorObjectSelection[];
            for (int i = 0; i < editorObjectSelection.Length; i++) {
                if (editorObjectSelection[i] != EditorObjectSelection.Instance) {
                    UnityEngine.Object.Destroy(editorObjectSelection[i]);
                }
            }

        }

        /// <summary>
        /// Hides the gizmo when an action starts to play on an item that is part of the current
        /// selection. It returns early when there is no open file or page, or when the gizmo is
        /// already disabled.
        /// </summary>
        private void OnReadPlayActionEvent(ActionData data) {
            if (GalroRo.FileManager.Instance.CurrentFile == null || GalroRo.FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            if (!EasyGizmoManager.Instance.Benable)
                return;
            PriviZo.DataProvider.BaseData.BaseInstance baseInstance = GalroRo.FileManager.Instance.GetItem(GalroRo.FileManager.Instance.CurrentFile, GalroRo.FileManager.Instance.CurrentFile.CurrentPage, data.itemId);
            // HasSelection is checked on the item's Root, so an action on a child item counts as
            // an action on its selected root.
            if (Autofac.DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().HasSelection(baseInstance.Root)) {
                EasyGizmoManager.Instance.ShowGizmo(false);
            }
        }

        /// <summary>
        /// Mirror of OnReadPlayActionEvent. It returns early if the gizmo is already enabled, finds
        /// the action on the current page by uniqueId, and shows the gizmo again only if that
        /// action's item root is selected. If no action has the id, Find returns null and nothing
        /// happens.
        /// </summary>
        private void OnActionStopEvent(string actionTemplateId, int uniqueId) {
            if (GalroRo.FileManager.Instance.CurrentFile == null || GalroRo.FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            if (EasyGizmoManager.Instance.Benable)
                return;
            var actionData = GalroRo.FileManager.Instance.CurrentFile.CurrentPage.Actions.Find(
                         (aciont) => aciont.uniqueId == uniqueId);
            if (actionData == null)
                return;
            PriviZo.DataProvider.BaseData.BaseInstance baseInstance = GalroRo.FileManager.Instance.GetItem(GalroRo.FileManager.Instance.CurrentFile, GalroRo.FileManager.Instance.CurrentFile.CurrentPage, actionData.itemId);
            if (Autofac.DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().HasSelection(baseInstance.Root)) {
                EasyGizmoManager.Instance.ShowGizmo(true);
            }
        }

        /// <summary>
        /// Undoes the subscriptions made in Initialize. Each try block logs an exception and lets
        /// the later blocks run. A throw inside a block skips the removals after it in that same
        /// block.
        /// </summary>
        public void Release() {
            ShortcutKeysManager.Instance.shorcutControlObj.RemoveShortcutEventObjectsScaleListener(OnShortcutScalingObject);
            SelectionManager.Instance.RemoveSelectionLister(SelectionChange);

            try {
                OperationManager.Instance.RemoveCustomGizmoEventObjectsControlOvListener(OnControlOver);
                OperationManager.Instance.RemoveCustomGizmoEventObjectsPreScaleListener(OnPrevScalingObject);
                OperationManager.Instance.RemoveCustomGizmoEventObjectsScaleListener(OnScalingObject);
                OperationManager.Instance.RemoveCustomGizmoEventObjectsRotateListener(OnRotatingObject);
                OperationManager.Instance.RemoveCustomGizmoEventObjectsMoveEndListener(OnGizmo2DEventInvoke);
                OperationManager.Instance.RemoveAttachGizmoListener(SetGameObjectTips);

            } catch (Exception e) {
                LogHelper.LogError(e, "");
            }

            try {
                GizmoEventHandler.OnGMouseEnter -= OnGMouseEnter;
                GizmoEventHandler.OnGMouseDown -= OnGMouseDown;
                GizmoEventHandler.OnGMouseUp -= OnGMouseUp;
                GizmoEventHandler.OnGMouseEndDrag -= OnGMouseEndDrag;
                GizmoEventHandler.OnGMouseExit -= OnGMouseExit;
                GizmoEventHandler.OnGMouseInteractable -= OnGMouseInteractable;
            } catch (Exception e) {
                LogHelper.LogError(e, "");
            }
            // These action listener removals sit outside any try, so an exception here reaches the
            // caller.
            ActionModuleEvent.OnActionStopEvent.RemoveListener(OnActionStopEvent);
            ActionModuleEvent.OnActionCompleteEvent.RemoveListener(OnActionStopEvent);
            ActionModuleEvent.OnReadPlayActionEvent.RemoveListener(OnReadPlayActionEvent);

        }

        /// <summary>
        /// Acts only when the requested state differs from the current one, so repeating a call
        /// changes nothing. Afterwards it calls ShowGizmo with the current Benable value, which
        /// reapplies the existing visibility under the new shortcut flags.
        /// </summary>
        public void EnableShortcut(bool enable) {
            if (enable != ShortcutUtility.Config.isSupportShortcut) {
                ShortcutUtility.Config.isSupportShortcut = enable;
                ShortcutUtility.Config.limitMoveStepRange = enable;
                ShortcutUtility.Config.handlePositionAdapt = enable;
                EasyGizmoManager.Instance.ShowGizmo(EasyGizmoManager.Instance.Benable);
            }
        }

        /// <summary>
        /// Forwards each plugin selection change to ItemSelection, resolved from the container on
        /// every call, which raises its own selected-items-changed event.
        /// </summary>
        private void SelectionChange(object sender, SelectionEventArgs args) {
            var itemSelection = Autofac.DependencyInjection.Container.Resolve<ItemSelection>();
            itemSelection.InvokeSelectedItemsChanged();
        }

        /// <summary>
        /// Called when a gizmo operation finishes. For each object it tries the object's own model
        /// first, then the model of the nearest parent with a MouseEventHandler. Only the 2D size
        /// gizmo triggers OnScalingOver, and that behaviour is read from the object itself, not
        /// from the parent.
        /// </summary>
        private void OnControlOver(GizmoKind gizmoKind, GizmoOperateDirection operateDirection, List<GameObject> objs) {
            foreach (var obj in objs) {
                var model = FileManager.Instance.GetItem(obj);
                if (model == null) {
                    var eventHandler = obj.GetComponentInParent<MouseEventHandler>();
                    if (eventHandler != null) {
                        model = FileManager.Instance.GetItem(eventHandler.gameObject);
                    }
                }
                if (model != null) {
                    if (gizmoKind == GizmoKind.GizmoKind2DSize) {
                        var behaviour = obj.GetComponent<PPTMouseEventHandler>();
                        if (behaviour != null) {
                            behaviour.OnScalingOver(model, operateDirection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a default PrevScaleInfo when the object has no PPTMouseEventHandler. Otherwise
        /// the model, which may be null, goes straight to the behaviour.
        /// </summary>
        private PrevScaleInfo OnPrevScalingObject(GameObject obj, GizmoOperateDirection dragDirection) {
            var behaviour = obj.GetComponent<PPTMouseEventHandler>();
            if (behaviour == null)
                return new PrevScaleInfo();

            return behaviour.OnPrevScalingObject(FileManager.Instance.GetItem(obj), dragDirection);

        }

        /// <summary>
        /// Exceptions are logged and swallowed, so one failed scale does not break the plugin's
        /// callback chain.
        /// </summary>
        private void OnScalingObject(GameObject obj, Vector2 prevScale, Vector2 afterScale, GizmoOperateDirection dragDirection) {
            try {
                var model = FileManager.Instance.GetItem(obj);
                if (model != null) {
                    var behaviour = obj.GetComponent<PPTMouseEventHandler>();
                    if (behaviour != null) {
                        behaviour.OnScalingObject(model, prevScale, afterScale, dragDirection);
                    }
                }
            } catch (Exception e) {
                Debug.LogError("## CS:BasicOperationModule Func:OnScalingObject Info:" + e);
            }
        }
        /// <summary>
        /// Form items are resized through FormDisplayManager with the scale delta added to the
        /// current sizeDelta. For example, sizeDelta (100, 50), prevScale (10, 10) and afterScale
        /// (12, 10) give (102, 50). If the transform is not a RectTransform, the member access
        /// throws and the catch below logs it.
        /// </summary>
        private void OnShortcutScalingObject(GameObject obj, Vector2 prevScale, Vector2 afterScale, GizmoOperateDirection dragDirection) {
            try {
                var model = FileManager.Instance.GetItem(obj);
                if (model != null) {
                    if (model is ItemFormComp) {
                        var item = model as ItemFormComp;
                        if (item != null) {
                            FormDisplayManager.Instance.RefreshSize(item, (obj.transform as RectTransform).sizeDelta + afterScale - prevScale, true);
                        }
                    } else {
                        // Items that are not forms take the same path as gizmo scaling.
                        var behaviour = obj.GetComponent<PPTMouseEventHandler>();
                        if (behaviour != null) {
                            behaviour.OnScalingObject(model, prevScale, afterScale, dragDirection);
                        }
                    }
                }
            } catch (Exception e) {
                Debug.LogError("## CS:BasicOperationModule Func:OnShortcutScalingObject Info:" + e);
            }

        }

        /// <summary>
        /// Passes the model to the behaviour without a null check; the object's
        /// PPTMouseEventHandler receives whatever GetItem returns.
        /// </summary>
        private void OnRotatingObject(GameObject obj) {
            var behaviour = obj.GetComponent<PPTMouseEventHandler>();
            if (behaviour != null) {
                behaviour.OnRotatingObject(FileManager.Instance.GetItem(obj));
            }
        }

        /// <summary>
        /// Records a statistics event after a move ends. The OperateType value depends on the sign
        /// of the dot product between the movement and the main camera's forward vector. A movement
        /// of (0, 0, 2) with forward (0, 0, 1) gives 2 &gt; 0 and picks the first label; zero
        /// movement picks the second.
        /// </summary>
        private void OnGizmo2DEventInvoke(GameObject obj, Vector3 preLocation, Vector3 afterLocation) {
            if (obj != null) {
                Vector3 movement = afterLocation - preLocation;
                Vector3 dir = SylaTec.CameraManager.MainCamera.transform.forward;
                string type = string.Empty;
                if (Vector3.Dot(movement, dir) > 0) {
                    type = "调远";
                }
                else {
                    type = "调近";
                }
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                eventParams.Add("OperateType", type);
                PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.MainStageArea_AdjustItemDistance], eventParams);
            }
        }

        /// <summary>
        /// The null check keeps the call from throwing when no one has subscribed.
        /// </summary>
        public void OnMouseStartDragInvoke() {
            if (OnMouseDragStart != null) {
                OnMouseDragStart(this, EventArgs.Empty);
            }
        }
        public void OnMouseEndDragInvoke() {
            if (OnMouseDragEnd != null) {
                OnMouseDragEnd(this, EventArgs.Empty);
            }
        }

        #region Cursor
        /// <summary>
        /// Every gizmo cursor is queued with priority 1000 and bound to the hovered gizmo object.
        /// The exit and drag handlers later remove it by style, using the same style function.
        /// </summary>
        private void OnGMouseEnter(GizmoEventInfo eventInfo) {
            CursorSystem.CursorStyle cursorStyle = GetGizmoCursorStyle(eventInfo);
            CursorSystem.CursorManager.Enqueue(new CursorSystem.CursorInfo {
                cursorStyle = cursorStyle,
                bindObj = eventInfo.currentGizmo,
                priority = 1000
            });
        }
        /// <summary>
        /// For size handles, replaces the directional size cursor with Cross for as long as the
        /// button is held. Cross is dequeued on mouse up or at the end of a drag.
        /// </summary>
        private void OnGMouseDown(GizmoEventInfo eventInfo) {
            if (eventInfo.gizmoKind == GizmoKind.GizmoKind2DSize) {
                GizmoOperateDirection scaleDirection = GetScaleDirection(eventInfo);
                CursorSystem.CursorManager.Dequeue(GetScaleCursorSytle(scaleDirection));
                CursorSystem.CursorManager.Enqueue(new CursorSystem.CursorInfo {
                    cursorStyle = CursorSystem.CursorStyle.Cross,
                    bindObj = eventInfo.currentGizmo,
                    priority = 1000
                });
            }
        }
        private void OnGMouseUp(GizmoEventInfo eventInfo) {
            if (eventInfo.gizmoKind == GizmoKind.GizmoKind2DSize) {
                CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Cross);
            }
        }
        /// <summary>
        /// After a drag, removes the hover cursor only if the pointer has left the gizmo, because
        /// OnGMouseExit kept it during the drag. It then picks the selectable object under the
        /// mouse and sends it a precise pointer-enter, so hover feedback resumes without the mouse
        /// having to move.
        /// </summary>
        private void OnGMouseEndDrag(GizmoEventInfo eventInfo) {
            if (eventInfo.gizmoKind == GizmoKind.GizmoKind2DSize) {
                CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Cross);
            } else if (eventInfo.currentGizmo != null) {
                GizmoEventHandler gizmoEventHandler = eventInfo.currentGizmo.GetComponent<GizmoEventHandler>();
                if (gizmoEventHandler != null && gizmoEventHandler.isMouseEnter == false) {
                    CursorSystem.CursorManager.Dequeue(GetGizmoCursorStyle(eventInfo));
                }
            }
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.mousePosition;
            GameObject hitObject = PreciseSelectionManager.Instance.GetPickedGameObject(TagLayerManager.Instance.SelectableLayerBinary, eventData.position);
            if (hitObject != null) {
                PPTMouseEventHandler behaviour = hitObject.GetComponent<PPTMouseEventHandler>();
                if (behaviour != null) {
                    behaviour.OnPointerEnterPrecisely(eventData);
                }
            }
        }
        private void OnGMouseInteractable(bool interactable, GizmoEventInfo eventInfo) {
            if (!interactable) {
                CursorSystem.CursorManager.Dequeue(GetGizmoCursorStyle(eventInfo));
            }
        }
        /// <summary>
        /// While the gizmo is pressed or being dragged, the cursor stays even after the pointer
        /// leaves. OnGMouseEndDrag removes it later if the pointer is still outside.
        /// </summary>
        private void OnGMouseExit(GizmoEventInfo eventInfo) {
            bool keep = false;
            if (eventInfo.currentGizmo != null) {
                GizmoEventHandler gizmoEventHandler = eventInfo.currentGizmo.GetComponent<GizmoEventHandler>();
                if (gizmoEventHandler != null && (gizmoEventHandler.isDraging || gizmoEventHandler.isMouseDown)) {
                    keep = true;
                }
            }
            if (!keep) {
                CursorSystem.CursorManager.Dequeue(GetGizmoCursorStyle(eventInfo));
            }
        }

        /// <summary>
        /// Any gizmo kind not listed returns Arrow.
        /// </summary>
        private CursorSystem.CursorStyle GetGizmoCursorStyle(GizmoEventInfo eventInfo) {
            CursorSystem.CursorStyle cursorStyle = CursorSystem.CursorStyle.Arrow;
            switch (eventInfo.gizmoKind) {
                case GizmoKind.GizmoKind2DRotateU:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Vert;
                    break;
                case GizmoKind.GizmoKind2DRotateUP:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Vert_Up;
                    break;
                case GizmoKind.GizmoKind2DRotateUDown:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Vert_Down;
                    break;
                case GizmoKind.GizmoKind2DRotateV:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Hori;
                    break;
                case GizmoKind.GizmoKind2DRotateVRight:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Hori_Up;
                    break;
                case GizmoKind.GizmoKind2DRotateVLeft:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Hori;
                    break;
                case GizmoKind.GizmoKind2DRotateW:
                    cursorStyle = CursorSystem.CursorStyle.Rotate;
                    break;
                case GizmoKind.GizmoKind2DRotateWTopRight:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Anti_Clock;
                    break;
                case GizmoKind.GizmoKind2DRotateWDownLeft:
                    cursorStyle = CursorSystem.CursorStyle.Rotate_Clockwise;
                    break;
                case GizmoKind.GizmoKind2DSize:
                    GizmoOperateDirection scaleDirection = GetScaleDirection(eventInfo);
                    cursorStyle = GetScaleCursorSytle(scaleDirection);
                    break;
                case GizmoKind.GizmoZMove:
                    cursorStyle = CursorSystem.CursorStyle.FarNear;
                    break;
                case GizmoKind.GizmoZPlusMove:
                    cursorStyle = CursorSystem.CursorStyle.Far;
                    break;
                case GizmoKind.GizmoZSubMove:
                    cursorStyle = CursorSystem.CursorStyle.Near;
                    break;
            }
            return cursorStyle;
        }
        /// <summary>
        /// Finds the direction from the hovered handle's position in its parent's TwoDScaleballSet
        /// and casts that index to GizmoOperateDirection; index 3 gives (GizmoOperateDirection)3.
        /// Returns None if there is no parent, no script or list, or the handle is not in the list.
        /// Requires currentGizmo to be non-null.
        /// </summary>
        private GizmoOperateDirection GetScaleDirection(GizmoEventInfo eventInfo) {
            GizmoOperateDirection scaleOperation = GizmoOperateDirection.None;
            Transform trans = eventInfo.currentGizmo.transform.parent;
            if (trans != null) {
                MonGizmoScript monGizmoScript = trans.GetComponent<MonGizmoScript>();
                if (monGizmoScript != null) {
                    List<GameObject> gizmoObjs = monGizmoScript.GizmoComponent.TwoDScaleballSet;
                    if (gizmoObjs != null) {
                        int index = gizmoObjs.IndexOf(eventInfo.currentGizmo);
                        if (index >= 0) {
                            scaleOperation = (GizmoOperateDirection)index;
                        }
                    }
                }
            }
            return scaleOperation;
        }
        /// <summary>
        /// Handles on opposite sides share one cursor style. Any other direction, including None,
        /// returns Arrow.
        /// </summary>
        private CursorSystem.CursorStyle GetScaleCursorSytle(GizmoOperateDirection scaleOperation) {
            CursorSystem.CursorStyle cursorStyle = CursorSystem.CursorStyle.Arrow;
            switch (scaleOperation) {
                case GizmoOperateDirection.DownLeft:
                case GizmoOperateDirection.UpRight:
                    cursorStyle = CursorSystem.CursorStyle.Size_NWSE;
                    break;
                case GizmoOperateDirection.LeftCenter:
                case GizmoOperateDirection.RightCenter:
                    cursorStyle = CursorSystem.CursorStyle.Size_NS;
                    break;
                case GizmoOperateDirection.UpLeft:
                case GizmoOperateDirection.DownRight:
                    cursorStyle = CursorSystem.CursorStyle.Szie_NESW;
                    break;
                case GizmoOperateDirection.TopCenter:
                case GizmoOperateDirection.DownCenter:
                    cursorStyle = CursorSystem.CursorStyle.Size_WE;
                    break;
            }
            return cursorStyle;
        }
        #endregion

        #region TIPS

        /// <summary>
        /// Runs when gizmos are attached. For each control it sets the gizmo Canvas sortingOrder to
        /// 1 and adds hover tips to the move and rotate parts. Null-conditional access skips null
        /// entries and missing gizmo objects. A missing part passes a null GameObject to
        /// AddMouseHoverTip.
        /// </summary>
        private void SetGameObjectTips(List<Gizmo2DControlInfo> gizmo2DControlObjs) {
            if (gizmo2DControlObjs != null) {
                for (int i = 0; i < gizmo2DControlObjs.Count; i++) {
                    //设置图层
                    var posLayer = gizmo2DControlObjs[i]?.gizmoObj?.GetComponent<Canvas>();
                    if (posLayer != null) {
                        posLayer.sortingOrder = 1;
                    }
                    MonGizmoScript monGizmoScript = gizmo2DControlObjs[i]?.gizmoObj?.GetComponentInChildren<MonGizmoScript>();
                    if (monGizmoScript != null) {
                        // Every tip uses the same anchor and flag; only the target part and the
                        // text key change.
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.MoveStep?.gameObject, MultiLanguageDef.TIP_MoveStep, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.MoveStepLeft?.gameObject, MultiLanguageDef.TIP_MoveStepLeft, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.MoveStepRight?.gameObject, MultiLanguageDef.TIP_MoveStepRight, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByXAxis?.gameObject, MultiLanguageDef.TIP_RotateByXAxis, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByXAxisUp?.gameObject, MultiLanguageDef.TIP_RotateByXAxisUp, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByXAxisDown?.gameObject, MultiLanguageDef.TIP_RotateByXAxisDown, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByYAxis?.gameObject, MultiLanguageDef.TIP_RotateByYAxis, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByYAxisUp?.gameObject, MultiLanguageDef.TIP_RotateByYAxisUp, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByYAxisDown?.gameObject, MultiLanguageDef.TIP_RotateByYAxisDown, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByZAxis?.gameObject, MultiLanguageDef.TIP_RotateByZAxis, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByZAxisLeft?.gameObject, MultiLanguageDef.TIP_RotateByZAxisLeft, TextAnchor.MiddleLeft, true);
                        MouseHoverTip.AddMouseHoverTip(monGizmoScript.GizmoComponent.RotateByZAxisRight?.gameObject, MultiLanguageDef.TIP_RotateByZAxisRight, TextAnchor.MiddleLeft, true);
                    }
                }
            }
        }

        #endregion
    }
}
