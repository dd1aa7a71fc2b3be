using System;
using SVGImporter;
using UnityEngine;

namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// Hooks the host sets to follow the shape module (selection, cursor, undo records, snapshots).
    /// The callbacks start as no-ops, so the module runs with no host attached; AddItemFunc and
    /// GetCornerVisibleStateFunc stay null until the host supplies them.
    /// </summary>
    public static class ShapeModuleEvent
    {
        public static Func<ItemDataShape2D, Transform, GameObject> AddItemFunc;
        public static Func<Vector2[]> GetCornerVisibleStateFunc;

        public static Action<GameObject> OnCreateShapeGameObjectEventCallBack = delegate { };
        public static Action OnShapeCaptureShotCallBack = delegate { };
        public static Action<ItemShape2D> OnRefreshShapeEditRelatedUIEventCallBack = delegate { };
        public static Action<GameObject> OnRefreshSvgMesh = delegate { };
        public static Action<GameObject, ShapeBasicType, ItemDataShape2D, string> OnRecodeChangeSvgOperationEventCallBack = delegate { };
        public static Action<GameObject, Shape2DProperty, Shape2DProperty, int> OnRecodeOperationEventCallBack = delegate { };
        public static Action<bool> OnUndoRedoCanRecordEventCallBack = delegate { };
        public static Action<bool> OnEditorObjectSelectionClearEventCallBack = delegate { };
        public static Action OnEditorObjectSelectionActive = delegate { };
        public static Action<ItemShape2D, Vector3> OnMouseClickEventCallBack = delegate { };
        public static Action<ItemShape2D, Vector3> OnBeginDragEventCallBack = delegate { };
        public static Action OnEndDragEventClearSelectionCallBack = delegate { };
        public static Action<ItemShape2D> OnEndDragEventCallBack = delegate { };
        public static Action<ItemShape2D> OnCancelCreatingShapeEventCallBack = delegate { };
        public static Action OnCursorClearAllEventCallBack = delegate { };
        public static Action OnShapeDragOrClickGuideCallBack = delegate { };
        public static Action<ShapeCursorType, Texture2D, Vector2> onShowCursorRightNowEventCallBack = delegate { };
        public static Action<ShapeCursorType> OnResetCursorEventCallBack = delegate { };
    }
}
