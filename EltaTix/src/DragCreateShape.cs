using System;
using System.Collections.Generic;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.ShapeComponent;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Puts the picked shape on the current page and follows the shape module until the user has
    /// clicked or dragged it into place (onEndCreateShape) or cancelled it (onCancel).
    /// Release before the shape is placed takes it off the page again.
    /// </summary>
    public class DragCreateShape
    {
        public Action onMouseDownAction;
        public Action<ItemShape2D> onEndCreateShape;
        public Action onCancel;

        private bool _placed;
        private FileInstance _file;
        private PageInstance _page;

        public ItemShape2D itemShape { get; private set; }

        public void Init(Shape shape)
        {
            _file = FileManager.Instance.CurrentFile;
            _page = _file.CurrentPage;
            ShapeModuleEvent.OnBeginDragEventCallBack += OnBeginDrag;
            ShapeModuleEvent.OnMouseClickEventCallBack += OnMouseClick;
            ShapeModuleEvent.OnEndDragEventCallBack += OnEnd;
            ShapeModuleEvent.OnCancelCreatingShapeEventCallBack += OnCancelCreating;
            Shape2DManager.Instance.InsertShape(shape.GroupType, shape.ShapeType, shape.SvgContent, _page.Root == null ? null : _page.Root.transform, shape.name);
            itemShape = Shape2DManager.Instance.CurrentSelect;
            FileManager.Instance.AddCreatedItem(_file, _page, new List<BaseInstance> { itemShape });
        }

        public void Release()
        {
            ShapeModuleEvent.OnBeginDragEventCallBack -= OnBeginDrag;
            ShapeModuleEvent.OnMouseClickEventCallBack -= OnMouseClick;
            ShapeModuleEvent.OnEndDragEventCallBack -= OnEnd;
            ShapeModuleEvent.OnCancelCreatingShapeEventCallBack -= OnCancelCreating;
            if (!_placed && itemShape != null)
            {
                Shape2DManager.Instance.CancelCreatingShape();
                FileManager.Instance.RemoveItem(_file, _page, itemShape);
                itemShape.Destroy();
            }
            itemShape = null;
        }

        private void OnBeginDrag(ItemShape2D item, Vector3 point)
        {
            onMouseDownAction?.Invoke();
        }

        private void OnMouseClick(ItemShape2D item, Vector3 point)
        {
            OnEnd(item);
        }

        private void OnEnd(ItemShape2D item)
        {
            _placed = true;
            onEndCreateShape?.Invoke(item);
        }

        private void OnCancelCreating(ItemShape2D item)
        {
            onCancel?.Invoke();
        }
    }
}
