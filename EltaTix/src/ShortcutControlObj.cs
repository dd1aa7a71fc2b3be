/*
 * Handles keyboard shortcuts and drag-copying for the items selected on the current page of the
 * open file. The constructor subscribes to two events: a selection change refreshes the shared
 * static selection and resizes the Old* arrays, and a drag start sets isDrag. During a drag,
 * CreateVirtualGameObject builds a temporary copy of each selected item, paired by index with its
 * original. EndDragWithCopy then adds permanent copies where the temporary ones ended up, while
 * EndDragWithoutCopy moves the originals there as one undo step; both then remove the temporary
 * copies. The move, rotate and scale shortcuts act on the shared selection, and SetOldProp must
 * run before SetUndoRedo because the undo step is built from the values stored by index.
 */
using Autofac;
using BasicOperation;
using CameraManager = SylaTec.CameraManager;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using EltaTix.UndoRedoOperations;
using GalroRo;
using SylaTec;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Holds two event subscriptions made in its constructor, so Dispose must be called to release
    /// them.
    /// </summary>
    public class ShortcutControlObj : IDisposable
    {
        /// <summary>
        /// Direction used by MoveObj: Left and Right change the local x coordinate, and Up and Down
        /// change the local y coordinate.
        /// </summary>
        public enum ShortcutMoveObjDirection
        {
            Left = 0,
            Right = 1,
            Up = 2,
            Down = 3,
        }

        /// <summary>
        /// Raised by ScaleObj once for each scaled object, with that object's scale before and
        /// after the shortcut and the direction it scaled toward.
        /// </summary>
        public delegate void GameObjectsScaleEvent(GameObject obj, Vector2 prevScale, Vector2 afterScale,
            GizmoOperateDirection dragDirection);

        /// <summary>
        /// Distance in local units that one MoveObj call moves an item; MOVEDIRECTION_SLOWYL is the
        /// smaller distance used when isSlowly is true.
        /// </summary>
        private const int MOVEDIRECTION = 10;
        private const int MOVEDIRECTION_SLOWYL = 4;
        /// <summary>
        /// CreateVirtualGameObject creates both objects anew each time it builds a set of copies.
        /// ShowItem, HideVirtualItem and EndDrag only use them after checking that the item lists
        /// are non-empty, and those lists are filled only after the objects exist.
        /// </summary>
        private ShortcutChangeItemAlpah virtualAlpah;
        private ShortcutChangeItemAlpah OriginAlpah;
        /// <summary>
        /// isDrag is set by the drag-start event and cleared only at the end of EndDrag; it gates
        /// CreateVirtualGameObject and both end methods. isCopyDrag selects which branch EndDrag
        /// takes.
        /// </summary>
        bool isDrag = false;
        bool isCopyDrag = false;

        /// <summary>
        /// VirtualItems[i] is the temporary copy of OriginItems[i], and EndDrag reads both lists at
        /// the same index. For that reason the two lists are filled together and cleared together.
        /// </summary>
        List<BaseInstance> VirtualItems = new List<BaseInstance>();
        List<BaseInstance> OriginItems = new List<BaseInstance>();

        /// <summary>
        /// This list is static, so every ShortcutControlObj instance shares it, and each instance's
        /// selection handler replaces it.
        /// </summary>
        static List<BaseInstance> listSelectedItems = new List<BaseInstance>();
        /// <summary>
        /// Rotation direction passed to every RotateObj call; it starts at RIGHT_ONE and changes
        /// only through ChangeRotateDirection.
        /// </summary>
        private GIZMOROTDIR _rotateDirection = GIZMOROTDIR.RIGHT_ONE;

        public ShortcutControlObj()
        {
            // Dispose removes both handlers; until then, the event sources keep this object
            // reachable.
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged += OnSelectedItemsChange;
            BasicOperationModule.Instance.OnMouseDragStart += OnMouseDragStart;
        }

        private void OnSelectedItemsChange(List<BaseInstance> items)
        {
            // The items argument is ignored, and the selection is read again from ItemSelection.
            // The Old* arrays are recreated at the new count so that index i in SetOldProp and
            // SetUndoRedo refers to the same selected item; any values captured earlier are
            // discarded.
            listSelectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            OldPosition = new Vector3[listSelectedItems?.Count ?? 0];
            OldRotation = new Vector3[listSelectedItems?.Count ?? 0];
            OldScale = new Vector3[listSelectedItems?.Count ?? 0];
            OldWidth = new float[listSelectedItems?.Count ?? 0];
            OldHeight = new float[listSelectedItems?.Count ?? 0];
        }

        private void OnMouseDragStart(object sender, EventArgs e)
        {
            isDrag = true;
        }

        /// <summary>
        /// Runs only while isDrag is set. The copies are built once per drag: later calls find
        /// VirtualItems non-empty and only reapply ShowItem and select the copies again.
        /// </summary>
        public void CreateVirtualGameObject()
        {
            if (isDrag)
            {
                if (VirtualItems != null && VirtualItems.Count == 0)
                {
                    virtualAlpah = new ShortcutChangeItemAlpah();
                    OriginAlpah = new ShortcutChangeItemAlpah();
                    var listSelectedCount = listSelectedItems.Count;
                    if (listSelectedItems != null && listSelectedCount > 0)
                    {
                        for (var i = 0; i < listSelectedCount; i++)
                        {
                            var baseInstance = listSelectedItems[i];
                            if (baseInstance != null)
                            {
                                // The temporary item is built from a copy of the original's data,
                                // not the data object itself, and is added to the current page of
                                // the current file like any other item.
                                var data = DataConvertHelper.CopyTargetObject(baseInstance.Data) as BaseData;
                                Debug.LogError("CreateVirtualGameObject");

                                var itemInstance =
                                    ItemInstanceFactory.CreateItemInstanceByItemData(data, listSelectedCount);
                                GalroRo.FileManager.Instance.AddItem(
                                    GalroRo.FileManager.Instance.CurrentFile,
                                    GalroRo.FileManager.Instance.CurrentFile.CurrentPage, itemInstance);

                                //将虚拟的对象缩到原来的位置，将原来的东西拉近
                                Vector3 target = new Vector3();
                                // Swaps the two local positions. For example, with the original at
                                // (100,50,0) and the new copy created at (120,30,0), the copy
                                // moves to (100,50,0) and the original moves to (120,30,0).
                                target = itemInstance.Root.transform.localPosition;
                                itemInstance.Root.transform.localPosition = baseInstance.Root.transform.localPosition;
                                baseInstance.Root.transform.localPosition = target;
                                // The copy-drag direction is the x and y of the copy's root world
                                // position minus its data LocalPosition, measured after the swap.
                                // For example, a position of (100,50,0) and data of (120,30,0)
                                // give (-20,20).
                                var mouseEventHandler = itemInstance.Root.GetOrAddComponent<MouseEventHandler>();
                                mouseEventHandler.SetCopyDragDirection(
                                    (itemInstance.Root.transform.position - itemInstance.Data.LocalPosition).x,
                                    (itemInstance.Root.transform.position - itemInstance.Data.LocalPosition).y);

                                // Both lists are appended in the same step, which keeps the index
                                // pairing that EndDrag relies on.
                                VirtualItems.Add(itemInstance);
                                OriginItems.Add(baseInstance);
                            }
                        }
                    }
                }

                // Runs on every call during a drag, not only when copies are built, so the
                // selection ends up holding the copies rather than the originals.
                ShowItem();
                DependencyInjection.Container.Resolve<ItemSelection>().Select(VirtualItems);
            }
        }

        /// <summary>
        /// Passes 1 for the originals and 0.75 for the copies to SetAlpah; HideVirtualItem passes 0
        /// and 1 instead. Each list is skipped when it is empty.
        /// </summary>
        public void ShowItem()
        {
            if (OriginItems != null && OriginItems.Count > 0)
            {
                OriginAlpah.SetAlpah(OriginItems.ToArray(), 1);
            }

            if (VirtualItems != null && VirtualItems.Count > 0)
            {
                virtualAlpah.SetAlpah(VirtualItems.ToArray(), 0.75f);
            }
        }

        /// <summary>
        /// Uses the values opposite to ShowItem: 0 for the originals and 1 for the copies.
        /// </summary>
        public void HideVirtualItem()
        {
            if (OriginItems != null && OriginItems.Count > 0)
            {
                OriginAlpah.SetAlpah(OriginItems.ToArray(), 0);
            }

            if (VirtualItems != null && VirtualItems.Count > 0)
            {
                virtualAlpah.SetAlpah(VirtualItems.ToArray(), 1);
            }
        }

        /// <summary>
        /// Does nothing unless a drag has started; otherwise EndDrag takes the in-place branch,
        /// which moves the originals.
        /// </summary>
        public void EndDragWithoutCopy()
        {
            if (isDrag)
            {
                isCopyDrag = false;
                EndDrag();
            }
        }

        /// <summary>
        /// Does nothing unless a drag has started; otherwise EndDrag takes the branch that adds
        /// permanent copies and keeps the originals.
        /// </summary>
        public void EndDragWithCopy()
        {
            if (isDrag)
            {
                isCopyDrag = true;

                EndDrag();
            }
        }

        /// <summary>
        /// Both branches first pass 1 to SetAlpah for the originals. Afterwards the temporary
        /// copies are removed from the page, both lists are cleared and isDrag is reset, so the
        /// next drag builds new copies. An exception in the copy branch is caught and logged, so
        /// this cleanup still runs.
        /// </summary>
        private void EndDrag()
        {
            if (isDrag)
            {
                if (OriginItems != null && OriginItems.Count > 0)
                {
                    OriginAlpah.SetAlpah(OriginItems.ToArray(), 1);
                }

                if (isCopyDrag)
                {
                    try
                    {
                        List<BaseInstance> list = new List<BaseInstance>();
                        //添加新版本copy
                        if (OriginItems != null && OriginItems.Count > 0)
                        {
                            virtualAlpah.SetAlpah(OriginItems.ToArray(), 1);
                            for (int i = 0; i < OriginItems.Count; i++)
                            {
                                var baseInstance = OriginItems[i];
                                if (baseInstance != null)
                                {
                                    Debug.LogError("EndDrag - - --------------");
                                    var data = DataConvertHelper.CopyTargetObject(baseInstance.Data) as BaseData;
                                    // Each permanent item is built from a fresh copy of its
                                    // original's data, with true as the third argument, unlike the
                                    // temporary copies.
                                    var itemInstance =
                                        ItemInstanceFactory.CreateItemInstanceByItemData(data, OriginItems.Count, true);

                                    //action
                                    List<ActionData> actionDataList = new List<ActionData>();
                                    // Every action attached to the original is duplicated, and
                                    // each duplicate receives a new id from ActionModule, so the
                                    // copy and the original do not share action ids.
                                    actionDataList =
                                        FileManager.Instance.GetActions(FileManager.Instance.CurrentFile,
                                            FileManager.Instance.CurrentFile.CurrentPage, OriginItems[i]);
                                    List<ActionData> copyAction = new List<ActionData>();
                                    if (actionDataList != null && actionDataList.Count > 0)
                                    {
                                        for (int j = 0; j < actionDataList.Count; j++)
                                        {
                                            ActionData action = new ActionData();
                                            action = actionDataList[j];
                                            if (action != null)
                                            {
                                                //使用copy方法
                                                var dataCopy = ActionHelper.CopyActionData(action);
                                                copyAction.Add(dataCopy);
                                                //启用一个新的id
                                                if (dataCopy != null)
                                                {
                                                    dataCopy.uniqueId = ActionModule.Instance.UniqueActionId;
                                                }
                                            }
                                        }
                                    }

                                    //设置原始的位置
                                    var itemOrigin = VirtualItems[i];
                                    // The new item's pose is taken from the temporary copy at the
                                    // same index, that is, where the drag left it. For example, if
                                    // VirtualItems[0] ended at (300,40,0), the new item's data is
                                    // set to (300,40,0). The pose is set before AddItem, so the
                                    // item is added already in place.
                                    itemInstance.Data.LocalPosition = itemOrigin.Root.transform.localPosition;
                                    itemInstance.Data.LocalRotation = itemOrigin.Root.transform.localEulerAngles;
                                    itemInstance.Data.LocalScale = itemOrigin.Root.transform.localScale;
                                    GalroRo.FileManager.Instance.AddItem(
                                        GalroRo.FileManager.Instance.CurrentFile,
                                        GalroRo.FileManager.Instance.CurrentFile.CurrentPage,
                                        itemInstance, copyAction);

                                    list.Add(itemInstance);
                                }
                            }

                            // The new items become the selection; this happens only when there
                            // were originals to copy.
                            DependencyInjection.Container.Resolve<ItemSelection>().Select(list);
                        }

                        // Passes the added items to ArtificialOperationItem.OnAddItems; this runs
                        // even when no copy was made, in which case the list is empty.
                        DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItems(
                            GalroRo.FileManager.Instance.CurrentFile,
                            GalroRo.FileManager.Instance.CurrentFile.CurrentPage, list);
                    }
                    catch (Exception e)
                    {
                        LogHelper.LogError(e, "");
                    }
                }
                else
                {
                    // 原地绘制
                    if (OriginItems != null && OriginItems.Count > 0)
                    {
                        List<UndoRedoOperation> ops = new List<UndoRedoOperation>();
                        for (int i = 0; i < OriginItems.Count; i++)
                        {
                            var baseInstance = OriginItems[i];
                            if (baseInstance != null)
                            {
                                // Moves the original to the spot where its temporary copy was
                                // dragged.
                                baseInstance.Root.transform.localPosition =
                                    VirtualItems[i].Root.transform.localPosition;

                                if (FileManager.Instance.CurrentFile != null &&
                                    FileManager.Instance.CurrentFile.CurrentPage != null)
                                {
                                    try
                                    {
                                        // Data still holds the pre-drag values because SyncData
                                        // runs afterwards, so the old side comes from Data and the
                                        // new side from the transform. Width and height are the
                                        // same on both sides. Syncing first would make the old and
                                        // new values equal.
                                        UndoRedoItemModify undoRedoItemModify =
                                            new UndoRedoItemModify(FileManager.Instance.CurrentFile,
                                                FileManager.Instance.CurrentFile.CurrentPage, baseInstance,
                                                baseInstance.Data.LocalPosition, baseInstance.Data.LocalRotation,
                                                baseInstance.Data.LocalScale, baseInstance.Data.Width,
                                                baseInstance.Data.Height,
                                                baseInstance.Root.transform.localPosition,
                                                baseInstance.Root.transform.localEulerAngles,
                                                baseInstance.Root.transform.localScale, baseInstance.Data.Width,
                                                baseInstance.Data.Height);
                                        // Only modifications that report a change are kept. If
                                        // building one fails, the error is logged and that item
                                        // gets no undo step, but its data is still synced.
                                        if (undoRedoItemModify.HaveChange())
                                        {
                                            ops.Add(undoRedoItemModify);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Debug.LogError(e.Message);
                                    }
                                }

                                baseInstance.SyncData();
                            }
                        }

                        if (ops.Count > 0)
                        {
                            // All the moved items are grouped into one operation, so a single undo
                            // restores every item.
                            UndoRedoMultiOperations undoRedoMultiOperations = new UndoRedoMultiOperations(ops);
                            UndoRedoManager.Instance.AddOperation(undoRedoMultiOperations);
                        }

                        // The current page is snapshotted after the data is synced, even when no
                        // undo step was recorded.
                        SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);

                        DependencyInjection.Container.Resolve<ItemSelection>().Select(OriginItems);
                    }
                }


                //关闭所有虚拟组件
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    // The temporary copies are removed only when a file and page exist, but the
                    // lists below are cleared in either case.
                    for (int i = 0; i < VirtualItems.Count; i++)
                    {
                        var baseInstance = VirtualItems[i];
                        if (baseInstance != null)
                        {
                            FileManager.Instance.RemoveItem(FileManager.Instance.CurrentFile,
                                FileManager.Instance.CurrentFile.CurrentPage, baseInstance);
                        }
                    }
                }

                // Clearing the lists lets the next CreateVirtualGameObject build new copies, and
                // resetting isDrag makes further end calls do nothing until the next drag starts.
                OriginItems.Clear();
                VirtualItems.Clear();
                isDrag = false;
            }
        }

        /// <summary>
        /// Builds a gizmo description of the selection and passes it to a new ShortcutAxisRotate as
        /// if it were a mouse-down; does nothing when the selection is empty.
        /// </summary>
        public void RotateObj(GizmoControlType controlType, bool addAngle, bool rotateSlowly)
        {
            var gizmoInfo = new ShortcutRotateGizmoInfo();
            if (listSelectedItems != null && listSelectedItems.Count > 0)
            {
                gizmoInfo.allObjs = new GameObject[listSelectedItems.Count];
                for (int i = 0; i < listSelectedItems.Count; i++)
                {
                    // An item without a root leaves a null entry, so the array length still equals
                    // the selection count.
                    if (listSelectedItems[i]?.Root?.gameObject != null)
                    {
                        gizmoInfo.allObjs[i] = listSelectedItems[i].Root.gameObject;
                    }
                }

                if (gizmoInfo.allObjs != null && gizmoInfo.allObjs.Length > 0)
                {
                    // The first selected object becomes the control object, and the screen bounds
                    // are computed over all of the objects.
                    gizmoInfo.controlObj = gizmoInfo.allObjs[0];
                    gizmoInfo.screenBounds =
                        GizmoGeneral.GetGizmo2DBounds(new List<GameObject>(gizmoInfo.allObjs), false);
                }

                gizmoInfo.camera = CameraManager.MainCamera;
                gizmoInfo.controlType = controlType;
                gizmoInfo.addAngle = addAngle;
                // Passes the direction most recently set by ChangeRotateDirection.
                gizmoInfo.rotateDirection = _rotateDirection;
                gizmoInfo.rotateSlowly = rotateSlowly;

                var shortCutRotate = new ShortcutAxisRotate();


                if (gizmoInfo != null)
                    shortCutRotate.OnMouseDownEvent(gizmoInfo);
            }
        }

        /// <summary>
        /// Each call advances one step in the cycle RIGHT_ONE, OPPOSITE_RIGHT, OPPOSITE_ORIGIN and
        /// back to RIGHT_ONE; any other value is left unchanged.
        /// </summary>
        public void ChangeRotateDirection()
        {
            if (_rotateDirection == GIZMOROTDIR.RIGHT_ONE)
            {
                _rotateDirection = GIZMOROTDIR.OPPOSITE_RIGHT;
            }
            else if (_rotateDirection == GIZMOROTDIR.OPPOSITE_RIGHT)
            {
                _rotateDirection = GIZMOROTDIR.OPPOSITE_ORIGIN;
            }
            else if (_rotateDirection == GIZMOROTDIR.OPPOSITE_ORIGIN)
            {
                _rotateDirection = GIZMOROTDIR.RIGHT_ONE;
            }

            Debug.LogError("changeDirection: " + _rotateDirection);
        }


        /// <summary>
        /// 移动对象
        /// </summary>
        public void MoveObj(ShortcutMoveObjDirection direction, bool isSlowly)
        {
            // Changes only the transforms, not Data and not the undo history. To record an undo
            // step, SetOldProp must run before the move and SetUndoRedo after it.
            if (listSelectedItems != null && listSelectedItems.Count > 0)
            {
                // Nothing moves while the 3D text input has focus.
                if (Text3DInputUtility.Instance.isFocus)
                {
                    return;
                }

                for (int i = 0; i < listSelectedItems.Count; i++)
                {
                    // Each selected entry is dereferenced directly, so the selection must not
                    // contain null items or items without a Root.
                    var transform = listSelectedItems[i].Root.transform;

                    // For example, with x at 100, Left gives 90, or 96 when isSlowly is true; with
                    // y at 20, Up gives 30, or 24 when isSlowly is true.
                    switch (direction)
                    {
                        case ShortcutMoveObjDirection.Left:
                            transform.localPosition = new Vector3(
                                transform.localPosition.x - (isSlowly ? MOVEDIRECTION_SLOWYL : MOVEDIRECTION),
                                transform.localPosition.y,
                                transform.localPosition.z);
                            break;
                        case ShortcutMoveObjDirection.Right:
                            transform.localPosition = new Vector3(
                                transform.localPosition.x + (isSlowly ? MOVEDIRECTION_SLOWYL : MOVEDIRECTION),
                                transform.localPosition.y, transform.localPosition.z);
                            break;
                        case ShortcutMoveObjDirection.Up:
                            transform.localPosition = new Vector3(transform.localPosition.x,
                                transform.localPosition.y + (isSlowly ? MOVEDIRECTION_SLOWYL : MOVEDIRECTION),
                                transform.localPosition.z);
                            break;
                        case ShortcutMoveObjDirection.Down:
                            transform.localPosition = new Vector3(transform.localPosition.x,
                                transform.localPosition.y - (isSlowly ? MOVEDIRECTION_SLOWYL : MOVEDIRECTION),
                                transform.localPosition.z);
                            break;
                    }

                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y,
                        transform.localPosition.z);
                }
            }
        }

        /// <summary>
        /// Raised by ScaleObj once per scaled object, after the scale has been applied.
        /// </summary>
        public event GameObjectsScaleEvent OnGameObjectsScale;

        /// <summary>
        /// Adds the listener to a multicast event, so registering the same delegate twice makes it
        /// run twice per object.
        /// </summary>
        public void RegisterShortcutEventObjectsScaleListener(GameObjectsScaleEvent scaleListener)
        {
            OnGameObjectsScale += scaleListener;
        }

        public void RemoveShortcutEventObjectsScaleListener(GameObjectsScaleEvent scaleListener)
        {
            OnGameObjectsScale -= scaleListener;
        }

        /// <summary>
        /// 缩放对象
        /// </summary>
        public void ScaleObj(GizmoOperateDirection direction, bool isSlowly, bool isExpand)
        {
            //这里传的是根据这边查处来的
            var gizmoInfo = new ShortcutAxisScaleGizmoInfo();
            // Builds the same kind of gizmo description as RotateObj, but with the control type
            // fixed to ScaleLeft and with the direction, expand flag and slow flag taken from the
            // shortcut. It returns early while the text input has focus.
            if (listSelectedItems != null && listSelectedItems.Count > 0)
            {
                if (Text3DInputUtility.Instance.isFocus)
                {
                    return;
                }

                gizmoInfo.allObjs = new GameObject[listSelectedItems.Count];
                for (int i = 0; i < listSelectedItems.Count; i++)
                {
                    if (listSelectedItems[i]?.Root?.gameObject != null)
                    {
                        gizmoInfo.allObjs[i] = listSelectedItems[i].Root.gameObject;
                    }
                }

                if (gizmoInfo.allObjs != null && gizmoInfo.allObjs.Length > 0)
                {
                    gizmoInfo.controlObj = gizmoInfo.allObjs[0];
                    gizmoInfo.screenBounds =
                        GizmoGeneral.GetGizmo2DBounds(new List<GameObject>(gizmoInfo.allObjs), false);
                }

                gizmoInfo.camera = CameraManager.MainCamera;
                gizmoInfo.controlType = GizmoControlType.ScaleLeft;
                gizmoInfo.operateDirection = direction;
                // Creates one entry per object and leaves each entry at its default value here.
                gizmoInfo.prevScaleInfos = new PrevScaleInfo[gizmoInfo.allObjs.Length];
                gizmoInfo.isExpand = isExpand;
                gizmoInfo.isSlowly = isSlowly;

                var shortCutRotate = new ShortcutAxisScale();
                if (gizmoInfo != null)
                {
                    // After the simulated mouse-down, objs, prevScales and afterScales are read at
                    // indexes 0 through allObjs.Length-1, and OnGameObjectsScale is raised once
                    // per index. The event is invoked directly, so a listener must be registered
                    // before ScaleObj runs.
                    shortCutRotate.OnMouseDownEvent(gizmoInfo);
                    for (int i = 0; i < gizmoInfo.allObjs.Length; i++)
                    {
                        OnGameObjectsScale(shortCutRotate.objs[i], shortCutRotate.prevScales[i],
                            shortCutRotate.afterScales[i], direction);
                    }
                }
            }
        }

        /// <summary>
        /// Index i holds the values of the i-th selected item. These arrays are first sized from
        /// the static selection when the object is constructed and are recreated by
        /// OnSelectedItemsChange.
        /// </summary>
        private Vector3[] OldPosition = new Vector3[listSelectedItems?.Count ?? 0];
        private Vector3[] OldRotation = new Vector3[listSelectedItems?.Count ?? 0];
        private Vector3[] OldScale = new Vector3[listSelectedItems?.Count ?? 0];
        private float[] OldWidth = new float[listSelectedItems?.Count ?? 0];
        private float[] OldHeight = new float[listSelectedItems?.Count ?? 0];

        /// <summary>
        /// 设置旧的参数
        /// </summary>
        public void SetOldProp()
        {
            // Position, rotation and scale are read from Data rather than the transform. Width and
            // height come from Data unless the root is a RectTransform, in which case its rect
            // wins: for example, a Data width of 200 and a rect width of 180 store 180.
            if (listSelectedItems != null && listSelectedItems.Count > 0)
            {
                for (int i = 0; i < listSelectedItems.Count; i++)
                {
                    BaseInstance baseinstance = listSelectedItems[i];
                    if (baseinstance != null)
                    {
                        OldWidth[i] = baseinstance.Data.Width;
                        OldHeight[i] = baseinstance.Data.Height;
                        if (baseinstance.Root.transform is RectTransform)
                        {
                            OldWidth[i] = (baseinstance.Root.transform as RectTransform).rect.width;
                            OldHeight[i] = (baseinstance.Root.transform as RectTransform).rect.height;
                        }

                        OldPosition[i] = baseinstance.Data.LocalPosition;
                        OldRotation[i] = baseinstance.Data.LocalRotation;
                        OldScale[i] = baseinstance.Data.LocalScale;
                    }
                }
            }
        }

        /// <summary>
        /// 设置undoredo
        /// </summary>
        public void SetUndoRedo()
        {
            // Reads the selection again and pairs item i with Old*[i], so the selection must be
            // the same, in the same order, as when SetOldProp ran, and it must not contain null
            // items.
            List<BaseInstance> baseInstanceList = DependencyInjection.Container.Resolve<ItemSelection>()
                .GetSelectedItems();
            if (baseInstanceList != null && baseInstanceList.Count > 0)
            {
                List<UndoRedoOperation> ops = new List<UndoRedoOperation>();

                List<PageInstance> changedPageInstanceList = new List<PageInstance>();

                for (int i = 0; i < baseInstanceList.Count; i++)
                {
                    BaseInstance baseInstance = baseInstanceList[i];
                    // Syncs first so that Data holds the current transform values, which form the
                    // new side of the undo step.
                    baseInstance.SyncData();
                    Vector3 newPosition = baseInstance.Data.LocalPosition;
                    Vector3 newRotation = baseInstance.Data.LocalRotation;
                    Vector3 newScale = baseInstance.Data.LocalScale;
                    float newWidth = baseInstance.Data.Width;
                    float newHeight = baseInstance.Data.Height;
                    if (baseInstance.Root.transform is RectTransform)
                    {
                        newWidth = (baseInstance.Root.transform as RectTransform).rect.width;
                        newHeight = (baseInstance.Root.transform as RectTransform).rect.height;
                    }

                    // Called for every selected item, whether or not it changed, before its undo
                    // step is built.
                    DependencyInjection.Container.Resolve<ImageCutEditController>().ReviseCutShapeSize(baseInstanceList[i]);
                    var undoRedoItemModify = new UndoRedoItemModify(FileManager.Instance.CurrentFile,
                        FileManager.Instance.CurrentFile.CurrentPage, baseInstanceList[i], OldPosition[i],
                        OldRotation[i], OldScale[i], OldWidth[i], OldHeight[i],
                        newPosition, newRotation, newScale, newWidth, newHeight);

                    if (undoRedoItemModify.HaveChange())
                    {
                        ops.Add(undoRedoItemModify);
                    }

                    // Each page is collected only once, so each page gets one snapshot: for
                    // example, two changed items on the same page lead to a single snapshot.
                    var pageInstance = FileManager.Instance.GetPage(baseInstanceList[i]);

                    if (pageInstance != null)
                    {
                        if (!changedPageInstanceList.Contains(pageInstance))
                        {
                            changedPageInstanceList.Add(pageInstance);
                        }
                    }
                }

                if (ops.Count > 0)
                {
                    // All changed items go into one operation, so a single undo reverts the whole
                    // shortcut.
                    UndoRedoMultiOperations undoRedoMultiOperations = new UndoRedoMultiOperations(ops);
                    UndoRedoManager.Instance.AddOperation(undoRedoMultiOperations);
                }

                if (changedPageInstanceList.Count > 0)
                {
                    for (int i = 0; i < changedPageInstanceList.Count; i++)
                    {
                        SnapshotHelper.SnapshotPage(changedPageInstanceList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes both handlers added in the constructor. It resolves ItemSelection again, so the
        /// container must still be usable when Dispose runs.
        /// </summary>
        public void Dispose()
        {
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged -= OnSelectedItemsChange;
            BasicOperationModule.Instance.OnMouseDragStart -= OnMouseDragStart;
        }
    }
}
