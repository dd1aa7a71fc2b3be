/*
 * Resizes the selected shape while one of its gizmo handles is dragged. BeginDrag stores the
 * instance from ShapeModule and sets IsDrag, so OnDrag does nothing until BeginDrag has run.
 * OnDrag refreshes the shape on each call. For Spatials shapes it first finds the cursor's
 * quadrant relative to the fixed handle's screen position and passes that, with both handle
 * positions, to ArrowsLineBaseItem. OnEndDrag clears IsDrag and refreshes once more.
 */
using UnityEngine;
using PriviZo.DataProvider.BaseData;
using Object = UnityEngine.Object;
using NSVGImporter;
using System;
using SVGImporter;
using PriviZo.Hyperlink;
namespace PriviZo.ShapeComponent
{
    internal class SvgDragBase :  IGizmosDrag
    {
        private eQuadrant _dragEndQuadrant;
        Vector2 _startScreenPos;
        Vector2 _endScreenPos;
        Vector3 _reverseGizmo;
        Vector3 _dragGizmo;
        private ItemShape2D _selectInstance;

        public SvgDragBase()
        {

        }
        public virtual void BeginDrag(Vector3 mousePosition)
        {
            //###########################:拖拽初始化
            _selectInstance = ShapeModule.Instance.CurrentSelectedItemInstance;
            Shape2DManager.Instance.IsDrag = true;
        }

        public void OnDrag(Vector3 mousePosition, GizmoOpDirection curScaleBallIndex, Vector3 reverseGizmo, Vector3 dragGizmo)
        {
            if (_selectInstance != null)
            {
                // The UpperCenter handle only triggers a redraw; no quadrant or arrow update is
                // made for it.
                if (curScaleBallIndex == GizmoOpDirection.UpperCenter)
                {
                    _selectInstance.Fresh();
                    return;
                }
                // The fixed handle's screen position comes from Camera.main, not from a camera
                // passed in.
                _startScreenPos = Camera.main.WorldToScreenPoint(reverseGizmo);
                _reverseGizmo = reverseGizmo;
                _dragGizmo = dragGizmo;
                _endScreenPos = new Vector2(mousePosition.x, mousePosition.y);
                // Stops when cursor and fixed handle share the same whole pixel, so sub-pixel
                // jitter does not change the arrow.
                if ((int)_startScreenPos.x == (int)_endScreenPos.x && (int)_startScreenPos.y == (int)_endScreenPos.y)
                {
                    return;
                }
                if (_selectInstance.ItemDataShape2D.CurrentGroup == ShapeTypeGroup.Spatials)
                {
                    // Boundary cases are shared out so every remaining pair gets a quadrant.
                    // Straight up falls in the first, straight left in the second, straight down
                    // in the third and straight right in the fourth.
                    if (_startScreenPos.x <= _endScreenPos.x && _startScreenPos.y < _endScreenPos.y)
                    {
                        _dragEndQuadrant = eQuadrant.eQuadrantFirst;
                    }
                    else if (_startScreenPos.x > _endScreenPos.x && _startScreenPos.y <= _endScreenPos.y)
                    {
                        _dragEndQuadrant = eQuadrant.eQuadrantSecend;
                    }
                    else if (_startScreenPos.x >= _endScreenPos.x && _startScreenPos.y > _endScreenPos.y)
                    {
                        _dragEndQuadrant = eQuadrant.eQuadrantThird;
                    }
                    else if (_startScreenPos.x < _endScreenPos.x && _startScreenPos.y >= _endScreenPos.y)
                    {
                        _dragEndQuadrant = eQuadrant.eQuadrantForth;
                    }
                    var basetypr = _selectInstance.CurrentType as ArrowsLineBaseItem;
                    basetypr.PreUpdate(_dragEndQuadrant, _startScreenPos, _endScreenPos, _reverseGizmo, _dragGizmo);
                    basetypr.Update(false);
                }
                _selectInstance.Fresh();
            }
        }
        public virtual void OnEndDrag(GizmoOpDirection curScaleBallIndex)
        {
            Shape2DManager.Instance.IsDrag = false;
            if (_selectInstance != null)
            {
                _selectInstance.Fresh();
            }
        }
    }
}
