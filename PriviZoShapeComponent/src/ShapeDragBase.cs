/*
 * Places and sizes a newly inserted 2D shape with the mouse. A click or the first begin-drag moves
 * the selected shape's root to the cursor and applies a per-shape starting size. Later drag calls
 * record the cursor, classify the drag direction, and resize the shape by projecting the mouse ray
 * onto the shape's plane, with its left and top handles held fixed. End-drag mirrors the root on
 * the axes implied by the last direction and refreshes it. Every method works on
 * Shape2DManager.Instance.CurrentSelect and sets its IsDrag flag. SetCamera must run first,
 * because the placement and scaling code reads mainCam.
 */
using System;
using UnityEngine;
using PriviZo.ThreeDChart;
 
namespace PriviZo.ShapeComponent
{
    public class ShapeDragBase: IShapeInsertDrag
    {
        /// <summary>
        /// True while no insertion is in progress: the next click or begin-drag sets the start
        /// point and places the shape. OnBeginDrag clears it and OnEndDrag sets it again, so a
        /// click that arrives mid-drag is ignored.
        /// </summary>
        private bool _isfirstset = true;
        /// <summary>
        /// Screen-pixel cursor positions, both written by SetPosition: the start on placement and
        /// the end on each drag. The end is reset to zero when a new start is taken.
        /// </summary>
        private Vector2 _startScreenPos;
        private Vector2 _endScreenPos;
        /// <summary>
        /// Last drag direction classified by OnDrag; OnEndDrag reads it to choose which axes to
        /// mirror. A call that matches no branch keeps the previous value.
        /// </summary>
        private GizmoOpDirection _dragDirction;
 
        /// <summary>
        /// Quadrant of the cursor relative to the start point; only Spatials shapes use it, through
        /// ArrowsLineBaseItem.PreUpdate.
        /// </summary>
        private eQuadrant _dragEndQuadrant;
 
        /// <summary>
        /// Handle positions (scaleballLocation, indexed by GizmoOpDirection), width and height of
        /// the selected shape. The scaling helpers read it, so it is recomputed before and after
        /// each resize.
        /// </summary>
        private BoundsInfo _scaleBoundsInfo;
      
        private Camera mainCam;
        public void SetCamera(Camera cam)
        {
            mainCam = cam;
        }
        
