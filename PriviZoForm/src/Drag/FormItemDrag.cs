/*
 * Drives cell selection while the pointer drags across a table form. Each pointer and drag
 * callback first forwards the event to the selected form's mouse handler when the raycast hit came
 * from a camera other than the main one or hit a form-tagged object. The drag callbacks then
 * repaint cell masks from the selected-cell rectangle. OnPointerDown makes the form given to
 * ParseToItemForm the current selection and clears all masks. OnBeginDrag sets the dragging flag,
 * OnDrag and OnEndDrag repaint the range, and OnEndDrag (when a form is current) and OnPointerUp
 * clear the flag. All three drag callbacks return at once while the shared TableCursorDrag reports
 * a line drag, so resizing a dividing line and selecting cells never run together.
 */
#region

using System;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion

namespace PriviZo.Form.Drag
{
    public class FormItemDrag : MonoBehaviour
    {
        /// <summary>
        /// æ¯å¦æ­£å¨æçºç§»åç¶æ
        /// </summary>
        private bool _isDragging = false;

        /// <summary>
        /// ç¶ç©ä»¶èä¸æ¯å½åç©ä»¶
        /// </summary>
        private ItemFormComp _form = null;

        /// <summary>
        /// Cleared at the start of every drag that passes the TableCursorDrag check, and set when
        /// this object carries a FormMouseEventHandler; OnDrag reads it to keep the selected form's
        /// handler disabled for the rest of the drag.
        /// </summary>
        public bool _isTextSelected = false;

        /// <summary>
        /// éæ¾åé©
        /// </summary>
        public bool IsDragging
        {
            get { return _isDragging; }
            set { _isDragging = value; }
        }

        /// <summary>
        /// Row and column numbers here are treated as 1-based by the drag loops, which subtract one
        /// before indexing, and -1 marks an empty selection after ClearSelectedData; the last*
        /// fields are only ever reset to -1 in this code.
        /// </summary>
        public struct SelectedItemCellData
        {
            /// <summary>
            /// ç·¨è¼¯ææå¤å¤§æçæ¬
            /// </summary>
            public bool isRightBtnDown;

            /// <summary>
            /// æ¯åé¸ä¸­
            /// </summary>
            public bool isSelected;

            /// <summary>
            /// æ³¢å¼èµ·é»åè¡æ¸
            /// </summary>
            public int startRow;

            /// <summary>
            /// æ³¢å¼èµ·é»æ¬§æ¸
            /// </summary>
            public int startCol;

            /// <summary>
            /// æ³¢å¼çµéåè¡æ¸
            /// </summary>
            public int endRow;

            /// <summary>
            /// æ³¢å¼çµé»æ¬§æ¸
            /// </summary>
            public int endCol;

            /// <summary>
            /// æå¾ä¸æ¬¡çéæ¯æ¸æå³èµ·é»
            /// </summary>
            public int lastStartRow;

            /// <summary>
            /// æå¾ä¸æ¬¡çå·¦éæ¯æ¸æå³èµ·é»
            /// </summary>
            public int lastStartCol;

            /// <summary>
            /// æå¾ä¸æ¬¡çåµ©æ¯æ¸æå³çµé»
            /// </summary>
            public int lastEndRow;

            /// <summary>
            /// æå¾ä¸æ¬¡çå®éæ¸æå³çµé»
            /// </summary>
            public int lastEndCol;
        }

        private SelectedItemCellData _selectedCellData;

        /// <summary>
        /// Because the data is a struct, this getter hands out a copy, so a single field cannot be
        /// assigned through it; change it by replacing the whole value here or through
        /// SetSelectedCellData.
        /// </summary>
        public SelectedItemCellData SelectedCellData
        {
            get { return _selectedCellData; }
            set { _selectedCellData = value; }
        }

