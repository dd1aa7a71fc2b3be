/*
 * Drives the mouse cursor for a form item: hovering a parting line pushes a horizontal or vertical
 * split cursor, hovering the border pushes the hover cursor style, and each is popped when the
 * pointer leaves unless a drag of that element is running, in which case the pop waits for the
 * drag's end. Events come from the ItemFormComp bound through Init and from the FormHandler on the
 * same GameObject. Dragging a parting line also wraps the change in an undo record that starts at
 * drag begin and closes at drag end. Paired enter and drag flags decide which event hides the
 * cursor.
 */
using Coffee.UIEffects;
using EltaTix.CursorSystem;
using EltaTix.UndoRedoOperations;
using PriviZo.Form;
using PriviZo.ShapeComponent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Guarantees a FormHandler on this GameObject, so GetComponent&lt;FormHandler&gt;() in the
    /// listener methods finds one.
    /// </summary>
    [RequireComponent(typeof(FormHandler))]
    class FormMouseCursor : ItemMouseCursor
    {
        ItemFormComp _itemForm;
        bool _isDragPartingLine = false;
        bool _isEnterPartingLine = false;

        bool _isDragBorder = false;
        bool _isEnterBorder = false;

        UndoRedoItemFormModify _undoRedo = null;

        /// <summary>
        /// Detaches from the form and handler when the component is destroyed, so their events no
        /// longer call into it.
        /// </summary>
        void OnDestroy()
        {
            RemoveListener();
        }

        /// <summary>
        /// Resets all hover and drag flags each time the component is enabled, so state from before
        /// it was disabled cannot suppress or keep cursors.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            _isDragPartingLine = false;
            _isEnterPartingLine = false;
            _isDragBorder = false;
            _isEnterBorder = false;
        }

        public void Init(ItemFormComp itemForm)
        {
            // A null form is ignored and the current binding stays.
            if (null != itemForm)
            {
                // RemoveListener runs before _itemForm changes, so it detaches from the previous
                // form, and the FormHandler events are removed and re-added instead of stacking.
                RemoveListener();

                _itemForm = itemForm;

                AddListener();
            }
        }

        void AddListener()
        {
            if (null != _itemForm)
            {
                _itemForm.onEnterPartingLineAction += OnEnterPartingLine;
                _itemForm.onExitPartingLineAction += OnExitPartingLine;
                _itemForm.onBeginDragPartingLineAction += OnBeginDragPartingLine;
                _itemForm.onEndDragPartingLineAction += OnEndDragPartingLine;

                _itemForm.onEnterBorderAction += OnEnterBorder;
                _itemForm.onExitBorderAction += OnExitBorder;
            }

            FormHandler handler = GetComponent<FormHandler>();
            handler.onBeginDrag += OnBeginDragBorder;
            handler.onEndDrag += OnEndDragBorder;
        }

        void RemoveListener()
        {
            if (null != _itemForm)
            {
                // The parting-line drag handlers are detached here too, so after Init switches
                // forms the old form no longer starts or ends undo records.
                _itemForm.onEnterPartingLineAction -= OnEnterPartingLine;
                _itemForm.onExitPartingLineAction -= OnExitPartingLine;
                _itemForm.onBeginDragPartingLineAction -= OnBeginDragPartingLine;
                _itemForm.onEndDragPartingLineAction -= OnEndDragPartingLine;

                _itemForm.onEnterBorderAction -= OnEnterBorder;
                _itemForm.onExitBorderAction -= OnExitBorder;
            }

            FormHandler handler = GetComponent<FormHandler>();
            handler.onBeginDrag -= OnBeginDragBorder;
            handler.onEndDrag -= OnEndDragBorder;
        }

        void OnEnterPartingLine(GameObject obj, PartingLineType type)
        {
            // While a drag is active, entering changes no flag and pushes no extra cursor.
            if (!_isDragPartingLine)
            {
                _isEnterPartingLine = true;
                ShowPartingLineCursor(type);
            }
        }

        void OnExitPartingLine(GameObject obj, PartingLineType type)
        {
            // The flag clears even during a drag, so OnEndDragPartingLine knows the pointer has
            // left and hides the cursor then.
            _isEnterPartingLine = false;

            if (!_isDragPartingLine)
            {
                HidePartlineLineCursor(type);
            }
        }

        void OnBeginDragPartingLine(GameObject obj, PartingLineType type)
        {
            _isDragPartingLine = true;

            // Starts an undo record covering just this form; OnEndDragPartingLine passes it to
            // FormOperation.EndRecord and clears it.
            _undoRedo = FormOperation.StartRecord(new List<ItemFormComp>() { _itemForm });
        }

        void OnEndDragPartingLine(GameObject obj, PartingLineType type)
        {
            _isDragPartingLine = false;

            if (!_isEnterPartingLine)
            {
                HidePartlineLineCursor(type);
            }

            // Null when no begin event was seen, so an end without a begin records nothing.
            if (null != _undoRedo)
            {
                FormOperation.EndRecord(_undoRedo);
                _undoRedo = null;
            }
        }

        void ShowPartingLineCursor(PartingLineType type)
        {
            if (type == PartingLineType.Vertical)
            {
                // The cursor info is bound to this GameObject; hiding removes by style, so each
                // parting-line type must show and hide the same style.
                CursorManager.Enqueue(new CursorInfo()
                {
                    cursorStyle = CursorStyle.Split_Line_V,
                    bindObj = gameObject
                });
            }
            else if (type == PartingLineType.Horizontal)
            {
                CursorManager.Enqueue(new CursorInfo()
                {
                    cursorStyle = CursorStyle.Split_Line_H,
                    bindObj = gameObject
                });
            }
        }

        void HidePartlineLineCursor(PartingLineType type)
        {
            if (type == PartingLineType.Vertical)
            {
                CursorManager.Dequeue(CursorStyle.Split_Line_V);
            }
            else if (type == PartingLineType.Horizontal)
            {
                CursorManager.Dequeue(CursorStyle.Split_Line_H);
            }
        }

        void OnEnterBorder(PointerEventData eventData)
        {
            // Unlike the parting line, entering the border always pushes the cursor, even during a
            // drag.
            _isEnterBorder = true;

            ShowBorderCursor();
        }

        void OnExitBorder(PointerEventData eventData)
        {
            _isEnterBorder = false;

            if (!_isDragBorder)
            {
                HideBorderCursor();
            }
        }

        void OnBeginDragBorder()
        {
            _isDragBorder = true;
        }

        void OnEndDragBorder()
        {
            _isDragBorder = false;

            if (!_isEnterBorder)
            {
                HideBorderCursor();
            }
        }

        void ShowBorderCursor()
        {
            CursorManager.Enqueue(new CursorInfo()
            {
                cursorStyle = MouseOverCursorStyle,
                bindObj = gameObject,
                enterUIAction = OnBorderCursorEnterUI,
            });
        }

        void HideBorderCursor()
        {
            CursorManager.Dequeue(MouseOverCursorStyle);
        }

        /// <summary>
        /// While the border is being dragged, reports Normal and returns false; otherwise reports
        /// Arrow and returns true.
        /// </summary>
        bool OnBorderCursorEnterUI(out CursorStyle cursorStyle)
        {
            if (_isDragBorder)
            {
                cursorStyle = CursorStyle.Normal;
                return false;
            }
            else
            {
                cursorStyle = CursorStyle.Arrow;
                return true;
            }
        }

        /// <summary>
        /// Left empty, so calls through ItemMouseCursor show and hide nothing here; cursors for
        /// forms come only from the border and parting-line handlers.
        /// </summary>
        protected override void ShowControlCursor()
        {
        }

        protected override void HideControlCursor()
        {
        }
    }
}