        /// <summary>
        /// Only the first call after a reset places the shape, and for Spatials shapes it also runs
        /// the arrow item's initial update. Repeated calls only keep IsDrag set.
        /// </summary>
        public void OnBeginDrag(Vector3 startpoint)
        {
            if (_isfirstset)
            {
                SetPosition(startpoint);
                _isfirstset = false;
                if(Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentGroup == SVGImporter.ShapeTypeGroup.Spatials)
                {
                    (Shape2DManager.Instance.CurrentSelect.CurrentType as ArrowsLineBaseItem).Update(true,true);
                }
            }
            Shape2DManager.Instance.IsDrag = true;
        }
        public void OnDrag(Vector3 endPoint)
        {
            // Returns quietly when nothing is selected, before any cached field is touched.
            if (Shape2DManager.Instance.CurrentSelect == null)
            {
                return;
            }
            
            var curItemShape2D = Shape2DManager.Instance.CurrentSelect;
            var assets = curItemShape2D.CurrentType.SvgAssets;
 
            // In drag mode SetPosition only records _endScreenPos; the shape is not moved here.
            SetPosition(endPoint, true);
            // A zero-length drag stops here, so direction, flip and size all stay as they were.
            if (_startScreenPos == _endScreenPos) return;
            // Screen y grows upward, so end above and right of start is UpperRight. Branch order
            // matters: strict comparisons come first and truncated equality only catches the rest.
            // For example, start x 100.9, end x 100.4 with y rising skips the first branch, then
            // both truncate to 100 and give UpperCenter.
            if (_startScreenPos.x < _endScreenPos.x && _startScreenPos.y < _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantFirst;
                _dragDirction = GizmoOpDirection.UpperRight;
            }
            else if ((int) _startScreenPos.x == (int) _endScreenPos.x && _startScreenPos.y < _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantFirst;
                _dragDirction = GizmoOpDirection.UpperCenter;
            }
            else if (_startScreenPos.x > _endScreenPos.x && _startScreenPos.y < _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantSecend;
                _dragDirction = GizmoOpDirection.UpperLeft;
            }
            else if (_startScreenPos.x > _endScreenPos.x && (int) _startScreenPos.y == (int) _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantSecend;
                _dragDirction = GizmoOpDirection.MiddleLeft;
            }
            else if (_startScreenPos.x > _endScreenPos.x && _startScreenPos.y > _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantThird;
                _dragDirction = GizmoOpDirection.LowerLeft;
            }
            else if ((int) _startScreenPos.x == (int) _endScreenPos.x && _startScreenPos.y > _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantThird;
                _dragDirction = GizmoOpDirection.LowerCenter;
            }
            else if (_startScreenPos.x < _endScreenPos.x && _startScreenPos.y > _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantForth;
                _dragDirction = GizmoOpDirection.LowerRight;
            }
            else if (_startScreenPos.x < _endScreenPos.x && (int) _startScreenPos.y == (int) _endScreenPos.y)
            {
                _dragEndQuadrant = eQuadrant.eQuadrantForth;
                _dragDirction = GizmoOpDirection.MiddleRight;
            }
            var go = Shape2DManager.Instance.CurrentSelect.Root;
            var rtran = go.GetComponent<RectTransform>();
            // Bounds are taken fresh from the RectTransform, so both scaling passes measure from
            // the shape as it is now.
            _scaleBoundsInfo = MeshHelper.CalcScalePoints(rtran);
            // The ray comes from the live Input.mousePosition rather than from the endPoint
            // argument.
            Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
            Vector3 mouseOnPlanePoint;
            var forward = go.transform.forward;
            // Turns the plane normal to point the way the camera looks, so the intersection below
            // uses a consistent side of the shape's plane.
            if (Vector3.Dot(mainCam.transform.forward, forward) < 0)
            {
                forward = -forward;
            }
            MathfHelper.CalPlaneLineIntersectPoint(forward, go.transform.position, ray.direction, ray.origin, out mouseOnPlanePoint);
            // Scales only when the intersection lies ahead of the ray origin. The test uses only x
            // and y, because the Vector3 arguments are converted to Vector2.
            if (Vector2.Dot(mouseOnPlanePoint - ray.origin, ray.direction) > 0)
            {
                var centerLocation = go.transform.position;
                var localUp = go.transform.up;
                var downDir = -localUp;
                var localRight = go.transform.right;
                // The MiddleLeft handle stays fixed for width and the UpperCenter handle for
                // height. The shape therefore grows right and down from its upper-left corner, the
                // corner SetPosition put at the click.
                ScaleByHorizontal(go, mouseOnPlanePoint, centerLocation, localUp, localRight,
                    GizmoOpDirection.MiddleLeft);
 
                ScaleByVertical(go, mouseOnPlanePoint, centerLocation, downDir, localRight,
                    GizmoOpDirection.UpperCenter);
            }
            // Non-Spatials shapes are cast to SimilarRectBaseShapeItem and told which axes to
            // mirror: leftward drags flip X, upward drags flip Y, and UpperLeft flips both. The
            // three conditions never overlap, and other directions leave NeedFlip unchanged.
            if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentGroup != SVGImporter.ShapeTypeGroup.Spatials)
            {
                var basetypr = Shape2DManager.Instance.CurrentSelect.CurrentType as SimilarRectBaseShapeItem;
                if (_dragDirction == GizmoOpDirection.MiddleLeft || _dragDirction == GizmoOpDirection.LowerLeft)
                {
                    basetypr.NeedFlip = eTransfromType.eTransAxisX;
                }
                if (_dragDirction == GizmoOpDirection.UpperCenter || _dragDirction == GizmoOpDirection.UpperRight)
                {
                    basetypr.NeedFlip = eTransfromType.eTransAxisY;
                }
                if (_dragDirction == GizmoOpDirection.UpperLeft)
                {
                    basetypr.NeedFlip = eTransfromType.eTransAxisXY;
                }
            }
            // Redraws with the new size, then recomputes bounds so the handle positions match the
            // redrawn shape.
            curItemShape2D.Fresh();
            CalcSelectObjBounds();
            if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentGroup == SVGImporter.ShapeTypeGroup.Spatials)
            {
                var basetypr = Shape2DManager.Instance.CurrentSelect.CurrentType as ArrowsLineBaseItem;
                // Spatials shapes get the quadrant and both screen points; the two gizmo vectors
                // are passed as zero.
                basetypr.PreUpdate(_dragEndQuadrant, _startScreenPos, _endScreenPos, new Vector3(), new Vector3());
                basetypr.Update(false, false);
            }
        }
        /// <summary>
        /// Finishes an insertion: resets the first-set flag and IsDrag, and either ends the arrow
        /// drag or mirrors the root's localScale. The axes mirrored follow the same
        /// direction-to-axis mapping as NeedFlip in OnDrag. The final Fresh(true) runs after the
        /// mirroring, then the cursor-clear event fires.
        /// </summary>
        public void OnEndDrag()
        {
            _isfirstset = true;
            Shape2DManager.Instance.IsDrag = false;
            if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentGroup == SVGImporter.ShapeTypeGroup.Spatials)
            {
                var basetypr = Shape2DManager.Instance.CurrentSelect.CurrentType as ArrowsLineBaseItem;
                basetypr.OnEndDrag();
            }
            else
            {
                var basetypr = Shape2DManager.Instance.CurrentSelect.CurrentType;
                var go = Shape2DManager.Instance.CurrentSelect.Root;
                // Mirroring uses the direction from the last OnDrag call that classified one; a
                // drag that never moved keeps whatever value was left before.
                if (go)
                {
                    if (_dragDirction == GizmoOpDirection.MiddleLeft || _dragDirction == GizmoOpDirection.LowerLeft)
                    {
                        go.transform.localScale = new Vector3(-go.transform.localScale.x, go.transform.localScale.y,
                           go.transform.localScale.z);
                    }
                    if (_dragDirction == GizmoOpDirection.UpperCenter || _dragDirction == GizmoOpDirection.UpperRight)
                    {
                        go.transform.localScale =new Vector3(go.transform.localScale.x, -go.transform.localScale.y,
                            go.transform.localScale.z);
                    }
                    if (_dragDirction == GizmoOpDirection.UpperLeft)
                    {
                        go.transform.localScale = new Vector3(-go.transform.localScale.x, -go.transform.localScale.y,
                            go.transform.localScale.z);
                    }
                }
            }
            Shape2DManager.Instance.CurrentSelect.Fresh(true);
            ShapeModuleEvent.OnCursorClearAllEventCallBack.Invoke();
        }
 
        public void OnMouseClick(Vector3 insertpoint)
        {
            // Ignored while a drag is in progress, so a click cannot re-place the shape mid-drag.
            if (!_isfirstset)
            {
                return;
            }
            SetPosition(insertpoint);
            if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentGroup == SVGImporter.ShapeTypeGroup.Spatials)
            {
                var basetypr = Shape2DManager.Instance.CurrentSelect.CurrentType as ArrowsLineBaseItem;
                basetypr.Update(true);
            }
        }
        
        /// <summary>
        /// Converts a screen point to viewport space, then back to world space at the viewport
        /// depth of the selected root. The shape therefore keeps its distance from the camera. In
        /// drag mode it only records the end point and returns that world point, or Vector3.zero
        /// when the cursor has not moved. Otherwise it moves the root there, applies a per-shape
        /// starting size and shifts the root by one corner.
        /// </summary>
        private Vector3 SetPosition(Vector3 postiont, bool isdrag = false)
        {
            Vector3 mouseWorldPos;
            if (isdrag)
            {
                mouseWorldPos = mainCam.ScreenToViewportPoint(new Vector3(postiont.x, postiont.y));
                _endScreenPos = new Vector2(postiont.x, postiont.y);
                if (_endScreenPos == _startScreenPos)
                {
                    return Vector3.zero;
                }
            }
            else
            {
                mouseWorldPos = mainCam.ScreenToViewportPoint(new Vector3(postiont.x, postiont.y));
                _startScreenPos = new Vector2(postiont.x, postiont.y);
                // Assigning Vector3.zero converts it to a zero Vector2; this clears the previous
                // drag's end point.
                _endScreenPos = Vector3.zero;
            }
            var imageWorldPos = mainCam.WorldToViewportPoint(Shape2DManager.Instance.CurrentSelect.Root.transform.position);
            // The z taken from WorldToViewportPoint is the root's distance from the camera, which
            // keeps the new point at the shape's depth.
            var newmouseposion = mainCam.ViewportToWorldPoint(new Vector3(mouseWorldPos.x, mouseWorldPos.y, imageWorldPos.z));
            if (!isdrag)
            {
                Shape2DManager.Instance.CurrentSelect.Root.transform.position = newmouseposion;             
                var rtran = Shape2DManager.Instance.CurrentSelect.Root.GetComponent<RectTransform>();
                // The factors multiply the current sizeDelta. For example, an equalSign at 100×100
                // becomes 80×33 and a plusSign becomes 50×50. Braces and square brackets instead
                // set localScale x to 0.08 and leave sizeDelta untouched.
                if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.equalSign)
                {
                    rtran.sizeDelta = new Vector2(rtran.sizeDelta.x * 0.8f, rtran.sizeDelta.y * 0.33f);
                }
                else if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.divisionSign)
                {
                    rtran.sizeDelta = new Vector2(rtran.sizeDelta.x * 0.8f, rtran.sizeDelta.y * 0.58f);
                }
                else if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.minus)
                {
                    rtran.sizeDelta = new Vector2(rtran.sizeDelta.x * 0.8f, rtran.sizeDelta.y * 0.17f);
                }
                else if(Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.unequalSign)
                {
                    rtran.sizeDelta = new Vector2(rtran.sizeDelta.x * 0.65f, rtran.sizeDelta.y * 0.65f);
                }
                else if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.plusSign)
                {
                    rtran.sizeDelta = new Vector2(rtran.sizeDelta.x * 0.5f, rtran.sizeDelta.y * 0.5f);
                }
                else if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.productSign)
                {
                    rtran.sizeDelta = new Vector2(rtran.sizeDelta.x * 0.5f, rtran.sizeDelta.y * 0.5f);
                }
                else if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.leftBrace
                    ||Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.rightBrace)
                {
                    rtran.transform.localScale = new Vector3(0.08f, 1.0f, 1.0f);
                }
                else if (Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.leftSquareBracket
                         || Shape2DManager.Instance.CurrentSelect.ItemDataShape2D.CurrentShape == ShapeBasicType.rightSquareBracket)
                {
                    rtran.transform.localScale = new Vector3(0.08f, 1.0f, 1.0f);
                }
                _scaleBoundsInfo = MeshHelper.CalcScalePoints(rtran);
                // Moving the centre onto the right_down corner puts the opposite corner on the
                // clicked point. Bounds are computed again afterwards so later scaling starts from
                // the moved position.
                newmouseposion = _scaleBoundsInfo.right_down;
                Shape2DManager.Instance.CurrentSelect.Root.transform.position = newmouseposion;
                _scaleBoundsInfo = MeshHelper.CalcScalePoints(rtran);
            }
           
            return newmouseposion;
        }
 
 
        /// <summary>
        /// Uses the Transform overload of CalcScalePoints. A missing root leaves the previous
        /// bounds in place.
        /// </summary>
        private void CalcSelectObjBounds()
        {
            GameObject selectObj = Shape2DManager.Instance.CurrentSelect.Root;
            if (selectObj == null)
                return;
            _scaleBoundsInfo = MeshHelper.CalcScalePoints(selectObj.transform);
        }
 
 
        /// <summary>
        /// Works out the new width from the mouse-on-plane point. It takes the point
        /// MathfHelper.LianZX_JD returns for the line through the centre along dragDirection and
        /// the line through the plane point along upDireciton, and measures it against the fixed
        /// handle. It then passes a size ratio, a side sign and a zero-start flag to the overload
        /// below.
        /// </summary>
        private void ScaleByHorizontal(
            GameObject targetGO,
            Vector3 panelCrossPoint,
            Vector3 scaleTargetPosition,
            Vector3 upDireciton,
            Vector3 dragDirection,
            GizmoOpDirection reverseGizmoOperateDirection,
            bool isMulti = true)
        {
            if (targetGO == null)
                return;
 
            //求画布上的拉伸方向和世界空间中的拉伸方向是否打到一致
            var panel_ws_vecByDrag = MathfHelper.LianZX_JD(scaleTargetPosition, (scaleTargetPosition + dragDirection),
                panelCrossPoint, (panelCrossPoint + upDireciton));
            var scaleballLocation_Reverse = _scaleBoundsInfo.scaleballLocation[(int)reverseGizmoOperateDirection];
            int dotValue = 1;
            // dotValue is -1 when the projected point lies behind the fixed handle along
            // dragDirection, meaning the cursor crossed to the other side.
            if (Vector3.Dot(dragDirection, panel_ws_vecByDrag - scaleballLocation_Reverse) < 0)
            {
                dotValue = -1;
            }
 
            //拉伸的时候轴向反转
            bool prevScaleX_isNegative = targetGO.transform.localScale.x < 0;//对象之前的Scale是不是正方向
            // For example, localScale.x of -1 with dotValue 1 gives true: the shape must be
            // rebuilt on the side the cursor is now on.
            bool reverseScale = (prevScaleX_isNegative && dotValue >= 0) || (!prevScaleX_isNegative && dotValue < 0);//这次和之前的方向是不是一样
            //拉伸矢量的放缩长度
            var drag_vec = panel_ws_vecByDrag - scaleballLocation_Reverse;
            float prev_bounds_width = Mathf.Abs(_scaleBoundsInfo.width);
            float drag_vec_width = drag_vec.magnitude;
            float cameraDist = Vector3.Distance(scaleTargetPosition, mainCam.transform.position);
            Vector3[] corner = AppUtility.GetCorners(mainCam, cameraDist);
            float uiCanvasHeight = Vector3.Distance(corner[0], corner[1]);
            // 鼠标位置小于某一值后，认为其缩放为0
            // 缩放后物体变成平面对象
            float mini_mouse_drag_dist = uiCanvasHeight * 0.001f;
            if (drag_vec_width < mini_mouse_drag_dist)
            {
                drag_vec_width = mini_mouse_drag_dist;
            }

            // A near-zero width or a side change sends the overload down its rebuild path instead
            // of scaling the current size.
            bool prev_isZero = Mathf.Approximately(prev_bounds_width, 0);
            if (reverseScale)
            {
                prev_isZero = true;
            }
            // The ratio is new length over old width; for example, a 3-unit drag on a 2-unit-wide
            // shape passes 1.5.
            ScaleByHorizontal(targetGO, isMulti, prev_isZero, dotValue, drag_vec_width / prev_bounds_width, reverseGizmoOperateDirection);
 
        }
 
        /// <summary>
        /// Same steps as ScaleByHorizontal, applied to height: the projection uses rightDireciton,
        /// the side test uses dragDirection, and the flip check reads localScale.y.
        /// </summary>
        private void ScaleByVertical(
            GameObject targetGO,
            Vector3 panelCrossPoint,
            Vector3 scaleTargetPosition,
            Vector3 dragDirection,
            Vector3 rightDireciton,
            GizmoOpDirection reverseGizmoOperateDirection,
            bool isMulti = true)
        {
            if (targetGO == null)
                return;
 
 
            //求画布上的拉伸方向和世界空间中的拉伸方向是否打到一致
            var panel_ws_vecByDrag = MathfHelper.LianZX_JD(scaleTargetPosition, (scaleTargetPosition + dragDirection),
                panelCrossPoint, (panelCrossPoint + rightDireciton));
            var scaleballLocation_Reverse = _scaleBoundsInfo.scaleballLocation[(int)reverseGizmoOperateDirection];
            float dotValue = 1;
            if (Vector3.Dot(dragDirection, panel_ws_vecByDrag - scaleballLocation_Reverse) < 0)
            {
                dotValue = -1f;
            }
 
            //拉伸的时候轴向反转
            bool prevScaleIsNegative = targetGO.transform.localScale.y < 0;//当前返现是否为反向
            bool reverseScale = (prevScaleIsNegative && dotValue >= 0) || (!prevScaleIsNegative && dotValue < 0);//和之前的是否一致
            //拉伸矢量的放缩长度
            var drag_vec = panel_ws_vecByDrag - scaleballLocation_Reverse;
            float prev_bounds_height = Mathf.Abs(_scaleBoundsInfo.height);
            float drag_vec_height = drag_vec.magnitude;
            float cameraDist = Vector3.Distance(scaleTargetPosition, mainCam.transform.position);
            Vector3[] corner = AppUtility.GetCorners(mainCam, cameraDist);
            float uiCanvasHeight = Vector3.Distance(corner[0], corner[1]);
            // 鼠标位置小于某一值后，认为其缩放为0
            // 缩放后物体变成平面对象
            float mini_mouse_drag_dist = uiCanvasHeight * 0.001f;
            if (drag_vec_height < mini_mouse_drag_dist)
            {
                drag_vec_height = mini_mouse_drag_dist;
            }
            
            bool prev_isZero = Mathf.Approximately(prev_bounds_height, 0);
            if (reverseScale)
            {
                prev_isZero = true;
            }
            ScaleByVertical(targetGO, isMulti, prev_isZero, dotValue, drag_vec_height / prev_bounds_height, reverseGizmoOperateDirection);
 
        }
 
        /*
	 * prevScaleIsZero 是否处于0缩放状态
	 * scale 处理缩放值
	 * dotValue 主向量方向的点积 1 or -1  判断方向
	 */
        private void ScaleByHorizontal(GameObject target, bool isMulti, bool prevScaleIsZero, float dotValue, float scale, GizmoOpDirection reverseGizmoOperateDirection)
        {
            var drag_vec = Vector3.zero;
            var editGizmoOpDirection = GizmoOpDirection.LowerRight;
            GameObject go = target;
            if (!isMulti && go != target)
            {
                return;
            }           
            Transform targetTF = go.transform;
            BoundsInfo boundsInfo = _scaleBoundsInfo;
            switch (editGizmoOpDirection)
            {
                case GizmoOpDirection.UpperLeft:
                case GizmoOpDirection.LowerLeft:
                case GizmoOpDirection.MiddleLeft:
                    drag_vec = boundsInfo.scaleballLocation[(int)GizmoOpDirection.MiddleLeft] - boundsInfo.scaleballLocation[(int)reverseGizmoOperateDirection];
                    break;
                case GizmoOpDirection.UpperRight:
                case GizmoOpDirection.LowerRight:
                case GizmoOpDirection.MiddleRight:
                    drag_vec = boundsInfo.scaleballLocation[(int)GizmoOpDirection.MiddleRight] - boundsInfo.scaleballLocation[(int)reverseGizmoOperateDirection];
                    break;
            }
            var rectTran = targetTF as RectTransform;
            var prev_width = drag_vec.magnitude;
            // delta_width is the target width in world units; for example, a 2-unit handle
            // distance with scale 1.5 gives 3.
            float delta_width = scale * prev_width;
            if (prevScaleIsZero)
            {
                if (Mathf.Approximately(delta_width, 0) == false)
                {
                    drag_vec.Normalize();
                    // Rebuild path: moves the centre back by half of (new plus old width). For
                    // example, old 2 and new 3 moves it 2.5 units, from 1 unit on one side of the
                    // fixed handle to 1.5 units on the other. The shape then spans 3 units with
                    // its edge on the handle.
                    Vector3 offset = (delta_width + prev_width) * drag_vec * (-1) * 0.5f;
                    targetTF.transform.position += offset;
                    var new_scale = delta_width / AppUtility.GetParentScale(targetTF.transform).x;
                    if (rectTran != null)
                    {
                        var traget_isPosative = targetTF.transform.localScale.x >= 0;                       
                        rectTran.sizeDelta = new Vector2(Mathf.Abs(new_scale), rectTran.sizeDelta.y);
                        // sizeDelta stays positive; the side is carried by the sign of
                        // localScale.x, flipped whenever it disagrees with the sign of new_scale
                        // times dotValue.
                        if (traget_isPosative && new_scale * dotValue < 0)//Left -> Right
                        {
                            targetTF.localScale = new Vector3(-targetTF.localScale.x, targetTF.localScale.y, targetTF.localScale.z);
                        }
                        else if (traget_isPosative == false && new_scale * dotValue >= 0)//Right -> Left
                        {
                            targetTF.localScale = new Vector3(-targetTF.localScale.x, targetTF.localScale.y, targetTF.localScale.z);
                        }
                    }
                    else
                    {
                        float targetWidth = 1;
                        var bc = targetTF.GetComponent<BoxCollider>();
                        if (bc != null)
                        {
                            targetWidth = bc.size.x;
                        }
                        // Without a RectTransform the width goes into localScale, divided by the
                        // BoxCollider's x size (1 if there is none) so the collider spans the
                        // target width.
                        float new_scale_1 = new_scale * dotValue / targetWidth;
                        targetTF.localScale = new Vector3(new_scale_1, targetTF.localScale.y, targetTF.localScale.z);
                    }
                }
            }
            else
            {
                // Normal path: shifts the centre by half the width change toward MiddleRight, so
                // the fixed handle stays put. For example, 2 → 3 moves it 0.5.
                Vector3 offset = (delta_width - prev_width) * drag_vec.normalized * 0.5f;
                targetTF.position += offset;
                if (rectTran != null)
                {
                    rectTran.sizeDelta = new Vector2(Mathf.Abs(scale * rectTran.sizeDelta.x * dotValue), rectTran.sizeDelta.y);
                }
                else
                {
                    targetTF.localScale = new Vector3((scale * Mathf.Abs(targetTF.localScale.x)) * dotValue, targetTF.localScale.y, targetTF.localScale.z);
                }
            }
        }
 
        /*
	 * prevScaleIsZero 是否处于0缩放状态
	 * scale 处理缩放值
	 * dotValue 主向量方向的点积 1 or -1  判断方向
	 */
        private void ScaleByVertical(GameObject target, bool isMulti, bool prevScaleIsZero, float dotValue, float scale, GizmoOpDirection reverseGizmoOperateDirection)
        {
            var drag_vec = Vector3.zero;
            var editGizmoOpDirection = GizmoOpDirection.LowerRight;
            GameObject go = target;
            if (go == null)
            {
                return;
            }
            if (!isMulti && go != target)
            {
                return;
            }                      
            Transform targetTF = go.transform;
            BoundsInfo boundsInfo = _scaleBoundsInfo;
            switch (editGizmoOpDirection)
            {
                case GizmoOpDirection.UpperCenter:
                case GizmoOpDirection.UpperLeft:
                case GizmoOpDirection.UpperRight:
                    drag_vec = boundsInfo.scaleballLocation[(int)GizmoOpDirection.UpperCenter] - boundsInfo.scaleballLocation[(int)reverseGizmoOperateDirection];
                    break;
                case GizmoOpDirection.LowerCenter:
                case GizmoOpDirection.LowerLeft:
                case GizmoOpDirection.LowerRight:
                    drag_vec = boundsInfo.scaleballLocation[(int)GizmoOpDirection.LowerCenter] - boundsInfo.scaleballLocation[(int)reverseGizmoOperateDirection];
                    break;
            }
            var rectTran = targetTF as RectTransform;
            var prev_height = drag_vec.magnitude;
            float delta_height = scale * prev_height;
            if (prevScaleIsZero)
            {
                if (Mathf.Approximately(delta_height, 0) == false)
                {
                    drag_vec.Normalize();
                    Vector3 offset = (delta_height + prev_height) * drag_vec * (-1) * 0.5f;
                    targetTF.transform.position += offset;
                    var new_scale = delta_height / AppUtility.GetParentScale(targetTF.transform).y;
                    if (rectTran != null)
                    {
                        var traget_isPosative = targetTF.transform.localScale.y >= 0;
                        rectTran.sizeDelta = new Vector2(rectTran.sizeDelta.x, Mathf.Abs(new_scale));
                        if (traget_isPosative && new_scale * dotValue < 0)
                        {
                            targetTF.localScale = new Vector3(targetTF.localScale.x, -targetTF.localScale.y, targetTF.localScale.z);
                        }
                        else if (traget_isPosative == false && new_scale * dotValue >= 0)
                        {
                            targetTF.localScale = new Vector3(targetTF.localScale.x, -targetTF.localScale.y, targetTF.localScale.z);
                        }
                    }
                    else
                    {
                        float targetHeight = 1;
                        var bc = targetTF.GetComponent<BoxCollider>();
                        if (bc != null)
                        {
                            targetHeight = bc.size.y;
                        }
                        float new_scale_1 = new_scale * dotValue / targetHeight;
                        targetTF.localScale = new Vector3(targetTF.localScale.x, new_scale_1, targetTF.localScale.z);
                    }
                }
            }
            else
            {
                Vector3 offset = (delta_height - prev_height) * drag_vec.normalized * 0.5f;
                targetTF.position += offset;
                if (rectTran != null)
                {
                    rectTran.sizeDelta = new Vector2(rectTran.sizeDelta.x, Mathf.Abs(scale * rectTran.sizeDelta.y * dotValue));
                }
                else
                {
                    targetTF.localScale = new Vector3(targetTF.localScale.x, (scale * Mathf.Abs(targetTF.localScale.y)) * dotValue, targetTF.localScale.z);
                }
            }
            //设置缩放过后  更新bounds值用于吸附计算
            CalcSelectObjBounds();
        }
    }
}