        /// <summary>
        /// Unlike the property setter, this also raises the select-cell-change event, so listeners
        /// see the new rectangle only when changes come through here.
        /// </summary>
        internal void SetSelectedCellData(SelectedItemCellData data)
        {
            _selectedCellData = data;
            Events.FormEventManager.Instance.InvokeSelectCellChangeEvent(data);
        }

        /// <summary>
        /// æ¯å¦æ­£å¨ XYZ æç¿»è½çæ·è²
        /// </summary>
        public bool IsOnGizmosXYZRotated { get; set; }

        /// <summary>
        /// åè¡æéè½´
        /// </summary>
        public enum eQuadrant
        {
            eQuadrantNone = 0,
            eQuadrantFirst = 1,
            eQuadrantSecend = 2,
            eQuadrantThird = 3,
            eQuadrantForth = 4,
        }

        /// <summary>
        /// çºè¡¨åºåç¶èå éç©ä»¶åå«å è¼åå¸ä½æ§å¶
        /// </summary>
        public void ParseToItemForm(ItemFormComp form)
        {
            // Must be called before OnPointerDown, which copies this form into the display
            // manager's current selection; if it is never called that selection becomes null and
            // the pointer-down forwarding is skipped.
            _form = form;
        }

        /// <summary>
        /// Only the two flags are cleared; the row and column bounds are kept, unlike
        /// ClearSelectedData, which also sets them to -1.
        /// </summary>
        public void ResetSelectedCellData()
        {
            _selectedCellData.isRightBtnDown = false;
            _selectedCellData.isSelected = false;
        }

        #region ç§»åæ¹æ³
        private void SetPosition(Vector3 pos, bool isDrag = false)
        {
        }
        #endregion
        private void OnRenderObject()
        {
        }

        /// <summary>
        /// è¨ç®çç¸æå¨åªåæéæ§
        /// </summary>
        public eQuadrant CalcDragQuadrant(int minRow, int minCol, int maxRow, int maxCol)
        {
            return eQuadrant.eQuadrantNone;
        }

        /// <summary>
        /// éå§ç§»åçæé (è½å TableItem å TextItem è)
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // A dividing-line drag owns the pointer, so cell selection does nothing until
            // TableCursorDrag reports that drag has ended.
            if (TableCursorDrag.Instance.IsDragging) return;

            _isTextSelected = false;

            if (FormModule.Instance.CurrentSelectedItemForm == null)
            {
                return;
            }

            // The selected form is treated as a different object when its model's name differs
            // from this object's name; a 3D text object never clears the selection, so dragging
            // inside text keeps the current cells.
            if (FormModule.Instance.CurrentSelectedItemForm.TransModel.gameObject.name != gameObject.name && gameObject.tag != FormStrDef.TAG_TEXT3D)
            {
                Events.FormEventManager.Instance.InvokeClearSelectionEvent();
            }

            // Checked again after the clear-selection event is raised, so if no form is selected
            // at this point the drag stops before any handler is touched.
            if (FormModule.Instance.CurrentSelectedItemForm == null)
            {
                return;
            }

            // A FormMouseEventHandler on this object is switched off for the drag and the drag is
            // marked as a text selection, which OnDrag uses to keep the form's own handler
            // disabled too.
            var handler = gameObject.GetComponent<FormMouseEventHandler>();
            if (handler != null)
            {
                handler.enabled = false;
                _isTextSelected = true;
            }

            if (FormModule.Instance.IsInputing)
            {

            }

            // Forwarding happens only when the hit has both a raycaster module and an object, and
            // either came through a camera other than the main one or landed on a form-tagged
            // object; a module without a Camera component counts as a different camera.
            if ((eventData.pointerCurrentRaycast.module != null && eventData.pointerCurrentRaycast.gameObject != null) &&
                    (eventData.pointerCurrentRaycast.module.GetComponent<Camera>() !=
                       FormDisplayManager.Instance.MainCamera || eventData.pointerCurrentRaycast.gameObject.tag == FormStrDef.TAG_FORM))
            {
                var mouseEventHandler = FormModule.Instance.CurrentSelectedItemForm.TransModel.GetComponent<MouseEventHandler>();
                if (mouseEventHandler != null)
                {
                    mouseEventHandler.OnBeginDragPrecisely(eventData);
                }
            }

