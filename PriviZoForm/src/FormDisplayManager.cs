/*
 * Lays out and redraws table forms: a single lazily created instance turns a form's column and row
 * counts, column widths and row heights into cell positions, pooled inner divider lines and four
 * border lines. It also tracks which form and cell are selected or being edited. UpdateData is the
 * core layout pass. ReCalcFormPosition wraps it and shifts the form so a chosen corner stays
 * still; RefreshColumnRow and ChangeCellHeight go through it, while RefreshSize rescales the sizes
 * first and then redraws. While IsPreView is true, every width and height comes from FormSetting
 * defaults, so the form's width, height and text-limit lists are read only outside preview. Text
 * edits flow from ShowTextInput, which subscribes to 3D text changes, into ChangeCellHeight, which
 * updates a row's text limit and lays the form out again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DG.Tweening;
using PriviZo.Form.Events;

using PriviZo.FlyingText3D;
using PriviZo.Form.Drag;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine.EventSystems;

namespace PriviZo.Form{
	public class FormDisplayManager{
		/// <summary>
		/// Created on first access through the private constructor, which is the only way to get an
		/// instance, so every caller shares the state held here.
		/// </summary>
		static public FormDisplayManager Instance{
			get{
				if (_instance == null) {
					_instance = new FormDisplayManager ();
				}
				return _instance;
			}
		}

        private static FormDisplayManager _instance;

		//矩阵显示控制
		public bool IsPreView{
			get{
				return _isPreView;
			}

			set{
				_isPreView = value;
			}
		}

		/// <summary>
		/// When true, GetCellHeight and GetCellWidth ignore the form's lists and return
		/// FormSetting.CellHeight and an even split of FormSetting.FormWidth; OnCreateForm sets it
		/// and ClickCreateForm clears it.
		/// </summary>
		private bool _isPreView=false;

        /// <summary>
        /// Setting a different non-null form first hides the cell masks and ends input on the
        /// previous form through ClearFormSelectBehaviour; assigning null or the same form skips
        /// that cleanup, so the old form keeps its masks.
        /// </summary>
        public ItemFormComp CurrentSelect
        {
            get
            {
                return _currentSelect;
            }

            set
            {
                if (_currentSelect != null && value != null && _currentSelect != value)
                {
                    ClearFormSelectBehaviour(_currentSelect);
                }

                _currentSelect = value;
            }
        }

        /// <summary>
        /// Nothing is stored here: each read returns FormModule's current selected form, which can
        /// differ from CurrentSelect.
        /// </summary>
        public ItemFormComp CurrentEditeForm { get { return FormModule.Instance.CurrentSelectedItemForm; } }

        private ItemFormComp _currentSelect;

        /// <summary>
        /// Filled by AddCurrentSelectedList, which skips forms whose model GameObject name is
        /// already listed; nothing in this class removes entries.
        /// </summary>
        public List<ItemFormComp> CurrentSelectedList { get; set; }

		/// <summary>
		/// Set by ShowTextInput; On3DTextValueChanged reacts only to text whose transform belongs
		/// to this cell.
		/// </summary>
		public FormItem CurrentEditeCell;

        public FormDragBase CurrentGizmosDrag { get { return _currentGizmosDrag; } }

        /// <summary>
        /// Created once in the constructor and shared by every gizmo drag call; the Gizmos methods
        /// and OnEndFormDrag only forward to it.
        /// </summary>
        private readonly FormDragBase _currentGizmosDrag;

		/// <summary>
		/// Looks up Camera.main lazily; while no camera is found the lookup is repeated on every
		/// read, and a camera assigned through the setter takes its place.
		/// </summary>
		public Camera MainCamera {
			get {
				if (_mainCamera == null)
					_mainCamera = Camera.main;
				return _mainCamera;
			}
			set {
				_mainCamera = value;
			}
		}

		private Camera _mainCamera;

		/// <summary>
		/// Private, so only the Instance getter creates an object.
		/// </summary>
		FormDisplayManager(){
            _currentGizmosDrag = new FormDragBase();

            if (CurrentSelectedList == null)
            {
                CurrentSelectedList = new List<ItemFormComp>();
            }
		}

        /// <summary>
        /// The start, drag and end calls of a gesture all reach the same FormDragBase instance.
        /// </summary>
        public void GizmosDragBegin(Transform trans, Vector3 mousePosition, GizmoOperateDirection curScaleBallIndex)
        {
            if (_currentGizmosDrag != null)
            {
                _currentGizmosDrag.BeginDrag(trans, mousePosition,curScaleBallIndex);
            }
        }

        /// <summary>
        /// Every argument is passed through unchanged, in the same order.
        /// </summary>
        public void GizmosOnDrag(Vector3 mousePosition, GizmoOperateDirection curScaleBallIndex, Vector3 panelCrossPoint, Vector3 scaleTargetPosition, 
            GizmoOperateDirection dir, Vector3 upDireciton, Vector3 dragDirection, GizmoOperateDirection reverseGizmoOperateDirection, 
            Vector3 upDireciton2, Vector3 dragDirection2, GizmoOperateDirection reverseGizmoOperateDirection2)
        {
            if (_currentGizmosDrag != null)
            {
                _currentGizmosDrag.OnDrag(mousePosition, curScaleBallIndex, panelCrossPoint, scaleTargetPosition, dir, upDireciton, dragDirection, reverseGizmoOperateDirection, upDireciton2, dragDirection2, reverseGizmoOperateDirection2);
            }
        }

        public void GizmosOnEndDrag(GizmoOperateDirection curScaleBallIndex)
        {
            if (_currentGizmosDrag != null)
            {
                _currentGizmosDrag.OnEndDrag(curScaleBallIndex);
            }
        }

        /// <summary>
        /// Unlike GizmosOnEndDrag, this also passes the final scales and the form that was resized.
        /// </summary>
        public void OnEndFormDrag(GizmoOperateDirection curScaleBallIndex,Vector2 scales,ItemFormComp form)
        {
            if (_currentGizmosDrag != null)
            {
                _currentGizmosDrag.OnEndFormDrag(curScaleBallIndex, scales,form);
            }
        }
         

        /// <summary>
        /// 从外面的按钮点击进来的创建表格功能
        /// </summary>
        [Obsolete("Please don't use this.")]
        public void OnCreateForm(){
            // The clear-selection event fires first, then preview begins, so the new form is laid
            // out with default cell sizes.
            FormEventManager.Instance.InvokeClearSelectionEvent();
            IsPreView = true;

			ItemFormComp _itemForm = new ItemFormComp();
            // The data starts at height 0 and the full default width; assigning CurrentSelect then
            // clears masks on any previously selected form.
            _itemForm.itemDataForm.Height = 0;
            _itemForm.itemDataForm.Width = FormSetting.FormWidth;
            CurrentSelect = _itemForm;

            // The page handler receives the new form together with true, and the model is moved
            // only after the handler returns.
            if (FormEventManager.Instance.PageParseItemEvent != null)
            {
                FormEventManager.Instance.PageParseItemEvent(_itemForm, true);
            }

			// Shifts the model left by half the default width and up by EDIT_Height_SETTING,
			// starting from wherever it sits after the event.
			_itemForm.TransModel.localPosition =new Vector3 (_itemForm.TransModel.localPosition.x-FormSetting.FormWidth/2f,
				_itemForm.TransModel.localPosition.y+FormConfig.EDIT_Height_SETTING,
				_itemForm.TransModel.localPosition.z);
		}

        /// <summary>
        /// 更新from表格渲染数据
        /// </summary>
        /// <param name="mItemForm"></param>
        /// <param name="isChangeFormat">true则重置单元格格式</param>
        public void UpdateFormDisplay(ItemFormComp mItemForm,bool isChangeFormat,bool isClear){
            // Only a pass-through to UpdateData; ReCalcFormPosition and RefreshSize call this
            // name.
            UpdateData(mItemForm, isChangeFormat, isClear);
        }

        /// <summary>
        /// 更新表格宽高数据
        /// </summary>
        /// <param name="mItemForm"></param>
        public void UpdateData(ItemFormComp mItemForm, bool isChangeFormat,bool isClear)
        {
            // Walks columns left to right and rows top to bottom, appending any missing data and
            // view entries, so both lists grow to FormColumnCount by FormRowCount but never shrink
            // here; surplus entries are only told to ClearUp when isClear is true. totalWidth runs
            // across all columns, while totalHeight restarts for each column, so after the loop it
            // holds the row total of the last column.
            float totalWidth = 0, totalHeight = 0;

            VerticalContent verCont;
            VerticalContentData verContData;

            float cellWidth = FormSetting.MinCellWidth;
            float cellHeight = FormSetting.CellHeight;

            FormItem formItem;
            CellData cellData;

            // 清楚掉多余的列item
            if (isClear)
            {
                if (mItemForm.VerticalContentList.Count > mItemForm.FormColumnCount)
                {
                    // Counts down from the last view column to index FormColumnCount, calling
                    // ClearUp on each surplus column but leaving it in the list; e.g. 5 view
                    // columns with FormColumnCount 3 clears indices 4 and 3.
                    for (int i = mItemForm.VerticalContentList.Count; i > mItemForm.FormColumnCount; i--)
                    {
                        mItemForm.VerticalContentList[i - 1].ClearUp();
                    }
                }
            }

            for (int i = 0; i < mItemForm.FormColumnCount; i++)
            {
                // Data and view columns are matched by index; a short list is extended by exactly
                // one entry, which is enough because i rises by one on each pass.
                if (mItemForm.itemDataForm.VerticalContentDataList.Count > i)
                {
                    verContData = mItemForm.itemDataForm.VerticalContentDataList[i];
                }
                else
                {
                    verContData = new VerticalContentData();
                    mItemForm.itemDataForm.VerticalContentDataList.Add(verContData);
                }

                if (mItemForm.VerticalContentList.Count > i)
                {
                    verCont = mItemForm.VerticalContentList[i];
                }
                else
                {
                    verCont = new VerticalContent();
                    mItemForm.VerticalContentList.Add(verCont);
                }
                // ColNum is 1-based and is rewritten on every pass, so reused columns stay
                // numbered by their position.
                verCont.ColNum = i + 1;

                // The width comes from GetCellWidth, so in preview every column gets the same
                // width.
                cellWidth = GetCellWidth(mItemForm, i);
                totalWidth += cellWidth;
                totalHeight = 0;

                for (int j = 0; j < mItemForm.FormRowCount; j++)
                {
                    cellHeight = GetCellHeight(mItemForm, j);
                    totalHeight += cellHeight;

                    if (verContData.FormCellDataList.Count > j)
                    {
                        cellData = verContData.FormCellDataList[j];
                    }
                    else
                    {
                        cellData = new CellData();
                        verContData.FormCellDataList.Add(cellData);
                    }

                    if (verCont.FormItemList.Count > j)
                    {
                        formItem = verCont.FormItemList[j];
                    }
                    else
                    {
                        formItem = new FormItem(mItemForm);
                        verCont.FormItemList.Add(formItem);
                    }

                    // The format reset touches only the fill type, alpha and the bold, italic and
                    // colour flags; other cell settings are kept.
                    if (isChangeFormat)
                    {
                        cellData.Filling.fillingType = FillingType.Color;
                        cellData.Filling.alpha = 1;
                        cellData.IsSetTextBoldFormat = false;
                        cellData.IsSetTextItalicFormat = false;
                        cellData.IsSetTextColor = false;
                    }

                    // The cell's x is the left edge of its column, and its y is the negated bottom
                    // edge of its row, since totalHeight already includes this row. E.g. widths
                    // 100 and 80 with heights 30 and 40 give the cell at column 2, row 2 the
                    // position (100, -70) and ids 2 and 2.
                    formItem.RegistData(totalWidth - cellWidth, -totalHeight, i + 1, j + 1);
                }

                // Surplus rows of this column are cleared from the bottom up, and only when
                // isClear is true.
                if (verCont.FormItemList.Count > mItemForm.FormRowCount && isClear)
                {
                    for (int j = verCont.FormItemList.Count; j > mItemForm.FormRowCount; j--)
                    {
                        if (verCont.FormItemList.Count >= j)
                        {
                            verCont.FormItemList[j - 1].ClearUp();
                        }
                    } 
                }
            }

            // TableSize is read by ChangeOuterPartingLineState and RefreshSize, so it is set
            // before any border or inner line is drawn.
            mItemForm.TableSize = new Vector2(totalWidth, totalHeight);

            // Border lines are placed and shown only when the form has at least one column and one
            // row; passing true positions and activates them, false hides them.
            if (mItemForm.FormColumnCount == 0 || mItemForm.FormRowCount == 0)
            {
                ChangeOuterPartingLineState(mItemForm, false);
            }
            else
            {
                ChangeOuterPartingLineState(mItemForm, true);
            }

            // Both inner-line passes index VerticalContentDataList and FormCellDataList directly,
            // so they rely on the loop above having created data for every column and row.
            UpdateVerticalPartingLine(mItemForm);
            UpdateHorizontalPartingLine(mItemForm);
        }

        /// <summary>
        /// Draws the line on each boundary between column i and column i+1, split into segments. A
        /// row gets a segment only when its cell in column i has both ContiansAddColumn and
        /// FatheCol at 0, and consecutive qualifying rows join into one segment. E.g. with three
        /// rows where the second row does not qualify, the boundary gets two segments, one for row
        /// 1 and one for row 3. Lines are taken from vertPartingLines in order, and any left over
        /// are deactivated.
        /// </summary>
        private void UpdateVerticalPartingLine(ItemFormComp mItemForm)
        {
            float totalWidth = 0;
            int count = 0;

            VerticalContentData verContData;
            // Every inner column line gets the same interval colour.
            Color tempColor = mItemForm.Style.IntervalColumnPartLineColor;

            // Stops one short of FormColumnCount, because the outer right edge is drawn by
            // ChangeOuterPartingLineState.
            for (int i = 0; i < mItemForm.FormColumnCount - 1; i++)
            {
                totalWidth += GetCellWidth(mItemForm, i);
                verContData = mItemForm.itemDataForm.VerticalContentDataList[i];

                //records the new parting line
                List<IntRangeInfo> newEndAreaList = new List<IntRangeInfo>();
                // (-1, -1) means no run is open; a gap between qualifying rows stores the current
                // run and opens a new one at j.
                IntRangeInfo reordedInfo = new IntRangeInfo(-1, -1);
                for (int j = 0; j < mItemForm.FormRowCount; j++)
                {
                    if (verContData.FormCellDataList[j].ContiansAddColumn == 0 && verContData.FormCellDataList[j].FatheCol == 0)
                    {
                        if (reordedInfo.startIndex == -1)
                        {
                            reordedInfo.endIndex = reordedInfo.startIndex = j;
                        }
                        else
                        {
                            if (reordedInfo.endIndex + 1 == j)
                            {
                                reordedInfo.endIndex = j;
                            }
                            else
                            {
                                newEndAreaList.Add(reordedInfo);
                                reordedInfo = new IntRangeInfo(j, j);
                            }
                        }
                    }
                }

                // The run still open when the scan ends is stored here.
                if (reordedInfo.startIndex != -1)
                {
                    newEndAreaList.Add(reordedInfo);
                }

                for (int j = 0; j < newEndAreaList.Count; j++)
                {
                    reordedInfo = newEndAreaList[j];
                    float height = 0;
                    for (int k = reordedInfo.startIndex; k <= reordedInfo.endIndex; k++)
                    {
                        height += GetCellHeight(mItemForm, k);
                    }

                    // startHeight becomes the run's height plus every row above it, which is the
                    // distance from the top to the run's bottom edge; e.g. rows of 30, 30 and 30
                    // and a run holding only row 3 give height 30 and startHeight 90, so the line
                    // sits at y = -90.
                    float startHeight = height;

                    for (int k = 0; k < reordedInfo.startIndex; k++)
                    {
                        startHeight += GetCellHeight(mItemForm, k);
                    }


                    MonPartingLine partingLine = null;

                    // Pooled lines are taken in order by count; an entry that is null, or
                    // destroyed (Unity's == null also matches destroyed objects), is dropped from
                    // the list, and a newly created line is appended in its place.
                    if (count < mItemForm.vertPartingLines.Count)
                    {
                        partingLine = mItemForm.vertPartingLines[count];

                        if (partingLine == null)
                        {
                            mItemForm.vertPartingLines.RemoveAt(count);
                        }
                        else
                        {
                            partingLine.gameObject.SetActive(true);
                        }
                    }

                    if (partingLine == null)
                    {
                        partingLine = CreatePartingLine(mItemForm, FormConfig.VertLine);
                        mItemForm.vertPartingLines.Add(partingLine);
                    }

                    partingLine.RowId = reordedInfo.startIndex + 1;
                    partingLine.ColumnId = i + 1;
                    partingLine.PartingLineType = PartingLineType.Column;
                    // Reparented each time with worldPositionStays false, so the anchored position
                    // below is relative to PartingLineGrid.
                    partingLine.transform.SetParent(mItemForm.PartingLineGrid, false);

                    partingLine.Img.color = tempColor;
                    // The line is one normal line width thick and centred on the boundary x, and
                    // both coordinates are rounded to whole units; e.g. a boundary at 180 with
                    // width 2 gives x 179.
                    partingLine.mRectTransform.sizeDelta = new Vector2(mItemForm.Style.NormalPartLineWidth, height);
                    partingLine.mRectTransform.anchoredPosition = new Vector2(Mathf.RoundToInt(totalWidth - mItemForm.Style.NormalPartLineWidth * 0.5f), Mathf.RoundToInt( -startHeight));
                    count++;
                }
            }

            // Pooled lines beyond those used in this pass are hidden rather than destroyed, so
            // later passes can reuse them.
            for (int i = count; i < mItemForm.vertPartingLines.Count; i++)
            {
                mItemForm.vertPartingLines[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Mirrors UpdateVerticalPartingLine for the boundary below each row i: a column gets a
        /// segment when its cell in row i has both ContiansAddRow and FatherRow at 0. When
        /// FirstRowPartingLineIsBigSize is set, the segment starting at column 0 under the first
        /// row comes from a separate pool, horiBigPartingLines, and uses the title colour and
        /// BigPartLineWidth; every other segment uses horiPartingLines. count and bigLineCount
        /// index the two pools independently.
        /// </summary>
        private void UpdateHorizontalPartingLine(ItemFormComp mItemForm)
        {
            float totalHeight = 0;
            int count = 0;
            int bigLineCount = 0;
            VerticalContentData verContData;

            for (int i = 0; i < mItemForm.FormRowCount - 1; i++)
            {
                totalHeight += GetCellHeight(mItemForm, i);

                List<IntRangeInfo> newEndAreaList = new List<IntRangeInfo>();
                IntRangeInfo reordedInfo = new IntRangeInfo(-1, -1);
                for (int j = 0; j < mItemForm.FormColumnCount; j++)
                {
                    verContData = mItemForm.itemDataForm.VerticalContentDataList[j];

                    if (verContData.FormCellDataList[i].ContiansAddRow == 0 && verContData.FormCellDataList[i].FatherRow == 0)
                    {
                        if (reordedInfo.startIndex == -1)
                        {
                            reordedInfo.endIndex = reordedInfo.startIndex = j;
                        }
                        else
                        {
                            if (reordedInfo.endIndex + 1 == j)
                            {
                                reordedInfo.endIndex = j;
                            }
                            else
                            {
                                newEndAreaList.Add(reordedInfo);
                                reordedInfo = new IntRangeInfo(j, j);
                            }
                        }
                    }
                }

                if (reordedInfo.startIndex != -1)
                {
                    newEndAreaList.Add(reordedInfo);
                }

                for (int j = 0; j < newEndAreaList.Count; j++)
                {
                    reordedInfo = newEndAreaList[j];
                    float width = 0;
                    for (int k = reordedInfo.startIndex; k <= reordedInfo.endIndex; k++)
                    {
                        width += GetCellWidth(mItemForm, k);
                    }

                    // startWidth is the left edge of the run, where the vertical pass used the
                    // run's bottom edge.
                    float startWidth = 0;
                    for (int k = 0; k < reordedInfo.startIndex; k++)
                    {
                        startWidth += GetCellWidth(mItemForm, k);
                    }

                    // 标题行分割线
                    bool isBigSize = i == 0 && reordedInfo.startIndex == 0 && mItemForm.FirstRowPartingLineIsBigSize;

                    MonPartingLine partingLine = null;

                    Color tempColor;
                    float tempWidth;

                    // At most one segment per pass can be big, because only the run that starts at
                    // column 0 under row 0 qualifies.
                    if (isBigSize)
                    {
                        // 粗线
                        if (bigLineCount < mItemForm.horiBigPartingLines.Count)
                        {
                            partingLine = mItemForm.horiBigPartingLines[bigLineCount];

                            if (partingLine == null)
                            {
                                mItemForm.horiBigPartingLines.RemoveAt(bigLineCount);
                            }
                            else
                            {
                                partingLine.gameObject.SetActive(true);
                            }
                        }

                        if (partingLine == null)
                        {
                            partingLine = CreatePartingLine(mItemForm, FormConfig.HoriLine);
                            mItemForm.horiBigPartingLines.Add(partingLine);
                        }

                        tempColor = mItemForm.Style.IitleRowPartLineColor;
                        tempWidth = mItemForm.Style.BigPartLineWidth;
                    }
                    else
                    {
                        // 普通行的分割线
                        if (count < mItemForm.horiPartingLines.Count)
                        {
                            partingLine = mItemForm.horiPartingLines[count];

                            if (partingLine == null)
                            {
                                mItemForm.horiPartingLines.RemoveAt(count);
                            }
                            else
                            {
                                partingLine.gameObject.SetActive(true);
                            }
                        }

                        if (partingLine == null)
                        {
                            partingLine = CreatePartingLine(mItemForm, FormConfig.HoriLine);
                            mItemForm.horiPartingLines.Add(partingLine);
                        }

                        tempColor = mItemForm.Style.IntervalRowPartLineColor;
                        tempWidth = mItemForm.Style.NormalPartLineWidth;
                    }

                    partingLine.RowId = i + 1;
                    partingLine.ColumnId = reordedInfo.startIndex + 1;
                    partingLine.PartingLineType = PartingLineType.Row;
                    partingLine.transform.SetParent(mItemForm.PartingLineGrid, false);

                    partingLine.Img.color = tempColor;
                    partingLine.mRectTransform.sizeDelta = new Vector2(width, tempWidth);
                    // y sits half the line thickness below the row's bottom edge, and x is the
                    // rounded left edge; e.g. a first row 30 high with a normal width of 2 gives y
                    // = -31.
                    partingLine.mRectTransform.anchoredPosition = new Vector2(Mathf.RoundToInt(startWidth), Mathf.RoundToInt( -totalHeight - tempWidth * 0.5f));

                    // Only the pool a line came from advances its counter, so each pool is filled
                    // from index 0 upward.
                    if (isBigSize)
                    {
                        bigLineCount++;
                    }
                    else
                    {
                        count++;
                    }
                }
            }

            // Each pool hides its own unused tail, independently of the other pool.
            for (int i = count; i < mItemForm.horiPartingLines.Count; i++)
            {
                mItemForm.horiPartingLines[i].gameObject.SetActive(false);
            }

            for (int i = bigLineCount; i < mItemForm.horiBigPartingLines.Count; i++)
            {
                mItemForm.horiBigPartingLines[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 获取当前行高
        /// </summary>
        /// <param name="mItemForm"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        internal float GetCellHeight(ItemFormComp mItemForm, int rowIndex)
        {
            // In preview every row is FormSetting.CellHeight high, whatever its index.
            if (IsPreView)
            {
                return FormSetting.CellHeight;
            }
            else
            {
                // rowIndex is 0-based here, while GetRealCellHeight takes a 1-based id, hence the
                // +1.
                return GetRealCellHeight(mItemForm, rowIndex + 1);
            }
        }

        /// <summary>
        /// 获取当前列宽
        /// </summary>
        /// <param name="mItemForm"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        internal float GetCellWidth(ItemFormComp mItemForm, int columnIndex)
        {
            // Preview splits FormSetting.FormWidth evenly across FormColumnCount and raises the
            // result to MinCellWidth, so a preview table with many columns can end up wider than
            // FormWidth.
            if (IsPreView)
            {
                float cellWidth = FormSetting.FormWidth / mItemForm.FormColumnCount;

                if (cellWidth < FormSetting.MinCellWidth)
                {
                    cellWidth = FormSetting.MinCellWidth;
                }

                return cellWidth;
            }
            else
            {
                // Outside preview the stored width is used as it is, indexed 0-based, so the list
                // must have an entry at columnIndex.
                return mItemForm.itemDataForm.ColumnWidthList[columnIndex];
            }
        }

        [Obsolete("Please don't use this.")]
        public ItemText GetFormItemText(ItemFormComp mItemForm, int col, int row)
        {
            // col and row are 1-based.
            return mItemForm.VerticalContentList[col - 1].FormItemList[row - 1].itemFormCell.itemText;
        }

		/// <summary>
		/// Instantiates prefab, adds MonPartingLine if the prefab lacks one, and wires the form's
		/// enter, exit, begin-drag and end-drag handlers to the line; the caller adds the line to a
		/// pool list. Scale and rotation are reset after parenting, so the line matches the grid
		/// whatever the prefab's own transform was.
		/// </summary>
		public MonPartingLine CreatePartingLine(ItemFormComp mItemForm, GameObject prefab)
        {
			GameObject go = UnityEngine.Object.Instantiate (prefab);
			MonPartingLine partingLine=go.GetComponent<MonPartingLine>();
			if (partingLine == null) {
				partingLine=go.AddComponent<MonPartingLine>();
			}
            go.gameObject.layer = FormLayerID.LayerForm;
            go.transform.SetParent(mItemForm.PartingLineGrid, false);
			go.transform.localScale = new Vector3 (1, 1, 1);
			go.transform.localRotation = Quaternion.identity;
			partingLine.CurrentItemForm = mItemForm;
			partingLine.onEnterAction+=mItemForm.OnEnterPartingLine;
			partingLine.onExitAction+=mItemForm.OnExitPartingLine;
			partingLine.onBeginDragAction+=mItemForm.OnBeginDragPartingLine;
			partingLine.onEndDragAction+=mItemForm.OnEndDragPartingLine;
            return partingLine;
        }

        public void ChangeOuterPartingLineState(ItemFormComp mItemForm, bool isHide)
        {
            if (isHide)
            {
                mItemForm.LeftPartingLine.mRectTransform.anchoredPosition = new Vector2(-mItemForm.Style.BorderPartLineWidth / 2, -mItemForm.TableSize.y);
                mItemForm.LeftPartingLine.mRectTransform.sizeDelta = new Vector2(mItemForm.Style.BorderPartLineWidth, mItemForm.TableSize.y);
                mItemForm.LeftPartingLine.gameObject.SetActive(true);
                mItemForm.LeftPartingLine.Img.color = mItemForm.Style.ColumnBorderPartLineColor;


                mItemForm.RightPartingLine.mRectTransform.anchoredPosition = new Vector2(mItemForm.TableSize.x - mItemForm.Style.BorderPartLineWidth / 2, -mItemForm.TableSize.y);
                mItemForm.RightPartingLine.mRectTransform.sizeDelta = new Vector2(mItemForm.Style.BorderPartLineWidth, mItemForm.TableSize.y);
                mItemForm.RightPartingLine.gameObject.SetActive(true);
                mItemForm.RightPartingLine.Img.color = mItemForm.Style.ColumnBorderPartLineColor;
                // The right and bottom lines get ids equal to the lengths of ColumnWidthList and
                // RowHeightList; the left and top lines get no ids here.
                mItemForm.RightPartingLine.ColumnId = mItemForm.itemDataForm.ColumnWidthList.Count;

                mItemForm.TopPartingLine.mRectTransform.anchoredPosition = new Vector2(-mItemForm.Style.BorderPartLineWidth * 0.5f, -mItemForm.Style.BorderPartLineWidth / 2);
                mItemForm.TopPartingLine.mRectTransform.sizeDelta = new Vector2(mItemForm.TableSize.x + mItemForm.Style.BorderPartLineWidth, mItemForm.Style.BorderPartLineWidth);
                mItemForm.TopPartingLine.gameObject.SetActive(true);
                mItemForm.TopPartingLine.Img.color = mItemForm.Style.RowBorderPartLineColor;

                mItemForm.BottomPartingLine.mRectTransform.anchoredPosition = new Vector2(-mItemForm.Style.BorderPartLineWidth * 0.5f, -mItemForm.TableSize.y - mItemForm.Style.BorderPartLineWidth / 2);
                mItemForm.BottomPartingLine.mRectTransform.sizeDelta = new Vector2(mItemForm.TableSize.x + mItemForm.Style.BorderPartLineWidth, mItemForm.Style.BorderPartLineWidth);
                mItemForm.BottomPartingLine.gameObject.SetActive(true);
                mItemForm.BottomPartingLine.Img.color = mItemForm.Style.RowBorderPartLineColor;
                mItemForm.BottomPartingLine.RowId = mItemForm.itemDataForm.RowHeightList.Count;
            }
            else
            {
                mItemForm.LeftPartingLine.gameObject.SetActive(false);
                mItemForm.RightPartingLine.gameObject.SetActive(false);
                mItemForm.TopPartingLine.gameObject.SetActive(false);
                mItemForm.BottomPartingLine.gameObject.SetActive(false);
            }
        }

		/// <summary>
		/// 获取真实行高
		/// </summary>
		/// <returns>The real cell height.</returns>
		/// <param name="rowID">Row I.</param>
		public float GetRealCellHeight(ItemFormComp itemForm,int rowID)
        {
            // A row is never lower than its text limit: e.g. a stored height of 32 with a limit of
            // 50 yields 50. rowID is 1-based, and both lists need an entry at rowID - 1.
            return Mathf.Max(itemForm.itemDataForm.RowHeightList[rowID - 1], itemForm.itemDataForm.LimitHeightForStr[rowID - 1]);
        }

        /// <summary>
        /// Duplicates are detected by the name of each form's model GameObject, not by reference,
        /// so two forms with the same name count as one. Returns true when the form was already
        /// listed and so was not added, and false when it has just been added.
        /// </summary>
        public bool AddCurrentSelectedList(ItemFormComp form)
        {
            bool alreadyAdded = false;
            foreach (ItemFormComp item in CurrentSelectedList)
            {
                if (form.TransModel.gameObject.name == item.TransModel.gameObject.name)
                {
                    alreadyAdded = true;
                    break;
                }
            }
            if (!alreadyAdded)
            {
                CurrentSelectedList.Add(form);
            }

            return alreadyAdded;
        }

        // 是否显示目前形态
        public void ShowAllFormItemMask(bool show)
        {
            // Does nothing when no form is selected; cells whose GameObject is inactive are
            // skipped.
            if (CurrentSelect == null) return;

            for (int i = 0; i < CurrentSelect.VerticalContentList.Count; i++)
            {
                VerticalContent vert = CurrentSelect.VerticalContentList[i];

                for (int j = 0; j < vert.FormItemList.Count; j++)
                {
                    FormItem formItem = vert.FormItemList[j];

                    if (formItem.CurrentTrans.gameObject.activeSelf)
                    {
                        formItem.SetItemMaskDisplay(show);
                    }
                }
            }
        }

        /// <summary>
        /// 强制隐藏目前选中cell的遮罩和高亮富文本
        /// </summary>
        public void ClearFormSelectBehaviour(ItemFormComp form)
        {
            // Hides the mask and ends input on every active cell; the CurrentSelect setter calls
            // this on the form being replaced.
            if (form == null) return;

            for (int i = 0; i < form.VerticalContentList.Count; i++)
            {
                VerticalContent vert = form.VerticalContentList[i];

                for (int j = 0; j < vert.FormItemList.Count; j++)
                {
                    FormItem formItem = vert.FormItemList[j];

                    if (formItem.CurrentTrans.gameObject.activeSelf)
                    {
                        formItem.SetItemMaskDisplay(false);
                        formItem.DeactivateInput();
                    }
                }
            }
        }

        /// <summary>
        /// 显示当前单元格组成的区域遮罩
        /// </summary>
        /// <param name="form"></param>
        public void ShowFormSelectBehaviour(ItemFormComp form)
        {
            if (form == null) return;

            FormItemDrag.SelectedItemCellData currentCellData = form.FormItemDrag.SelectedCellData;

            if (currentCellData.isSelected)
            {
                // Selection ids are 1-based and a drag can run in any direction, so each pair is
                // put in order: endRow and endCol hold the smaller value, and startRow and
                // startCol the larger.
                int endRow = Mathf.Min(currentCellData.startRow, currentCellData.endRow);
                int startRow= Mathf.Max(currentCellData.startRow, currentCellData.endRow);

                int endCol = Mathf.Min(currentCellData.startCol, currentCellData.endCol);
                int startCol=Mathf.Max(currentCellData.startCol, currentCellData.endCol);

                for (int i=0;i<form.VerticalContentList.Count;i++)
                {
                    VerticalContent vert = form.VerticalContentList[i];

                    for (int j = 0; j < vert.FormItemList.Count; j++)
                    {
                        FormItem formItem = vert.FormItemList[j];

                        if (formItem.CurrentTrans.gameObject.activeSelf)
                        {
                            // A cell is masked when its 0-based indices fall inside the ordered
                            // range; e.g. a drag from column 3, row 2 to column 1, row 2 masks
                            // columns 0 to 2 of row index 1. Input is ended on every active cell,
                            // whether it is masked or not.
                            formItem.SetItemMaskDisplay(i >= endCol-1&&i< startCol&&
                                j>= endRow-1&&j< startRow);
                            formItem.DeactivateInput();
                        }
                    }
                }
            }
            else
            {
                // With no selection, all masks are hidden and input is ended, as in
                // ClearFormSelectBehaviour.
                for (int i = 0; i < form.VerticalContentList.Count; i++)
                {
                    VerticalContent vert = form.VerticalContentList[i];

                    for (int j = 0; j < vert.FormItemList.Count; j++)
                    {
                        FormItem formItem = vert.FormItemList[j];

                        if (formItem.CurrentTrans.gameObject.activeSelf)
                        {
                            formItem.SetItemMaskDisplay(false);
                            formItem.DeactivateInput();
                        }
                    }
                }
            }

         }

        /// <summary>
        /// Makes item the cell being edited, registers On3DTextValueChanged so growing text can
        /// resize its row, and opens the text input through ShowTextInputEvent with the cell's
        /// text, the current page index and true.
        /// </summary>
        public void ShowTextInput(FormItem item)
        {
            CurrentEditeCell = item;
            FormMouseEventHandler collider = item.ItemForm.TransModel.gameObject.GetComponent<FormMouseEventHandler>();

            if (collider != null)
            {
                // The caret colour change is applied only when the form's model carries a
                // FormMouseEventHandler.
                collider.ChangeCareColor(item.ItemForm, item.RowId);

            }
            FormEventManager.Instance.On3DTextValueChangedEvent += On3DTextValueChanged;

            if (FormEventManager.Instance.ShowTextInputEvent != null)
            {
                FormEventManager.Instance.ShowTextInputEvent(item.itemFormCell.itemText, FormModule.Instance.CurrentPageIndex, true);
            } 

            FlyingText3DInput.NeedChangeColor = false;
            // The edited cell's own mask is hidden while its input is open.
            item.SetItemMaskDisplay(false);
        }


        /// <summary> 
        /// 文本改变，自动调整行高
        /// 暂时3d文字才有该效果
        /// </summary>
        /// <param name="textTrans"></param>
        /// <param name="text"></param>
        private void On3DTextValueChanged(Transform textTrans, string text)
        {
            // Changes are ignored when FormModule has no selected form or when textTrans is not
            // the text of CurrentEditeCell, so events from other 3D texts pass through untouched.
            if (FormModule.Instance.CurrentSelectedItemForm == null)
            {
                return ;
            }
            if (CurrentEditeCell != null && CurrentEditeCell.itemFormCell.itemText.TransModel == textTrans)
            {
                 ItemFormComp itemForm = CurrentEditeCell.ItemForm;
                var itemText = CurrentEditeCell.itemFormCell.itemText;

                // Only text set to Grow resizes its row; the height it needs is the measured text
                // height plus its vertical padding.
                if (itemText.TextAdaption == TextAdaption.Grow)
                {
                    TextObjectInfo objInfo = itemText.TransModel.GetComponentInChildren<TextObjectInfo>();
                    float condition = objInfo.realHeight +objInfo.padding.Vertical;

                    // noAttributeChange is raised only around the resize and lowered right after
                    // it; the text is then reset to local position zero inside its cell.
                    CurrentEditeCell.itemFormCell.noAttributeChange = true;
                    ChangeCellHeight(itemForm, CurrentEditeCell, condition);
                    CurrentEditeCell.itemFormCell.noAttributeChange = false;
                    itemText.LocalPosition = Vector3.zero;
                }

                
            }
           
        }

        /// <summary>
        /// Records height as the cell's text height, then finds the tallest text height among the
        /// row's cells. Only when that maximum differs from the row's LimitHeightForStr entry is it
        /// stored and the form laid out again with the upper left corner fixed. E.g. text heights
        /// of 20, 45 and 30 in one row give a limit of 45, and GetRealCellHeight then makes that
        /// row at least 45 high. The limit is overwritten, so it can shrink as well as grow.
        /// </summary>
        public void ChangeCellHeight(ItemFormComp itemForm, FormItem formItem, float height)
        {
            // Truncation turns any height from 32 up to, but not including, 33 into exactly 32;
            // e.g. 32.7 is stored as 32, while 33.0 is kept.
            if ((int)height == 32)
                    height = 32;
            // Exact float comparison: an unchanged value stops the work before any new layout.
            if (formItem.cellData.CellTextHeight == height)
            {
                return;
            }
            formItem.cellData.CellTextHeight = height;

            float cellHeight = itemForm.itemDataForm.RowHeightList[formItem.RowId - 1];
            float tempHeight = 0;

            // The maximum starts at 0 and reads each column's cell at RowId - 1, since RowId is
            // 1-based.
            for (int i = 0; i < itemForm.FormColumnCount; i++)
            {
                CellData tempCellData = itemForm.VerticalContentDataList[i].FormCellDataList[formItem.RowId - 1];


                if (tempHeight < tempCellData.CellTextHeight)
                {
                    tempHeight = tempCellData.CellTextHeight;
                }
            }

            if (itemForm.itemDataForm.LimitHeightForStr[formItem.RowId - 1] == tempHeight)
            {
                return;
            }

            itemForm.itemDataForm.LimitHeightForStr[formItem.RowId - 1] = tempHeight;

            // No format reset and no clearing, so only sizes and positions are recomputed.
            ReCalcFormPosition(itemForm, eFixedFormCorner.eFixedUpperLeft, false, false);
        }

		/// <summary>
		/// 重新定位表格
		/// </summary>
		/// <returns>The form position.</returns>
		public void ReCalcFormPosition(ItemFormComp mItemForm,eFixedFormCorner conrner,bool isChangeFormat,bool isClear){
            // A null form returns at once; a missing model is only logged, and the cast below
            // expects a RectTransform.
            if (mItemForm == null) return;
            if (mItemForm == null)
            {
                UnityEngine.Debug.LogError("mItemForm");
            }

            if (mItemForm.TransModel == null)
            {
                UnityEngine.Debug.LogError("mItemForm.TransModel");
            }
            RectTransform rect = mItemForm.TransModel as RectTransform;
			// The size is sampled before and after the layout pass; the shift below relies on the
			// rect's sizeDelta changing during that pass.
			Vector2 preSize = rect.sizeDelta;
			UpdateFormDisplay (mItemForm,isChangeFormat,isClear);
			Vector2 nowSize = rect.sizeDelta;

			// deltaWidth holds the change in height (y), and deltaHeight holds the change in width
			// (x).
			float deltaWidth = nowSize.y - preSize.y;
			float deltaHeight = nowSize.x - preSize.x;

			// Each case moves the anchored position by half the size change toward the sides
			// allowed to move, which keeps the chosen corner still for a centred pivot. E.g.
			// growing 40 wider and 20 taller with eFixedUpperLeft adds (20, -10). eFixedNone
			// matches no case, so the rect is not moved.
			if (!Mathf.Approximately(deltaHeight, 0)||!Mathf.Approximately(deltaWidth, 0)) {
				switch (conrner) {
				case eFixedFormCorner.eFixedUpperLeft:
					rect.anchoredPosition +=new Vector2(deltaHeight * 0.5f, -deltaWidth * 0.5f);
					break;
				case eFixedFormCorner.eFixedUpperRight :
					rect.anchoredPosition +=new Vector2(-deltaHeight * 0.5f, -deltaWidth * 0.5f);
					break;
				case eFixedFormCorner.eFixedLowerRight:
					rect.anchoredPosition +=new Vector2(-deltaHeight * 0.5f, deltaWidth* 0.5f);
					break;
				case eFixedFormCorner.eFixedLowerLeft :
					rect.anchoredPosition +=new Vector2(deltaHeight * 0.5f, deltaWidth* 0.5f);
					break;
				}
			}
          
		}
         
		/// <summary>
		/// 刷新行列
		/// 1.调整列宽，宽不足则自动缩小列宽
		/// 2.调整行高
		/// </summary>
		/// <returns>The column row.</returns>
		public void RefreshColumnRow(ItemFormComp mItemForm,int columnCount,int rowCount){
			// Returns without a new layout when the form is null or both counts already match.
			// Otherwise the counts are set and the form is laid out again with isClear true, so
			// surplus columns and rows are cleared, keeping the upper left corner fixed. Width and
			// height lists are not resized here; outside preview they must already cover the new
			// counts, since GetCellWidth and GetRealCellHeight index them directly.
			if (mItemForm == null)
				return;
			if (columnCount == mItemForm.FormColumnCount && rowCount == mItemForm.FormRowCount) {
				return;
			}
			mItemForm.FormColumnCount = columnCount;
			mItemForm.FormRowCount = rowCount;
			ReCalcFormPosition(mItemForm,eFixedFormCorner.eFixedUpperLeft,false,true);
		}

		/// <summary>
		/// 保存初始的宽高
		/// </summary>
		/// <returns>The width height.</returns>
		public void RegistWidthHeight(ItemFormComp mItemForm,int columnCount,int rowCount){
			// Resets sizes to defaults: every column gets FormWidth split evenly but not below
			// MinCellWidth, every row gets FormSetting.CellHeight, and every text limit becomes 0.
			// E.g. a FormWidth of 600 with 4 columns gives 150 each, unless MinCellWidth is
			// larger. All three lists are cleared first, so afterwards their lengths equal the
			// given counts.
			float colWidth = FormSetting.FormWidth / columnCount;
			if (colWidth < FormSetting.MinCellWidth)
				colWidth = FormSetting.MinCellWidth;
			
			mItemForm.itemDataForm.ColumnWidthList.Clear();
			for (int i = 0; i < columnCount; i++) {
				mItemForm.itemDataForm.ColumnWidthList.Add(colWidth);
			}
			mItemForm.itemDataForm.RowHeightList.Clear();
			mItemForm.itemDataForm.LimitHeightForStr.Clear();
			for (int i = 0; i < rowCount; i++) {
				mItemForm.itemDataForm.RowHeightList.Add(FormSetting.CellHeight);
				mItemForm.itemDataForm.LimitHeightForStr.Add(0);
			}
		}

        /// <summary>
        /// Rescales the form to size: each column width is multiplied by size.x / TableSize.x and
        /// each row height by size.y / TableSize.y, using the TableSize of the last layout. E.g. a
        /// 100-wide column in a 400-wide table resized to 600 becomes 150. Widths are set first, so
        /// RefCellTextHeight measures wrapped text at the new widths before the rows are scaled;
        /// the final layout pass updates TableSize for the next call.
        /// </summary>
        public void RefreshSize(ItemFormComp itemForm, Vector2 size,bool isPartingLine = true)
        {
            float currentCellWidth;
            float currentCellHeight;

            for (int i = 0; i < itemForm.FormColumnCount; i++)
            {
                currentCellWidth = itemForm.itemDataForm.ColumnWidthList[i] / itemForm.TableSize.x * size.x;

                if (currentCellWidth < FormSetting.MinCellWidth)
                {
                    currentCellWidth = FormSetting.MinCellWidth;
                }

                itemForm.itemDataForm.ColumnWidthList[i] = currentCellWidth;
            }

            RefCellTextHeight(itemForm);

            for (int i = 0; i < itemForm.FormRowCount; i++)
            {
                currentCellHeight = itemForm.itemDataForm.RowHeightList[i] / itemForm.TableSize.y * size.y;

                // A scaled row is raised to its text limit when the count check passes, and then
                // to at least FormSetting.CellHeight.
                if (itemForm.itemDataForm.LimitHeightForStr.Count > i + 1 && 
                    currentCellHeight < itemForm.itemDataForm.LimitHeightForStr[i])
                {
                    currentCellHeight = itemForm.itemDataForm.LimitHeightForStr[i];
                }

                if (currentCellHeight < FormSetting.CellHeight)
                {
                    currentCellHeight = FormSetting.CellHeight;
                }

                itemForm.itemDataForm.RowHeightList[i] = currentCellHeight;
            }

            UpdateFormDisplay(itemForm, false, false);
        }

        // 退出页面重新计算表格里装富文本最高的行高
        public void RefCellTextHeight(ItemFormComp itemForm)
        {
            // Sets each row's text limit to the tallest value GetCurrentCellTextHeight returns
            // across its columns, overwriting the previous limit. Rows are handled top to bottom,
            // and this order matters: for the bottom cell of a vertical merge,
            // GetCurrentCellTextHeight subtracts GetRealCellHeight of the rows above, and those
            // rows already carry this pass's limits.
            float highestCellHeight;
            float currentCellHeight = 0;

            for (int i = 0; i < itemForm.FormRowCount; i++)
            {
                highestCellHeight = 0;

                for (int j = 0; j < itemForm.FormColumnCount; j++)
                {
                    currentCellHeight = GetCurrentCellTextHeight(itemForm, j+1, i+1);

                    if (highestCellHeight < currentCellHeight)
                    {
                        highestCellHeight = currentCellHeight;
                    } 
                }

                //记录 极限高度
               
                    itemForm.itemDataForm.LimitHeightForStr[i] = highestCellHeight;
                

            }
        }

        /// <summary>
        /// Measures the text height a cell needs and stores it in the cell's CellTextHeight; ids
        /// are 1-based. For a cell that owns a merge, the width covers its own column plus the
        /// ContiansAddColumn columns to its right.
        /// </summary>
        public float GetCurrentCellTextHeight(ItemFormComp itemForm, int colId, int rowId)
        {
            CellData cellData = itemForm.VerticalContentDataList[colId - 1].FormCellDataList[rowId - 1];
            float currentCellWidth = itemForm.itemDataForm.ColumnWidthList[colId - 1];
            float currentCellHeight;

            if (cellData.ContiansAddColumn > 0)
            {
                // colId is 1-based, so index colId is the next column to the right; e.g. colId 2
                // spanning one extra column adds ColumnWidthList[2].
                for (int i = colId; i < colId + cellData.ContiansAddColumn; i++)
                {
                    currentCellWidth += itemForm.itemDataForm.ColumnWidthList[i];
                }
            }

            currentCellHeight = FormSetting.CellHeight;

            // A cell inside another cell's merge returns FormSetting.CellHeight, whatever it
            // stores. The merge's bottom cell stores the owner's text height minus the real
            // heights of the rows from the owner's row to the row above it; e.g. owner text of 100
            // over rows of 30 and 30 leaves 40. Every other covered cell stores
            // FormSetting.CellHeight.
            if (cellData.FatherRow != 0)
            {
                CellData tempCellData = itemForm.VerticalContentDataList[cellData.FatheCol - 1].FormCellDataList[cellData.FatherRow - 1];

                if (cellData.FatherRow + tempCellData.ContiansAddRow == rowId)
                {
                    float tempCellHeight = tempCellData.CellTextHeight;

                    for (int y = cellData.FatherRow; y < rowId; y++)
                    {
                        tempCellHeight -= GetRealCellHeight(itemForm, y);
                    }

                    cellData.CellTextHeight = tempCellHeight;
                }
                else
                {
                    cellData.CellTextHeight = currentCellHeight;
                }
            }
            else
            {
                // Measured at the cell width minus one normal line width. Except for RightLeft
                // text, the result never drops below the text height stored before, so the stored
                // height only grows here.
                currentCellHeight = cellData.CellFillStr.GetCellHeight(currentCellWidth - itemForm.Style.NormalPartLineWidth);

                if (cellData.CellFillStr.Text.TextDirection != TextDirection.RightLeft)
                {
                    currentCellHeight = Mathf.Max(cellData.CellTextHeight, currentCellHeight);
                }

                cellData.CellTextHeight = currentCellHeight;
            }

            return currentCellHeight;
        }

        /// <summary>
        /// 清除选择单元格文本设定/非外部调用
        /// </summary>
        [Obsolete("Please don't use this.")]
        public void SetSelectText()
        {
            // Clears the bold, italic and colour flags on every cell in the current selection of
            // FormModule's selected form; a covered cell clears its merge owner's flags instead.
            // endCol and endRow hold the smaller ids and startCol and startRow the larger, and the
            // loops cover them 0-based and inclusive.
            ItemFormComp form=FormModule.Instance.CurrentSelectedItemForm;
            if (form == null)
            {
                return;
            }

            FormItemDrag.SelectedItemCellData currentCellData = form.FormItemDrag.SelectedCellData;

            if (currentCellData.isSelected)
            {
                int endCol = currentCellData.startCol > currentCellData.endCol ? currentCellData.endCol : currentCellData.startCol;
                int startCol = endCol == currentCellData.startCol ? currentCellData.endCol : currentCellData.startCol;

                int endRow = currentCellData.startRow > currentCellData.endRow ? currentCellData.endRow : currentCellData.startRow;
                int startRow = endRow == currentCellData.startRow ? currentCellData.endRow : currentCellData.startRow;
                for (int i = endCol-1; i < startCol; i++)
                {
                    VerticalContentData formVertCont= form.VerticalContentDataList[i];

                    for (int j =  endRow- 1; j < startRow; j++)
                    {
                        CellData formCell = formVertCont.FormCellDataList[j];

                        if (formCell.FatherRow != 0)
                        {
                            CellData fatherFormCell = form.VerticalContentDataList[formCell.FatheCol - 1].FormCellDataList[formCell.FatherRow - 1];
                            fatherFormCell.IsSetTextBoldFormat = false;
                            fatherFormCell.IsSetTextItalicFormat = false;
                            fatherFormCell.IsSetTextColor = false;
                        }
                        else
                        {
                            formCell.IsSetTextBoldFormat = false;
                            formCell.IsSetTextItalicFormat = false;
                            formCell.IsSetTextColor = false;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 将表格设置为选中状态
        /// 并添加到选中表格
        /// </summary>
        /// <param name="form"></param>
        public void AddFormToSelectedListAndShowBorder(ItemFormComp form)
        {
            // The outer border is shown even when AddCurrentSelectedList reports that the form was
            // already listed.
            if (form == null)
            {
                return;
            }

            AddCurrentSelectedList(form);
            form.FormOutBorder.ShowOutBoder(true);
        }

        /// <summary>
        /// 外部按钮点击创建表格
        /// </summary>
        /// <param name="isMovrBtn"></param>
        /// <param name="_columnCount"></param>
        /// <param name="_rowCount"></param>
        [Obsolete("Please don't use this.")]
        public void ClickCreateForm(bool isMovrBtn,int _columnCount=0,int _rowCount=0)
        {
            // Needs a CurrentSelect, as set up by OnCreateForm. With isMovrBtn the counts are
            // applied and laid out while still in preview, where widths and heights come from
            // defaults. RegistWidthHeight then builds width, height and limit lists of matching
            // length before preview ends, so later non-preview layouts can index them.
            if(CurrentSelect!=null)
            {
                if (isMovrBtn)
                {
                    RefreshColumnRow(CurrentSelect, _columnCount, _rowCount);
                }
                RegistWidthHeight(CurrentSelect, _columnCount, _rowCount);

                // 到此为止 确认创建表格   
                if (FormEventManager.Instance.AddItemFormEvent != null)
                {
                    // Listeners of AddItemFormEvent are notified before preview is switched off.
                    FormEventManager.Instance.AddItemFormEvent(Instance.CurrentSelect);
                }

                IsPreView = false;
                CurrentSelect.UpdateCollider();

                // The inputting flag is turned off through SetIsInputingEvent, and after a 0.5
                // second DOTween delay text input opens on the cell at column 1, row 1.
                VerticalContent verCont = CurrentSelect.VerticalContentList[0];
                FormItem item = verCont.FormItemList[0];
				if (item != null)
				{
					if (FormEventManager.Instance.SetIsInputingEvent != null)
						FormEventManager.Instance.SetIsInputingEvent (false);
					DOVirtual.DelayedCall(0.5f, () =>{
						Instance.ShowTextInput(item);
					});
				}
			}
		}

        [Obsolete("Please don't use this.")]
        public void ChanceCreate()
        {
            if (CurrentSelect != null)
            {
            }
        }




        /// <summary>
        /// Tells ReCalcFormPosition which corner of the form stays still when a new layout changes
        /// the form's size.
        /// </summary>
        public enum eFixedFormCorner
        {
            eFixedNone,
            eFixedUpperLeft,
            eFixedUpperRight,
            eFixedLowerRight,
            eFixedLowerLeft,

            // The names the editor uses: the centre stays (no corner fixed), the upper left stays.
            CENTER = eFixedNone,
            LU = eFixedUpperLeft
        }
    }
}