            ItemFormComp form = FormDisplayManager.Instance.CurrentSelect;
            if (form != null)
            {
                //éå§ç§»åæï¼å>ç¹ææ¹ä»ï¼>éæ°æ é¡ç§©åºç
                var handlerFormEvent = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();

                if (handlerFormEvent != null)
                {
                    handlerFormEvent.enabled = false;
                }

                // Set only when a form is current; OnDrag and OnEndDrag repaint nothing unless
                // this flag is on.
                _isDragging = true;

                // The loops index VerticalContentList up to FormColumnCount and each FormItemList
                // up to FormRowCount, so both lists must be at least that long; every cell loses
                // its drag-selected mark, and only cells whose objects are active have their mask
                // hidden.
                for (int i = 0; i < FormDisplayManager.Instance.CurrentSelect.FormColumnCount; i++)
                {
                    VerticalContent content = FormDisplayManager.Instance.CurrentSelect.VerticalContentList[i];

                    for (int j = 0; j < FormDisplayManager.Instance.CurrentSelect.FormRowCount; j++)
                    {
                        FormItem formItem = content.FormItemList[j];
                        formItem.IsDragingAndSelected = false;

                        if (formItem.CurrentTrans.gameObject.activeSelf)
                        {
                            formItem.SetItemMaskDisplay(false);
                        }
                    }
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (TableCursorDrag.Instance.IsDragging) return;

            if (FormModule.Instance.CurrentSelectedItemForm == null)
            {
                return;
            }

            if (_isTextSelected)
            {
                // The form's handler may have been enabled again since OnBeginDrag, so it is
                // disabled on every drag step while a text selection is in progress.
                var handler = FormModule.Instance.CurrentSelectedItemForm.TransModel.GetComponent<FormMouseEventHandler>();
                if (handler != null)
                {
                    handler.enabled = false;
                }
            }

            if (FormModule.Instance.IsInputing)
            {

            }

            if ((eventData.pointerCurrentRaycast.module != null && eventData.pointerCurrentRaycast.gameObject != null) &&
                        (eventData.pointerCurrentRaycast.module.GetComponent<Camera>() !=
                            FormDisplayManager.Instance.MainCamera || eventData.pointerCurrentRaycast.gameObject.tag == FormStrDef.TAG_FORM))
            {
                var mouseEventHandler = FormModule.Instance.CurrentSelectedItemForm.TransModel.GetComponent<MouseEventHandler>();
                if (mouseEventHandler != null)
                {
                    mouseEventHandler.OnDragPrecisely(eventData);
                }
            }

            ItemFormComp form =FormDisplayManager.Instance.CurrentSelect;

            if (form != null)
            {
                // Every step first hides the masks of all active cells, then paints the current
                // rectangle, so cells the pointer has left are unshaded again.
                if (_isDragging)
                {
                    //æ´æ°æ¯ä¸åItemåçèµ·å§éæ¯  ä¾å¦ : å¦ææ¬å¡æ¯å①ï¼å°±ä¸æ´æ¹ä»çæ¡ä»¶
                    for (int i = 0; i < FormDisplayManager.Instance.CurrentSelect.FormColumnCount; i++)
                    {
                        VerticalContent content = FormDisplayManager.Instance.CurrentSelect.VerticalContentList[i];

                        for (int j = 0; j < FormDisplayManager.Instance.CurrentSelect.FormRowCount; j++)
                        {
                            FormItem formItem = content.FormItemList[j];

                            if (formItem.CurrentTrans.gameObject.activeSelf)
                            {
                                formItem.SetItemMaskDisplay(false);
                            }
                        }
                    }

                    // Start and end may lie in any order; for example start (row 4, col 3) and end
                    // (row 2, col 1) give rows 2 to 4 and columns 1 to 3.
                    var minCol = Math.Min(SelectedCellData.startCol, SelectedCellData.endCol);
                    var minRow = Math.Min(SelectedCellData.startRow, SelectedCellData.endRow);
                    var maxCol = Math.Max(SelectedCellData.startCol, SelectedCellData.endCol);
                    var maxRow = Math.Max(SelectedCellData.startRow, SelectedCellData.endRow);

                    if (SelectedCellData.isSelected)
                    {
                        var handler = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                        if (handler != null)
                        {
                            // A rectangle wider than one cell ends any floating text input, since
                            // a multi-cell selection cannot be typed into; a single-cell selection
                            // leaves input alone.
                            if (SelectedCellData.startRow != SelectedCellData.endRow ||
                                SelectedCellData.startCol != SelectedCellData.endCol)
                            {
                                if (FormModule.Instance.FlyingTextInput != null)
                                {
                                    FormModule.Instance.FlyingTextInput.DeactivateInputField();
                                }
                            }
                        }


                        // A single cell is not shaded, so masks appear only once the range spans
                        // at least two cells.
                        if (SelectedCellData.startCol != SelectedCellData.endCol || SelectedCellData.startRow != SelectedCellData.endRow)
                        {
                            // Converts the 1-based columns to list indices; columns 1 to 3 visit
                            // indices 0, 1 and 2.
                            for (int i = minCol - 1; i < maxCol; i++)
                            {
                                // A -1 bound left by ClearSelectedData yields negative indices,
                                // which are skipped instead of indexing the list.
                                if (i < 0)
                                    continue;
                                VerticalContent content = FormDisplayManager.Instance.CurrentSelect.VerticalContentList[i];

                                if (content != null)
                                {
                                    for (int j = minRow - 1; j < maxRow; j++)
                                    {
                                        if (j < 0)
                                            continue;

                                        FormItem formItem = content.FormItemList[j];

                                        if (formItem != null)
                                        {
                                            // A cell whose father row and column are both zero is
                                            // shaded and its input closed by itself.
                                            if (formItem.cellData.FatheCol == 0 && formItem.cellData.FatherRow == 0)
                                            {
                                                formItem.SetItemMaskDisplay(true);
                                                formItem.DeactivateInput();
                                            }
                                            else
                                            {
                                                // Otherwise every child of the cell's father item is
                                                // shaded, so a merged group is lit as a whole even
                                                // when only part of it lies inside the rectangle.
                                                FormItem formItemFather = formItem.GetFatherItem();

                                                if (formItemFather != null)
                                                {
                                                    var childs = formItemFather.GetAllChildItem();

                                                    if (childs.Count > 0)
                                                    {
                                                        for (int k = 0; k < childs.Count; k++)
                                                        {
                                                            FormItem surrounder = childs[k];
                                                            if (surrounder != null)
                                                            {
                                                                surrounder.SetItemMaskDisplay(true);
                                                                surrounder.DeactivateInput();
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (TableCursorDrag.Instance.IsDragging) return;

            if (FormModule.Instance.CurrentSelectedItemForm == null)
            {
                return;
            }

            if (FormModule.Instance.IsInputing)
            {

            }

            // End of drag is forwarded under the same raycast rule as the earlier steps, so the
            // form handler gets a matching end for each begin it received.
            if ((eventData.pointerCurrentRaycast.module != null && eventData.pointerCurrentRaycast.gameObject != null) &&
                  (eventData.pointerCurrentRaycast.module.GetComponent<Camera>() !=
                    FormDisplayManager.Instance.MainCamera || eventData.pointerCurrentRaycast.gameObject.tag == FormStrDef.TAG_FORM))
            {
                var mouseEventHandler = FormModule.Instance.CurrentSelectedItemForm.TransModel.GetComponent<MouseEventHandler>();
                if (mouseEventHandler != null)
                {
                    mouseEventHandler.OnEndDragPrecisely(eventData);
                }
            }

            ItemFormComp form = FormDisplayManager.Instance.CurrentSelect;

            if (form != null)
            {
                // Repaints the final rectangle exactly as OnDrag does, so the masks left on screen
                // match the last selection.
                if (_isDragging)
                {
                    //æ´æ°æ¯ä¸åItemåçèµ·å§éæ¯  ä¾å¦ : å¦ææ¬å¡æ¯å①ï¼å°±ä¸æ´æ¹ä»çæ¡ä»¶
                    for (int i = 0; i < FormDisplayManager.Instance.CurrentSelect.FormColumnCount; i++)
                    {
                        VerticalContent content = FormDisplayManager.Instance.CurrentSelect.VerticalContentList[i];

                        for (int j = 0; j < FormDisplayManager.Instance.CurrentSelect.FormRowCount; j++)
                        {
                            FormItem formItem = content.FormItemList[j];

                            if (formItem.CurrentTrans.gameObject.activeSelf)
                            {
                                formItem.SetItemMaskDisplay(false);
                            }
                        }
                    }

                    var minCol = Math.Min(SelectedCellData.startCol, SelectedCellData.endCol);
                    var minRow = Math.Min(SelectedCellData.startRow, SelectedCellData.endRow);
                    var maxCol = Math.Max(SelectedCellData.startCol, SelectedCellData.endCol);
                    var maxRow = Math.Max(SelectedCellData.startRow, SelectedCellData.endRow);

                    if (SelectedCellData.isSelected)
                    {
                        var handler = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                        if (handler != null)
                        {
                            if (SelectedCellData.startRow != SelectedCellData.endRow ||
                                SelectedCellData.startCol != SelectedCellData.endCol)
                            {
                                if (FormModule.Instance.FlyingTextInput != null)
                                {
                                    FormModule.Instance.FlyingTextInput.DeactivateInputField();
                                }
                            }
                        }

                        if (SelectedCellData.startCol != SelectedCellData.endCol ||
                                        SelectedCellData.startRow != SelectedCellData.endRow)
                        {
                            for (int i = minCol - 1; i < maxCol; i++)
                            {
                                if (i < 0)
                                    continue;
                                VerticalContent content = FormDisplayManager.Instance.CurrentSelect.VerticalContentList[i];

                                if (content != null)
                                {
                                    for (int j = minRow - 1; j < maxRow; j++)
                                    {
                                        if (j < 0)
                                            continue;

                                        FormItem formItem = content.FormItemList[j];

                                        if (formItem != null)
                                        {
                                            if (formItem.cellData.FatheCol == 0 && formItem.cellData.FatherRow == 0)
                                            {
                                                formItem.SetItemMaskDisplay(true);
                                                formItem.DeactivateInput();
                                            }
                                            else
                                            {
                                                FormItem formItemFather = formItem.GetFatherItem();

                                                if (formItemFather != null)
                                                {
                                                    var childs = formItemFather.GetAllChildItem();

                                                    if (childs.Count > 0)
                                                    {
                                                        for (int k = 0; k < childs.Count; k++)
                                                        {
                                                            FormItem surrounder = childs[k];
                                                            if (surrounder != null)
                                                            {
                                                                surrounder.SetItemMaskDisplay(true);
                                                                surrounder.DeactivateInput();
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            // The form's handler is left disabled after the drag; only the pointer callbacks
            // switch it on, and only for the length of one call.
            if (form != null)
            {
                var handlerFormEvent = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();

                if (handlerFormEvent != null)
                {
                    handlerFormEvent.enabled = false;
                }
                // Cleared only when a form is current; without one the flag stays set until
                // OnPointerUp clears it.
                _isDragging = false;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Cleared before any check, so a release always ends the drag state even with no form
            // selected.
            _isDragging = false;
            if (FormModule.Instance.CurrentSelectedItemForm == null) return;

            if ((eventData.pointerCurrentRaycast.module != null && eventData.pointerCurrentRaycast.gameObject != null) &&
                    (eventData.pointerCurrentRaycast.module.GetComponent<Camera>() !=
                       FormDisplayManager.Instance.MainCamera || eventData.pointerCurrentRaycast.gameObject.tag == FormStrDef.TAG_FORM))
            {
                // The handler is fetched as FormMouseEventHandler and held through its
                // MouseEventHandler base, then given the precise pointer-up.
                MouseEventHandler mouseEventHandler = FormModule.Instance.CurrentSelectedItemForm.TransModel.GetComponent<FormMouseEventHandler>();
                if (mouseEventHandler != null)
                {
                    mouseEventHandler.OnPointerUpPrecisely(eventData);
                }
            }
            else
            {
                // When the release is not forwarded, the current form's handler is enabled just
                // for this call and then disabled again, matching the state the drag callbacks
                // leave it in.
                ItemFormComp form = FormDisplayManager.Instance.CurrentSelect;

                if (form != null)
                {
                    var handlerFormEvent = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                    //æä¸æé¼ éæ¾

                    if (handlerFormEvent != null)
                    {
                        handlerFormEvent.enabled = true;

                        handlerFormEvent.OnPointerUpPrecisely(eventData);

                        handlerFormEvent.enabled = false;
                    }
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData, SelectedItemCellData oldSelected)
        {
            // This item's own form becomes the current selection before anything else, so the mask
            // and handler calls below act on the form that was clicked.
            FormDisplayManager.Instance.CurrentSelect = _form;

            // Forwards the press to the selected form's root handler only when that root exists
            // and is not tagged as a form.
            if (FormModule.Instance.CurrentSelectedItemForm != null && FormModule.Instance.CurrentSelectedItemForm.Root != null)
                if (!FormModule.Instance.CurrentSelectedItemForm.Root.CompareTag(FormStrDef.TAG_FORM))
                {
                    if (FormModule.Instance.CurrentSelectedItemForm.TransModel.parent.gameObject.CompareTag(FormStrDef.TAG_FORM))
                    {

                    }

                    var handlerFormEvent1 = FormModule.Instance.CurrentSelectedItemForm.Root.GetComponent<MouseEventHandler>();
                    if (handlerFormEvent1 != null)
                    {
                        handlerFormEvent1.OnPointerDownPrecisely(eventData);
                    }
                }

            // Clears every mask in the display first, so a new press starts without shading from
            // the previous selection.
            FormDisplayManager.Instance.ShowAllFormItemMask(false);

            //éå§ç§»åæï¼å>ç¹ææ¹ä»ï¼>éæ°æ é¡ç§©åºç
            _selectedCellData.isRightBtnDown = false;

            // The form's handler is enabled only for the OnMouseDownForm call, which receives the
            // selection as it was before this press, and is then disabled again.
            ItemFormComp form = FormDisplayManager.Instance.CurrentSelect;

            if (form != null)
            {
                var handlerFormEvent = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();

                if (handlerFormEvent != null)
                {
                    handlerFormEvent.enabled = true;

                    handlerFormEvent.OnMouseDownForm(oldSelected);

                    handlerFormEvent.enabled = false;
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {

        }

        /// <summary>
        /// Brings the selection back to the empty state: both flags false and every row and column,
        /// current and last, set to -1, which the drag loops skip.
        /// </summary>
        public void ClearSelectedData()
        {
            _selectedCellData.isRightBtnDown = false;
            _selectedCellData.isSelected = false;
            _selectedCellData.lastStartRow = -1;
            _selectedCellData.lastStartCol = -1;
            _selectedCellData.lastEndRow = -1;
            _selectedCellData.lastEndCol = -1;
            _selectedCellData.startRow = -1;
            _selectedCellData.startCol = -1;
            _selectedCellData.endCol = -1;
            _selectedCellData.endRow = -1;
        }
    }
}
